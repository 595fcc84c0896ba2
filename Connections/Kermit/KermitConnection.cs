/*
 * Wraps a LibKermit serial link as an IConnection. Connect opens the link on a numbered port and
 * applies its line settings. RunCommand, SendFile and ReceiveFile each take the mutex and check
 * that the link is still up; if it is not, they disconnect and report ConnectionClosed. Shell
 * commands get their exit status appended to the output so that success can be told from failure.
 * The library's transfer events update FileSize and FileSizeTransferred and raise
 * OnTransferProgress, and a library exception with the message "Max retries reached." is treated
 * as a lost link and leads to a disconnect.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Timers;
using NLog;
using LibKermit;
using Connections.Base;

namespace Connections.Kermit
{
    /// <summary>
    /// Every operation that uses the link takes the lock, so commands and transfers never
    /// overlap on the serial line; the lock is re-entrant, so Disconnect can run under it.
    /// </summary>
    public class KermitConnection : IConnection, IDisposable
    {
        static Logger logger = LogManager.GetLogger("Connections.KermitConnection");

        /// <summary>
        /// The library object is null before Connect and after Disconnect, and every operation
        /// checks for that before using it.
        /// </summary>
        private CLibKermit connection;
        /// <summary>
        /// Set only by Connect after every line setting succeeds; the IsConnected getter also
        /// requires the library to report a live link.
        /// </summary>
        private bool isConnected = false;

        /// <summary>
        /// Raised with null arguments on transfer start, progress and end, so subscribers read
        /// FileSize and FileSizeTransferred from the sender instead.
        /// </summary>
        public event EventHandler OnTransferProgress;

        /// <summary>
        /// Because this is a Mutex, it is owned by the thread that acquired it and must be released
        /// on that same thread.
        /// </summary>
        private Mutex Semaphore { get; set; }

        protected int Port { get; set; }
        protected uint Baud { get; set; }
        protected int DataBits { get; set; }
        protected int Parity { get; set; }
        protected int StopBits { get; set; }
        private string Password { get; set; }
        /// <summary>
        /// Set from the total byte count in the transfer-start event, and zeroed before each send
        /// or receive.
        /// </summary>
        public int FileSize { get; set; }
        public int FileSizeTransferred { get; set; }

        public KermitConnection(int port, string user, string password, uint baud, int dataBits, int parity, int stopBits, string failoverPassword = null)
        {
            Port = port;
            User = user;
            Password = password;
            Baud = baud;
            DataBits = dataBits;
            Parity = parity;
            StopBits = stopBits;

            Semaphore = new Mutex();
        }

        /// <summary>
        /// The finalizer goes through Disconnect, so it also waits on the lock.
        /// </summary>
        ~KermitConnection()
        {
            Disconnect();
        }

        public string User { get; set; }
        public string Host { get; set; }
        public bool IsConnected
        {
            // All three conditions must hold, so a link the library has dropped reads as
            // disconnected even while the flag is still set.
            get { return isConnected && connection != null && connection.IsConnected(); }
            set { isConnected = value; }
        }

        public virtual Result Connect(bool failover = false)
        {
            try
            {
                connection = new CLibKermit();
                connection.handler.TransferStart += new MyEventHandler(OnTransferStartEvent);
                connection.handler.TransferProgress += new MyEventHandler(OnTransferProgressEvent);
                connection.handler.TransferEnd += new MyEventHandler(OnTransferEndEvent);
                // Credentials are passed only when both User and Password differ from
                // string.Empty; a null value is not equal to string.Empty, so null credentials go
                // to the three-argument overload.
                if (User == string.Empty || Password == string.Empty)
                {
                    connection.Connect(Port.ToString());
                }
                else
                {
                    connection.Connect(Port.ToString(), User, Password);
                }
                // If any of these settings throws, the catch returns Failed and isConnected stays
                // false.
                connection.SetBaud(Baud);
                connection.SetDataBits(DataBits);
                connection.SetParity(Parity);
                connection.SetStopBits(StopBits);
                IsConnected = true;
                return Result.Success;
            }
            catch (Exception ex)
            {
                logger.ErrorException(string.Format("Error connecting to {0} via {1}", Port.ToString(), "Kermit"), ex);
                return Result.Failed;
            }
        }
        public Result Disconnect()
        {
            try
            {
                Semaphore.WaitOne();

                // The library's own Disconnect runs only when the link was flagged as connected,
                // but the finally block disposes the object in every case.
                if (isConnected && connection != null)
                    connection.Disconnect();

                return Result.Success;
            }
            catch (Exception ex)
            {
                logger.ErrorException("Error disconnecting from Kermit", ex);
                return Result.Failed;
            }
            finally
            {
                // Disposing and nulling the object here makes later null checks see no link,
                // whether or not the library's Disconnect threw.
                if (connection != null)
                {
                    connection.Dispose();
                    connection = null;
                }
                IsConnected = false;

                Semaphore.ReleaseMutex();
            }
        }
        public RunCommandInfo RunCommand(string command)
        {
            RunCommandInfo commandInfo = new RunCommandInfo(command, ProtocolType.CLI);

            try
            {
                Semaphore.WaitOne();

                // Disconnect takes the mutex again, which this thread already holds, and clears
                // the connection state.
                if (connection == null || !connection.IsConnected())
                {
                    Disconnect();
                    commandInfo.Result = Result.ConnectionClosed;
                    return commandInfo;
                }

                // The appended printf writes "@" followed by the exit status, so the output ends
                // with a marker such as "@0" or "@127".
                string data = connection.SendCommand(command + "; printf @$?");
                int returnCode = 0;
                // For output "a.txt\n@2", the match is "@2", stripping the "@" gives "2", and
                // ReturnCode becomes 2; with no marker, Value is empty, TryParse fails, and
                // ReturnCode is left unset.
                if (int.TryParse(Regex.Replace(Regex.Match(data, @"@\d+$").Value, @"@", string.Empty), out returnCode))
                    commandInfo.ReturnCode = returnCode;

                var stdOut = Regex.Replace(data, @"@\d+$", string.Empty);
                // An unset or nonzero return code is reported as Failed, and the stripped output
                // then goes to StdErr instead of StdOut.
                if (commandInfo.ReturnCode != null && commandInfo.ReturnCode == 0)
                {
                    commandInfo.Result = Result.Success;
                    commandInfo.StdOut = stdOut;
                }
                else
                {
                    commandInfo.Result = Result.Failed;
                    commandInfo.StdErr = stdOut;
                }
            }
            catch (Exception ex)
            {
                // This library message marks a link that stopped answering, which is treated as
                // closed rather than as a command failure.
                if (ex.Message == "Max retries reached.")
                    commandInfo.Result = Result.ConnectionClosed;
                else
                    commandInfo.Result = Result.Failed;

                logger.ErrorException(commandInfo.LogMessage, ex);
            }
            finally
            {
                Semaphore.ReleaseMutex();
            }

            // The disconnect happens after the mutex is released, and Disconnect takes the mutex
            // again itself.
            if (commandInfo.Result == Result.ConnectionClosed)
                Disconnect();

            return commandInfo;
        }
        public Result RunCommand(string command, ref string result)
        {
            var commandInfo = RunCommand(command);

            // Callers of this overload get a single string: StdOut on success and StdErr
            // otherwise.
            result = commandInfo.Result == Result.Success ? commandInfo.StdOut : commandInfo.StdErr;

            return commandInfo.Result;
        }
        public Result SendFile(string remoteFilePath, string localFilePath)
        {
            try
            {
                Semaphore.WaitOne();

                if (connection == null || !connection.IsConnected())
                {
                    Disconnect();
                    return Result.ConnectionClosed;
                }

                // Clearing the counters keeps figures from the previous transfer from being
                // reported; the start event then fills in the new size.
                FileSize = 0;
                FileSizeTransferred = 0;

                // The library receives the local path first, and its boolean result maps to
                // Success or Failed.
                return connection.SendFile(localFilePath, remoteFilePath) ? Result.Success : Result.Failed;
            }
            catch (Exception ex)
            {
                if (ex.Message == "Max retries reached.")
                {
                    Disconnect();
                    return Result.ConnectionClosed;
                }
                logger.ErrorException(string.Format("Error sending file {0} via {1}", localFilePath, "Kermit"), ex);
                return Result.Failed;
            }
            finally
            {
                Semaphore.ReleaseMutex();
            }
        }
        public Result ReceiveFile(string remoteFilePath, string localFilePath)
        {
            try
            {
                Semaphore.WaitOne();

                if (connection == null || !connection.IsConnected())
                {
                    Disconnect();
                    return Result.ConnectionClosed;
                }

                // The parent directory of the local target is created if it is missing; a bare
                // file name has an empty directory, so this step is skipped.
                string fileDirectory = System.IO.Path.GetDirectoryName(localFilePath);
                if (!string.IsNullOrEmpty(fileDirectory) && !System.IO.Directory.Exists(fileDirectory))
                    System.IO.Directory.CreateDirectory(fileDirectory);

                FileSize = 0;
                FileSizeTransferred = 0;

                return connection.ReceiveFile(localFilePath, remoteFilePath) ? Result.Success : Result.Failed;
            }
            catch (Exception ex)
            {
                if (ex.Message == "Max retries reached.")
                {
                    Disconnect();
                    return Result.ConnectionClosed;
                }
                logger.ErrorException(string.Format("Error receiving file {0} via {1}", remoteFilePath, "Kermit"), ex);
                return Result.Failed;
            }
            finally
            {
                Semaphore.ReleaseMutex();
            }
        }
        /// <summary>
        /// This does not wait for the lock, so it can abort while a transfer on another thread
        /// holds it.
        /// </summary>
        public Result CancelFileTransfer()
        {
            try
            {
                if (connection == null || !connection.IsConnected())
                {
                    // A transfer that holds the lock ends on the lost link and disconnects itself.
                    if (Semaphore.WaitOne(0))
                    {
                        Disconnect();
                        Semaphore.ReleaseMutex();
                    }
                    return Result.ConnectionClosed;
                }

                // Abort runs without the lock, while the transferring thread still holds it.
                connection.Abort();

                return Result.Success;
            }
            catch (Exception ex)
            {
                if (ex.Message == "Max retries reached.")
                {
                    Disconnect();
                    return Result.ConnectionClosed;
                }
                logger.ErrorException("Error cancelling filetransfer via Kermit", ex);
                return Result.Failed;
            }
        }
        public bool FileExists(string remoteFilePath)
        {
            var result = string.Empty;

            // The path is wrapped in single quotes for the shell, and each embedded quote becomes
            // '\''; for example, a'b becomes 'a'\''b', and a null path becomes ''.
            var quotedPath = "'" + (remoteFilePath ?? string.Empty).Replace("'", "'\\''") + "'";
            RunCommand(string.Format("test -e {0} && echo OK", quotedPath), ref result);

            // "OK" is echoed only when test succeeds; otherwise the command output carries no "OK"
            // and the result is false.
            return result.StartsWith("OK");
        }

        public void Dispose()
        {
            Disconnect();
            // Disconnect has already released the library object, so the finalizer is suppressed
            // to avoid a second Disconnect.
            GC.SuppressFinalize(this);
        }
        public void OnTransferStartEvent(object sender, MyEventArgs args)
        {
            FileSize = args.TotalBytes;
            FileSizeTransferred = 0;
            if (OnTransferProgress != null)
                OnTransferProgress(this, null);
        }
        public void OnTransferProgressEvent(object sender, MyEventArgs args)
        {
            // Stores the library's running byte count; the value shown by subscribers comes from
            // this field.
            FileSizeTransferred = args.TransferredBytes;
            if (OnTransferProgress != null)
                OnTransferProgress(this, null);
        }
        public void OnTransferEndEvent(object sender, MyEventArgs args)
        {
            string message = args.Message;
            if (OnTransferProgress != null)
                OnTransferProgress(this, null);
        }
    }
}
