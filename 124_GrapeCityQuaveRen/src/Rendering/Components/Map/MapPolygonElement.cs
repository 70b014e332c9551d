/*
 * Models a polygon on the map and passes the shared name, shape, visibility, offsets, transparency
 * and shadow settings to MapSpatialElement. Its own style, scaling, center point offsets, label
 * settings and tooltip are Lazy values, each forced on the first read of its property and reused
 * afterwards. The marker is held directly.
 */
using System;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
	internal sealed class MapPolygonElement : MapSpatialElement, IMapPolygonElement
	{
		private readonly Lazy<IStyle> _style;
		private readonly Lazy<double> _scaleFactor;
		private readonly Lazy<double> _centerPointOffsetX;
		private readonly Lazy<double> _centerPointOffsetY;
		private readonly Lazy<MapPolygonLabelVisibility> _labelVisibility;
		private readonly Lazy<string> _label;
		private readonly Lazy<MapPolygonLabelPlacement> _labelPlacement;
		private readonly Lazy<string> _tooltip;
		private readonly IMapMarker _marker;

		/// <summary>
		/// Arguments are matched by position and many share a type, so swapping two
		/// Lazy&lt;double&gt; or Lazy&lt;string&gt; arguments still compiles but mixes up values,
		/// such as label with tooltip or scaleFactor with an offset.
		/// </summary>
		public MapPolygonElement(string name, GeoShape shape, Lazy<IStyle> style, Lazy<bool> hidden, Lazy<double> offsetX, Lazy<double> offsetY, Lazy<double> scaleFactor, Lazy<MapPolygonLabelVisibility> labelVisibility, Lazy<string> label, Lazy<MapPolygonLabelPlacement> labelPlacement, Lazy<string> tooltip, Lazy<double> centerPointOffsetX, Lazy<double> centerPointOffsetY, IMapMarker marker, Lazy<double> transparency, Lazy<double> shadowIntensity)
			: base(name, shape, hidden, offsetX, offsetY, transparency, shadowIntensity)
		{
			_style = style;
			_scaleFactor = scaleFactor;
			_centerPointOffsetX = centerPointOffsetX;
			_centerPointOffsetY = centerPointOffsetY;
			_labelVisibility = labelVisibility;
			_label = label;
			_labelPlacement = labelPlacement;
			_tooltip = tooltip;
			_marker = marker;
		}

		public IStyle Style => _style.Value;
		public double ScaleFactor => _scaleFactor.Value;
		public double CenterPointOffsetX => _centerPointOffsetX.Value;
		public double CenterPointOffsetY => _centerPointOffsetY.Value;
		public string Label => _label.Value;
		public MapPolygonLabelPlacement LabelPlacement => _labelPlacement.Value;
		public MapPolygonLabelVisibility LabelVisibility => _labelVisibility.Value;
		public string Tooltip => _tooltip.Value;
		/// <summary>
		/// Returned as passed in, possibly null, with no deferred evaluation.
		/// </summary>
		public IMapMarker Marker => _marker;
	}
}
