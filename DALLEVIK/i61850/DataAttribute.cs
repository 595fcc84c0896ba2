using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace DALLEVIK.i61850
{
    public  unsafe partial class DataAttribute : Node
    {
        [TypeConverter(typeof(EnumConverter))]
        public enum VALUETYPE
        {
            BOOLEAN,
            INT8,
            INT16,
            INT24,
            INT32,
            INT64,
            INT128,
            INT8U,
            INT16U,
            INT24U,
            INT32U,
            FLOAT32,
            FLOAT64,
            Enum,
            Dbpos,
            Tcmd,
            Quality,
            Timestamp,
            VisString32,
            VisString64,
            VisString65,
            VisString129,
            VisString255,
            Octet64,
            Unicode255,
            Array,
            Struct,
            EntryTime,
            Check,
            TrgOps,
            OptFlds,
            SvOptFlds,
            BitString
        };
        dallevik.aw* strValue;
        dallevik.aw* bitStr;
        dallevik.aw* temp;
        bool m_autoWrite;
        /// <summary>
        /// Every typed setter below passes this flag to the engine with the new value. It starts as
        /// true in the constructor.
        /// </summary>
        public virtual bool AutoWrite
        {
            get { return m_autoWrite; }
            set { m_autoWrite = value; }
        }
        public virtual VALUETYPE ValueType
        {
            set
            {
                // The enum member's name, not its number, is what the engine receives, so renaming
                // a VALUETYPE member changes the type string sent. The ANSI copy is freed only
                // after the native call returns.
                IntPtr pStr = Marshal.StringToHGlobalAnsi(value.ToString());
                Value_setType(_Node->getValue(), (sbyte*)pStr.ToPointer());
                Marshal.FreeHGlobal(pStr);
            }
        }
        public virtual String ValueTypeAsString
        {
            get
            {
                return Value_getType(_Node->getValue()).ToString();
            }
        }
        public virtual int ValueSize
        {
            get { return (int)Value_getSize(_Node->getValue()); }
            set { Value_setSize(_Node->getValue(), value); }
        }
        public virtual String FC
        {
            // A null native pointer comes back as an empty string, never null. A null value given
            // to the setter is ignored and the old FC stays.
            get {String pTemp =Marshal.PtrToStringAnsi(new IntPtr((void*)(DataAttribute_getFC((dallevik.DataAttribute*)m_pNode))));if(pTemp==null) return ""; return pTemp;}
            set { if (value != null) { IntPtr tStr = Marshal.StringToHGlobalAnsi(value); DataAttribute_setFC((dallevik.DataAttribute*)m_pNode, (sbyte*)tStr.ToPointer()); Marshal.FreeHGlobal(tStr); } }
        }
        public virtual string sAddr
        {
            // Same rules as FC: a null pointer reads as "" and assigning null does nothing.
            get { String pTemp = Marshal.PtrToStringAnsi(new IntPtr((void*)(DataAttribute_getTestString((dallevik.DataAttribute*)m_pNode)))); if (pTemp == null) return ""; return pTemp; }
            set { if (value != null) { IntPtr tStr = Marshal.StringToHGlobalAnsi(value); DataAttribute_setTestString((dallevik.DataAttribute*)m_pNode, (sbyte*)tStr.ToPointer()); Marshal.FreeHGlobal(tStr); } }
        }
        public virtual Boolean SupportsDataChange
        {
            get { return DataAttribute_supportsDataChange((dallevik.DataAttribute*)m_pNode); }
            set { DataAttribute_setSupportsDataChange((dallevik.DataAttribute*)m_pNode, value); }
        }
        
        public virtual Boolean SupportsQualityChange
        {
            get { return DataAttribute_supportsQualityChange((dallevik.DataAttribute*)m_pNode); }
            set { DataAttribute_setSupportsQualityChange((dallevik.DataAttribute*)m_pNode, value); }
        }
        public virtual Boolean SupportsDataUpdateChange
        {
            get { return DataAttribute_supportsDataUpdateChange((dallevik.DataAttribute*)m_pNode); }
            set { DataAttribute_setSupportsDataUpdateChange((dallevik.DataAttribute*)m_pNode, value); }
        }
        /**
         * Determine if the DataAttribute is valid, if it has a value or not
         */
        public virtual Boolean HasValue
        {
            get { return Value_getValid(_Node->getValue()); }
        }
        /**
         * Determine if the Value of the DataAttribute is an Array
         */
        public virtual Boolean IsValueArray
        {
            get { return Value_isArray(_Node->getValue()); }
        }
        /**
         * Determine if the Value of the DataAttribute represents an Enum type object
         */
        public virtual Boolean IsValueEnum
        {
            get { return Value_isValueOfEnumType(_Node->getValue()); }
        }
        /**
         * Get the Value as an Enum type object
         */
        public virtual EnumType EnumTypeObject
        {
            get {
                // The managed wrapper comes from ObjManager for the native node, so no new object
                // is created here. A null native pointer gives null.
                dallevik.EnumType *pENode = Value_getEnumType(_Node->getValue());
                if(pENode != null)return (EnumType)ObjManager.GetObject((dallevik.Node*)Value_getEnumType(_Node->getValue()));
                return null;
            }
        }
        /**
         * Determine if the Value of the DataAttribute is a DateTime Object
         */
        public virtual Boolean IsValueDateTime
        {
            get { return Value_isValueOfDateTimeType(_Node->getValue()); }
        }
        /**
         * Determine if the Value of the DataAttribute is a Boolean Object 
         */
        public virtual Boolean IsValueBoolean
        {
            get { return Value_isValueOfBoolType(_Node->getValue()); }

        }
        /**
         * Determine if the Value of the DataAttribute is a Quality Object 
         */
        public virtual Boolean IsValueQuality
        {
            get { return Value_isValueOfQualityType(_Node->getValue()); }

        }
        /**
         * Determine if the Value of the DataAttribute is of Integer type 
         */
        public virtual Boolean IsValueInteger
        {
            get { return Value_isValueOfIntType(_Node->getValue()); }

        }
        /**
        * Determine if the Value of the DataAttribute is of Unsigned Integer type 
        */
        public virtual Boolean IsValueUnsignedInteger
        {
            get { return Value_isValueOfUnsignedType(_Node->getValue()); }

        }
        /**
        * Determine if the Value of the DataAttribute is of String type 
        */
        public virtual Boolean IsValueString
        {
            get { return Value_isValueOfStringType(_Node->getValue()); }
        }
        /**
        * Determine if the Value of the DataAttribute is of Double type 
        */
        public virtual Boolean IsValueDouble
        {
            get { return Value_isValueOfDoubleType(_Node->getValue()); }
        }
        /**
        * Determine if the Value of the DataAttribute is an Octet value
        */
        public virtual Boolean IsValueOctet
        {
            get { return Value_isValueOfOctetStringType(_Node->getValue()); }

        }       
        /**
        * Determine if the Value of the DataAttribute is a BitString value
        */
        public virtual Boolean IsValueBitString
        {
            get { return Value_isValueOfBitStringType(_Node->getValue()); }
        }
        /**
        * Set or get the Value of the DataAttribute as a BitString*
        * @return Returns NULL if the DataAttribute doesn't hold a BitString value;
        * else returns the BitString* value of the DataAttribute
        */
        public virtual BitString ValueAsBitString
        {
            get
            {
                // Returns null both when the value is not a bit string and when the engine has no
                // bit string to give.
                if (!IsValueBitString) return null;
                dallevik.BitString * pBStr = Value_getBitString(_Node->getValue());
                if(pBStr == null)return null;
                return new BitString(pBStr);
            }
            set
            {
                // Assignment is silently skipped when the value is not a bit string, so no
                // exception signals the mismatch.
                if (IsValueBitString)
                {
                    Value_setBitString(_Node->getValue(), value.m_bitString ,AutoWrite);
                }
            }
        }
        /**
        * Set or get the Value of the DataAttribute as a Quality*
        * @return Returns NULL if the DataAttribute doesn't hold a Quality value;
        * else returns the Quality* value of the DataAttribute
        */
        public virtual Quality ValueAsQuality
        {
            get {
                
                if (!IsValueQuality) return null;
                // A fresh Quality is filled in by the engine, so changes to the returned object do
                // not reach the attribute until it is assigned back.
                Quality tQuality = new Quality();
                Value_getQuality(_Node->getValue(),tQuality.m_quality);
                return tQuality;
            }
            set { 
                // Unlike the bit string and timestamp setters, this passes the value on with no
                // type check.
                Value_setQuality(_Node->getValue(),value.m_quality,AutoWrite); 
            }
        }
        /**
        * Set or get the Value of the DataAttribute as a DateTime*
        * @return Returns NULL if the DataAttribute doesn't hold a DateTime value;
        * else returns the DateTime* value of the DataAttribute
        */
        public virtual DallevikDateTime ValueAsDateTime
        {
            get {
                
                if (!IsValueDateTime) return null;
                DallevikDateTime tTime = new DallevikDateTime();
                // Only ENTRY_TIME and TIMESTAMP are read. Any other date-time type returns an
                // unfilled DallevikDateTime rather than null.
                if(Value_getType(_Node->getValue()) == dallevik.Value.Type.ENTRY_TIME ||
                Value_getType(_Node->getValue()) == dallevik.Value.Type.TIMESTAMP)
                    Value_getTimestamp(_Node->getValue(), tTime.m_dallevikDateTime); 

                    return tTime; }
            
            set { 
                          
                // Assignment is skipped when the value is not of a date-time type.
                if (IsValueDateTime)
                Value_setTimestamp(_Node->getValue(),value.m_dallevikDateTime, AutoWrite); }
        }
        /**
        * Set the Value of the DataAttribute as an Octet string object
        * this function is useful when we know that we are dealing with an Octet value but
        * do not wish to ensure the caller of the API to have Internationalization String format,
        * passing a length value like this is a 'trick' we are using to resolve this difference. 
        * @param String tVal - the value to be set as an octet string.
        */
        public virtual String ValueAsOctet
        {
            set {
                // The length passed is the managed character count of the string, not the size of
                // the ANSI buffer. For example, "AB" sends 2.
                String tTemp = Convert.ToString(value);
                IntPtr pStr = Marshal.StringToHGlobalAnsi(tTemp);
                Value_setOctetString(_Node->getValue(), (byte*)pStr.ToPointer(), tTemp.Length, AutoWrite);
                Marshal.FreeHGlobal(pStr);
            }
        }
        /**
        * Get or set the DataAttribute value; the underlying type is determined using 
        * the IsValue... properties when setting or getting the value. A runtime exception
        * will be thrown if the underlying value is not of an acceptable format. 
        * @return NULL if there is no 'Value', else translated object
        */
        [Browsable(false)]
        public virtual Object ValueAsObject
        {
            get
            {
                // An attribute without a valid value reads as null before any type check runs.
                if (!Value_getValid(_Node->getValue()))
                    return null;
                // The checks run in a fixed order and the first match wins. Reordering them
                // changes the result for a value that answers true to more than one IsValue
                // property.
                if (IsValueBoolean)
                    return ValueAsBoolean;
                if (IsValueInteger)
                    return ValueAsInteger;
                if (IsValueUnsignedInteger)
                    return ValueAsUnsignedInteger;
                if (IsValueDouble)
                    return ValueAsDouble;
                if (IsValueDateTime)
                    return ValueAsDateTime;
                if (IsValueString)
                    return ValueAsString;
                // ValueAsOctet has no getter shown here.
                if (IsValueOctet)
                    return ValueAsOctet;
                if (IsValueBitString)
                    return ValueAsBitString;
                if (IsValueQuality)
                    return ValueAsQuality;
                return null;
            }
            set
            {
                // A Boolean becomes 1 for true and 0 for false before integer conversion, so true
                // is stored as 1.
                Boolean value2 = true;

                if (IsValueBoolean)
                {
                    ValueAsBoolean = Convert.ToBoolean(value);
                }
                else if (IsValueInteger)
                {
                    if (value.GetType() == typeof(Boolean))
                    {
                        value = ((((bool)value) == value2) ? 1 : 0);
                    }

                    ValueAsInteger = Convert.ToInt32(value);

                }
                else if (IsValueUnsignedInteger)
                {
                    if (value.GetType() == typeof(Boolean))
                    {
                        value = ((((bool)value) == value2) ? 1 : 0);
                    }
                    ValueAsUnsignedInteger = Convert.ToUInt32(value);

                }
                else if (IsValueDouble)
                    ValueAsDouble = Convert.ToDouble(value);
                else if (IsValueDateTime)
                {
                    // A System.DateTime is rejected outright; only a DallevikDateTime is accepted.
                    // Any other type falls through and nothing is written.
                    if (value.GetType() == typeof(DateTime))
                    {   
                        String tException = "Unable to set a value on type";
                        tException += this.ValueTypeAsString;
                        throw new InvalidOperationException(tException);

                    }
                    else if (value.GetType() == typeof(DallevikDateTime))
                        ValueAsDateTime = (DallevikDateTime) value;
                        
                }
                else if (IsValueQuality)
                {
                    // A value of any type other than Quality is ignored without an exception. The
                    // same holds for BitString below.
                    if (value.GetType() == typeof(Quality))
                        ValueAsQuality = (Quality)value;

                }
                else if (IsValueBitString)
                {
                    if (value.GetType() == typeof(BitString))
                        ValueAsBitString = (BitString)value;
                }
                else if (IsValueString)
                {
                    ValueAsString = Convert.ToString(value);
                }
                else if (IsValueOctet)
                {
                    ValueAsOctet = Convert.ToString(value);
                }
                else
                {
                    // Reached only when no IsValue property matches. The type name is appended
                    // directly to the message with no separator.
                    String tException = "Unable to set a value on type";
                    tException += this.ValueTypeAsString;
                    throw new InvalidOperationException(tException);
                }
            


            }

        }
        internal DataAttribute()
        {
            m_autoWrite = true;
            // If any buffer allocation throws, the base node is disposed in the finally block, so
            // a half-built object does not keep its native resources.
            bool constructed = false;
            try
            {
                strValue = NewStringBuffer();
                bitStr = NewStringBuffer();
                temp = NewStringBuffer();
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    base.Dispose(true);
                }
            }
        }
        /// <summary>
        /// Allocates an 8-byte native block. The first int is zeroed and the second is set to a
        /// fixed value that FreeStringBuffer sets again before release. Returns null if the
        /// allocation gives null.
        /// </summary>
        static dallevik.aw* NewStringBuffer()
        {
            dallevik.aw* buffer = (dallevik.aw*)pub.New(8u);
            bool initialized = false;
            try
            {
                if (buffer != null)
                {
                    *(int*)buffer = 0;
                    *(int*)((byte*)buffer + 4) = 134217727;
                }
                initialized = true;
            }
            finally
            {
                // The block is deleted only if setting it up threw. On success the caller owns it.
                if (!initialized)
                {
                    pub.Delete((void*)buffer);
                }
            }
            return buffer;
        }
        static void FreeStringBuffer(dallevik.aw* buffer)
        {
            // A null buffer is a no-op.
            if (buffer == null) return;
            uint data = *(uint*)buffer;
            // The first word is released only when it is nonzero, so an untouched buffer frees
            // nothing but the block itself.
            if (data != 0)
            {
                pub.Free(data);
                *(int*)buffer = 0;
            }
            *(int*)((byte*)buffer + 4) = 134217727;
            pub.Delete((void*)buffer);
        }
        /// <summary>
        /// Each field is set to null after it is freed, so a second call, for example from both
        /// Dispose paths, frees nothing twice.
        /// </summary>
        void FreeNativeBuffers()
        {
            if (strValue != null)
            {
                FreeStringBuffer(strValue);
                strValue = null;
            }
            if (temp != null)
            {
                FreeStringBuffer(temp);
                temp = null;
            }
            if (bitStr != null)
            {
                FreeStringBuffer(bitStr);
                bitStr = null;
            }
        }
        void DisposeNativeBuffers()
        {
            FreeNativeBuffers();
        }
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if(disposing)
            {
                try
                {
                    DisposeNativeBuffers();
                }
                finally
                {
                    // The disposing flag is passed on unchanged so the base class can tell an
                    // explicit dispose from finalization.
                    base.Dispose(true);
                }
                
            }
            else
            {
                try
                {
                    FreeNativeBuffers();
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }
    }
}
