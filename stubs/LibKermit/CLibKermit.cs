// Stand-in for the outside LibKermit library (Kermit over a serial line): carries the commands and files over the serial line COM<port> to the stand-in device's serial console (stubs/device/bin/serialconsole), in a plain line form of the two stand-ins, not the Kermit protocol.
using System;
using System.IO;
using System.IO.Ports;
using System.Text;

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
    /// Opens the port by its name, COM&lt;port&gt; (on Linux a path in the working directory: a link to the
    /// device's line), and works on the login made on the line (KermitConnections.ConnectSerial), or logs in first when
    /// given an account; the login lasts until "exit" on the line. The line settings are ignored. The
    /// device's serial shell runs a device command (a line that starts with an absolute path, sent there
    /// without sudo) with root rights; the stand-in device runs it through the account's sudo. A lost or
    /// silent line throws "Max retries reached.", as the library does.
    /// </summary>
    public class CLibKermit : IDisposable
    {
        private const string MAX_RETRIES = "Max retries reached.";
        private const int TIMEOUT = 30000;

        public CLibKermitHandler handler = new CLibKermitHandler();

        private SerialPort line;
        private volatile bool aborted;

        public bool IsConnected()
        {
            return line != null && line.IsOpen;
        }

        public void Connect(string port, string user = null, string password = null)
        {
            line = new SerialPort("COM" + port) { ReadTimeout = TIMEOUT, WriteTimeout = TIMEOUT };
            line.Open();
            line.DiscardInBuffer();
            if (string.IsNullOrEmpty(user))
                return;
            // Ctrl-C logs out a login left on the line and shows the prompt
            Write("\x03");
            ReadUntil("dr60 login:");
            Write(user + "\n");
            ReadUntil("Password:");
            Write(password + "\n");
            if (ReadUntil("KERMIT READY TO SERVE", "Login incorrect") != 0)
                throw new UnauthorizedAccessException("Login incorrect");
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
            if (line != null)
                line.Close();
        }

        /// <summary>
        /// Returns what the line shows: standard output and error together.
        /// </summary>
        public string SendCommand(string command)
        {
            return OverLine(() =>
            {
                Write("run " + command + "\n");
                byte[] output = new byte[int.Parse(ReadLine())];
                line.BaseStream.ReadExactly(output);
                return Encoding.UTF8.GetString(output);
            });
        }

        public bool SendFile(string localFilePath, string remoteFilePath)
        {
            Stream from;
            try
            {
                from = File.OpenRead(localFilePath);
            }
            catch (Exception)
            {
                return false;
            }
            using (from)
                return OverLine(() =>
                {
                    Write("put " + remoteFilePath + "\n");
                    bool sent = Copy(from, (buffer, offset, count) =>
                    {
                        Write(count + "\n");
                        line.BaseStream.Write(buffer, offset, count);
                    }, from.Length);
                    Write(sent ? "0\n" : "-1\n");
                    return ReadLine() == "ok" && sent;
                });
        }

        public bool ReceiveFile(string localFilePath, string remoteFilePath)
        {
            return OverLine(() =>
            {
                Write("get " + remoteFilePath + "\n");
                long total = long.Parse(ReadLine());
                if (total < 0)
                    return false;
                Stream to;
                try
                {
                    to = File.Create(localFilePath);
                }
                catch (Exception)
                {
                    // the file still comes over the line
                    to = Stream.Null;
                }
                using (to)
                    return Copy(line.BaseStream, to.Write, total) && to != Stream.Null;
            });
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
            if (line != null)
                line.Dispose();
        }

        /// <summary>
        /// Runs one request on the line; whatever fails there throws "Max retries reached.".
        /// </summary>
        private T OverLine<T>(Func<T> request)
        {
            try
            {
                return request();
            }
            catch (Exception ex)
            {
                throw new Exception(MAX_RETRIES, ex);
            }
        }

        private void Write(string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            line.BaseStream.Write(bytes, 0, bytes.Length);
        }

        private string ReadLine()
        {
            var text = new StringBuilder();
            int c;
            while ((c = line.BaseStream.ReadByte()) != '\n')
            {
                if (c < 0)
                    throw new EndOfStreamException();
                text.Append((char)c);
            }
            return text.ToString();
        }

        /// <summary>
        /// Reads the line until one of the texts shows; returns its index.
        /// </summary>
        private int ReadUntil(params string[] texts)
        {
            var text = new StringBuilder();
            while (true)
            {
                int c = line.BaseStream.ReadByte();
                if (c < 0)
                    throw new EndOfStreamException();
                text.Append((char)c);
                for (int i = 0; i < texts.Length; i++)
                    if (text.ToString().EndsWith(texts[i]))
                        return i;
            }
        }

        /// <summary>
        /// Copies total bytes; after Abort the rest is still read (the line carries it) but not written.
        /// </summary>
        private bool Copy(Stream from, Action<byte[], int, int> write, long total)
        {
            aborted = false;
            handler.OnTransferStart(new MyEventArgs { TotalBytes = (int)total });
            byte[] buffer = new byte[32768];
            long transferred = 0;
            while (transferred < total)
            {
                int read = from.Read(buffer, 0, (int)Math.Min(buffer.Length, total - transferred));
                if (read == 0)
                    throw new EndOfStreamException();
                transferred += read;
                if (aborted)
                    continue;
                write(buffer, 0, read);
                handler.OnTransferProgress(new MyEventArgs { TotalBytes = (int)total, TransferredBytes = (int)transferred });
            }
            handler.OnTransferEnd(new MyEventArgs { TotalBytes = (int)total, TransferredBytes = (int)transferred, Message = aborted ? "Transfer aborted." : "Transfer complete." });
            return !aborted;
        }
    }
}
