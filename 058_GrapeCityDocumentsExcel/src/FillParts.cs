/*
 * Flags for fill parts; All is 7, which covers the three single bits.
 */
namespace GrapeCity.Documents.Excel
{
    using System;

    [Flags]
    internal enum FillParts
    {
        None = 0,
        Foreground = 1,
        Background = 2,
        PatterType = 4,
        All = 7
    }
}
