/*
 * Managed wrapper classes expose fields of native configuration-model nodes. Each accessor casts
 * the inherited m_pNode pointer to its native type and forwards the read or write to a Module1
 * call. Strings cross as ANSI: getters copy the returned character pointer into a managed string,
 * and setters marshal the value into a temporary unmanaged buffer that is freed once the call
 * returns. Control keeps a managed AutoWrite flag, which Control and most of its subclasses'
 * setters pass as an extra argument and which is also pushed to DataAttribute children. The root
 * node adds namespace calls and resolves child nodes to managed objects through ObjManager. Every
 * constructor is internal, so instances are created only inside the assembly.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace DALLEVIK.i61850 {
	/// <summary>
	/// Each string property reads and writes one text field of the native data-set member; the
	/// getters pass the returned pointer to PtrToStringAnsi, which yields null for a null pointer.
	/// </summary>
	public class DataSetMember : Node {
		internal DataSetMember() {}
		public virtual unsafe String LogicalDeviceName {
			get {
				return Marshal.PtrToStringAnsi(new IntPtr(Module1.cxa((dallevik.DataSetMember*)m_pNode)));
			}
			set {
				// The value is copied into a newly allocated unmanaged ANSI buffer using the
				// system code page; a null value gives a null pointer, which FreeHGlobal later
				// accepts as a no-op.
				IntPtr hGlobal = Marshal.StringToHGlobalAnsi(value);
				sbyte* s = (sbyte*)hGlobal.ToPointer();
				// The buffer is released as soon as the native call returns, so the pointer is
				// valid only for that call; every string setter below follows this allocate, call,
				// free order.
				Module1.cwz((dallevik.DataSetMember*)m_pNode, s);
				IntPtr toFree = new IntPtr(s);
				Marshal.FreeHGlobal(toFree);
				
			}
		}
		public virtual unsafe String LogicalNodeName {
			get {
				return Marshal.PtrToStringAnsi(new IntPtr(Module1.cwy((dallevik.DataSetMember*)m_pNode)));
			}
			set {
				IntPtr hGlobal = Marshal.StringToHGlobalAnsi(value);
				sbyte* s = (sbyte*)hGlobal.ToPointer();
				Module1.cwx((dallevik.DataSetMember*)m_pNode, s);
				IntPtr toFree = new IntPtr(s);
				Marshal.FreeHGlobal(toFree);
				
			}
		}
		public virtual unsafe String DOName {
			get {
				return Marshal.PtrToStringAnsi(new IntPtr(Module1.cww((dallevik.DataSetMember*)m_pNode)));
			}
			set {
				IntPtr hGlobal = Marshal.StringToHGlobalAnsi(value);
				sbyte* s = (sbyte*)hGlobal.ToPointer();
				Module1.cwv((dallevik.DataSetMember*)m_pNode, s);
				IntPtr toFree = new IntPtr(s);
				Marshal.FreeHGlobal(toFree);
				
			}
		}
		public virtual unsafe String DAName {
			get {
				return Marshal.PtrToStringAnsi(new IntPtr(Module1.cwu((dallevik.DataSetMember*)m_pNode)));
			}
			set {
				IntPtr hGlobal = Marshal.StringToHGlobalAnsi(value);
				sbyte* s = (sbyte*)hGlobal.ToPointer();
				Module1.cwt((dallevik.DataSetMember*)m_pNode, s);
				IntPtr toFree = new IntPtr(s);
				Marshal.FreeHGlobal(toFree);
				
			}
		}
		public virtual unsafe String FC {
			get {
				return Marshal.PtrToStringAnsi(new IntPtr(Module1.cws((dallevik.DataSetMember*)m_pNode)));
			}
			set {
				IntPtr hGlobal = Marshal.StringToHGlobalAnsi(value);
				sbyte* s = (sbyte*)hGlobal.ToPointer();
				Module1.cwr((dallevik.DataSetMember*)m_pNode, s);
				IntPtr toFree = new IntPtr(s);
				Marshal.FreeHGlobal(toFree);
				
			}
		}
		public virtual unsafe String LNPrefix {
			get {
				return Marshal.PtrToStringAnsi(new IntPtr(Module1.cwq((dallevik.DataSetMember*)m_pNode)));
			}
			set {
				IntPtr hGlobal = Marshal.StringToHGlobalAnsi(value);
				sbyte* s = (sbyte*)hGlobal.ToPointer();
				Module1.cwp((dallevik.DataSetMember*)m_pNode, s);
				IntPtr toFree = new IntPtr(s);
				Marshal.FreeHGlobal(toFree);
				
			}
		}
		public virtual unsafe String LNClass {
			get {
				return Marshal.PtrToStringAnsi(new IntPtr(Module1.cwo((dallevik.DataSetMember*)m_pNode)));
			}
			set {
				IntPtr hGlobal = Marshal.StringToHGlobalAnsi(value);
				sbyte* s = (sbyte*)hGlobal.ToPointer();
				Module1.cwn((dallevik.DataSetMember*)m_pNode, s);
				IntPtr toFree = new IntPtr(s);
				Marshal.FreeHGlobal(toFree);
				
			}
		}
		public virtual unsafe String LNInst {
			get {
				return Marshal.PtrToStringAnsi(new IntPtr(Module1.cwm((dallevik.DataSetMember*)m_pNode)));
			}
			set {
				IntPtr hGlobal = Marshal.StringToHGlobalAnsi(value);
				sbyte* s = (sbyte*)hGlobal.ToPointer();
				Module1.cwl((dallevik.DataSetMember*)m_pNode, s);
				IntPtr toFree = new IntPtr(s);
				Marshal.FreeHGlobal(toFree);
				
			}
		}
		public virtual unsafe String LDInst {
			get {
				return Marshal.PtrToStringAnsi(new IntPtr(Module1.cwk((dallevik.DataSetMember*)m_pNode)));
			}
			set {
				IntPtr hGlobal = Marshal.StringToHGlobalAnsi(value);
				sbyte* s = (sbyte*)hGlobal.ToPointer();
				Module1.cwj((dallevik.DataSetMember*)m_pNode, s);
				IntPtr toFree = new IntPtr(s);
				Marshal.FreeHGlobal(toFree);
				
			}
		}
	}
	/// <summary>
	/// Exposes one read-only flag of the native data set; U1 marshalling matches a one-byte
	/// boolean.
	/// </summary>
	public class DataSet : Node {
		internal DataSet() {}
		public virtual unsafe Boolean IsDeletable {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				return Module1.cwg((dallevik.DataSet*)m_pNode);
			}
		}
	}
	public class Control : Node {
		/// <summary>
		/// Defaults to true and lives only on the managed side; it is never read back from the
		/// native node.
		/// </summary>
		private Boolean m_autoWrite = true;
		internal Control() {}
		public virtual Boolean AutoWrite {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				return m_autoWrite;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set {
				m_autoWrite = value;
				// Pushes the new flag to each direct child whose exact runtime type is
				// DataAttribute. The GetType equality test skips subclasses, grandchildren are not
				// visited, and the guarded do-while acts like a plain while loop, doing nothing
				// when there are no children.
				int i = 0;
				if (i < Children.Count) {
					do {
						if (Children[i].GetType() == typeof(DALLEVIK.i61850.DataAttribute)) {
							((DALLEVIK.i61850.DataAttribute)(Children[i])).AutoWrite = m_autoWrite;
						}
						++i;
						} while (i < Children.Count);
				}
			}
		}
		public virtual unsafe String DataSetName {
			get {
				// Returns an empty string, not null, when the native pointer is null or points at
				// an empty string.
				sbyte* s = Module1.cwf((dallevik.Control*)m_pNode);
				if (s != (sbyte*)0U) {
					// Scans for the terminating zero to measure the length: for "AB", end stops
					// two bytes past s, giving length 2 and a conversion, while a zero first byte
					// leaves the length at 0.
					sbyte* end = s;
					if (*s != 0) {
						do {
							end++;
							} while (*end != 0);
					}
					if (end - s > 0) {
						return Marshal.PtrToStringAnsi(new IntPtr(s));
					}
				}
				return "";
			}
			set {
				IntPtr hGlobal = Marshal.StringToHGlobalAnsi(value);
				sbyte* s = (sbyte*)hGlobal.ToPointer();
				// AutoWrite is read at call time and passed with the name, so the flag value
				// current when the setter runs is the one forwarded.
				Module1.cwe((dallevik.Control*)m_pNode, s, this.AutoWrite);
				IntPtr toFree = new IntPtr(s);
				Marshal.FreeHGlobal(toFree);
				
			}
		}
	}
	/// <summary>
	/// The writable fields forward AutoWrite like Control does, while VLANID, VLANPriority, ndsCom,
	/// StNum, SqNum and HoldTime are read-only here.
	/// </summary>
	public class GOOSEControl : Control {
		internal GOOSEControl() {}
		public virtual unsafe Boolean IsEnabled {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				return Module1.cwb((dallevik.GOOSEControl*)m_pNode);
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set {
				// The bool is marshalled as one byte, and the current AutoWrite value travels with
				// it.
				Module1.cwa((dallevik.GOOSEControl*)m_pNode, value, this.AutoWrite);
			}
		}
		public virtual unsafe String GOID {
			get {
				return Marshal.PtrToStringAnsi(new IntPtr(Module1.cvz((dallevik.GOOSEControl*)m_pNode)));
			}
			set {
				IntPtr hGlobal = Marshal.StringToHGlobalAnsi(value);
				sbyte* s = (sbyte*)hGlobal.ToPointer();
				Module1.cvy((dallevik.GOOSEControl*)m_pNode, s, this.AutoWrite);
				IntPtr toFree = new IntPtr(s);
				Marshal.FreeHGlobal(toFree);
				
			}
		}
		public virtual unsafe uint AppID {
			get {
				return Module1.cvx((dallevik.GOOSEControl*)m_pNode);
			}
			set {
				Module1.cvw((dallevik.GOOSEControl*)m_pNode, value, this.AutoWrite);
			}
		}
		public virtual unsafe uint VLANID {
			get {
				return Module1.cvu((dallevik.GOOSEControl*)m_pNode);
			}
		}
		public virtual unsafe uint VLANPriority {
			get {
				return Module1.cvt((dallevik.GOOSEControl*)m_pNode);
			}
		}
		public virtual unsafe uint ConfRev {
			get {
				return Module1.cvs((dallevik.GOOSEControl*)m_pNode);
			}
			set {
				Module1.cvr((dallevik.GOOSEControl*)m_pNode, value, this.AutoWrite);
			}
		}
		public virtual unsafe Boolean ndsCom {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				return Module1.cvq((dallevik.GOOSEControl*)m_pNode);
			}
		}
		public virtual unsafe uint StNum {
			get {
				return Module1.cvp((dallevik.GOOSEControl*)m_pNode);
			}
		}
		public virtual unsafe uint SqNum {
			get {
				return Module1.cvo((dallevik.GOOSEControl*)m_pNode);
			}
		}
		public virtual unsafe uint HoldTime {
			get {
				return Module1.cvn((dallevik.GOOSEControl*)m_pNode);
			}
		}
	}
	/// <summary>
	/// Trigger options go through the native trigger-option control type, and every setter in this
	/// class forwards AutoWrite.
	/// </summary>
	public class ControlTriggers : Control {
		internal ControlTriggers() {}
		public virtual unsafe uint IntegrityPeriod {
			get {
				// The native value is an int, and the cast is unchecked by default, so a native -1
				// reads as 4294967295.
				return (uint)Module1.cvj((dallevik.ControlWithTriggerOpt*)m_pNode);
			}
			set {
				// Going the other way, a value above int.MaxValue wraps, so 3000000000 is passed
				// as -1294967296.
				Module1.cvi((dallevik.ControlWithTriggerOpt*)m_pNode, (int)value, this.AutoWrite);
			}
		}
		public virtual unsafe Boolean DataChangeMonitored {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				return Module1.cvh((dallevik.ControlWithTriggerOpt*)m_pNode);
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set {
				Module1.cvg((dallevik.ControlWithTriggerOpt*)m_pNode, value, this.AutoWrite);
			}
		}
		public virtual unsafe Boolean QualityChangeMonitored {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				return Module1.cvf((dallevik.ControlWithTriggerOpt*)m_pNode);
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set {
				Module1.cve((dallevik.ControlWithTriggerOpt*)m_pNode, value, this.AutoWrite);
			}
		}
		public virtual unsafe Boolean DataUpdateMonitored {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				return Module1.cvd((dallevik.ControlWithTriggerOpt*)m_pNode);
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set {
				Module1.cvc((dallevik.ControlWithTriggerOpt*)m_pNode, value, this.AutoWrite);
			}
		}
		public virtual unsafe Boolean IntegrityPeriodMonitored {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				return Module1.cvb((dallevik.ControlWithTriggerOpt*)m_pNode);
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set {
				Module1.cva((dallevik.ControlWithTriggerOpt*)m_pNode, value, this.AutoWrite);
			}
		}
		public virtual unsafe Boolean IsGISupported {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				return Module1.cuz((dallevik.ControlWithTriggerOpt*)m_pNode);
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set {
				Module1.cuy((dallevik.ControlWithTriggerOpt*)m_pNode, value, this.AutoWrite);
			}
		}
	}
	public partial class LogControl : ControlTriggers {
		internal LogControl() {}
		public virtual unsafe Boolean Enabled {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				return Module1.cux((dallevik.LogControl*)m_pNode);
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set {
				Module1.cuw((dallevik.LogControl*)m_pNode, value, this.AutoWrite);
			}
		}
		public virtual unsafe String LogName {
			get {
				// A null native pointer yields an empty string, unlike the plain getters in
				// DataSetMember, which return null in that case.
				sbyte* s = Module1.cuv((dallevik.LogControl*)m_pNode);
				if (s != (sbyte*)0U) {
					return Marshal.PtrToStringAnsi(new IntPtr(s));
				}
				return "";
			}
			set {
				IntPtr hGlobal = Marshal.StringToHGlobalAnsi(value);
				sbyte* s = (sbyte*)hGlobal.ToPointer();
				// LogName is written without the AutoWrite flag, unlike Enabled.
				Module1.cuu((dallevik.LogControl*)m_pNode, s);
				IntPtr toFree = new IntPtr(s);
				Marshal.FreeHGlobal(toFree);
				
			}
		}
		public virtual unsafe DallevikDateTime OldestEntryTime {
			get {
				// A fresh time object is created and its inner native field is passed to the call,
				// so each read returns a separate object.
				DallevikDateTime time = new DallevikDateTime();
				Module1.cut((dallevik.LogControl*)m_pNode, time.m_dallevikDateTime);
				return time;
			}
		}
		public virtual unsafe DallevikDateTime NewestEntryTime {
			get {
				DallevikDateTime time = new DallevikDateTime();
				Module1.cus((dallevik.LogControl*)m_pNode, time.m_dallevikDateTime);
				return time;
			}
		}
		public virtual String OldestEntryID {
			get {
				// Formats each byte of the octet list as two uppercase hex digits with no
				// separator, so bytes 0x0A and 0xFF give "0AFF" and an empty list gives an empty
				// string.
				System.Text.StringBuilder hex = new System.Text.StringBuilder();
				System.Collections.Generic.List<byte> bytes = this.OldestEntryIDOctet;
				int i = 0;
				if (i < bytes.Count) {
					do {
						hex.AppendFormat("{0:X2}", bytes[i]);
						++i;
						} while (i < bytes.Count);
				}
				return hex.ToString();
			}
		}
		public virtual String NewestEntryID {
			get {
				System.Text.StringBuilder hex = new System.Text.StringBuilder();
				// Uses the same hex formatting as OldestEntryID, applied to the newest entry's
				// octets.
				System.Collections.Generic.List<byte> bytes = this.NewestEntryIDOctet;
				int i = 0;
				if (i < bytes.Count) {
					do {
						hex.AppendFormat("{0:X2}", bytes[i]);
						++i;
						} while (i < bytes.Count);
				}
				return hex.ToString();
			}
		}
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] Boolean disposing)
		{
			// Both branches forward the disposing flag unchanged to the base class; no
			// log-specific cleanup happens here.
			if (disposing) {
				base.Dispose(true);
				return;
			}
			base.Dispose(false);
		}
	}
	/// <summary>
	/// Wraps a native logical device with two text properties, using the same ANSI marshalling as
	/// DataSetMember.
	/// </summary>
	public class LogicalDevice : Node {
		internal LogicalDevice() {}
		public virtual unsafe String LDName {
			get {
				return Marshal.PtrToStringAnsi(new IntPtr(Module1.cuq((dallevik.LogicalDevice*)m_pNode)));
			}
			set {
				IntPtr hGlobal = Marshal.StringToHGlobalAnsi(value);
				sbyte* s = (sbyte*)hGlobal.ToPointer();
				Module1.cup((dallevik.LogicalDevice*)m_pNode, s);
				IntPtr toFree = new IntPtr(s);
				Marshal.FreeHGlobal(toFree);
				
			}
		}
		public virtual unsafe String LDInst {
			get {
				return Marshal.PtrToStringAnsi(new IntPtr(Module1.cuo((dallevik.LogicalDevice*)m_pNode)));
			}
			set {
				IntPtr hGlobal = Marshal.StringToHGlobalAnsi(value);
				sbyte* s = (sbyte*)hGlobal.ToPointer();
				Module1.cun((dallevik.LogicalDevice*)m_pNode, s);
				IntPtr toFree = new IntPtr(s);
				Marshal.FreeHGlobal(toFree);
				
			}
		}
	}
	/// <summary>
	/// Declares no members of its own and serves here as the type returned by the root node's
	/// SCLCommunication getter.
	/// </summary>
	public class Communication : Node {
		internal Communication() {}
	}
	/// <summary>
	/// Declares no members of its own and serves here as the type returned by SCLHeader.
	/// </summary>
	public class Header : Node {
		internal Header() {}
	}
	/// <summary>
	/// Wraps the native root node: namespace add and remove calls, four text properties, and
	/// lookups of the communication and header children.
	/// </summary>
	public class i61850RootNode : Node {
		internal i61850RootNode() {}
		public virtual unsafe void AddSCLNamespace(String prefix, String uri)
		{
			// Each string gets its own unmanaged buffer, and both buffers stay alive until the
			// native call has returned.
			IntPtr prefixMem = Marshal.StringToHGlobalAnsi(prefix);
			sbyte* prefixPtr = (sbyte*)prefixMem.ToPointer();
			IntPtr uriMem = Marshal.StringToHGlobalAnsi(uri);
			sbyte* uriPtr = (sbyte*)uriMem.ToPointer();
			Module1.cty((dallevik.i61850RootNode*)m_pNode, prefixPtr, uriPtr);
			IntPtr prefixToFree = new IntPtr(prefixPtr);
			 Marshal.FreeHGlobal(prefixToFree); 
			IntPtr uriToFree = new IntPtr(uriPtr);
			 Marshal.FreeHGlobal(uriToFree); 
			
		}
		public virtual unsafe void RemoveSCLNamespace(String prefix, String uri)
		{
			// Marshals the strings the same way as AddSCLNamespace but hands them to a different
			// native call.
			IntPtr prefixMem = Marshal.StringToHGlobalAnsi(prefix);
			sbyte* prefixPtr = (sbyte*)prefixMem.ToPointer();
			IntPtr uriMem = Marshal.StringToHGlobalAnsi(uri);
			sbyte* uriPtr = (sbyte*)uriMem.ToPointer();
			Module1.ctx((dallevik.i61850RootNode*)m_pNode, prefixPtr, uriPtr);
			IntPtr prefixToFree = new IntPtr(prefixPtr);
			 Marshal.FreeHGlobal(prefixToFree); 
			IntPtr uriToFree = new IntPtr(uriPtr);
			 Marshal.FreeHGlobal(uriToFree); 
			
		}
		public virtual unsafe String SCLNamespace {
			get {
				// As in DataSetMember, a null native pointer comes back as null rather than an
				// empty string.
				return Marshal.PtrToStringAnsi(new IntPtr(Module1.ctw((dallevik.i61850RootNode*)m_pNode)));
			}
			set {
				IntPtr hGlobal = Marshal.StringToHGlobalAnsi(value);
				sbyte* s = (sbyte*)hGlobal.ToPointer();
				Module1.ctv((dallevik.i61850RootNode*)m_pNode, s);
				IntPtr toFree = new IntPtr(s);
				Marshal.FreeHGlobal(toFree);
				
			}
		}
		public virtual unsafe String SCLNamespacePrefix {
			get {
				return Marshal.PtrToStringAnsi(new IntPtr(Module1.ctu((dallevik.i61850RootNode*)m_pNode)));
			}
			set {
				IntPtr hGlobal = Marshal.StringToHGlobalAnsi(value);
				sbyte* s = (sbyte*)hGlobal.ToPointer();
				Module1.ctt((dallevik.i61850RootNode*)m_pNode, s);
				IntPtr toFree = new IntPtr(s);
				Marshal.FreeHGlobal(toFree);
				
			}
		}
		public virtual unsafe String SCLVersion {
			get {
				return Marshal.PtrToStringAnsi(new IntPtr(Module1.cts((dallevik.i61850RootNode*)m_pNode)));
			}
			set {
				IntPtr hGlobal = Marshal.StringToHGlobalAnsi(value);
				sbyte* s = (sbyte*)hGlobal.ToPointer();
				Module1.ctr((dallevik.i61850RootNode*)m_pNode, s);
				IntPtr toFree = new IntPtr(s);
				Marshal.FreeHGlobal(toFree);
				
			}
		}
		public virtual unsafe String SCLRevision {
			get {
				return Marshal.PtrToStringAnsi(new IntPtr(Module1.ctq((dallevik.i61850RootNode*)m_pNode)));
			}
			set {
				IntPtr hGlobal = Marshal.StringToHGlobalAnsi(value);
				sbyte* s = (sbyte*)hGlobal.ToPointer();
				Module1.ctp((dallevik.i61850RootNode*)m_pNode, s);
				IntPtr toFree = new IntPtr(s);
				Marshal.FreeHGlobal(toFree);
				
			}
		}
		public virtual unsafe Communication SCLCommunication {
			get {
				// A null native child gives null; otherwise ObjManager maps the native node to its
				// managed object, and the cast throws InvalidCastException if that object is not a
				// Communication.
				dallevik.Communication* node = Module1.cto((dallevik.i61850RootNode*)m_pNode);
				if (node != (dallevik.Communication*)0U) {
					return (DALLEVIK.i61850.Communication)(DALLEVIK.i61850.ObjManager.GetObject((dallevik.Node*)node));
				}
				return null;
			}
		}
		public virtual unsafe Header SCLHeader {
			get {
				// Follows the same null check and ObjManager lookup as SCLCommunication, but casts
				// the result to Header.
				dallevik.Header* node = Module1.ctn((dallevik.i61850RootNode*)m_pNode);
				if (node != (dallevik.Header*)0U) {
					return (DALLEVIK.i61850.Header)(DALLEVIK.i61850.ObjManager.GetObject((dallevik.Node*)node));
				}
				return null;
			}
		}
	}
}
