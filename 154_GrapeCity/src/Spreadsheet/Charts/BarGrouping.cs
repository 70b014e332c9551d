namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Specifies the grouping type of Column, Line, Pie, Radar.
    /// </summary>
    public enum BarGrouping
    {
        /// <summary>
        /// Specifies the clustered grouping type.
        /// </summary>
        Clustered,
        /// <summary>
        /// Specifies the stacked grouping type.
        /// </summary>
        Stacked,
        /// <summary>
        /// Specifies the stacked 100 grouping type.
        /// </summary>
        Stacked100,
        /// <summary>
        /// Specifies the standard grouping type.
        /// </summary>
        Standard,
    }
}
