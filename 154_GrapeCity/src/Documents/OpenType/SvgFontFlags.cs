/*
 * Five combinable single-bit flags; all of them together equal 31.
 */
using System;

namespace GrapeCity.Documents.OpenType
{
    [Flags]
    internal enum SvgFontFlags
    {
        None = 0,
        Flag1 = 1 << 0,
        Flag2 = 1 << 1,
        Flag4 = 1 << 2,
        Flag8 = 1 << 3,
        Flag16 = 1 << 4
    }
}
