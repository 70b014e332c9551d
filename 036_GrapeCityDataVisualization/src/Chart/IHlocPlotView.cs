using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IHlocPlotView : IStockPlotView
    {
        double? _minDistanceInDimensionValues();
        List<IView> _visualViews { get; }
        IAxisView _xAxisView();
        IAxisView _yAxisView();
    }
}
