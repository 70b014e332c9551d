using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// The front legend layer used when none is configured: floating legends drawn over the plot
    /// area (the fixed legends are in the back layer).
    /// </summary>
    public class _DefaultLegendLayerViewBuilder : ILegendLayerViewBuilder
    {
        public ILegendLayerView _buildLegendLayerView(IPlotAreaView plotAreaView, List<ILegendView> legendViews) => new _FloatLegendLayerView(plotAreaView, legendViews);
    }
}
