/*
 * Wraps a native enumeration type node by reading the base node pointer as the native enum type
 * and passing range queries and ordinal/name lookups to native functions. Strings cross the
 * boundary as ANSI. Returned names are copied into managed strings, and names passed in are copied
 * to unmanaged memory for the duration of the call. Disposal clears the list fields before handing
 * off to the base class.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;

namespace DALLEVIK.i61850
{

public class EnumType : Node 
{

        /// <summary>
        /// Only meaningful while m_pNode points at a native enum type, because the pointer cast
        /// does no checking.
        /// </summary>
        unsafe private dallevik.EnumType * pType 
        {
            get 
            {
				return (dallevik.EnumType *)m_pNode;
            }
        }

        /// <summary>
        /// low and high must point at writable ints, since they are passed straight to the native
        /// call.
        /// </summary>
        public virtual unsafe void GetRange(
                int * low,
                int * high )
        {
			dallevik.EnumType_GetRange( pType, low, high );
        }

        public virtual unsafe string MapOrd(int ordVal)
        {
			IntPtr result;

			result = new IntPtr( dallevik.EnumType_MapOrd( pType, ordVal ) );

			// A null native pointer gives a null string instead of an empty one.
			if (result.ToPointer() == null) {
				return (null);
			} else {
				return (Marshal.PtrToStringAnsi( result ));
			}
        }

        public virtual unsafe int MapVal(string enumString)
        {
			IntPtr enumHString;
			sbyte * enumHPtr;
			int result;

			// The ANSI copy is freed as soon as the native call returns, so the native side must
			// not keep the pointer.
			enumHString = Marshal.StringToHGlobalAnsi( enumString );
			enumHPtr = (sbyte *)enumHString.ToPointer();

			result = dallevik.EnumType_MapVal( pType, enumHPtr );

			Marshal.FreeHGlobal( new IntPtr ( enumHPtr ) );

			return (result);
        }

        private List<String> m_enumValues;
		private List<int> m_enumOrds;

        internal EnumType ()
        {
			bool doUninit = false;

			try 
			{

				m_enumValues = null;

				doUninit = true;
			}

			finally 
			{
				if (!doUninit) 
				{
					base.Dispose (true);
				}
			}

			return;
		}

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
			// The finally block makes sure the base still releases the node even if clearing the
			// fields throws.
			if (disposing == true) 
			{
				try 
				{

					m_DeleteNormal();
				}

				finally 
				{
					base.Dispose (true);
				}
			}
			else 
			{
				base.Dispose (false);
			}
 		}

		private void m_DeleteNormal()
		{
			IDisposable disposer;

			if (m_enumValues != null) {

				disposer = m_enumValues as IDisposable;

				if (disposer != null) 
				{
					disposer.Dispose ();
				}

				m_enumValues = null;
			}

			if (m_enumOrds != null) {

				disposer = m_enumOrds as IDisposable;

				if (disposer != null) 
				{
					disposer.Dispose ();
				}

				m_enumOrds = null;
			}
		}
	}
}
