namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Specifies the sort order of a SortField or ValueSortField object.
    /// </summary>
    public enum SortOrder
    {
        /// <summary>
        /// Specifies ascending order. The items in the sort range are arranged from the lowest value (A) to the highest value (Z).
        /// </summary>
        Ascending,
        /// <summary>
        /// Specifies descending order. When ascending order is in effect, the items in the sort range are arranged from the highest value (Z) to the lowest value (A).
        /// </summary>
        Descending
    }
}
