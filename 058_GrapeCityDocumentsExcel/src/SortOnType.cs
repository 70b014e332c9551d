namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// What a sort key compares: values, cell color, font color or icon. Values is 0 and so is the
    /// default.
    /// </summary>
    public enum SortOnType
    {
        /// <summary>
        /// Sorts the sort range by cell values.
        /// </summary>
        Values,
        /// <summary>
        /// Sorts the sort range by background cell color or fill color.
        /// </summary>
        CellColor,
        /// <summary>
        /// Sorts the sort range by font color.
        /// </summary>
        FontColor,
        /// <summary>
        /// Sorts the sort range by cell icon.
        /// </summary>
        CellIcon
    }
}
