namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Specifies the error bar type.
    /// </summary>
    public enum ErrorBarType
    {
        /// <summary>
        /// Specifies the custom type.
        /// </summary>
        Custom,
        /// <summary>
        /// Specifies the fixed value type.
        /// </summary>
        FixedValue,
        /// <summary>
        /// Specifies the percentage type.
        /// </summary>
        Percentage,
        /// <summary>
        /// Specifies the standard deviation type.
        /// </summary>
        StandardDeviation,
        /// <summary>
        /// Specifies the standard error type.
        /// </summary>
        StandardError,
        /// <summary>
        /// No error bars (the add-error-bars command removes them).
        /// </summary>
        None,
    }
}
