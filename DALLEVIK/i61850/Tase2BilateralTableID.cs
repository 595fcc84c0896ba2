/*
 * Exposes one native string attribute as a .NET property: reads turn the native ANSI char pointer
 * into a string, and writes copy the string into temporary unmanaged memory for the call, then
 * free it.
 */
namespace DALLEVIK.i61850
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Data Attribute
    /// </summary>
    public class Tase2BilateralTableID : Tase2DataAttribute
    {

        public virtual string ID
        {
            get
            {
                unsafe
                {
                    return Marshal.PtrToStringAnsi(new System.IntPtr(Module1.cis((dallevik.Tase2BilateralTableID*)m_pNode)));
                }
            }
            set
            {
                unsafe
                {
                    // A null value gives a zero pointer, and the native call receives that pointer
                    // as it is.
                    System.IntPtr dallevik_value = Marshal.StringToHGlobalAnsi(value);
                    sbyte* tmwvalue = (sbyte*)dallevik_value.ToPointer();
                    Module1.cir((dallevik.Tase2BilateralTableID*)m_pNode, tmwvalue, AutoWrite);
                    Marshal.FreeHGlobal(new System.IntPtr(tmwvalue));
                }
            }
        }

        /// <summary>
        /// Tase2BilateralTableID Constructor for internal use only.
        /// </summary>
        internal Tase2BilateralTableID() {}
    }
}
