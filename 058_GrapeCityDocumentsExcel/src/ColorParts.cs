/*
 * Byte-sized flags for color parts; All is 7, with all three bits set.
 */
namespace GrapeCity.Documents.Excel
{
    using System;

    [Flags]
    internal enum ColorParts : byte
    {
        None = 0,
        ColorType = 1,
        Value = 2,
        Tint = 4,
        All = 7
    }
}
