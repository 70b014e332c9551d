using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IHeaderView : IBorderedRectangleView
    {
        void _layout(IRender render, IRectangle rectangle, IRenderContext context);
        IRectangleViewMetricsResult _measure(IRender render, ISize suggestedSize);
    }
}
