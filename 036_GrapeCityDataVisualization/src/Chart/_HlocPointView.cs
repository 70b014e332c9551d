/*
 * Lays out, draws and hit-tests one high-low-open-close point of a stock series. _layoutContent
 * maps the data model's high, low, open and close values to pixels and stores six points: a
 * vertical stem, a left open tick and a right close tick. It then calls _refresh, which derives
 * the bounding rectangle and the indexed hit rectangles from those points. _drawView wraps the
 * pipeline flush in transform and style calls, _draw renders the three segments, _hitTest and
 * _contains read the hit rectangles, and the tracker methods build tracker lines from the points
 * and the bounding rectangle. Hit testing reads state that only _refresh writes, so layout, or the
 * setters followed by _refresh, must run first.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _HlocPointView : _StockPointView, IHlocPointView, IDisplayable
    {
        public const double __padding = 10d;
        /// <summary>
        /// Hit boxes rebuilt by _refresh at fixed indices: 0 around the stem start, 1 along the
        /// open tick, 2 along the close tick, 3 around the stem end, and 4 over the whole stem.
        /// _hitTest turns the index into a dimension name. The list is null until _refresh first
        /// runs.
        /// </summary>
        private List<IRectangle> hitRectangles;
        /// <summary>
        /// Built once in the constructor with this view as its only displayable; _drawView flushes
        /// it and queryInterface returns it for the name "IDisplayable".
        /// </summary>
        private readonly DisplayablePipeLine pipeLine;
        /// <summary>
        /// Pixel ends of the vertical stem: the start sits at the smallest mapped y among high,
        /// low, open and close, and the end at the largest.
        /// </summary>
        private IPoint highLowStartPoint;
        private IPoint highLowEndPoint;
        /// <summary>
        /// The open tick runs from half a bar width left of the stem to the stem's x at the open y;
        /// the close tick runs from the stem's x to half a bar width right of it at the close y.
        /// </summary>
        private IPoint openStartPoint;
        private IPoint openEndPoint;
        private IPoint closeStartPoint;
        private IPoint closeEndPoint;

        public _HlocPointView(
            ICartesianSeriesView ownerView,
            IStockValuePointDataModel data,
            int index,
            IPointStyleBuilder pointStyleBuilder)
            : base(ownerView, data, index, pointStyleBuilder)
        {
            this.pipeLine = new DisplayablePipeLine(new IDisplayable[] { this });
        }

        public IPoint _highLowStart()
        {
            return this.highLowStartPoint;
        }

        /// <summary>
        /// Null clears the point; otherwise the result of value.clone() is stored, not the argument
        /// itself, while the getters return the stored field directly. No setter calls _refresh, so
        /// bounds and hit rectangles reflect new points only after _refresh runs.
        /// </summary>
        public void _setHighLowStart(IPoint value)
        {
            if (value == null)
            {
                this.highLowStartPoint = null;
                return;
            }

            this.highLowStartPoint = value.clone();
        }

        public IPoint _highLowEnd()
        {
            return this.highLowEndPoint;
        }

        public void _setHighLowEnd(IPoint value)
        {
            if (value == null)
            {
                this.highLowEndPoint = null;
                return;
            }

            this.highLowEndPoint = value.clone();
        }

        public IPoint _openStart()
        {
            return this.openStartPoint;
        }

        public void _setOpenStart(IPoint value)
        {
            if (value == null)
            {
                this.openStartPoint = null;
                return;
            }

            this.openStartPoint = value.clone();
        }

        public IPoint _openEnd()
        {
            return this.openEndPoint;
        }

        public void _setOpenEnd(IPoint value)
        {
            if (value == null)
            {
                this.openEndPoint = null;
                return;
            }

            this.openEndPoint = value.clone();
        }

        public IPoint _closeStart()
        {
            return this.closeStartPoint;
        }

        public void _setCloseStart(IPoint value)
        {
            if (value == null)
            {
                this.closeStartPoint = null;
                return;
            }

            this.closeStartPoint = value.clone();
        }

        public IPoint _closeEnd()
        {
            return this.closeEndPoint;
        }

        public void _setCloseEnd(IPoint value)
        {
            if (value == null)
            {
                this.closeEndPoint = null;
                return;
            }

            this.closeEndPoint = value.clone();
        }

        protected IHlocPlotView _hlocPlotView()
        {
            // The as cast yields null when the plot view does not implement IHlocPlotView.
            return this._getPlotView() as IHlocPlotView;
        }

        /// <summary>
        /// Order: begin a transform and clear any inherited style, compute this point's style,
        /// flush the pipeline, apply the style, then restore the transform; the external data point
        /// style is applied only after the transform is restored.
        /// </summary>
        protected override void _drawView(IRender render, IRenderContext context)
        {
            render.beginTransform();
            _StyleUtility._clearStyle(render);

            IStyle style = this._calculateStyle(context);

            this.pipeLine._flush(render, context);

            _StyleUtility._applyStyle(render, style);

            render.restoreTransform();

            this._applyDataPointExternalStyle(render);
        }

        public void _draw(IRender render, IRenderContext context)
        {
            // The stem is drawn whenever both ends exist, even if they coincide, while each tick
            // is skipped when its two ends are equal by equalsWith, so a bar of zero pixel width
            // shows no ticks.
            var start = this._highLowStart();
            if (start != null)
            {
                if (this.highLowEndPoint != null)
                {
                    render.drawLine(start.x, start.y, this.highLowEndPoint.x, this.highLowEndPoint.y, null, null);
                }
            }

            if (this.openStartPoint != null)
            {
                if (this.openEndPoint != null)
                {
                    if (!this.openStartPoint.equalsWith(this.openEndPoint))
                    {
                        render.drawLine(this.openStartPoint.x, this.openStartPoint.y, this.openEndPoint.x, this.openEndPoint.y, null, null);
                    }
                }
            }

            if (this.closeStartPoint != null)
            {
                if (this.closeEndPoint != null)
                {
                    if (!this.closeStartPoint.equalsWith(this.closeEndPoint))
                    {
                        render.drawLine(this.closeStartPoint.x, this.closeStartPoint.y, this.closeEndPoint.x, this.closeEndPoint.y, null, null);
                    }
                }
            }
        }

        public bool _contains(IPoint point)
        {
            // Returns true at the first hit rectangle that contains the point; hitRectangles is
            // null until _refresh has run.
            foreach (var t in this.hitRectangles)
            {
                if (t.contains(point))
                {
                    return true;
                }
            }

            return false;
        }

        public bool _cutOff()
        {
            return false;
        }

        public override HitTestResult _hitTest(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction)
        {
            // Points tested at another z level are neither reported by this view nor passed on to
            // the base test.
            if (this._zLevel != currentZLevel)
            {
                return null;
            }

            // Rectangles are tested in index order, so the end and tick boxes at 0 to 3 win over
            // the stem box at 4 where they overlap. The index picks the dimension: 0, the stem
            // start, gives "high"; 1, the open tick, "open-start"; 2, the close tick, "open-end";
            // 3, the stem end, "close-end"; 4, the stem, null.
            for (var i = 0; i < this.hitRectangles.Count; i++)
            {
                var rect = ArrayExtension.get<IRectangle>(this.hitRectangles, i);
                if (rect != null)
                {
                    if (rect.contains(point))
                    {
                        string dimension = null;
                        switch (i)
                        {
                            case 0:
                                dimension = "high";
                                break;
                            case 1:
                                dimension = "open-start";
                                break;
                            case 2:
                                dimension = "open-end";
                                break;
                            case 3:
                                dimension = "close-end";
                                break;
                            case 4:
                                dimension = null;
                                break;
                        }

                        var result = new HitTestResult(point, this, this, ElementType.HlocPoint, dimension);
                        // A prediction that rejects the result ends the test with null instead of
                        // falling through to the base test; with no prediction the result is
                        // returned as it is.
                        if (prediction != null)
                        {
                            if (prediction == null || !prediction.predicate(result))
                            {
                                return null;
                            }
                        }

                        return result;
                    }
                }
            }

            // Reached only when no hit rectangle contains the point.
            return base._hitTest(point, currentZLevel, prediction);
        }

        protected override List<IPoint> _createAdornerLocations()
        {
            // Adorners go at up to four points in the order stem start, open tick start, close
            // tick end and stem end, with missing points skipped, so a position in the list does
            // not identify a point once any of them is null.
            var locations = new List<IPoint>();
            if (this._highLowStart() != null)
            {
                ArrayExtension.push<IPoint>(locations, this._highLowStart().clone());
            }

            if (this._openStart() != null)
            {
                ArrayExtension.push<IPoint>(locations, this._openStart().clone());
            }

            if (this._closeEnd() != null)
            {
                ArrayExtension.push<IPoint>(locations, this._closeEnd().clone());
            }

            if (this._highLowEnd() != null)
            {
                ArrayExtension.push<IPoint>(locations, this._highLowEnd().clone());
            }

            return locations;
        }

        public override IDataLabelView _createDataLabelView(IPlotConfigTextOption option)
        {
            // Without data label content no label view is created and null is returned.
            IDataLabelContent content = this._dataLabel();
            if (content != null)
            {
                return new _HlocPointDataLabelView(this, content, option);
            }

            return null;
        }

        protected override void _layoutContent(IRender render, IRenderContext context)
        {
            // Base layout runs first; the rest maps this point's values to pixels and rebuilds the
            // six points.
            base._layoutContent(render, context);

            double? high = this._data._getHigh();
            double? low = this._data._getLow();
            double? open = this._data._getOpen();
            double? close = this._data._getClose();

            IHlocPlotView plotView = this._hlocPlotView();
            // Falls back to 1.0 data units when the plot reports no minimum distance between
            // dimension values.
            double barDistance = plotView._minDistanceInDimensionValues() != null ? plotView._minDistanceInDimensionValues().Value : 1.0;
            IAxisView xAxisView = plotView._xAxisView();
            IAxisView yAxisView = plotView._yAxisView();

            double? centerValue = this._getCartesianGroupView()._getXScaleValue(this);
            // Without an x scale value the method returns before _refresh and before registering
            // in _visualViews, leaving any earlier points in place.
            if (centerValue == null)
            {
                return;
            }

            // The bar spans barWidth times barDistance, centered on the x value, in data units:
            // center 5, distance 1 and width 0.6 give x1 = 4.7 and x2 = 5.3, which are then mapped
            // to pixels.
            double x1 = centerValue.Value - 0.5 * barDistance * plotView._barWidth();
            double x2 = x1 + barDistance * plotView._barWidth();
            double? xStartPos = xAxisView._scaleModel._value(x1);
            double? xEndPos = xAxisView._scaleModel._value(x2);
            // If either edge cannot be mapped, or maps to NaN, layout stops here with the same
            // effect as a missing center value.
            if (xStartPos == null || xEndPos == null || Functions.isNaN(xStartPos) || Functions.isNaN(xEndPos))
            {
                return;
            }

            x1 = xStartPos.Value;
            x2 = xEndPos.Value;
            double middle = (x1 + x2) / 2.0;

            double? highPos = yAxisView._scaleModel._value(high);
            double? openPos = yAxisView._scaleModel._value(open);
            double? closePos = yAxisView._scaleModel._value(close);
            double? lowPos = yAxisView._scaleModel._value(low);

            // Missing values become NaN so that they can be filtered out of the extremes and
            // skipped point by point below.
            double high_ = highPos != null ? highPos.Value : double.NaN;
            double low_ = lowPos != null ? lowPos.Value : double.NaN;
            double open_ = openPos != null ? openPos.Value : double.NaN;
            double close_ = closePos != null ? closePos.Value : double.NaN;

            // The stem spans the smallest and largest mapped y among all four values, not only
            // high and low: pixels high 40, low 120, open 60 and close 90 give a stem from y 40 to
            // 120, and with low missing it ends at 90. With all four missing both extremes are NaN
            // and no stem point is set.
            var array = new List<double> { high_, low_, open_, close_ };
            array = ArrayExtension.filter<double>(array, a => !Functions.isNaN(a));
            double topPoint = array.Count > 0 ? Math.min(ArrayExtension.toArray<double>(array)) : double.NaN;
            double bottomPoint = array.Count > 0 ? Math.max(ArrayExtension.toArray<double>(array)) : double.NaN;

            if (!Functions.isNaN(middle) && !Functions.isNaN(topPoint))
            {
                this.highLowStartPoint = new _Point(middle, topPoint);
            }
            if (!Functions.isNaN(middle) && !Functions.isNaN(bottomPoint))
            {
                this.highLowEndPoint = new _Point(middle, bottomPoint);
            }

            // The open tick covers the left half of the bar and the close tick the right half: x1
            // 100 and x2 130 give middle 115, an open tick from 100 to 115 and a close tick from
            // 115 to 130. Points are only assigned here and are never reset to null.
            if (!Functions.isNaN(middle) && !Functions.isNaN(open_))
            {
                if (!Functions.isNaN(open_))
                {
                    this.openStartPoint = new _Point(middle - Math.abs(x2 - x1) / 2.0, open_);
                    this.openEndPoint = new _Point(middle, open_);
                }
            }

            if (!Functions.isNaN(middle) && !Functions.isNaN(close_))
            {
                if (!Functions.isNaN(x2) && !Functions.isNaN(x1))
                {
                    this.closeStartPoint = new _Point(middle, close_);
                    this.closeEndPoint = new _Point(middle + Math.abs(x2 - x1) / 2.0, close_);
                }
            }

            // _refresh must follow the point updates so that the bounds and hit rectangles match
            // them; each layout that gets this far then adds the view to the plot's _visualViews.
            this._refresh();
            ArrayExtension.push<IView>(plotView._visualViews, this);
        }

        public override List<ITracker> _tracker()
        {
            var trackers = new List<ITracker>();
            // Tracker lists from each option are joined in option order; an option that yields
            // null or an empty list adds nothing.
            foreach (var option in this._getDefinition()._plotConfigOption.trackers)
            {
                var partialTrackers = this.createTrackers(option);
                if (partialTrackers != null && partialTrackers.Count > 0)
                {
                    ArrayExtension.forEach<ITracker>(partialTrackers, t => ArrayExtension.push<ITracker>(trackers, t));
                }
            }

            return trackers;
        }

        private List<ITracker> createTrackers(ITrackerOption option)
        {
            // Trackers exist only when the x axis view is an ILineAxisView; other axis kinds and
            // other tracker types give null, which _tracker skips.
            if ((this._getPlotView() as ICartesianPlotView)._xAxisView() is ILineAxisView)
            {
                if (option.type == TrackerType.axisValue)
                {
                    return this.createAxisValueTrackers(option);
                }
                else if (option.type == TrackerType.dataValue)
                {
                    return new List<ITracker> { this.createDataValueTracker(option) };
                }
            }

            return null;
        }

        /// <summary>
        /// Splits the bounding rectangle into up to four vertical bands, one each for the open
        /// start, close end, stem start and stem end. Each band is paired with a track line through
        /// its point: a vertical line at the band's right edge when the axes are swapped, otherwise
        /// a horizontal line at the point's y across the x axis plot rectangle. The bands are built
        /// in this order because later ones read the edges of earlier ones.
        /// </summary>
        private List<ITracker> createAxisValueTrackers(ITrackerOption option)
        {
            var xAxisView = (this._getPlotView() as ICartesianPlotView)._xAxisView() as ILineAxisView;
            var trackers = new List<ITracker>();

            IRectangle hl = null;
            IRectangle os = null;
            IRectangle oe = null;
            IRectangle ce = null;

            IPoint hls = this._highLowStart();
            // The open band holds the half of the open-to-close gap nearer the open tick: open y
            // 60 and close y 90 give y 60 with height 15, while open 90 and close 60 give y 75
            // with height 15. Without a close point the band is 0.5 high at the open y.
            if (this.openStartPoint != null)
            {
                var top = 0.5;
                var bottom = this.openStartPoint.y;
                if (this.closeEndPoint != null)
                {
                    if (this.closeEndPoint.y > this.openStartPoint.y)
                    {
                        top = Math.abs(this.closeEndPoint.y - this.openStartPoint.y) / 2.0;
                    }
                    else
                    {
                        bottom = this.closeEndPoint.y + Math.abs(this.closeEndPoint.y - this.openStartPoint.y) / 2.0;
                        top = Math.abs(this.closeEndPoint.y - this.openStartPoint.y) / 2.0;
                    }
                }

                os = new _Rectangle(this.openStartPoint.x, bottom, this._getRectangle().width, top);
                _Point os_s = new _Point(0, 0);
                _Point os_e = new _Point(0, 0);
                if (this._isSwapedAxes())
                {
                    var x = os.right;
                    os_s = new _Point(x, xAxisView._plotRect().top);
                    os_e = new _Point(x, xAxisView._plotRect().bottom);
                }
                else
                {
                    var y = this.openStartPoint.y;
                    os_s = new _Point(xAxisView._plotRect().left, y);
                    os_e = new _Point(xAxisView._plotRect().right, y);
                }
                ArrayExtension.push<ITracker>(trackers, new _CartesianTrackLine(option, os_s, os_e, os));
            }
            // The close band holds the other half of the gap: with open 60 and close 90 it starts
            // at os.bottom, 75, for 15 pixels, and with open 90 and close 60 it runs from 60 to
            // 75. Its left edge is a full rectangle width left of the close tick end.
            if (this.closeEndPoint != null)
            {
                var top = 0.5;
                var bottom = this.closeEndPoint.y;
                if (this.openStartPoint != null)
                {
                    if (this.closeEndPoint.y > this.openStartPoint.y)
                    {
                        bottom = os.bottom;
                        top = Math.abs(this.closeEndPoint.y - this.openStartPoint.y) / 2.0;
                    }
                    else
                    {
                        top = Math.abs(this.closeEndPoint.y - this.openStartPoint.y) / 2.0;
                    }
                }

                oe = new _Rectangle(this.closeEndPoint.x - this._getRectangle().width, bottom, this._getRectangle().width, top);
                _Point oe_s = new _Point(0, 0);
                _Point oe_e = new _Point(0, 0);
                if (this._isSwapedAxes())
                {
                    var x = oe.right;
                    oe_s = new _Point(x, xAxisView._plotRect().top);
                    oe_e = new _Point(x, xAxisView._plotRect().bottom);
                }
                else
                {
                    var y = this.closeEndPoint.y;
                    oe_s = new _Point(xAxisView._plotRect().left, y);
                    oe_e = new _Point(xAxisView._plotRect().right, y);
                }

                ArrayExtension.push<ITracker>(trackers, new _CartesianTrackLine(option, oe_s, oe_e, oe));
            }

            // The stem start band runs from half a pixel above the stem start down to the higher
            // of the open and close band tops, or to the rectangle's vertical center when neither
            // band exists: stem start 40 with bands from 60 to 90 gives a band from 39.5 to 60,
            // height 20.5.
            if (hls != null)
            {
                var hl_y = this._getRectangle().top + this._getRectangle().height / 2.0;
                if (os != null || oe != null)
                {
                    if (os != null && oe != null)
                    {
                        hl_y = Math.min(os.top, oe.top);
                    }
                    else
                    {
                        hl_y = os == null ? oe.top : os.top;
                    }
                }

                var hl_height = Math.abs(hls.y - 0.5 - hl_y);
                _Point hl_s = new _Point(0, 0);
                _Point hl_e = new _Point(0, 0);
                hl = new _Rectangle(this._getRectangle().left, hls.y - 0.5, this._getRectangle().width, hl_height);
                if (this._isSwapedAxes())
                {
                    var x = hl.right;
                    hl_s = new _Point(x, xAxisView._plotRect().top);
                    hl_e = new _Point(x, xAxisView._plotRect().bottom);
                }
                else
                {
                    var y = hls.y;
                    hl_s = new _Point(xAxisView._plotRect().left, y);
                    hl_e = new _Point(xAxisView._plotRect().right, y);
                }
                ArrayExtension.push<ITracker>(trackers, new _CartesianTrackLine(option, hl_s, hl_e, hl));
            }

            // The stem end band starts at the lower bottom edge of the open and close bands and
            // reaches the rectangle's bottom. 0 marks a missing band, and the center is used when
            // both are missing: rectangle top 40, height 80 and band bottoms 75 and 90 give a band
            // from 90 to 120.
            if (this.highLowEndPoint != null)
            {
                var hle_y = this._getRectangle().top + this._getRectangle().height / 2.0;
                var top = os == null ? 0 : os.bottom;
                var bottom = oe == null ? 0 : oe.bottom;
                var pie_t = Math.max(top, bottom);
                if (pie_t == 0)
                {
                    pie_t = hle_y;
                }
                var pie_height = this._getRectangle().height - Math.abs(this._getRectangle().top - pie_t);
                _Point hle_s = new _Point(0, 0);
                _Point hle_e = new _Point(0, 0);
                ce = new _Rectangle(this._getRectangle().left, pie_t, this._getRectangle().width, pie_height);
                if (this._isSwapedAxes())
                {
                    var x = ce.right;
                    hle_s = new _Point(x, xAxisView._plotRect().top);
                    hle_e = new _Point(x, xAxisView._plotRect().bottom);
                }
                else
                {
                    var y = this.highLowEndPoint.y;
                    hle_s = new _Point(xAxisView._plotRect().left, y);
                    hle_e = new _Point(xAxisView._plotRect().right, y);
                }
                ArrayExtension.push<ITracker>(trackers, new _CartesianTrackLine(option, hle_s, hle_e, ce));
            }

            return trackers;
        }

        /// <summary>
        /// Uses the whole bounding rectangle, grown by half a pixel at the top with its bottom
        /// unchanged, as the tracker area, with one line through its center. The line is horizontal
        /// across the x axis plot rectangle normally, and vertical when the axes are swapped, where
        /// dimension "high" moves it to the left edge and "low" to the right edge.
        /// </summary>
        private ITracker createDataValueTracker(ITrackerOption option)
        {
            var xAxisView = (this._getPlotView() as ICartesianPlotView)._xAxisView() as ILineAxisView;
            IRectangle rect = this._getRectangle().clone();
            rect.top -= 0.5;
            rect.height += 0.5;
            _Point start;
            _Point end;
            if (this._isSwapedAxes())
            {
                var middle = rect.left + rect.width / 2.0;
                var dimension = this.getValueDimension();
                if (dimension == "high")
                {
                    middle = rect.left;
                }
                else if (dimension == "low")
                {
                    middle = rect.left + rect.width;
                }

                start = new _Point(middle, xAxisView._plotRect().top);
                end = new _Point(middle, xAxisView._plotRect().bottom);
            }
            else
            {
                double middle = rect.top + rect.height / 2.0;

                start = new _Point(xAxisView._plotRect().left, middle);
                end = new _Point(xAxisView._plotRect().right, middle);
            }

            return new _CartesianTrackLine(option, start, end, rect);
        }

        /// <summary>
        /// Maps open and close through the vertical axis scale, treating missing or NaN values as
        /// NaN. Returns "both-side-unknown" when neither value maps, "close-unknown" when only open
        /// maps, and "unknown" in every other case, including when both are known.
        /// </summary>
        private string getValueDimension()
        {
            double? open = this._data._getOpen();
            var verticalAxisView = (this._getPlotView() as ICartesianPlotView)._verticalAxisView();
            double? close = this._data._getClose();

            double? co = open.HasValue && !Functions.isNaN(open)
                ? verticalAxisView._scaleModel._value(open)
                : double.NaN;
            double? cc = close.HasValue && !Functions.isNaN(close)
                ? verticalAxisView._scaleModel._value(close)
                : double.NaN;

            if (Functions.isNaN(co) && Functions.isNaN(cc))
            {
                return "both-side-unknown";
            }

            if (Functions.isNaN(cc) && !Functions.isNaN(co))
            {
                return "close-unknown";
            }

            return "unknown";
        }

        /// <summary>
        /// Recomputes the bounding rectangle from all non-null points, then rebuilds hitRectangles;
        /// it must run after any point changes for hit tests and trackers to match.
        /// </summary>
        public void _refresh()
        {
            var values = new List<double?>
            {
                this.highLowStartPoint == null ? (double?)null : this.highLowStartPoint.x,
                this.highLowEndPoint == null ? (double?)null : this.highLowEndPoint.x,
                this.openEndPoint == null ? (double?)null : this.openEndPoint.x,
                this.openStartPoint == null ? (double?)null : this.openStartPoint.x,
                this.closeEndPoint == null ? (double?)null : this.closeEndPoint.x,
                this.closeStartPoint == null ? (double?)null : this.closeStartPoint.x
            };
            var positions = new List<double?>
            {
                this.highLowStartPoint == null ? (double?)null : this.highLowStartPoint.y,
                this.highLowEndPoint == null ? (double?)null : this.highLowEndPoint.y,
                this.openEndPoint == null ? (double?)null : this.openEndPoint.y,
                this.openStartPoint == null ? (double?)null : this.openStartPoint.y,
                this.closeEndPoint == null ? (double?)null : this.closeEndPoint.y,
                this.closeStartPoint == null ? (double?)null : this.closeStartPoint.y
            };
            var openValues = ArrayExtension.filter<double?>(values, t => t != null);
            var openPositions = ArrayExtension.filter<double?>(positions, t => t != null);

            // The bounds are replaced only when at least one point exists. The variables named
            // width and height hold the maxima, so the size is max minus min: x values 100, 115
            // and 130 with y values from 40 to 120 give a rectangle at (100, 40) sized 30 by 80.
            if (openValues.Count > 0 && openPositions.Count > 0)
            {
                double xPos = Math.min(ArrayExtension.toArray<double?>(openValues));
                double yPos = Math.min(ArrayExtension.toArray<double?>(openPositions));
                double width = Math.max(ArrayExtension.toArray<double?>(openValues));
                double height = Math.max(ArrayExtension.toArray<double?>(openPositions));

                this._setRectangle(new _Rectangle(xPos, yPos, width - xPos, height - yPos));
            }

            // A new list is built on each call, so boxes from earlier points do not survive. Each
            // box is placed at its fixed index through _assignValueToArray, matching the dimension
            // mapping in _hitTest.
            this.hitRectangles = new List<IRectangle>();
            var hl = this._highLowStart();
            if (hl != null)
            {
                // A 1 by 1 box centered on the stem start.
                IRectangle hlr = new _Rectangle(hl.x - 0.5, hl.y - 0.5, 0.5 + 0.5, 0.5 + 0.5);
                _Utility._assignValueToArray<IRectangle>(this.hitRectangles, 0, hlr, null);
            }

            if (this.openStartPoint != null)
            {
                // Starts at the open tick's left end, spans half the width of the bounding
                // rectangle set above and is 1 pixel high around the tick: width 30 at open y 60
                // gives x 100 to 115 and y 59.5 to 60.5.
                IRectangle osr = new _Rectangle(this.openStartPoint.x, this.openStartPoint.y - 0.5, this._getRectangle().width / 2.0, 0.5 + 0.5);
                _Utility._assignValueToArray<IRectangle>(this.hitRectangles, 1, osr, null);
            }

            if (this.closeEndPoint != null)
            {
                // Ends at the close tick's right end and spans the same half width, 1 pixel high
                // around the close y.
                IRectangle oer = new _Rectangle(this.closeEndPoint.x - this._getRectangle().width / 2.0, this.closeEndPoint.y - 0.5, this._getRectangle().width / 2.0, 0.5 + 0.5);
                _Utility._assignValueToArray<IRectangle>(this.hitRectangles, 2, oer, null);
            }

            if (this.highLowEndPoint != null)
            {
                // A 1 by 1 box centered on the stem end.
                IRectangle cer = new _Rectangle(this.highLowEndPoint.x - 0.5, this.highLowEndPoint.y - 0.5, 0.5 + 0.5, 0.5 + 0.5);
                _Utility._assignValueToArray<IRectangle>(this.hitRectangles, 3, cer, null);
            }

            if (this.highLowStartPoint != null)
            {
                if (this.highLowEndPoint != null)
                {
                    // The stem box is 1 pixel wide and reaches half a pixel past both ends; it is
                    // built only when both ends exist.
                    IRectangle ctr = new _Rectangle(this.highLowStartPoint.x - 0.5, this.highLowStartPoint.y - 0.5, 0.5 + 0.5, this.highLowEndPoint.y - this.highLowStartPoint.y + 0.5 + 0.5);
                    _Utility._assignValueToArray<IRectangle>(this.hitRectangles, 4, ctr, null);
                }
            }
        }

        public override IQueryInterface queryInterface(string name)
        {
            // "IHlocPointView" returns this view, but "IDisplayable" returns the pipeline built in
            // the constructor rather than this object; any other name goes to the base class.
            if (name == "IHlocPointView")
            {
                return this;
            }

            if (name == "IDisplayable")
            {
                return this.pipeLine;
            }

            return base.queryInterface(name);
        }
    }
}
