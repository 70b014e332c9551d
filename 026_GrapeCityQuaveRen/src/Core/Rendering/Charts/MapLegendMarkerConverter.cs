/*
 * Maps each map marker style to the legend marker style drawn for it in a legend, with one case
 * per style and None for any style not listed.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal class MapLegendMarkerConverter
    {
        /// <summary>
        /// This is a stateless lookup that never throws; any value not listed, including an
        /// undefined enum value, returns None.
        /// </summary>
        public static MapLegendMarkerStyle Convert(MapMarkerStyle style)
        {
            switch (style)
            {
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
                // Wedge has no legend shape of its own and shares Triangle, so two marker styles
                // draw the same legend marker.
                case MapMarkerStyle.Wedge:
                    return MapLegendMarkerStyle.Triangle;
                case MapMarkerStyle.Pentagon:
                    return MapLegendMarkerStyle.Pentagon;
                case MapMarkerStyle.PushPin:
                    return MapLegendMarkerStyle.PushPin;
                case MapMarkerStyle.Image:
                    return MapLegendMarkerStyle.Image;

                default:
                    return MapLegendMarkerStyle.None;
            }
        }
    }
}
