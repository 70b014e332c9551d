namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Specifies the bins type.
    /// Applies only to Histogram series.
    /// </summary>
    public enum BinsType
    {
        /// <summary>
        /// Specifies the automatic type.
        /// </summary>
        Automatic,
        /// <summary>
        /// Specifies the categorical type.
        /// </summary>
        Categorical,
        /// <summary>
        /// Specifies the manual type.
        /// </summary>
        Manual,
        /// <summary>
        /// Specifies the bin size type.
        /// </summary>
        BinSize,
        /// <summary>
        /// Specifies the bin count type.
        /// </summary>
        BinCount,
    }
}
