namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Specifies the axis type.
    /// </summary>
    public enum AxisType
    {
        /// <summary>
        /// Specifies the category axis type.
        /// </summary>
        Category,
        /// <summary>
        /// Specifies the series axis type.
        /// </summary>
        Series,
        /// <summary>
        /// Specifies the value axis type.
        /// </summary>
        Value,
    }
}
