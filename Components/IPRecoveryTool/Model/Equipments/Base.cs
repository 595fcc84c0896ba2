/*
 * Decodes a fixed 60-byte device reply into a structure and exposes its addresses as byte arrays.
 * Decode checks the length and copies the bytes over Query_Response through unmanaged memory. It
 * keeps the result only when the model field starts with the expected name, which DR60 and MU320
 * pass in.
 */
using System.Runtime.InteropServices;

namespace Components.IPRecoveryTool.Model.Equipments
{
    public class Base : Communication
    {
        #region Constants
        protected static readonly int ANSWER_SIZE = 60;
        #endregion

        #region Structures
        /// <summary>
        /// With Pack = 1 the numeric fields take 28 bytes with no padding, followed by the two
        /// 16-element arrays; Size fixes the whole layout at 60 bytes, matching ANSWER_SIZE.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 60)]
        public class Query_Response : IMessage
        {
            public ushort magic;
            public ushort version;
            public ushort command_id;
            public uint ip;
            public uint mask;
            public uint broadcast;
            public uint gateway;
            public uint mac_low;
            public ushort mac_high;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public char[] iedName = new char[16];
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public char[] model = new char[16];

            /// <summary>
            /// Fields are filled from the raw bytes in host byte order; data must be no longer than
            /// the structure, and Decode passes exactly 60 bytes.
            /// </summary>
            public Query_Response(byte[] data)
            {
                System.IntPtr intptr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(Query_Response)));
                Marshal.Copy(data, 0, intptr, data.Length);
                Marshal.PtrToStructure(intptr, this);
                Marshal.FreeHGlobal(intptr);
            }

            public byte[] IpAddress
            {
                get
                {
                    byte[] IP = new byte[4];

                    for (int n = 0; n < 4; n++)
                    {
                        // The low byte comes first, so on a little-endian host the array keeps the
                        // order the bytes arrived in: ip 0x0A00A8C0 gives {0xC0,0xA8,0x00,0x0A},
                        // shown as 192.168.0.10.
                        IP[n] = (byte)(ip >> (n * 8));
                    }

                    return IP;
                }
            }

            public byte[] NetworkMask
            {
                get
                {
                    byte[] MASK = new byte[4];

                    for (int n = 0; n < 4; n++)
                    {
                        MASK[n] = (byte)(mask >> (n * 8));
                    }

                    return MASK;
                }
            }

            public byte[] Broadcast
            {
                get
                {
                    byte[] BROADCAST = new byte[4];

                    for (int n = 0; n < 4; n++)
                    {
                        BROADCAST[n] = (byte)(broadcast >> (n * 8));
                    }

                    return BROADCAST;
                }
            }

            public byte[] Gateway
            {
                get
                {
                    byte[] GATEWAY = new byte[4];

                    for (int n = 0; n < 4; n++)
                    {
                        GATEWAY[n] = (byte)(gateway >> (n * 8));
                    }

                    return GATEWAY;
                }
            }

            public byte[] Mac
            {
                get
                {
                    // mac_high supplies the top two of the six bytes, so the MAC is mac_low's four
                    // bytes, low byte first, followed by mac_high's two.
                    ulong mac = ((ulong)mac_high << 32) | mac_low;

                    byte[] MAC = new byte[6];

                    for (int n = 0; n < 6; n++)
                    {
                        MAC[n] = (byte)(mac >> (n * 8));
                    }

                    return MAC;
                }
            }
        }
        #endregion

        #region Constructor
        public Base(int port) : base(port)
        {

        }
        #endregion

        #region Methods
        protected static Query_Response Decode(byte[] packet, string model)
        {
            if (packet.Length == ANSWER_SIZE)
            {
                Query_Response answer = new Query_Response(packet);

                // The 16-character model field is compared by prefix, so characters after the name
                // do not prevent a match; a packet of any other length returns null.
                if (new string(answer.model).StartsWith(model))
                    return answer;
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }
        #endregion
    }
}
