using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IRankflowNodeView : IParallelPointView, ISymbolPoint
    {
        IRectangle _getRectangle();
        IRectangleViewMetricsResult _measure(IRender render, ISize suggestedSize);
        void _setRectangle(IRectangle value);
    }
}
