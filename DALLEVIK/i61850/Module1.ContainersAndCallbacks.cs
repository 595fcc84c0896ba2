/*
 * Manages raw native records through byte offsets and forwards native connection callbacks to
 * managed connection objects. Most record helpers assume three 4-byte words: a buffer pointer at
 * byte 0, a count at byte 4, and a word at byte 8 whose nonzero value gates release. Construct
 * helpers zero all three words, Resize helpers call a helper and then store the new count, and
 * Destroy or Release helpers free the buffer and zero the words again. The Free*Array helpers
 * clear a single pointer word, and the GmTime/MakeGmTime pairs wrap the CRT 64-bit UTC time
 * conversions. The callbacks look up the managed object with ConnectionBase.FindConnection and
 * raise the matching managed event, or do nothing when that lookup returns null.
 */
using Microsoft.VisualC;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Design;
using System.Security;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using DALLEVIK.i61850;

internal partial class Module1
{
	/// <summary>
	/// Release happens only when the word at byte 8 is nonzero; then the buffer at byte 0 is freed
	/// and all three words are set to zero. A second call, or a call on a record that
	/// ConstructFb-style zeroing left empty, finds zero at byte 8 and does nothing.
	/// </summary>
	internal unsafe static void DestroyFj(dallevik.fj* s)
	{
		if (*(int*)((byte*)s + 8) != 0)
		{
			uint buffer = (uint)(*(int*)s);
			if (buffer != 0U)
			{
				// Clearing the pointer right after free keeps the record from pointing at a
				// released block, even though the zeroed byte-8 word already blocks a second
				// release.
				free(buffer);
				*(int*)s = 0;
			}
			*(int*)((byte*)s + 4) = 0;
			*(int*)((byte*)s + 8) = 0;
		}
	}

	/// <summary>
	/// Uses the same gated release as DestroyFj, applied to fk records.
	/// </summary>
	internal unsafe static void DestroyFk(dallevik.fk* s)
	{
		if (*(int*)((byte*)s + 8) != 0)
		{
			uint buffer = (uint)(*(int*)s);
			if (buffer != 0U)
			{
				free(buffer);
				*(int*)s = 0;
			}
			*(int*)((byte*)s + 4) = 0;
			*(int*)((byte*)s + 8) = 0;
		}
	}

	/// <summary>
	/// Uses the same gated release as DestroyFj, applied to fl records.
	/// </summary>
	internal unsafe static void DestroyFl(dallevik.fl* s)
	{
		if (*(int*)((byte*)s + 8) != 0)
		{
			uint buffer = (uint)(*(int*)s);
			if (buffer != 0U)
			{
				free(buffer);
				*(int*)s = 0;
			}
			*(int*)((byte*)s + 4) = 0;
			*(int*)((byte*)s + 8) = 0;
		}
	}

	/// <summary>
	/// Uses the same gated release as DestroyFj, applied to ba records.
	/// </summary>
	internal unsafe static void DestroyBa(dallevik.ba* s)
	{
		if (*(int*)((byte*)s + 8) != 0)
		{
			uint buffer = (uint)(*(int*)s);
			if (buffer != 0U)
			{
				free(buffer);
				*(int*)s = 0;
			}
			*(int*)((byte*)s + 4) = 0;
			*(int*)((byte*)s + 8) = 0;
		}
	}

	/// <summary>
	/// Releases an outer buffer of 12-byte LogBuf entries. Each entry has the same three-word
	/// layout, so each entry's own buffer is freed before the outer block.
	/// </summary>
	internal unsafe static void DestroyFm(dallevik.fm* s)
	{
		// Both the outer gate and the loop bound read the word at byte 8, not the count at byte 4.
		uint count = (uint)(*(int*)((byte*)s + 8));
		if (count != 0U)
		{
			uint index = 0U;
			if (0U < count)
			{
				int offset = 0;
				do
				{
					// The entry address is the outer buffer plus offset. For example, with 3 at
					// byte 8, the loop visits offsets 0, 12 and 24.
					dallevik.i61850RootNode.LogBuf* entry = (dallevik.i61850RootNode.LogBuf*)(offset + *(int*)s);
					dallevik.i61850RootNode.LogBuf* entryCapacity = (dallevik.i61850RootNode.LogBuf*)((byte*)entry + 8);
					// Each entry keeps its own byte-8 gate, so an entry that was already released
					// or never filled is skipped.
					if (*(int*)entryCapacity != 0)
					{
						uint entryBuffer = (uint)(*(int*)entry);
						if (entryBuffer != 0U)
						{
							free(entryBuffer);
							*(int*)entry = 0;
						}
						*(int*)((byte*)entry + 4) = 0;
						*(int*)entryCapacity = 0;
					}
					// The bound is re-read from byte 8 on every pass rather than taken from the
					// cached count.
					index = index + 1U;
					offset += 12;
				}
				while (index < (uint)(*(int*)((byte*)s + 8)));
			}
			// The outer block is freed only after the loop, because the entries live inside it and
			// are read during the loop.
			int buffer = *(int*)s;
			if (buffer != 0)
			{
				free(buffer);
				*(int*)s = 0;
			}
			*(int*)((byte*)s + 4) = 0;
			*(int*)((byte*)s + 8) = 0;
		}
	}

	internal unsafe static void DestroyFn(dallevik.fn* s)
	{
		if (*(int*)((byte*)s + 8) != 0)
		{
			uint buffer = (uint)(*(int*)s);
			if (buffer != 0U)
			{
				free(buffer);
				*(int*)s = 0;
			}
			*(int*)((byte*)s + 4) = 0;
			*(int*)((byte*)s + 8) = 0;
		}
	}

	internal unsafe static void DestroyFp(dallevik.fp* s)
	{
		if (*(int*)((byte*)s + 8) != 0)
		{
			uint buffer = (uint)(*(int*)s);
			if (buffer != 0U)
			{
				free(buffer);
				*(int*)s = 0;
			}
			*(int*)((byte*)s + 4) = 0;
			*(int*)((byte*)s + 8) = 0;
		}
	}

	/// <summary>
	/// Zeroes the record first so buw starts from an empty state, then stores initSize as the count
	/// only after buw returns. Returns s so the call can be used in an expression.
	/// </summary>
	internal unsafe static dallevik.fp* ConstructFp(dallevik.fp* s, uint initSize)
	{
		*(int*)s = 0;
		*(int*)((byte*)s + 4) = 0;
		*(int*)((byte*)s + 8) = 0;
		// buw receives the requested size while the count word is still zero.
		buw(s, initSize);
		*(int*)((byte*)s + 4) = (int)initSize;
		return s;
	}

	/// <summary>
	/// Unlike ConstructFp, nothing is zeroed here, so s must already hold a constructed record.
	/// </summary>
	internal unsafe static void ResizeFp(dallevik.fp* s, uint size)
	{
		buw(s, size);
		*(int*)((byte*)s + 4) = (int)size;
	}

	internal unsafe static void DestroyFq(dallevik.fq* s)
	{
		if (*(int*)((byte*)s + 8) != 0)
		{
			uint buffer = (uint)(*(int*)s);
			if (buffer != 0U)
			{
				free(buffer);
				*(int*)s = 0;
			}
			*(int*)((byte*)s + 4) = 0;
			*(int*)((byte*)s + 8) = 0;
		}
	}

	internal unsafe static void DestroyBb(dallevik.bb* s)
	{
		if (*(int*)((byte*)s + 8) != 0)
		{
			uint buffer = (uint)(*(int*)s);
			if (buffer != 0U)
			{
				free(buffer);
				*(int*)s = 0;
			}
			*(int*)((byte*)s + 4) = 0;
			*(int*)((byte*)s + 8) = 0;
		}
	}

	internal unsafe static void DestroyFr(dallevik.fr* s)
	{
		if (*(int*)((byte*)s + 8) != 0)
		{
			uint buffer = (uint)(*(int*)s);
			if (buffer != 0U)
			{
				free(buffer);
				*(int*)s = 0;
			}
			*(int*)((byte*)s + 4) = 0;
			*(int*)((byte*)s + 8) = 0;
		}
	}

	internal unsafe static void DestroyFs(dallevik.fs* s)
	{
		if (*(int*)((byte*)s + 8) != 0)
		{
			uint buffer = (uint)(*(int*)s);
			if (buffer != 0U)
			{
				free(buffer);
				*(int*)s = 0;
			}
			*(int*)((byte*)s + 4) = 0;
			*(int*)((byte*)s + 8) = 0;
		}
	}

	internal unsafe static void DestroyFt(dallevik.ft* s)
	{
		if (*(int*)((byte*)s + 8) != 0)
		{
			uint buffer = (uint)(*(int*)s);
			if (buffer != 0U)
			{
				free(buffer);
				*(int*)s = 0;
			}
			*(int*)((byte*)s + 4) = 0;
			*(int*)((byte*)s + 8) = 0;
		}
	}

	/// <summary>
	/// Frees the LogBuf's inner buffer under the usual byte-8 gate, then frees the LogBuf itself
	/// only if bit 0 of t is set.
	/// </summary>
	internal unsafe static void* DeleteLogBuf(dallevik.i61850RootNode.LogBuf* s, uint t)
	{
		dallevik.i61850RootNode.LogBuf* ptr = (dallevik.i61850RootNode.LogBuf*)((byte*)s + 8);
		if (*(int*)ptr != 0)
		{
			uint buffer = (uint)(*(int*)s);
			if (buffer != 0U)
			{
				free(buffer);
				*(int*)s = 0;
			}
			*(int*)((byte*)s + 4) = 0;
			*(int*)ptr = 0;
		}
		// With t = 1 the block at s is deleted; with t = 0 only its contents are released. In both
		// cases s is returned, so after t = 1 the caller must not read through it.
		if ((t & 1U) != 0U)
		{
			delete((void *)s);
		}
		return s;
	}

	/// <summary>
	/// Performs the same release as DeleteLogBuf, but never frees the LogBuf block itself.
	/// </summary>
	internal unsafe static void DestroyLogBuf(dallevik.i61850RootNode.LogBuf* s)
	{
		dallevik.i61850RootNode.LogBuf* ptr = (dallevik.i61850RootNode.LogBuf*)((byte*)s + 8);
		if (*(int*)ptr != 0)
		{
			uint buffer = (uint)(*(int*)s);
			if (buffer != 0U)
			{
				free(buffer);
				*(int*)s = 0;
			}
			*(int*)((byte*)s + 4) = 0;
			*(int*)ptr = 0;
		}
	}

	/// <summary>
	/// Stores the new length at byte 16, then writes a 2-byte zero terminator after the last
	/// character.
	/// </summary>
	internal unsafe static void SetStringSize(std.dx* s, uint _Newsize)
	{
		*(int*)((byte*)s + 16) = (int)_Newsize;
		char* text;
		// When the word at byte 20 is 8 or more, the characters are in a separate buffer whose
		// address is the first word. Otherwise they are stored inline starting at s itself.
		if (8U <= (uint)(*(int*)((byte*)s + 20)))
		{
			text = (char*)(*(int*)s);
		}
		else
		{
			// For example, _Newsize 5 places the terminator 10 bytes past the start of whichever
			// storage was chosen.
			text = (char*)s;
		}
		*(short*)((int)(_Newsize * 2U) + (nint)text) = 0;
	}

	/// <summary>
	/// Both s and the count are ignored; only _Ptr is passed to delete.
	/// </summary>
	internal unsafe static void DeallocateChars(std.fw* s, char* _Ptr, uint __unnamed001)
	{
		delete((void *)_Ptr);
	}

	internal unsafe static void DestroyFb(dallevik.fb* s)
	{
		if (*(int*)((byte*)s + 8) != 0)
		{
			uint buffer = (uint)(*(int*)s);
			if (buffer != 0U)
			{
				free(buffer);
				*(int*)s = 0;
			}
			*(int*)((byte*)s + 4) = 0;
			*(int*)((byte*)s + 8) = 0;
		}
	}

	/// <summary>
	/// Returns the count word at byte 4; GetGeLength reads the same word.
	/// </summary>
	internal unsafe static uint GetGeSize(dallevik.ge* s)
	{
		return (uint)(*(int*)((byte*)s + 4));
	}

	internal unsafe static void DestroyGe(dallevik.ge* s)
	{
		if (*(int*)((byte*)s + 8) != 0)
		{
			uint buffer = (uint)(*(int*)s);
			if (buffer != 0U)
			{
				free(buffer);
				*(int*)s = 0;
			}
			*(int*)((byte*)s + 4) = 0;
			*(int*)((byte*)s + 8) = 0;
		}
	}

	/// <summary>
	/// Follows the same zero, helper, then count order as ConstructFp, with bvw as the helper.
	/// </summary>
	internal unsafe static dallevik.ge* ConstructGe(dallevik.ge* s, uint initSize)
	{
		*(int*)s = 0;
		*(int*)((byte*)s + 4) = 0;
		*(int*)((byte*)s + 8) = 0;
		bvw(s, initSize);
		*(int*)((byte*)s + 4) = (int)initSize;
		return s;
	}

	internal unsafe static uint GetGeLength(dallevik.ge* s)
	{
		return (uint)(*(int*)((byte*)s + 4));
	}

	/// <summary>
	/// Like ResizeFp, this expects an already constructed record.
	/// </summary>
	internal unsafe static void ResizeGe(dallevik.ge* s, uint size)
	{
		bvw(s, size);
		*(int*)((byte*)s + 4) = (int)size;
	}

	/// <summary>
	/// Returns the buffer pointer, which is null for a zeroed record.
	/// </summary>
	internal unsafe static dallevik.fe.HashElement** GeBegin(dallevik.ge* s)
	{
		return (dallevik.fe.HashElement**)(*(int*)s);
	}

	/// <summary>
	/// Elements are 4-byte pointers, so the end is the buffer address plus count × 4. With count 3,
	/// that is 12 bytes past the start.
	/// </summary>
	internal unsafe static dallevik.fe.HashElement** GeEnd(dallevik.ge* s)
	{
		return (dallevik.fe.HashElement**)(*(int*)((byte*)s + 4) * 4 + *(int*)s);
	}

	/// <summary>
	/// Moves ownership of the buffer: s gives up its own storage and takes all three words from
	/// other, and other is zeroed so that exactly one record owns the block.
	/// </summary>
	internal unsafe static void MoveAssignGe(dallevik.ge* s, dallevik.ge* other)
	{
		// Without this check, a self-move would free the buffer and then copy the zeroed words
		// back, losing the data.
		if (s != other)
		{
			// This is the same gated release as DestroyGe, so any storage s held before the move
			// is freed rather than leaked.
			if (*(int*)((byte*)s + 8) != 0)
			{
				uint buffer = (uint)(*(int*)s);
				if (buffer != 0U)
				{
					free(buffer);
					*(int*)s = 0;
				}
				*(int*)((byte*)s + 4) = 0;
				*(int*)((byte*)s + 8) = 0;
			}
			*(int*)((byte*)s + 4) = *(int*)((byte*)other + 4);
			*(int*)((byte*)s + 8) = *(int*)((byte*)other + 8);
			*(int*)s = *(int*)other;
			*(int*)((byte*)other + 4) = 0;
			*(int*)((byte*)other + 8) = 0;
			*(int*)other = 0;
		}
	}

	/// <summary>
	/// Reports empty when the count at byte 4 is zero; the byte-8 word is not consulted.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsFyEmpty(dallevik.fy* s)
	{
		return *(int*)((byte*)s + 4) == 0;
	}

	/// <summary>
	/// Copies the pointer that bvx returns into val, then shrinks the count by one. The fy record
	/// is passed to bvw as a ge, so the two types share a layout.
	/// </summary>
	internal unsafe static void PopFy(dallevik.fy* s, dallevik.fe.HashElement** val)
	{
		dallevik.fe.HashElement** ptr = bvx(s);
		*(int*)val = *(int*)ptr;
		// Callers must check IsFyEmpty first: with a count of 0, the new size computes as -1,
		// which becomes 4294967295 as a uint.
		uint newSize = (uint)(*(int*)((byte*)s + 4) - 1);
		bvw((dallevik.ge*)s, newSize);
		*(int*)((byte*)s + 4) = (int)newSize;
	}

	/// <summary>
	/// Frees the block held in the pointer word and zeroes that word. A later call then finds zero
	/// and does nothing, and any objects the array pointed to are not released.
	/// </summary>
	internal unsafe static void FreeVoidArray(void ***ptr)
	{
		uint buffer = (uint)(*(int*)ptr);
		if (buffer != 0U)
		{
			free(buffer);
			*(int*)ptr = 0;
		}
	}

	/// <summary>
	/// Releases the array in the same way as FreeVoidArray; the Node objects it points to are left
	/// as they are.
	/// </summary>
	internal unsafe static void FreeNodeArray(dallevik.Node ***ptr)
	{
		uint buffer = (uint)(*(int*)ptr);
		if (buffer != 0U)
		{
			free(buffer);
			*(int*)ptr = 0;
		}
	}

	internal unsafe static void FreeDataAttributeArray(dallevik.DataAttribute ***ptr)
	{
		uint buffer = (uint)(*(int*)ptr);
		if (buffer != 0U)
		{
			free(buffer);
			*(int*)ptr = 0;
		}
	}

	internal unsafe static void FreeDataSetArray(dallevik.DataSet ***ptr)
	{
		uint buffer = (uint)(*(int*)ptr);
		if (buffer != 0U)
		{
			free(buffer);
			*(int*)ptr = 0;
		}
	}

	internal unsafe static void FreeReportControlArray(dallevik.ReportControl ***ptr)
	{
		uint buffer = (uint)(*(int*)ptr);
		if (buffer != 0U)
		{
			free(buffer);
			*(int*)ptr = 0;
		}
	}

	internal unsafe static void FreeLogControlArray(dallevik.LogControl ***ptr)
	{
		uint buffer = (uint)(*(int*)ptr);
		if (buffer != 0U)
		{
			free(buffer);
			*(int*)ptr = 0;
		}
	}

	internal unsafe static void FreeLogArray(dallevik.Log ***ptr)
	{
		uint buffer = (uint)(*(int*)ptr);
		if (buffer != 0U)
		{
			free(buffer);
			*(int*)ptr = 0;
		}
	}

	internal unsafe static void FreeInputsArray(dallevik.Inputs ***ptr)
	{
		uint buffer = (uint)(*(int*)ptr);
		if (buffer != 0U)
		{
			free(buffer);
			*(int*)ptr = 0;
		}
	}

	internal unsafe static void FreeGooseControlArray(dallevik.GOOSEControl ***ptr)
	{
		uint buffer = (uint)(*(int*)ptr);
		if (buffer != 0U)
		{
			free(buffer);
			*(int*)ptr = 0;
		}
	}

	internal unsafe static void FreeSampledValueControlArray(dallevik.SampledValueControl ***ptr)
	{
		uint buffer = (uint)(*(int*)ptr);
		if (buffer != 0U)
		{
			free(buffer);
			*(int*)ptr = 0;
		}
	}

	/// <summary>
	/// Releases the array in the same way as FreeVoidArray, for an int array.
	/// </summary>
	internal unsafe static void FreeIntArray(int** ptr)
	{
		uint buffer = (uint)(*(int*)ptr);
		if (buffer != 0U)
		{
			free(buffer);
			*(int*)ptr = 0;
		}
	}

	/// <summary>
	/// Frees only the array block; the buffers inside its entries are not released, unlike in
	/// DestroyFm.
	/// </summary>
	internal unsafe static void FreeLogBufArray(dallevik.i61850RootNode.LogBuf** ptr)
	{
		uint buffer = (uint)(*(int*)ptr);
		if (buffer != 0U)
		{
			free(buffer);
			*(int*)ptr = 0;
		}
	}

	internal unsafe static void FreeSubStationArray(dallevik.SubStation ***ptr)
	{
		uint buffer = (uint)(*(int*)ptr);
		if (buffer != 0U)
		{
			free(buffer);
			*(int*)ptr = 0;
		}
	}

	internal unsafe static void FreeEventHandlerArray(dallevik.CXMLEventHandler ***ptr)
	{
		uint buffer = (uint)(*(int*)ptr);
		if (buffer != 0U)
		{
			free(buffer);
			*(int*)ptr = 0;
		}
	}

	/// <summary>
	/// Does nothing, so the handler that the slot pointed to is left untouched.
	/// </summary>
	internal unsafe static void DestroyEventHandlerPointer(dallevik.gt* s, dallevik.CXMLEventHandler** t)
	{
	}

	internal unsafe static void FreeAnyElementArray(dallevik.CXMLHelperAnyElement ***ptr)
	{
		uint buffer = (uint)(*(int*)ptr);
		if (buffer != 0U)
		{
			free(buffer);
			*(int*)ptr = 0;
		}
	}

	internal unsafe static void FreeTase2DataAttributeArray(dallevik.Tase2DataAttribute ***ptr)
	{
		uint buffer = (uint)(*(int*)ptr);
		if (buffer != 0U)
		{
			free(buffer);
			*(int*)ptr = 0;
		}
	}

	internal unsafe static void FreeTase2DataSetArray(dallevik.Tase2DataSet ***ptr)
	{
		uint buffer = (uint)(*(int*)ptr);
		if (buffer != 0U)
		{
			free(buffer);
			*(int*)ptr = 0;
		}
	}

	internal unsafe static void FreeTase2CommandArray(dallevik.Tase2Command ***ptr)
	{
		uint buffer = (uint)(*(int*)ptr);
		if (buffer != 0U)
		{
			free(buffer);
			*(int*)ptr = 0;
		}
	}

	internal unsafe static void FreeTase2TransferSetArray(dallevik.Tase2DSTransferSet ***ptr)
	{
		uint buffer = (uint)(*(int*)ptr);
		if (buffer != 0U)
		{
			free(buffer);
			*(int*)ptr = 0;
		}
	}

	/// <summary>
	/// Returns a fixed value whatever record s points to.
	/// </summary>
	internal unsafe static uint GetStringMaxSize(std.dx* s)
	{
		return 2147483646U;
	}

	/// <summary>
	/// Has the same body as DestroyFb.
	/// </summary>
	internal unsafe static void ReleaseFb(dallevik.fb* s)
	{
		if (*(int*)((byte*)s + 8) != 0)
		{
			uint buffer = (uint)(*(int*)s);
			if (buffer != 0U)
			{
				free(buffer);
				*(int*)s = 0;
			}
			*(int*)((byte*)s + 4) = 0;
			*(int*)((byte*)s + 8) = 0;
		}
	}

	/// <summary>
	/// Reads the count at byte 4, the same word that IsFyEmpty tests.
	/// </summary>
	internal unsafe static uint GetFySize(dallevik.fy* s)
	{
		return (uint)(*(int*)((byte*)s + 4));
	}

	internal unsafe static void FreeHashElementArray(dallevik.fe.HashElement ***ptr)
	{
		uint buffer = (uint)(*(int*)ptr);
		if (buffer != 0U)
		{
			free(buffer);
			*(int*)ptr = 0;
		}
	}

	/// <summary>
	/// Does nothing, so the hash element that the slot pointed to is left untouched.
	/// </summary>
	internal unsafe static void DestroyHashElementPointer(dallevik.ha* s, dallevik.fe.HashElement** t)
	{
	}

	internal unsafe static void ConstructEventHandlerPointer(dallevik.hb* s, void* ptr, dallevik.CXMLEventHandler** @ref)
	{
		if (ptr != null)
		{
			*(int*)ptr = *(int*)@ref;
		}
	}

	/// <summary>
	/// Passes the count through to bwj with a second argument of 0; s is not used.
	/// </summary>
	internal unsafe static char* AllocateChars(std.fw* s, uint _Count)
	{
		return bwj(_Count, 0);
	}

	/// <summary>
	/// Returns a fixed limit that does not depend on s.
	/// </summary>
	internal unsafe static uint GetCharsMaxSize(std.fw* s)
	{
		return 2147483647U;
	}

	internal unsafe static void FreeByteArray(byte** ptr)
	{
		uint buffer = (uint)(*(int*)ptr);
		if (buffer != 0U)
		{
			free(buffer);
			*(int*)ptr = 0;
		}
	}

	/// <summary>
	/// Uses the same slot-copy rule as ConstructEventHandlerPointer.
	/// </summary>
	internal unsafe static void ConstructHashElementPointer(dallevik.hd* s, void* ptr, dallevik.fe.HashElement** @ref)
	{
		if (ptr != null)
		{
			*(int*)ptr = *(int*)@ref;
		}
	}

	/// <summary>
	/// _gmtime64 converts seconds since the Unix epoch into UTC fields. The result points into CRT
	/// storage that a later call can overwrite, and it is null for times the CRT cannot represent.
	/// </summary>
	internal unsafe static tm* GmTime1(long* _Time)
	{
		return _gmtime64(_Time);
	}

	/// <summary>
	/// _mkgmtime64 reads the fields as UTC, with no local-time adjustment, and returns -1 when they
	/// cannot be converted.
	/// </summary>
	internal unsafe static long MakeGmTime1(tm* _Tm)
	{
		return _mkgmtime64(_Tm);
	}

	/// <summary>
	/// Wraps the same CRT call as GmTime1.
	/// </summary>
	internal unsafe static tm* GmTime2(long* _Time)
	{
		return _gmtime64(_Time);
	}

	internal unsafe static long MakeGmTime2(tm* _Tm)
	{
		return _mkgmtime64(_Tm);
	}

	internal unsafe static tm* GmTime3(long* _Time)
	{
		return _gmtime64(_Time);
	}

	internal unsafe static long MakeGmTime3(tm* _Tm)
	{
		return _mkgmtime64(_Tm);
	}

	internal unsafe static tm* GmTime4(long* _Time)
	{
		return _gmtime64(_Time);
	}

	internal unsafe static long MakeGmTime4(tm* _Tm)
	{
		return _mkgmtime64(_Tm);
	}

	internal unsafe static tm* GmTime5(long* _Time)
	{
		return _gmtime64(_Time);
	}

	internal unsafe static long MakeGmTime5(tm* _Tm)
	{
		return _mkgmtime64(_Tm);
	}

	internal unsafe static tm* GmTime6(long* _Time)
	{
		return _gmtime64(_Time);
	}

	internal unsafe static long MakeGmTime6(tm* _Tm)
	{
		return _mkgmtime64(_Tm);
	}

	internal unsafe static tm* GmTime7(long* _Time)
	{
		return _gmtime64(_Time);
	}

	internal unsafe static long MakeGmTime7(tm* _Tm)
	{
		return _mkgmtime64(_Tm);
	}

	internal unsafe static tm* GmTime8(long* _Time)
	{
		return _gmtime64(_Time);
	}

	internal unsafe static long MakeGmTime8(tm* _Tm)
	{
		return _mkgmtime64(_Tm);
	}

	/// <summary>
	/// Reads the count at byte 4; GetFgSize, GetFhSize and GetFiSize follow the same pattern.
	/// </summary>
	internal unsafe static uint GetFfSize(dallevik.ff* s)
	{
		return (uint)(*(int*)((byte*)s + 4));
	}

	internal unsafe static uint GetFgSize(dallevik.fg* s)
	{
		return (uint)(*(int*)((byte*)s + 4));
	}

	internal unsafe static uint GetFhSize(dallevik.fh* s)
	{
		return (uint)(*(int*)((byte*)s + 4));
	}

	internal unsafe static uint GetFiSize(dallevik.fi* s)
	{
		return (uint)(*(int*)((byte*)s + 4));
	}

	internal unsafe static tm* GmTime9(long* _Time)
	{
		return _gmtime64(_Time);
	}

	internal unsafe static long MakeGmTime9(tm* _Tm)
	{
		return _mkgmtime64(_Tm);
	}

	internal unsafe static uint GetFkSize(dallevik.fk* s)
	{
		return (uint)(*(int*)((byte*)s + 4));
	}

	internal unsafe static uint GetFlSize(dallevik.fl* s)
	{
		return (uint)(*(int*)((byte*)s + 4));
	}

	internal unsafe static uint GetKiSize(dallevik.ki* s)
	{
		return (uint)(*(int*)((byte*)s + 4));
	}

	internal unsafe static tm* GmTime10(long* _Time)
	{
		return _gmtime64(_Time);
	}

	internal unsafe static long MakeGmTime10(tm* _Tm)
	{
		return _mkgmtime64(_Tm);
	}

	internal unsafe static tm* GmTime11(long* _Time)
	{
		return _gmtime64(_Time);
	}

	internal unsafe static long MakeGmTime11(tm* _Tm)
	{
		return _mkgmtime64(_Tm);
	}

	internal unsafe static tm* GmTime12(long* _Time)
	{
		return _gmtime64(_Time);
	}

	internal unsafe static long MakeGmTime12(tm* _Tm)
	{
		return _mkgmtime64(_Tm);
	}

	internal unsafe static tm* GmTime13(long* _Time)
	{
		return _gmtime64(_Time);
	}

	internal unsafe static long MakeGmTime13(tm* _Tm)
	{
		return _mkgmtime64(_Tm);
	}

	internal unsafe static tm* GmTime14(long* _Time)
	{
		return _gmtime64(_Time);
	}

	internal unsafe static long MakeGmTime14(tm* _Tm)
	{
		return _mkgmtime64(_Tm);
	}

	internal unsafe static tm* GmTime15(long* _Time)
	{
		return _gmtime64(_Time);
	}

	internal unsafe static long MakeGmTime15(tm* _Tm)
	{
		return _mkgmtime64(_Tm);
	}

	/// <summary>
	/// Forwards a native point change to the managed Client that FindConnection returns for cc. A
	/// null pci or a failed lookup ends the call silently.
	/// </summary>
	internal unsafe static void OnPointChangeFunc(dallevik.Client* cc, dallevik.PointChangeInfo* pci)
	{
		if (pci != null)
		{
			// The explicit cast throws if the registered managed object is not a Client.
			DALLEVIK.i61850.Client client = (DALLEVIK.i61850.Client)DALLEVIK.i61850.ConnectionBase.FindConnection((dallevik.ConnectionBase*)cc);
			if (client != null)
			{
				// ddi, ddj, ddk and ddl are tried in that order, and only the first that returns
				// true decides which event object is reset and fired. If none returns true, no
				// event is raised.
				bool isGoose = ddi(pci);
				if (isGoose)
				{
					client.GOOSEPointChange.Reset(client, pci);
					// Reset runs before this check, so the event object is updated even when no
					// Connection is set and nothing is fired.
					if (client.GOOSEPointChange.Connection != null)
					{
						client.GOOSEPointChange.Connection.FireOnPointChange(client.GOOSEPointChange);
					}
				}
				else
				{
					bool isLog = ddj(pci);
					if (isLog)
					{
						client.PointChangeLog.Reset(client, pci);
						if (client.PointChangeLog.Connection != null)
						{
							client.PointChangeLog.Connection.FireOnPointChange(client.PointChangeLog);
						}
					}
					else
					{
						bool isRead = ddk(pci);
						if (isRead)
						{
							client.PointChangeRead.Reset(client, pci);
							if (client.PointChangeRead.Connection != null)
							{
								client.PointChangeRead.Connection.FireOnPointChange(client.PointChangeRead);
							}
						}
						else
						{
							bool isReport = ddl(pci);
							if (isReport)
							{
								client.PointChangeReport.Reset(client, pci);
								if (client.PointChangeReport.Connection != null)
								{
									client.PointChangeReport.Connection.FireOnPointChange(client.PointChangeReport);
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Raises the start-of-data-set event, routing only the ddi and ddl cases. A pci that matches
	/// only ddj or ddk raises nothing here.
	/// </summary>
	internal unsafe static void OnStartReportingDataSet(dallevik.Client* cc, dallevik.PointChangeInfo* pci)
	{
		if (pci != null)
		{
			DALLEVIK.i61850.Client client = (DALLEVIK.i61850.Client)DALLEVIK.i61850.ConnectionBase.FindConnection((dallevik.ConnectionBase*)cc);
			if (client != null)
			{
				bool isGoose = ddi(pci);
				if (isGoose)
				{
					client.GOOSEPointChange.Reset(client, pci);
					if (client.GOOSEPointChange.Connection != null)
					{
						client.GOOSEPointChange.Connection.FireStartReportingDataSetEvent(client.GOOSEPointChange);
					}
				}
				else
				{
					bool isReport = ddl(pci);
					if (isReport)
					{
						client.PointChangeReport.Reset(client, pci);
						if (client.PointChangeReport.Connection != null)
						{
							client.PointChangeReport.Connection.FireStartReportingDataSetEvent(client.PointChangeReport);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Uses the same routing as OnStartReportingDataSet, but raises the end-of-data-set event.
	/// </summary>
	internal unsafe static void OnEndReportingDataSet(dallevik.Client* cc, dallevik.PointChangeInfo* pci)
	{
		if (pci != null)
		{
			DALLEVIK.i61850.Client client = (DALLEVIK.i61850.Client)DALLEVIK.i61850.ConnectionBase.FindConnection((dallevik.ConnectionBase*)cc);
			if (client != null)
			{
				bool isGoose = ddi(pci);
				if (isGoose)
				{
					client.GOOSEPointChange.Reset(client, pci);
					if (client.GOOSEPointChange.Connection != null)
					{
						client.GOOSEPointChange.Connection.FireEndReportingDataSetEvent(client.GOOSEPointChange);
					}
				}
				else
				{
					bool isReport = ddl(pci);
					if (isReport)
					{
						client.PointChangeReport.Reset(client, pci);
						if (client.PointChangeReport.Connection != null)
						{
							client.PointChangeReport.Connection.FireEndReportingDataSetEvent(client.PointChangeReport);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// The native status is cast to the managed enum by numeric value, so the two enums must keep
	/// matching values.
	/// </summary>
	internal unsafe static void StatusFunc(dallevik.Client* cc, dallevik.ConnectionStatus status, void* pUserData)
	{
		if (cc != null)
		{
			DALLEVIK.i61850.Client client = (DALLEVIK.i61850.Client)DALLEVIK.i61850.ConnectionBase.FindConnection((dallevik.ConnectionBase*)cc);
			if (client != null)
			{
				client.FireStatusEvent((DALLEVIK.i61850.ClientDefines.ConnectionStatus)status);
			}
		}
	}

	/// <summary>
	/// Follows the same lookup and cast as StatusFunc, but raises the logical-device status event.
	/// </summary>
	internal unsafe static void LogicalDeviceStatusFunc(dallevik.Client* cc, dallevik.ConnectionStatus status, void* pUserData)
	{
		if (cc != null)
		{
			DALLEVIK.i61850.Client client = (DALLEVIK.i61850.Client)DALLEVIK.i61850.ConnectionBase.FindConnection((dallevik.ConnectionBase*)cc);
			if (client != null)
			{
				client.FireLogicalDeviceStatusEvent((DALLEVIK.i61850.ClientDefines.ConnectionStatus)status);
			}
		}
	}

	/// <summary>
	/// Unlike the other Client callbacks, cc is passed to FindConnection without a null check.
	/// </summary>
	internal unsafe static void FileServiceStatusFunc(dallevik.Client* cc, dallevik.ClientBase.FileStatus fileStatus, sbyte* msg, void* userData)
	{
		DALLEVIK.i61850.Client client = (DALLEVIK.i61850.Client)DALLEVIK.i61850.ConnectionBase.FindConnection((dallevik.ConnectionBase*)cc);
		if (client != null)
		{
			// A null msg becomes a null string, because PtrToStringAnsi returns null for a zero
			// pointer.
			string message = Marshal.PtrToStringAnsi((IntPtr)msg);
			client.FireFileServiceStatusEvent((DALLEVIK.i61850.Client.FileServiceStatus)fileStatus, message);
		}
	}

	/// <summary>
	/// Only zeroes the three words, so a record built here holds no buffer and DestroyFb on it does
	/// nothing.
	/// </summary>
	internal unsafe static dallevik.fb* ConstructFb(dallevik.fb* s)
	{
		*(int*)s = 0;
		*(int*)((byte*)s + 4) = 0;
		*(int*)((byte*)s + 8) = 0;
		return s;
	}

	/// <summary>
	/// Zeroes the record in the same way as ConstructFb, for fo records.
	/// </summary>
	internal unsafe static dallevik.fo* ConstructFo(dallevik.fo* s)
	{
		*(int*)s = 0;
		*(int*)((byte*)s + 4) = 0;
		*(int*)((byte*)s + 8) = 0;
		return s;
	}

	internal unsafe static void DestroyFo(dallevik.fo* s)
	{
		if (*(int*)((byte*)s + 8) != 0)
		{
			uint buffer = (uint)(*(int*)s);
			if (buffer != 0U)
			{
				free(buffer);
				*(int*)s = 0;
			}
			*(int*)((byte*)s + 4) = 0;
			*(int*)((byte*)s + 8) = 0;
		}
	}

	/// <summary>
	/// Calls byn before storing the new count, following the same order as ResizeFp.
	/// </summary>
	internal unsafe static void ResizeFb(dallevik.fb* s, uint size)
	{
		byn(s, size);
		*(int*)((byte*)s + 4) = (int)size;
	}

	/// <summary>
	/// Calls byo before storing the new count, applied to ax records.
	/// </summary>
	internal unsafe static void ResizeAx(dallevik.ax* s, uint size)
	{
		byo(s, size);
		*(int*)((byte*)s + 4) = (int)size;
	}

	/// <summary>
	/// Does nothing with the byte pointer t.
	/// </summary>
	internal unsafe static void DestroyBytePointer(dallevik.kj* s, byte* t)
	{
	}

	internal unsafe static void DestroyNodePointer(dallevik.kk* s, dallevik.Node** t)
	{
	}

	/// <summary>
	/// Copies one byte, not a 4-byte word, and writes nothing when ptr is null.
	/// </summary>
	internal unsafe static void ConstructBytePointer(dallevik.kl* s, void* ptr, byte* @ref)
	{
		if (ptr != null)
		{
			*(byte*)ptr = *@ref;
		}
	}

	/// <summary>
	/// Uses the same slot-copy rule as ConstructEventHandlerPointer, for Node pointers.
	/// </summary>
	internal unsafe static void ConstructNodePointer(dallevik.km* s, void* ptr, dallevik.Node** @ref)
	{
		if (ptr != null)
		{
			*(int*)ptr = *(int*)@ref;
		}
	}

	/// <summary>
	/// Frees only the array block and zeroes the pointer word.
	/// </summary>
	internal unsafe static void FreeFileDirectoryInfoArray(dallevik.ClientThread.FileDirectoryInfo** ptr)
	{
		uint buffer = (uint)(*(int*)ptr);
		if (buffer != 0U)
		{
			free(buffer);
			*(int*)ptr = 0;
		}
	}

	/// <summary>
	/// Has the same body as DestroyFo.
	/// </summary>
	internal unsafe static void ReleaseFo(dallevik.fo* s)
	{
		if (*(int*)((byte*)s + 8) != 0)
		{
			uint buffer = (uint)(*(int*)s);
			if (buffer != 0U)
			{
				free(buffer);
				*(int*)s = 0;
			}
			*(int*)((byte*)s + 4) = 0;
			*(int*)((byte*)s + 8) = 0;
		}
	}

	internal unsafe static uint GetFoSize(dallevik.fo* s)
	{
		return (uint)(*(int*)((byte*)s + 4));
	}

	internal unsafe static uint GetFbSize(dallevik.fb* s)
	{
		return (uint)(*(int*)((byte*)s + 4));
	}

	internal unsafe static tm* GmTime16(long* _Time)
	{
		return _gmtime64(_Time);
	}

	internal unsafe static long MakeGmTime16(tm* _Tm)
	{
		return _mkgmtime64(_Tm);
	}

	/// <summary>
	/// Works with any ConnectionBase subtype because no cast is applied. The lookup result is used
	/// directly to raise the disconnect event.
	/// </summary>
	internal unsafe static void OnDisconnect(dallevik.ConnectionBase* connection)
	{
		if (connection != null)
		{
			DALLEVIK.i61850.ConnectionBase connectionBase = DALLEVIK.i61850.ConnectionBase.FindConnection(connection);
			if (connectionBase != null)
			{
				connectionBase.FireDisconnect();
			}
		}
	}

	internal unsafe static tm* GmTime17(long* _Time)
	{
		return _gmtime64(_Time);
	}

	internal unsafe static long MakeGmTime17(tm* _Tm)
	{
		return _mkgmtime64(_Tm);
	}

	internal unsafe static tm* GmTime18(long* _Time)
	{
		return _gmtime64(_Time);
	}

	internal unsafe static long MakeGmTime18(tm* _Tm)
	{
		return _mkgmtime64(_Tm);
	}

	/// <summary>
	/// Unlike OnDisconnect, the connect event is raised through a static method that receives the
	/// found object.
	/// </summary>
	internal unsafe static void OnConnect(dallevik.ConnectionBase* connection)
	{
		if (connection != null)
		{
			DALLEVIK.i61850.ConnectionBase connectionBase = DALLEVIK.i61850.ConnectionBase.FindConnection(connection);
			if (connectionBase != null)
			{
				DALLEVIK.i61850.ConnectionBase.FireConnect(connectionBase);
			}
		}
	}

	internal unsafe static tm* GmTime19(long* _Time)
	{
		return _gmtime64(_Time);
	}

	internal unsafe static long MakeGmTime19(tm* _Tm)
	{
		return _mkgmtime64(_Tm);
	}

	internal unsafe static uint GetFrSize(dallevik.fr* s)
	{
		return (uint)(*(int*)((byte*)s + 4));
	}

	internal unsafe static tm* GmTime20(long* _Time)
	{
		return _gmtime64(_Time);
	}

	internal unsafe static long MakeGmTime20(tm* _Tm)
	{
		return _mkgmtime64(_Tm);
	}

	/// <summary>
	/// Maps the native data set and attribute to managed objects through the client's ObjMngr.
	/// </summary>
	internal unsafe static void OnTase2PointChangeFunc(dallevik.Tase2Client* cc, dallevik.Tase2DataSet* ds, dallevik.Tase2DataAttribute* da)
	{
		if (cc != null)
		{
			DALLEVIK.i61850.Tase2Client client = (DALLEVIK.i61850.Tase2Client)DALLEVIK.i61850.ConnectionBase.FindConnection((dallevik.ConnectionBase*)cc);
			if (client != null)
			{
				DALLEVIK.i61850.Tase2DataSet tase2DataSet = null;
				DALLEVIK.i61850.Tase2DataAttribute tase2DataAttribute = null;
				if (ds != null)
				{
					// The as cast yields null when the object manager returns nothing or an object
					// of another type.
					tase2DataSet = (client.ObjMngr.GetObject((dallevik.Node*)ds) as DALLEVIK.i61850.Tase2DataSet);
				}
				if (da != null)
				{
					tase2DataAttribute = (client.ObjMngr.GetObject((dallevik.Node*)da) as DALLEVIK.i61850.Tase2DataAttribute);
				}
				// The event is raised even when one or both of the arguments ended up null.
				client.FireOnPointChange(tase2DataSet, tase2DataAttribute);
			}
		}
	}

	/// <summary>
	/// Resolves ds in the same way as OnTase2PointChangeFunc and raises the start event even when
	/// the result is null.
	/// </summary>
	internal unsafe static void OnTase2StartDSTransferSetDataSet(dallevik.Tase2Client* cc, dallevik.Tase2DataSet* ds)
	{
		if (cc != null)
		{
			DALLEVIK.i61850.Tase2Client client = (DALLEVIK.i61850.Tase2Client)DALLEVIK.i61850.ConnectionBase.FindConnection((dallevik.ConnectionBase*)cc);
			if (client != null)
			{
				DALLEVIK.i61850.Tase2DataSet tase2DataSet = null;
				if (ds != null)
				{
					tase2DataSet = (client.ObjMngr.GetObject((dallevik.Node*)ds) as DALLEVIK.i61850.Tase2DataSet);
				}
				client.FireStartDSTransferSetDataSetEvent(tase2DataSet);
			}
		}
	}

	/// <summary>
	/// Follows the same resolution as the start callback, but raises the end event.
	/// </summary>
	internal unsafe static void OnTase2EndDSTransferSetDataSet(dallevik.Tase2Client* cc, dallevik.Tase2DataSet* ds)
	{
		if (cc != null)
		{
			DALLEVIK.i61850.Tase2Client client = (DALLEVIK.i61850.Tase2Client)DALLEVIK.i61850.ConnectionBase.FindConnection((dallevik.ConnectionBase*)cc);
			if (client != null)
			{
				DALLEVIK.i61850.Tase2DataSet tase2DataSet = null;
				if (ds != null)
				{
					tase2DataSet = (client.ObjMngr.GetObject((dallevik.Node*)ds) as DALLEVIK.i61850.Tase2DataSet);
				}
				client.FireEndDSTransferSetDataSetEvent(tase2DataSet);
			}
		}
	}

	/// <summary>
	/// Uses the same numeric cast to the managed status enum as StatusFunc, for Tase2Client.
	/// </summary>
	internal unsafe static void StatusTase2Func(dallevik.Tase2Client* cc, dallevik.ConnectionStatus status, void* pUserData)
	{
		if (cc != null)
		{
			DALLEVIK.i61850.Tase2Client client = (DALLEVIK.i61850.Tase2Client)DALLEVIK.i61850.ConnectionBase.FindConnection((dallevik.ConnectionBase*)cc);
			if (client != null)
			{
				client.FireStatusEvent((DALLEVIK.i61850.ClientDefines.ConnectionStatus)status);
			}
		}
	}

	/// <summary>
	/// Uses the same numeric cast as StatusFunc, but raises the logical-device event on a
	/// Tase2Client.
	/// </summary>
	internal unsafe static void LogicalTase2DeviceStatusFunc(dallevik.Tase2Client* cc, dallevik.ConnectionStatus status, void* pUserData)
	{
		if (cc != null)
		{
			DALLEVIK.i61850.Tase2Client client = (DALLEVIK.i61850.Tase2Client)DALLEVIK.i61850.ConnectionBase.FindConnection((dallevik.ConnectionBase*)cc);
			if (client != null)
			{
				client.FireLogicalDeviceStatusEvent((DALLEVIK.i61850.ClientDefines.ConnectionStatus)status);
			}
		}
	}

	/// <summary>
	/// Zeroes s before calling bzo, so bzo never sees leftover words in s; that is left to copy
	/// from, and s is returned.
	/// </summary>
	[SpecialName]
	internal unsafe static dallevik.ax* CopyConstructAx(dallevik.ax* s, dallevik.ax* that)
	{
		*(int*)s = 0;
		*(int*)((byte*)s + 4) = 0;
		*(int*)((byte*)s + 8) = 0;
		bzo(s, that);
		return s;
	}

	/// <summary>
	/// Wraps the same CRT conversion as GmTime1.
	/// </summary>
	internal unsafe static tm* GmTime21(long* _Time)
	{
		return _gmtime64(_Time);
	}

	internal unsafe static long MakeGmTime21(tm* _Tm)
	{
		return _mkgmtime64(_Tm);
	}

	/// <summary>
	/// Wraps the same CRT conversion as GmTime1, so its result has the same lifetime and null
	/// rules.
	/// </summary>
	internal unsafe static tm* GmTime22(long* _Time)
	{
		return _gmtime64(_Time);
	}
}
