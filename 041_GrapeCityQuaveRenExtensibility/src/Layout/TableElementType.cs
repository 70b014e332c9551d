namespace GrapeCity.QuaveRen.Extensibility.Layout
{
    /// <summary>
    /// Represents status of table layout area.
    /// </summary>
    [System.Obsolete("Use IGrid.GetCellAt() instead", true)]
    public enum TableElementType
    {
        /// <summary>
        /// Represents an unknown element.
        /// </summary>
        TableUnknown,

        /// <summary>
        /// Represents row that belongs to table header.
        /// </summary>
        TableHeader,

        /// <summary>
        /// Represents row that belongs to table footer.
        /// </summary>
        TableFooter,

        /// <summary>
        /// Represents row that belongs to table detail.
        /// </summary>
        TableDetail,

        /// <summary>
        /// Represents row that corresponds to Table's No Rows section if available
        /// </summary>
        TableEmpty
    }
}
