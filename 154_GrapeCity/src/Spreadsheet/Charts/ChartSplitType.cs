namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Specifies the split type.
    /// </summary>
    public enum ChartSplitType
    {
        /// <summary>
        /// Specifies the position split type.
        /// </summary>
        Position,
        /// <summary>
        /// Specifies the value split type.
        /// </summary>
        Value,
        /// <summary>
        /// Specifies the percent value split type.
        /// </summary>
        PercentValue,
        /// <summary>
        /// Specifies the custom split type.
        /// </summary>
        Custom,
    }
}
