/*
 * Exposes a native quality descriptor, held through m_quality, as boolean flags and a string form,
 * and each member forwards to a Module1 function. The four validity properties form one group and
 * the two source properties form another. Their setters switch the group to another state instead
 * of clearing a single flag, while the other flags take the value directly. ValueAsString reads
 * through the m_strValue buffer under a lock and writes through a temporary ANSI copy. Disposal
 * ends in ReleaseNative on either path.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace DALLEVIK.i61850
{
	public partial class Quality : IDisposable
	{
		/// <summary>
		/// Holds sixteen labels in the same order as the flag properties below, from the four
		/// validity states through the two sources to Test and Operator Blocked.
		/// </summary>
		public static string[] QUALITIES = new string[]
		{
			"Validity Good",
			"Validity Invalid",
			"Validity Reserved",
			"Validity Questionable",
			"Overflow",
			"Out of Range",
			"Bad Reference",
			"Oscillatory",
			"Failure",
			"Old Data",
			"Inconsistent",
			"Inaccurate",
			"Source Process",
			"Source Substituted",
			"Test",
			"Operator Blocked"
		};

		internal unsafe dallevik.Quality* m_quality;

		internal unsafe dallevik.aw* m_strValue;

		private void Destroy()
		{
			ReleaseNative();
		}

		public virtual unsafe bool ValidityGood
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return Module1.QualityIsValidityGood(m_quality);
			}
			// Setting false does not leave validity empty but switches it to invalid, so
			// ValidityGood = false makes the same call as ValidityInvalid = true.
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				if (value)
				{
					Module1.QualitySetValidityGood(m_quality);
				}
				else
				{
					Module1.QualitySetValidityInvalid(m_quality);
				}
			}
		}

		public virtual unsafe bool ValidityInvalid
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return Module1.QualityIsValidityInvalid(m_quality);
			}
			// This is the mirror of ValidityGood: setting false falls back to good, not to another
			// validity state.
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				if (value)
				{
					Module1.QualitySetValidityInvalid(m_quality);
				}
				else
				{
					Module1.QualitySetValidityGood(m_quality);
				}
			}
		}

		public virtual unsafe bool ValidityReserved
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return Module1.QualityIsValidityReserved(m_quality);
			}
			// Setting false calls the good setter, so clearing reserved selects good rather than
			// invalid or questionable.
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				if (value)
				{
					Module1.QualitySetValidityReserved(m_quality);
				}
				else
				{
					Module1.QualitySetValidityGood(m_quality);
				}
			}
		}

		public virtual unsafe bool ValidityQuestionable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return Module1.QualityIsValidityQuestionable(m_quality);
			}
			// The same rule applies here: setting false calls the good setter.
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				if (value)
				{
					Module1.QualitySetValidityQuestionable(m_quality);
				}
				else
				{
					Module1.QualitySetValidityGood(m_quality);
				}
			}
		}

		public virtual unsafe bool Overflow
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return Module1.QualityIsOverflow(m_quality);
			}
			// From here on, the independent flags pass the value straight to a two-argument setter
			// instead of switching a group.
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				Module1.QualitySetOverflow(m_quality, value);
			}
		}

		public virtual unsafe bool OutOfRange
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return Module1.QualityIsOutOfRange(m_quality);
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				Module1.QualitySetOutOfRange(m_quality, value);
			}
		}

		public virtual unsafe bool BadReference
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return Module1.QualityIsBadReference(m_quality);
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				Module1.QualitySetBadReference(m_quality, value);
			}
		}

		public virtual unsafe bool Oscillatory
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return Module1.QualityIsOscillatory(m_quality);
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				Module1.QualitySetOscillatory(m_quality, value);
			}
		}

		public virtual unsafe bool Failure
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return Module1.QualityIsFailure(m_quality);
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				Module1.QualitySetFailure(m_quality, value);
			}
		}

		public virtual unsafe bool OldData
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return Module1.QualityIsOldData(m_quality);
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				Module1.QualitySetOldData(m_quality, value);
			}
		}

		public virtual unsafe bool Inconsistent
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return Module1.QualityIsInconsistent(m_quality);
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				Module1.QualitySetInconsistent(m_quality, value);
			}
		}

		public virtual unsafe bool Inaccurate
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return Module1.QualityIsInaccurate(m_quality);
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				Module1.QualitySetInaccurate(m_quality, value);
			}
		}

		public virtual unsafe bool SourceProcess
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return Module1.QualityIsSourceProcess(m_quality);
			}
			// Source has two states, so setting false selects substituted, and SourceProcess =
			// false makes the same call as SourceSubstituted = true.
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				if (value)
				{
					Module1.QualitySetSourceProcess(m_quality);
				}
				else
				{
					Module1.QualitySetSourceSubstituted(m_quality);
				}
			}
		}

		public virtual unsafe bool SourceSubstituted
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return Module1.QualityIsSourceSubstituted(m_quality);
			}
			// This is the mirror of SourceProcess: setting false selects process.
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				if (value)
				{
					Module1.QualitySetSourceSubstituted(m_quality);
				}
				else
				{
					Module1.QualitySetSourceProcess(m_quality);
				}
			}
		}

		public virtual unsafe bool Test
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return Module1.QualityIsTest(m_quality);
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				Module1.QualitySetTest(m_quality, value);
			}
		}

		public virtual unsafe bool OperatorBlocked
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return Module1.QualityIsOperatorBlocked(m_quality);
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				Module1.QualitySetOperatorBlocked(m_quality, value);
			}
		}

		public unsafe void Clear()
		{
			Module1.QualityClear(m_quality);
		}

		public virtual unsafe string ValueAsString
		{
			get
			{
				// The lock keeps two reads on one instance from using the shared m_strValue at the
				// same time.
				lock (this)
				{
					sbyte* result_ = Module1.QualityGetValueAsString(m_quality, m_strValue);
					if (result_ != null)
					{
						// The loop scans to the zero terminator to measure the text. A null result
						// and a zero-length result both give "" rather than null.
						sbyte* ptr = result_;
						while (*ptr != 0)
						{
							ptr++;
						}
						if (ptr - result_ > 0)
						{
							return Marshal.PtrToStringAnsi(new IntPtr(result_));
						}
					}
					return "";
				}
			}
			set
			{
				// The ANSI copy lives in unmanaged memory only for the native call and is freed
				// right after it, so the native side must not keep the pointer.
				IntPtr ptr = Marshal.StringToHGlobalAnsi(value);
				sbyte* value2 = (sbyte*)ptr.ToPointer();
				Module1.QualitySetValueAsString(m_quality, value2);
				Marshal.FreeHGlobal(new IntPtr(value2));
			}
		}

		/// <summary>
		/// Both branches reach ReleaseNative, because Destroy does nothing else.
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
