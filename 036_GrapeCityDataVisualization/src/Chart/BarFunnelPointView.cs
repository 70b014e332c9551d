/*
 * Lays out funnel segments for bar-based cartesian charts. Each segment is a polygon centered
 * vertically on the value axis. _BarFunnelPointView scales each point's value span by the factor
 * that makes the widest bar in the series fill the axis value range, then draws a rectangle of
 * that height across the point's x extent. _EqualBarFunnelCartesianPointView keeps each span at
 * its own size and draws a trapezoid: its left edge takes the height of the bar point view just
 * before it in the plot, and its right edge takes its own. Both pass the polygon to the base
 * class, refresh, add themselves to the plot view's visual views and mark themselves visible. A
 * point is hidden instead when a domain bound is null or NaN, or when its height is not positive.
 */
using GrapeCity.DataVisualization.TypeScript;
using System;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Funnel point whose segment height is its own value span, scaled against the tallest bar in
    /// the same series.
    /// </summary>
    public class _BarFunnelPointView : _FunnelCartesianPointView, IBarFunnelPointView
    {
        public _BarFunnelPointView(ICartesianSeriesView ownerView, ICartesianPointDataModel data, int index, IPointStyleBuilder pointStyleBuilder) : base(ownerView, data, index, pointStyleBuilder)
        {
        }

        /// <summary>
        /// Takes the bar width from the owning plot view, read as an IBarCartesianPlotView.
        /// </summary>
        protected override double _getBarWidth()
        {
            return (_getPlotView() as IBarCartesianPlotView)._barWidth();
        }

        public override IDataDomain _getYDomainValues()
        {
            ICartesianPointDataModel cartesianPointDataModel = this._data;
            ICartesianGroupView cartesianGroupView = this._getCartesianGroupView();
            _YValueRange _YValueRange = cartesianGroupView._getYScaleValue(this);
            bool flag = cartesianPointDataModel is IXyValuePointDataModel;
            // Only XY-value points with no usable lower bound are changed. Their lower bound
            // becomes the y axis minimum, but never below zero. For example, an axis minimum of
            // -20 gives 0, and 15 gives 15. Other data models keep the group view's range
            // unchanged.
            if (flag)
            {
                bool flag2 = _YValueRange.lowerY == null || Functions.isNaN(_YValueRange.lowerY);
                if (flag2)
                {
                    IAxisView axisView = cartesianGroupView._yAxisView();
                    _YValueRange.lowerY = GrapeCity.DataVisualization.TypeScript.Math.max(0.0, axisView._scaleModel._minimum);
                }
            }
            return new _DataDomain(_YValueRange.lowerY, _YValueRange.upperY);
        }

        protected override void _layoutContent(IRender render, IRenderContext context)
        {
            IDataDomain xDomainValues = this._getXDomainValues();
            IDataDomain yDomainValues = this._getYDomainValues();
            // Layout goes ahead only when all four domain bounds are present and numeric.
            // Otherwise the point is hidden at the end.
            bool flag = xDomainValues._min != null && xDomainValues._max != null && yDomainValues._min != null && yDomainValues._max != null && !Functions.isNaN(xDomainValues._min) && !Functions.isNaN(xDomainValues._max) && !Functions.isNaN(yDomainValues._min) && !Functions.isNaN(yDomainValues._max);
            if (flag)
            {
                double num = _NativeExtension._toNonNullNumber(xDomainValues._min, 0.0);
                double num2 = _NativeExtension._toNonNullNumber(xDomainValues._max, 0.0);
                double num3 = _NativeExtension._toNonNullNumber(yDomainValues._min, 0.0);
                double num4 = _NativeExtension._toNonNullNumber(yDomainValues._max, 0.0);
                // Places the point one sixteenth of the way into its x domain. For example, an x
                // domain of 2..4 gives 2.125.
                this._setXPos(num + (num2 - num) / 16.0);
                ICartesianGroupView cartesianGroupView = this._getCartesianGroupView();
                IAxisView axisView = cartesianGroupView._xAxisView();
                IAxisView axisView2 = cartesianGroupView._yAxisView();
                // Looks for the largest value span among the series' bar point views. A missing
                // bound counts as 0, so a view with neither bound adds nothing.
                double num5 = 0.0;
                foreach (ICartesianPointView current in this._getCartesianSeriesView()._getCartesianPointViews())
                {
                    bool flag2 = current is IBarCartesianPointView;
                    if (flag2)
                    {
                        IDataDomain iDataDomain = ((current as IBarCartesianPointView)._getYDomainValues());
                        double max = (iDataDomain._max == null) ? 0.0 : (double)iDataDomain._max;
                        double min = (iDataDomain._min == null) ? 0.0 : (double)iDataDomain._min;
                        double num6 = max - min;
                        bool flag3 = num6 > num5;
                        if (flag3)
                        {
                            num5 = num6;
                        }
                    }
                }
                IDataDomain iDataValueRange = axisView2._scaleModel._scale._valueRange();
                double max2 = (iDataValueRange._max == null) ? 0.0 : (double)iDataValueRange._max;
                double min2 = (iDataValueRange._min == null) ? 0.0 : (double)iDataValueRange._min;
                // This factor makes the largest span fill the axis value range. A range of 0..100
                // with a largest span of 25 gives 4. If no positive span was found, the factor is
                // 1, which avoids dividing by zero.
                double num7 = (num5 != 0.0) ? ((max2 - min2) / num5) : 1.0;
                // Every segment is centered on the midpoint of the value range, which is 50 for
                // 0..100. So the widest bar covers the whole range, and narrower bars shrink
                // evenly around the center.
                double num8 = (max2 - min2) * 0.5 + min2;
                // Half-height of this bar after scaling. For a bar spanning 10..35 with the factor
                // 4, this gives 25 * 0.5 * 4 = 50.
                double num9 = (num4 - num3) * 0.5 * num7;
                bool flag4 = num9 > 0.0;
                if (flag4)
                {
                    // Top and bottom in value space, which are 100 and 0 for the 10..35 example.
                    // They are then turned into pixels, together with both ends of the x domain.
                    double num10 = num8 + num9;
                    double num11 = (double)(num8 - num9);
                    double num12 = (double)axisView2._scaleModel._value(new double?(num10));
                    double num13 = (double)axisView2._scaleModel._value(new double?(num11));
                    double num14 = (double)axisView._scaleModel._value(new double?(num));
                    double num15 = (double)axisView._scaleModel._value(new double?(num2));
                    double num16 = this._getYOffset(cartesianGroupView);
                    double num17 = this._getXOffset(cartesianGroupView, num15 - num14);
                    // Without swapped axes the corners are top-left, top-right, bottom-left and
                    // bottom-right. With swapped axes the value coordinate goes first and the
                    // category coordinate second. The same two offsets are added to every corner.
                    IPoint p = (this._isSwapedAxes()) ? new _Point(num16 + num12, num14 + num17) : new _Point(num14 + num17, num16 + num12);
                    IPoint point = (this._isSwapedAxes()) ? new _Point(num16 + num12, num15 + num17) : new _Point(num15 + num17, num16 + num12);
                    IPoint p2 = (this._isSwapedAxes()) ? new _Point(num16 + num13, num14 + num17) : new _Point(num14 + num17, num16 + num13);
                    IPoint p3 = (this._isSwapedAxes()) ? new _Point(num16 + num13, num15 + num17) : new _Point(num15 + num17, num16 + num13);
                    // Traces top-left, top-right (twice), bottom-right, bottom-left and back to
                    // the start, which gives a rectangle.
                    _FunnelPolygon funnelPolygon = new _FunnelPolygon(p, point, point, p3, p2, p);
                    this._setFunnelPolygon(funnelPolygon);
                    this._refresh();
                    // The view is added to the plot view's visual views only on this path. Hidden
                    // points are never added.
                    GrapeCity.DataVisualization.TypeScript.ArrayExtension.push(cartesianGroupView._getCartesianPlotView()._visualViews, this);
                    this._visible = true;
                    return;
                }
            }
            this._visible = false;
        }
    }
    /// <summary>
    /// Funnel point that keeps its own value span unscaled and joins it to the preceding bar
    /// point's span, which makes a tapered segment.
    /// </summary>
    public class _EqualBarFunnelCartesianPointView : _FunnelCartesianPointView
    {
        public _EqualBarFunnelCartesianPointView(ICartesianSeriesView ownreView, ICartesianPointDataModel data, int index, IPointStyleBuilder pointStyleBuilder) : base(ownreView, data, index, pointStyleBuilder)
        {
        }

        protected override double _getBarWidth()
        {
            return (_getPlotView() as IBarCartesianPlotView)._barWidth();
        }

        protected override void _layoutContent(IRender render, IRenderContext context)
        {
            _EqualBarFunnelCartesianPointView pointView = this;
            IBarCartesianPointView barCartesianPointView = null;
            // Walks the plot's point views up to this one and keeps the last view seen before it.
            // That view is null when this point comes first or when the previous view is not an
            // IBarCartesianPointView.
            foreach (ICartesianPointView current in pointView._getCartesianPlotView()._getCartesianPointViews())
            {
                if (current == pointView)
                    break;
                barCartesianPointView = (current as IBarCartesianPointView);
            }
            IDataDomain iDataDomain = pointView._getXDomainValues();
            IDataDomain iDataDomain2 = pointView._getYDomainValues();
            bool flag6 = iDataDomain._min != null && iDataDomain._max != null && iDataDomain2._min != null && iDataDomain2._max != null && !Functions.isNaN(iDataDomain._min) && !Functions.isNaN(iDataDomain._max) && !Functions.isNaN(iDataDomain2._min) && !Functions.isNaN(iDataDomain2._max);
            if (flag6)
            {
                double num = _NativeExtension._toNonNullNumber(iDataDomain._min, 0.0);
                double num2 = _NativeExtension._toNonNullNumber(iDataDomain._max, 0.0);
                pointView._setXPos(num + (num2 - num) / 16.0);
                ICartesianGroupView cartesianGroupView = pointView._getCartesianGroupView();
                IAxisView axisView = cartesianGroupView._xAxisView();
                IAxisView axisView2 = cartesianGroupView._yAxisView();
                // The center is the midpoint of the y axis scale model's minimum and maximum, with
                // a missing limit read as 0.
                double? maximum = axisView2._scaleModel._maximum;
                double num3 = (maximum != null) ? ((double)axisView2._scaleModel._maximum) : 0.0;
                maximum = axisView2._scaleModel._minimum;
                double num4 = (maximum != null) ? ((double)axisView2._scaleModel._minimum) : 0.0;
                maximum = iDataDomain2._max;
                double num5 = (maximum != null) ? ((double)iDataDomain2._max) : 0.0;
                maximum = iDataDomain2._min;
                double num6 = (maximum != null) ? ((double)iDataDomain2._min) : 0.0;
                double num7 = (num3 - num4) * 0.5 + num4;
                // Half of this point's own span, not rescaled. With an axis of 0..100 and a span
                // of 20, its edges fall at 40 and 60.
                double num8 = (num5 - num6) * 0.5;
                bool flag7 = num8 > 0.0;
                if (flag7)
                {
                    double num9 = num7 + num8;
                    double num10 = num7 - num8;
                    double num11 = (double)axisView2._scaleModel._value(new double?(num9));
                    double num12 = (double)axisView2._scaleModel._value(new double?(num10));
                    double top = num11;
                    double bottom = num12;
                    // When a preceding bar exists, the left edge uses that bar's span around the
                    // same center instead. A previous span of 40 gives 30 and 70, so the segment
                    // narrows from 30..70 on the left to 40..60 on the right.
                    bool flag9 = barCartesianPointView != null;
                    if (flag9)
                    {
                        IDataDomain iDataDomain3 = barCartesianPointView._getYDomainValues();
                        maximum = iDataDomain3._max;
                        double num13 = (maximum != null) ? ((double)iDataDomain3._max) : 0.0;
                        maximum = iDataDomain3._min;
                        double num14 = (maximum != null) ? ((double)iDataDomain3._min) : 0.0;
                        double num15 = num7 + (num13 - num14) * 0.5;
                        double num16 = num7 - (num13 - num14) * 0.5;
                        double? yVal1 = axisView2._scaleModel._value(new double?(num15));
                        double? yVal2 = axisView2._scaleModel._value(new double?(num16));
                        double num17 = (yVal1 == null) ? 0.0 : ((double)yVal1);
                        double num18 = (yVal2 == null) ? 0.0 : ((double)yVal2);

                        top = num17;
                        bottom = num18;
                    }

                    // Pixel positions of this point's x domain ends. num20 is the left edge
                    // (minimum) and num19 is the right edge (maximum).
                    maximum = axisView._scaleModel._value(iDataDomain._max);
                    double num19 = (maximum != null) ? ((double)maximum) : 0.0;
                    maximum = axisView._scaleModel._value(iDataDomain._min);
                    double num20 = (maximum != null) ? ((double)maximum) : 0.0;
                    double num21 = pointView._getXOffset(cartesianGroupView, num19 - num20);
                    double num22 = pointView._getYOffset(cartesianGroupView);
                    IPoint p = (pointView._isSwapedAxes()) ? new _Point(top + num22, num20 + num21) : new _Point(num20 + num21, top + num22);
                    IPoint p2 = (pointView._isSwapedAxes()) ? new _Point(num11 + num22, num19 + num21) : new _Point(num19 + num21, num11 + num22);
                    IPoint p3 = (pointView._isSwapedAxes()) ? new _Point(bottom + num22, num20 + num21) : new _Point(num20 + num21, bottom + num22);
                    IPoint point = (pointView._isSwapedAxes()) ? new _Point(num12 + num22, num19 + num21) : new _Point(num19 + num21, num12 + num22);
                    // The left corners use top and bottom, which belong to the previous bar or to
                    // this point. The right corners always use this point's own pixel values num11
                    // and num12. The path traces left-top, right-top (twice), right-bottom,
                    // left-bottom and back to the start.
                    _FunnelPolygon funnelPolygon = new _FunnelPolygon(p, p2, p2, point, p3, p);
                    pointView._setFunnelPolygon(funnelPolygon);
                    pointView._refresh();
                    ArrayExtension.push(cartesianGroupView._getCartesianPlotView()._visualViews, pointView);
                    pointView._visible = true;
                    return;
                }
            }
            pointView._visible = false;
        }

        /// <summary>
        /// Always reports that this point is not a base-line point.
        /// </summary>
        public override bool _isBaseLinePoint()
        {
            return false;
        }
    }
}
