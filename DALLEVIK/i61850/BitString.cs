/*
 * Wraps a native bit string held through m_bitString and forwards the bit count, single-bit set
 * and test, and clearing to Module1 functions. Both disposal paths end in ReleaseNative.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace DALLEVIK.i61850
{
	public partial class BitString : IDisposable
	{
		internal unsafe dallevik.BitString* m_bitString;

		internal unsafe dallevik.aw* m_strValue;

		private void Destroy()
		{
			ReleaseNative();
		}

		public virtual unsafe int NumBits
		{
			get
			{
				return Module1.BitStringGetNumBits(m_bitString);
			}
			set
			{
				Module1.BitStringSetNumBits(m_bitString, value);
			}
		}

		/// <summary>
		/// The U1 marshalling returns the native result as a one-byte boolean.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool SetBit(int bitNum, short value)
		{
			return Module1.BitStringSetBit(m_bitString, bitNum, value);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool IsBitOn(int bitNum)
		{
			return Module1.BitStringIsBitOn(m_bitString, bitNum);
		}

		public unsafe void ClearBits()
		{
			Module1.BitStringClearBits(m_bitString);
		}

		/// <summary>
		/// Both branches reach ReleaseNative because Destroy only calls it, so the flag does not
		/// change what is released.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool s)
		{
			if (s)
			{
				Destroy();
				return;
			}
			ReleaseNative();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
