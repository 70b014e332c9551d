/*
 * Byte-sized color kind that holds one value at a time; None is 0.
 */
namespace GrapeCity.Documents.Excel
{
    using System;

    internal enum ColorKind : byte
    {
        None = 0,
        Auto = 1,
        RGB = 2,
        Index = 3,
        Theme = 4
    }
}
