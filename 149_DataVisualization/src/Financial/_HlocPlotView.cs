/*
 * Lays out an HLOC chart. For every stock point, it maps the four prices to pixels on the Y axis
 * and the point's X slot to left and right edges, using the same arithmetic as the candlestick
 * layout. Each point view gets one vertical line over the whole price range, an open tick on the
 * left half and a close tick on the right half. The view is refreshed, added as a child and
 * registered with the hit tester through its rectangle.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DataVisualization.core;
using DataVisualization.models;
using DataVisualization.options;
using DataVisualization.Financial.models;
using Newtonsoft.Json.Linq;

namespace DataVisualization.Financial
{
    internal class _HlocPlotView : _StockPlotView
    {
        public _HlocPlotView(_LayoutView layoutView, IPlotOption option) : base(layoutView, option) { }
        /// <summary>
        /// create LegendSymbol
        /// </summary>
        /// <returns></returns>
        public override _LegendSymbol _legendSymbol()
        {
            return new _HlocLegendSymbol();
        }
        protected override _PlotData _createData(_DataSource dataSource)
        {
            return CreateData(dataSource);
        }
        protected _StockPlot CreateData(_DataSource dataSource)
        {
            return new _StockPlot(this, dataSource, _option());
        }
        public override void layoutSeries(IRender engine, RectangleF rect)
        {
            foreach (_CartesianSeries series in Data()._seriesList())
            {
                foreach (_CartesianPoint point in series._points())
                {
                    // Each point is cast to _StockPoint; any other point type throws an invalid
                    // cast.
                    this.layoutHloc(engine, (_StockPoint)point);
                }
            }
        }
        public void layoutHloc(IRender engine, _StockPoint dataPoint)
        {

            double high = dataPoint.high;
            double low = dataPoint.low;
            double open = dataPoint.open;
            double close = dataPoint.close;
            _BaseAxisView baView = _getAxisX();
            _BaseAxisView vaView = _getAxisY();
            var minDist = _minDistanceInDimensionValues();
            double x = _getAxisXValue(dataPoint.dimension);
            // The left edge sits half the minimum spacing, times the bar width, before x; the
            // right edge adds the minimum width times the bar width.
            double x1 = x - (0.5 * minDist) * _barWidth();
            double x2 = x1 + (_minWidthInValues() * _barWidth());
            x1 = (double)baView._scale().value(x1);
            x2 = (double)baView._scale().value(x2);
            double xMid = (x1 + x2) / 2;
            double h = !double.IsNaN(high) ? (double)vaView._scale().value(high) : double.NaN;
            double l = !double.IsNaN(low) ? (double)vaView._scale().value(low) : double.NaN;
            double o = !double.IsNaN(open) ? (double)vaView._scale().value(open) : double.NaN;
            double c = !double.IsNaN(close) ? (double)vaView._scale().value(close) : double.NaN;
            _HlocPointView pointView = new _HlocPointView(dataPoint, this);

            // The vertical line runs from the smallest to the largest known price coordinate, so
            // it also reaches open or close if they lie beyond high and low; with no prices known,
            // neither end is set.
            var limits = new List<double>() { h, l, o, c }.FindAll(n => !double.IsNaN(n));
            var hthr = limits.Count > 0 ? limits.Min() : double.NaN;
            var lthr = limits.Count > 0 ? limits.Max() : double.NaN;
            if (!double.IsNaN(xMid) && !double.IsNaN(hthr))
            {
                pointView.hlLineStart = new PointF((float)xMid, (float)hthr);
            }
            if (!double.IsNaN(xMid) && !double.IsNaN(lthr))
            {
                pointView.hlLineEnd = new PointF((float)xMid, (float)lthr);
            }
            if (!double.IsNaN(xMid) && !double.IsNaN(o) && !double.IsNaN(x2) && !double.IsNaN(x1))
            {
                // The open tick runs from the left edge to the middle and the close tick from the
                // middle to the right edge; edges at 100 and 112 give 100 to 106 and 106 to 112.
                pointView.openLineStart = new PointF((float)(xMid - (Math.Abs(x2 - x1) / 2)), (float)o);
                pointView.openLineEnd = new PointF((float)xMid, (float)o);
            }
            if (!double.IsNaN(xMid) && !double.IsNaN(c) && !double.IsNaN(x2) && !double.IsNaN(x1))
            {
                pointView.closeLineStart = new PointF((float)(xMid), (float)c);
                pointView.closeLineEnd = new PointF((float)(xMid + (Math.Abs(x2 - x1) / 2)), (float)c);
            }
            pointView.refresh();
            // The hit area uses the view's rectangle as it stands after refresh.
            var rect_1 = RectangleFExtension.clone(pointView._rectangle());
            _children.Add(pointView);
            // The hit area carries the data point, like the candlestick view.
            _hitTester.add(new _RectArea(rect_1, dataPoint));
        }
    }
}
