/*
 * Wraps a native data object node and reads its CDC string through the native getter.
 */
using System;
using System.Runtime.InteropServices;

namespace DALLEVIK.i61850
{ 
    public unsafe class DataObject : Node
    {
        public virtual String CDC
        {
            get
            {
                // A null native string comes back as an empty string, so callers never get null.
                String pTemp = Marshal.PtrToStringAnsi(new IntPtr((void*)(DataObject_getCDC((dallevik.DataObject*)m_pNode)))); if (pTemp == null) return ""; return pTemp;
            }
        }
       
        internal DataObject()
        {
        
        }
        
    }
}
