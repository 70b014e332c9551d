/*
 * Trendline definition for stock plots whose only added job is to create the stock trendline
 * overlay view for a plot view.
 */
using System;
using System.Collections.Generic;

using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    using Dict = System.Collections.Generic.Dictionary<string, object>;
    using Number = System.Double;

    public class _StockTrendlineOverlayDefinition : _TrendlineDefinition
    {
        public _StockTrendlineOverlayDefinition(IPlotDefinition plotDefinition, ITrendlineOverlayOption option) : base(plotDefinition, option) { }

        public override IOverlayView _buildOverlayView(IPlotView plotView)
        {
            if(plotView is IStockPlotView) {
                return new _StockTrendlineOverlayView(plotView as IStockPlotView, this);
            }
            // Any plot view that is not a stock plot view gets no overlay view.
            return null;
        }
    }
}
