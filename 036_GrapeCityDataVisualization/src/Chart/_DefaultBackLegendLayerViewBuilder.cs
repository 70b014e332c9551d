/*
 * Builds a fixed legend layer with all four side builders null, so each side uses its default
 * fixed list builder.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
	internal class _DefaultBackLegendLayerViewBuilder : ILegendLayerViewBuilder {
        public ILegendLayerView _buildLegendLayerView(IPlotAreaView plotAreaView, List<ILegendView> legendViews) => new _FixedLegendLayerView(plotAreaView, legendViews, null, null, null,null);
    }
}
