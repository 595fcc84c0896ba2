/*
 * Wraps one SSH.NET command client and one SFTP client for a single host behind IConnection, and
 * turns failures into logged Result values instead of exceptions. Connect first finds a working
 * password with a throwaway SshClient, trying the failover password after an authentication
 * failure, then opens both clients with it. Command runs and transfers need a successful Connect;
 * when a client is missing or has dropped, they call Disconnect and report Error_ConnectionBroken.
 * Connect, Disconnect, RunCommand and both transfers hold a shared mutex for their whole run.
 */
using System;
using Renci.SshNet;
using NLog;
using System.IO;
using Connections.Base;
using Renci.SshNet.Common;

namespace Connections.SSHNet
{ 
    public class SSHNetConnection : IConnection
    {
        private static Logger logger = LogManager.GetLogger("Connections.SSHNetConnection");
        private SshClient sshClient;
        private SftpClient sftpClient;
        /// <summary>
        /// Only one part of IsConnected; it is set true only after both clients have connected in
        /// Connect.
        /// </summary>
        private bool isConnected = false;
        private string Password { get; set; }
        private string FailoverPassword { get; set; }
        public event EventHandler OnTransferProgress; // Not implemented for SSH.NET Library
        /// <summary>
        /// Both are set to zero at the start of SendFile and ReceiveFile.
        /// </summary>
        public int FileSize { get; set; }
        public int FileSizeTransferred { get; set; }
        /// <summary>
        /// A Mutex can be re-entered by the thread that owns it, so locked methods can call
        /// Disconnect, which takes the same lock, without deadlocking.
        /// </summary>
        private System.Threading.Mutex lockMutex = new System.Threading.Mutex();

        /// <summary>
        /// Only stores the settings; nothing connects until Connect. A null failoverPassword means
        /// an authentication failure is not retried.
        /// </summary>
        public SSHNetConnection(string host, string user, string password, string failoverPassword = null)
        {
            this.Host = host;
            this.User = user;
            this.Password = password;
            this.FailoverPassword = failoverPassword;
        }

        public string User { get; set; }
        public string Host { get; set; }

        public bool IsConnected
        {
            get
            {
                // Checks the live state of both clients as well as the flag, so a dropped session
                // reads as false even while the flag is still true.
                return (sshClient != null && sshClient.IsConnected && sftpClient != null && sftpClient.IsConnected && isConnected);
            }
            // Setting true only sets the flag and opens nothing; the getter still needs both
            // clients connected.
            set { isConnected = value; }
        }

        /// <summary>
        /// Returns the password that authenticated, using a client that is always disconnected
        /// before returning. It is not locked itself and relies on Connect's lock. If the primary
        /// password fails and there is no failover, or the failover also fails, the exception
        /// reaches Connect's handlers. The sshClient field is left holding this probe client until
        /// Connect replaces it.
        /// </summary>
        public string GetConnectionPassword()
        {
            string retVal = Password;
            sshClient = new SshClient(Host, User, Password);
            try
            {
                sshClient.Connect();
            }
            catch (SshAuthenticationException ex)
            {
                // Invalid Credentials, old password (ideally previous one)
                if (FailoverPassword != null)
                {
                    retVal = FailoverPassword;
                    // The client was built from a single password, so index 0 is that password
                    // method; replacing it makes the second Connect try the failover password.
                    sshClient.ConnectionInfo.AuthenticationMethods[0] = new Renci.SshNet.PasswordAuthenticationMethod(User, retVal);
                    sshClient.Connect();
                }
                else
                    throw ex;
            }
            finally
            {
                // Disconnect client
                if (sshClient.IsConnected)
                    sshClient.Disconnect();
            }

            return retVal;
        }

        public Result Connect(bool failover = false)
        {
            Result retVal;
            lockMutex.WaitOne();
            try
            {   
                // The probe adds a full login and logout before the real sessions, so a good login
                // opens three SSH sessions in total.
                string password = GetConnectionPassword();

                sshClient = new SshClient(Host, User, password);
                sftpClient = new SftpClient(Host, User, password);

                // Keep-alive packets every 10 seconds stop idle sessions from being dropped
                // between commands.
                sshClient.KeepAliveInterval = TimeSpan.FromSeconds(10);
                sftpClient.KeepAliveInterval = TimeSpan.FromSeconds(10);
                
                sshClient.Connect();
                sftpClient.Connect();

                // Reached only after both clients connect; if the SFTP connect throws, the flag
                // keeps its old value.
                this.IsConnected = true;

                retVal = Result.Success;
            }         
            catch (SshConnectionException e)
            {
                //Connection lost or password needs reset
                if (e.Message.ToLower() == "an established connection was aborted by the server.")
                {
                    // Matched case-insensitively against the whole message. Disconnect clears any
                    // client that connected before the abort; any other connection message is
                    // mapped to Result.Error.
                    Disconnect();
                    logger.ErrorException($"{GetErrorConnectionMessage()} [Password expired]",e);
                    retVal = Result.Error_PasswordExpired;
                }
                else
                    retVal = HandleException(GetErrorConnectionMessage(), e);
            }
            catch (SshAuthenticationException e)
            {
                // Invalid Credentials
                if (e.Message.ToLower() == "permission denied (password).")
                {
                    // Only the exact password-denied message maps to Error_ConnectionCredentials;
                    // other authentication messages give Result.Error. No Disconnect is called
                    // here.
                    logger.ErrorException($"{GetErrorConnectionMessage()} [Authentication fail]", e);
                    retVal = Result.Error_ConnectionCredentials;
                }
                else
                    retVal = HandleException(GetErrorConnectionMessage(), e);
            }
            catch (Exception ex)
            {
                retVal = HandleException(GetErrorConnectionMessage(), ex);
            }
            finally
            {
                lockMutex.ReleaseMutex();
            }

            return retVal;
        }

        /// <summary>
        /// Disconnects and nulls each client in turn. If the SSH disconnect throws, the SFTP client
        /// and the flag stay unchanged and the result is Result.Error.
        /// </summary>
        public Result Disconnect()
        {
            Result retval = Result.Success;
            lockMutex.WaitOne();
            try
            {
                if (sshClient != null)
                {
                    sshClient.Disconnect();
                    sshClient = null;
                }

                if (sftpClient != null)
                {
                    sftpClient.Disconnect();
                    sftpClient = null;
                }

                IsConnected = false;                
            }
            catch (Exception ex)
            {
                retval = HandleException("Error disconnecting from SSH.", ex);
            }
            finally
            {
                lockMutex.ReleaseMutex();
            }

            return retval;
        }

        /// <summary>
        /// The exit status decides the result: 0 is Success, anything else is Error, and the
        /// session is kept. Stdout, stderr and the exit code are copied into the returned info in
        /// every case where the command ran.
        /// </summary>
        public RunCommandInfo RunCommand(string command)
        {
            var retval = new RunCommandInfo(command, ProtocolType.SSH);
            lockMutex.WaitOne();
         
            try
            {
                if (sshClient != null && sshClient.IsConnected)
                {
                    var commandResult = sshClient.RunCommand(command);

                    retval.StdOut = commandResult.Result;
                    retval.StdErr = commandResult.Error;
                    retval.ReturnCode = commandResult.ExitStatus;

                    // For example, a command that exits with 1 is logged and returned as Error.
                    // The early return still passes through finally, so the mutex is released.
                    if (retval.ReturnCode != 0)
                    {
                        retval.Result = Result.Error;
                        logger.Error(retval.LogMessage);
                        return retval;
                    }

                    retval.Result = Result.Success;
                }
                else
                {
                    // A missing or dropped SSH client also tears down the SFTP client, so the
                    // caller must Connect again.
                    Disconnect();
                    retval.Result = Result.Error_ConnectionBroken;
                    logger.Error(retval.LogMessage);
                }
            }
            catch (SshOperationTimeoutException ex)
            {
                //Connection lost
                Disconnect();
                retval.Result = Result.Error_ConnectionBroken;
                var errMsg = GetConnectionTimeoutMessage(retval.LogMessage);
                logger.ErrorException(errMsg, ex);
            }
            catch (SshConnectionException ex)
            {
                //Connection lost
                if (ConnectionInterrupted(ex))
                {
                    Disconnect();
                    retval.Result = Result.Error_ConnectionBroken;
                }
                else
                    retval.Result = Result.Error;

                logger.ErrorException(retval.LogMessage, ex);
            }
            catch (Exception ex)
            {
                retval.Result = Result.Error;
                logger.ErrorException(retval.LogMessage, ex);
            }
            finally
            {
                lockMutex.ReleaseMutex();
            }
            return retval;
        }

        public Result RunCommand(string command, ref string result)
        {
            var runCommand = this.RunCommand(command);
            // On any failure the caller gets stderr, which can be empty, for example when a test
            // command fails silently.
            result = (runCommand.Result == Result.Success) ? runCommand.StdOut : runCommand.StdErr;
            return runCommand.Result;
        }

        /// <summary>
        /// Uploads the whole local file in one call while holding the lock. A missing local file
        /// makes FileMode.Open throw, which the general catch turns into Result.Error.
        /// </summary>
        public Result SendFile(string remoteFilePath, string localFilePath)
        {
            string errMsg = $"Error sending file {localFilePath} via {ProtocolType.SSH.ToString()}";
            Result retVal;
            lockMutex.WaitOne();
            try
            {
                if (sftpClient != null && sftpClient.IsConnected)
                {
                    this.FileSize = 0;
                    this.FileSizeTransferred = 0;
                    // Sets the SFTP buffer size to 8192 bytes.
                    sftpClient.BufferSize = 8192;

                    using (var fileStream = new FileStream(localFilePath, FileMode.Open))
                    {
                        sftpClient.UploadFile(fileStream, remoteFilePath);
                    }
                    retVal = Result.Success;
                }
                else
                {
                    Disconnect();
                    retVal = Result.Error_ConnectionBroken;
                }

            }
            catch (SshOperationTimeoutException ex)
            {
                //Connection lost
                Disconnect();
                logger.ErrorException(GetConnectionTimeoutMessage(errMsg), ex);
                retVal = Result.Error_ConnectionBroken;
            }
            catch (SshConnectionException ex)
            {
                //Connection lost
                if (ConnectionInterrupted(ex))
                {
                    Disconnect();
                    logger.ErrorException(GetConnectionExceptionMessage(), ex);
                    retVal = Result.Error_ConnectionBroken;
                }
                else
                    retVal = HandleException(errMsg, ex);
            }
            catch (Exception ex)
            {
                retVal = HandleException(errMsg, ex);
            }
            finally
            {
                lockMutex.ReleaseMutex();
            }
            return retVal;
        }

        /// <summary>
        /// Downloads into a local file, creating its directory if needed. Any failure leaves
        /// whatever bytes were already written.
        /// </summary>
        public Result ReceiveFile(string remoteFilePath, string localFilePath)
        {
            string errMsg = $"Error receiving file {remoteFilePath} via {ProtocolType.SSH.ToString()}";
            Result retVal = Result.Success;
            Stream stream = null;
            lockMutex.WaitOne();
            try
            {
                if (sftpClient != null && sftpClient.IsConnected)
                {
                    if (File.Exists(localFilePath))
                    {
                        // File.OpenWrite does not truncate, so without this delete a shorter
                        // download would keep the tail of an older, longer file.
                        File.Delete(localFilePath);
                    }

                    var fileDirectory = Path.GetDirectoryName(localFilePath);
                    // A bare file name has an empty directory part, so nothing is created and the
                    // file lands in the working directory.
                    if (!string.IsNullOrEmpty(fileDirectory) && !Directory.Exists(fileDirectory))
                    {
                        Directory.CreateDirectory(fileDirectory);
                    }

                    this.FileSize = 0;
                    this.FileSizeTransferred = 0;
                    stream = File.OpenWrite(localFilePath);
                    sftpClient.DownloadFile(remoteFilePath, stream);
                }
                else
                {
                    Disconnect();
                    retVal = Result.Error_ConnectionBroken;
                }
            }
            catch (SshOperationTimeoutException ex)
            {
                //Connection lost
                Disconnect();
                logger.ErrorException(GetConnectionTimeoutMessage(errMsg), ex);
                retVal = Result.Error_ConnectionBroken;
            }
            catch (SshConnectionException ex)
            {
                //Connection lost
                if (ConnectionInterrupted(ex))
                {
                    Disconnect();
                    logger.ErrorException(GetConnectionExceptionMessage(), ex);
                    retVal = Result.Error_ConnectionBroken;
                }
                else
                    retVal = HandleException(errMsg, ex);
            }
            catch (Exception ex)
            {
                retVal = HandleException(errMsg, ex);
            }
            finally
            {
                // Runs on success and on failure, so the local file handle is always released
                // before the lock.
                if (stream != null) 
                {
                    stream.Flush();
                    stream.Close();
                }
                lockMutex.ReleaseMutex();
            }

            return retVal;
        }

        /// <summary>
        /// Disposes the SFTP client but keeps the field, so a later Connect is what creates a new
        /// one. It can run while a transfer on another thread still holds the lock.
        /// </summary>
        public Result CancelFileTransfer()
        {
            string errMsg = $"Error cancelling file transfer via {ProtocolType.SSH.ToString()}";
            Result retVal = Result.Success;
            // Does not wait for the lock, since a running transfer holds it until it ends.
            bool ownsLock = lockMutex.WaitOne(0);
            try
            {
                if (sftpClient != null && sftpClient.IsConnected)
                    sftpClient.Dispose();
                else
                {
                    Disconnect();
                    retVal = Result.Error_ConnectionBroken;
                }
            }
            catch (SshOperationTimeoutException ex)
            {
                //Connection lost
                Disconnect();
                logger.ErrorException(GetConnectionTimeoutMessage(errMsg), ex);
                retVal = Result.Error_ConnectionBroken;
            }
            catch (SshConnectionException ex)
            {
                //Connection lost
                if (ConnectionInterrupted(ex))
                {
                    Disconnect();
                    logger.ErrorException(GetConnectionExceptionMessage(), ex);
                    retVal = Result.Error_ConnectionBroken;
                }
                else
                    retVal = HandleException(errMsg, ex);
            }
            catch (Exception ex)
            {
                retVal = HandleException(errMsg, ex);
            }
            finally
            {
                // Releasing a Mutex the thread does not own throws, so it is released only when
                // WaitOne(0) acquired it.
                if (ownsLock)
                    lockMutex.ReleaseMutex();
            }

            return retVal;
        }

        public bool FileExists(string remoteFilePath)
        {
            string fileResult = string.Empty;
            // Wraps the path in single quotes and turns each inner quote into '\'' so the shell
            // sees one literal word; a'b becomes 'a'\''b'. A null path becomes ''.
            string quotedPath = "'" + (remoteFilePath ?? string.Empty).Replace("'", "'\\''") + "'";
            this.RunCommand(string.Format("test -e {0} && echo OK", quotedPath), ref fileResult);

            // If the path is missing, test fails, echo does not run, the exit code is nonzero and
            // fileResult holds stderr, so the check returns false. Any connection failure also
            // returns false.
            return (fileResult.StartsWith("OK"));
        }

        private string GetErrorConnectionMessage()
        {
            return string.Format("Error connecting to {0} via {1}", Host, ProtocolType.SSH.ToString());
        }

        private string GetConnectionTimeoutMessage(string msg)
        {
            return $"{msg} [Timeout]";
        }

        private string GetConnectionExceptionMessage()
        {
            return $"{GetErrorConnectionMessage()} [Connection Exception]";
        }

        private bool ConnectionInterrupted(Exception ex)
        {
            // A case-insensitive prefix match on three messages; every other message counts as an
            // ordinary error.
            return ex.Message.ToLower().StartsWith("client not connected") || ex.Message.ToLower().StartsWith("an established connection was aborted") || ex.Message.ToLower().StartsWith("the connection was closed by the server");
        }

        /// <summary>
        /// Logs with the exception attached and always returns Result.Error, so callers can write
        /// the log call and the result in one line.
        /// </summary>
        private Result HandleException(string msg, Exception ex)
        {
            logger.ErrorException(msg, ex);
            return Result.Error;
        }
    }
}
