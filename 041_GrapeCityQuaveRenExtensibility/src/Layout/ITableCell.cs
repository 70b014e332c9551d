namespace GrapeCity.QuaveRen.Extensibility.Layout
{
    /// <summary>
    /// Represents table cell.
    /// </summary>
    [System.Obsolete("Use IGridCell instead", true)]
    public interface ITableCell
    {
        /// <summary>
        /// Gets cell type.
        /// </summary>
        TableElementType CellType { get; }

        /// <summary>
        /// Row span.
        /// </summary>
        int RowSpan { get; }

        /// <summary>
        /// Column span.
        /// </summary>
        int ColumnSpan { get; }
        
        /// <summary>
        /// Content of the cell.
        /// </summary>
        ILayoutArea Content { get; }
    }
}
