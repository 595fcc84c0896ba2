/*
 * Wraps a native quality-flags node: six raw bool properties read and write single flags, and
 * paired Is/Set methods test or apply named validity and current-source states. Each member
 * forwards directly to one native call on m_pNode, and every property setter and Set method also
 * passes the inherited AutoWrite flag. Nothing is held on the managed side. The Is methods only
 * read, and the Set methods take no argument and apply one state per call. ClearFlags makes its
 * own native call and returns that call's bool result.
 */
namespace DALLEVIK.i61850
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Data Attribute
    /// </summary>
    public class Tase2Flags : Tase2DataAttribute
    {

        /// <summary>
        /// ValidityHi and ValidityLo are separate raw flags; the four named validity states below
        /// are tested and set through their own native calls, so the raw pair and the named states
        /// are two views of the same node.
        /// </summary>
        public virtual bool ValidityHi
        {
            // U1 marshals the bool as a single byte when it crosses into unmanaged code; every
            // bool getter and setter here carries the same attribute.
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                unsafe
                {
                    return Module1.cjv((dallevik.Tase2Flags*)m_pNode);
                }
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                unsafe
                {
                    Module1.cju((dallevik.Tase2Flags*)m_pNode, value, AutoWrite);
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
                    return Module1.cjt((dallevik.Tase2Flags*)m_pNode);
                }
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                unsafe
                {
                    Module1.cjs((dallevik.Tase2Flags*)m_pNode, value, AutoWrite);
                }
            }
        }


        /// <summary>
        /// The current-source pair works like the validity pair, with its own four named states
        /// further down.
        /// </summary>
        public virtual bool CurrentSourceHi
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                unsafe
                {
                    return Module1.cjr((dallevik.Tase2Flags*)m_pNode);
                }
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                unsafe
                {
                    Module1.cjq((dallevik.Tase2Flags*)m_pNode, value, AutoWrite);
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
                    return Module1.cjp((dallevik.Tase2Flags*)m_pNode);
                }
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                unsafe
                {
                    Module1.cjo((dallevik.Tase2Flags*)m_pNode, value, AutoWrite);
                }
            }
        }


        /// <summary>
        /// NormalValue sits beside the quality flags on the same node and has no named-state
        /// helpers.
        /// </summary>
        public virtual bool NormalValue
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                unsafe
                {
                    return Module1.cjn((dallevik.Tase2Flags*)m_pNode);
                }
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                unsafe
                {
                    Module1.cjm((dallevik.Tase2Flags*)m_pNode, value, AutoWrite);
                }
            }
        }


        /// <summary>
        /// Raw flag only; no Is/Set helpers exist for it or for NormalValue.
        /// </summary>
        public virtual bool TimeStampValid
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                unsafe
                {
                    return Module1.cjl((dallevik.Tase2Flags*)m_pNode);
                }
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                unsafe
                {
                    Module1.cjk((dallevik.Tase2Flags*)m_pNode, value, AutoWrite);
                }
            }
        }


        /// <summary>
        /// Returns the native result directly; nothing is computed in managed code.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsValidityValid()
        {
            unsafe
            {
                return Module1.cjj((dallevik.Tase2Flags*)m_pNode);
            }
        }


        /// <summary>
        /// Takes no value: the native call applies this validity state, and AutoWrite is passed
        /// through as with the property setters.
        /// </summary>
        public virtual void SetValidityValid()
        {
            unsafe
            {
                Module1.cji((dallevik.Tase2Flags*)m_pNode, AutoWrite);
            }
        }


        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsValidityHeld()
        {
            unsafe
            {
                return Module1.cjh((dallevik.Tase2Flags*)m_pNode);
            }
        }


        public virtual void SetValidityHeld()
        {
            unsafe
            {
                Module1.cjg((dallevik.Tase2Flags*)m_pNode, AutoWrite);
            }
        }


        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsValiditySuspect()
        {
            unsafe
            {
                return Module1.cjf((dallevik.Tase2Flags*)m_pNode);
            }
        }


        public virtual void SetValiditySuspect()
        {
            unsafe
            {
                Module1.cje((dallevik.Tase2Flags*)m_pNode, AutoWrite);
            }
        }


        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsValidityNotValid()
        {
            unsafe
            {
                return Module1.cjd((dallevik.Tase2Flags*)m_pNode);
            }
        }


        public virtual void SetValidityNotValid()
        {
            unsafe
            {
                Module1.cjc((dallevik.Tase2Flags*)m_pNode, AutoWrite);
            }
        }


        /// <summary>
        /// Current-source states follow the same pattern as the validity ones, with a read-only
        /// test and a parameterless setter for each of the four states.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsCurrentSourceTelemetered()
        {
            unsafe
            {
                return Module1.cjb((dallevik.Tase2Flags*)m_pNode);
            }
        }


        public virtual void SetCurrentSourceTelemetered()
        {
            unsafe
            {
                Module1.cja((dallevik.Tase2Flags*)m_pNode, AutoWrite);
            }
        }


        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsCurrentSourceCalculated()
        {
            unsafe
            {
                return Module1.ciz((dallevik.Tase2Flags*)m_pNode);
            }
        }


        public virtual void SetCurrentSourceCalculated()
        {
            unsafe
            {
                Module1.ciy((dallevik.Tase2Flags*)m_pNode, AutoWrite);
            }
        }


        /// <summary>
        /// Entered and Estimated complete the four source states; each Is method only reports the
        /// state and each Set method applies it.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsCurrentSourceEntered()
        {
            unsafe
            {
                return Module1.cix((dallevik.Tase2Flags*)m_pNode);
            }
        }


        public virtual void SetCurrentSourceEntered()
        {
            unsafe
            {
                Module1.ciw((dallevik.Tase2Flags*)m_pNode, AutoWrite);
            }
        }


        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsCurrentSourceEstimated()
        {
            unsafe
            {
                return Module1.civ((dallevik.Tase2Flags*)m_pNode);
            }
        }


        public virtual void SetCurrentSourceEstimated()
        {
            unsafe
            {
                Module1.ciu((dallevik.Tase2Flags*)m_pNode, AutoWrite);
            }
        }


        /// <summary>
        /// ClearFlags is the only method here that is not virtual, so derived types cannot override
        /// it; like the Is methods, it passes only the node and no AutoWrite flag.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool ClearFlags()
        {
            unsafe
            {
                return Module1.cit((dallevik.Tase2Flags*)m_pNode);
            }
        }

        /// <summary>
        /// Tase2Flags Constructor for internal use only.
        /// </summary>
        internal Tase2Flags() {}
    }
}
