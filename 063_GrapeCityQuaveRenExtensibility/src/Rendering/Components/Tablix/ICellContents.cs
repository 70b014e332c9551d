namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix
{
    /// <summary>
    /// Represents the contents of a cell.
    /// </summary>
    public interface ICellContents
    {
        /// <summary>
        /// Gets the number of spanned columns.
        /// </summary>
        int ColSpan { get; }

        /// <summary>
        /// Gets the number of spanned rows.
        /// </summary>
        int RowSpan { get; }

        /// <summary>
        /// Gets the report item of the cell.
        /// </summary>
        IReportItem ReportItem { get; }
    }
}
