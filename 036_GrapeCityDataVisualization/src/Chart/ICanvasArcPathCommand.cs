using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ICanvasArcPathCommand : IArcPathCommand
    {
        int counterclockwise { get; }
        double cx { get; }
        double cy { get; }
        double startAngle { get; }
        double sweepAngle { get; }
    }
}
