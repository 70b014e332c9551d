/*
 * View of one parallel series: its point views are created from the series' points when it is
 * constructed, and each layout pass lays out the series and then every point view with the same
 * rectangle.
 */
using DataVisualization.models;
using DataVisualization.options;
using System.Collections.Generic;
using System.Drawing;

namespace DataVisualization
{
    internal class _ParallelSeriesView : _View
    {
        public _ParallelSeriesView(_ParallelPlotView plotView, _ParallelSeries series)
        {
            ___plotView = plotView;
            ___data = series;
            ___pointViews = _createPointViews(series._points());
        }
        private _ParallelPlotView ___plotView;
        public _ParallelPlotView _plotView()
        {
            return ___plotView;
        }
        private _ParallelSeries ___data;
        protected _ParallelSeries _data()
        {
            return ___data;
        }
        private List<_ParallelPointView> ___pointViews;
        protected List<_ParallelPointView> _pointViews()
        {
            return ___pointViews;
        }

        /// <summary>
        /// Created on first call from the plot config's style and cached for later calls.
        /// </summary>
        private _DataPointStyleOption ___style;
        public _DataPointStyleOption _style()
        {
            if (___style == null) ___style = new _DataPointStyleOption(_plotView()._option().config.style);
            return ___style;
        }
        public override void _layout(IRender engine, RectangleF rectangle)
        {
            base._layout(engine, rectangle);
            foreach (var pv in _pointViews())
            {
                pv._layout(engine, rectangle);
            }
        }
        protected List<_ParallelPointView> _createPointViews(List<_ParallelPoint> seriesList)
        {
             var pointviews = new List<_ParallelPointView>();
            foreach(var point in seriesList)
            {
                // The factory result is null-checked, so the list can be shorter than the series'
                // points.
                var pv = this._createPointView(point);
                if (pv != null) pointviews.Add(pv);
            }
            return pointviews;
        }
        protected _ParallelPointView _createPointView(_ParallelPoint series)
        {
            return new _ParallelPointView(this, series);
        }
    }
}
