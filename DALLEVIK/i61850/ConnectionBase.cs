/*
 * Wraps a native connection pointer in a managed object and exposes its settings, its events and a
 * static lookup from native pointer back to wrapper. The nested RFCAddress class reads and writes
 * its address settings through Module1 calls on its own native pointer. Connect, disconnect and
 * message notifications reach subscribers through the internal Fire methods, and ConnectEvent is
 * static, so one handler list is shared by every connection. RefreshModel walks the node tree and
 * then empties the ObjectManager, and Dispose routes to DisposeManaged or DisposeNative depending
 * on its flag.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;


namespace DALLEVIK.i61850
{
    public partial class ConnectionBase : System.IDisposable
    {
        public delegate void MessageDelegate(ConnectionBase connection, Node node, MessageType type, string msg);
        public delegate void ConnectDelegate(ConnectionBase connection);
        public delegate void DisconnectDelegate();
        public partial class RFCAddress : System.IDisposable
        {
            bool m_free;
            /// <summary>
            /// Native address structure that every property below passes to Module1; all accessors
            /// assume it has been set.
            /// </summary>
            unsafe dallevik.RFCAddress* m_rfcAddress;

            public unsafe string LocalIP
            {
                get
                {
                    return Marshal.PtrToStringAnsi((System.IntPtr)Module1.GetLocalIP(m_rfcAddress));
                }
                set
                {
                    // The ANSI copy is freed right after SetLocalIP returns, so the pointer is
                    // valid only for the length of that call.
                    sbyte* ascii = (sbyte*)Marshal.StringToHGlobalAnsi(value).ToPointer();
                    Module1.SetLocalIP(m_rfcAddress, ascii);
                    Marshal.FreeHGlobal((System.IntPtr)ascii);
                }
            }

            public unsafe bool UseListen
            {
                [return: MarshalAs(UnmanagedType.U1)]
                get
                {
                    // Any positive native value reads as true; zero or a negative value reads as
                    // false.
                    return Module1.GetUseListen(m_rfcAddress) > 0;
                }
                [param: MarshalAs(UnmanagedType.U1)]
                set
                {
                    // Flattens the bool to 1 or 0 for the native setter.
                    Module1.SetUseListen(m_rfcAddress, (value ? 1 : 0));
                }
            }

            public unsafe int InputQueueLength
            {
                get { return Module1.GetInputQueueLength(m_rfcAddress); }
                set { Module1.SetInputQueueLength(m_rfcAddress, value); }
            }

            public unsafe int OutputQueueLength
            {
                get { return Module1.GetOutputQueueLength(m_rfcAddress); }
                set { Module1.SetOutputQueueLength(m_rfcAddress, value); }
            }

            public unsafe int MaxTSDUSize
            {
                get { return Module1.GetMaxTSDUSize(m_rfcAddress); }
                set { Module1.SetMaxTSDUSize(m_rfcAddress, value); }
            }

            internal RFCAddress()
            {
            }


            #region IDisposable Implementation

            [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
            protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool b)
            {
                // True takes the managed path and false the native path, so one call never runs
                // both.
                if (b)
                {
                    DisposeManaged();
                }
                else
                {
                    DisposeNative();
                }
            }

            public void Dispose()
            {
                Dispose(true);
                // Finalization is suppressed because the explicit call has already done the
                // disposal work.
                System.GC.SuppressFinalize(this);
            }

            #endregion
        }
        /// <summary>
        /// The numeric values are not in declaration order, so code that stores or compares them
        /// must use the numbers as written.
        /// </summary>
        public enum MessageType
        {
            TraceVerbose = 5,
            Trace = 4,
            TransportDisconnect = 3,
            TransportConnect = 2,
            AbortIndication = 1,
            UserIndication = 0,
            Error = 12,
            Error_Building_Model = 16,
            Error_Read = 15,
            Error_Write = 14,
            Error_Control_Operation = 13,
            Success_Control_Operation = 11,
            DeleteDataSet = 10,
            DSTransferSetStateChange = 9,
            UpdateModel = 8,
            RefreshModel = 7,
            Warning = 6
        }
        public event MessageDelegate MessageEvent;
        [System.Runtime.CompilerServices.SpecialName]
        protected void raise_MessageEvent(ConnectionBase value0, Node value1, ConnectionBase.MessageType value2, string value3)
        {
            // A null check guards the raise so that nothing is called when there are no
            // subscribers.
            if (MessageEvent != null)
                MessageEvent(value0, value1, value2, value3);
        }

        public RFCAddress RFC1006Address { get { return m_rfcAddress; } }

        unsafe protected dallevik.ConnectionBase* m_connectionBase;
        protected RFCAddress m_rfcAddress;
        protected ObjectManager m_objectManager;

        [return: MarshalAs(UnmanagedType.U1)]
        unsafe public virtual bool IsEqualTo(ConnectionBase conBase)
        {
            // Two wrappers are equal only when they hold the same native pointer; conBase must not
            // be null, because its field is read directly.
            return conBase.m_connectionBase == m_connectionBase;
        }

        public event DisconnectDelegate DisconnectEvent;
        [System.Runtime.CompilerServices.SpecialName]
        protected void raise_DisconnectEvent()
        {
            if (DisconnectEvent != null)
                DisconnectEvent();
        }

        /// <summary>
        /// Static, so one handler list receives connect notifications from every connection.
        /// </summary>
        public static event ConnectDelegate ConnectEvent;
        [System.Runtime.CompilerServices.SpecialName]
        protected static void raise_ConnectEvent(ConnectionBase value0)
        {
            if (ConnectEvent != null)
                ConnectEvent(value0);
        }
        /// <summary>
        /// Refreshes depth first: every child subtree is refreshed before RefreshChildren runs on
        /// the node itself.
        /// </summary>
        internal void RefreshModel(Node node)
        {
            // Count is read on each pass, so the bound follows the list as it stands at each step.
            for (int k = 0; k < node.Children.Count; ++k)
            {
                RefreshModel(node.Children[k]);
            }
            node.RefreshChildren();
        }
        public void RefreshModel()
        {
            RefreshModel(Model);
            // The object manager is emptied only after the whole tree from Model down has been
            // refreshed.
            m_objectManager.Clear();
        }

        public unsafe bool EnableTPLogging
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return Module1.GetEnableTPLogging(m_connectionBase); }
            [param: MarshalAs(UnmanagedType.U1)]
            set { Module1.SetEnableTPLogging(m_connectionBase, value); }


        }

        internal void FireDisconnect()
        {
            if (DisconnectEvent != null)
                DisconnectEvent.Invoke();
        }
        internal static void FireConnect(ConnectionBase connection)
        {
            if (ConnectEvent != null)
                ConnectEvent.Invoke(connection);
        }
        internal virtual void FireMessage(ConnectionBase.MessageType type, Node node, string msg)
        {
            // Copying the delegate first means a handler removed between the check and the call
            // cannot cause a null invocation.
            MessageDelegate s = MessageEvent;
            if (s != null)
            {
                s(this, node, type, msg);
            }
        }
        internal ObjectManager ObjMngr
        {
            get { return m_objectManager; }
        }

        /// <summary>
        /// Static map from native connection pointer to its wrapper, shared by all instances;
        /// FindConnection reads it.
        /// </summary>
        protected static Dictionary<System.IntPtr, ConnectionBase> m_connections = new Dictionary<System.IntPtr, ConnectionBase>();

        internal unsafe static ConnectionBase FindConnection(dallevik.ConnectionBase* connection)
        {
            System.IntPtr key;
            ConnectionBase result = null;
            key = (System.IntPtr)connection;

            // A pointer with no registered wrapper, including null, yields null rather than
            // throwing.
            if (m_connections.TryGetValue(key, out result))
                return result;

            return null;
        }
        internal unsafe dallevik.ConnectionBase* GetConnection()
        {
            // Returns the raw native pointer without copying it, so the caller must not use it
            // after this wrapper is disposed.
            return  m_connectionBase;
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool b)
        {
           // Same split as in RFCAddress: true goes to DisposeManaged and false goes to
           // DisposeNative.
           if (b)
            {
                DisposeManaged();
            }
            else
            {
                DisposeNative();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

    }
}
