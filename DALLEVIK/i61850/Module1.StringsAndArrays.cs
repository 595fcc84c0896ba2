/*
 * Implements a small narrow-string type and many growable arrays directly over raw memory, with
 * thin wrappers for CRT time conversion, COM strings and variants, wide strings and exception
 * objects. A string (aw) is a buffer pointer followed by a word: the low 27 bits cache the length
 * and the top five bits give the allocation as a power of two. AssignString, CopyString and
 * GetLength keep that word in step with the buffer, and GetWritableBuffer marks the length unknown
 * so that GetLength recomputes it. Arrays hold a pointer, a count at offset 4 and a capacity at
 * offset 8. InitArray must run first, because the Destroy and Release overloads free the block
 * only when capacity is nonzero. Strings that are freed or moved out are left with a null buffer
 * and the unknown-length marker, so they can be assigned again.
 */
using System.Windows.Forms;

internal partial class Module1
{
    // Low 27 bits of a string's second field hold its length; this value marks an unknown length.
    private const uint LengthMask = 0x07FFFFFF;

    /// <summary>
    /// Converts a 64-bit time value to UTC broken-down time through the CRT; the returned tm is
    /// owned by the CRT, not by the caller.
    /// </summary>
    internal static unsafe tm* GmTime(long* _Time)
    {
        return _gmtime64(_Time);
    }

    /// <summary>
    /// Reverses GmTime: it treats the fields as UTC and returns seconds since the epoch through
    /// _mkgmtime64, which reports failure as -1.
    /// </summary>
    internal static unsafe long MkGmTime(tm* _Tm)
    {
        return _mkgmtime64(_Tm);
    }

    /// <summary>
    /// Sets the length bits to LengthMask and keeps the allocation bits, so the next GetLength
    /// rescans the buffer instead of trusting a cached length that in-place writes may have made
    /// stale.
    /// </summary>
    internal static unsafe sbyte* GetWritableBuffer(dallevik.aw* s)
    {
        uint* bits = (uint*)((byte*)s + 4);
        *bits = (*bits & ~LengthMask) | LengthMask;
        return *(sbyte**)s;
    }

    /// <summary>
    /// The count of these arrays is the word at offset 4, right after the element pointer.
    /// </summary>
    internal static unsafe uint GetCount(dallevik.ax* s)
    {
        return *(uint*)((byte*)s + 4);
    }

    internal static unsafe uint GetCount(dallevik.az* s)
    {
        return *(uint*)((byte*)s + 4);
    }

    internal static unsafe uint GetCount(dallevik.ba* s)
    {
        return *(uint*)((byte*)s + 4);
    }

    internal static unsafe uint GetCount(dallevik.bb* s)
    {
        return *(uint*)((byte*)s + 4);
    }

    /// <summary>
    /// Sets the empty state first because AssignString reads the existing buffer pointer and
    /// allocation bits and would otherwise act on uninitialised memory.
    /// </summary>
    internal static unsafe dallevik.aw* ConstructString(dallevik.aw* s, sbyte* str)
    {
        *(sbyte**)s = null;
        *(uint*)((byte*)s + 4) = LengthMask;
        AssignString(s, str);
        return s;
    }

    /// <summary>
    /// The old count becomes the new element's index, and Resize grows the count by one. Each
    /// string takes 8 bytes, so with 3 items present the copy lands at byte offset 24. Returns the
    /// new element.
    /// </summary>
    internal static unsafe dallevik.aw* AddString(dallevik.ay* s, sbyte** val)
    {
        uint index = *(uint*)((byte*)s + 4);
        Resize(s, index + 1u);
        dallevik.aw* item = (dallevik.aw*)(*(byte**)s + index * 8u);
        AssignString(item, *val);
        return item;
    }

    internal static unsafe void MoveString(dallevik.aw* s, dallevik.aw* other)
    {
        // A self-move would free the very buffer it is about to take over, so it is skipped.
        if (s != other)
        {
            // Transfers ownership. The target's old buffer is freed, then the target takes the
            // source's pointer and length word. The source is reset to null with the unknown
            // marker so that it never frees the moved buffer.
            sbyte* buffer = *(sbyte**)s;
            if (buffer != null)
            {
                free(buffer);
                *(sbyte**)s = null;
            }
            *(uint*)((byte*)s + 4) = LengthMask;
            *(sbyte**)s = *(sbyte**)other;
            *(uint*)((byte*)s + 4) = *(uint*)((byte*)other + 4);
            *(sbyte**)other = null;
            *(uint*)((byte*)other + 4) = LengthMask;
        }
    }

    /// <summary>
    /// Initialises the raw memory at ptr as an empty string, then moves source into it, leaving
    /// source empty.
    /// </summary>
    internal static unsafe void ConstructMovedString(dallevik.cg* s, void* ptr, dallevik.aw* source)
    {
        dallevik.aw* target = (dallevik.aw*)ptr;
        bool constructed = false;
        try
        {
            if (ptr != null)
            {
                *(sbyte**)ptr = null;
                *(uint*)((byte*)ptr + 4) = LengthMask;
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(target, ptr);
            }
        }
        MoveString(target, source);
    }

    /// <summary>
    /// Placement form: it ignores size and returns _Where unchanged, so construction happens in
    /// memory the caller already holds.
    /// </summary>
    internal static unsafe void* @new(uint size, void* _Where)
    {
        return _Where;
    }

    /// <summary>
    /// Placement release; it frees nothing.
    /// </summary>
    internal static unsafe void delete(void* s, void* t)
    {
    }

    /// <summary>
    /// Keeps the buffer: writes a terminator and zeroes the length but keeps the allocation bits,
    /// so a later AssignString of up to allocated-minus-one characters reuses the storage. A null
    /// buffer is left untouched and keeps its previous length word.
    /// </summary>
    internal static unsafe void ClearString(dallevik.aw* s)
    {
        sbyte* buffer = *(sbyte**)s;
        if (buffer != null)
        {
            buffer[0] = 0;
            *(uint*)((byte*)s + 4) &= ~LengthMask;
        }
    }

    /// <summary>
    /// Clears one element exactly as ClearString does; s is not read.
    /// </summary>
    internal static unsafe void ClearElement(dallevik.ch* s, dallevik.aw* item)
    {
        sbyte* buffer = *(sbyte**)item;
        if (buffer != null)
        {
            buffer[0] = 0;
            *(uint*)((byte*)item + 4) &= ~LengthMask;
        }
    }

    /// <summary>
    /// bot runs with the new size first. Then slots from size up to the count field are cleared
    /// with their buffers kept, and only after that is the count written. Example: shrinking from 5
    /// to 3 clears items 3 and 4, while growing runs no loop.
    /// </summary>
    internal static unsafe void Resize(dallevik.ay* s, uint size)
    {
        bot(s, size);
        for (uint i = size; i < *(uint*)((byte*)s + 4); i++)
        {
            ClearString((dallevik.aw*)(*(byte**)s + i * 8u));
        }
        *(uint*)((byte*)s + 4) = size;
    }

    internal static unsafe uint GetCount(dallevik.ay* s)
    {
        return *(uint*)((byte*)s + 4);
    }

    /// <summary>
    /// Returns the string to its constructed state: null pointer and unknown length.
    /// </summary>
    internal static unsafe void DestroyString(dallevik.aw* s)
    {
        sbyte* buffer = *(sbyte**)s;
        if (buffer != null)
        {
            free(buffer);
            *(sbyte**)s = null;
        }
        *(uint*)((byte*)s + 4) = LengthMask;
    }

    /// <summary>
    /// Does what DestroyString does, and when bit 0 of flags is set it also passes the string's own
    /// memory to delete. s is returned either way.
    /// </summary>
    internal static unsafe void* DeleteString(dallevik.aw* s, uint flags)
    {
        sbyte* buffer = *(sbyte**)s;
        if (buffer != null)
        {
            free(buffer);
            *(sbyte**)s = null;
        }
        *(uint*)((byte*)s + 4) = LengthMask;
        if ((flags & 1u) != 0u)
        {
            delete((void*)s);
        }
        return s;
    }

    /// <summary>
    /// Nulls the pointer after freeing, so a second call does nothing.
    /// </summary>
    internal static unsafe void FreePointer(dallevik.aw** ptr)
    {
        if (*ptr != null)
        {
            free(*ptr);
            *ptr = null;
        }
    }

    /// <summary>
    /// Uses capacity, not count, as the bound because slots past the count may still hold buffers
    /// kept by Resize. Every slot is destroyed, then the block is freed and count and capacity are
    /// reset. An array with zero capacity is left as it is.
    /// </summary>
    internal static unsafe void ClearArray(dallevik.ay* s)
    {
        uint capacity = *(uint*)((byte*)s + 8);
        if (capacity != 0u)
        {
            for (uint i = 0u; i < *(uint*)((byte*)s + 8); i++)
            {
                DestroyString((dallevik.aw*)(*(byte**)s + i * 8u));
            }
            void* items = *(void**)s;
            if (items != null)
            {
                free(items);
                *(void**)s = null;
            }
            *(uint*)((byte*)s + 4) = 0u;
            *(uint*)((byte*)s + 8) = 0u;
        }
    }

    internal static unsafe void DestroyArray(dallevik.ay* s)
    {
        ClearArray(s);
    }

    /// <summary>
    /// Zeroes pointer, count and capacity; the Destroy overloads read capacity to decide whether to
    /// free, so this must come first.
    /// </summary>
    internal static unsafe dallevik.ay* InitArray(dallevik.ay* s)
    {
        *(void**)s = null;
        *(uint*)((byte*)s + 4) = 0u;
        *(uint*)((byte*)s + 8) = 0u;
        return s;
    }

    internal static unsafe dallevik.aw* ConstructString(dallevik.aw* s)
    {
        *(sbyte**)s = null;
        *(uint*)((byte*)s + 4) = LengthMask;
        return s;
    }

    /// <summary>
    /// Decodes the top five bits as a power of two. Example: the word 0x20000003 holds 4 there, so
    /// 16 bytes are allocated and a length of 3 is cached.
    /// </summary>
    internal static unsafe uint GetAllocatedSize(dallevik.aw* s)
    {
        return 1u << (int)(*(uint*)((byte*)s + 4) >> 27);
    }

    internal static unsafe uint GetAllocationBits(dallevik.aw* s)
    {
        return *(uint*)((byte*)s + 4) >> 27;
    }

    /// <summary>
    /// Counts significant bits by shifting right until zero: 16 gives 5, 15 gives 4 and 0 gives 0.
    /// s is not read.
    /// </summary>
    internal static unsafe uint GetBitCount(dallevik.aw* s, uint size)
    {
        uint bits = 0u;
        while (size != 0u)
        {
            size = size >> 1;
            bits = bits + 1u;
        }
        return bits;
    }

    /// <summary>
    /// C# uses only the low five bits of the shift count, so exponents of 32 or more wrap around.
    /// </summary>
    internal static unsafe uint ToAllocatedSize(dallevik.aw* s, uint pAllocated)
    {
        return 1u << (int)pAllocated;
    }

    /// <summary>
    /// The low 27 bits are masked before adding, so the add acts like an or. Only the low five bits
    /// of pAllocated survive the shift.
    /// </summary>
    internal static unsafe void SetAllocationBits(dallevik.aw* s, uint pAllocated)
    {
        uint* bits = (uint*)((byte*)s + 4);
        *bits = (*bits & LengthMask) + (pAllocated << 27);
    }

    /// <summary>
    /// May return LengthMask itself, meaning unknown; GetLength resolves it.
    /// </summary>
    internal static unsafe uint GetStoredLength(dallevik.aw* s)
    {
        return *(uint*)((byte*)s + 4) & LengthMask;
    }

    /// <summary>
    /// Truncates pLen to 27 bits and leaves the exponent alone; passing LengthMask marks the length
    /// unknown.
    /// </summary>
    internal static unsafe void SetStoredLength(dallevik.aw* s, uint pLen)
    {
        uint* bits = (uint*)((byte*)s + 4);
        *bits = (*bits & ~LengthMask) | (pLen & LengthMask);
    }

    internal static unsafe void FreePointer(sbyte** ptr)
    {
        if (*ptr != null)
        {
            free(*ptr);
            *ptr = null;
        }
    }

    /// <summary>
    /// Frees and resets exactly as DestroyString does.
    /// </summary>
    internal static unsafe void ReleaseString(dallevik.aw* s)
    {
        sbyte* buffer = *(sbyte**)s;
        if (buffer != null)
        {
            free(buffer);
            *(sbyte**)s = null;
        }
        *(uint*)((byte*)s + 4) = LengthMask;
    }

    internal static unsafe dallevik.aw* AssignString(dallevik.aw* s, sbyte* str)
    {
        uint* bits = (uint*)((byte*)s + 4);
        // A null source frees the buffer and resets the string to empty.
        if (str == null)
        {
            sbyte* current = *(sbyte**)s;
            if (current != null)
            {
                free(current);
                *(sbyte**)s = null;
            }
            *bits = LengthMask;
            return s;
        }

        sbyte* source = str;
        sbyte* buffer = *(sbyte**)s;
        // Fast path: with a buffer present, copies byte by byte up to the allocated size and, at
        // the terminator, caches the copied count less one. Example: an 8-byte buffer given "abc"
        // copies four bytes and caches length 3.
        if (buffer != null)
        {
            sbyte* dest = buffer;
            sbyte* end = buffer + (1 << (int)(*bits >> 27));
            while (dest != end)
            {
                sbyte c = *source;
                *dest = c;
                dest++;
                source++;
                if (c == 0)
                {
                    *bits = (*bits & ~LengthMask) | ((uint)(source - str - 1) & LengthMask);
                    return s;
                }
            }
        }

        // Reached when there is no buffer or str did not fit. source has already moved past the
        // scanned bytes, so that count is added to dcb's result for the remainder. Example: a
        // 4-byte buffer leaves source 4 bytes in.
        uint length = dcb(source) + (uint)(source - str);
        uint allocation = length;
        // An empty string still passes 1 to bpn rather than 0.
        if (allocation == 0u)
        {
            allocation = 1u;
        }
        bpn(s, allocation, true);
        // dce is given str from its start, not from where the scan stopped.
        dce(*(sbyte**)s, str);
        *bits = (*bits & ~LengthMask) | (length & LengthMask);
        return s;
    }

    internal static unsafe dallevik.aw* SetString(dallevik.aw* s, sbyte* str)
    {
        return AssignString(s, str);
    }

    /// <summary>
    /// Returns null for a string that has no buffer.
    /// </summary>
    internal static unsafe sbyte* GetBuffer(dallevik.aw* s)
    {
        return *(sbyte**)s;
    }

    /// <summary>
    /// Same conversion as GmTime.
    /// </summary>
    internal static unsafe tm* GmTimeAlt(long* _Time)
    {
        return _gmtime64(_Time);
    }

    /// <summary>
    /// Same conversion as MkGmTime.
    /// </summary>
    internal static unsafe long MkGmTimeAlt(tm* _Tm)
    {
        return _mkgmtime64(_Tm);
    }

    internal static unsafe uint GetLength(dallevik.aw* s)
    {
        uint* bits = (uint*)((byte*)s + 4);
        // When the length bits hold LengthMask, dcb on the buffer supplies the length and the
        // result is cached, so later calls skip the scan. Cached lengths are limited to 27 bits.
        if ((*bits & LengthMask) == LengthMask)
        {
            uint length = dcb(*(sbyte**)s);
            *bits = (*bits & ~LengthMask) | (length & LengthMask);
        }
        return *bits & LengthMask;
    }

    internal static unsafe uint GetCount(dallevik.cn* s)
    {
        return *(uint*)((byte*)s + 4);
    }

    /// <summary>
    /// True only when no buffer exists; a string emptied by ClearString still has one and reports
    /// false.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsNull(dallevik.aw* s)
    {
        return *(sbyte**)s == null;
    }

    internal static unsafe std._Exception_ptr* CopyExceptionPtr(std._Exception_ptr* s, std._Exception_ptr* _Rhs)
    {
        __ExceptionPtrCopy(s, _Rhs);
        return s;
    }

    /// <summary>
    /// memmove counts bytes, so the character count is doubled: 5 chars move 10 bytes. memmove
    /// handles overlapping ranges.
    /// </summary>
    internal static unsafe char* wmemmove(char* _S1, char* _S2, uint _N)
    {
        return (char*)memmove(_S1, _S2, _N << 1);
    }

    /// <summary>
    /// Same byte doubling as wmemmove.
    /// </summary>
    internal static unsafe char* MoveChars(char* _First1, char* _First2, uint _Count)
    {
        return (char*)memmove(_First1, _First2, _Count << 1);
    }

    internal static unsafe void AssignChar(char* _Left, char* _Right)
    {
        *_Left = *_Right;
    }

    /// <summary>
    /// Copies the parent's first pointer-sized field into the iterator; a null parent leaves the
    /// iterator unchanged.
    /// </summary>
    internal static unsafe void InitIterator(std._Iterator_base12* s, std._Container_base12* _Parent)
    {
        if (_Parent != null)
        {
            *(void**)s = *(void**)_Parent;
        }
    }

    /// <summary>
    /// Copies nothing and returns s.
    /// </summary>
    internal static unsafe std.dk* Assign(std.dk* s, std.dk* t)
    {
        return s;
    }

    /// <summary>
    /// Hands the object to dft as its base exception type.
    /// </summary>
    internal static unsafe void DestroyException(std.runtime_error* s)
    {
        dft((std.exception*)s);
    }

    /// <summary>
    /// Shares _Right's implementation pointer rather than duplicating it, then passes that pointer
    /// to dfo.
    /// </summary>
    internal static unsafe std.locale* CopyLocale(std.locale* s, std.locale* _Right)
    {
        void* impl = *(void**)_Right;
        *(void**)s = impl;
        dfo(impl);
        return s;
    }

    internal static unsafe void DestroyException(std.system_error* s)
    {
        dft((std.exception*)s);
    }

    internal static unsafe void DestroyException(std.ios_base.failure* s)
    {
        dft((std.exception*)s);
    }

    internal static void CheckResult(int hr)
    {
        // A negative HRESULT means failure and is raised through _com_issue_error; zero and
        // positive codes return normally.
        if (hr < 0)
        {
            _com_issue_error(hr);
        }
    }

    /// <summary>
    /// Shares the source's data block instead of duplicating the text, and atomically bumps the
    /// counter at offset 8 of that block. A null block is shared as null and no count changes.
    /// </summary>
    internal static unsafe _bstr_t* CopyBstr(_bstr_t* target, _bstr_t* source)
    {
        byte* data = *(byte**)source;
        *(byte**)target = data;
        if (data != null)
        {
            InterlockedIncrement((int*)(data + 8));
        }
        return target;
    }

    /// <summary>
    /// Applies the same atomic increment to an existing _bstr_t.
    /// </summary>
    internal static unsafe void AddRef(_bstr_t* s)
    {
        byte* data = *(byte**)s;
        if (data != null)
        {
            InterlockedIncrement((int*)(data + 8));
        }
    }

    /// <summary>
    /// Returns the counter as read again after the increment.
    /// </summary>
    internal static unsafe uint AddRefData(_bstr_t.Data_t* s)
    {
        int* refCount = (int*)((byte*)s + 8);
        InterlockedIncrement(refCount);
        return (uint)*refCount;
    }

    internal static unsafe _variant_t* CopyVariant(_variant_t* s, _variant_t* varSrc)
    {
        // Initialising first gives VariantCopy a valid empty destination to clear; a failed copy
        // is raised through _com_issue_error.
        VariantInit((tagVARIANT*)s);
        int hr = VariantCopy((tagVARIANT*)s, (tagVARIANT*)varSrc);
        if (hr < 0)
        {
            _com_issue_error(hr);
        }
        return s;
    }

    internal static unsafe dallevik.i61850Base.ADAPTERINFO* CopyAdapterInfo(dallevik.i61850Base.ADAPTERINFO* s, dallevik.i61850Base.ADAPTERINFO* that)
    {
        // The structure holds two strings, at offsets 0 and 8, and each is copied with CopyString.
        CopyString((dallevik.aw*)s, (dallevik.aw*)that);
        CopyString((dallevik.aw*)((byte*)s + 8), (dallevik.aw*)((byte*)that + 8));
        return s;
    }

    /// <summary>
    /// Frees only the element block, not the elements; with zero capacity nothing is freed, even if
    /// the pointer is set.
    /// </summary>
    internal static unsafe void DestroyArray(dallevik.ee* s)
    {
        if (*(uint*)((byte*)s + 8) != 0u)
        {
            void* items = *(void**)s;
            if (items != null)
            {
                free(items);
                *(void**)s = null;
            }
            *(uint*)((byte*)s + 4) = 0u;
            *(uint*)((byte*)s + 8) = 0u;
        }
    }

    /// <summary>
    /// Resets to the empty inline state (capacity 7, size 0, a leading terminator) before bsx
    /// copies _Right from position 0 with uint.MaxValue as the count.
    /// </summary>
    internal static unsafe std.dx* CopyWideString(std.dx* s, std.dx* _Right)
    {
        *(uint*)((byte*)s + 20) = 7u;
        *(uint*)((byte*)s + 16) = 0u;
        *(char*)s = '\0';
        bsx(s, _Right, 0u, uint.MaxValue);
        return s;
    }

    internal static unsafe void DestroyWideString(std.dx* s)
    {
        // A capacity of 8 or more means the characters live in a separate block that must be
        // deleted; smaller capacities use the inline storage.
        if (8u <= *(uint*)((byte*)s + 20))
        {
            delete(*(void**)s);
        }
        *(uint*)((byte*)s + 20) = 7u;
        *(uint*)((byte*)s + 16) = 0u;
        *(char*)s = '\0';
    }

    /// <summary>
    /// Reads the size word at offset 16.
    /// </summary>
    internal static unsafe uint GetWideLength(std.dx* s)
    {
        return *(uint*)((byte*)s + 16);
    }

    internal static unsafe dallevik.aw* CopyString(dallevik.aw* s, dallevik.aw* str)
    {
        // A source with no buffer makes s empty and frees any buffer s held.
        if (*(sbyte**)str == null)
        {
            sbyte* buffer = *(sbyte**)s;
            if (buffer != null)
            {
                free(buffer);
                *(sbyte**)s = null;
            }
            *(uint*)((byte*)s + 4) = LengthMask;
        }
        else
        {
            uint sourceBits = *(uint*)((byte*)str + 4);
            uint length = sourceBits & LengthMask;
            // Unknown source length: s is sized from the source's allocation less one, and the
            // unknown marker is copied across for GetLength to resolve later. Example: a source
            // exponent of 4 requests 15.
            if (length == LengthMask)
            {
                bpn(s, (1u << (int)(sourceBits >> 27)) - 1u, true);
            }
            else
            {
                // An empty source copied into a bufferless target first gets bpn with 1 and false,
                // so that s has a buffer for dce to write into.
                if (length == 0u && *(sbyte**)s == null)
                {
                    bpn(s, 1u, false);
                }
                bpn(s, length, true);
            }
            dce(*(sbyte**)s, *(sbyte**)str);
            uint* bits = (uint*)((byte*)s + 4);
            *bits = (*bits & ~LengthMask) | (length & LengthMask);
        }
        return s;
    }

    /// <summary>
    /// Same zeroing as the other InitArray overloads.
    /// </summary>
    internal static unsafe dallevik.fd* InitArray(dallevik.fd* s)
    {
        *(void**)s = null;
        *(uint*)((byte*)s + 4) = 0u;
        *(uint*)((byte*)s + 8) = 0u;
        return s;
    }

    /// <summary>
    /// Frees the block only when capacity is nonzero; the elements are not visited.
    /// </summary>
    internal static unsafe void DestroyArray(dallevik.fd* s)
    {
        if (*(uint*)((byte*)s + 8) != 0u)
        {
            void* items = *(void**)s;
            if (items != null)
            {
                free(items);
                *(void**)s = null;
            }
            *(uint*)((byte*)s + 4) = 0u;
            *(uint*)((byte*)s + 8) = 0u;
        }
    }

    /// <summary>
    /// Must run before GetCount or DestroyArray reads this array.
    /// </summary>
    internal static unsafe dallevik.ax* InitArray(dallevik.ax* s)
    {
        *(void**)s = null;
        *(uint*)((byte*)s + 4) = 0u;
        *(uint*)((byte*)s + 8) = 0u;
        return s;
    }

    internal static unsafe void DestroyArray(dallevik.ax* s)
    {
        if (*(uint*)((byte*)s + 8) != 0u)
        {
            void* items = *(void**)s;
            if (items != null)
            {
                free(items);
                *(void**)s = null;
            }
            *(uint*)((byte*)s + 4) = 0u;
            *(uint*)((byte*)s + 8) = 0u;
        }
    }

    internal static unsafe dallevik.az* InitArray(dallevik.az* s)
    {
        *(void**)s = null;
        *(uint*)((byte*)s + 4) = 0u;
        *(uint*)((byte*)s + 8) = 0u;
        return s;
    }

    internal static unsafe void DestroyArray(dallevik.az* s)
    {
        if (*(uint*)((byte*)s + 8) != 0u)
        {
            void* items = *(void**)s;
            if (items != null)
            {
                free(items);
                *(void**)s = null;
            }
            *(uint*)((byte*)s + 4) = 0u;
            *(uint*)((byte*)s + 8) = 0u;
        }
    }

    /// <summary>
    /// Same zeroed state as every other InitArray.
    /// </summary>
    internal static unsafe dallevik.ff* InitArray(dallevik.ff* s)
    {
        *(void**)s = null;
        *(uint*)((byte*)s + 4) = 0u;
        *(uint*)((byte*)s + 8) = 0u;
        return s;
    }

    internal static unsafe void DestroyArray(dallevik.ff* s)
    {
        if (*(uint*)((byte*)s + 8) != 0u)
        {
            void* items = *(void**)s;
            if (items != null)
            {
                free(items);
                *(void**)s = null;
            }
            *(uint*)((byte*)s + 4) = 0u;
            *(uint*)((byte*)s + 8) = 0u;
        }
    }

    internal static unsafe dallevik.fg* InitArray(dallevik.fg* s)
    {
        *(void**)s = null;
        *(uint*)((byte*)s + 4) = 0u;
        *(uint*)((byte*)s + 8) = 0u;
        return s;
    }

    internal static unsafe void DestroyArray(dallevik.fg* s)
    {
        if (*(uint*)((byte*)s + 8) != 0u)
        {
            void* items = *(void**)s;
            if (items != null)
            {
                free(items);
                *(void**)s = null;
            }
            *(uint*)((byte*)s + 4) = 0u;
            *(uint*)((byte*)s + 8) = 0u;
        }
    }

    internal static unsafe dallevik.fh* InitArray(dallevik.fh* s)
    {
        *(void**)s = null;
        *(uint*)((byte*)s + 4) = 0u;
        *(uint*)((byte*)s + 8) = 0u;
        return s;
    }

    internal static unsafe void DestroyArray(dallevik.fh* s)
    {
        if (*(uint*)((byte*)s + 8) != 0u)
        {
            void* items = *(void**)s;
            if (items != null)
            {
                free(items);
                *(void**)s = null;
            }
            *(uint*)((byte*)s + 4) = 0u;
            *(uint*)((byte*)s + 8) = 0u;
        }
    }

    internal static unsafe dallevik.fi* InitArray(dallevik.fi* s)
    {
        *(void**)s = null;
        *(uint*)((byte*)s + 4) = 0u;
        *(uint*)((byte*)s + 8) = 0u;
        return s;
    }

    internal static unsafe void DestroyArray(dallevik.fi* s)
    {
        if (*(uint*)((byte*)s + 8) != 0u)
        {
            void* items = *(void**)s;
            if (items != null)
            {
                free(items);
                *(void**)s = null;
            }
            *(uint*)((byte*)s + 4) = 0u;
            *(uint*)((byte*)s + 8) = 0u;
        }
    }

    internal static unsafe dallevik.fj* InitArray(dallevik.fj* s)
    {
        *(void**)s = null;
        *(uint*)((byte*)s + 4) = 0u;
        *(uint*)((byte*)s + 8) = 0u;
        return s;
    }

    internal static unsafe void DestroyArray(dallevik.fj* s)
    {
        if (*(uint*)((byte*)s + 8) != 0u)
        {
            void* items = *(void**)s;
            if (items != null)
            {
                free(items);
                *(void**)s = null;
            }
            *(uint*)((byte*)s + 4) = 0u;
            *(uint*)((byte*)s + 8) = 0u;
        }
    }

    internal static unsafe dallevik.fk* InitArray(dallevik.fk* s)
    {
        *(void**)s = null;
        *(uint*)((byte*)s + 4) = 0u;
        *(uint*)((byte*)s + 8) = 0u;
        return s;
    }

    internal static unsafe void DestroyArray(dallevik.fk* s)
    {
        if (*(uint*)((byte*)s + 8) != 0u)
        {
            void* items = *(void**)s;
            if (items != null)
            {
                free(items);
                *(void**)s = null;
            }
            *(uint*)((byte*)s + 4) = 0u;
            *(uint*)((byte*)s + 8) = 0u;
        }
    }

    internal static unsafe dallevik.fl* InitArray(dallevik.fl* s)
    {
        *(void**)s = null;
        *(uint*)((byte*)s + 4) = 0u;
        *(uint*)((byte*)s + 8) = 0u;
        return s;
    }

    internal static unsafe void DestroyArray(dallevik.fl* s)
    {
        if (*(uint*)((byte*)s + 8) != 0u)
        {
            void* items = *(void**)s;
            if (items != null)
            {
                free(items);
                *(void**)s = null;
            }
            *(uint*)((byte*)s + 4) = 0u;
            *(uint*)((byte*)s + 8) = 0u;
        }
    }

    internal static unsafe dallevik.ba* InitArray(dallevik.ba* s)
    {
        *(void**)s = null;
        *(uint*)((byte*)s + 4) = 0u;
        *(uint*)((byte*)s + 8) = 0u;
        return s;
    }

    /// <summary>
    /// Frees the block only; count and capacity are zeroed afterwards so a repeat call does
    /// nothing.
    /// </summary>
    internal static unsafe void DestroyArray(dallevik.ba* s)
    {
        if (*(uint*)((byte*)s + 8) != 0u)
        {
            void* items = *(void**)s;
            if (items != null)
            {
                free(items);
                *(void**)s = null;
            }
            *(uint*)((byte*)s + 4) = 0u;
            *(uint*)((byte*)s + 8) = 0u;
        }
    }

    internal static unsafe dallevik.fm* InitArray(dallevik.fm* s)
    {
        *(void**)s = null;
        *(uint*)((byte*)s + 4) = 0u;
        *(uint*)((byte*)s + 8) = 0u;
        return s;
    }

    /// <summary>
    /// Delegates cleanup to btt instead of freeing here.
    /// </summary>
    internal static unsafe void DestroyArray(dallevik.fm* s)
    {
        btt(s);
    }

    internal static unsafe dallevik.fn* InitArray(dallevik.fn* s)
    {
        *(void**)s = null;
        *(uint*)((byte*)s + 4) = 0u;
        *(uint*)((byte*)s + 8) = 0u;
        return s;
    }

    internal static unsafe void DestroyArray(dallevik.fn* s)
    {
        if (*(uint*)((byte*)s + 8) != 0u)
        {
            void* items = *(void**)s;
            if (items != null)
            {
                free(items);
                *(void**)s = null;
            }
            *(uint*)((byte*)s + 4) = 0u;
            *(uint*)((byte*)s + 8) = 0u;
        }
    }

    /// <summary>
    /// Frees the block only when capacity is nonzero.
    /// </summary>
    internal static unsafe void DestroyArray(dallevik.fp* s)
    {
        if (*(uint*)((byte*)s + 8) != 0u)
        {
            void* items = *(void**)s;
            if (items != null)
            {
                free(items);
                *(void**)s = null;
            }
            *(uint*)((byte*)s + 4) = 0u;
            *(uint*)((byte*)s + 8) = 0u;
        }
    }

    internal static unsafe dallevik.fq* InitArray(dallevik.fq* s)
    {
        *(void**)s = null;
        *(uint*)((byte*)s + 4) = 0u;
        *(uint*)((byte*)s + 8) = 0u;
        return s;
    }

    internal static unsafe void DestroyArray(dallevik.fq* s)
    {
        if (*(uint*)((byte*)s + 8) != 0u)
        {
            void* items = *(void**)s;
            if (items != null)
            {
                free(items);
                *(void**)s = null;
            }
            *(uint*)((byte*)s + 4) = 0u;
            *(uint*)((byte*)s + 8) = 0u;
        }
    }

    /// <summary>
    /// Zeroes pointer, count and capacity.
    /// </summary>
    internal static unsafe dallevik.bb* InitArray(dallevik.bb* s)
    {
        *(void**)s = null;
        *(uint*)((byte*)s + 4) = 0u;
        *(uint*)((byte*)s + 8) = 0u;
        return s;
    }

    internal static unsafe void DestroyArray(dallevik.bb* s)
    {
        if (*(uint*)((byte*)s + 8) != 0u)
        {
            void* items = *(void**)s;
            if (items != null)
            {
                free(items);
                *(void**)s = null;
            }
            *(uint*)((byte*)s + 4) = 0u;
            *(uint*)((byte*)s + 8) = 0u;
        }
    }

    internal static unsafe dallevik.fr* InitArray(dallevik.fr* s)
    {
        *(void**)s = null;
        *(uint*)((byte*)s + 4) = 0u;
        *(uint*)((byte*)s + 8) = 0u;
        return s;
    }

    internal static unsafe void DestroyArray(dallevik.fr* s)
    {
        if (*(uint*)((byte*)s + 8) != 0u)
        {
            void* items = *(void**)s;
            if (items != null)
            {
                free(items);
                *(void**)s = null;
            }
            *(uint*)((byte*)s + 4) = 0u;
            *(uint*)((byte*)s + 8) = 0u;
        }
    }

    internal static unsafe dallevik.fs* InitArray(dallevik.fs* s)
    {
        *(void**)s = null;
        *(uint*)((byte*)s + 4) = 0u;
        *(uint*)((byte*)s + 8) = 0u;
        return s;
    }

    internal static unsafe void DestroyArray(dallevik.fs* s)
    {
        if (*(uint*)((byte*)s + 8) != 0u)
        {
            void* items = *(void**)s;
            if (items != null)
            {
                free(items);
                *(void**)s = null;
            }
            *(uint*)((byte*)s + 4) = 0u;
            *(uint*)((byte*)s + 8) = 0u;
        }
    }

    internal static unsafe dallevik.ft* InitArray(dallevik.ft* s)
    {
        *(void**)s = null;
        *(uint*)((byte*)s + 4) = 0u;
        *(uint*)((byte*)s + 8) = 0u;
        return s;
    }

    internal static unsafe void DestroyArray(dallevik.ft* s)
    {
        if (*(uint*)((byte*)s + 8) != 0u)
        {
            void* items = *(void**)s;
            if (items != null)
            {
                free(items);
                *(void**)s = null;
            }
            *(uint*)((byte*)s + 4) = 0u;
            *(uint*)((byte*)s + 8) = 0u;
        }
    }

    /// <summary>
    /// Frees the block only when capacity is nonzero.
    /// </summary>
    internal static unsafe void DestroyArray(dallevik.fy* s)
    {
        if (*(uint*)((byte*)s + 8) != 0u)
        {
            void* items = *(void**)s;
            if (items != null)
            {
                free(items);
                *(void**)s = null;
            }
            *(uint*)((byte*)s + 4) = 0u;
            *(uint*)((byte*)s + 8) = 0u;
        }
    }

    /// <summary>
    /// Copies nothing and returns s.
    /// </summary>
    internal static unsafe std.fu* Assign(std.fu* s, std.fu* t)
    {
        return s;
    }

    /// <summary>
    /// Ignores _Al and returns s unchanged.
    /// </summary>
    internal static unsafe std.gd* Construct(std.gd* s, std.fw* _Al)
    {
        return s;
    }

    /// <summary>
    /// Has no state to release.
    /// </summary>
    internal static unsafe void Destroy(std.gd* s)
    {
    }

    /// <summary>
    /// Copies nothing and returns s.
    /// </summary>
    internal static unsafe std.fw* Assign(std.fw* s, std.fw* t)
    {
        return s;
    }

    /// <summary>
    /// Release overloads match DestroyArray: the block is freed only when capacity is nonzero, and
    /// count and capacity are then zeroed.
    /// </summary>
    internal static unsafe void ReleaseArray(dallevik.fd* s)
    {
        if (*(uint*)((byte*)s + 8) != 0u)
        {
            void* items = *(void**)s;
            if (items != null)
            {
                free(items);
                *(void**)s = null;
            }
            *(uint*)((byte*)s + 4) = 0u;
            *(uint*)((byte*)s + 8) = 0u;
        }
    }

    internal static unsafe void ReleaseArray(dallevik.ax* s)
    {
        if (*(uint*)((byte*)s + 8) != 0u)
        {
            void* items = *(void**)s;
            if (items != null)
            {
                free(items);
                *(void**)s = null;
            }
            *(uint*)((byte*)s + 4) = 0u;
            *(uint*)((byte*)s + 8) = 0u;
        }
    }

    /// <summary>
    /// bul runs first. Then the fy array at offset 16 is shrunk one item at a time until its count,
    /// the word at offset 20 of s, reaches zero. Each pass takes the pointer found through bvx,
    /// shrinks the array with bvw, writes the new count and deletes the object.
    /// </summary>
    internal static unsafe void DeleteAll(dallevik.fe* s)
    {
        bul(s);
        while (*(uint*)((byte*)s + 20) != 0u)
        {
            dallevik.fy* items = (dallevik.fy*)((byte*)s + 16);
            void* item = *(void**)bvx(items);
            uint count = *(uint*)((byte*)items + 4) - 1u;
            bvw((dallevik.ge*)items, count);
            *(uint*)((byte*)items + 4) = count;
            delete(item);
        }
    }

    /// <summary>
    /// Zeroes pointer, count and capacity.
    /// </summary>
    internal static unsafe dallevik.ge* InitArray(dallevik.ge* s)
    {
        *(void**)s = null;
        *(uint*)((byte*)s + 4) = 0u;
        *(uint*)((byte*)s + 8) = 0u;
        return s;
    }

    /// <summary>
    /// Frees the block only when capacity is nonzero.
    /// </summary>
    internal static unsafe void DestroyArray(dallevik.ge* s)
    {
        if (*(uint*)((byte*)s + 8) != 0u)
        {
            void* items = *(void**)s;
            if (items != null)
            {
                free(items);
                *(void**)s = null;
            }
            *(uint*)((byte*)s + 4) = 0u;
            *(uint*)((byte*)s + 8) = 0u;
        }
    }

    /// <summary>
    /// Same as DestroyArray for this type.
    /// </summary>
    internal static unsafe void ReleaseArray(dallevik.az* s)
    {
        if (*(uint*)((byte*)s + 8) != 0u)
        {
            void* items = *(void**)s;
            if (items != null)
            {
                free(items);
                *(void**)s = null;
            }
            *(uint*)((byte*)s + 4) = 0u;
            *(uint*)((byte*)s + 8) = 0u;
        }
    }

    internal static unsafe void ReleaseArray(dallevik.ff* s)
    {
        if (*(uint*)((byte*)s + 8) != 0u)
        {
            void* items = *(void**)s;
            if (items != null)
            {
                free(items);
                *(void**)s = null;
            }
            *(uint*)((byte*)s + 4) = 0u;
            *(uint*)((byte*)s + 8) = 0u;
        }
    }

    internal static unsafe void ReleaseArray(dallevik.fg* s)
    {
        if (*(uint*)((byte*)s + 8) != 0u)
        {
            void* items = *(void**)s;
            if (items != null)
            {
                free(items);
                *(void**)s = null;
            }
            *(uint*)((byte*)s + 4) = 0u;
            *(uint*)((byte*)s + 8) = 0u;
        }
    }

    internal static unsafe void ReleaseArray(dallevik.fh* s)
    {
        if (*(uint*)((byte*)s + 8) != 0u)
        {
            void* items = *(void**)s;
            if (items != null)
            {
                free(items);
                *(void**)s = null;
            }
            *(uint*)((byte*)s + 4) = 0u;
            *(uint*)((byte*)s + 8) = 0u;
        }
    }

    /// <summary>
    /// Same as DestroyArray for this type.
    /// </summary>
    internal static unsafe void ReleaseArray(dallevik.fi* s)
    {
        if (*(uint*)((byte*)s + 8) != 0u)
        {
            void* items = *(void**)s;
            if (items != null)
            {
                free(items);
                *(void**)s = null;
            }
            *(uint*)((byte*)s + 4) = 0u;
            *(uint*)((byte*)s + 8) = 0u;
        }
    }
}
