/*
 * Maps each marker style used on the map to the legend marker style drawn for it, mostly by
 * matching names.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
	internal class Converter
	{
		public static MapLegendMarkerStyle Convert(MapMarkerStyle style)
		{
			switch (style)
			{
				// Rectangle markers appear as squares in the legend.
				case MapMarkerStyle.Rectangle:
					return MapLegendMarkerStyle.Square;
				case MapMarkerStyle.Circle:
					return MapLegendMarkerStyle.Circle;
				case MapMarkerStyle.Diamond:
					return MapLegendMarkerStyle.Diamond;
				case MapMarkerStyle.Triangle:
					return MapLegendMarkerStyle.Triangle;
				case MapMarkerStyle.Trapezoid:
					return MapLegendMarkerStyle.Trapezoid;
				case MapMarkerStyle.Star:
					return MapLegendMarkerStyle.Star;
				// Wedge has no legend style of its own and is shown as a Triangle.
				case MapMarkerStyle.Wedge:
					return MapLegendMarkerStyle.Triangle;
				case MapMarkerStyle.Pentagon:
					return MapLegendMarkerStyle.Pentagon;
				case MapMarkerStyle.PushPin:
					return MapLegendMarkerStyle.PushPin;
				case MapMarkerStyle.Image:
					return MapLegendMarkerStyle.Image;
				// Any other value, such as an undefined enum number, gives None.
				default:
					return MapLegendMarkerStyle.None;
			}
		}
	}
}
