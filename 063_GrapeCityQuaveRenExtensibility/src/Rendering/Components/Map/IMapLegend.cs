using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map
{
    /// <summary>
    /// Represents the legend of a Map for rendering.
    /// </summary>
    public interface IMapLegend : IMapDockableSubItem
    {
        /// <summary>
        /// Name, caption and title style of the legend.
        /// </summary>
        string Name { get; }
        string Caption { get; }
        /// <summary>
        /// Style used for the legend title.
        /// </summary>
        IStyle TitleStyle { get; }
        // Separator
        MapLegendTitleSeparator TitleSeparator { get; }
        // SeparatorColor
        string TitleSeparatorColor { get; }
        // Items
        IEnumerable<IMapLegendItem> LegendItems { get; }
        // Layout
        MapLegendLayout LegendLayout { get; }
        // InterlaceRows
        bool InterlacedRows { get; }
        // InterlaceRowsColor
        string InterlacedRowsColor { get; }
        // TextWrapThreshold
        int TextWrapThreshold { get; }
        // AutoFitTextDisabled
        bool AutoFitText { get; }
        // MinFontSize
        GrapeCity.QuaveRen.PageReportModel.Length MinFontSize { get; }
        // EquallySpacedItems
        bool EquallySpacedItems { get; }
    }
}
