// Stand-in for the outside LibKermit library (Kermit over a serial line): carries the commands and files to the stand-in device over SSH/SFTP on localhost.
using System;
using System.IO;
using System.Net.Sockets;
using Renci.SshNet;
using Renci.SshNet.Common;

namespace LibKermit
{
    public delegate void MyEventHandler(object sender, MyEventArgs args);

    public class MyEventArgs : EventArgs
    {
        public int TotalBytes { get; set; }
        public int TransferredBytes { get; set; }
        public string Message { get; set; }
    }

    public class CLibKermitHandler
    {
        public event MyEventHandler TransferStart;
        public event MyEventHandler TransferProgress;
        public event MyEventHandler TransferEnd;

        internal void OnTransferStart(MyEventArgs args)
        {
            if (TransferStart != null)
                TransferStart(this, args);
        }

        internal void OnTransferProgress(MyEventArgs args)
        {
            if (TransferProgress != null)
                TransferProgress(this, args);
        }

        internal void OnTransferEnd(MyEventArgs args)
        {
            if (TransferEnd != null)
                TransferEnd(this, args);
        }
    }

    /// <summary>
    /// The port name is not an address: the stand-in logs in to the stand-in device at localhost
    /// as the given account, and the line settings are ignored. The device's serial shell runs a
    /// device command (a line that starts with an absolute path, sent there without sudo) with
    /// root rights; the stand-in runs such a line through the account's sudo. A lost link throws
    /// "Max retries reached.", as the library does.
    /// </summary>
    public class CLibKermit : IDisposable
    {
        private const string MAX_RETRIES = "Max retries reached.";

        public CLibKermitHandler handler = new CLibKermitHandler();

        private SshClient ssh;
        private SftpClient sftp;
        private volatile bool aborted;

        public bool IsConnected()
        {
            return ssh != null && ssh.IsConnected && sftp.IsConnected;
        }

        public void Connect(string port, string user = null, string password = null)
        {
            // Without an account the library uses the login made on the line before it
            // (024 ConnectSerial, a real serial port); the stand-in has no such login.
            if (string.IsNullOrEmpty(user))
                throw new InvalidOperationException("The stand-in needs the device account and password.");
            ssh = new SshClient("localhost", user, password);
            sftp = new SftpClient("localhost", user, password);
            ssh.Connect();
            sftp.Connect();
        }

        public void SetBaud(uint baud)
        {
        }

        public void SetDataBits(int dataBits)
        {
        }

        public void SetParity(int parity)
        {
        }

        public void SetStopBits(int stopBits)
        {
        }

        public void Disconnect()
        {
            if (ssh != null)
                ssh.Disconnect();
            if (sftp != null)
                sftp.Disconnect();
        }

        /// <summary>
        /// Returns what the line shows: standard output and error together.
        /// </summary>
        public string SendCommand(string command)
        {
            try
            {
                return ssh.RunCommand("exec 2>&1; " + (command.StartsWith("/") ? "sudo " : string.Empty) + command).Result;
            }
            catch (Exception ex)
            {
                throw new Exception(MAX_RETRIES, ex);
            }
        }

        public bool SendFile(string localFilePath, string remoteFilePath)
        {
            return Transfer(() => File.OpenRead(localFilePath), () => sftp.Create(remoteFilePath));
        }

        public bool ReceiveFile(string localFilePath, string remoteFilePath)
        {
            return Transfer(() => sftp.OpenRead(remoteFilePath), () => File.Create(localFilePath));
        }

        /// <summary>
        /// Copies one file; a lost link throws "Max retries reached.", any other failure gives false.
        /// </summary>
        private bool Transfer(Func<Stream> openFrom, Func<Stream> openTo)
        {
            try
            {
                using (Stream from = openFrom())
                using (Stream to = openTo())
                    return Copy(from, to, from.Length);
            }
            catch (Exception ex) when (ex is SshConnectionException || ex is SocketException)
            {
                throw new Exception(MAX_RETRIES, ex);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Stops the transfer in progress, which then returns false.
        /// </summary>
        public void Abort()
        {
            aborted = true;
        }

        public void Dispose()
        {
            if (ssh != null)
                ssh.Dispose();
            if (sftp != null)
                sftp.Dispose();
        }

        private bool Copy(Stream from, Stream to, long total)
        {
            aborted = false;
            handler.OnTransferStart(new MyEventArgs { TotalBytes = (int)total });
            byte[] buffer = new byte[32768];
            int transferred = 0;
            int read;
            while (!aborted && (read = from.Read(buffer, 0, buffer.Length)) > 0)
            {
                to.Write(buffer, 0, read);
                transferred += read;
                handler.OnTransferProgress(new MyEventArgs { TotalBytes = (int)total, TransferredBytes = transferred });
            }
            handler.OnTransferEnd(new MyEventArgs { TotalBytes = (int)total, TransferredBytes = transferred, Message = aborted ? "Transfer aborted." : "Transfer complete." });
            return !aborted;
        }
    }
}
