/*
 * Exposes one map marker's settings, each held as a Lazy value so it is computed only when a
 * renderer first reads the matching property and is reused on later reads. The name is fixed at
 * construction, while Action stays open for the caller to assign afterwards.
 */
using System;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
	internal sealed class MapMarker : IMapMarker
	{
		private readonly Lazy<double> _offsetX;
		private readonly Lazy<double> _offsetY;
		private readonly Lazy<Length> _size;
		private readonly Lazy<MapMarkerStyle> _markerStyle;
		private readonly Lazy<IMapMarkerImage> _markerImage;
		private readonly Lazy<IStyle> _style;
		private readonly Lazy<bool> _hidden;
		private readonly Lazy<string> _label;
		private readonly Lazy<MapMarkerLabelPlacement> _labelPlacement;
		private readonly Lazy<string> _tooltip;

		/// <summary>
		/// Each Lazy argument is stored without a null check, so a null one makes the matching
		/// getter throw NullReferenceException on first read. Arguments arrive in a different order
		/// than the fields are declared, so callers must match them by position.
		/// </summary>
		public MapMarker(string name, Lazy<string> label, Lazy<MapMarkerLabelPlacement> labelPlacement, Lazy<MapMarkerStyle> markerStyle, Lazy<IMapMarkerImage> markerImage, Lazy<double> offsetX, Lazy<double> offsetY, Lazy<Length> size, Lazy<IStyle> style, Lazy<string> tooltip, Lazy<bool> hidden)
		{
			Name = name;
			_label = label;
			_labelPlacement = labelPlacement;
			_offsetX = offsetX;
			_offsetY = offsetY;
			_size = size;
			_markerStyle = markerStyle;
			_markerImage = markerImage;
			_style = style;
			_tooltip = tooltip;
			_hidden = hidden;
		}

		public string Name { get; private set; }
		public string Label => _label.Value;
		public MapMarkerLabelPlacement LabelPlacement => _labelPlacement.Value;
		public MapMarkerStyle MarkerStyle => _markerStyle.Value;
		public IMapMarkerImage MarkerImage => _markerImage.Value;
		public double OffsetX => _offsetX.Value;
		public double OffsetY => _offsetY.Value;
		public Length Size => _size.Value;
		public IStyle Style => _style.Value;
		public string Tooltip => _tooltip.Value;
		public bool Hidden => _hidden.Value;
		/// <summary>
		/// Not set by the constructor and not deferred; it stays null until assigned.
		/// </summary>
		public IAction Action { get; set; }
	}
}
