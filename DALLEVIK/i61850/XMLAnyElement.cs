/*
 * Exposes the text of a native element node as a string. Reads convert the returned pointer with
 * PtrToStringAnsi. Writes copy the value into a temporary unmanaged ANSI buffer and free it right
 * after the Module1 call, so the native side may use that buffer only during the call.
 */
using System;

namespace DALLEVIK.i61850
{
	public class XMLAnyElement : Node
	{
		public virtual string Value
		{
			get
			{
				unsafe
				{
					return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(
						(System.IntPtr)Module1.cmc((dallevik.XMLAnyElement*)m_pNode));
				}
			}

			set
			{
				unsafe
				{
                    sbyte* p = null;

                    System.IntPtr i_p = System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(value);
                    p = (sbyte*)i_p.ToPointer();

                    Module1.cmb((dallevik.XMLAnyElement*)m_pNode, p);

                    System.IntPtr x_p = new System.IntPtr(p);
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(x_p);
                }
			}
		}

		#region Constructors
		internal XMLAnyElement() : base()
		{
		}
		#endregion
	}
}
