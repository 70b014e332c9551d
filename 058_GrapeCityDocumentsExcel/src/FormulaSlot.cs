namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Specifies the index of the formula property of the IValidation object returned by DataValidation.Add.
    /// </summary>
    internal enum FormulaSlot
    {
        /// <summary>
        /// Specifies the first formula.
        /// </summary>
        Formula1,
        /// <summary>
        /// Specifies the second formula.
        /// </summary>
        Formula2
    }
}
