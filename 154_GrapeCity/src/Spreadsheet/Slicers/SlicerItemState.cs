/*
 * Item state flags in bits 0 to 3; for example, Data and Selected together make 6.
 */
using System;

namespace GrapeCity.Spreadsheet.Slicers
{
    [Flags]
    public enum SlicerItemState
    {
        None = 0,

        Hover = 1 << 0,
        Data = 1 << 1,
        Selected = 1 << 2,
        Focus = 1 << 3
    }
}
