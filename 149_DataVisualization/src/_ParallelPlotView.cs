/*
 * Base for parallel-coordinates plots: it builds one axis view per data dimension and one series
 * view per data series, and subclasses choose the axis and series view types through the virtual
 * factory methods. _loadData builds the series views and the legend, and _attachCoordinateSystem
 * builds the axes from the loaded plot's dimensions. _layout positions the series, and
 * _renderContent draws the axes and then the series. Subclasses place their axes before calling
 * _layout here, because point views look up their location on the axes.
 */
using DataVisualization.models;
using DataVisualization.options;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

namespace DataVisualization
{
    internal class _ParallelPlotView : _PlotView
    {
        public _ParallelPlotView(_LayoutView layoutView, _PlotOption option) : base(layoutView, option)
        {
        }

        private List<_ParallelAxisView> ___axisViews = new List<_ParallelAxisView>();
        public virtual List<_ParallelAxisView> _axisViews()
        {
            return ___axisViews;
        }
        public override _PlotData _data()
        {
            return base._data();
        }
        public _ParallelPlot Data()
        {
            return _data() as _ParallelPlot;
        }
        private List<_ParallelSeriesView> ___seriesViews = new List<_ParallelSeriesView>();
        protected virtual List<_ParallelSeriesView> _seriesViews()
        {
            return ___seriesViews;
        }
        /// <summary>
        /// Reads Data(), so the plot data must already be loaded. Only Y-type axis options are
        /// used, and they are matched to dimensions by position.
        /// </summary>
        public override void _attachCoordinateSystem(List<_AxisOption> axisOptions)
        {
            ___axisViews = this._createAxisViews(Data()._dimensions(), axisOptions.Where(option => option.type == AxisType.Y).ToList());
        }
        public override void _loadData(_DataSource dataSource)
        {
            // The base load runs first. The series views then join _children and are also kept in
            // their own list, which _layout and _renderContent iterate.
            base._loadData(dataSource);
            var plot = Data();
            ___seriesViews = _createSeriesViews(plot._seriesList());
            this._children.AddRange(___seriesViews);

            var legendGenerator = new _ParallelLegendGenerator(this._legendManager(), this._plotAreaView()._legendManager());
            legendGenerator.Generate(new List<_ParallelPlot>() { plot });
        }
        public override void _layout(IRender engine, RectangleF rectangle)
        {
            base._layout(engine, rectangle);
            foreach (var sv in _seriesViews())
            {
                sv._layout(engine, rectangle);
            }
        }

        protected override void _renderContent(_RenderContext context)
        {
            // Axes are drawn after the base content and series after the axes, so series lines sit
            // on top.
            base._renderContent(context);
            foreach (var ax in _axisViews())
            {
                ax._render(context);
            }
            foreach (var sv in _seriesViews())
            {
                sv._render(context);
            }
        }
        protected override _PlotData _createData(_DataSource dataSource)
        {
            return new _ParallelPlot(this, dataSource, _option());
        }
        protected List<_ParallelAxisView> _createAxisViews(List<_ParallelDimension> dimensions, List<_AxisOption> options)
        {
            var axisViews = new List<_ParallelAxisView>();
            // Dimension i takes options[i], and dimensions beyond the options get a default
            // _AxisOption. Extra options are ignored, and a null view from the factory is dropped,
            // so the result can be shorter than the dimension list.
            dimensions.Select((o, i) => new { value = o, index = i }).ToList().ForEach(o =>
            {
                var value = o.value;
                var i = o.index;
                var option = (i < options.Count ? options[i] : new _AxisOption());
                var axisView = _createAxisView(value, option);
                if (axisView != null) axisViews.Add(axisView);
            });
            return axisViews;
        }
        protected virtual _ParallelAxisView _createAxisView(_ParallelDimension dimension, _AxisOption option)
        {
            return new _ParallelAxisView(this, option, dimension);
        }

        protected List<_ParallelSeriesView> _createSeriesViews(List<_ParallelSeries> seriesList)
        {
            var seriesViews = new List<_ParallelSeriesView>();
            foreach (var series in seriesList)
            {
                var seriesView = this._createSeriesView(series);
                if (seriesView != null) seriesViews.Add(seriesView);
            }
            return seriesViews;
        }
        /// <summary>
        /// Subclasses override this to supply their own series view type; _createSeriesViews calls
        /// it once per series.
        /// </summary>
        protected virtual _ParallelSeriesView _createSeriesView(_ParallelSeries series)
        {
            return new _ParallelSeriesView(this, series);
        }
        public override List<_PointData> Query(string rules)
        {
            return null;
        }
    }
}
