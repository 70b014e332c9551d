namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Specifies the category type.
    /// </summary>
    public enum CategoryType
    {
        /// <summary>
        /// Specifies the automatic scale type.
        /// </summary>
        AutomaticScale,
        /// <summary>
        /// Specifies the category scale type.
        /// </summary>
        CategoryScale,
        /// <summary>
        /// Specifies the time scale type.
        /// </summary>
        TimeScale,
        /// <summary>
        /// Specifies the unspecified type.
        /// </summary>
        Unspecified,
    }
}
