namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Defines the constants that specify the base context of a reference to a row or column relative to a base cell address.
    /// </summary>
    internal enum FormulaContext
    {
        /// <summary>
        /// Specifies to use the built in default base context of the specific scenario.
        /// </summary>
        Default,

        /// <summary>
        /// Use the context of the cell address or range in which the formula resides. Applies to
        /// formulas for cells and for formulas for named ranges that are local to a worksheet.
        /// </summary>
        CellLocationContext,

        /// <summary>
        /// Use data context for report cell references or named reports. Data context is the path from
        /// the root to the relative report or current named report regardless of the report reference
        /// that hosts it.
        /// </summary>
        DataPathContext,

        /// <summary>
        /// This value is not supported yet.
        /// Pick up the parent report, get the data context of the host report cell or the named report,
        /// and use it as the base context of the relative reference . Applies to an expression in a
        /// report cell or in a named report. or nested sub reports.
        /// </summary>
        RangeOfParent,
        /// <summary>
        /// Use the report root as the base context of the relative reference. Applies to an expression
        /// in a report cell or in a named report.
        /// </summary>
        Root,

        /// <summary>
        /// This value is not supported yet.
        /// This base context is the same as <see cref="Default"/>, with the exception of a report inside spreadsheet.
        /// In that case, <see cref="Merge"/> uses the data context of the workbook as the base of the relative formula
        /// reference only. For other kinds of relative references, this value specifies a regular report
        ///  reference context.
        /// </summary>
        Merge,
        /// <summary>
        /// Has no documentation; its value follows Merge in sequence.
        /// </summary>
        IntersectedWithAnExistReport,
    }
}
