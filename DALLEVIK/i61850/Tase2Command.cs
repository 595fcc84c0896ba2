namespace DALLEVIK.i61850
{
    using System;

    /// <summary>
    /// Data Attribute
    /// </summary>
    public class Tase2SBO : Tase2DataAttribute
    {

        /// <summary>
        /// Unlike most setters here, this one passes no AutoWrite flag, so a write only changes the
        /// native node.
        /// </summary>
        public virtual int SBOValue
        {
            get
            {
                unsafe
                {
                    return Module1.ciq((dallevik.Tase2SBO*)m_pNode);
                }
            }
            set
            {
                unsafe
                {
                    Module1.cip((dallevik.Tase2SBO*)m_pNode, value);
                }
            }
        }

        /// <summary>
        /// Tase2SBO Constructor for internal use only.
        /// </summary>
        internal Tase2SBO() {}
    }


    /// <summary>
    /// Data Attribute
    /// </summary>
    public class Tase2Command : Tase2DataAttribute
    {

        public virtual Tase2SBO SBO
        {
            get
            {
                unsafe
                {
                    // A command may have no SBO node; null is then returned rather than a wrapper.
                    dallevik.Tase2SBO* pNode = Module1.cio((dallevik.Tase2Command*)m_pNode);
                    if(pNode == null)
                        return null;
                        // ObjManager maps the native node to its managed wrapper, so repeated
                        // reads return whatever object it holds for that node.
                        return (Tase2SBO) ObjManager.GetObject((dallevik.Node*)pNode);
                }
            }
            set
            {
                unsafe
                {
                    // value is dereferenced with no null check, so assigning null throws before
                    // the native call.
                    Module1.cin((dallevik.Tase2Command*)m_pNode, (dallevik.Tase2SBO*)value.GetNode());
                }
            }
        }

        /// <summary>
        /// Tase2Command Constructor for internal use only.
        /// </summary>
        internal Tase2Command() {}
    }


    /// <summary>
    /// Data Attribute
    /// </summary>
    public class Tase2IntegerCommand : Tase2Command
    {

        /// <summary>
        /// Shared by control commands and discrete setpoints, which both derive from this class.
        /// </summary>
        public virtual int IntegerValue
        {
            get
            {
                unsafe
                {
                    return Module1.cim((dallevik.Tase2IntegerCommand*)m_pNode);
                }
            }
            set
            {
                unsafe
                {
                    Module1.cil((dallevik.Tase2IntegerCommand*)m_pNode, value, AutoWrite);
                }
            }
        }

        /// <summary>
        /// Tase2IntegerCommand Constructor for internal use only.
        /// </summary>
        internal Tase2IntegerCommand() {}
    }


    /// <summary>
    /// Data Attribute
    /// </summary>
    public class Tase2ControlCommand : Tase2IntegerCommand
    {

        /// <summary>
        /// Tase2ControlCommand Constructor for internal use only.
        /// </summary>
        internal Tase2ControlCommand() {}
    }
}
