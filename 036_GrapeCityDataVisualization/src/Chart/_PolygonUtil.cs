using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// The outline of a ring sector as points.
    /// </summary>
    public static class _PolygonUtil
    {
        public static IPolyline _toLines(double startAngle, double endAngle, double radius, double innerRadius, IPoint center)
        {
            return _Shared.GenCirclerPath(startAngle, endAngle, radius, innerRadius, center, 10);
        }
    }
}
