namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// PivotTable report layout. Members take implicit values in declaration order, so inserting
    /// one renumbers those after it.
    /// </summary>
    public enum LayoutRowType
    {
        /// <summary>
        /// Nested PivotTable report layout.
        /// </summary>
        CompactRow,
        /// <summary>
        /// Tabular PivotTable report layout.
        /// </summary>
        TabularRow,
        /// <summary>
        /// Outline PivotTable report layout.
        /// </summary>
        OutlineRow
    }
}
