/*
 * Wraps a native value pointer and reads its type and contents by passing that pointer to native
 * Module1 routines. SetDALLEVIKValue stores the pointer that every property reads, and until it is
 * called the reads pass null. The constructor allocates two 8-byte native buffers and one Quality
 * and one DallevikDateTime holder, and these are reused on every read. Quality and date results
 * are therefore overwritten by later reads. The object manager maps a native enum node to its
 * managed EnumType. Dispose(true) releases the holders and the buffers, while Dispose(false) frees
 * only the buffers.
 */
using System;
using DALLEVIK.i61850;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace DALLEVIK.i61850
{
	public partial class PointChangeValue : IDisposable
	{
		/// <summary>
		/// Each buffer is two ints: the first set to zero and the second to 0x07FFFFFF, the same
		/// state FreeNativeStrings restores before deleting. If allocation returns null the field
		/// stays null, and every later null check skips it.
		/// </summary>
		internal PointChangeValue()
		//construct a change value
		{
			unsafe
			{
				m_dallevikValue = null;

				//create a string type
				strValue = (dallevik.aw*)Module1.@new(8);
				if (strValue != null)
				{
					((int*)strValue)[0] = 0;
					((int*)strValue)[1] = 0x07FFFFFF;
				}

				//create a bit string type
				bitStr = (dallevik.aw*)Module1.@new(8);
				if (bitStr != null)
				{
					((int*)bitStr)[0] = 0;
					((int*)bitStr)[1] = 0x07FFFFFF;
				}

				m_quality = new Quality();
				m_dallevikDateTime = new DallevikDateTime();
			}//end unsafe
		}//end PointChangeValue

		/// <summary>
		/// For each buffer, frees any block whose address sits in the first word, restores the
		/// header, deletes the buffer and nulls the field, so a second call does nothing.
		/// </summary>
		private unsafe void FreeNativeStrings()
		{
			//delete the string by setting it back to zero
			dallevik.aw* array = strValue;
			if (array != null)
			{
				if (((int*)array)[0] != 0)
				{
					Module1.free((uint)((int*)array)[0]);
					((int*)array)[0] = 0;
				}
				((int*)array)[1] = 0x07FFFFFF;
				Module1.delete(array);
				strValue = null;
			}
			dallevik.aw* array2 = bitStr;
			if (array2 != null)
			{
				if (((int*)array2)[0] != 0)
				{
					Module1.free((uint)((int*)array2)[0]);
					((int*)array2)[0] = 0;
				}
				((int*)array2)[1] = 0x07FFFFFF;
				Module1.delete(array2);
				bitStr = null;
			}
		}

		/// <summary>
		/// Null checks and nulling make repeated calls harmless; the holders are released before
		/// the native buffers.
		/// </summary>
		private void DisposeMembers()
		{
			if (m_quality != null)
			{
				m_quality.Dispose();
				m_quality = null;
			}
			if (m_dallevikDateTime != null)
			{
				m_dallevikDateTime.Dispose();
				m_dallevikDateTime = null;
			}
			FreeNativeStrings();
		}
		public virtual string ValueTypeAsString
		{
			get
			{
				return ValueType.ToString();
			}
		}
		public virtual unsafe int ValueSize
		{
			get
			{
				return (int)Module1.cyw(m_dallevikValue);
			}
		}
		public virtual unsafe bool IsValueArray
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return Module1.cyg(m_dallevikValue);
			}
		}
		public virtual unsafe bool IsValueEnum
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return Module1.cyu(m_dallevikValue);
			}
		}
		public virtual unsafe EnumType EnumTypeObject
		{
			get
			{
				if (Module1.cyt(m_dallevikValue) != null)
				{
					// The native enum node is looked up in the object manager; the cast throws
					// InvalidCastException if the object found there is not an EnumType.
					return (EnumType)m_objManager.GetObject((dallevik.Node*)Module1.cyt(m_dallevikValue));
				}
				else
					return null;
			}
		}

		public virtual string ValueAsEnumString
		{
			get
			{
				EnumType enumType = EnumTypeObject;
				if (enumType == null)
					return "";
				else
				{
					// Integers map straight to an ordinal. A two-character bit string is read as a
					// binary number, so "10" gives MapOrd(2). Any other bit string or value type
					// gives an empty string.
					if (this.IsValueInteger)
						return enumType.MapOrd(this.ValueAsInteger);
					else if (this.IsValueBitString)
					{
						if (this.ValueAsBitString == "00")
							return enumType.MapOrd(0);
						else if (this.ValueAsBitString == "01")
							return enumType.MapOrd(1);
						else if (this.ValueAsBitString == "10")
							return enumType.MapOrd(2);
						else if (this.ValueAsBitString == "11")
							return enumType.MapOrd(3);
						else
							return "";
					}
					else
						return "";
				}
			}
		}

		public virtual unsafe bool IsValueDateTime
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return Module1.cyf(m_dallevikValue);
			}
		}
		public virtual unsafe bool IsValueBoolean
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return Module1.cye(m_dallevikValue);
			}
		}
		public virtual unsafe bool IsValueQuality
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return Module1.cyd(m_dallevikValue);
			}
		}
		public virtual unsafe bool IsValueInteger
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return Module1.cyc(m_dallevikValue);
			}
		}
		public virtual unsafe bool IsValueUnsignedInteger
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return Module1.cyb(m_dallevikValue);
			}
		}
		public virtual unsafe bool IsValueString
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return Module1.cya(m_dallevikValue);
			}
		}
		public virtual unsafe bool IsValueDouble
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return Module1.cxz(m_dallevikValue);
			}
		}
		public virtual unsafe bool IsValueOctet
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return Module1.cxy(m_dallevikValue);
			}
		}
		public virtual unsafe bool IsValueBitString
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return Module1.cxx(m_dallevikValue);
			}
		}
		public virtual unsafe string ValueAsBitString
		{
			get
			{
				if (IsValueBitString)
				{
					dallevik.BitString* value = Module1.cxw(m_dallevikValue);
					if (value == null)
						return "";
					else
					{
						dallevik.aw* ptr;
						// Locking this serializes use of the shared bitStr buffer, which each call
						// overwrites before reading it back.
						lock (this)
						{
							Module1.cza(value, bitStr);
							Module1.bou(bitStr, 0u, 1u);
							ptr = bitStr;
							// If the masked field still holds its reset value, Module1.dcb is
							// applied to the first word and its result is written into the masked
							// bits. The xor expression keeps the bits outside the mask from
							// currentSize and takes the bits under the mask from uInt32.
							if ((((int*)ptr)[1] & 0x07ffffff) == 0x07ffffff)
							{
								uint uInt32 = Module1.dcb(*((int*)ptr));
								uint currentSize = (uint)((int*)ptr)[1];
								((int*)ptr)[1] = (int)(currentSize ^ ((currentSize ^ uInt32) & 0x7ffffff));
							}
							uint length = (uint)((int*)ptr)[1] & 0x07ffffff;
							Module1.bou(bitStr, length - 1u, 0xffffffff);
							dallevik.aw* ptr2 = (dallevik.aw*)bitStr;
							((int*)ptr2)[1] = (int)((uint)((int*)ptr2)[1] & 0xf8000000u) | 0x7ffffff;
							return Marshal.PtrToStringAnsi(new IntPtr(*(sbyte**)ptr2));
						}
					}
				}
				else
					return null;
			}
		}
		public virtual unsafe Quality ValueAsQuality
		{
			get
			{
				if (IsValueQuality)
				{
					// Fills the shared m_quality and returns that same instance on each call, so a
					// caller holding an earlier result sees it change.
					Module1.cxu(m_dallevikValue, m_quality.m_quality);
					return m_quality;
				}
				else
					return null;
			}
		}
		public virtual unsafe DallevikDateTime ValueAsDateTime
		{
			get
			{
				if (IsValueDateTime)
				{
					// Only GeneralizedTime and UTCTime values are copied. For any other date type
					// the holder is returned as an earlier read left it.
					if (Module1.cxs(m_dallevikValue) == dallevik.Value.Type.GeneralizedTime || Module1.cxs(m_dallevikValue) == dallevik.Value.Type.UTCTime)
						Module1.cma(m_dallevikValue, m_dallevikDateTime.m_dallevikDateTime);
					return m_dallevikDateTime;
				}
				else
					return null;
			}
		}
		public virtual unsafe bool ValueAsBoolean
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return Module1.cxq(m_dallevikValue);
			}
		}
		public virtual unsafe int ValueAsInteger
		{
			get
			{
				return Module1.cxo(m_dallevikValue);
			}
		}
		public virtual unsafe uint ValueAsUnsignedInteger
		{
			get
			{
				return Module1.cxm(m_dallevikValue);
			}
		}
		public virtual unsafe double ValueAsDouble
		{
			get
			{
				return Module1.cxk(m_dallevikValue);
			}
		}
		/// <summary>
		/// Stores the pointer without copying or taking ownership; nothing in this class frees it.
		/// </summary>
		internal unsafe void SetDALLEVIKValue(dallevik.Value* value, ObjectManager objManager)
		{
			m_dallevikValue = value;
			m_objManager = objManager;
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			//Cleanup up all managed and unmanaged resources.
			if (disposing)
			{
				// With false, only the native buffers are freed and the managed holders are left
				// untouched.
				DisposeMembers();
			}
			else
				FreeNativeStrings();
		}
		public void Dispose()
		{
			Dispose(true);
			// Resources are already released at this point, so the garbage collector skips
			// finalization.
			GC.SuppressFinalize(this);
		}
		private unsafe dallevik.Value* m_dallevikValue;
		private ObjectManager m_objManager;
		private Quality m_quality;
		private DallevikDateTime m_dallevikDateTime;
		private unsafe dallevik.aw* strValue;
		private unsafe dallevik.aw* bitStr;
	}
}
