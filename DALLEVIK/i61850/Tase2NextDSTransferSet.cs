/*
 * Derives from Tase2DataAttribute, inheriting its value accessors and AutoWrite, and adds two
 * read-only names taken from the native node. Both getters scan the returned ANSI string to its
 * terminating zero. They convert it only when the pointer is non-null and the length is above
 * zero, and otherwise return an empty string, so callers never receive null.
 */
using System;
using System.Runtime.InteropServices;

namespace DALLEVIK.i61850
{
	public class Tase2NextDSTransferSet : Tase2DataAttribute
	{
		#region Public properties
		public virtual string DSDomainName
		{
			get
			{
				unsafe
				{
                    // For example, a native "D1" stops the scan two bytes on, giving length 2, so
                    // it converts. A string that starts with its zero gives length 0 and falls
                    // through to "".
                    sbyte* p = Module1.cjx((dallevik.Tase2NextDSTransferSet*)m_pNode);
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
                        if ((nuint)((nint)p2 - (nint)p) > unchecked((nuint)(nint)0))
                        {
                            return Marshal.PtrToStringAnsi((IntPtr)p);
                        }
                    }
                    return "";
				}
			}
		}

		public virtual string DSName
		{
			get
			{
				unsafe
				{
                    // Same conversion as DSDomainName, read through a different Module1 function.
                    sbyte* p = Module1.cjw((dallevik.Tase2NextDSTransferSet*)m_pNode);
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
                        if ((nuint)((nint)p2 - (nint)p) > unchecked((nuint)(nint)0))
                        {
                            return Marshal.PtrToStringAnsi((IntPtr)p);
                        }
                    }
                    return "";
				}
			}
		}
		#endregion

		#region Constructors
		internal Tase2NextDSTransferSet() : base()
		{
		}
		#endregion
    }
}
