using System;

namespace GrapeCity.Spreadsheet.IO.OpenXml
{
    /// <summary>
    /// Specifies the Excel Formula types.
    /// </summary>
    [Flags]
    internal enum ExcelFormulaTypes : byte
    {
        /// <summary>
        /// Not a formula
        /// </summary>
        None = 0,

        /// <summary>
        /// Normal formula
        /// </summary>
        Formula = 1,

        /// <summary>
        /// shared formula
        /// </summary>
        SharedFormula = 2,

        /// <summary>
        /// array formula
        /// </summary>
        ArrayFormula = 3,

        /// <summary>
        /// Table formula
        /// </summary>
        TableFormula = 4
    }
}
