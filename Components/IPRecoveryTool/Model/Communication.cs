/*
 * Broadcasts a fixed device query over UDP on one port and collects the decoded replies from
 * devices that answer on that port. Connect opens and binds the socket and starts a receive loop.
 * Broadcast sends the query. Each completed receive is decoded by the equipment decoder chosen
 * from Port and pushed onto a concurrent stack from a pool thread. ProcessMessages, called from
 * the owner's thread, drains that stack into display strings, and Disconnect closes the socket and
 * ends the loop. Connect must succeed before Broadcast, because UdpSocket and IpOutgoing are
 * created there.
 */
using Components.IPRecoveryTool.Model.Equipments;
using Components.IPRecoveryTool.Objects;
using Components.IPRecoveryTool.Util;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;

namespace Components.IPRecoveryTool.Model
{
    public class Communication
    {
        #region Fields
        private Socket UdpSocket;
        private IPEndPoint IpOutgoing;
        private bool isConnected = false;
        /// <summary>
        /// Tells ArgsCompleted not to restart the receive loop; that completion then resets the
        /// flag to false.
        /// </summary>
        private bool closing = false;
        #endregion

        #region Properties
        public bool IsConnected
        {
            get
            {
                return isConnected;
            }
            set
            {
                isConnected = value;
            }
        }

        public int Port
        {
            get;
            private set;
        }

        /// <summary>
        /// Receive callbacks on pool threads fill this and ProcessMessages drains it, so it needs a
        /// concurrent collection; because it is a stack, the newest replies pop first.
        /// </summary>
        ConcurrentStack<IMessage> Messages = new ConcurrentStack<IMessage>();
        #endregion

        #region Constructor
        public Communication(int port)
        {
            Port = port;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Connect to network
        /// </summary>
        /// <returns></returns>
        public bool Connect()
        {
            // Any exception during setup makes Connect return false and leaves IsConnected as it
            // was.
            try
            {
                // Queries go to the limited broadcast address on the same port the socket binds,
                // so replies sent to that port reach this socket.
                IpOutgoing = new IPEndPoint(IPAddress.Broadcast, Port);;
                UdpSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                UdpSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, 1);
                // ReuseAddress is set before Bind, where it takes effect, so several sockets can
                // share the port.
                UdpSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                UdpSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.DontRoute, true);
                UdpSocket.Bind(new IPEndPoint(IPAddress.Any, Port));

                IPEndPoint endPoint = new IPEndPoint(IPAddress.Any, Port);

                SocketAsyncEventArgs args = new SocketAsyncEventArgs();
                args.Completed += ArgsCompleted;
                // Each datagram lands in a 256-byte buffer, but only replies of exactly 60 bytes
                // decode to a message later.
                args.SetBuffer(new byte[256], 0, 256);
                args.RemoteEndPoint = endPoint;
                // A receive that completes at once (false) raises no Completed: it is handled on a
                // pool thread as Completed would handle it.
                if (!UdpSocket.ReceiveFromAsync(args))
                    ThreadPool.QueueUserWorkItem(state => ArgsCompleted(UdpSocket, args));

                IsConnected = true;

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Broadcast network ping message
        /// </summary>
        public void Broadcast()
        {
            // Sends the six-byte query from MakePackage to the broadcast endpoint; throws
            // NullReferenceException if Connect has not created the socket.
            UdpSocket.SendTo(MakePackage(), IpOutgoing);
        }

        /// <summary>
        /// Process received messages
        /// </summary>
        /// <returns></returns>
        public List<NetworkObject> ProcessMessages()
        {
            List<NetworkObject> list = new List<NetworkObject>();

            IMessage result;
            // Drains every reply queued since the last call; an empty stack yields an empty list.
            while (Messages.TryPop(out result))
            {
                NetworkObject network = new NetworkObject();

                var field = result.Mac;
                // Each byte prints as two uppercase hex digits in array order, e.g.
                // {0x00,0x1A,0x2B,0x3C,0x4D,0x5E} gives "00:1A:2B:3C:4D:5E"; the four addresses
                // below print as dotted decimal.
                network.MacAddress = string.Format("{0:X2}:{1:X2}:{2:X2}:{3:X2}:{4:X2}:{5:X2}", field[0], field[1], field[2], field[3], field[4], field[5]);
                field = result.IpAddress;
                network.IpAddress = string.Format("{0}.{1}.{2}.{3}", field[0], field[1], field[2], field[3]);
                field = result.NetworkMask;
                network.NetworkMask = string.Format("{0}.{1}.{2}.{3}", field[0], field[1], field[2], field[3]);
                field = result.Broadcast;
                network.Broadcast = string.Format("{0}.{1}.{2}.{3}", field[0], field[1], field[2], field[3]);
                field = result.Gateway;
                network.Gateway = string.Format("{0}.{1}.{2}.{3}", field[0], field[1], field[2], field[3]);

                list.Add(network);
            }

            return list;
        }

        /// <summary>
        /// Disconnect from network
        /// </summary>
        public void Disconnect()
        {
            if(UdpSocket != null)
            {
                // The flag is set before Close, so the receive that the close aborts stops the
                // loop instead of starting another receive.
                closing = true;
                UdpSocket.Close();
                UdpSocket.Dispose();
                while (UdpSocket.Connected)
                    Thread.Sleep(100);
            }
        }

        #region Auxiliars

        /// <summary>
        /// When received network message
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ArgsCompleted(object sender, SocketAsyncEventArgs e)
        {
            byte[] data = e.Buffer;
            byte[] response = data.Take(e.BytesTransferred).ToArray();
            // The reply is decoded before the receive restarts, because the next receive reuses
            // the same args and buffer; only BytesTransferred bytes are decoded.
            var message = DecodeMessage(data, e.BytesTransferred);
            if (message != null)
                Messages.Push(message);

            // While closing is set, the loop stops and the flag clears; otherwise the same args
            // start the next receive.
            if (closing)
                closing = false;
            else if (!UdpSocket.ReceiveFromAsync(e))
                ThreadPool.QueueUserWorkItem(state => ArgsCompleted(sender, e));
        }

        /// <summary>
        /// Decode received messages
        /// </summary>
        /// <param name="response"></param>
        /// <param name="lenght"></param>
        /// <returns></returns>
        private IMessage DecodeMessage(byte[] response, int lenght)
        {
            IMessage result;
            byte[] data = response.Take(lenght).ToArray();
            // Ports 4230 and 4231 select the MU320 decoder; any other port, including 4220 and
            // 4221, uses the DR60 decoder, and each returns null for another model's reply.
            switch (Port)
            {
                case Constants.MU320_PORT_4230:
                case Constants.MU320_PORT_4231:
                    result = MU320.Decode(data);
                    break;
                default:
                    result = DR60.Decode(data);
                    break;
            }

            if (result != null)
                return result;

            return null;
        }

        /// <summary>
        /// Make network ping message
        /// </summary>
        /// <returns></returns>
        private byte[] MakePackage()
        {
            var data = new AskStatus();
            // Each field is byte-swapped to network order, so PROTOCOL_VERSION 1 goes out as bytes
            // 00 01 on a little-endian host.
            data.magic = IPAddress.HostToNetworkOrder(Constants.MAGIC_NUMBER);
            data.version = IPAddress.HostToNetworkOrder(Constants.PROTOCOL_VERSION);
            data.command_id = IPAddress.HostToNetworkOrder(Constants.DEVICE_QUERY);

            // The structure is three shorts, so the package is 6 bytes, copied out through
            // unmanaged memory that is freed before returning.
            var bytes = new byte[Marshal.SizeOf(typeof(AskStatus))];
            IntPtr ptr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(AskStatus)));
            Marshal.StructureToPtr(data, ptr, true);
            Marshal.Copy(ptr, bytes, 0, Marshal.SizeOf(typeof(AskStatus)));
            Marshal.FreeHGlobal(ptr);

            return bytes;
        }
        #endregion

        #region Structures

        /// <summary>
        /// Sequential layout keeps the wire order magic, version, command_id.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class AskStatus
        {
            public short magic = 0;
            public short version = 0;
            public short command_id = 0;
        }
        #endregion
        #endregion
    }
}
