/*
 * Holds a map marker's settings as deferred values: the caller supplies a Lazy for each setting
 * except the name, and each property reads its Lazy's Value. The computation therefore runs at the
 * first read, and later reads return the cached result. Name is fixed at construction, and Action
 * is a plain settable property.
 */
using System;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal sealed class LazyMapMarker : IMapMarker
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
		/// None of the arguments are checked for null; a null Lazy only surfaces as a
		/// NullReferenceException when its property is read.
		/// </summary>
		public LazyMapMarker(
			string name,
			Lazy<string> label,
			Lazy<MapMarkerLabelPlacement> labelPlacement,
			Lazy<MapMarkerStyle> markerStyle,
			Lazy<IMapMarkerImage> markerImage,
			Lazy<double> offsetX, Lazy<double> offsetY,
			Lazy<Length> size,
			Lazy<IStyle> style,
			Lazy<string> tooltip,
			Lazy<bool> hidden)
		{
			this.Name = name;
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
		/// Action is not deferred; it stays null until a caller assigns it.
		/// </summary>
		public IAction Action { get; set; }
	}
}
