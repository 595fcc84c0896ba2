/*
 * Declares what a remote connection offers: connecting with optional failover, running commands,
 * and sending, receiving or checking files, with an event and two size counters for transfer
 * progress.
 */
using System;

namespace Connections.Base
{
    public interface IConnection
    {
        string User { get; set; }
        string Host { get; set; }
        bool IsConnected { get; set; }
        int FileSize { get; set; }
        int FileSizeTransferred { get; set; }

        event EventHandler OnTransferProgress;

        // connection methods
        Result Connect(bool failover = false);
        Result Disconnect();

        // command methods
        RunCommandInfo RunCommand(string command);
        /// <summary>
        /// Unlike the other overload, this one returns only a Result and hands the command output
        /// back through result.
        /// </summary>
        Result RunCommand(string command, ref string result);

        // file-transfer get/ put methods
        Result SendFile(string remoteFilePath, string localFilePath);
        Result ReceiveFile(string remoteFilePath, string localFilePath);
        Result CancelFileTransfer();
        bool FileExists(string remoteFilePath);
    }
}
