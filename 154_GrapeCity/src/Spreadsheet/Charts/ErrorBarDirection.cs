namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Specifies the error bar direction.
    /// </summary>
    public enum ErrorBarDirection
    {
        /// <summary>
        /// Specifies the x direction.
        /// </summary>
        X,
        /// <summary>
        /// Specifies the y direction.
        /// </summary>
        Y,
    }
}
