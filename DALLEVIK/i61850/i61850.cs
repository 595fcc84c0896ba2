/*
 * Managed wrappers over a native TASE.2 node library. Each factory method in Tase2Base copies its
 * domain and item names into unmanaged ANSI buffers, calls the matching native create function,
 * frees the buffers, refreshes the affected part of the managed tree, and then asks
 * m_objectManager for the managed wrapper of the returned native node. DeleteNode, SaveToXML and
 * FindChild follow the same marshal, call and free pattern. Tase2Client adds license-checked
 * connect calls, MMS settings read and written field by field through native getters and setters,
 * and events that internal Fire methods raise.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Security.Permissions;

namespace DALLEVIK.i61850
{
	public class Tase2Base : ConnectionBase
	{
		/// <summary>
		/// The constructor publishes this instance in the shared m_connections map under the native
		/// connection pointer that the base constructor set up. The base call must run first, since
		/// m_connectionBase is read here.
		/// </summary>
		public Tase2Base(bool isServer)
			: base(isServer, true, false)
		{
            // m_connections is shared by every connection instance, so writes to it are serialized
            // by locking on the map itself.
            lock (m_connections)
            {
                IntPtr key = (IntPtr)m_connectionBase;
                m_connections[key] = this;
            }
		}

		#region public methods

		/// <summary>
		/// Creates a top-level domain. RefreshChildren(null) rebuilds the whole model rather than
		/// one subtree, because the new node hangs directly under the model root.
		/// </summary>
		public Tase2LogicalDevice CreateDomain(String domain)
		{
            // StringToHGlobalAnsi allocates unmanaged memory that the garbage collector will not
            // reclaim, so the pointer is released explicitly once the native call returns.
            IntPtr domainPtr = Marshal.StringToHGlobalAnsi(domain);
            unsafe
            {
                sbyte* domSP = (sbyte*)domainPtr.ToPointer();
                dallevik.Tase2LogicalDevice* node = dallevik.tmwnode_tase2Base_createDomain(m_connectionBase, domSP);
                // new IntPtr(domSP) holds the same address that StringToHGlobalAnsi returned, so
                // FreeHGlobal releases exactly that allocation. The native side must not keep this
                // pointer, because the buffer is gone as soon as the call returns.
                IntPtr p = new IntPtr(domSP);
                Marshal.FreeHGlobal(p);

                RefreshChildren(null);
                // The explicit cast throws InvalidCastException if the object manager returns a
                // wrapper of some other type for this node.
                return (Tase2LogicalDevice)m_objectManager.GetObject((dallevik.Node*)node);
            }            
		}

        /// <summary>
        /// Creates a Tase2Real item named name inside domain. The same sequence recurs in each
        /// typed factory below: marshal both strings, call the native creator, free both buffers,
        /// refresh only the domain's subtree, then look up the managed wrapper.
        /// </summary>
        public Tase2Real CreateTase2Real(String domain, String name)
        {
            IntPtr domainPtr = Marshal.StringToHGlobalAnsi(domain);
            IntPtr namePtr = Marshal.StringToHGlobalAnsi(name);
            unsafe
            {
                sbyte* nameSP = (sbyte*)namePtr.ToPointer();
                sbyte* domSP = (sbyte*)domainPtr.ToPointer();
                // The native creator receives the connection handle first, then the domain buffer,
                // then the item-name buffer. Both buffers must stay valid until it returns, which
                // is why they are freed only afterwards.
                dallevik.Tase2DataAttribute* node = dallevik.tmwnode_tase2Base_createTase2Real(m_connectionBase, domSP, nameSP);
                IntPtr p = new IntPtr(domSP);
                Marshal.FreeHGlobal(p);
                IntPtr p2 = new IntPtr(nameSP);
                Marshal.FreeHGlobal(p2);

                // RefreshChildren(domain) finds the domain node and refreshes only its children.
                // If domain is null or empty, it falls back to refreshing the whole model. If no
                // node matches, nothing is refreshed.
                RefreshChildren(domain);
                return (Tase2Real)m_objectManager.GetObject((dallevik.Node*)node);
            }
        }

        /// <summary>
        /// Same pattern as CreateTase2Real, using the native StateQ creator and casting the result
        /// to Tase2StateQ.
        /// </summary>
        public Tase2StateQ CreateTase2StateQ(String domain, String name)
        {
            IntPtr domainPtr = Marshal.StringToHGlobalAnsi(domain);
            IntPtr namePtr = Marshal.StringToHGlobalAnsi(name);
            unsafe
            {
                sbyte* nameSP = (sbyte*)namePtr.ToPointer();
                sbyte* domSP = (sbyte*)domainPtr.ToPointer();
                dallevik.Tase2DataAttribute* node = dallevik.tmwnode_tase2Base_createTase2StateQ(m_connectionBase, domSP, nameSP);
                IntPtr p = new IntPtr(domSP);
                Marshal.FreeHGlobal(p);
                IntPtr p2 = new IntPtr(nameSP);
                Marshal.FreeHGlobal(p2);

                RefreshChildren(domain);
                return (Tase2StateQ)m_objectManager.GetObject((dallevik.Node*)node);
            }
        }

        /// <summary>
        /// Same pattern, creating a Tase2Discrete item.
        /// </summary>
        public Tase2Discrete CreateTase2Discrete(String domain, String name)
        {
            IntPtr domainPtr = Marshal.StringToHGlobalAnsi(domain);
            IntPtr namePtr = Marshal.StringToHGlobalAnsi(name);
            unsafe
            {
                sbyte* nameSP = (sbyte*)namePtr.ToPointer();
                sbyte* domSP = (sbyte*)domainPtr.ToPointer();
                dallevik.Tase2DataAttribute* node = dallevik.tmwnode_tase2Base_createTase2Discrete(m_connectionBase, domSP, nameSP);
                IntPtr p = new IntPtr(domSP);
                Marshal.FreeHGlobal(p);
                IntPtr p2 = new IntPtr(nameSP);
                Marshal.FreeHGlobal(p2);

                RefreshChildren(domain);
                return (Tase2Discrete)m_objectManager.GetObject((dallevik.Node*)node);
            }
        }

        /// <summary>
        /// Same pattern, creating a Tase2RealQ item.
        /// </summary>
        public Tase2RealQ CreateTase2RealQ(String domain, String name)
        {
            IntPtr domainPtr = Marshal.StringToHGlobalAnsi(domain);
            IntPtr namePtr = Marshal.StringToHGlobalAnsi(name);
            unsafe
            {
                sbyte* nameSP = (sbyte*)namePtr.ToPointer();
                sbyte* domSP = (sbyte*)domainPtr.ToPointer();
                dallevik.Tase2DataAttribute* node = dallevik.tmwnode_tase2Base_createTase2RealQ(m_connectionBase, domSP, nameSP);

                IntPtr p = new IntPtr(domSP);
                Marshal.FreeHGlobal(p);
                IntPtr p2 = new IntPtr(nameSP);
                Marshal.FreeHGlobal(p2);

                RefreshChildren(domain);
                return (Tase2RealQ)m_objectManager.GetObject((dallevik.Node*)node);
            }
        }

        /// <summary>
        /// Same pattern, creating a Tase2DiscreteQ item.
        /// </summary>
        public Tase2DiscreteQ CreateTase2DiscreteQ(String domain, String name)
        {
            IntPtr domainPtr = Marshal.StringToHGlobalAnsi(domain);
            IntPtr namePtr = Marshal.StringToHGlobalAnsi(name);
            unsafe
            {
                sbyte* nameSP = (sbyte*)namePtr.ToPointer();
                sbyte* domSP = (sbyte*)domainPtr.ToPointer();
                dallevik.Tase2DataAttribute* node = dallevik.tmwnode_tase2Base_createTase2DiscreteQ(m_connectionBase, domSP, nameSP);

                IntPtr p = new IntPtr(domSP);
                Marshal.FreeHGlobal(p);
                IntPtr p2 = new IntPtr(nameSP);
                Marshal.FreeHGlobal(p2);

                RefreshChildren(domain);
                return (Tase2DiscreteQ)m_objectManager.GetObject((dallevik.Node*)node);
            }
        }

        /// <summary>
        /// Same pattern, creating a Tase2RealQTimeTag item.
        /// </summary>
        public Tase2RealQTimeTag CreateTase2RealQTimeTag(String domain, String name)
        {
            IntPtr domainPtr = Marshal.StringToHGlobalAnsi(domain);
            IntPtr namePtr = Marshal.StringToHGlobalAnsi(name);
            unsafe
            {
                sbyte* nameSP = (sbyte*)namePtr.ToPointer();
                sbyte* domSP = (sbyte*)domainPtr.ToPointer();
                dallevik.Tase2DataAttribute* node = dallevik.tmwnode_tase2Base_createTase2RealQTimeTag(m_connectionBase, domSP, nameSP);

                IntPtr p = new IntPtr(domSP);
                Marshal.FreeHGlobal(p);
                IntPtr p2 = new IntPtr(nameSP);
                Marshal.FreeHGlobal(p2);

                RefreshChildren(domain);
                return (Tase2RealQTimeTag)m_objectManager.GetObject((dallevik.Node*)node);
            }
        }

        /// <summary>
        /// Same pattern, creating a Tase2StateQTimeTag item.
        /// </summary>
        public Tase2StateQTimeTag CreateTase2StateQTimeTag(String domain, String name)
        {
            IntPtr domainPtr = Marshal.StringToHGlobalAnsi(domain);
            IntPtr namePtr = Marshal.StringToHGlobalAnsi(name);
            unsafe
            {
                sbyte* nameSP = (sbyte*)namePtr.ToPointer();
                sbyte* domSP = (sbyte*)domainPtr.ToPointer();
                dallevik.Tase2DataAttribute* node = dallevik.tmwnode_tase2Base_createTase2StateQTimeTag(m_connectionBase, domSP, nameSP);

                IntPtr p = new IntPtr(domSP);
                Marshal.FreeHGlobal(p);
                IntPtr p2 = new IntPtr(nameSP);
                Marshal.FreeHGlobal(p2);

                RefreshChildren(domain);
                return (Tase2StateQTimeTag)m_objectManager.GetObject((dallevik.Node*)node);
            }
        }

        /// <summary>
        /// Same pattern, creating a Tase2DiscreteQTimeTag item.
        /// </summary>
        public Tase2DiscreteQTimeTag CreateTase2DiscreteQTimeTag(String domain, String name)
        {
            IntPtr domainPtr = Marshal.StringToHGlobalAnsi(domain);
            IntPtr namePtr = Marshal.StringToHGlobalAnsi(name);
            unsafe
            {
                sbyte* nameSP = (sbyte*)namePtr.ToPointer();
                sbyte* domSP = (sbyte*)domainPtr.ToPointer();
                dallevik.Tase2DataAttribute* node = dallevik.tmwnode_tase2Base_createTase2DiscreteQTimeTag(m_connectionBase, domSP, nameSP);

                IntPtr p = new IntPtr(domSP);
                Marshal.FreeHGlobal(p);
                IntPtr p2 = new IntPtr(nameSP);
                Marshal.FreeHGlobal(p2);

                RefreshChildren(domain);
                return (Tase2DiscreteQTimeTag)m_objectManager.GetObject((dallevik.Node*)node);
            }
        }

        /// <summary>
        /// Same pattern, creating a Tase2RealExtended item.
        /// </summary>
        public Tase2RealExtended CreateTase2RealExtended(String domain, String name)
        {
            IntPtr domainPtr = Marshal.StringToHGlobalAnsi(domain);
            IntPtr namePtr = Marshal.StringToHGlobalAnsi(name);
            unsafe
            {
                sbyte* nameSP = (sbyte*)namePtr.ToPointer();
                sbyte* domSP = (sbyte*)domainPtr.ToPointer();
                dallevik.Tase2DataAttribute* node = dallevik.tmwnode_tase2Base_createTase2RealExtended(m_connectionBase, domSP, nameSP);

                IntPtr p = new IntPtr(domSP);
                Marshal.FreeHGlobal(p);
                IntPtr p2 = new IntPtr(nameSP);
                Marshal.FreeHGlobal(p2);

                RefreshChildren(domain);
                return (Tase2RealExtended)m_objectManager.GetObject((dallevik.Node*)node);
            }
        }

        /// <summary>
        /// Same pattern, creating a Tase2StateExtended item.
        /// </summary>
        public Tase2StateExtended CreateTase2StateExtended(String domain, String name)
        {
            IntPtr domainPtr = Marshal.StringToHGlobalAnsi(domain);
            IntPtr namePtr = Marshal.StringToHGlobalAnsi(name);
            unsafe
            {
                sbyte* nameSP = (sbyte*)namePtr.ToPointer();
                sbyte* domSP = (sbyte*)domainPtr.ToPointer();
                dallevik.Tase2DataAttribute* node = dallevik.tmwnode_tase2Base_createTase2StateExtended(m_connectionBase, domSP, nameSP);

                IntPtr p = new IntPtr(domSP);
                Marshal.FreeHGlobal(p);
                IntPtr p2 = new IntPtr(nameSP);
                Marshal.FreeHGlobal(p2);

                RefreshChildren(domain);
                return (Tase2StateExtended)m_objectManager.GetObject((dallevik.Node*)node);
            }
        }

        /// <summary>
        /// Same pattern, creating a Tase2DiscreteExtended item.
        /// </summary>
        public Tase2DiscreteExtended CreateTase2DiscreteExtended(String domain, String name)
        {
            IntPtr domainPtr = Marshal.StringToHGlobalAnsi(domain);
            IntPtr namePtr = Marshal.StringToHGlobalAnsi(name);
            unsafe
            {
                sbyte* nameSP = (sbyte*)namePtr.ToPointer();
                sbyte* domSP = (sbyte*)domainPtr.ToPointer();
                dallevik.Tase2DataAttribute* node = dallevik.tmwnode_tase2Base_createTase2DiscreteExtended(m_connectionBase, domSP, nameSP);

                IntPtr p = new IntPtr(domSP);
                Marshal.FreeHGlobal(p);
                IntPtr p2 = new IntPtr(nameSP);
                Marshal.FreeHGlobal(p2);

                RefreshChildren(domain);
                return (Tase2DiscreteExtended)m_objectManager.GetObject((dallevik.Node*)node);
            }
        }

        /// <summary>
        /// Control-point factories take an extra withSBO flag, which is passed unchanged as the
        /// last native argument. Otherwise they follow the same marshal, create, free, refresh and
        /// lookup sequence.
        /// </summary>
        public Tase2ControlCommand CreateTase2ControlCommand(String domain, String name, Boolean withSBO)
        {
            IntPtr domainPtr = Marshal.StringToHGlobalAnsi(domain);
            IntPtr namePtr = Marshal.StringToHGlobalAnsi(name);
            unsafe
            {
                sbyte* nameSP = (sbyte*)namePtr.ToPointer();
                sbyte* domSP = (sbyte*)domainPtr.ToPointer();
                dallevik.Tase2DataAttribute* node = dallevik.tmwnode_tase2Base_createTase2ControlCommand(m_connectionBase, domSP, nameSP, withSBO);
                
                IntPtr p = new IntPtr(domSP);
                Marshal.FreeHGlobal(p);
                IntPtr p2 = new IntPtr(nameSP);
                Marshal.FreeHGlobal(p2);

                RefreshChildren(domain);
                return (Tase2ControlCommand)m_objectManager.GetObject((dallevik.Node*)node);                
            }
        }

        /// <summary>
        /// Same as CreateTase2ControlCommand, creating a Tase2DiscreteSetPoint with the withSBO
        /// flag.
        /// </summary>
        public Tase2DiscreteSetPoint CreateTase2DiscreteSetPoint(String domain, String name, Boolean withSBO)
        {
            IntPtr domainPtr = Marshal.StringToHGlobalAnsi(domain);
            IntPtr namePtr = Marshal.StringToHGlobalAnsi(name);
            unsafe
            {
                sbyte* nameSP = (sbyte*)namePtr.ToPointer();
                sbyte* domSP = (sbyte*)domainPtr.ToPointer();
                dallevik.Tase2DataAttribute* node = dallevik.tmwnode_tase2Base_createTase2DiscreteSetPoint(m_connectionBase, domSP, nameSP, withSBO);

                IntPtr p = new IntPtr(domSP);
                Marshal.FreeHGlobal(p);
                IntPtr p2 = new IntPtr(nameSP);
                Marshal.FreeHGlobal(p2);

                RefreshChildren(domain);
                return (Tase2DiscreteSetPoint)m_objectManager.GetObject((dallevik.Node*)node);
            }
        }

        /// <summary>
        /// Same as CreateTase2ControlCommand, creating a Tase2RealSetPoint with the withSBO flag.
        /// </summary>
        public Tase2RealSetPoint CreateTase2RealSetPoint(String domain, String name, Boolean withSBO)
        {
            IntPtr domainPtr = Marshal.StringToHGlobalAnsi(domain);
            IntPtr namePtr = Marshal.StringToHGlobalAnsi(name);
            unsafe
            {
                sbyte* nameSP = (sbyte*)namePtr.ToPointer();
                sbyte* domSP = (sbyte*)domainPtr.ToPointer();
                dallevik.Tase2DataAttribute* node = dallevik.tmwnode_tase2Base_createTase2RealSetPoint(m_connectionBase, domSP, nameSP, withSBO);

                IntPtr p = new IntPtr(domSP);
                Marshal.FreeHGlobal(p);
                IntPtr p2 = new IntPtr(nameSP);
                Marshal.FreeHGlobal(p2);

                RefreshChildren(domain);
                return (Tase2RealSetPoint)m_objectManager.GetObject((dallevik.Node*)node);
            }
        }

        /// <summary>
        /// bilateralTableValue goes into the slot the other factories use for the item name, so the
        /// native creator receives it as its third argument.
        /// </summary>
        public Tase2BilateralTableID CreateBilateralTableID(String domain, String bilateralTableValue)
        {
            IntPtr domainPtr = Marshal.StringToHGlobalAnsi(domain);
            IntPtr namePtr = Marshal.StringToHGlobalAnsi(bilateralTableValue);
            unsafe
            {
                sbyte* nameSP = (sbyte*)namePtr.ToPointer();
                sbyte* domSP = (sbyte*)domainPtr.ToPointer();
                dallevik.Tase2DataAttribute* node = dallevik.tmwnode_tase2Base_createTase2BilateralTableId(m_connectionBase, domSP, nameSP);

                IntPtr p = new IntPtr(domSP);
                Marshal.FreeHGlobal(p);
                IntPtr p2 = new IntPtr(nameSP);
                Marshal.FreeHGlobal(p2);

                RefreshChildren(domain);
                return (Tase2BilateralTableID)m_objectManager.GetObject((dallevik.Node*)node);
            }
        }

        /// <summary>
        /// This method removes a node from the model associated with the connection.  It internally finds the node
        /// by calling FindNode and then deletes it.  When using this method the nodePath can not end in a '/';
        /// 
        /// To delete an entire domain.  Use "Domain/"
        /// </summary>        
        public bool DeleteNode(string nodePath)
        {
            // If FindNode cannot resolve the path, the method returns false before touching the
            // object manager or the native model.
            Node node = FindNode(nodePath);
            if (node == null)
                return false;

            unsafe
            {
                //Now remove the object and all its children from object manager.
                dallevik.Node* dallevikNode = (dallevik.Node*)node.GetNode();
                // The managed wrapper for the node itself is removed from the object manager
                // first, ahead of the native delete.
                m_objectManager.Remove(dallevikNode);
                //Remove any children
                SharpList<Node> children = node.Children;
                // Walks node.Children from the last index down to zero, removing each child's
                // wrapper from the object manager.
                for (int i = children.Count - 1; i >= 0; i--)
                {
                    m_objectManager.Remove(children[i].GetNode());
                }

                IntPtr path = Marshal.StringToHGlobalAnsi(nodePath);
                sbyte* pathSP = (sbyte*)path.ToPointer();                
                // The native delete takes the original path string rather than the node pointer,
                // so the path must be one the native side can resolve.
                bool status = dallevik.tmwnode_tase2Base_delete(m_connectionBase, pathSP);
                IntPtr p = new IntPtr(pathSP);
                Marshal.FreeHGlobal(p);

                // ClearNode and the refresh run only when the native delete reports success.
                // Otherwise the method simply returns false.
                if (status)
                {
                    node.ClearNode();
                   
                    
                    // IndexOf finds the first slash, so the refresh targets the top-level domain.
                    // For "Dom/Item", IndexOf gives 3 and Remove(3) leaves "Dom". For "A/B/C", it
                    // gives 1 and leaves "A". A path with no slash takes the else branch and
                    // refreshes the whole model.
                    int lastSlash = nodePath.IndexOf("/");
                    if (lastSlash != -1)
                    {
                        nodePath = nodePath.Remove(lastSlash);
                        RefreshChildren(nodePath);
                    }
                    else
                        RefreshChildren(null);
                }

                return status;
            }
        }

        /// <summary>
        /// This method saves the model that was used to create a Tase2Client or Tase2Server connection
        /// Nodes that were created via the API and not via XML can NOT be saved.
        /// </summary>
        public bool SaveToXML(string filePath)
        {
            // The file path is marshalled like the node names. The buffer is freed before the
            // native status is returned.
            IntPtr path = Marshal.StringToHGlobalAnsi(filePath);            
            unsafe
            {
                sbyte* pathSP = (sbyte*)path.ToPointer();
                bool status = dallevik.tmwnode_tase2Base_saveToXML(m_connectionBase, pathSP);
                IntPtr p = new IntPtr(pathSP);
                Marshal.FreeHGlobal(p);
                return status;
            }
        }

        /// <summary>
        /// This method looks for a child node with the given name.  If a child is found it will be
        /// returned.  Otherwise null will be returned.  Note this will only return Node objects that 
        /// are associated with this connection.
        /// </summary>
        public Node FindChild(String name, Node parent)
        {
            // returnValue stays null when the native lookup finds nothing, and the as cast also
            // yields null if the stored object is not a Node.
            Node returnValue = null;
            IntPtr namePtr = Marshal.StringToHGlobalAnsi(name);
            unsafe
            {
                sbyte* nameSP = (sbyte*)namePtr.ToPointer();
                // parent must be non-null, because GetNode is called on it to obtain the native
                // node to search under.
                dallevik.Node* node = dallevik.tmwnode_tase2Base_findChild(nameSP, parent.GetNode());
                Marshal.FreeHGlobal((IntPtr)nameSP);
                if (node != null)
                    returnValue = m_objectManager.GetObject((dallevik.Node*)node) as Node;
                return returnValue;
            }
        }

		#endregion

        /// <summary>
        /// Shared refresh helper used by the factories and DeleteNode. A null or empty path
        /// refreshes the whole Model. Any other path is resolved with FindNode, and an unresolved
        /// path is silently ignored.
        /// </summary>
        internal void RefreshChildren(string path)
        {
            if (path != null && !String.IsNullOrEmpty(path))
            {
                Node node = FindNode(path);
                if (node != null)
                    node.RefreshChildren();
            }
            else
            {
                Model.RefreshChildren();
            }            
        }
	}

	/// <summary>
	/// Client side of a TASE.2 connection. It adds connect and disconnect calls, reads and writes
	/// over a single native connection handle, transfer-set control, and events that the Fire
	/// methods below raise.
	/// </summary>
	public class Tase2Client : Tase2Base
	{        
		public delegate void ConnectionStatusDelegate(Tase2Client cc, ClientDefines.ConnectionStatus status);
        public delegate void StartDSTransferSetDataSetDelegate(Tase2DataSet ds);
        public delegate void EndDSTransferSetDataSetDelegate(Tase2DataSet ds);
        public delegate void ClientPointChangeDelegate(Tase2DataSet ds, Tase2DataAttribute da);
		public delegate void LogicalDeviceStatusDelegate(Tase2Client cc, ClientDefines.ConnectionStatus status);
        public event StartDSTransferSetDataSetDelegate StartDSTransferSetDataSetEvent;
        public event EndDSTransferSetDataSetDelegate EndDSTransferSetDataSetEvent;
        public event ClientPointChangeDelegate ClientPointChangeEvent;
		public event ConnectionStatusDelegate StatusEvent;
		public event LogicalDeviceStatusDelegate LogicalDeviceStatusEvent;

        /// <summary>
        /// Released by Cleanup during disposal, after which ConnectionAddress returns null.
        /// </summary>
        private ClientConnectionAddress m_conAddress;

		/// <summary>
		/// Cleanup can be called more than once: after the first call the field is null and the
		/// body is skipped.
		/// </summary>
		private void Cleanup()
		{
			if (m_conAddress != null)
			{
				m_conAddress.Dispose();
				m_conAddress = null;
			}            
		}
		public ClientConnectionAddress ConnectionAddress 
		{
			get { return m_conAddress; }
		}
        /// <summary>
        /// The getter builds a fresh MMSInitiateParameters from five separate native getters on
        /// every read. Native unsigned sizes are cast to int.
        /// </summary>
        public ClientDefines.MMSInitiateParameters MMSConfiguration
        {
            get
            {
                ClientDefines.MMSInitiateParameters retVal = new ClientDefines.MMSInitiateParameters();                
                unsafe 
                { 
                    retVal.maxPDUSize = (int)dallevik.tmwnode_tase2Client_getMaxPDUSize(m_connectionBase);
                    retVal.maxServicesCalled = (int)dallevik.tmwnode_tase2Client_getMaxServicesCalled(m_connectionBase);
                    retVal.maxServicesCalling = (int)dallevik.tmwnode_tase2Client_getMaxServicesCalling(m_connectionBase);
                    retVal.nestingLevel = (int)dallevik.tmwnode_tase2Client_getNestingLevel(m_connectionBase);
                    retVal.requestTimeout = dallevik.ddr_getRequestTimeout(m_connectionBase);
                }

                return retVal;
            }
            // The setter writes all five fields, so changing one setting means reading the current
            // value, modifying that field and assigning the whole value back. Otherwise the other
            // four would be overwritten with whatever the passed value holds.
            set
            {
                unsafe
                {                    
                    dallevik.tmwnode_tase2Client_setMaxPDUSize(m_connectionBase, (uint)value.maxPDUSize);
                    dallevik.tmwnode_tase2Client_setNestingLevel(m_connectionBase, (uint)value.nestingLevel);
                    dallevik.tmwnode_tase2Client_setMaxServicesCalled(m_connectionBase, (uint)value.maxServicesCalled);
                    dallevik.tmwnode_tase2Client_setMaxServicesCalling(m_connectionBase, (uint)value.maxServicesCalling);
                    dallevik.ddr_setRequestTimeout(m_connectionBase, value.requestTimeout);
                }
            }
        }

		#region public methods

		/// <summary>
		/// Without a client license, the method reports an error through FireMessage and returns
		/// false before any native call is made.
		/// </summary>
		public Boolean Connect(Boolean clearModel)
		{
            if (!i61850Library.IsClientLicensed)
            {
                FireMessage(ConnectionBase.MessageType.Error, null, "Failed to start Client.  No License found");
                return false;
            }

			// When clearModel is true, the managed model is refreshed first, and the same flag is
			// also passed to the native connect so both sides start clean.
			if (clearModel)
			{
				RefreshModel();
			}
            unsafe
            {
                return dallevik.tmwnode_tase2Client_connect(m_connectionBase, clearModel);
            }
		}

		/// <summary>
		/// Same license check and model handling as Connect, but it calls the native blocking
		/// connect entry point and returns its result.
		/// </summary>
		public Boolean ConnectBlocking(Boolean clearModel)
		{
            if (!i61850Library.IsClientLicensed)
            {
                FireMessage(ConnectionBase.MessageType.Error, null, "Failed to start Client.  No License found");
                return false;
            }

			if (clearModel)
			{
				RefreshModel();
			}
            unsafe
            {
                return dallevik.tmwnode_tase2Client_connectBlocking(m_connectionBase, clearModel);
            }
		}


		/// <summary>
		/// Always returns true, whatever the native disconnect does.
		/// </summary>
		public Boolean Disconnect()
		{
            unsafe { dallevik.tmwnode_tase2Client_disconnect(m_connectionBase); }
			return true;
		}

        /// <summary>
        /// dst must be non-null. Its native node pointer is cast to the transfer-set type and
        /// passed with the connection handle, and the native result is returned unchanged.
        /// </summary>
        public Boolean EnableDSTransferSet(Tase2DSTransferSet dst)
        {
            unsafe { return dallevik.tmwnode_tase2Client_enableDSTransferSet(m_connectionBase, (dallevik.Tase2DSTransferSet*)dst.GetNode()); }
        }

        /// <summary>
        /// Mirror of EnableDSTransferSet, calling the native disable function for the same kind of
        /// node.
        /// </summary>
        public Boolean DisableDSTransferSet(Tase2DSTransferSet dst)
        {
            unsafe { return dallevik.tmwnode_tase2Client_disableDSTransferSet(m_connectionBase, (dallevik.Tase2DSTransferSet*)dst.GetNode()); }
        }

        /// <summary>
        /// ld must be non-null. Its native node is cast to a logical-device pointer for the native
        /// call.
        /// </summary>
        public Boolean GetNextDSTransferSet(Tase2LogicalDevice ld)
        {
            unsafe { return dallevik.tmwnode_tase2Client_getNextDSTransferSet(m_connectionBase, (dallevik.Tase2LogicalDevice*)ld.GetNode()); }
        }

        /// <summary>
        /// Passes the node's native pointer for a read over this connection and returns the native
        /// success flag.
        /// </summary>
        public Boolean ReadNode(Node node)
        {
            unsafe { return dallevik.tmwnode_tase2Client_readNode(m_connectionBase, (dallevik.Node*)node.GetNode()); }
        }

        /// <summary>
        /// Passes the node's native pointer for a write over this connection and returns the native
        /// success flag.
        /// </summary>
        public Boolean WriteNode(Node node)
        {
            unsafe { return dallevik.tmwnode_tase2Client_writeNode(m_connectionBase, (dallevik.Node*)node.GetNode()); }
        }

		#endregion

		#region Internal Events

		/// <summary>
		/// The event is copied into a local before the null check, so a handler removed on another
		/// thread between the check and the call cannot cause a null invocation. Handlers run
		/// synchronously on the thread that calls this method.
		/// </summary>
		internal void FireStatusEvent(ClientDefines.ConnectionStatus status)
		{
            ConnectionStatusDelegate hStatus = StatusEvent;
			if (hStatus != null)
				hStatus(this, status);			
		}

		/// <summary>
		/// Same copy-then-invoke pattern, raising LogicalDeviceStatusEvent with this client as
		/// sender.
		/// </summary>
		internal void FireLogicalDeviceStatusEvent(ClientDefines.ConnectionStatus status)
		{
			LogicalDeviceStatusDelegate hStatus = LogicalDeviceStatusEvent;
			if (hStatus != null)
				hStatus(this, status);
		}

        /// <summary>
        /// Raises ClientPointChangeEvent with the data set and the changed attribute, using the
        /// same local-copy guard.
        /// </summary>
        internal void FireOnPointChange(Tase2DataSet ds, Tase2DataAttribute da)
        {
            ClientPointChangeDelegate hPointChange = ClientPointChangeEvent;
            if (hPointChange != null)
                hPointChange(ds, da);
        }

        /// <summary>
        /// Raises StartDSTransferSetDataSetEvent for the data set being delivered, using the
        /// local-copy guard.
        /// </summary>
        internal void FireStartDSTransferSetDataSetEvent(Tase2DataSet ds)
        {
            StartDSTransferSetDataSetDelegate hDS = StartDSTransferSetDataSetEvent;
            if (hDS != null)
                hDS(ds);
        }

        /// <summary>
        /// Raises EndDSTransferSetDataSetEvent, the counterpart of the start event, for the same
        /// kind of data set.
        /// </summary>
        internal void FireEndDSTransferSetDataSetEvent(Tase2DataSet ds)
        {
            EndDSTransferSetDataSetDelegate hDS = EndDSTransferSetDataSetEvent;
            if (hDS != null)
                hDS(ds);
        }

		#endregion

		#region Dispose Code

		// Dispose(bool disposing) executes in two distinct scenarios.
		// If disposing equals true, the method has been called directly
		// or indirectly by a user's code. Managed and unmanaged resources
		// can be disposed.
		// If disposing equals false, the method has been called by the
		// runtime from inside the finalizer and you should not reference
		// other objects. Only unmanaged resources can be disposed.
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose(bool disposing)
		{
			// On the disposing path, client-specific cleanup runs inside try and base disposal
			// inside finally, so the base class is disposed even if Cleanup throws.
			if (disposing)
			{
				try
				{
					//Clean up client specific objects first.
					Cleanup();
				}
				finally
				{
					//Finally clean up in the base class
					base.Dispose(disposing);
				}
			}
			else
			{
				// No unmanaged resources exist in this object to release at this time
				base.Dispose(false);
			}
		}
		#endregion

	}
}
