using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IBorderedRectangleView : IRectangleView
    {
        void _layout(IRender render, IRectangle rectangle, IRenderContext context);
    }
}
