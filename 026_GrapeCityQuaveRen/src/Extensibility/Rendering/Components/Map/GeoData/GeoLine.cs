/*
 * Concrete line string of points that adds nothing beyond its base class.
 */
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData
{
    public sealed class GeoLine : GeoLineString
    {
        public GeoLine(IEnumerable<GeoPoint> points)
            : base(points)
        {
        }
    }
}
