/*
 * Bit flags that combine bitwise, so All (value 3) sets both Labels and Headings.
 */
using System;

namespace GrapeCity.QuaveRen.PageReportModel
{
    [Flags]
    public enum DocumentMapSource
    {
        None = 0,
        Labels = 1,
        Headings = 2,
        All = Labels | Headings,
    }
}
