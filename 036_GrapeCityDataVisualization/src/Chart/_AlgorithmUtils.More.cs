using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public partial class _AlgorithmUtils
    {
        public static double _getDistanceToSegment(double x1, double y1, double x2, double y2, double px, double py) => _Shared.Distance(x1, y1, x2, y2, px, py);
        public static bool _pointInPolygon(IPoint point, List<double> xs, List<double> ys) => _Shared.IsInPolygon(point, xs, ys);
    }
}
