namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Specifies where the axis crosses the other axis.
    /// </summary>
    public enum Crosses
    {
        /// <summary>
        /// Between minimum and maximum scale value.
        /// </summary>
        AutoZero,
        /// <summary>
        /// Specifies that the axis crosses at maximum scale value.
        /// </summary>
        Maximum,
        /// <summary>
        /// Specifies that the axis crosses at minimum scale value.
        /// </summary>
        Minimum,
    }
}
