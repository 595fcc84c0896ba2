/*
 * Declares an empty base type for data set options and five kinds that derive from it, each a thin
 * view over the native node in m_pNode. The transfer set name exposes two strings and an integer.
 * The timestamp exposes a raw int and a DallevikDateTime view built on it. The event code exposes
 * one integer, the condition type exposes five bools, and the last kind adds nothing. Every
 * accessor calls straight into Module1 with the node cast to its native type, so no value is kept
 * on the managed side and each read sees the current native value.
 */
namespace DALLEVIK.i61850
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Data Attribute
    /// </summary>
    public class Tase2DataSetOption : Tase2DataAttribute
    {

        /// <summary>
        /// Tase2DataSetOption Constructor for internal use only.
        /// </summary>
        internal Tase2DataSetOption() {}
    }


    /// <summary>
    /// Data Attribute
    /// </summary>
    public class Tase2TransferSetName : Tase2DataSetOption
    {

        /// <summary>
        /// Read as ANSI text from the native char pointer; a null native pointer yields a null
        /// string.
        /// </summary>
        public virtual string TSName
        {
            get
            {
                unsafe
                {
                    return Marshal.PtrToStringAnsi(new System.IntPtr(Module1.cii((dallevik.Tase2TransferSetName*)m_pNode)));
                }
            }
            set
            {
                unsafe
                {
                    // The string is copied into unmanaged ANSI memory that lives only for the
                    // native call below and is freed right after it; a null string gives a zero
                    // pointer.
                    System.IntPtr dallevik_value = Marshal.StringToHGlobalAnsi(value);
                    sbyte* tmwvalue = (sbyte*)dallevik_value.ToPointer();
                    // Passes false as the last argument, where most setters in these types pass
                    // AutoWrite.
                    Module1.cih((dallevik.Tase2TransferSetName*)m_pNode, tmwvalue, false);
                    Marshal.FreeHGlobal(new System.IntPtr(tmwvalue));
                }
            }
        }


        public virtual int Scope
        {
            get
            {
                unsafe
                {
                    return Module1.cig((dallevik.Tase2TransferSetName*)m_pNode);
                }
            }
            set
            {
                unsafe
                {
                    // Also passes false instead of AutoWrite, like the other setters of this type.
                    Module1.cif((dallevik.Tase2TransferSetName*)m_pNode, value, false);
                }
            }
        }


        public virtual string Domain
        {
            get
            {
                unsafe
                {
                    // Same conversion as TSName: ANSI text from the native pointer, or null for a
                    // null pointer.
                    return Marshal.PtrToStringAnsi(new System.IntPtr(Module1.cie((dallevik.Tase2TransferSetName*)m_pNode)));
                }
            }
            set
            {
                unsafe
                {
                    // Same temporary copy-and-free pattern as the TSName setter, again with false
                    // as the last argument.
                    System.IntPtr dallevik_value = Marshal.StringToHGlobalAnsi(value);
                    sbyte* tmwvalue = (sbyte*)dallevik_value.ToPointer();
                    Module1.cid((dallevik.Tase2TransferSetName*)m_pNode, tmwvalue, false);
                    Marshal.FreeHGlobal(new System.IntPtr(tmwvalue));
                }
            }
        }

        /// <summary>
        /// Tase2TransferSetName Constructor for internal use only.
        /// </summary>
        internal Tase2TransferSetName() {}
    }


    /// <summary>
    /// Data Attribute
    /// </summary>
    public class Tase2TransferSetTimeStamp : Tase2DataSetOption
    {

        /// <summary>
        /// Raw integer form of the timestamp; DTTimeStamp reads and writes through this property.
        /// </summary>
        public virtual int TimeStamp
        {
            get
            {
                unsafe
                {
                    return Module1.cic((dallevik.Tase2TransferSetTimeStamp*)m_pNode);
                }
            }
            set
            {
                unsafe
                {
                    // Passes false rather than AutoWrite, and the DTTimeStamp setter inherits that
                    // because it writes through this property.
                    Module1.cib((dallevik.Tase2TransferSetTimeStamp*)m_pNode, value, false);
                }
            }
        }


        /// <summary>
        /// Each read builds a new DallevikDateTime from the raw int, so changing the returned
        /// object does not write back; assign the property instead.
        /// </summary>
        public virtual DallevikDateTime DTTimeStamp
        {
            get
            {
                DallevikDateTime dt = new DallevikDateTime();

                // Reads TimeStamp first, so each access makes one native call and reflects the
                // value at that moment.
                dt.AssignFromLongUTCTime(TimeStamp);
                return dt;
            }
            set
            {
                // Writes through TimeStamp, so the native setter and its false flag are used here
                // too.
                TimeStamp = value.DateTimeAsLongUTCTime();
            }
        }

        /// <summary>
        /// Tase2TransferSetTimeStamp Constructor for internal use only.
        /// </summary>
        internal Tase2TransferSetTimeStamp() {}
    }


    /// <summary>
    /// Data Attribute
    /// </summary>
    public class Tase2EventCodeDetected : Tase2DataSetOption
    {

        public virtual int EventCode
        {
            get
            {
                unsafe
                {
                    return Module1.cia((dallevik.Tase2EventCodeDetected*)m_pNode);
                }
            }
            set
            {
                unsafe
                {
                    // This setter takes only the node and the value, with no write flag, unlike
                    // the setters of the name and timestamp types.
                    Module1.chz((dallevik.Tase2EventCodeDetected*)m_pNode, value);
                }
            }
        }

        /// <summary>
        /// Tase2EventCodeDetected Constructor for internal use only.
        /// </summary>
        internal Tase2EventCodeDetected() {}
    }


    /// <summary>
    /// Data Attribute
    /// </summary>
    public class Tase2DSConditionDetected : Tase2DataSetOption
    {

        /// <summary>
        /// Each of the five condition bools has its own native getter and setter pair, and none of
        /// their setters takes a write flag.
        /// </summary>
        public virtual bool ExternalEvent
        {
            // U1 marshals the bool as a single byte, rather than the default four-byte Win32 BOOL,
            // when it crosses into unmanaged code.
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                unsafe
                {
                    return Module1.chy((dallevik.Tase2DSConditionDetected*)m_pNode);
                }
            }
            // The same one-byte form applies to the value passed to the setter.
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                unsafe
                {
                    Module1.chx((dallevik.Tase2DSConditionDetected*)m_pNode, value);
                }
            }
        }


        public virtual bool OperatorRequest
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                unsafe
                {
                    return Module1.chw((dallevik.Tase2DSConditionDetected*)m_pNode);
                }
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                unsafe
                {
                    Module1.chv((dallevik.Tase2DSConditionDetected*)m_pNode, value);
                }
            }
        }


        public virtual bool ObjectChange
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                unsafe
                {
                    return Module1.chu((dallevik.Tase2DSConditionDetected*)m_pNode);
                }
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                unsafe
                {
                    Module1.cht((dallevik.Tase2DSConditionDetected*)m_pNode, value);
                }
            }
        }


        public virtual bool IntegrityTimeOut
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                unsafe
                {
                    return Module1.chs((dallevik.Tase2DSConditionDetected*)m_pNode);
                }
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                unsafe
                {
                    Module1.chr((dallevik.Tase2DSConditionDetected*)m_pNode, value);
                }
            }
        }


        public virtual bool IntervalTimeOut
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                unsafe
                {
                    return Module1.chq((dallevik.Tase2DSConditionDetected*)m_pNode);
                }
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                unsafe
                {
                    Module1.chp((dallevik.Tase2DSConditionDetected*)m_pNode, value);
                }
            }
        }

        /// <summary>
        /// Tase2DSConditionDetected Constructor for internal use only.
        /// </summary>
        internal Tase2DSConditionDetected() {}
    }


    /// <summary>
    /// Data Attribute
    /// </summary>
    public class Tase2TSConditionDetected : Tase2DataSetOption
    {

        /// <summary>
        /// Tase2TSConditionDetected Constructor for internal use only.
        /// </summary>
        internal Tase2TSConditionDetected() {}
    }
}
