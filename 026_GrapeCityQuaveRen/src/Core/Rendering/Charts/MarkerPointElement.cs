/*
 * Represents a map point drawn as a marker: name, shape, visibility, offsets, transparency and
 * shadow intensity go to SpatialElementBase, while this class only keeps the marker and exposes it
 * through Marker.
 */
using System;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using got = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class MarkerPointElement : SpatialElementBase, IMapPointElement, IMapSpatialElement
	{
		private readonly IMapMarker _marker;

		public MarkerPointElement(string name, got.GeoShape shape, Lazy<bool> hidden, Lazy<double> offsetX, Lazy<double> offsetY, IMapMarker marker,
			Lazy<double> transparency, Lazy<double> shadowIntensity)
			:base(name, shape, hidden, offsetX, offsetY, transparency, shadowIntensity)
		{
			_marker = marker;
		}

		public IMapMarker Marker => _marker;
	}
}
