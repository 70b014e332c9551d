/*
 * Named map marker: label and placement, marker style and image, offsets, size, style, tooltip,
 * action and visibility.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map
{

    /// <summary>
    /// Represents a map marker.
    /// </summary>
    public interface IMapMarker
    {
        /// <summary>
        /// Name of the marker.
        /// </summary>
        string Name { get; }
        string Label { get; }
        MapMarkerLabelPlacement LabelPlacement { get; }
        MapMarkerStyle MarkerStyle { get; }
        IMapMarkerImage MarkerImage { get; }
        /// <summary>
        /// Offsets are plain doubles, unlike Size, which is a report Length.
        /// </summary>
        double OffsetX { get; }
        double OffsetY { get; }
        GrapeCity.QuaveRen.PageReportModel.Length Size { get; }
        IStyle Style { get; }
        string Tooltip { get; }
        IAction Action { get; }
        bool Hidden { get; }
    }
}
