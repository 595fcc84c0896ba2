/*
 * Wraps native real-valued attributes. Tase2Real holds a float, while the extended, quality and
 * time-tag variants hand back their inner Tase2Real node through ObjManager rather than exposing
 * the float themselves. Tase2Features exposes twelve bool blocks and is the only type here with a
 * public constructor. The two set-point types reuse the command hierarchy, so they inherit the SBO
 * child from Tase2Command. Every accessor forwards to one native call on m_pNode, and setters that
 * take a value also pass the inherited AutoWrite flag, so no value is kept in managed code.
 */
namespace DALLEVIK.i61850
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Data Attribute
    /// </summary>
    public class Tase2Real : Tase2DataAttribute
    {

        /// <summary>
        /// The float crosses the boundary unchanged; NaN and infinities reach the native setter as
        /// they are, since nothing here checks them.
        /// </summary>
        public virtual float RealValue
        {
            get
            {
                unsafe
                {
                    // Returns the native float directly, so a read after a write gives whatever
                    // the native side now holds.
                    return Module1.chk((dallevik.Tase2Real*)m_pNode);
                }
            }
            set
            {
                unsafe
                {
                    Module1.chj((dallevik.Tase2Real*)m_pNode, value, AutoWrite);
                }
            }
        }

        /// <summary>
        /// Tase2Real Constructor for internal use only.
        /// </summary>
        internal Tase2Real() {}
    }


    /// <summary>
    /// Data Attribute
    /// </summary>
    public class Tase2RealExtended : Tase2DataAttribute
    {

        /// <summary>
        /// Getter only, so the child link cannot be replaced from managed code. The native call
        /// gives the inner node, and ObjManager.GetObject turns it into a managed object; the
        /// explicit cast throws InvalidCastException if that object is not a Tase2Real and lets
        /// null through.
        /// </summary>
        public virtual Tase2Real ValueNode
        {
            get
            {
                unsafe
                {
                    return (Tase2Real) ObjManager.GetObject((dallevik.Node*)Module1.chi((dallevik.Tase2RealExtended*)m_pNode));
                }
            }
        }

        /// <summary>
        /// Tase2RealExtended Constructor for internal use only.
        /// </summary>
        internal Tase2RealExtended() {}
    }


    /// <summary>
    /// Data Attribute
    /// </summary>
    public class Tase2RealQ : Tase2DataAttribute
    {

        /// <summary>
        /// Same pattern as the extended type, through its own native accessor; to change the value,
        /// set RealValue on the returned child.
        /// </summary>
        public virtual Tase2Real ValueNode
        {
            get
            {
                unsafe
                {
                    // If GetObject yields null, the cast passes it through, and a following
                    // RealValue access throws NullReferenceException.
                    return (Tase2Real) ObjManager.GetObject((dallevik.Node*)Module1.chh((dallevik.Tase2RealQ*)m_pNode));
                }
            }
        }

        /// <summary>
        /// Tase2RealQ Constructor for internal use only.
        /// </summary>
        internal Tase2RealQ() {}
    }


    /// <summary>
    /// Data Attribute
    /// </summary>
    public class Tase2RealQTimeTag : Tase2DataAttribute
    {

        /// <summary>
        /// Same read-only child access for the time-tagged variant.
        /// </summary>
        public virtual Tase2Real ValueNode
        {
            get
            {
                unsafe
                {
                    return (Tase2Real) ObjManager.GetObject((dallevik.Node*)Module1.chg((dallevik.Tase2RealQTimeTag*)m_pNode));
                }
            }
        }

        /// <summary>
        /// Tase2RealQTimeTag Constructor for internal use only.
        /// </summary>
        internal Tase2RealQTimeTag() {}
    }


    /// <summary>
    /// Data Attribute
    /// </summary>
    public class Tase2DiscreteSetPoint : Tase2IntegerCommand
    {

        /// <summary>
        /// Tase2DiscreteSetPoint Constructor for internal use only.
        /// </summary>
        internal Tase2DiscreteSetPoint() {}
    }


    /// <summary>
    /// Data Attribute
    /// </summary>
    public class Tase2Features : Tase2DataAttribute
    {

        /// <summary>
        /// Block1 to Block12 are twelve independent bools, each read and written through its own
        /// pair of native calls, with AutoWrite on every write.
        /// </summary>
        public virtual bool Block1
        {
            // U1 marshals the bool as one byte at the unmanaged boundary, as on every Block getter
            // and setter.
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                unsafe
                {
                    return Module1.chf((dallevik.Tase2Features*)m_pNode);
                }
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                unsafe
                {
                    // Each write goes straight to the native node with AutoWrite; there is no
                    // batching across blocks.
                    Module1.che((dallevik.Tase2Features*)m_pNode, value, AutoWrite);
                }
            }
        }


        public virtual bool Block2
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                unsafe
                {
                    return Module1.chd((dallevik.Tase2Features*)m_pNode);
                }
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                unsafe
                {
                    Module1.chc((dallevik.Tase2Features*)m_pNode, value, AutoWrite);
                }
            }
        }


        public virtual bool Block3
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                unsafe
                {
                    return Module1.chb((dallevik.Tase2Features*)m_pNode);
                }
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                unsafe
                {
                    Module1.cha((dallevik.Tase2Features*)m_pNode, value, AutoWrite);
                }
            }
        }


        public virtual bool Block4
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                unsafe
                {
                    return Module1.cgz((dallevik.Tase2Features*)m_pNode);
                }
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                unsafe
                {
                    Module1.cgy((dallevik.Tase2Features*)m_pNode, value, AutoWrite);
                }
            }
        }


        public virtual bool Block5
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                unsafe
                {
                    return Module1.cgx((dallevik.Tase2Features*)m_pNode);
                }
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                unsafe
                {
                    Module1.cgw((dallevik.Tase2Features*)m_pNode, value, AutoWrite);
                }
            }
        }


        public virtual bool Block6
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                unsafe
                {
                    return Module1.cgv((dallevik.Tase2Features*)m_pNode);
                }
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                unsafe
                {
                    Module1.cgu((dallevik.Tase2Features*)m_pNode, value, AutoWrite);
                }
            }
        }


        public virtual bool Block7
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                unsafe
                {
                    return Module1.cgt((dallevik.Tase2Features*)m_pNode);
                }
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                unsafe
                {
                    Module1.cgs((dallevik.Tase2Features*)m_pNode, value, AutoWrite);
                }
            }
        }


        public virtual bool Block8
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                unsafe
                {
                    return Module1.cgr((dallevik.Tase2Features*)m_pNode);
                }
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                unsafe
                {
                    Module1.cgq((dallevik.Tase2Features*)m_pNode, value, AutoWrite);
                }
            }
        }


        /// <summary>
        /// There is no combined getter or setter for the blocks, so saving or restoring all twelve
        /// takes twelve separate native calls.
        /// </summary>
        public virtual bool Block9
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                unsafe
                {
                    return Module1.cgp((dallevik.Tase2Features*)m_pNode);
                }
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                unsafe
                {
                    Module1.cgo((dallevik.Tase2Features*)m_pNode, value, AutoWrite);
                }
            }
        }


        public virtual bool Block10
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                unsafe
                {
                    return Module1.cgn((dallevik.Tase2Features*)m_pNode);
                }
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                unsafe
                {
                    Module1.cgm((dallevik.Tase2Features*)m_pNode, value, AutoWrite);
                }
            }
        }


        public virtual bool Block11
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                unsafe
                {
                    return Module1.cgl((dallevik.Tase2Features*)m_pNode);
                }
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                unsafe
                {
                    Module1.cgk((dallevik.Tase2Features*)m_pNode, value, AutoWrite);
                }
            }
        }


        public virtual bool Block12
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                unsafe
                {
                    return Module1.cgj((dallevik.Tase2Features*)m_pNode);
                }
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                unsafe
                {
                    Module1.cgi((dallevik.Tase2Features*)m_pNode, value, AutoWrite);
                }
            }
        }


        /// <summary>
        /// Tase2Features Constructor.
        /// </summary>
        public Tase2Features() {}
    }


    /// <summary>
    /// Data Attribute
    /// </summary>
    public class Tase2RealSetPoint : Tase2Command
    {

        /// <summary>
        /// This float is read and written on the set-point node itself, through its own native pair
        /// rather than a Tase2Real child; the SBO child is inherited from Tase2Command.
        /// </summary>
        public virtual float RealValue
        {
            get
            {
                unsafe
                {
                    // Read straight from the set-point node, so it reflects the native value at
                    // the moment of the call.
                    return Module1.cgh((dallevik.Tase2RealSetPoint*)m_pNode);
                }
            }
            set
            {
                unsafe
                {
                    Module1.cgg((dallevik.Tase2RealSetPoint*)m_pNode, value, AutoWrite);
                }
            }
        }

        /// <summary>
        /// Tase2RealSetpoint Constructor for internal use only.
        /// </summary>
        internal Tase2RealSetPoint() {}
    }
}
