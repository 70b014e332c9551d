using System;

namespace GrapeCity.Spreadsheet.Metadata
{
    /// <summary>
    /// Represents Dynamic Array Properties.
    /// </summary>
    [Flags]
    internal enum DynamicArrayProperties
    {
        /// <summary>
        /// Both bits may be set together: 0x3 is a dynamic array whose area is collapsed.
        /// </summary>
        None = 0,
        /// <summary>
        /// Specifies the effective area of the dynamic array formula is collapsed, that is, it is empty or there is a spill error or there is a blocking object above the column header cell.
        /// </summary>
        Collapsed = 0x1,

        /// <summary>
        /// Specifies the dynamic array formula.
        /// </summary>
        Dynamic = 0x2
    }
}
