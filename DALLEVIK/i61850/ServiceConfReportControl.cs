/*
 * Extends tServiceWithMax with a buffer mode that can be handled in two ways. One is the enum
 * below, cast to and from the native enum. The other is an ANSI string, set through the same
 * allocate, call and free steps used by the other string setters. Both views read and write the
 * native node on every access, with no managed copy.
 */
using System;

namespace DALLEVIK.i61850
{
	public class ServiceConfReportControl : tServiceWithMax
	{
        /// <summary>
        /// The cast to and from the native tServiceConfReportControlBufMode works by number, so 0,
        /// 1 and 2 must stay aligned with that enum.
        /// </summary>
        public enum ServiceConfReportControlBufMode
        {
            unbuffered = 0,
            buffered = 1,
            both = 2
        }


        public virtual ServiceConfReportControlBufMode BufMode
		{
			get
			{
				unsafe
				{
					// A native number outside 0–2 still casts without error and gives an unnamed
					// enum value.
					return (ServiceConfReportControlBufMode)Module1.cmo((dallevik.ServiceConfReportControl*)m_pNode);
				}
			}

			set
			{
				unsafe
				{
					Module1.cmn((dallevik.ServiceConfReportControl*)m_pNode, (dallevik.ServiceConfReportControl.tServiceConfReportControlBufMode) value);
				}
			}
		}

		public virtual string BufModeAsString
		{
			get
			{
				unsafe
				{
					return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(
						(System.IntPtr)Module1.cmm((dallevik.ServiceConfReportControl*)m_pNode));
				}
			}

			set
			{
                unsafe
                {
                    sbyte* p = null;

                    System.IntPtr i_p = System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(value);
                    p = (sbyte*)i_p.ToPointer();

                    Module1.cml((dallevik.ServiceConfReportControl*)m_pNode, p);

                    System.IntPtr x_p = new System.IntPtr(p);
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(x_p);
                }
			}
		}

	}
}
