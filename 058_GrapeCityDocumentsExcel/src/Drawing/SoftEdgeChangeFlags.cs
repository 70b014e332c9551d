/*
 * Two soft-edge change bits; Radius | Type is 3.
 */
using System;

namespace GrapeCity.Documents.Excel.Drawing
{
    [Flags]
    internal enum SoftEdgeChangeFlags
    {
        Radius = 1,
        Type = 2
    }
}
