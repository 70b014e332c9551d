namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Specifies the data label type.
    /// </summary>
    public enum ChartFieldType
    {
        /// <summary>
        /// Specifies the bubble size data label type.
        /// </summary>
        BubbleSize,
        /// <summary>
        /// Specifies the category name data label type.
        /// </summary>
        CategoryName,
        /// <summary>
        /// Specifies the formula data label type.
        /// </summary>
        Formula,
        /// <summary>
        /// Specifies the percentage data label type.
        /// </summary>
        Percentage,
        /// <summary>
        /// Specifies the series name data label type.
        /// </summary>
        SeriesName,
        /// <summary>
        /// Specifies the value data label type.
        /// </summary>
        Value,
        /// <summary>
        /// Specifies the range data label type.
        /// </summary>
        Range,
    }
}
