using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
/// <summary>
/// Small hashing and raw memory-view helpers used by the bridge models.
/// </summary>
internal sealed class ContentHelpers
{
    /// <summary>
    /// 32-bit FNV-1a over UTF-16 code units. Null yields 0 and an empty string yields the offset
    /// basis; multiplication wraps in unchecked uint arithmetic.
    /// </summary>
    internal static uint ComputeFnvHash(string? a)
    {
        uint n = default;
        if (a != null)
        {
            n = 2166136261u;
            for (int i = 0; i < a.Length; i++)
            {
                n = ((uint)a[i] ^ n) * 16777619u;
            }
        }
        return n;
    }
    /// <summary>
    /// Views intervalCount consecutive TSource values starting at source as TSource2 elements. The
    /// length is kept as an element count, not scaled by size, so it only lines up when both types
    /// have the same size.
    /// </summary>
    internal static unsafe ReadOnlySpan<TSource2> AsReadOnlySpan<TSource, TSource2>(in TSource source, int intervalCount)
    {
        // .NET Framework's System.Memory has no MemoryMarshal.CreateReadOnlySpan: the view is made over source's address,
        // so source must not move while the span is used (a local or pinned data).
        ReadOnlySpan<TSource2> result = new ReadOnlySpan<TSource2>(Unsafe.AsPointer(ref Unsafe.AsRef(in source)), intervalCount);
        return result;
    }
    /// <summary>
    /// Steps index elements of TSource2 size from source's address; no bounds check is made.
    /// </summary>
    internal static ref TSource2 OffsetRef<TSource, TSource2>(ref TSource source, int index)
    {
        ref TSource2 reference = ref Unsafe.As<TSource, TSource2>(ref source);
        ref TSource2 reference2 = ref Unsafe.Add(ref reference, index);
        return ref reference2;
    }
}
