namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table
{
    using Definition.Components;

    /// <summary>
    /// Represents a table row.
    /// </summary>
    public interface ITableRow : IToggleReceiver, IDocumentMapItem
    {
        /// <summary>
        /// Gets the cells of the row.
        /// </summary>
        System.Collections.Generic.IEnumerable<ITableCell> Cells { get; }

        /// <summary>
        /// Gets the row height.
        /// </summary>
        GrapeCity.QuaveRen.PageReportModel.Length Height { get; }

        /// <summary>
        /// Gets a value indicating whether the row has dynamic visibility.
        /// </summary>
        bool HasDynamicVisibility { get; }

        /// <summary>
        /// Gets a value indicating whether the row can shrink to its content (the table layout reads it).
        /// </summary>
        bool CanShrink { get; }
    }
}
