using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public static partial class _ShapeUtil
    {
        public static bool isPointInsidePolygon(IPoint point, List<double> xs, List<double> ys) => _Shared.IsInPolygon(point, xs, ys);
    }
}
