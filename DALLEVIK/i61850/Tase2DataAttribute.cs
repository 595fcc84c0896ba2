/*
 * Exposes a typed value stored inside the native node at byte offset 0x78 from m_pNode; each value
 * accessor here passes that address to a Module1 function. Type-test properties report which kind
 * of value is held. The typed accessors check these first, and on a mismatch they return null or
 * drop the write. ValueAsObject ties the pieces together: on read it picks the first matching
 * typed accessor, and on write it converts the assigned object to the held kind. The bit-string
 * and date-time setters also pass AutoWrite to native code.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace DALLEVIK.i61850
{

	public partial class Tase2DataAttribute : Node
	{
		private bool m_autoWrite = false;
		public virtual bool AutoWrite
		{
			get
			{
				return this.m_autoWrite;
			}
			set
			{
				this.m_autoWrite = value;
			}
		}

		public virtual bool HasValue
		{
			get
			{
				unsafe
				{
					// ValueAsObject makes this same presence check before testing any type,
					// returning null when no value is held.
					return (bool)Module1.cyh((dallevik.Value*)((nint)this.m_pNode + 0x78));
				}
			}
		}

		public virtual string ValueTypeAsString
		{
			get
			{
				unsafe
				{
                    // Uses the same length scan as the other string getters, but a null or empty
                    // native result yields "EMPTY" instead of an empty string. That text is also
                    // appended to the date-time error message in ValueAsObject.
                    sbyte* p = Module1.cyy((dallevik.Value*)((nint)this.m_pNode + 0x78));
                    if (p != null)
                    {
                        sbyte* p2 = p;
                        if (*p != 0)
                        {
                            do
                            {
                                p2 = (sbyte*)((nint)p2 + 1);
                            }
                            while (*p2 != 0);
                        }
                        if ((nuint)((nint)p2 - (nint)p) > unchecked((nuint)(nint)0))
                        {
                            return Marshal.PtrToStringAnsi((IntPtr)p);
                        }
                    }
                    return "EMPTY";
				}
			}
		}

		public virtual bool IsValueDateTime
		{
			get
			{
				unsafe
				{
					return (bool)Module1.cyf((dallevik.Value*)((nint)this.m_pNode + 0x78));
				}
			}
		}

		public virtual bool IsValueBoolean
		{
			get
			{
				unsafe
				{
					return (bool)Module1.cye((dallevik.Value*)((nint)this.m_pNode + 0x78));
				}
			}
		}

		public virtual bool IsValueQuality
		{
			get
			{
				unsafe
				{
					return (bool)Module1.cyd((dallevik.Value*)((nint)this.m_pNode + 0x78));
				}
			}
		}

		public virtual bool IsValueInteger
		{
			get
			{
				unsafe
				{
					return (bool)Module1.cyc((dallevik.Value*)((nint)this.m_pNode + 0x78));
				}
			}
		}

		public virtual bool IsValueUnsignedInteger
		{
			get
			{
				unsafe
				{
					return (bool)Module1.cyb((dallevik.Value*)((nint)this.m_pNode + 0x78));
				}
			}
		}

		public virtual bool IsValueString
		{
			get
			{
				unsafe
				{
					return (bool)Module1.cya((dallevik.Value*)((nint)this.m_pNode + 0x78));
				}
			}
		}

		public virtual bool IsValueDouble
		{
			get
			{
				unsafe
				{
					return (bool)Module1.cxz((dallevik.Value*)((nint)this.m_pNode + 0x78));
				}
			}
		}

		public virtual bool IsValueBitString
		{
			get
			{
				unsafe
				{
					return (bool)Module1.cxx((dallevik.Value*)((nint)this.m_pNode + 0x78));
				}
			}
		}

		public virtual BitString ValueAsBitString
		{
			get
			{
				unsafe
				{
					// Returns null both when the value holds some other kind and when the native
					// call returns no bit string.
					if (!this.IsValueBitString)
					{
						return null;
					}
					
					// This uses offset 0x78, like the other value accessors.
					dallevik.BitString *p = Module1.cxw((dallevik.Value*)((nint)this.m_pNode + 0x78));
					if(p == null)
                    {
						return null;
                    }

					return new BitString(p);
				}
			}
			set
			{
				unsafe
				{
					// When the held value is not a bit string, the assignment is dropped without
					// error. value must be non-null here, because its m_bitString is read.
					if (this.IsValueBitString)
					{
						Module1.cxv((dallevik.Value*)((nint)this.m_pNode + 0x78), value.m_bitString, this.AutoWrite);
					}
				}
			}
		}

		public virtual DallevikDateTime ValueAsDateTime
		{
			get
			{
				unsafe
				{
					if (!this.IsValueDateTime)
					{
						return null;
					}
					
					// Both type codes are accepted as date-time representations that
					// DallevikDateTime can wrap.
					if ((Module1.cxs((dallevik.Value*)((nint)this.m_pNode + 0x78)) !=
						(dallevik.Value.Type)(140)) &&
						(Module1.cxs((dallevik.Value*)((nint)this.m_pNode + 0x78)) !=
						(dallevik.Value.Type)( 145 )))
                    {
						// Even when IsValueDateTime is true, any type code other than the two
						// listed gives null.
						return null;
                    }
					var p = Module1.cma((dallevik.Value*)((nint)this.m_pNode + 0x78));

                    return new DallevikDateTime(p);
				}
			}
			set
			{
				unsafe
				{
					if (this.IsValueDateTime)
					{
						// As with the bit-string setter, a write to a non-date-time value is
						// ignored silently.
						Module1.cxr((dallevik.Value*)((nint)this.m_pNode + 0x78), value.m_dallevikDateTime, this.AutoWrite);
					}
				}
			}
		}

		[Browsable( false )]
		public virtual object ValueAsObject
		{
			get
			{
				unsafe
                {
                    // The tests run in a fixed order, and the first match wins. A bit-string value
                    // matches none of them, so it falls through to null.
                    if(!Module1.cyh((dallevik.Value*)((nint)m_pNode + 0x78)))
                    {
                        return null;
                    }
                    if(IsValueBoolean)
                    {
                        return ValueAsBoolean;
                    }
                    if (IsValueInteger)
                    {
                        return ValueAsInteger;
                    }
                    if (IsValueUnsignedInteger)
                    {
                        return ValueAsUnsignedInteger;
                    }
                    if (IsValueDouble)
                    {
                        return ValueAsDouble;
                    }
                    if(IsValueDateTime)
                    {
                        return ValueAsDateTime;
                    }
                    if (IsValueString)
                    {
                        return ValueAsString;
                    }

                    return null;
                }
			}

			set
            {
                // Compared against the boxed bool so that true becomes 1 and false becomes 0
                // before the integer conversion.
                Boolean t = true;

                if (IsValueBoolean)
                {
                    ValueAsBoolean = System.Convert.ToBoolean(value);
                }
                else if(IsValueInteger)
                {
                    // GetType() compares exact types, so only a boxed bool takes this path. Other
                    // inputs, such as "12" or 12.0, go straight to Convert.ToInt32.
                    if(value.GetType() == typeof(bool))
                    {
                        value = (bool)value == t ? 1 : 0;
                    }
                    ValueAsInteger = System.Convert.ToInt32(value);
                }
                else if(IsValueUnsignedInteger)
                {
                    if (value.GetType() == typeof(bool))
                    {
                        value = (bool)value == t ? 1 : 0;
                    }
                    ValueAsUnsignedInteger = System.Convert.ToUInt32(value);
                }
                else if(IsValueDouble)
                {
                    ValueAsDouble = System.Convert.ToDouble(value);
                }
                else if(IsValueDateTime)
                {
					// A plain DateTime is refused; only a DallevikDateTime is accepted.
					if (value.GetType() == typeof(DateTime))
					{
						// The message is the fixed text followed by ValueTypeAsString, which may
						// be "EMPTY".
						string v = "Unable to set a value on type";
						v = v + ValueTypeAsString;
						throw new InvalidOperationException(v);
					}
					// Exact type comparison: an object of any type other than DateTime or
					// DallevikDateTime is ignored here without error.
					if (value.GetType() == typeof(DallevikDateTime))
					{
						ValueAsDateTime = (DallevikDateTime)value;
					}
                }
                else if(IsValueString)
                {
                    ValueAsString = System.Convert.ToString(value);
                }
                else
                {
                    // Reached when no type flag matches, which includes bit-string values and
                    // attributes that hold no value.
                    throw new InvalidOperationException("Unable to set a value on type");
                }
            }
		}

		#region Constructors
		internal Tase2DataAttribute() : base()
		{
			this.m_autoWrite = false;
		}
		#endregion
    }
}
