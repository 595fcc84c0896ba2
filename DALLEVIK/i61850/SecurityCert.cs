/*
 * Exposes two string properties of a native node. Getters turn the returned pointer into a managed
 * string with Marshal.PtrToStringAnsi. Setters copy the value into an unmanaged ANSI buffer with
 * StringToHGlobalAnsi, pass that buffer to a Module1 setter, then release it with FreeHGlobal.
 * Nothing is cached, so every read returns what the native node holds at that moment.
 */
using System;

namespace DALLEVIK.i61850
{
	public class SecurityCert : Node
	{
		public virtual string IDHierachy
		{
			get
			{
				unsafe
				{
					return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(
						(System.IntPtr)Module1.cmi((dallevik.SecurityCert*)m_pNode));
				}
			}

			set
			{
				unsafe
				{
                    sbyte* p = null;

                    System.IntPtr i_p = System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(value);
                    p = (sbyte*)i_p.ToPointer();

                    Module1.cmh((dallevik.SecurityCert*)m_pNode, p);

                    System.IntPtr x_p = new System.IntPtr(p);
                    // The buffer is freed as soon as the native setter returns, so it is valid
                    // only for the duration of that call.
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(x_p);
                }
			}
		}

		public virtual string CommonName
		{
			get
			{
				unsafe
				{
					return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(
						(System.IntPtr)Module1.cmg((dallevik.SecurityCert*)m_pNode));
				}
			}

			set
			{
				unsafe
				{
                    sbyte* p = null;

                    System.IntPtr i_p = System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(value);
                    p = (sbyte*)i_p.ToPointer();

                    Module1.cmf((dallevik.SecurityCert*)m_pNode, p);

                    System.IntPtr x_p = new System.IntPtr(p);
                    // Same release step as IDHierachy: the ANSI copy lives only while cmf runs.
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(x_p);
                }
			}
		}

		#region Constructors
		internal SecurityCert() : base()
		{
		}
		#endregion
	}
}
