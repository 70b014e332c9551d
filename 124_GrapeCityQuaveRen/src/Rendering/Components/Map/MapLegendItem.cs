/*
 * Immutable description of one legend entry: its label, marker size, marker style or image, and
 * style, all fixed by the constructor because the setters are private. Nothing is validated, so a
 * null label, image or style passes through unchanged.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using Length = GrapeCity.QuaveRen.PageReportModel.Length;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
    internal sealed class MapLegendItem : IMapLegendItem
    {
        public MapLegendItem(
            string label, Length size, MapLegendMarkerStyle markerStyle,
            IMapMarkerImage markerImage, IStyle style)
        {
            Label = label;
            Size = size;
            MarkerStyle = markerStyle;
            MarkerImage = markerImage;
            Style = style;
        }

        public Length Size { get; private set; }
        public MapLegendMarkerStyle MarkerStyle { get; private set; }
        public IMapMarkerImage MarkerImage { get; private set; }
        public IStyle Style { get; private set; }
        public string Label { get; private set; }
    }
}
