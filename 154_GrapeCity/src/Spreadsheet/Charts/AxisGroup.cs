namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Specifies the axes group type.
    /// </summary>
    public enum AxisGroup
    {
        /// <summary>
        /// Specifies the primary axis group.
        /// </summary>
        Primary,
        /// <summary>
        /// Specifies the secondary axis group.
        /// </summary>
        Secondary,
    }
}
