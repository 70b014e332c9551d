namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Specifies the location of tick marks.
    /// </summary>
    public enum CrossBetween
    {
        /// <summary>
        /// Specifies that the tick marks will be between categories.
        /// </summary>
        Between,
        /// <summary>
        /// Specifies that the tick marks will be on the center of categories.
        /// </summary>
        Midpoint,
    }
}
