namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix
{
    /// <summary>
    /// Represents the body of a tablix.
    /// </summary>
    public interface ITablixBody
    {
        /// <summary>
        /// Gets the columns.
        /// </summary>
        IItemCollection<ITablixColumn> ColumnCollection { get; }

        /// <summary>
        /// Gets the rows.
        /// </summary>
        IItemCollection<ITablixRow> RowCollection { get; }

        /// <summary>
        /// Gets a value indicating whether page breaks of cells are ignored.
        /// </summary>
        bool IgnoreCellPageBreaks { get; }
    }
}
