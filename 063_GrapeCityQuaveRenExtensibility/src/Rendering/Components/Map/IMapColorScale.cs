using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map
{
    /// <summary>
    /// Represents the color scale of a Map for rendering.
    /// </summary>
    public interface IMapColorScale : IMapDockableSubItem
    {
        /// <summary>
        /// Title and text shown for items that have no data.
        /// </summary>
        IMapColorScaleTitle Title { get; }
        string NoDataText { get; }
        // LabelsBehavior
        MapLabelBehavior LabelBehavior { get; }
        // LabelsPlacement
        MapLabelPlacement LabelPlacement { get; }
        // TickMarkLength
        GrapeCity.QuaveRen.PageReportModel.Length TickMarkLength { get; }
        // BarBorder
        System.Drawing.Color ColorBarBorderColor { get; }
        // GapBetweenRanges
        string RangeGapColor { get; }
        // LabelInterval
        int LabelInterval { get; }
        // HideEndLabels
        bool HideEndLabels { get; }
        // LabelFormat
        string LabelFormat { get; }
        
        // Items
        IEnumerable<IMapColorScaleElement> Elements { get; }
    }
}
