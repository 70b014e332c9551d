/*
 * Lays out and selects line plots. During layoutSeries, each series with points is turned into one
 * or more pixel polylines by _createLines, and each polyline becomes its own _LineSeriesView
 * child. _createLines works in three stages: it splits the series into runs according to
 * showNulls, reshapes each run with the line-aspect converter or a spline, and then maps data
 * values to pixels through the X and Y axes, with optional axis swapping and polar mapping. The
 * SetSelected overloads translate a point, a series or null into the selected flags on series and
 * points.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using DataVisualization.core;
using DataVisualization.models;
using DataVisualization.options;
using System.Linq;

namespace DataVisualization
{
    internal class _LinePlotView : _CartesianPlotView
    {
        protected LineAspect lineAspect
        {
            get { return _option().config.lineAspect; }
        }

        public _LinePlotView(_LayoutView layoutView, _PlotOption option) : base(layoutView, option)
        {

        }

        #region override methods
        public override _LegendSymbol _legendSymbol()
        {
            // The legend symbol draws a marker only when the plot's config enables symbols.
            return new _LineLegendSymbol(_option().config.symbols);
        }

        protected override _PlotData _createData(_DataSource dataSource)
        {
            return new _LinePlotData(this, dataSource, _option());
        }

        protected _CartesianPlot CreateData(_DataSource dataSource)
        {
            return _createData(dataSource) as _LinePlotData;
        }

        public override void setSelected(_BaseData dataPoint, SelectionMode selectionMode)
        {
            _CartesianPoint cDataPoint;
            // Only Cartesian points are forwarded; any other data object leaves the selection
            // unchanged.
            if ((cDataPoint = dataPoint as _CartesianPoint) != null)
            {
                SetSelected(cDataPoint, selectionMode);
            }
        }
        #endregion

        #region public methods
        public void SetSelected(_CartesianPoint dataPoint, SelectionMode selectionMode)
        {
            base.setSelected(dataPoint, selectionMode);
        }

        public void SetSelected(MultiType model, SelectionMode selectionMode)
        {
            // A null model is passed on to the base implementation as a null point, which handles
            // clearing.
            if (model == null)
            {
                base.setSelected(null, selectionMode);
                return;
            }

            if (model.IsType<_CartesianPoint>())
            {
                base.setSelected(model.GetValue<_CartesianPoint>(), selectionMode);
                return;
            }
            if (model.IsType<_CartesianSeries>())
            {
                // In every mode except Points, all series and all their points are deselected
                // first, so a new series selection replaces the previous one.
                foreach (var item in Data()._seriesList())
                {
                    if (selectionMode != SelectionMode.Points)
                    {
                        item._selected(false);
                        foreach (_CartesianPoint p in item._points())
                        {
                            p._selected(false);
                        }
                    }
                }
                // Color and Shape selection fall back to Group when the series is uniform in that
                // attribute, so the whole series is selected.
                if (selectionMode == SelectionMode.Color && model.GetValue<_CartesianSeries>()._isSameColor()
                    || selectionMode == SelectionMode.Shape && model.GetValue<_CartesianSeries>()._isSameShape())
                    selectionMode = SelectionMode.Group;

                // For any mode not listed here, such as Color on a series with mixed colors, the
                // selection has already been cleared and nothing is reselected.
                if (selectionMode == SelectionMode.Points || selectionMode == SelectionMode.Group || (int)selectionMode == Utils.___PointS_WITHOUT_CTRL)
                {
                    model.GetValue<_CartesianSeries>()._selected(true);
                    foreach (_CartesianPoint p in model.GetValue<_CartesianSeries>()._points())
                    {
                        p._selected(true);
                    }
                }
            }
        }

        public override void _layout(IRender engine, RectangleF rect)
        {
            base._layout(engine, rect);

        }

        public override void layoutSeries(IRender engine, RectangleF rect)
        {
            // One series can yield several _LineSeriesView children, one per polyline returned by
            // _createLines.
            foreach (var item in Data()._seriesList())
            {
                if (item != null && item._points().Count > 0)
                {
                    List<tXsYs> xsYs = _createLines(item);
                    if (xsYs != null)
                    {
                        foreach (var line in xsYs)
                        {
                            _LineSeriesView seriesView = new _LineSeriesView(this, item, line.xs, line.ys);
                            seriesView._rectangle(_rectangle());
                            // refresh is called after the rectangle is set and before the view is
                            // added, so its selection anchor points come from the final pixel
                            // coordinates.
                            seriesView.refresh();
                            _children.Add(seriesView);

                        }
                    }
                }
            }
            // The base layout runs after the line views are added to _children.
            base.layoutSeries(engine, rect);
        }
        #endregion

        #region protected methods
        private List<tXsYs> _createLines(_CartesianSeries dataSeries)
        {

            if (dataSeries._points() == null || dataSeries._points().Count <= 0)
            {
                return null;
            }
            List<tXsYs> result = new List<tXsYs>();
            tXsYs xsys = new tXsYs() { xs = new List<double>(), ys = new List<double>() };
            foreach (_CartesianPoint xyValue in dataSeries._points())
            {
                double xNum = _getAxisXValue(xyValue.dimension);


                // Points whose X cannot be mapped to an axis value are dropped in every showNulls
                // mode and never break a run.
                if (double.IsNaN(xNum))
                    continue;
                _XyValuePointData xyValusePoint = xyValue as _XyValuePointData;
                if (xyValusePoint == null)
                    continue;

                switch (this.showNulls)
                {

                    case ShowNulls.Gaps:
                        // Under Gaps, a missing y ends the current run and starts a new one.
                        // Consecutive missing values add empty runs, which are discarded later by
                        // the Count > 1 check.
                        if (double.IsNaN(xyValusePoint._yValue()))
                        {
                            result.Add(xsys);
                            xsys = new tXsYs() { xs = new List<double>(), ys = new List<double>() };
                        }
                        else
                        {
                            xsys.xs.Add(xNum);
                            xsys.ys.Add(xyValusePoint._yValue());
                        }
                        break;
                    case ShowNulls.Zeros:
                        xsys.xs.Add(xNum);
                        // Under Zeros, a missing y is plotted at 0, so the run continues unbroken.
                        xsys.ys.Add((double.IsNaN(xyValusePoint._yValue()) ? 0 : xyValusePoint._yValue()));
                        break;
                    // A missing y is skipped, so its neighbors are joined directly by one segment.
                    // None left the null records out of the data, so what remains is joined too.
                    case ShowNulls.Connected:
                    case ShowNulls.None:
                        if (!double.IsNaN(xyValusePoint._yValue()))
                        {
                            xsys.xs.Add(xNum);
                            xsys.ys.Add(xyValusePoint._yValue());
                        }
                        break;
                }
            }
            // The last run is always added, even when it is empty.
            result.Add(xsys);
            _BaseAxisView axisX = _getAxisX();
            _BaseAxisView axisY = _getAxisY();
            IAxisScale xScale = axisX._scale();
            IAxisScale yScale = axisY._scale();
            List<tXsYs> newResult = new List<tXsYs>();
            // Data units per pixel along each axis; with min 0, max 100, startPosition 0 and
            // endPosition 400 the ratio is 0.25. A 0/0 result is NaN and is replaced by 1.
            double xscale = (xScale.max - xScale.min) / (xScale.endPosition - xScale.startPosition);
            if (double.IsNaN(xscale))
                xscale = 1;
            double yscale = (yScale.max - yScale.min) / (yScale.endPosition - yScale.startPosition);
            if (double.IsNaN(yscale))
                yscale = 1;
            foreach (var r in result)
            {
                // Runs with fewer than two points are dropped, so an isolated value between gaps
                // draws no line.
                if (r.xs.Count > 1)
                {
                    tXsYs newTxsYs = _convertByLineAspect(r);
                    if (this.lineAspect == LineAspect.Spline)
                    {
                        // For splines, the spline is computed from the original run r, and the
                        // line-aspect result from the line above is discarded.
                        newTxsYs = _convertBySpline(r, Math.Abs(xscale), Math.Abs(yscale));
                    }
                    newResult.Add(newTxsYs);
                }
            }
            result = newResult;
            List<tXsYs> newResult2 = new List<tXsYs>();
            foreach (tXsYs line in result)
            {
                tXsYs newLine = new tXsYs() { xs = new List<double>(), ys = new List<double>() };
                // With swapped axes, data X values are mapped through the Y axis into ys, and data
                // Y values through the X axis into xs.
                if (swapAxes)
                {
                    foreach (var x in line.xs)
                    {
                        newLine.ys.Add(axisY.convert(x));
                    }
                    foreach (var y in line.ys)
                    {
                        newLine.xs.Add(axisX.convert(y));
                    }
                    if (this._option().config.radial)
                    {
                        // The polar mapping runs only while xs and ys have equal length; if they
                        // differ, no point is mapped.
                        for (int i = 0; newLine.xs.Count == newLine.ys.Count && i < newLine.xs.Count; i++)
                        {
                            double xx = newLine.xs[i], yy = newLine.ys[i];
                            // The first coordinate is treated as a radius and the second as an
                            // angle in radians around the plot's center, so (r, θ) becomes (cx +
                            // r·cosθ, cy + r·sinθ).
                            double xxx = Math.Cos(yy) * xx + _cx(), yyy = Math.Sin(yy) * xx + _cy();
                            newLine.xs[i] = xxx;
                            newLine.ys[i] = yyy;
                        }
                    }
                }
                else
                {
                    foreach (var x in line.xs)
                    {
                        newLine.xs.Add(axisX.convert(x));

                    }
                    foreach (var y in line.ys)
                    {
                        newLine.ys.Add(axisY.convert(y));
                    }
                    if (this._option().config.radial)
                    {
                        for (int i = 0; newLine.xs.Count == newLine.ys.Count && i < newLine.xs.Count; i++)
                        {
                            double xx = newLine.xs[i], yy = newLine.ys[i];
                            double xxx = Math.Cos(yy) * xx + _cx(), yyy = Math.Sin(yy) * xx + _cy();
                            newLine.xs[i] = xxx;
                            newLine.ys[i] = yyy;
                        }
                    }
                }
                newResult2.Add(newLine);
            }
            return newResult2;
        }

        private tXsYs _convertByLineAspect(tXsYs line)
        {
            List<PointF> points = new List<PointF>();
            // Points are converted to single-precision PointF and truncated to the shorter of xs
            // and ys before conversion.
            for (int i = 0; i < Math.Min(line.xs.Count, line.ys.Count); i++)
            {
                points.Add(new PointF((float)line.xs[i], (float)line.ys[i]));
            }
            _LineAspectConverter lac = new _LineAspectConverter(false, lineAspect);
            points = lac.convert(points);
            tXsYs newLine = new tXsYs()
            {
                xs = new List<double>(),
                ys = new List<double>()
            };
            for (int i = 0; i < points.Count; i++)
            {
                newLine.xs.Add(points[i].X);
                newLine.ys.Add(points[i].Y);
            }
            return newLine;
        }

        private tXsYs _convertBySpline(tXsYs line, double xscale, double yscale)
        {
            // The absolute per-axis ratios are passed so that the spline is calculated with both
            // axes measured on a common pixel scale.
            _Spline spline = new _Spline(line.xs, line.ys);
            var newTxsYs = spline.calculate(xscale, yscale);
            return new tXsYs() { xs = newTxsYs.xs, ys = newTxsYs.ys };
        }
        #endregion
    }
}
