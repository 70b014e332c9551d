namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix
{
    using Definition.Components;

    /// <summary>
    /// Represents a tablix header.
    /// </summary>
    public interface ITablixHeader
    {
        /// <summary>
        /// Gets the cell contents.
        /// </summary>
        ICellContents CellContents { get; }

        /// <summary>
        /// Gets the header size.
        /// </summary>
        GrapeCity.QuaveRen.PageReportModel.Length Size { get; }

        /// <summary>
        /// Gets the span count.
        /// </summary>
        int SpanCount { get; }
    }
}
