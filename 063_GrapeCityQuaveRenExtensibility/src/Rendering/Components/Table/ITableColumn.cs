namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table
{
    using Definition.Components;

    /// <summary>
    /// Represents a table column.
    /// </summary>
    public interface ITableColumn : IToggleReceiver
    {
        /// <summary>
        /// Gets the column width.
        /// </summary>
        GrapeCity.QuaveRen.PageReportModel.Length Width { get; }

        /// <summary>
        /// Whether the column takes a share of the table's spare width.
        /// </summary>
        GrapeCity.QuaveRen.PageReportModel.AutoWidth AutoWidth { get; }
    }
}
