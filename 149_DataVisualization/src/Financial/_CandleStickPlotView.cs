/*
 * Lays out a candlestick chart. For every stock point in every series, it maps high, low, open and
 * close to pixel coordinates through the Y axis scale, and maps the point's X slot to a left and a
 * right edge. The results go onto a new point view as two wick segments and a body rectangle. Each
 * view is refreshed, registered with the hit tester through a rectangle covering the body span,
 * and then added as a child for rendering.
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
    internal class _CandleStickPlotView : _StockPlotView
    {
        public _CandleStickPlotView(_LayoutView layoutView, IPlotOption option) : base(layoutView, option) { }
        /// <summary>
        /// create LegendSymbol
        /// </summary>
        /// <returns></returns>
        public override _LegendSymbol _legendSymbol()
        {
            return new _CandleStickLegendSymbol();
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
                    // Every point is cast to _StockPoint, so the series built by CreateData must
                    // hold stock points; any other point type throws an invalid cast.
                    this.layoutCandlestick(engine, (_StockPoint)point);
                }
            }
        }
        public void layoutCandlestick(IRender engine, _StockPoint dataPoint)
        {

            double high = dataPoint.high;
            double low = dataPoint.low;
            double open = dataPoint.open;
            double close = dataPoint.close;
            _BaseAxisView baView = _getAxisX();
            _BaseAxisView vaView = _getAxisY();
            var minDist = _minDistanceInDimensionValues();
            double x = _getAxisXValue(dataPoint.dimension);
            // Edges are computed in axis units. With x at 10, a minimum spacing of 2 and a bar
            // width of 0.6, x1 is 10 - 0.6 = 9.4; a minimum width of 2 then makes x2 9.4 + 1.2 =
            // 10.6.
            double x1 = x - (0.5 * minDist) * _barWidth();
            double x2 = x1 + (_minWidthInValues() * _barWidth());
            // The edges are mapped to pixels only after the bar width has scaled them in axis
            // units.
            x1 = (double)baView._scale().value(x1);
            x2 = (double)baView._scale().value(x2);
            double xMid = (x1 + x2) / 2;
            // Missing prices stay NaN instead of going through the scale; each later step checks
            // for NaN before it uses a coordinate.
            double h = !double.IsNaN(high) ? (double)vaView._scale().value(high) : double.NaN;
            double l = !double.IsNaN(low) ? (double)vaView._scale().value(low) : double.NaN;
            double o = !double.IsNaN(open) ? (double)vaView._scale().value(open) : double.NaN;
            double c = !double.IsNaN(close) ? (double)vaView._scale().value(close) : double.NaN;
            _CandleStickPointView pointView = new _CandleStickPointView(dataPoint, this);
            // The left edge is taken as the smaller pixel value, so a reversed X scale still gives
            // a rectangle with positive width.
            float x11 = x1 < x2 ? (float)x1 : (float)x2;
            // hHat and hBar are the smaller and larger pixel coordinates of open and close, the
            // two ends of the body; o at 120 and c at 80 give 80 and 120.
            var limits = new List<double>() { o, c }.FindAll(n => !double.IsNaN(n));
            var hHat = limits.Count > 0 ? limits.Min() : double.NaN;
            var hBar = limits.Count > 0 ? limits.Max() : double.NaN;
            // With neither open nor close known, both body ends collapse to one spot so the wicks
            // still meet; h 50 and l 150 give 100.
            if (double.IsNaN(hHat) && double.IsNaN(hBar))
            {
                if (!double.IsNaN(h) && !double.IsNaN(l))
                {
                    hHat = hBar = (h + l) / 2;
                }
                else if (!double.IsNaN(h))
                {
                    hHat = hBar = h;
                }
                else if (!double.IsNaN(l))
                {
                    hHat = hBar = l;
                }
            }
            if (!double.IsNaN(xMid) && !double.IsNaN(h))
            {
                // The upper wick runs from the high to hHat and the lower wick from the low to
                // hBar.
                pointView.topLineStart = new PointF((float)xMid, (float)h);
                pointView.topLineEnd = new PointF((float)xMid, (float)hHat);
            }
            if (!double.IsNaN(xMid) && !double.IsNaN(l))
            {
                pointView.bottomLineStart = new PointF((float)xMid, (float)l);
                pointView.bottomLineEnd = new PointF((float)xMid, (float)hBar);
            }
            if (!double.IsNaN(xMid) && !double.IsNaN(o) && !double.IsNaN(c) && !double.IsNaN(x2) && !double.IsNaN(x1))
            {
                // The body starts at hHat and is |c - o| tall; in the example above that is Y 80
                // with height 40.
                pointView._rectangle(new RectangleF((float)x11, (float)hHat, (float)(Math.Abs(x2 - x1)), (float)(Math.Abs(c - o))));
            }
            else if (!double.IsNaN(xMid) && !double.IsNaN(o) && !double.IsNaN(x2) && !double.IsNaN(x1))
            {
                // With only one of open and close known, the body has zero height at that price,
                // and the point view draws it as a line.
                pointView._rectangle(new RectangleF((float)x11, (float)o, (float)(Math.Abs(x2 - x1)), 0));
            }
            else if (!double.IsNaN(xMid) && !double.IsNaN(c) && !double.IsNaN(x2) && !double.IsNaN(x1))
            {
                pointView._rectangle(new RectangleF((float)x11, (float)c, (float)(Math.Abs(x2 - x1)), 0));
            }
            // The hit area covers only the span between hHat and hBar, not the wicks.
            var rectangle1 = new RectangleF((float)x11, (float)hHat, (float)(Math.Abs(x2 - x1)), (float)(Math.Abs(hBar - hHat)));
            pointView.refresh();
            _hitTester.add(new _RectArea(rectangle1, dataPoint));
            _children.Add(pointView);
        }
    }
}
