/*
 * Lays out, draws and hit-tests one candlestick: a body between the open and close values, with a
 * line above reaching the high and one below reaching the low. _layoutContent maps the data values
 * to pixels through the plot's axis scales and stores the two lines and the body rectangle. It
 * then calls _refresh, which cuts the candle's vertical span into four stacked hit regions and a
 * tracker rectangle. Those regions feed _contains, _hitTest and the title trackers, while the
 * tracker rectangle feeds the tooltip tracker. Drawing goes through a pipeline holding only this
 * view, with _draw stroking the lines and body under the style _drawView applies.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Chart;
using System.Text.Json.Serialization;
using System.Text.Json.Nodes;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /**
     * @hidden
     */
    public class _CandlestickPointView : _StockPointView,
    ICandlestickPointView, IDisplayable
    {
        /** @hidden */
        private List<IRectangle> _hitRegions;
        /** @hidden */
        private IRectangle _trackerRectangle;
        /** @hidden */
        private IPoint _topLineStart;
        /** @hidden */
        private IPoint _topLineEnd;
        /** @hidden */
        private IPoint _bottomLineStart;
        /** @hidden */
        private IPoint _bottomLineEnd;
        /** @hidden */       
        public const double __padding = 10;
        /** @hidden */
        private readonly DisplayablePipeLine _pipeLine;

        /// <summary>
        /// Builds the view over one stock data point. The hit region list starts empty, so
        /// _contains and _hitTest report no hit from this view until _refresh has run.
        /// </summary>
        public _CandlestickPointView(ICartesianSeriesView ownerView, IStockValuePointDataModel data, int index, IPointStyleBuilder pointStyleBuilder)
            : base(ownerView, data, index, pointStyleBuilder)
        {
            this._hitRegions = new List<IRectangle>();
            // The pipeline wraps only this view; _drawView flushes it, and queryInterface hands it
            // out under "DisplayablePipeLine".
            this._pipeLine = new DisplayablePipeLine(new IDisplayable[] { this });
        }

        /**
         * 获取高低值标线的起点
         */
        public IPoint _getTopLineStart()
        {
            return this._topLineStart;
        }

        /**
         * 设置高低值标线的起点
         */
        public void _setTopLineStart(IPoint value)
        {
            // Stores a clone rather than the caller's instance, so later edits to the argument
            // don't move the line. Null clears the end, and _draw then skips the whole top line.
            if ((value == null) == true)
            {
                this._topLineStart = null;
            }
            else
            {
                this._topLineStart = value.clone();
            }
            // Every line setter ends by reporting a shape change, including when the value is
            // cleared to null.
            this._afterShapeChanged();
        }

        /**
         * 获取高低值标线的终点
         */
        public IPoint _getTopLineEnd()
        {
            return this._topLineEnd;
        }

        /**
         * 设置高低值标线的终点
         */
        public void _setTopLineEnd(IPoint value)
        {
            if ((value == null) == true)
            {
                this._topLineEnd = null;
            }
            else
            {
                this._topLineEnd = value.clone();
            }
            this._afterShapeChanged();
        }

        /**
         * 获取高低值标线的起点
         */
        public IPoint _getBottomLineStart()
        {
            return this._bottomLineStart;
        }

        /**
         * 设置高低值标线的起点
         */
        public void _setBottomLineStart(IPoint value)
        {
            if ((value == null) == true)
            {
                this._bottomLineStart = null;
            }
            else
            {
                this._bottomLineStart = value.clone();
            }
            this._afterShapeChanged();
        }

        /**
         * 获取高低值标线的终点
         */
        public IPoint _getBottomLineEnd()
        {
            return this._bottomLineEnd;
        }

        /**
         * 设置高低值标线的终点
         */
        public void _setBottomLineEnd(IPoint value)
        {
            if ((value == null) == true)
            {
                this._bottomLineEnd = null;
            }
            else
            {
                this._bottomLineEnd = value.clone();
            }
            this._afterShapeChanged();
        }

        /** @hidden */
        protected override void _layoutContent(IRender render, IRenderContext context)
        {
            base._layoutContent(render, context);

            // The owner plot is read as a stock plot, which supplies the bar width, the minimum
            // dimension spacing, both axis views and the visual view list used below.
            IStockPlotView plot = this._getPlotView() as IStockPlotView;

            double minDistanceInDimensionValues;
            // When the plot reports no minimum spacing between dimension values, a spacing of 1 is
            // used, so the body width is then the bar width in data units.
            var _tmp571 = plot._minDistanceInDimensionValues();
            if (((((_tmp571) != null)) == true))
            {
                minDistanceInDimensionValues = _tmp571.Value;
            }
            else
            {
                minDistanceInDimensionValues = 1;
            }

            double? high = this._data._getHigh();
            double? open = this._data._getOpen();
            double? low = this._data._getLow();
            double? close = this._data._getClose();

            /**  get the rect by the category value */
            double? xpoint = this._getCartesianGroupView()._getXScaleValue(this);
            // A point with no x scale value is not laid out: its lines, rectangle and hit regions
            // stay as they were, and it is not added to the plot's visual views.
            if ((((xpoint == null)) == true))
            {
                return;
            }
            // 计算X轴的分类值的开始结束数值
            double xleft = xpoint.Value - 0.5 * minDistanceInDimensionValues * plot._barWidth();
            double xright = xleft + minDistanceInDimensionValues * plot._barWidth();

            IAxisView xAxisView = plot._xAxisView();


            // Both slot edges are mapped to pixels; if either is unmappable or NaN, layout stops
            // here.
            double? xs = xAxisView._scaleModel._value(new double?(xleft));
            double? xe = xAxisView._scaleModel._value(new double?(xright));


            if ((((((xs == null)) || ((xe == null))) || (Functions.isNaN(xs)) || (Functions.isNaN(xe)))) == true)
            {
                return;
            }
            xleft = (double)xs;
            xright = (double)xe;
            var xmiddle = (xleft + xright) / 2.0;

            IAxisView yAxisView = plot._yAxisView();
            var ypHigh = yAxisView._scaleModel._value(high);
            var ypOpen = yAxisView._scaleModel._value(open);
            var ypLow = yAxisView._scaleModel._value(low);
            var ypClose = yAxisView._scaleModel._value(close);

            // Y values that the scale can't map become NaN, so every later branch tests for NaN
            // rather than null.
            var yHigh = ((ypHigh != null) == true) ? (double)ypHigh : double.NaN;
            var yOpen = ((ypOpen != null) == true) ? (double)ypOpen : double.NaN;
            var yLow = ((ypLow != null) == true) ? (double)ypLow : double.NaN;
            var yClose = ((ypClose != null) == true) ? (double)ypClose : double.NaN;

            // On a reversed x scale the mapped xleft can exceed xright, so the smaller value
            // becomes the rectangle's left edge and the width is taken as an absolute difference.
            var left = xleft < xright ? xleft : xright;
            // min and max become the smaller and larger pixel y among whichever of open and close
            // exist, which are the body's upper and lower edges.
            List<double> ary = new List<double>() { yOpen, yClose };
            // 过滤掉无效数据 //
            ary = ArrayExtension.filter<double>(ary, delegate (double x) { return Functions.isNaN(x) == false; });
            var min = ((ary.Count > 0) == true) ? Math.min(ArrayExtension.toArray<double>(ary)) : double.NaN;
            var max = ((ary.Count > 0) == true) ? Math.max(ArrayExtension.toArray<double>(ary)) : double.NaN;
            // With neither open nor close, both collapse onto one y. That is the midpoint of high
            // and low when both exist (high at 40 and low at 100 give 70), otherwise whichever of
            // them exists. If all four values are missing, min and max stay NaN and neither line
            // is set.
            if (((((((Functions.isNaN(min)) == true) && ((Functions.isNaN(max))) == true))) == true))
            {
                if (((((Functions.isNaN(yHigh)) == false) && ((Functions.isNaN(yLow))) == false)) == true)
                {
                    min = max = (yHigh + yLow) / 2.0;
                }
                else if ((Functions.isNaN(yHigh)) == false)
                {
                    min = max = yHigh;
                }
                else if ((Functions.isNaN(yLow)) == false)
                {
                    min = max = yLow;
                }
            }



            if (((((((Functions.isNaN(xmiddle)) == false) && ((Functions.isNaN(min))) == false))) == true))
            {
                // The top line runs from the high's y to the body's min edge. Without a high it
                // shrinks to a single point at min, a case _draw handles separately.
                if ((Functions.isNaN(yHigh)) == false)
                {
                    this._setTopLineStart(new _Point(xmiddle, yHigh));
                }
                else
                {
                    this._setTopLineStart(new _Point(xmiddle, min));
                }

                this._setTopLineEnd(new _Point(xmiddle, min));
            }
            if (((((((Functions.isNaN(xmiddle)) == false) && ((Functions.isNaN(max))) == false))) == true))
            {
                // The bottom line runs from the low's y to the body's max edge; without a low it
                // becomes a single point at max.
                if ((Functions.isNaN(yLow)) == false)
                {
                    this._setBottomLineStart(new _Point(xmiddle, yLow));
                }
                else
                {
                    this._setBottomLineStart(new _Point(xmiddle, max));
                }

                this._setBottomLineEnd(new _Point(xmiddle, max));
            }
            // With both open and close, the rectangle spans min to max with height |yClose −
            // yOpen|. With only one of them, it is a zero-height rectangle at that y, which _draw
            // strokes as a horizontal line. With neither, no rectangle is set here.
            if ((((((((((((Functions.isNaN(xmiddle)) == false) && ((Functions.isNaN(yOpen))) == false))) && ((Functions.isNaN(yClose))) == false))) && ((Functions.isNaN(xright))) == false) && ((Functions.isNaN(xleft))) == false)) == true)
            {
                this._setRectangle(new _Rectangle(left, min, Math.abs(new double?(xright - xleft)), Math.abs(new double?(yClose - yOpen))));
            }
            else if (((((((((Functions.isNaN(xmiddle)) == false) && ((Functions.isNaN(yOpen))) == false))) && ((Functions.isNaN(xright))) == false) && ((Functions.isNaN(xleft))) == false)) == true)
            {
                this._setRectangle(new _Rectangle(left, yOpen, Math.abs(new double?(xright - xleft)), 0));
            }
            else if (((((((((Functions.isNaN(xmiddle)) == false) && ((Functions.isNaN(yClose))) == false))) && ((Functions.isNaN(xright))) == false) && ((Functions.isNaN(xleft))) == false)) == true)
            {
                this._setRectangle(new _Rectangle(left, yClose, Math.abs(new double?(xright - xleft)), 0));
            }
            // Hit regions and the tracker rectangle are rebuilt only after the geometry is stored,
            // since _refresh derives them from these lines and this rectangle.
            this._refresh();


            var _tmp581 = plot._visualViews;
            // Each layout that gets this far appends this view to the plot's visual view list.
            ArrayExtension.push<IView>(_tmp581, new IView[] { this });
        }

        /**
         * 绘制高低值
         */
        /** @hidden */
        protected override void _drawView(IRender render, IRenderContext context)
        {
            // Style is cleared, recalculated and applied between beginTransform and
            // restoreTransform, so these settings stay confined to this point's drawing.
            render.beginTransform();
            _StyleUtility._clearStyle(render);
            var style = this._calculateStyle(context);
            _StyleUtility._applyStyle(render, style);
            this._applyDataPointExternalStyle(render);
            // Flushes the pipeline built in the constructor, whose only member is this view, under
            // the style just applied.
            this._pipeLine._flush(render, context);
            render.restoreTransform();
        }

        /// <summary>
        /// Strokes the top line, then the bottom line, then the body, all with the style already
        /// set on the render. A line with either end null is skipped.
        /// </summary>
        public void _draw(IRender render, IRenderContext context)
        {
            /** 绘制上下标线 */
            if (((this._topLineStart) != null) == true)
            {
                if (((this._topLineEnd) != null) == true)
                {
                    // Distinct ends give a normal line. Coinciding ends (no high) give a one-pixel
                    // stub, except when that point lies on the body's top edge, where nothing is
                    // drawn.
                    if (this._topLineStart.equalsWith(this._topLineEnd) == false)
                    {
                        render.drawLine(this._topLineStart.x, this._topLineStart.y, this._topLineEnd.x, this._topLineEnd.y, null, null);
                    }
                    else if (this._topLineStart.y != this._getRectangle().top)
                    {
                        render.drawLine(this._topLineStart.x, this._topLineStart.y, this._topLineEnd.x, this._topLineEnd.y + 1, null, null);
                    }
                }
            }
            if (((this._bottomLineStart) != null) == true)
            {
                if (((this._bottomLineEnd) != null) == true)
                {
                    // Same rule as the top line, checked against the body's bottom edge instead.
                    if (this._bottomLineStart.equalsWith(this._bottomLineEnd) == false)
                    {
                        render.drawLine(this._bottomLineStart.x, this._bottomLineStart.y, this._bottomLineEnd.x, this._bottomLineEnd.y, null, null);
                    }
                    else if (this._bottomLineStart.y != this._getRectangle().bottom)
                    {
                        render.drawLine(this._bottomLineStart.x, this._bottomLineStart.y, this._bottomLineEnd.x, this._bottomLineEnd.y + 1, null, null);
                    }
                }
            }
            // A zero-height body, from equal open and close or from only one of them, is stroked
            // as a line along its top across the full width so it stays visible.
            if (this._getRectangle().height != 0)
            {
                render.drawRect(this._getRectangle().left, this._getRectangle().top, this._getRectangle().width, this._getRectangle().height, null, null);
            }
            else
            {
                render.drawLine(this._getRectangle().left, this._getRectangle().top, this._getRectangle().left + this._getRectangle().width, this._getRectangle().top, null, null);
            }
        }

        /** @hidden */
        public bool _contains(IPoint point)
        {
            // True when any hit region contains the point; before _refresh, or after it clears the
            // regions, the list is empty and the result is false.
            foreach (IRectangle i in this._hitRegions)
            {
                if (i.contains(point) == true)
                {
                    return true;
                }
            }

            return false;
        }

        /** @hidden */
        public bool _cutOff()
        {
            return false;
        }

        /**
         * 命中测试
         */
        public override HitTestResult _hitTest(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction)
        {
            // Points on another z level never match this view.
            if (this._zLevel != currentZLevel)
            {
                return null;
            }

            // 命中测试数据点 //
            for (int i = 0; i < this._hitRegions.Count; i += 1)
            {
                IRectangle value = ArrayExtension.get<IRectangle>(this._hitRegions, i);
                if (value != null)
                {
                    if (value.contains(point) == true)
                    {
                        var open = this._data._getOpen();
                        var close = this._data._getClose();
                        // Missing open or close count as 0; for example open 12 with close null
                        // makes rising true, since rising here means open exceeds close.
                        var openValue =  open != null ? (double)open : 0;
                        var closeValue = close != null  ? (double) close : 0;
                        var rising = openValue >  closeValue;
                        string type = null;
                        // Indexes 0 and 3 map to fixed strings. Indexes 1 and 2 swap between
                        // "Candlesticktopline" and "Candlestickstickline": with open > close,
                        // region 1 reports the top line and region 2 the stick line, and the
                        // reverse otherwise.
                        switch (i)
                        {
                            case 0:
                                type = "Candlestickpoint";
                                break;
                            case 1:
                                if (rising==true)
                                {
                                    type = "Candlesticktopline";
                                }
                                else
                                {
                                    type = "Candlestickstickline";
                                }
                                break;
                            case 2:
                                if (rising==false)
                                {
                                    type = "Candlesticktopline";
                                }
                                else
                                {
                                    type = "Candlestickstickline";
                                }
                                break;
                            case 3:
                                type = "Candlestickbottomline";
                                break;
                        }

                        HitTestResult target = new HitTestResult(point, this, this, ElementType.PlotPoint, type);
                        // A supplied prediction that rejects the target makes the whole test
                        // return null, with no fallback to base hit testing.
                        if (((prediction != null) && ((prediction == null || prediction.predicate(target) == false))) == true)
                        {
                            return null;
                        }
                        return target;
                    }
                }
            }

            // 命中测试图表元素 //
            return base._hitTest(point, currentZLevel, prediction);
        }

        /**
         * 获取追踪信息
         */
        public override List<ITracker> _tracker()
        {
            var trackerlist = new List<ITracker>();
            // Regions and the tracker rectangle are rebuilt first, so trackers match the current
            // geometry; title trackers read regions 0 to 3 by index.
            this._refresh();

            // Trackers from each configured option are concatenated in option order; options
            // yielding null or an empty list add nothing.
            foreach (ITrackerOption i in this._getDefinition()._plotConfigOption.trackers)
            {
                var tracker = this._getTrackers(i);
                if (((tracker != null)) == true)
                {
                    if (((tracker.Count > 0)) == true)
                    {
                        ArrayExtension.forEach<ITracker>(tracker, delegate (ITracker _) {  trackerlist.Add(_);  });
                    }
                }
            }
            return trackerlist;
        }

        /**
         * @hidden
         * 获取追踪信息
         */
        private List<ITracker> _getTrackers(ITrackerOption option)
        {
            var xAxisView = this._getPlotView() as ICartesianPlotView;
            // Trackers come only from a line-type x axis view, and only for title and tooltip
            // options; every other case returns null.
            if (xAxisView._xAxisView() is ILineAxisView)
            {
                if ((option.type == TrackerType.title) == true)
                {
                    return this._getTitleTrackers(option);
                }
                if (option.type == TrackerType.tooltip) {
                    return this._getTooltipTrackers(option);
                }
            }
            return null;
        }

        /**
         * @hidden
         * 追踪智能标识框
         */
        private List<ITracker> _getTitleTrackers(ITrackerOption option)
        {
            _CartesianTrackLine left;
            _CartesianTrackLine right;
            _CartesianTrackLine top;
            _CartesianTrackLine bottom;
            // Four track lines mark the candle's extents. With unswapped axes, region 0's top plus
            // padding and region 3's bottom minus padding undo the padding _refresh added, landing
            // on the topmost and bottommost line y. Region 1's top and region 2's bottom are the
            // body's edges. Regions 70–100, 100–120, 120–140 and 140–170 give lines at 80, 160,
            // 100 and 140. Swapped axes use the regions' right and left edges instead. Four
            // regions must exist.
            if (((this._isSwapedAxes()) == true))
            {
                left = this._createTrackLine(ArrayExtension.get<IRectangle>(this._hitRegions, 0), option, ArrayExtension.get<IRectangle>(this._hitRegions, 0).right + __padding);
                right = this._createTrackLine(ArrayExtension.get<IRectangle>(this._hitRegions, 3), option, ArrayExtension.get<IRectangle>(this._hitRegions, 3).left - __padding);
                top = this._createTrackLine(ArrayExtension.get<IRectangle>(this._hitRegions, 1), option, ArrayExtension.get<IRectangle>(this._hitRegions, 1).right);
                bottom = this._createTrackLine(ArrayExtension.get<IRectangle>(this._hitRegions, 2), option, ArrayExtension.get<IRectangle>(this._hitRegions, 2).left);
            }
            else
            {
                left = this._createTrackLine(ArrayExtension.get<IRectangle>(this._hitRegions, 0), option, ArrayExtension.get<IRectangle>(this._hitRegions, 0).top + __padding);
                right = this._createTrackLine(ArrayExtension.get<IRectangle>(this._hitRegions, 3), option, ArrayExtension.get<IRectangle>(this._hitRegions, 3).bottom - __padding);
                top = this._createTrackLine(ArrayExtension.get<IRectangle>(this._hitRegions, 1), option, ArrayExtension.get<IRectangle>(this._hitRegions, 1).top);
                bottom = this._createTrackLine(ArrayExtension.get<IRectangle>(this._hitRegions, 2), option, ArrayExtension.get<IRectangle>(this._hitRegions, 2).bottom);
            }
            List<ITracker> _tmp616 = new List<ITracker>();
            _tmp616.Add(left);
            _tmp616.Add(right);
            _tmp616.Add(top);
            _tmp616.Add(bottom);
            // Null entries are filtered out before the list is returned.
            return ArrayExtension.filter<ITracker>(_tmp616, delegate (ITracker _) { return _ != null;  });
        }

        /**
         * @hidden
         * 追踪智能标识线
         */
        private List<ITracker> _getTooltipTrackers(ITrackerOption option)
        {
            /** 数据点所在的矩形区 */
            var _this = this._trackerRectangle;
            var xAxisView = this._getPlotView() as ICartesianPlotView;
            /** x轴视图 */
            ILineAxisView xAxis = xAxisView._xAxisView() as ILineAxisView;


            _Point start;
            _Point end;

            // One line through the centre of the tracker rectangle, spanning the x axis plot
            // rectangle: vertical for unswapped axes, horizontal when the axes are swapped.
            if (((this._isSwapedAxes()) == true))
            {
                var y = _this.top + _this.height / 2.0;
                start = new _Point(xAxis._plotRect().left, y);
                end = new _Point(xAxis._plotRect().right, y);
            }
            else
            {
                var x = _this.left + _this.width / 2.0;
                start = new _Point(x, xAxis._plotRect().top);
                end = new _Point(x, xAxis._plotRect().bottom);
            }

            List<ITracker> s = new List<ITracker>();
            ArrayExtension.push<ITracker>(s, new ITracker[] { new _CartesianTrackLine(option, start, end, _this) });

            return s;
        }

        /**
         * @hidden
         * 追踪智能标识框
         */
        private _CartesianTrackLine _createTrackLine(IRectangle rect, ITrackerOption option, double position)
        {
            var xAxisView = this._getPlotView() as ICartesianPlotView;
            /** x轴视图 */
            ILineAxisView xAxis = xAxisView._xAxisView() as ILineAxisView;
            _Point start;
            _Point end;
            // position is a y for unswapped axes, giving a horizontal line across the plot
            // rectangle, and an x when swapped, giving a vertical line.
            if (((this._isSwapedAxes()) == true))
            {
                start = new _Point(position, xAxis._plotRect().top);
                end = new _Point(position, xAxis._plotRect().bottom);
            }
            else
            {
                start = new _Point(xAxis._plotRect().left, position);
                end = new _Point(xAxis._plotRect().right, position);
            }
            // The rectangle passed in is carried by the track line along with its two end points.
            return new _CartesianTrackLine(option, start, end, rect);
        }

        /**
         * 创建调整点
         */
        /** @hidden */
        protected override List<IPoint> _createAdornerLocations()
        {
            // kind picks which part's points to return. Null returns all of them; the other values
            // compared below are the same strings _hitTest produces.
            var kind = this.additionalKind;
            /** 所在矩形区 */
            IRectangle rect = this._getRectangle();
            /** 返回的调整点 */
            List<IPoint> loactions = new List<IPoint>();

            if (rect != null)
            {
                // A missing open or close counts as 0 when deciding which body edge to use.
                double openValue;
                if (((this.open) != null) == true)
                {
                    openValue = this.open.Value;
                }
                else
                {
                    openValue = 0;
                }
                double closeValue;
                if (((this.close) != null) == true)
                {
                    closeValue = this.close.Value;
                }
                else
                {
                    closeValue = 0;
                }
                if (((kind) == null) || ((kind == "Candlestickpoint")))
                {
                    // Body points: open > close gives the top corners, left then right; otherwise
                    // the bottom corners, right then left.
                    if (openValue > closeValue)
                    {
                        ArrayExtension.push<IPoint>(loactions, new IPoint[] { new _Point(rect.left, rect.top) });
                        ArrayExtension.push<IPoint>(loactions, new IPoint[] { new _Point(rect.right, rect.top) });
                    }
                    else
                    {
                        ArrayExtension.push<IPoint>(loactions, new IPoint[] { new _Point(rect.right, rect.bottom) });
                        ArrayExtension.push<IPoint>(loactions, new IPoint[] { new _Point(rect.left, rect.bottom) });
                    }
                }
                // The top line kind takes the corners of the edge opposite to the one the body
                // case uses, under the same open/close comparison.
                if (((kind) == null) || ((kind == "Candlesticktopline")))
                {
                    if (openValue > closeValue)
                    {
                        ArrayExtension.push<IPoint>(loactions, new IPoint[] { new _Point(rect.right, rect.bottom) });
                        ArrayExtension.push<IPoint>(loactions, new IPoint[] { new _Point(rect.left, rect.bottom) });
                    }
                    else
                    {
                        ArrayExtension.push<IPoint>(loactions, new IPoint[] { new _Point(rect.left, rect.top) });
                        ArrayExtension.push<IPoint>(loactions, new IPoint[] { new _Point(rect.right, rect.top) });
                    }
                }
            }

            var topStart = this._getTopLineStart();
            var topEnd = this._getTopLineEnd();
            // Each line adds a clone of its start point, only when both of its ends exist. With
            // kind null and open 10, close 8, the list is top-left, top-right, bottom-right,
            // bottom-left, top start, bottom start.
            if (((topStart) != null) && ((topEnd) != null) && (((kind) == null) || ((kind == "Candlesticktopline"))))
            {
                ArrayExtension.push<IPoint>(loactions, new IPoint[] { topStart.clone() });
            }

            /** 底部线条 */
            var bottomStart = this._getBottomLineStart();
            var bottomEnd = this._getBottomLineEnd();

            if (((bottomStart) != null) && ((bottomEnd) != null) && (((kind) == null) || ((kind == "Candlestickbottomline"))))
            {
                ArrayExtension.push<IPoint>(loactions, new IPoint[] { bottomStart.clone() });
            }
            return loactions;
        }
        /** @hidden */
        public override IDataLabelView _createDataLabelView(IPlotConfigTextOption option)
        {
            // No data label configuration means no label view is created.
            var config = this._dataLabel();
            if (((config) != null) == true)
            {
                return new _CandlestickPointDataLabelView(this, config, option);
            }
            return null;
        }

        /**
         * @hidden
         * 初始化包含的矩形(标识点 标识框 标识线)
         */
        public void _refresh()
        {
            var isStartAndEndNull = false;
            /** this图表元素的矩形 */
            var _this = this._getRectangle();
            // min, cp and max are the body's top, vertical centre and bottom; they become the
            // boundaries between the four stacked regions.
            var min = _this.top;
            var cp = _this.top + _this.height / 2.0;
            var max = _this.bottom;
            List<double> allValues = new List<double>();
            List<double> allYValues = new List<double>();
            // allValues collects candidate upper y values and allYValues candidate lower ones.
            // Each line adds both of its ends, but only when both exist.
            if (((this._topLineStart) != null) == true)
            {
                if (((this._topLineEnd) != null) == true)
                {
                    ArrayExtension.push<double>(allValues, new double[] { this._topLineStart.y, this._topLineEnd.y });
                    ArrayExtension.push<double>(allYValues, new double[] { this._topLineStart.y, this._topLineEnd.y });
                }
            }
            if (((this._bottomLineStart) != null) == true)
            {
                if (((this._bottomLineEnd) != null) == true)
                {
                    ArrayExtension.push<double>(allValues, new double[] { this._bottomLineEnd.y, this._bottomLineStart.y });
                    ArrayExtension.push<double>(allYValues, new double[] { this._bottomLineEnd.y, this._bottomLineStart.y });
                }
            }
            if (((((((_this.height == 0) && ((_this.width) == 0))) && ((_this.top) == 0))) && ((_this.left) == 0)) == true)
            {
                isStartAndEndNull = true;
                if (((this._topLineStart) == null) || ((this._topLineEnd) == null) || ((this._bottomLineStart) == null) || ((this._bottomLineEnd) == null))
                {
                    this._hitRegions = new List<IRectangle>();
                    return;
                }
                var rect = new _Rectangle(this._topLineStart.x - __padding, 0, __padding * 2, 0);
                this._hitRegions = new List<IRectangle>() { rect.clone(), rect.clone(), rect.clone(), rect.clone() };
                var middle = Math.min(ArrayExtension.toArray<double>(allValues)) + Math.abs(new double?(Math.max(ArrayExtension.toArray<double>(allYValues)) - Math.min(ArrayExtension.toArray<double>(allValues)))) / 2.0;
                max = middle;
                cp = middle;
                min = middle;
            }
            else
            {
                // Each region is a separate clone, so adjusting one changes neither the others nor
                // the view's rectangle.
                this._hitRegions = new List<IRectangle>() { _this.clone(), _this.clone(), _this.clone(), _this.clone() };
            }
            if (((isStartAndEndNull) == false) == true)
            {
                ArrayExtension.push<double>(allValues, new double[] { _this.top });
                ArrayExtension.push<double>(allYValues, new double[] { _this.bottom });
            }

            // Both x and y here are vertical bounds: the extreme upper and lower y values padded
            // by 10. A body from 100 to 140 with lines reaching 80 and 160 gives x = 70 and y =
            // 170.
            var x = Math.min(ArrayExtension.toArray<double>(allValues)) - __padding;
            var y = Math.max(ArrayExtension.toArray<double>(allYValues)) + __padding;

            // Regions stack as 0 from x to min, 1 from min to cp, 2 from cp to max and 3 from max
            // to y. The example gives 70–100, 100–120, 120–140 and 140–170; in the collapsed case
            // regions 1 and 2 have zero height.
            ArrayExtension.get<IRectangle>(this._hitRegions, 0).top = x;
            ArrayExtension.get<IRectangle>(this._hitRegions, 0).height = min - x;

            ArrayExtension.get<IRectangle>(this._hitRegions, 1).top = min;
            ArrayExtension.get<IRectangle>(this._hitRegions, 1).height = cp - min;

            ArrayExtension.get<IRectangle>(this._hitRegions, 2).top = cp;
            ArrayExtension.get<IRectangle>(this._hitRegions, 2).height = max - cp;

            ArrayExtension.get<IRectangle>(this._hitRegions, 3).top = max;
            ArrayExtension.get<IRectangle>(this._hitRegions, 3).height = y - max;

            var height = y - x;
            // The tracker rectangle keeps the body's horizontal extent and spans the whole padded
            // height, e.g. top 70 and height 100 in the example above.
            this._trackerRectangle = new _Rectangle(_this.left, x, _this.width, height);
        }
        
        /**
         * 获取包围盒矩形
         */
        public override IRectangle _getOutlineRectangle()
        {
            /** 这个图表元素的矩形 */
            var rectangle = this._getRectangle();
            var left = rectangle.left;
            var top = rectangle.top;
            var right = rectangle.right;
            var bottom = rectangle.bottom;

            //有直线时，综合比较直线上的点和矩形坐标点，获取整体的极值
            do
            {
                // The do/while(false) body runs exactly once. Each line widens the body rectangle
                // to cover both of its ends, but only when both ends exist.
                if (null != this._getTopLineStart())
                {
                    var start = this._getTopLineStart();
                    var end = this._getTopLineEnd();
                    if (null != end)
                    {
                        left = Math.min(new double[] { left, start.x, end.x});
                        top = Math.min(new double[] { top, start.y, end.y});
                        right = Math.max(new double[] { right, start.x, end.x});
                        bottom = Math.max(new double[] { bottom, start.y, end.y});
                    }
                }

                var bottomStart = this._bottomLineStart;
                var bottomEnd = this._bottomLineEnd;

                if (((((bottomStart) != null) && ((bottomEnd) != null))) == true)
                {
                    left = Math.min(new double[] { left, bottomStart.x, bottomEnd.x});
                    top = Math.min(new double[] { top, bottomStart.y, bottomEnd.y});
                    right = Math.max(new double[] { right, bottomStart.x, bottomEnd.x});
                    bottom = Math.max(new double[] { bottom, bottomStart.y, bottomEnd.y});
                }
            }
            while (false);

            //返回一个长方形
            return new _Rectangle(left, top, right - left, bottom - top);
        }

        public override IQueryInterface queryInterface(string name)
        {
            // Answers "CandlestickPointView" with this view and "DisplayablePipeLine" with its
            // pipeline; any other name is passed to the base class.
            if (((name) == "CandlestickPointView") == true)
            {
                return this;
            }

            if (((name) == "DisplayablePipeLine") == true)
            {
                return this._pipeLine;
            }

            return base.queryInterface(name);
        }
    }
}
