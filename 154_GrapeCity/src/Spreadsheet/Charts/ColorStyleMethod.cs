namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Specifies the color style method.
    /// </summary>
    public enum ColorStyleMethod
    {
        /// <summary>
        /// Specifies the cycle method.
        /// </summary>
        Cycle,
        /// <summary>
        /// Specifies the within linear method.
        /// </summary>
        WithinLinear,
        /// <summary>
        /// Specifies the across linear method.
        /// </summary>
        AcrossLinear,
        /// <summary>
        /// Specifies the within linear reversed method.
        /// </summary>
        WithinLinearReversed,
        /// <summary>
        /// Specifies the across linear reversed method.
        /// </summary>
        AcrossLinearReversed,
    }
}
