/*
 * Radial parallel plot whose series are drawn by _ParallelLineSeriesView and whose legend uses a
 * line symbol; axes and layout come from _RadialParallelPlotView.
 */
using DataVisualization.models;
using DataVisualization.options;
using System.Collections.Generic;
using System.Linq;

namespace DataVisualization
{
    internal class _RadialParallelLinePlotView: _RadialParallelPlotView
    {
        public _RadialParallelLinePlotView(_LayoutView layoutView, _PlotOption option) : base(layoutView, option)
        {
        }
        public override _LegendSymbol _legendSymbol()
        {
            return new _LineLegendSymbol(false);
        }
        protected override List<_ParallelSeriesView> _seriesViews()
        {
            return base._seriesViews();
        }
        protected List<_ParallelLineSeriesView> SeriesViews()
        {
            // Every series view comes from the _createSeriesView override below, so the cast
            // succeeds for each one.
            return _seriesViews().Select(i => i as _ParallelLineSeriesView).ToList();
        }
        protected override _ParallelSeriesView _createSeriesView(_ParallelSeries series)
        {
            return new _ParallelLineSeriesView(this, series);
        }
        protected _ParallelLineSeriesView CreateSeriesView(_ParallelSeries series)
        {
            return _createSeriesView(series) as _ParallelLineSeriesView;
        }
    }
}
