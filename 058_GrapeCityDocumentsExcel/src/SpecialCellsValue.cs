namespace GrapeCity.Documents.Excel
{
    using System;

    /// <summary>
    /// Flags enum: constant kinds combine with |. All four together are 1 | 2 | 4 | 0x10 = 0x17.
    /// </summary>
    [Flags]
    /// <summary>
    /// Cells containing a constant are broken down by number, text, logical value, or error. (See "Examples" for an example of how to break down constant formulas into groups.)
    /// </summary>
    public enum SpecialCellsValue
    {
        /// <summary>
        /// Errors is 0x10 (16), not the next power of two after Logical (4), so do not derive these
        /// bits from position.
        /// </summary>
        Errors = 0x10,
        Logical = 4,
        Numbers = 1,
        TextValues = 2
    }
}
