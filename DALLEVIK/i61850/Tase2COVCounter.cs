/*
 * Wraps one native integer attribute as a property: the getter returns the native value, and the
 * setter passes the new value along with the inherited AutoWrite flag.
 */
namespace DALLEVIK.i61850
{
    /// <summary>
    /// Data Attribute
    /// </summary>
    public class Tase2COVCounter : Tase2DataAttribute
    {

        public virtual int COV
        {
            get
            {
                unsafe
                {
                    return Module1.cik((dallevik.Tase2COVCounter*)m_pNode);
                }
            }
            set
            {
                unsafe
                {
                    Module1.cij((dallevik.Tase2COVCounter*)m_pNode, value, AutoWrite);
                }
            }
        }

        /// <summary>
        /// Tase2COVCounter Constructor for internal use only.
        /// </summary>
        internal Tase2COVCounter() {}
    }
}
