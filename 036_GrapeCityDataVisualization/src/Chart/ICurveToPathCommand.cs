using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ICurveToPathCommand : IPathCommand
    {
        double cpx1 { get; }
        double cpx2 { get; }
        double cpy1 { get; }
        double cpy2 { get; }
        double x { get; }
        double y { get; }
    }
}
