/*
 * Represents one line on a map. Name, shape, visibility, offsets, transparency and shadow go to
 * the spatial-element base, while this class keeps the line's style, width, label, label placement
 * and tooltip. Every value arrives as a Lazy built by the caller, so evaluation happens at the
 * first property read, and a Lazy shared between elements is evaluated only once for all of them.
 */
using System;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
    internal class MapLineElement : MapSpatialElement, IMapLineElement
    {
        private readonly Lazy<GrapeCity.QuaveRen.Extensibility.Rendering.Components.IStyle> _style;
        private readonly Lazy<PageReportModel.Length> _width;
        private readonly Lazy<string> _label;
        private readonly Lazy<MapLineLabelPlacement> _labelPlacement;
        private readonly Lazy<string> _tooltip;

        public MapLineElement(
            string name, GeoShape shape, Lazy<IStyle> style, Lazy<bool> hidden, Lazy<double> offsetX, Lazy<double> offsetY,
            Lazy<PageReportModel.Length> width, Lazy<string> label, Lazy<MapLineLabelPlacement> labelPlacement, Lazy<string> tooltip,
            Lazy<double> transparency, Lazy<double> shadowIntensity)
            : base(name, shape, hidden, offsetX, offsetY, transparency, shadowIntensity)
        {
            _style = style;
            _width = width;
            _label = label;
            _labelPlacement = labelPlacement;
            _tooltip = tooltip;
        }

        /// <summary>
        /// Each getter unwraps its Lazy, so a null Lazy passed in throws here rather than in the
        /// constructor.
        /// </summary>
        public GrapeCity.QuaveRen.Extensibility.Rendering.Components.IStyle Style => _style.Value;
        public PageReportModel.Length Width => _width.Value;
        public string Label => _label.Value;
        public MapLineLabelPlacement LabelPlacement => _labelPlacement.Value;
        public string Tooltip => _tooltip.Value;
    }
}
