using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ICartesianPlotListView : IPlotListView
    {
        bool _canScroll();
        ISize _getLogicSize();
        void _renderCartesianSystem(IRender render, IRenderContext context);
    }
}
