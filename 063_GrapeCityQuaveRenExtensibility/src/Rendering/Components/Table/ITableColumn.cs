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
    }
}
