/*
 * Models a point on the map. The shared name, shape, visibility, offsets, transparency and shadow
 * settings go to MapSpatialElement, and this type adds only the marker drawn at that point.
 */
using System;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
	internal class MapPointElement : MapSpatialElement, IMapPointElement
	{
		private readonly IMapMarker _marker;

		public MapPointElement(string name, GeoShape shape, Lazy<bool> hidden, Lazy<double> offsetX, Lazy<double> offsetY, IMapMarker marker, Lazy<double> transparency, Lazy<double> shadowIntensity)
			: base(name, shape, hidden, offsetX, offsetY, transparency, shadowIntensity)
		{
			// Stored as given, not deferred and not checked for null.
			_marker = marker;
		}

		public IMapMarker Marker => _marker;
	}
}
