/*
 * Wraps native state nodes whose quality handling mirrors the flags type. Tase2StateQ adds a
 * StateHi and StateLo pair to the same validity, current-source, normal-value and timestamp-valid
 * flags, with matching Is/Set methods for the named states. Each member forwards to one native
 * call on m_pNode, passes AutoWrite on every write and keeps no managed copy. The extended and
 * time-tagged state types add nothing beyond an internal constructor.
 */
namespace DALLEVIK.i61850
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Unlike Tase2Flags, this type carries the state bits itself, so one node holds both the state
    /// and its quality flags.
    /// </summary>
    public class Tase2StateQ : Tase2DataAttribute
    {

        /// <summary>
        /// StateHi and StateLo are two independent bools with separate native accessors; no
        /// combined state value is built from them here.
        /// </summary>
        public virtual bool StateHi
        {
            // U1 marshals the bool as a single byte at the unmanaged boundary, as on every bool in
            // this type.
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                unsafe
                {
                    return Module1.cgf((dallevik.Tase2StateQ*)m_pNode);
                }
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                unsafe
                {
                    Module1.cge((dallevik.Tase2StateQ*)m_pNode, value, AutoWrite);
                }
            }
        }


         public virtual bool StateLo
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                unsafe
                {
                    return Module1.cgd((dallevik.Tase2StateQ*)m_pNode);
                }
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                unsafe
                {
                    Module1.cgc((dallevik.Tase2StateQ*)m_pNode, value, AutoWrite);
                }
            }
        }


        /// <summary>
        /// The validity and current-source pairs repeat Tase2Flags but call the native accessors
        /// for the state node type, so the two classes never share native calls.
        /// </summary>
        public virtual bool ValidityHi
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                unsafe
                {
                    return Module1.cgb((dallevik.Tase2StateQ*)m_pNode);
                }
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                unsafe
                {
                    Module1.cga((dallevik.Tase2StateQ*)m_pNode, value, AutoWrite);
                }
            }
        }


        public virtual bool ValidityLo
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                unsafe
                {
                    return Module1.cfz((dallevik.Tase2StateQ*)m_pNode);
                }
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                unsafe
                {
                    Module1.cfy((dallevik.Tase2StateQ*)m_pNode, value, AutoWrite);
                }
            }
        }


        /// <summary>
        /// CurrentSourceHi and CurrentSourceLo are raw flags; the named source states further down
        /// are a separate view through their own native calls.
        /// </summary>
        public virtual bool CurrentSourceHi
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                unsafe
                {
                    return Module1.cfx((dallevik.Tase2StateQ*)m_pNode);
                }
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                unsafe
                {
                    Module1.cfw((dallevik.Tase2StateQ*)m_pNode, value, AutoWrite);
                }
            }
        }


        public virtual bool CurrentSourceLo
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                unsafe
                {
                    return Module1.cfv((dallevik.Tase2StateQ*)m_pNode);
                }
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                unsafe
                {
                    Module1.cfu((dallevik.Tase2StateQ*)m_pNode, value, AutoWrite);
                }
            }
        }


        /// <summary>
        /// NormalValue and TimeStampValid are raw flags only, with no Is/Set helpers.
        /// </summary>
        public virtual bool NormalValue
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                unsafe
                {
                    return Module1.cft((dallevik.Tase2StateQ*)m_pNode);
                }
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                unsafe
                {
                    Module1.cfs((dallevik.Tase2StateQ*)m_pNode, value, AutoWrite);
                }
            }
        }


        public virtual bool TimeStampValid
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                unsafe
                {
                    return Module1.cfr((dallevik.Tase2StateQ*)m_pNode);
                }
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                unsafe
                {
                    Module1.cfq((dallevik.Tase2StateQ*)m_pNode, value, AutoWrite);
                }
            }
        }


        /// <summary>
        /// The Is methods only read and pass no AutoWrite flag.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsValidityValid()
        {
            unsafe
            {
                return Module1.cfp((dallevik.Tase2StateQ*)m_pNode);
            }
        }


        /// <summary>
        /// Set methods take no value: the native call applies the named validity state, and
        /// AutoWrite is passed as on the property setters.
        /// </summary>
        public virtual void SetValidityValid()
        {
            unsafe
            {
                Module1.cfo((dallevik.Tase2StateQ*)m_pNode, AutoWrite);
            }
        }


        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsValidityHeld()
        {
            unsafe
            {
                return Module1.cfn((dallevik.Tase2StateQ*)m_pNode);
            }
        }


        /// <summary>
        /// Like the other Set methods, this returns nothing and gives no previous state, so a
        /// caller that needs to restore the state must read it first.
        /// </summary>
        public virtual void SetValidityHeld()
        {
            unsafe
            {
                Module1.cfm((dallevik.Tase2StateQ*)m_pNode, AutoWrite);
            }
        }


        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsValiditySuspect()
        {
            unsafe
            {
                return Module1.cfl((dallevik.Tase2StateQ*)m_pNode);
            }
        }


        public virtual void SetValiditySuspect()
        {
            unsafe
            {
                Module1.cfk((dallevik.Tase2StateQ*)m_pNode, AutoWrite);
            }
        }


        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsValidityNotValid()
        {
            unsafe
            {
                return Module1.cfj((dallevik.Tase2StateQ*)m_pNode);
            }
        }


        /// <summary>
        /// Returns nothing, so a caller that needs to confirm the result must call
        /// IsValidityNotValid afterwards.
        /// </summary>
        public virtual void SetValidityNotValid()
        {
            unsafe
            {
                Module1.cfi((dallevik.Tase2StateQ*)m_pNode, AutoWrite);
            }
        }


        /// <summary>
        /// Four named current-source states follow, each with its own test and parameterless
        /// setter.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsCurrentSourceTelemetered()
        {
            unsafe
            {
                return Module1.cfh((dallevik.Tase2StateQ*)m_pNode);
            }
        }


        public virtual void SetCurrentSourceTelemetered()
        {
            unsafe
            {
                Module1.cfg((dallevik.Tase2StateQ*)m_pNode, AutoWrite);
            }
        }


        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsCurrentSourceCalculated()
        {
            unsafe
            {
                return Module1.cff((dallevik.Tase2StateQ*)m_pNode);
            }
        }


        public virtual void SetCurrentSourceCalculated()
        {
            unsafe
            {
                Module1.cfe((dallevik.Tase2StateQ*)m_pNode, AutoWrite);
            }
        }


        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsCurrentSourceEntered()
        {
            unsafe
            {
                return Module1.cfd((dallevik.Tase2StateQ*)m_pNode);
            }
        }


        public virtual void SetCurrentSourceEntered()
        {
            unsafe
            {
                Module1.cfc((dallevik.Tase2StateQ*)m_pNode, AutoWrite);
            }
        }


        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsCurrentSourceEstimated()
        {
            unsafe
            {
                return Module1.cfb((dallevik.Tase2StateQ*)m_pNode);
            }
        }


        public virtual void SetCurrentSourceEstimated()
        {
            unsafe
            {
                Module1.cfa((dallevik.Tase2StateQ*)m_pNode, AutoWrite);
            }
        }


        /// <summary>
        /// ClearFlags is the only method here that is not virtual, so derived types cannot override
        /// it; it passes only the node and returns the native bool result.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool ClearFlags()
        {
            unsafe
            {
                return Module1.cez((dallevik.Tase2StateQ*)m_pNode);
            }
        }

        /// <summary>
        /// Tase2StateQ Constructor for internal use only.
        /// </summary>
        internal Tase2StateQ() {}
    }


    /// <summary>
    /// Data Attribute
    /// </summary>
    public class Tase2StateExtended : Tase2DataAttribute
    {

        /// <summary>
        /// Tase2StateExtended Constructor for internal use only.
        /// </summary>
        internal Tase2StateExtended() {}
    }


    /// <summary>
    /// Data Attribute
    /// </summary>
    public class Tase2StateQTimeTag : Tase2DataAttribute
    {

        /// <summary>
        /// Tase2StateQTimeTag Constructor for internal use only.
        /// </summary>
        internal Tase2StateQTimeTag() {}
    }
}
