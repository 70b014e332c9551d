using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ILineAspectSeriesCurveSegment : ISeriesCurveSegment, ISegmentHittestShape
    {
        List<IPoint> _getPoints();
        double _hittest(IPoint point);
        double _segmentLength { get; }
    }
}
