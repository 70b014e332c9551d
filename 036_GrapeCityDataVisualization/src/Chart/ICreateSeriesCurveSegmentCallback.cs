using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public delegate TSeriesCurveSegment ICreateSeriesCurveSegmentCallback<TSymbolPoint, TSeriesCurveSegment>(ISeriesCurve curve, List<TSymbolPoint> points, IStyle style);
}
