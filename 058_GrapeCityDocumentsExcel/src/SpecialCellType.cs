namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Displays specialized cells on a worksheet.
    /// </summary>
    public enum SpecialCellType
    {
        /// <summary>
        /// Selects all cells with the same conditional format as an active cell.
        /// Valid only when the specify Value is "value and same".
        /// </summary>
        AllFormatConditions,
        /// <summary>
        /// Selects all cells with data validation.
        /// Valid only when the specify Value is "value and same".
        /// </summary>
        AllValidation,
        /// <summary>
        /// Specifies all blank cells.
        /// </summary>
        Blanks,
        /// <summary>
        /// Specifies cells containing notes.
        /// </summary>
        Comments,
        /// <summary>
        /// Specifies all cells containing constant values.
        /// </summary>
        Constants,
        /// <summary>
        /// Specifies all cells containing formulas.
        /// </summary>
        Formulas,
        /// <summary>
        /// Specifies the last cell that contains content.
        /// </summary>
        LastCell,
        /// <summary>
        /// Selects all cells with the same conditional format as an active cell.
        /// Valid only when the specify Value is "value and same".
        /// </summary>
        SameFormatConditions,
        /// <summary>
        /// Selects all cells with data validation.
        /// Valid only when the specify Value is "value and same".
        /// </summary>
        SameValidation,
        /// <summary>
        /// Selects all visible cells.
        /// </summary>
        Visible,
        /// <summary>
        /// Specifies all merge cells.
        /// </summary>
        MergedCells,
        /// <summary>
        /// Specifies cells containing tags.
        /// </summary>
        Tags
    }
}
