/*
 * Wraps a native transfer-set node. Each property calls a Module1 function on m_pNode for every
 * get and set, so no field value is cached in managed memory. The only managed state is the
 * AutoWrite flag. Every setter except Active's passes that flag as an extra argument, so it must
 * be set before other properties are assigned if it is to apply to them. Strings cross into native
 * code as ANSI buffers, allocated and freed around each call. BufTime, Interval and IntegrityCheck
 * are exposed as uint but travel to and from native code as signed 32-bit values.
 */
using System;
using System.Runtime.InteropServices;

namespace DALLEVIK.i61850
{
	public class Tase2DSTransferSet : Node
	{
		/// <summary>
		/// Starts false, so setters pass false until a caller turns it on. Changing it sends
		/// nothing to native code by itself; it only affects later setter calls.
		/// </summary>
		private bool m_autoWrite = false;
		public virtual bool AutoWrite
		{
			get
			{
				return this.m_autoWrite;
			}
			set
			{
				this.m_autoWrite = value;
			}
		}

		#region Public properties

		public virtual bool Active
		{
			get
			{
				unsafe
				{
					return Module1.clk((dallevik.Tase2DSTransferSet*)m_pNode);
				}
			}

			set
			{
				unsafe
				{
					// Unlike every other setter in this class, this call takes no AutoWrite
					// argument.
					Module1.clj((dallevik.Tase2DSTransferSet*)m_pNode, value);
				}
			}
		}

		public virtual string DataSetName
		{
			get
			{
				unsafe
				{
                    // Measures the native string by walking p2 forward to its terminating zero.
                    // The string is converted only when the pointer is non-null and at least one
                    // character precedes the zero. In all other cases the result is an empty
                    // string, never null.
                    sbyte* p = Module1.cli((dallevik.Tase2DSTransferSet*)m_pNode);
                    if (p != null)
                    {
                        sbyte* p2 = p;
                        if (*p != 0)
                        {
                            do
                            {
                                p2 = (sbyte*)((nint)p2 + 1);
                            }
                            while (*p2 != 0);
                        }
                        // p2 - p is the length: for a native "AB", p2 stops two bytes past p,
                        // giving 2, which is greater than 0, so the text is converted.
                        if ((nuint)((nint)p2 - (nint)p) > unchecked((nuint)(nint)0))
                        {
                            return Marshal.PtrToStringAnsi((IntPtr)p);
                        }
                    }
                    return "";
				}
			}

			set
			{
				unsafe
				{
                    sbyte* pValue = null;
                    System.IntPtr i_ptr = System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(value);
                    pValue = (SByte*)i_ptr.ToPointer();
                    // The ANSI copy of value goes out together with the current AutoWrite flag.
                    // The copy is freed right after this call, so it is valid only while clh runs.
                    Module1.clh((dallevik.Tase2DSTransferSet*)m_pNode,
                        pValue, AutoWrite);

                    System.IntPtr ptr = new System.IntPtr(pValue);
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(ptr);
                }
			}
		}

		public virtual bool Enabled
		{
			get
			{
				unsafe
				{
					return Module1.cle((dallevik.Tase2DSTransferSet*)m_pNode);
				}
			}

			set
			{
				unsafe
				{
					Module1.cld((dallevik.Tase2DSTransferSet*)m_pNode, value, AutoWrite);
				}
			}
		}

		public virtual uint StartTime
		{
			get
			{
				unsafe
				{
					return Module1.clc((dallevik.Tase2DSTransferSet*)m_pNode);
				}
			}
			set
			{
				unsafe
				{
					// StartTime passes its uint unchanged, unlike the three Int32-converted
					// properties that follow.
					Module1.clb((dallevik.Tase2DSTransferSet*)m_pNode, value, AutoWrite);
				}
			}
		}

		public virtual uint BufTime
		{
			get
			{
				unsafe
				{
					// The native value is signed, so a negative number reads back as a large
					// unsigned one; for example, -1 becomes 4294967295.
					return (uint)Module1.cla((dallevik.Tase2DSTransferSet*)m_pNode);
				}
			}

			set
			{
				unsafe
				{
					// In the default unchecked context, a uint above int.MaxValue wraps. For
					// example, 3000000000 is sent as -1294967296, and the getter's uint cast turns
					// it back into 3000000000.
					Module1.ckz((dallevik.Tase2DSTransferSet*)m_pNode, (Int32)value, AutoWrite);
				}
			}
		}

		public virtual uint Interval
		{
			get
			{
				unsafe
				{
					return (uint)Module1.cky((dallevik.Tase2DSTransferSet*)m_pNode);
				}
			}

			set
			{
				unsafe
				{
					// Same signed conversion and wrap-around as BufTime.
					Module1.ckx((dallevik.Tase2DSTransferSet*)m_pNode, (Int32)value, AutoWrite);
				}
			}
		}

		public virtual uint IntegrityCheck
		{
			get
			{
				unsafe
				{
					return (uint)Module1.ckw((dallevik.Tase2DSTransferSet*)m_pNode);
				}
			}
			set
			{
				unsafe
				{
					// Same signed conversion and wrap-around as BufTime.
					Module1.ckv((dallevik.Tase2DSTransferSet*)m_pNode, (Int32)value, AutoWrite);
				}
			}
		}

		public virtual bool BlockData
		{
			get
			{
				unsafe
				{
					return (bool)Module1.cku((dallevik.Tase2DSTransferSet*)m_pNode);
				}
			}

			set
			{
				unsafe
				{
					// From here on, every boolean and int setter follows the same shape: the new
					// value plus the current AutoWrite flag.
					Module1.ckt((dallevik.Tase2DSTransferSet*)m_pNode, value, AutoWrite);
				}
			}
		}

		public virtual bool Critical
		{
			get
			{
				unsafe
				{
					return (bool)Module1.cks((dallevik.Tase2DSTransferSet*)m_pNode);
				}
			}

			set
			{
				unsafe
				{
					Module1.ckr((dallevik.Tase2DSTransferSet*)m_pNode, value, AutoWrite);
				}
			}
		}

		public virtual bool RBE
		{
			get
			{
				unsafe
				{
					return (bool)Module1.ckq((dallevik.Tase2DSTransferSet*)m_pNode);
				}
			}

			set
			{
				unsafe
				{
					Module1.ckp((dallevik.Tase2DSTransferSet*)m_pNode, value, AutoWrite);
				}
			}
		}

		public virtual int TLE
		{
			get
			{
				unsafe
				{
					return Module1.cko((dallevik.Tase2DSTransferSet*)m_pNode);
				}
			}

			set
			{
				unsafe
				{
					// TLE and EventCodeRequested are already signed ints and pass through without
					// any conversion.
					Module1.ckn((dallevik.Tase2DSTransferSet*)m_pNode, value, AutoWrite);
				}
			}
		}

		public virtual bool AllChangesReported
		{
			get
			{
				unsafe
				{
					return (bool)Module1.ckm((dallevik.Tase2DSTransferSet*)m_pNode);
				}
			}

			set
			{
				unsafe
				{
					Module1.ckl((dallevik.Tase2DSTransferSet*)m_pNode, value, AutoWrite);
				}
			}
		}

		public virtual int EventCodeRequested
		{
			get
			{
				unsafe
				{
					return Module1.ckk((dallevik.Tase2DSTransferSet*)m_pNode);
				}
			}

			set
			{
				unsafe
				{
					Module1.ckj((dallevik.Tase2DSTransferSet*)m_pNode, value, AutoWrite);
				}
			}
		}

		public virtual bool IncludeExternalEvent
		{
			get
			{
				unsafe
				{
					return (bool)Module1.cki((dallevik.Tase2DSTransferSet*)m_pNode);
				}
			}

			set
			{
				unsafe
				{
					Module1.ckh((dallevik.Tase2DSTransferSet*)m_pNode, value, AutoWrite);
				}
			}
		}

		public virtual bool IncludeOperatorRequest
		{
			get
			{
				unsafe
				{
					return (bool)Module1.ckg((dallevik.Tase2DSTransferSet*)m_pNode);
				}
			}

			set
			{
				unsafe
				{
					Module1.ckf((dallevik.Tase2DSTransferSet*)m_pNode, value, AutoWrite);
				}
			}
		}

		public virtual bool IncludeObjectChange
		{
			get
			{
				unsafe
				{
					return (bool)Module1.cke((dallevik.Tase2DSTransferSet*)m_pNode);
				}
			}
			set
			{
				unsafe
				{
					Module1.ckd((dallevik.Tase2DSTransferSet*)m_pNode, value, AutoWrite);
				}
			}
		}

		public virtual bool IncludeIntegrityTimeOut
		{
			get
			{
				unsafe
				{
					return (bool)Module1.ckc((dallevik.Tase2DSTransferSet*)m_pNode);
				}
			}
			set
			{
				unsafe
				{
					Module1.ckb((dallevik.Tase2DSTransferSet*)m_pNode, value, AutoWrite);
				}
			}
		}

		public virtual bool IncludeIntervalTimeOut
		{
			get
			{
				unsafe
				{
					return (bool)Module1.cka((dallevik.Tase2DSTransferSet*)m_pNode);
				}
			}
			set
			{
				unsafe
				{
					Module1.cjz((dallevik.Tase2DSTransferSet*)m_pNode, value, AutoWrite);
				}
			}
		}
		#endregion

		#region Constructors
		internal Tase2DSTransferSet() : base()
		{
			// Repeats the field initializer, so every new instance starts with AutoWrite off.
			this.m_autoWrite = false;
		}
		#endregion
	}
}
