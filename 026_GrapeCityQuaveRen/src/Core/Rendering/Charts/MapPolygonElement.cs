/*
 * Holds a map polygon's display settings as deferred values. The constructor only stores the Lazy
 * wrappers, and each property returns its wrapper's Value, so the work behind a setting runs the
 * first time that property is read and the result is reused after that. Name, shape, visibility,
 * offsets, transparency and shadow intensity are handed to SpatialElementBase. The marker is
 * passed in already built and is returned unchanged.
 */
using System;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal sealed class MapPolygonElement : SpatialElementBase, IMapPolygonElement
	{
		private readonly Lazy<IStyle> _style;
		private readonly Lazy<double> _scaleFactor;
		private readonly Lazy<double> _centerPointOffsetX;
		private readonly Lazy<double> _centerPointOffsetY;
		private readonly Lazy<MapPolygonLabelVisibility> _labelVisibility;
		private readonly Lazy<string> _label;
		private readonly Lazy<MapPolygonLabelPlacement> _labelPlacement;
		private readonly Lazy<string> _tooltip;
		/// <summary>
		/// Unlike the other settings, the marker is not wrapped in Lazy, so Marker always returns
		/// the exact instance given to the constructor.
		/// </summary>
		private readonly IMapMarker _marker;

		/// <summary>
		/// No argument is evaluated here. Each Lazy value is produced only when the matching
		/// property is first read, so a caller can build many elements cheaply and pay only for the
		/// settings that rendering actually reads.
		/// </summary>
		public MapPolygonElement(
			string name,
			GeoShape shape,
			Lazy<IStyle> style,
			Lazy<bool> hidden,
			Lazy<double> offsetX,
			Lazy<double> offsetY,
			Lazy<double> scaleFactor,
			Lazy<MapPolygonLabelVisibility> labelVisibility,
			Lazy<string> label,
			Lazy<MapPolygonLabelPlacement> labelPlacement,
			Lazy<string> tooltip,
			Lazy<double> centerPointOffsetX,
			Lazy<double> centerPointOffsetY,
			IMapMarker marker,
			Lazy<double> transparency,
			Lazy<double> shadowIntensity
		)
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

		/// <summary>
		/// Reading Value on first access runs the wrapper's factory, so any error in producing a
		/// setting shows up here rather than at construction.
		/// </summary>
		public IStyle Style { get { return _style.Value; } }

		public double ScaleFactor { get { return _scaleFactor.Value; } }

		public double CenterPointOffsetX { get { return _centerPointOffsetX.Value; } }

		public double CenterPointOffsetY { get { return _centerPointOffsetY.Value; } }

		public string Label { get { return _label.Value; } }

		public MapPolygonLabelPlacement LabelPlacement { get { return _labelPlacement.Value; } }

		public MapPolygonLabelVisibility LabelVisibility { get { return _labelVisibility.Value; } }

		public string Tooltip { get { return _tooltip.Value; } }

		public IMapMarker Marker { get { return _marker; } }
	}
}
