/*
 * Byte-sized flags that choose border color, style, or both (All is 3).
 */
namespace GrapeCity.Documents.Excel
{
    using System;

    [Flags]
    internal enum BorderParts : byte
    {
        None = 0,
        Color = 1,
        Style = 2,
        All = 3
    }
}
