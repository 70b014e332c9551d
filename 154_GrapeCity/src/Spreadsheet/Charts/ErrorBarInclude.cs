namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Specifies the error bar include.
    /// </summary>
    public enum ErrorBarInclude
    {
        /// <summary>
        /// Specifies the both type.
        /// </summary>
        Both,
        /// <summary>
        /// Specifies the negative values type.
        /// </summary>
        NegativeValues,
        /// <summary>
        /// Specifies the positive values type.
        /// </summary>
        PositiveValues,
        /// <summary>
        /// Specifies the none type.
        /// </summary>
        None,
    }
}
