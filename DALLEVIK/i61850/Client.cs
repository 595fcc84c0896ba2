/*
 * Wraps a native client connection, identified by the inherited m_connectionBase handle, in a
 * managed class. Each public operation forwards that handle, plus a node handle obtained through
 * GetNode() or a marshalled ANSI string, to a matching dallevik_client_* native function and
 * returns its boolean result. Events use synchronized add and remove accessors, and the internal
 * Fire* methods raise them synchronously on whichever thread calls them. The Client owns four
 * PointChangeInfo objects and the connection address, and Dispose(true) releases them before the
 * base class tears down the native side. Connect and ConnectBlocking check the client license
 * first and can refresh the model before connecting.
 */
namespace DALLEVIK.i61850
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    using System.Runtime.ExceptionServices;

    /// <summary>
    /// CLI wrapper class for i61850 Client classes
    /// </summary>
    public partial class Client : i61850Base
    {
        public delegate void ClientPointChangeDelegate(PointChangeInfo pci);
        /// <summary>
        /// The sender is passed explicitly so one handler can serve several Client instances;
        /// FireStatusEvent always supplies this.
        /// </summary>
        public delegate void ConnectionStatusDelegate(DALLEVIK.i61850.Client cc, ClientDefines.ConnectionStatus status);
        public delegate void EndReportingDataSetDelegate(PointChangeInfo pci);
        /// <summary>
        /// Plain value holder for a directory entry; m_fileDate is kept as text and not parsed
        /// here, and m_fileSize is an int.
        /// </summary>
        public struct FileDirectoryInfo
        {
            public string m_fileName;
            public string m_fileDate;
            public int m_fileSize;
        }

        /// <summary>
        /// Numbers are explicit, so reordering the members does not change them; Unknown is 0 and
        /// is therefore what a default-initialized field holds.
        /// </summary>
        public enum FileServiceStatus
        {
            Failed = 5,
            Success = 4,
            Downloading = 3,
            InitiateDownload = 2,
            Opening = 1,
            Unknown = 0
        }

        public delegate void FileServiceStatusDelegate(DALLEVIK.i61850.Client.FileServiceStatus fileStatus, string msg);
        /// <summary>
        /// Carries one log entry: the entry ID as raw bytes, its time as text, the data node, the
        /// event name and any error text, all forwarded unchanged by FireLogReadEvent.
        /// </summary>
        public delegate void LogReadDelegate(DALLEVIK.i61850.Log log, List<byte> entryID, string entryTime, DALLEVIK.i61850.Log.LogDataNode pNode, string eventName, string errorMessages);
        public delegate void LogicalDeviceStatusDelegate(DALLEVIK.i61850.Client cc, ClientDefines.ConnectionStatus status);
        /// <summary>
        /// ModelLoadType casts a native integer straight to this enum, so these numbers must stay
        /// aligned with the native values; a native value outside 0 to 2 yields an unnamed enum
        /// value instead of an error.
        /// </summary>
        public enum MODELLOADTYPE
        {
            DISCOVER = 2,
            SCL = 1,
            EMPTY = 0
        }

        public delegate void StartReportingDataSetDelegate(PointChangeInfo pci);
        /// <summary>
        /// Each event keeps its own multicast delegate field, which is null while no handler is
        /// attached.
        /// </summary>
        private LogReadDelegate m_logReadDelegate;
        private StartReportingDataSetDelegate m_startReportingDataSetDelegate;
        private EndReportingDataSetDelegate m_endReportingDataSetDelegate;
        private ClientPointChangeDelegate m_clientPointChangeDelegate;
        private ConnectionStatusDelegate m_statusDelegate;
        private LogicalDeviceStatusDelegate m_logicalDeviceStatusDelegate;
        private FileServiceStatusDelegate m_fileServiceStatusDelegate;
        private ClientConnectionAddress m_conAddress;
        /// <summary>
        /// The four PointChangeInfo instances and m_conAddress are owned by this Client, released
        /// in ReleaseManagedResources and reachable through the internal properties at the end of
        /// the class.
        /// </summary>
        private PointChangeInfo m_pointChangeInfoReport;
        private PointChangeInfo m_pointChangeInfoRead;
        private PointChangeInfo m_pointChangeInfoLog;
        private PointChangeInfo m_goosePointChangeInfo;

        /// <summary>
        /// Each owned field is read into a local, disposed if non-null, and then set to null, so a
        /// second call skips it instead of disposing it twice. Afterwards the accessor properties
        /// return null.
        /// </summary>
        private void ReleaseManagedResources()
        {
            ClientConnectionAddress address;
            PointChangeInfo info2;
            PointChangeInfo info3;
            PointChangeInfo info4;
            PointChangeInfo info5 = this.m_pointChangeInfoReport;
            if (info5 != null)
            {
                info5.Dispose();
                this.m_pointChangeInfoReport = null;
            }
            info2 = this.m_pointChangeInfoRead;
            if (info2 != null)
            {
                info2.Dispose();
                this.m_pointChangeInfoRead = null;
            }
            info3 = this.m_pointChangeInfoLog;
            if (info3 != null)
            {
                info3.Dispose();
                this.m_pointChangeInfoLog = null;
            }
            info4 = this.m_goosePointChangeInfo;
            if (info4 != null)
            {
                info4.Dispose();
                this.m_goosePointChangeInfo = null;
            }
            address = this.m_conAddress;
            if (address != null)
            {
                address.Dispose();
                this.m_conAddress = null;
            }
        }

        /// <summary>
        /// Synchronized on an instance accessor locks the Client instance, so concurrent add and
        /// remove calls cannot lose a handler while Combine or Remove builds the new delegate.
        /// Removing the last handler returns the field to null.
        /// </summary>
        public event LogReadDelegate LogReadEvent
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.m_logReadDelegate = (LogReadDelegate) Delegate.Combine(this.m_logReadDelegate, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.m_logReadDelegate = (LogReadDelegate) Delegate.Remove(this.m_logReadDelegate, value);
            }
        }

        public event StartReportingDataSetDelegate StartReportingDataSetEvent
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.m_startReportingDataSetDelegate = (StartReportingDataSetDelegate) Delegate.Combine(this.m_startReportingDataSetDelegate, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.m_startReportingDataSetDelegate = (StartReportingDataSetDelegate) Delegate.Remove(this.m_startReportingDataSetDelegate, value);
            }
        }

        public event EndReportingDataSetDelegate EndReportingDataSetEvent
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.m_endReportingDataSetDelegate = (EndReportingDataSetDelegate) Delegate.Combine(this.m_endReportingDataSetDelegate, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.m_endReportingDataSetDelegate = (EndReportingDataSetDelegate) Delegate.Remove(this.m_endReportingDataSetDelegate, value);
            }
        }

        public event ClientPointChangeDelegate ClientPointChangeEvent
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.m_clientPointChangeDelegate = (ClientPointChangeDelegate) Delegate.Combine(this.m_clientPointChangeDelegate, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.m_clientPointChangeDelegate = (ClientPointChangeDelegate) Delegate.Remove(this.m_clientPointChangeDelegate, value);
            }
        }

        public event ConnectionStatusDelegate StatusEvent
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.m_statusDelegate = (ConnectionStatusDelegate) Delegate.Combine(this.m_statusDelegate, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.m_statusDelegate = (ConnectionStatusDelegate) Delegate.Remove(this.m_statusDelegate, value);
            }
        }

        public event LogicalDeviceStatusDelegate LogicalDeviceStatusEvent
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.m_logicalDeviceStatusDelegate = (LogicalDeviceStatusDelegate) Delegate.Combine(this.m_logicalDeviceStatusDelegate, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.m_logicalDeviceStatusDelegate = (LogicalDeviceStatusDelegate) Delegate.Remove(this.m_logicalDeviceStatusDelegate, value);
            }
        }

        public event FileServiceStatusDelegate FileServiceStatusEvent
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.m_fileServiceStatusDelegate = (FileServiceStatusDelegate) Delegate.Combine(this.m_fileServiceStatusDelegate, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.m_fileServiceStatusDelegate = (FileServiceStatusDelegate) Delegate.Remove(this.m_fileServiceStatusDelegate, value);
            }
        }

        /// <summary>
        /// Returns the instance this Client owns and disposes; code that disposes it itself will
        /// see Dispose called on it a second time when the Client is disposed. Returns null after
        /// disposal.
        /// </summary>
        public ClientConnectionAddress ConnectionAddress
        {
            get
            {
                return this.m_conAddress;
            }
        }

        /// <summary>
        /// The getter builds a fresh struct from five native reads on every call, so editing the
        /// returned copy changes nothing until it is assigned back. The uint values are cast to int
        /// and the int fields back to uint; in an unchecked context a maxPDUSize of -1 would reach
        /// the native side as 4294967295.
        /// </summary>
        public unsafe ClientDefines.MMSInitiateParameters MMSConfiguration
        {
            get
            {
                ClientDefines.MMSInitiateParameters parameters = default(ClientDefines.MMSInitiateParameters);
                parameters.maxPDUSize = (int) DALLEVIK.i61850.Client.dallevik_client_getMaxPDUSize(this.m_connectionBase);
                parameters.maxServicesCalled = (int) DALLEVIK.i61850.Client.dallevik_client_getMaxServicesCalled(this.m_connectionBase);
                parameters.maxServicesCalling = (int) DALLEVIK.i61850.Client.dallevik_client_getMaxServicesCalling(this.m_connectionBase);
                parameters.nestingLevel = (int) DALLEVIK.i61850.Client.dallevik_client_getMaxNestingLevel(this.m_connectionBase);
                parameters.requestTimeout = DALLEVIK.i61850.Client.dallevik_client_getMMSResponseTimeout(this.m_connectionBase);
                return parameters;
            }
            // The five limits are written one after another and not as a single operation, in a
            // different order from the getter. If one call misbehaves, earlier values are already
            // applied.
            set
            {
                DALLEVIK.i61850.Client.dallevik_client_setMaxPDUSize(this.m_connectionBase, (uint) value.maxPDUSize);
                DALLEVIK.i61850.Client.dallevik_client_setMaxNestingLevel(this.m_connectionBase, (uint) value.nestingLevel);
                DALLEVIK.i61850.Client.dallevik_client_setMaxServicesCalled(this.m_connectionBase, (uint) value.maxServicesCalled);
                DALLEVIK.i61850.Client.dallevik_client_setMaxServicesCalling(this.m_connectionBase, (uint) value.maxServicesCalling);
                DALLEVIK.i61850.Client.dallevik_client_setMMSResponseTimeout(this.m_connectionBase, value.requestTimeout);
            }
        }

        /// <summary>
        /// Read from the native side on each access rather than cached, so it reflects the current
        /// model state.
        /// </summary>
        public unsafe MODELLOADTYPE ModelLoadType
        {
            get
            {
                return (MODELLOADTYPE) DALLEVIK.i61850.Client.dallevik_client_getModelLoadType(this.m_connectionBase);
            }
        }

        /// <summary>
        /// Copying the field into a local first means a handler removed on another thread between
        /// the null check and the call cannot cause a NullReferenceException. The same pattern
        /// repeats in every raise_ and Fire method below.
        /// </summary>
        protected void raise_ClientPointChangeEvent(PointChangeInfo value0)
        {
            ClientPointChangeDelegate handler = this.m_clientPointChangeDelegate;
            if (handler != null)
            {
                handler(value0);
            }
        }

        protected void raise_EndReportingDataSetEvent(PointChangeInfo value0)
        {
            EndReportingDataSetDelegate handler = this.m_endReportingDataSetDelegate;
            if (handler != null)
            {
                handler(value0);
            }
        }

        protected void raise_FileServiceStatusEvent(FileServiceStatus value0, string value1)
        {
            FileServiceStatusDelegate handler = this.m_fileServiceStatusDelegate;
            if (handler != null)
            {
                handler(value0, value1);
            }
        }

        /// <summary>
        /// Unlike FireLogicalDeviceStatusEvent, which always passes this, the caller chooses the
        /// Client reported as sender.
        /// </summary>
        protected void raise_LogicalDeviceStatusEvent(DALLEVIK.i61850.Client value0, ClientDefines.ConnectionStatus value1)
        {
            LogicalDeviceStatusDelegate handler = this.m_logicalDeviceStatusDelegate;
            if (handler != null)
            {
                handler(value0, value1);
            }
        }

        protected void raise_LogReadEvent(DALLEVIK.i61850.Log value0, List<byte> value1, string value2, DALLEVIK.i61850.Log.LogDataNode value3, string value4, string value5)
        {
            LogReadDelegate handler = this.m_logReadDelegate;
            if (handler != null)
            {
                handler(value0, value1, value2, value3, value4, value5);
            }
        }

        protected void raise_StartReportingDataSetEvent(PointChangeInfo value0)
        {
            StartReportingDataSetDelegate handler = this.m_startReportingDataSetDelegate;
            if (handler != null)
            {
                handler(value0);
            }
        }

        protected void raise_StatusEvent(DALLEVIK.i61850.Client value0, ClientDefines.ConnectionStatus value1)
        {
            ConnectionStatusDelegate handler = this.m_statusDelegate;
            if (handler != null)
            {
                handler(value0, value1);
            }
        }

        /// <summary>
        /// The internal Fire* methods duplicate the raise_* methods. FireStatusEvent and
        /// FireLogicalDeviceStatusEvent differ only in fixing the sender to this; handlers run on
        /// the calling thread, and an exception from a handler propagates to that caller.
        /// </summary>
        internal void FireEndReportingDataSetEvent(PointChangeInfo pci)
        {
            EndReportingDataSetDelegate handler = this.m_endReportingDataSetDelegate;
            if (handler != null)
            {
                handler(pci);
            }
        }

        internal void FireFileServiceStatusEvent(FileServiceStatus fileStatus, string msg)
        {
            FileServiceStatusDelegate handler = this.m_fileServiceStatusDelegate;
            if (handler != null)
            {
                handler(fileStatus, msg);
            }
        }

        internal void FireLogicalDeviceStatusEvent(ClientDefines.ConnectionStatus status)
        {
            LogicalDeviceStatusDelegate handler = this.m_logicalDeviceStatusDelegate;
            if (handler != null)
            {
                handler(this, status);
            }
        }

        internal void FireLogReadEvent(DALLEVIK.i61850.Log log, List<byte> entryID, string entryTime, DALLEVIK.i61850.Log.LogDataNode pNode, string eventName, string errorMessages)
        {
            LogReadDelegate handler = this.m_logReadDelegate;
            if (handler != null)
            {
                handler(log, entryID, entryTime, pNode, eventName, errorMessages);
            }
        }

        internal void FireOnPointChange(PointChangeInfo pci)
        {
            ClientPointChangeDelegate handler = this.m_clientPointChangeDelegate;
            if (handler != null)
            {
                handler(pci);
            }
        }

        internal void FireStartReportingDataSetEvent(PointChangeInfo pci)
        {
            StartReportingDataSetDelegate handler = this.m_startReportingDataSetDelegate;
            if (handler != null)
            {
                handler(pci);
            }
        }

        internal void FireStatusEvent(ClientDefines.ConnectionStatus status)
        {
            ConnectionStatusDelegate handler = this.m_statusDelegate;
            if (handler != null)
            {
                handler(this, status);
            }
        }

        /// <summary>
        /// HandleProcessCorruptedStateExceptions lets corrupted-state exceptions raised during
        /// teardown be handled in this method on runtimes that honour the attribute. The finally
        /// block guarantees base.Dispose(true) runs even if releasing the managed objects throws.
        /// On the finalizer path (disposing false), the owned managed objects are left alone
        /// because they may already have been finalized.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.ReleaseManagedResources();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }

        /// <summary>
        /// The path is copied into unmanaged ANSI memory, passed to
        /// dallevik_client_deleteControlListFile, and freed only after that call returns, because
        /// the native side reads the buffer during the call. Characters with no ANSI equivalent are
        /// replaced during the conversion.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool DeleteServerFile(string serverFilePath)
        {
            IntPtr ptr = Marshal.StringToHGlobalAnsi(serverFilePath);
            sbyte* pointer2 = (sbyte*) ptr.ToPointer();
            bool flag = DALLEVIK.i61850.Client.dallevik_client_deleteControlListFile(this.m_connectionBase, pointer2);
            // Rebuilds an IntPtr from the same address so FreeHGlobal releases exactly the block
            // StringToHGlobalAnsi allocated.
            IntPtr ptr2 = new IntPtr((void*) pointer2);
            Marshal.FreeHGlobal(ptr2);
            return flag;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool DisableLogBlock(LogControl lg)
        {
            return DALLEVIK.i61850.Client.dallevik_client_LogReportDisable(this.m_connectionBase, lg.GetNode());
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool DisableReportBlock(ReportControl rpt)
        {
            return DALLEVIK.i61850.Client.dallevik_client_disableReportBlock(this.m_connectionBase, rpt.GetNode());
        }

        /// <summary>
        /// The native disconnect result is not read, so this returns true in every case that does
        /// not throw.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool Disconnect()
        {
            DALLEVIK.i61850.Client.dallevik_client_disconnect_logicalDevice(this.m_connectionBase);
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool DoGI(ReportControl rpt)
        {
            return DALLEVIK.i61850.Client.dallevik_client_DoGI(this.m_connectionBase, rpt.GetNode());
        }

        /// <summary>
        /// Both paths are allocated before the native call and both are freed after it, source
        /// first. The native function receives raw ANSI pointers that must stay valid until it
        /// returns.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool DownloadFile(string srcServerFilePath, string destClientFilePath)
        {
            IntPtr ptr = Marshal.StringToHGlobalAnsi(srcServerFilePath);
            sbyte* srcFilePath = (sbyte*) ptr.ToPointer();
            sbyte* destFilePath = (sbyte*) Marshal.StringToHGlobalAnsi(destClientFilePath).ToPointer();
            bool flag = DALLEVIK.i61850.Client.dallevik_client_downloadFile(this.m_connectionBase, srcFilePath, destFilePath);
            IntPtr ptr2 = new IntPtr((void*) srcFilePath);
            Marshal.FreeHGlobal(ptr2);
            IntPtr ptr3 = new IntPtr((void*) destFilePath);
            Marshal.FreeHGlobal(ptr3);
            return flag;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool EnableLogBlock(LogControl lg)
        {
            return DALLEVIK.i61850.Client.dallevik_client_LogReportEnable(this.m_connectionBase, lg.GetNode());
        }

        /// <summary>
        /// purge is forwarded to the native enable call unchanged, so purging and enabling happen
        /// in one native request instead of a separate PurgeReportBlock call.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool EnableReportBlock(ReportControl rpt, [MarshalAs(UnmanagedType.U1)] bool purge)
        {
            return DALLEVIK.i61850.Client.dallevik_client_enableReportBlock(this.m_connectionBase, rpt.GetNode(), purge);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool PurgeReportBlock(ReportControl rpt)
        {
            return DALLEVIK.i61850.Client.dallevik_client_purgeReportBlock(this.m_connectionBase, rpt.GetNode());
        }

        /// <summary>
        /// The license check comes first; without a license, an error message is raised through
        /// FireMessage and false is returned before the model or the native connection is touched.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool Connect([MarshalAs(UnmanagedType.U1)] bool clearModel)
        {
            if (!DALLEVIK.i61850.i61850Library.IsClientLicensed)
            {
                base.FireMessage(ConnectionBase.MessageType.Error, null, "Failed to start Client.  No License found");
                return false;
            }
            // When clearModel is true, RefreshModel runs before the native connect, and the same
            // flag is still passed to the native call.
            if (clearModel)
            {
                this.RefreshModel();
            }
            return DALLEVIK.i61850.Client.dallevik_client_connect_logicalDevice(this.m_connectionBase, clearModel);
        }

        /// <summary>
        /// Identical to Connect except for the native entry point it calls.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool ConnectBlocking([MarshalAs(UnmanagedType.U1)] bool clearModel)
        {
            if (!DALLEVIK.i61850.i61850Library.IsClientLicensed)
            {
                base.FireMessage(ConnectionBase.MessageType.Error, null, "Failed to start Client.  No License found");
                return false;
            }
            if (clearModel)
            {
                this.RefreshModel();
            }
            return DALLEVIK.i61850.Client.dallevik_client_connect_logicalDevice_blocking(this.m_connectionBase, clearModel);
        }

        /// <summary>
        /// Passes the node's native handle with a constant third argument of 0; WriteNode uses the
        /// same shape for the write call.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool ReadNode(Node node)
        {
            return DALLEVIK.i61850.Client.dallevik_client_performClientRead(this.m_connectionBase, node.GetNode(), 0);
        }

        /// <summary>
        /// A single native function serves both reserving (reserve true) and releasing (reserve
        /// false) a report control block.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool ReserveReportControlBlock(ReportControl rpt, [MarshalAs(UnmanagedType.U1)] bool reserve)
        {
            return DALLEVIK.i61850.Client.dallevik_client_ReserveReportControlBlock(this.m_connectionBase, rpt.GetNode(), reserve);
        }

        /// <summary>
        /// StartGooseBlock and StopGooseBlock map to the native enable and disable calls for the
        /// control node and return the native result directly.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool StartGooseBlock(GOOSEControl goose)
        {
            return DALLEVIK.i61850.Client.dallevik_client_GOOSEControlEnable(this.m_connectionBase, goose.GetNode());
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool StopGooseBlock(GOOSEControl goose)
        {
            return DALLEVIK.i61850.Client.dallevik_client_GOOSEControlDisable(this.m_connectionBase, goose.GetNode());
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool WriteNode(Node node)
        {
            return DALLEVIK.i61850.Client.dallevik_client_PerformClientWrite(this.m_connectionBase, node.GetNode(), 0);
        }

        /// <summary>
        /// These internal accessors hand other library code the owned PointChangeInfo objects
        /// without transferring ownership; the Client still disposes them.
        /// </summary>
        internal PointChangeInfo GOOSEPointChange
        {
            get
            {
                return this.m_goosePointChangeInfo;
            }
        }

        internal PointChangeInfo PointChangeLog
        {
            get
            {
                return this.m_pointChangeInfoLog;
            }
        }

        internal PointChangeInfo PointChangeRead
        {
            get
            {
                return this.m_pointChangeInfoRead;
            }
        }

        /// <summary>
        /// Like the other three accessors, this returns null once Dispose(true) has released the
        /// managed resources.
        /// </summary>
        internal PointChangeInfo PointChangeReport
        {
            get
            {
                return this.m_pointChangeInfoReport;
            }
        }
    }
}
