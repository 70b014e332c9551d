/*
 * Four single-bit ushort flags that combine with |; all four together give 15.
 */
using System;

namespace GrapeCity.Documents.OpenType
{
    [Flags]
    internal enum Alignment2 : ushort
    {
        None = 0,
        Flag1 = 1,
        Flag2 = 1 << 1,
        Flag4 = 1 << 2,
        Flag8 = 1 << 3,
    };
}
