namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix
{
    using Definition.Components;

    /// <summary>
    /// Represents a tablix column.
    /// </summary>
    public interface ITablixColumn
    {
        /// <summary>
        /// Gets the column width.
        /// </summary>
        GrapeCity.QuaveRen.PageReportModel.Length Width { get; }
    }
}
