/*
 * Draws an area series on a Cartesian or polar chart and answers hit tests and tooltip queries for
 * it. Each layout splits the series' visible point views into connected runs and turns each run
 * into a series area built from upper points and lower points, where lower points come from range
 * values or from the group's baseline. Each area then yields pieces that are drawn, tested for
 * containment and exported as polygons. The _segments list rebuilt in _layoutContent is the state
 * that drawing, containment, _shapes and the traversal methods all read, so they reflect the last
 * layout only. Pieces are created through one callback that lazily picks and caches a line builder
 * from lineAspect and the axis mode.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;


namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Area series view over symbol point views that also serves as its own area-shape source,
    /// tooltip model and displayable.
    /// </summary>
    public class _AreaCartesianSeriesView : _BaseCartesianSeriesView<IAreaCartesianGroupView, ISymbolCartesianPointView>, IAreaCartesianSeriesView, IAreaSeriesGraphicShapeView, IDisplayable, ILineAreaSeriesConfig, IQueryShowTooltipModel, IShowTooltipModel
    {
        public _AreaCartesianSeriesView(IAreaCartesianGroupView ownerView, ICartesianSeriesDataModel data) : base(ownerView, data)
        {
            this._lineAspect = null;
            // Owned by this view; handed out through queryInterface for "_IDisplayablePipeLine"
            // and flushed in _drawView.
            this._renderingQueue = new DisplayablePipeLine(this);
            this._segments = new List<ICrossPointSplitSeriesArea>();
            // Stays null until the first area piece is created, then is built once by
            // _getAreaShapeSegmentedLineBuilder and reused.
            this._areaShapeSegmentedLineBuilder = null;
            // Created once per view; the lambda captures this, so every piece gets the builder
            // that is current when the piece is created.
            this._seriesAreaPieceCallback = this._createSeriesAreaPieceCallback();
        }

        protected override ISymbolCartesianPointView _createCartesianPointView(ICartesianSeriesView seriesView, ICartesianPointDataModel data)
        {
            // The axis mode picks the point view type: xy gives an Xy view, rPolar a radial view,
            // and any other mode a polygonal view. The index passed is the number of point views
            // the series already holds, which is the position the new view takes if it is
            // appended.
            var axisMode = this._getAxisMode();
            switch (axisMode)
            {
                case Options.AxisMode.xy:
                    return new _XySymbolCartesianPointView(seriesView, data, seriesView._getCartesianPointViews().Count);
                case Options.AxisMode.rPolar:
                    return new _RadialSymbolCartesianPointView(seriesView, data, seriesView._getCartesianPointViews().Count);
                default:
                    return new _PolygonalSymbolCartesianPointView(seriesView, data, seriesView._getCartesianPointViews().Count);
            }
        }

        /// <summary>
        /// Null means no value was set on this view, and the getter falls back to the plot
        /// configuration's lineAspect.
        /// </summary>
        private LineAspect? _lineAspect;
        public LineAspect lineAspect
        {
            get
            {
                return this._lineAspect != null ? this._lineAspect.Value : this._getDefinition()._plotConfigOption.lineAspect;
            }
            // The builder is cached after its first use, so a value set here changes piece shapes
            // only if it is set before _getAreaShapeSegmentedLineBuilder first runs.
            set { this._lineAspect = value; }
        }

        public override IQueryInterface queryInterface(string name)
        {
            // Only this interface name is answered here; every other name goes to the base
            // implementation.
            if (name == "_IDisplayablePipeLine")
            {
                return this._renderingQueue;
            }

            return base.queryInterface(name);
        }

        private readonly DisplayablePipeLine _renderingQueue;
        /// <summary>
        /// One entry per connected run of point views. It is replaced on each layout and starts
        /// empty, so drawing or hit testing before the first layout finds nothing.
        /// </summary>
        private List<ICrossPointSplitSeriesArea> _segments;
        private IAreaShapeSegmentedLineBuilder _areaShapeSegmentedLineBuilder;
        /// <summary>
        /// Passed to every _SeriesArea built in _computeSegments so that all pieces of this series
        /// share one line builder.
        /// </summary>
        private readonly ICreateSeriesAreaPieceCallback<ICrossPointSplitSeriesArea, IXyLocation, ISeriesAreaPiece> _seriesAreaPieceCallback;


        public void _draw(IRender render, IRenderContext context)
        {
            // The series body is drawn from the current segments only; point symbols are not drawn
            // here.
            this._drawSeriesShape(render, context);
        }
        #region ISeriesView

        public bool _contains(IPoint point)
        {
            return this._seriesShapeContains(point);
        }

        public bool _cutOff()
        {
            // Always false, whatever the layout.
            return false;
        }

        public override List<IShape> _shapes()
        {
            var shapes = new List<IShape>();

            // The context is null, so the traversal never stops early and every piece of every
            // segment adds one polygon, in segment order.
            this._traverseAreaPiece<ITraverseContext>(
                (piece, index, c) =>
                {
                    var shape = piece._toPolygonShape();
                    shapes.push(shape);
                },
                null
            );

            return shapes;
        }
        #endregion
        protected override void _layoutContent(IRender render, IRectangle rectangle, IRenderContext context)
        {
            base._layoutContent(render, rectangle, context);
            // Segments are rebuilt after the base layout from the point views in the viewport and
            // the group's current baseline. Drawing, containment and _shapes then use this result
            // until the next layout.
            this._segments = this._computeSegments(this._viewportPointViews(), this._ownerView._getBaseLine());
        }

        protected override void _applyColor(IStyle style)
        {
            // The fill and stroke are resolved in layers. The palette default comes first. When
            // there is no gradient scale the series colour replaces it; otherwise the fill becomes
            // a gradient and the stroke keeps the palette colour. Last, a plot colour policy, when
            // one exists and returns a colour, overrides both.
            var view = this._ownerView;
            var seriesDataModel = this._getCartesianSeriesDataModel();
            var colorScale = seriesDataModel._getGradientColorScale();

            var paletteColor = this._getDefinition()._paletteColorProvider._defaultColor();
            var color = this.color;

            if (paletteColor != null)
            {
                style.fill = paletteColor;
                style.stroke = paletteColor;
            }

            if (colorScale == null)
            {
                if (color != null)
                {
                    style.fill = color;
                    style.stroke = color;
                }
            }
            else
            {
                // After the loop, minNum holds the largest of 0 and every finite upper or lower
                // value, and maxNum holds the smallest of 100 and those values. For example,
                // values 20 and 80 give minNum 80 and maxNum 20.
                var minNum = 0d;
                var maxNum = 100d;

                foreach (var point in this._getPointViews())
                {
                    // Null point views and NaN values are skipped, so they never widen the range.
                    if (point == null) continue;

                    var yValue = view._getYScaleValue(point);

                    if (yValue.upperY != null)
                    {
                        if (!Functions.isNaN(yValue.upperY))
                        {
                            if (yValue.upperY > minNum)
                                minNum = (double)yValue.upperY;

                            if (yValue.upperY < maxNum)
                                maxNum = (double)yValue.upperY;
                        }
                    }

                    if (yValue.lowerY != null)
                    {
                        if (!Functions.isNaN(yValue.lowerY))
                        {
                            if (yValue.lowerY > minNum)
                                minNum = (double)yValue.lowerY;

                            if (yValue.lowerY < maxNum)
                                maxNum = (double)yValue.lowerY;
                        }
                    }
                }

                // maxNum is passed as max and minNum as min, so inside the call max carries the
                // smaller value and min the larger. The returned pair [max, min] therefore gives
                // minValue the smaller end and maxValue the larger.
                var valueRange = this._computeValueRange(maxNum, minNum, view._yAxisView());
                var minValue = valueRange[0];
                var maxValue = valueRange[1];

                // The gradient stops span only the clamped value range from _computeValueRange;
                // the stroke is left as the palette colour or as set before.
                style.fill = _LinearGradientColor._fromDegree(0, colorScale._calculateColorStopsOfRange(minValue, maxValue));
            }

            var plotView = this._getPlotView();
            // The built-in policy builders receive the plot's plugins option and plugin
            // collection. A null policy or a null colour leaves the colours set above.
            var colorPolicy = _BuildInPlotColorPolicyBuilderCollection._defaultBuilders()._plotColorPolicy(plotView, plotView._getDefinition()._plotConfigOption.plugins, plotView._getDefinition()._pluginCollection);

            if (colorPolicy == null)
                return;

            var dataPointColor = colorPolicy._buildColor(this);

            if (dataPointColor == null) return;

            style.fill = dataPointColor;
            style.stroke = dataPointColor;
        }

        /// <summary>
        /// As called from _applyColor, max holds the smaller data value and min the larger. Only
        /// the first matching branch applies, so at most one end is clamped toward the axis or
        /// toward zero.
        /// </summary>
        private List<double> _computeValueRange(double max, double min, IAxisView view)
        {
            var minimum = (double)view._scaleModel._minimum;
            var maximum = (double)view._scaleModel._maximum;

            // Case 1 is an axis that starts at or above zero: the smaller end is lowered to the
            // axis minimum. For example, axis 10..100 with values 20..80 gives max 10 and a result
            // of [10, 80].
            if (minimum >= 0 && max > minimum)
            {
                max = minimum;
            }
            else if (maximum <= 0 && min < maximum)
            {
                min = maximum;
            }
            else if (min > 0 && max > 0)
            {
                max = 0;
            }
            else if (min < 0 && max < 0)
            {
                min = 0;
            }

            return new List<double>() { max, min };
        }

        protected override void _applyDataPointStyle(IStyle style, IRenderContext context)
        {
            // Style options are applied from broadest to most specific: the chart style, then the
            // plot style or alt style, then the series style, then this view's internal style.
            _OptionUtility._applyStyleOption(style, this._getDefinition()._dvConfigOption.style);
            // The plot alt style is used only when the render context asks for it and the plot
            // defines one; otherwise the normal plot style is applied.
            if (context._altStyle && this._getDefinition()._plotConfigOption.altStyle != null)
                _OptionUtility._applyDataPointStyleOption(style, this._getDefinition()._plotConfigOption.altStyle);
            else
                _OptionUtility._applyDataPointStyleOption(style, this._getDefinition()._plotConfigOption.style);
            _OptionUtility._applyDataPointStyleOption(style, this._getCartesianSeriesDataModel()._seriesStyle());
            _OptionUtility._applyDataPointStyleOption(style, this._internalStyle());
        }

        protected override void _drawView(IRender render, IRenderContext context)
        {
            // Flushing inside a begin/restore pair keeps any transform set by queued displayables
            // from leaking into later drawing.
            render.beginTransform();
            this._renderingQueue._flush(render, context);
            render.restoreTransform();
        }

        /// <summary>
        ///系列的边框线的样式，根据当前系列的配置，再来判断数据模型中有没有边框线的样式，最后判断渲染配置中有没有边框线的样式
        /// </summary>
        /// <returns></returns>
        public IStrokeWidthOption _getStyleStrokeWidth()
        {
            // The result is null when none of the three levels sets strokeWidth.
            // _renderSeriesGraphicShape stores it on the context only while each piece is drawn.
            var config = this._internalStyle();

            if (config != null && config.strokeWidth != null)
            {
                return config.strokeWidth;
            }

            config = this._getCartesianSeriesDataModel()._seriesStyle();

            if (config != null && config.strokeWidth != null)
            {
                return config.strokeWidth;
            }

            config = this._getDefinition()._plotConfigOption.style;

            if (config != null && config.strokeWidth != null)
            {
                return config.strokeWidth;
            }

            return null;
        }

        public override HitTestResult _hitTest(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction)
        {
            // A view on another z level never reports a hit, not even through the base test.
            if (this._zLevel != currentZLevel)
                return null;

            var rectangle = this._rectangle();

            // The cheap bounding-rectangle test runs first, and the per-piece containment test
            // runs only for points inside it.
            if (rectangle != null && rectangle.contains(point) && this._contains(point))
            {
                var hitTestResult = new HitTestResult(point, this, this, ElementType.series);

                // When a prediction is given and rejects the series hit, null is returned without
                // trying the base hit test.
                if (prediction != null && (prediction == null || !(bool)prediction.predicate(hitTestResult)))
                    return null;

                return hitTestResult;
            }

            // Points outside the area body fall back to the base hit test.
            return base._hitTest(point, currentZLevel, prediction);
        }

        private bool _isFilteredPoint(ICartesianPointView pointView)
        {
            // Returns true for points whose filter type is included. Both _splitPointViews and
            // _computeSegments skip such points.
            return pointView._dataScaleFilteredType == _DataScaleFilteredType.included;
        }

        public IShowTooltipModel queryRelatedTooltipViewModel(double x, double y)
        {
            // The series itself is the tooltip model whenever the point lies inside any area
            // piece, but its _tooltipContent returns null.
            if (this.contains(new _Point(x, y)))
                return this;

            return null;
        }

        public bool contains(IPoint point)
        {
            return this._contains(point);
        }
        public ITooltipContent _tooltipContent()
        {
            return null;
        }

        public IShapeSegment _findSegment(IPoint point)
        {
            // In xy mode the method scans consecutive pairs of viewport points located by their
            // upper value. It returns the first pair whose half-open span holds the point along x,
            // or along y when the axes are swapped. For example, points at x 10, 20 and 30 with
            // point.x 20 give the pair (20, 30).
            if (this._getAxisMode() == Options.AxisMode.xy)
            {
                var pointViews = this._viewportPointViews();

                // With fewer than two viewport points the loop does not run, and the result is
                // null.
                for (var i = 0; i < pointViews.Count - 1; i += 1)
                {
                    var pointView = pointViews[i];
                    var prevPoint = this.getPoint(pointView);
                    var nextPoint = this.getPoint(pointViews[i + 1]);

                    // A reversed x axis flips the span direction, so the start becomes the upper
                    // bound, still inclusive, and the end the exclusive lower bound.
                    if (this._getCartesianPlotView()._xAxisView()._scaleModel._getReversed())
                    {
                        if (!this._isSwapedAxes())
                        {
                            if (prevPoint.x >= point.x && point.x > nextPoint.x)
                                return new _ShapeSegment(pointView, pointViews[i + 1]);
                        }
                        else
                        {
                            if (prevPoint.y <= point.y && point.y < nextPoint.y)
                                return new _ShapeSegment(pointView, pointViews[i + 1]);
                        }
                    }
                    else
                    {
                        if (!this._isSwapedAxes())
                        {
                            if (prevPoint.x <= point.x && point.x < nextPoint.x)
                                return new _ShapeSegment(pointView, pointViews[i + 1]);
                        }
                        else
                        {
                            // With swapped axes and no reversal, the span is matched with y
                            // decreasing from prev to next.
                            if (prevPoint.y >= point.y && point.y > nextPoint.y)
                                return new _ShapeSegment(pointView, pointViews[i + 1]);
                        }
                    }
                }

                // A point beyond the last point's coordinate, or exactly on it, matches no
                // half-open span, and the result is null.
                return null;
            }
            else
            {
                var pointViews = this._viewportPointViews();

                // Polar mode needs at least three points to form a closed ring; otherwise the
                // result is null.
                if (pointViews.Count < 3)
                    return null;

                var axis = this._ownerView._verticalAxisView();
                // Each point's value on the vertical axis is compared with the clockwise angle of
                // the query point from _computePointAxisLength.
                var axisValues = pointViews.map((pointView) => this.computeAxisValue(axis, pointView));
                var cx = this._getCartesianGroupView()._cx();
                var cy = this._getCartesianGroupView()._cy();
                var axisLength = this._computePointAxisLength(cx, cy, point);

                for (var i = 0; i < axisValues.Count - 1; i += 1)
                {
                    var domainStart = i;

                    if (this._getCartesianPlotView()._xAxisView()._scaleModel._getReversed())
                    {
                        var rangeEnd = axisValues.get(domainStart);
                        var rangeStart = axisValues.get(domainStart + 1);

                        if (rangeEnd >= axisLength && axisLength > rangeStart)
                            return new _ShapeSegment(pointViews[domainStart], pointViews[domainStart + 1]);
                    }
                    else
                    {
                        var rangeStart = axisValues.get(domainStart);
                        var rangeEnd = axisValues.get(domainStart + 1);

                        if (rangeStart <= axisLength && axisLength < rangeEnd)
                            return new _ShapeSegment(pointViews[domainStart], pointViews[domainStart + 1]);
                    }
                }

                // When no pair matches, the point lies in the closing span, so the segment from
                // the last point back to the first is returned.
                return new _ShapeSegment(pointViews[pointViews.Count - 1], pointViews[0]);
            }
        }

        private IPoint getPoint(ICartesianPointView pointView)
        {
            var groupView = this._getCartesianGroupView();
            var groupXScaleValue = groupView._getXScaleValue(pointView);
            var groupYScaleValue = groupView._getYScaleValue(pointView);
            // The location comes from the upper y value, which is the edge the area's top follows.
            var value = groupView._getDataPointAxisValue(groupXScaleValue, groupYScaleValue.upperY);

            return value;
        }

        private double? computeAxisValue(IAxisView axisView, ICartesianPointView pointView)
        {
            var groupView = this._getCartesianGroupView();
            // Without swapped axes the value is the upper y; with swapped axes it is the x scale
            // value. Either is mapped through the given axis' scale model.
            var axisValue = !this._isSwapedAxes() ? groupView._getYScaleValue(pointView).upperY : groupView._getXScaleValue(pointView);
            return axisView._scaleModel._value(axisValue);
        }

        private double _computePointAxisLength(double cx, double cy, IPoint point)
        {
            // Using cy - point.y turns screen y, which grows downward, into a standard
            // counterclockwise angle, normalised to [0, 2π).
            var angle = (Math.atan2(cy - point.y, point.x - cx) + 2 * Math.PI) % (2 * Math.PI);

            // The angle is converted to a clockwise angle from twelve o'clock, in (0, 2π]. A point
            // to the right of centre gives π/2, one below gives π, one to the left gives 1.5π, and
            // one straight above gives 2π rather than 0.
            if (angle < Math.PI / 2)
            {
                return 0.5 * Math.PI - angle;
            }

            return 2.5 * Math.PI - angle;
        }

        private bool _isCategoryType()
        {
            var definition = this._getCartesianGroupView()._getCartesianGroupDataModel()._xEncodingDefinition();
            // The series counts as category-based when the group's x encoding definition is a
            // category encoding.
            return (definition is ICategoryEncodingDefinition);
        }

        private List<List<ICartesianPointView>> _splitPointViews(List<ICartesianPointView> pointViews, ICartesianGroupView ownerView)
        {
            var subViews = new List<List<ICartesianPointView>>();

            if (pointViews.Count <= 0)
                return subViews;

            var axisMode = ownerView._getCartesianPlotView()._getCartesianPlotDefinition()._getAxisMode();
            var isXCategory = this._isCategoryType();
            var isStack = ownerView._getCartesianPlotView()._isStack();
            var canAppend = this._canAppendPointView();

            // Working on a copy keeps the caller's list unchanged when the closing point is
            // appended below.
            pointViews = pointViews.slice();

            // On a polar chart with category x and no stacking, the first point is appended again
            // when the base view allows it, so the run closes into a ring.
            if ((axisMode != Options.AxisMode.xy) && isXCategory && !isStack && canAppend)
            {
                pointViews.push(pointViews.get(0));
            }

            var index = 0;

            for (var i = 0; i < pointViews.Count; i += 1)
            {
                var pointView = pointViews.get(i);
                var value = ownerView._getXScaleValue(pointView);

                // Points with no x scale value and included-filtered points neither join a run nor
                // trigger the connection check.
                if (value == null)
                    continue;

                if (this._isFilteredPoint(pointView))
                    continue;

                // A new run list is created only when a point is about to be added to it, so no
                // run is ever empty.
                if (subViews.Count == index)
                {
                    subViews.push(new List<ICartesianPointView>());
                }
                else if (subViews.get(index) == null)
                {
                    subViews.set(index, new List<ICartesianPointView>());
                }

                subViews.get(index).push(pointView);

                var nextPointView = pointViews.get(i + 1);

                // A new run starts when a point is not connected to the next raw point. The last
                // point never opens a new run.
                if (i != pointViews.Count - 1 && !this._getConnectedStatus(pointView, nextPointView))
                {
                    index += 1;
                }
            }

            return subViews;
        }

        private List<ICrossPointSplitSeriesArea> _computeSegments(List<ICartesianPointView> seriesPointViews, IBaseLine baseLine)
        {
            var containers = new List<ICrossPointSplitSeriesArea>();
            var groupView = this._getCartesianGroupView();
            var subPointViews = this._splitPointViews(seriesPointViews, groupView);

            // With no runs, nothing is built, and drawing and hit testing see no segments.
            if (subPointViews.Count <= 0)
                return containers;

            // Each run becomes one series area. Its upper points are the point views themselves,
            // and its lower points come from lower values or, when a run has none, from the
            // baseline.
            for (var index = 0; index < subPointViews.Count; index += 1)
            {
                var pointViews = subPointViews.get(index);
                var points = new List<IXyLocation>();
                var axisPoints = new List<IXyLocation>();
                var xAxisValues = new List<double>();
                var yAxisValues = new List<double>();

                for (var i = 0; i < pointViews.Count; i += 1)
                {
                    var pointView = pointViews.get(i) as ISymbolCartesianPointView;
                    var groupXScaleValue = groupView._getXScaleValue(pointView);

                    if (groupXScaleValue == null)
                        continue;

                    if (this._isFilteredPoint(pointView))
                        continue;

                    var groupYScaleValue = groupView._getYScaleValue(pointView);
                    var yUpperScaleValue = groupYScaleValue.upperY;

                    if (yUpperScaleValue != null)
                    {
                        if (!Functions.isNaN(groupYScaleValue.upperY))
                        {
                            var curPoint = groupView._getDataPointAxisValue(groupXScaleValue, groupYScaleValue.upperY);
                            // The point view is stored as the upper point after its coordinate is
                            // set to the upper location, so later layout changes must reset it
                            // here.
                            pointView._setCoordinateValue(curPoint);
                            points.push(pointView);
                        }
                    }

                    var yLowerScaleValue = groupYScaleValue.lowerY;

                    if (yLowerScaleValue != null)
                    {
                        if (!Functions.isNaN(groupYScaleValue.lowerY))
                        {
                            var curPoint = groupView._getDataPointAxisValue(groupXScaleValue, groupYScaleValue.lowerY);

                            // Range point views get a _RangeAreaPoint tagged by _isPositive.
                            // _isAltStyle later reads that flag to choose the alt fill.
                            if (pointView._isRangePointView())
                            {
                                axisPoints.push(new _RangeAreaPoint((double?)curPoint.x, (double?)curPoint.y, this._isPositive(groupYScaleValue)));
                            }
                            else
                            {
                                axisPoints.push(new _XyLocation((double?)curPoint.x, (double?)curPoint.y));
                            }

                        }
                    }

                    // The x and upper y values of each kept point are collected for the baseline
                    // lookup and the stacking merge.
                    xAxisValues.push((double)groupXScaleValue);
                    yAxisValues.push((double)yUpperScaleValue);
                }

                // The baseline is consulted only when the run produced no lower points of its own.
                this._addBaseLinePoints(points, axisPoints, xAxisValues, yAxisValues, baseLine);
                containers.push(new _SeriesArea<IXyLocation, ISeriesAreaPiece>(this, points, axisPoints, this._seriesAreaPieceCallback));
            }

            return containers;
        }

        private void _addBaseLinePoints(List<IXyLocation> points, List<IXyLocation> axisPoints, List<double> xAxisValues, List<double> yAxisValues, IBaseLine baseLine)
        {
            // The method returns early when there are no upper points, when lower points already
            // exist from range or lower values, or when there is no baseline.
            if (points.Count <= 0)
                return;

            if (axisPoints.Count != 0)
                return;

            if (baseLine == null)
                return;

            var axisMode = this._getCartesianGroupView()._getCartesianPlotView()._getCartesianPlotDefinition()._getAxisMode();
            var isXCategory = this._isCategoryType();

            // Baseline locations are added between the first and last x value in xy mode. On polar
            // charts they are added only for category x when the run's first and last upper points
            // differ, that is, when the run is not already a closed ring.
            if (axisMode == Options.AxisMode.xy || (isXCategory && !this._isEqual(points.get(0), points.get(points.Count - 1))))
            {
                var baseXLocations = baseLine._getLocationsOnBaseLine(xAxisValues.get(0), xAxisValues.get(xAxisValues.Count - 1));

                // A run with a single x value takes only the first baseline location.
                if (baseXLocations.Count > 0 && xAxisValues.Count == 1)
                {
                    axisPoints.push(baseXLocations.get(0));
                }
                else
                {
                    axisPoints.push(baseXLocations.toArray());
                }
            }

            var isStack = this._getCartesianGroupView()._isStack();

            // On polar charts with category x and no stacking, the first lower point is copied to
            // the end so the lower ring closes like the upper one.
            if (axisMode != Options.AxisMode.xy && isXCategory && !isStack && axisPoints.Count > 0)
            {
                axisPoints.push(new _XyLocation(axisPoints.get(0)._getX(), axisPoints.get(0)._getY()));
            }

            var mergeDetail = this._getCartesianSeriesDataModel()._detailValue();

            if (mergeDetail != null)
            {
                // Only a stack-group detail encoding merges this run's x and upper y values into
                // the baseline.
                if (mergeDetail._definition() is IStackGroupDetailEncodingDefintion)
                {
                    baseLine._mergeDataValuesToBaseLine(xAxisValues, yAxisValues);
                }
            }
        }

        private bool _isEqual(IXyLocation first, IXyLocation second)
        {
            // Two locations are equal when they are the same object or when both x and y match.
            if (first == second)
                return true;

            if (first._getX() != second._getX())
                return false;

            var xA = first._getY();
            var xB = second._getY();

            return xA == xB;
        }

        private bool _isPositive(_YValueRange yValueRange)
        {
            // A missing bound counts as 0, and the result is true only when lower is strictly
            // above upper. For example, upper 3 and lower 5 give true, while upper null and lower
            // -2 give false.
            var upperY = (double)(yValueRange.upperY != null ? yValueRange.upperY : 0);
            var lowerY = (double)(yValueRange.lowerY != null ? yValueRange.lowerY : 0);

            if (lowerY > upperY)
                return true;
            return false;
        }
        #region ISeriesArea

        public List<ISymbolCartesianPointView> _getSymbolCartesianPointViews()
        {
            return this._getPointViews();
        }

        public double _getAreaSeriesSegmentLength()
        {
            // This is the number of connected runs from the last layout, returned as a double.
            return this._segments.Count;
        }

        public void _traverseAreaSeriesSegment<TContext>(ITraverseSeriesSegmentCallBack<ICrossPointSplitSeriesArea, TContext> callback, TContext context) where TContext : ITraverseContext
        {
            for (var i = 0; i < this._segments.Count; i++)
            {
                // Cancellation is checked after each callback, so the segment that sets _cancel is
                // still fully processed. A null context never cancels.
                callback(this._segments[i], i, context);

                if (context != null && context._cancel)
                    break;
            }
        }

        public void _traverseAreaPiece<TContext>(ITraverseSeriesAreaPieceCallBack<ISeriesAreaPiece, TContext> callback, TContext context) where TContext : ITraverseContext
        {
            for (var i = 0; i < this._segments.Count; i += 1)
            {
                var area = this._segments[i];
                ((ISeriesArea)area)._traverseAreaPiece<TContext>(
                    (piece, index, c) =>
                    {
                        callback(piece, index, c);
                    },
                    context
                );

                // Cancellation is checked only between segments. Whether the inner traversal stops
                // within a segment is up to that segment, but no later segment is visited.
                if (context != null && context._cancel)
                    break;
            }
        }

        public void _renderSeriesGraphicShape(IRender render, IRenderContext context, List<ISeriesAreaPiece> seriesShape)
        {
            foreach (var piece in seriesShape)
            {
                // Every piece starts from the normal style. The alt flag is set only while the alt
                // style is built and is cleared again, so no later piece inherits it.
                context._altStyle = false;
                var fillStyle = _StyleUtility._buildStyle(null, null, null, null, null, null, null);
                this._applyStyle(fillStyle, context);

                if (this._isAltStyle(piece))
                {
                    context._altStyle = true;
                    var altStyle = _StyleUtility._buildStyle(null, null, null, null, null, null, null);
                    this._applyStyle(altStyle, context);
                    // Only the fill and its opacity come from the alt style; stroke and the other
                    // settings stay those of the normal style.
                    fillStyle.fill = altStyle.fill;
                    fillStyle.fillOpacity = altStyle.fillOpacity;
                    context._altStyle = false;
                }

                // The stroke width and _isLowerSame are set on the shared context just before
                // drawing the piece. The stroke width is cleared afterwards, and _isLowerSame is
                // overwritten for each piece.
                context._strokeWidth = this._getStyleStrokeWidth();
                render.beginTransform();
                _StyleUtility._clearStyle(render);
                _StyleUtility._applyAllStyle(render, fillStyle);
                context._isLowerSame = this._isLower(piece);
                piece._drawPiece(render, context);
                context._strokeWidth = null;
                render.restoreTransform();
            }
        }

        public IAreaShapeSegmentedLineBuilder _getAreaShapeSegmentedLineBuilder()
        {
            if (this._areaShapeSegmentedLineBuilder == null)
            {
                var lineAspect = this.lineAspect;

                // line, spline and bezierCurve each have their own builder. Any other aspect gets
                // a step builder: the xy form, or the radial form built around the group's centre.
                switch (lineAspect)
                {
                    case LineAspect.line:
                        this._areaShapeSegmentedLineBuilder = new _AreaShapeSegmentedLineBuilder();
                        break;
                    case LineAspect.spline:
                        this._areaShapeSegmentedLineBuilder = new _AreaShapeSplineBuilder();
                        break;
                    case LineAspect.bezierCurve:
                        this._areaShapeSegmentedLineBuilder = new _AreaShapeBezierCurveBuilder();
                        break;
                    default:
                        var isSwapedAxes = this._isSwapedAxes();
                        var axisMode = this._getAxisMode();
                        if (axisMode == Options.AxisMode.xy)
                        {
                            this._areaShapeSegmentedLineBuilder = new _AreaShapeStepLineBuilder(lineAspect, isSwapedAxes);
                        }
                        else
                        {
                            var cx = this._getCartesianGroupView()._cx();
                            var cy = this._getCartesianGroupView()._cy();
                            this._areaShapeSegmentedLineBuilder = new _AreaShapeRadialStepLineBuilder(lineAspect, isSwapedAxes, cx, cy);
                        }
                        break;

                }
            }

            return this._areaShapeSegmentedLineBuilder;
        }

        #endregion

        public void _drawSeriesShape(IRender render, IRenderContext context)
        {
            var seriesShape = new List<ISeriesAreaPiece>();

            // All pieces are gathered in segment order first and then drawn in that order, so
            // later pieces paint over earlier ones where they overlap.
            foreach (var item in this._segments)
            {
                ((ISeriesArea)item)._traverseAreaPiece<ITraverseContext>((area, index, c) => seriesShape.push(area), null);
            }
            this._renderSeriesGraphicShape(render, context, seriesShape);
        }

        public bool _seriesShapeContains(IPoint point)
        {
            var traverseContext = new _ContainTraverseContext();
            this._traverseAreaPiece<IContainTraverseContext>((piece, index, c) =>
            {
                // The flag is cleared before each test and set on the first containing piece,
                // which also stops the traversal.
                c._cancel = false;

                if (piece._contains(point))
                {
                    c._contained = true;
                    c._cancel = true;
                }
            }, traverseContext);

            return traverseContext._contained;
        }

        private bool _isAltStyle(ISeriesAreaPiece piece)
        {
            var traverseContext = new _LowerPointTraverseContext();
            piece._traverseLowerPoint<_LowerPointTraverseContext>((point, index, c) =>
            {
                // The piece needs the alt style if any of its lower points is a range point with a
                // negative range; the scan stops at the first one found.
                if (point is IRangeAreaPoint && (point as IRangeAreaPoint)._hasNegativeRange)
                {
                    c._hasNegativeRange = true;
                    c._cancel = true;
                }
            }, traverseContext);

            return traverseContext._hasNegativeRange;
        }

        private bool _isLower(ISeriesAreaPiece piece)
        {
            // This check applies only in xy mode; polar pieces always report false.
            if (this._getAxisMode() != Options.AxisMode.xy)
                return false;

            var traverseContext = new _LowerPointTraverseContext();
            piece._traverseLowerPoint<_LowerPointTraverseContext>((point, index, c) =>
            {
                // The first lower point is the reference. Later points must share its x, or its y
                // when the axes are swapped, for the lower edge to count as a single straight
                // line. For example, lower points (5, 0) and (5, 10) give true.
                if (index == 0)
                {
                    c._firstPoint = point;
                    c._isLowerSame = true;
                    return;
                }

                var isSame = this._isSwapedAxes() ? c._firstPoint._getY() == point._getY() : c._firstPoint._getX() == point._getX();

                if (isSame)
                {
                    c._isLowerSame = true;
                    return;
                }

                // The first differing point makes the result false and ends the scan. A piece with
                // no lower points also yields false, the field's default.
                c._isLowerSame = false;
                c._cancel = true;
            }, traverseContext);

            return traverseContext._isLowerSame;
        }

        private ICreateSeriesAreaPieceCallback<ICrossPointSplitSeriesArea, IXyLocation, ISeriesAreaPiece> _createSeriesAreaPieceCallback()
        {
            return (area, points, baseLinePoints, first, end) =>
            {
                // The builder is looked up when the piece is created, which is what first triggers
                // the cached choice in _getAreaShapeSegmentedLineBuilder.
                return new _SeriesAreaPiece<ISeriesArea, IXyLocation>(area, points, baseLinePoints, this._getAreaShapeSegmentedLineBuilder(), first, end);
            };
        }

        /// <summary>
        /// A new instance is created for each call to _isAltStyle or _isLower, so no flag carries
        /// over between pieces.
        /// </summary>
        private sealed class _LowerPointTraverseContext : ITraverseContext
        {
            public bool _cancel { get; set; }
            public bool _hasNegativeRange;
            public bool _isLowerSame;
            public IXyLocation _firstPoint;
            public double _index { get; set; }
        }

    }
}
