/*
 * Radial parallel plot variant that draws each series as a filled area: it creates
 * _ParallelAreaSeriesView instances for its series and uses an area legend symbol. SeriesViews and
 * CreateSeriesView cast with as, giving null for views of any other type.
 */
using System.Collections.Generic;
using System.Linq;
using DataVisualization.models;
using DataVisualization.options;

namespace DataVisualization
{
    class _RadialParallelAreaPlotView : _RadialParallelPlotView
    {
        public _RadialParallelAreaPlotView(_LayoutView layoutView, _PlotOption option) : base(layoutView, option)
        {
        }
        public override _LegendSymbol _legendSymbol()
        {
            return new _AreaLegendSymbol();
        }
        protected override List<_ParallelSeriesView> _seriesViews()
        {
            return base._seriesViews();
        }

        protected List<_ParallelAreaSeriesView> SeriesViews()
        {
            return _seriesViews().Select(i => i as _ParallelAreaSeriesView).ToList();
        }

        protected override _ParallelSeriesView _createSeriesView(_ParallelSeries series)
        {
            // The same area series view as the line-based variant, here hosted by a radial plot.
            return new _ParallelAreaSeriesView(this, series);
        }

        protected _ParallelAreaSeriesView CreateSeriesView(_ParallelSeries series)
        {
            return _createSeriesView(series) as _ParallelAreaSeriesView;
        }
    }
}
