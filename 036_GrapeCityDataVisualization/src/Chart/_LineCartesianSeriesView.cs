/*
 * Draws a cartesian plot series as lines. Each layout pass splits the viewport's point views into
 * connected runs and skips points that have no x scale value or whose data is filtered as NaN.
 * Each run becomes one series curve, and its segments are built according to `lineAspect`. Drawing
 * goes through a pipeline that holds only this view, and `_draw` renders every curve segment with
 * layered default, color, data point and interaction styles. Hit testing, tooltip lookup, segment
 * lookup and shape export all walk the same `_splitCurves` list, which is empty until
 * `_layoutContent` has run.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _LineCartesianSeriesView : _BaseCartesianSeriesView<ICartesianGroupView, ISymbolCartesianPointView>, ILineCartesianSeriesView, ICartesianSeriesView, ISeriesView, IView, IQueryInterface, IHoverView, ISelectingView, IIdentityView, ISupportConditionalFormattingRuleView, IViewModel, IModel, ILineSeriesGraphicShapeView, ISeriesGraphicShapeView, IDisplayable, ILineAreaSeriesConfig, ISeriesConfig, IQueryShowTooltipModel, IShowTooltipModel
    {
        /// <summary>
        /// The Line interface name returns the display pipeline rather than the view itself; any
        /// other name is resolved by the base class.
        /// </summary>
        public override IQueryInterface queryInterface(string name)
        {

            if (name == _CartesianQueryInterface._Line)
            {
                return this._pipeline;
            }
            return base.queryInterface(name);
        }

        public void _draw(IRender render, IRenderContext context)
        {
            this._drawSeriesShape(render, context);
        }

        /// <summary>
        /// Point containment is decided by the curve segments alone, through
        /// `_seriesShapeContains`.
        /// </summary>
        public bool _contains(IPoint point)
        {
            return this._seriesShapeContains(point);
        }

        public bool _cutOff()
        {
            return false;
        }

        /// <summary>
        /// Produces one polyline per curve segment, in `_splitCurves` order and then traversal
        /// order, using that segment's own stroke width; each segment is cast to
        /// `ILineAspectSeriesCurveSegment` to read its points.
        /// </summary>
        public override List<IShape> _shapes()
        {
            List<IShape> shapes = new List<IShape>();
            for (int i = 0; i < this._splitCurves.Count; i++)
            {
                IStyleSplitSeriesCurve curve = this._splitCurves[i];
                ((ISeriesCurve)curve)._traverseCurveSegment<IContainTraverseContext>((s, l, context) =>
                {
                    double? strokeWidth = s._getStyle().strokeWidth;
                    var points = (s as ILineAspectSeriesCurveSegment)._getPoints();
                    shapes.Add(new _PolylineShape(points, strokeWidth));
                }, null);
            }
            return shapes;
        }

        /// <summary>
        /// Holds only this view, so flushing it in `_drawView` ends up in `_draw` and
        /// `_drawSeriesShape`.
        /// </summary>
        private readonly DisplayablePipeLine _pipeline;

        /// <summary>
        /// Null means there is no per-series override, and the getter then falls back to the plot
        /// config's `lineAspect`. The setter takes a non-nullable value, so once an override is
        /// set, the property can't clear it.
        /// </summary>
        private LineAspect? _lineAspect;
        public LineAspect lineAspect
        {
            get
            {
                if (this._lineAspect == null)
                {
                    return this._getDefinition()._plotConfigOption.lineAspect;
                }
                return this._lineAspect.Value;
            }
            set
            {
                this._lineAspect = value;
            }
        }
        /// <summary>
        /// `_splitCurves` starts empty, so shapes, hit tests and segment lookups find nothing until
        /// the first layout. The segment-creation callback is bound to `_createSeriesCurveSegment`,
        /// so it reads `lineAspect` each time a segment is built.
        /// </summary>
        public _LineCartesianSeriesView(ICartesianGroupView ownerView, ICartesianSeriesDataModel data) : base(ownerView, data)
        {
            this._lineAspect = null;
            this._pipeline = new DisplayablePipeLine(new IDisplayable[] { this });
            this._splitCurves = new List<IStyleSplitSeriesCurve>();
            this._createSeriesCurveSegmentCallback = new ICreateSeriesCurveSegmentCallback<ISymbolCartesianPointView, ILineAspectSeriesCurveSegment>(this._createSeriesCurveSegment);
        }

        /// <summary>
        /// Chooses the point view type by axis mode: XY and Radial get their own types, and any
        /// other mode gets the polygonal type. The current count of the series' point views is
        /// passed as the third argument.
        /// </summary>
        protected override ISymbolCartesianPointView _createCartesianPointView(ICartesianSeriesView seriesView, ICartesianPointDataModel data)
        {
            var axisMode = this._getAxisMode();
            if (axisMode == AxisMode.XY)
            {
                return new _XySymbolCartesianPointView(seriesView, data, seriesView._getCartesianPointViews().Count, null);
            }
            else if (axisMode == AxisMode.Radial)
            {
                return new _RadialSymbolCartesianPointView(seriesView, data, seriesView._getCartesianPointViews().Count, null);
            }
            else
            {
                return new _PolygonalSymbolCartesianPointView(seriesView, data, seriesView._getCartesianPointViews().Count, null);
            }
        }

        /// <summary>
        /// The curves are rebuilt only from the point views inside the viewport, after the base
        /// layout has run, so every later draw or hit test uses this pass's runs.
        /// </summary>
        protected override void _layoutContent(IRender render, IRectangle rectangle, IRenderContext context)
        {
            base._layoutContent(render, rectangle, context);
            var viewportSymbolCartesianPointViews = this._viewportPointViews().asArray<ISymbolCartesianPointView>();
            this._splitCurves = this.splitByConnected(viewportSymbolCartesianPointViews);
        }

        /// <summary>
        /// Each non-null source in turn overwrites the stroke, so the later ones take precedence:
        /// palette default, then series color, then gradient scale, then plugin color policy.
        /// </summary>
        protected override void _applyColor(IStyle style)
        {
            var dataModel = this._getCartesianSeriesDataModel();
            var colorProvider = this._getDefinition()._paletteColorProvider;
            IColor fillColor = colorProvider._defaultColor();
            var ownerView = this._ownerView;
            IColor strokeColor = this.color;

            if (fillColor != null)
            {
                style.stroke = fillColor;
            }

            if (strokeColor != null)
            {
                style.stroke = strokeColor;
            }

            // The gradient covers the range of upper y scale values over every point view, not
            // just the viewport, and skips null and NaN values. For example, values 3, NaN and 7
            // give the range 3 to 7. If no point has a usable value, the extreme initial bounds
            // are passed unchanged.
            if (dataModel._getGradientColorScale() != null)
            {
                double maxY = double.MinValue;
                double minY = double.MaxValue;
                foreach (var p in this._getPointViews())
                {
                    if (p == null) continue;
                    var yRange = ownerView._getYScaleValue(p);
                    if (yRange.upperY == null)
                        continue;
                    if (!Functions.isNaN(yRange.upperY))
                    {
                        if (yRange.upperY > maxY)
                            maxY = yRange.upperY.Value;
                        if (yRange.upperY < minY)
                            minY = yRange.upperY.Value;

                    }
                }

                style.stroke = _LinearGradientColor._fromDegree(0, dataModel._getGradientColorScale()._calculateColorStopsOfRange(minY, maxY));
            }

            var plotView = this._getPlotView();
            var colorPolicy = _BuildInPlotColorPolicyBuilderCollection._defaultBuilders()._plotColorPolicy(plotView, plotView._getDefinition()._plotConfigOption.plugins, plotView._getDefinition()._pluginCollection);

            // Without a color policy, the stroke chosen above is kept.
            if (colorPolicy == null) return;

            var pluginColor = colorPolicy._buildColor(this);

            if (pluginColor != null)
            {
                style.stroke = pluginColor;
            }
        }

        protected override void _drawView(IRender render, IRenderContext context)
        {
            render.beginTransform();
            this._pipeline._flush(render, context);
            render.restoreTransform();
        }

        /// <summary>
        /// A hit on the line only counts at this view's z level and when both the bounding
        /// rectangle and some curve segment contain the point; otherwise the base hit test decides.
        /// </summary>
        public override HitTestResult _hitTest(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction)
        {
            if (this._zLevel != currentZLevel) return null;
            var rect = this._rectangle();
            if (rect != null && rect.contains(point) && this._contains(point))
            {
                var hit = new HitTestResult(point, this, this, ElementType.Area, null);
                // A non-null prediction must accept the area hit. A rejection returns null rather
                // than falling back to the base hit test.
                if (prediction != null && (prediction == null || !prediction.predicate(hit)))
                {
                    return null;
                }

                return hit;
            }

            return base._hitTest(point, currentZLevel, prediction);
        }

        /// <summary>
        /// Groups point views into runs of connected points. A point with a null x scale value or a
        /// NaN filter type is dropped without starting a new run. A run ends only when
        /// `_getConnectedStatus` says the current point and the next raw point are not connected.
        /// For example, A, B, C with A–B connected and B–C not connected gives [[A, B], [C]]. When
        /// the point just after a kept one is later dropped, that kept one was still checked
        /// against it.
        /// </summary>
        private List<List<ISymbolCartesianPointView>> _calculateSegmentsForYValueNan(List<ISymbolCartesianPointView> pointViews)
        {
            if (pointViews.Count <= 0)
                return new List<List<ISymbolCartesianPointView>>();

            // Works on a copy so that appending the closing point below leaves the caller's list
            // unchanged.
            pointViews = pointViews.slice<ISymbolCartesianPointView>();

            // Repeats the first point at the end, so the last run can connect back to the start
            // when `_isCategoryAndStacked` holds.
            if (this._isCategoryAndStacked())
                pointViews.push(pointViews[0]);

            var viewportSegments = new List<List<ISymbolCartesianPointView>>();
            int segmentIndex = 0;
            for (int pIndex = 0, pLength = pointViews.Count; pIndex < pLength; pIndex++)
            {
                var pView = pointViews[pIndex];
                var pViewValueX = this._getCartesianGroupView()._getXScaleValue(pView);
                if (pViewValueX == null)
                {
                    continue;
                }

                if (pView._dataScaleFilteredType == _DataScaleFilteredType._NaN)
                {
                    continue;
                }

                // Run lists are created lazily, only when a point is actually added, so no empty
                // run is returned.
                if (viewportSegments.Count == segmentIndex)
                {
                    viewportSegments.push(new List<ISymbolCartesianPointView>());
                }

                var connectedPointViews = viewportSegments[segmentIndex];
                connectedPointViews.push(pView);

                // The last point has no successor to test, so the loop ends here.
                if (pIndex >= pLength - 1)
                    break;

                var nextPointView = pointViews[pIndex + 1];
                if (this._getConnectedStatus(pView, nextPointView))
                {
                    continue;
                }

                segmentIndex++;
            }

            return viewportSegments;
        }

        /// <summary>
        /// Returns the axis location for the x value and the upper y value, or null when upper y is
        /// missing or NaN; `splitByConnected` stores that null as the point's coordinate.
        /// </summary>
        private IPoint _getPointLocation(ISymbolCartesianPointView pView)
        {
            var owner = this._getCartesianGroupView();
            var xRange = owner._getXScaleValue(pView);
            var yRange = owner._getYScaleValue(pView);

            if (yRange.upperY != null && !Functions.isNaN(yRange.upperY))
            {
                return owner._getDataPointAxisValue(xRange, yRange.upperY);
            }

            return null;
        }

        private bool _isCategoryAxis()
        {
            return this._getCartesianGroupView()._getCartesianGroupDataModel()._xEncodingDefinition() is ICategoryEncodingDefinition;
        }

        /// <summary>
        /// True only when the axis mode isn't XY, the x encoding is categorical, the plot isn't
        /// stacked and `_canAppendPointView` allows it.
        /// </summary>
        private bool _isCategoryAndStacked()
        {
            var owner = _ownerView._getCartesianPlotView();
            var axisMode = this._getAxisMode();
            var isCategory = this._isCategoryAxis();
            if (axisMode != AxisMode.XY && isCategory && (!owner._isStack() && this._canAppendPointView()))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The tooltip model is this series view itself, returned only when the point lies on one
        /// of its curve segments.
        /// </summary>
        public IShowTooltipModel queryRelatedTooltipViewModel(double x, double y)
        {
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
        /// <summary>
        /// Flattens all curve segments and maps the first segment hit to viewport point views
        /// through a running offset. The offset grows by each segment's `_segmentLength`, plus one
        /// more when consecutive segments don't share an endpoint. For example, with a first
        /// segment of length 3 not connected to the second, hit index 1 in the second maps to
        /// points 5 and 6. The next index wraps modulo the viewport count, so the last point pairs
        /// with the first.
        /// </summary>
        public IShapeSegment _findSegment(IPoint point)
        {
            double distance = 0;
            List<ILineAspectSeriesCurveSegment> allCurves = new List<ILineAspectSeriesCurveSegment>();

            for (int i = 0; i < this._splitCurves.Count; i++)
            {
                IStyleSplitSeriesCurve curve = this._splitCurves[i];
                ((ISeriesCurve)curve)._traverseCurveSegment<IContainTraverseContext>((s, l, context) =>
                {
                    allCurves.push(s as ILineAspectSeriesCurveSegment);
                }, null);
            }

            for (int curveIndex = 0; curveIndex < allCurves.Count; curveIndex++)
            {
                var index = allCurves[curveIndex]._hittest(point);
                var viewportSymbolCartesianPointViews = this._viewportPointViews();
                if (index != -1)
                {
                    var symbolCartesianPointView = viewportSymbolCartesianPointViews.get(distance + index);
                    var symbolCartesianPointViewNext = viewportSymbolCartesianPointViews.get((distance + index + 1) % viewportSymbolCartesianPointViews.Count);
                    return new _ShapeSegment(symbolCartesianPointView, symbolCartesianPointViewNext);
                }
                distance = distance + allCurves[curveIndex]._segmentLength;

                if (curveIndex + 1 < allCurves.Count)
                {
                    if (!this._isConnected(allCurves[curveIndex], allCurves[curveIndex + 1]))
                    {
                        distance = distance + 1;
                    }

                }

            }

            return null;
        }

        public List<ISymbolCartesianPointView> _getSymbolCartesianPointViews()
        {
            return this._getPointViews();
        }

        /// <summary>
        /// Counts split curves, not points or segments.
        /// </summary>
        public double _getSeriesSegmentLength()
        {
            return this._splitCurves.Count;
        }

        /// <summary>
        /// Stops after the callback that sets `_cancel` on the context; with a null context every
        /// curve is visited.
        /// </summary>
        public void _traverseSeriesSegment<TContext>(ITraverseSeriesSegmentCallBack<IStyleSplitSeriesCurve, TContext> callback, TContext context) where TContext : ITraverseContext
        {
            for (int i = 0; i < this._splitCurves.Count; i++)
            {
                callback(this._splitCurves[i], i, context);
                if (context != null && context._cancel)
                {
                    break;
                }

            }
        }

        /// <summary>
        /// Reports segment indexes that continue across curves. `context._index` carries the offset
        /// of the current curve, so with curves of 2 and 3 segments the second curve's first
        /// segment is reported as 2. The context must be non-null, because `_index` is written
        /// unconditionally, and cancellation is checked after each whole curve.
        /// </summary>
        public void _traverseCurveSegment<TContext>(ITraverseSeriesCurveSegmentCallBack<ISeriesCurveSegment, TContext> callback, TContext context) where TContext : ITraverseContext
        {
            ITraverseSeriesCurveSegmentCallBack<ISeriesCurveSegment, TContext> indexedCallback = (s, l, c) =>
            {
                callback(s, context._index + l, c);
            };
            context._index = 0;
            foreach (var seriesCurve in this._splitCurves)
            {
                ((ISeriesCurve)seriesCurve)._traverseCurveSegment<TContext>(indexedCallback, context);
                context._index = context._index + seriesCurve._getSeriesCurveSegmentLength();
                if (context._cancel)
                    break;
            }
        }

        /// <summary>
        /// Style order matters, since each step overrides the last: clear, then default style,
        /// series color and data point style. Fill is then set to none so the line stays unfilled.
        /// A fresh interaction style lives on the context only while the segments draw, and is
        /// reset to null afterwards.
        /// </summary>
        public void _renderSeriesGraphicShape(IRender render, IRenderContext context, List<ISeriesCurveSegment> seriesShape)
        {
            render.beginTransform();
            _StyleUtility._clearStyle(render);
            _StyleUtility._applyStyle(render, this._defaultStyle());

            this._applyColor(render);
            this._applyDataPointStyle(render, context);
            render.fill = _CssColor._none();
            context._interactionStyle = _StyleUtility._buildStyle(null, null, null, null, null, null, null);
            this._applyInteractionStyle(context._interactionStyle, context);


            foreach (var curveSegement in seriesShape)
            {
                curveSegement._drawCurve(render, context);
            }

            context._interactionStyle = null;

            render.restoreTransform();
        }

        /// <summary>
        /// Gathers every segment of every curve in order and renders them in one styled pass.
        /// </summary>
        public void _drawSeriesShape(IRender render, IRenderContext context)
        {

            List<ISeriesCurveSegment> seriesShape = new List<ISeriesCurveSegment>();
            for (int i = 0; i < this._splitCurves.Count; i++)
            {
                IStyleSplitSeriesCurve curve = this._splitCurves[i];
                ((ISeriesCurve)curve)._traverseCurveSegment<ITraverseContext>((s, l, c) =>
                {
                    seriesShape.push(s);
                }, null);
            }

            _renderSeriesGraphicShape(render, context, seriesShape);
        }

        /// <summary>
        /// `_cancel` is reset for each segment and set only on the first containing one, so the
        /// traversal stops at the first match.
        /// </summary>
        public bool _seriesShapeContains(IPoint point)
        {
            var context = new _ContainTraverseContext();
            this._traverseCurveSegment<IContainTraverseContext>((s, l, c) =>
            {
                c._cancel = false;
                if (s._contains(point))
                {
                    c._contained = true;
                    c._cancel = true;
                }

            }, context);
            return context._contained;
        }


        /// <summary>
        /// Replaced on every layout with one curve per connected run of viewport points.
        /// </summary>
        private List<IStyleSplitSeriesCurve> _splitCurves;
        private ICreateSeriesCurveSegmentCallback<ISymbolCartesianPointView, ILineAspectSeriesCurveSegment> _createSeriesCurveSegmentCallback;
        /// <summary>
        /// Sets each point view's coordinate, possibly null, before wrapping the run in a curve, so
        /// segments built through the callback see current locations.
        /// </summary>
        private List<IStyleSplitSeriesCurve> splitByConnected(List<ISymbolCartesianPointView> pointViews)
        {
            var segments = this._calculateSegmentsForYValueNan(pointViews);
            List<IStyleSplitSeriesCurve> result = new List<IStyleSplitSeriesCurve>();
            for (int i = 0; i < segments.Count; i++)
            {
                var segmentPointViews = new List<ISymbolCartesianPointView>();
                segments[i].asArray<ISymbolCartesianPointView>().forEach<ISymbolCartesianPointView>(pView =>
                {
                    var location = this._getPointLocation(pView);
                    pView._setCoordinateValue(location);
                    segmentPointViews.push(pView);
                });
                var seriesCurve = new _SeriesCurve<ILineSeriesGraphicShapeView, ISymbolCartesianPointView, ILineAspectSeriesCurveSegment>(this, segmentPointViews, this._createSeriesCurveSegmentCallback);
                result.push(seriesCurve);
            }

            return result;
        }

        /// <summary>
        /// Applies styles only when the plot area has a selection, layered from global config to
        /// plot config to internal styles. For a selected series, an API-supplied selected style
        /// goes last and so wins. The hover style is applied after the selection styles, so its
        /// properties override the overlapping ones.
        /// </summary>
        private void _applyInteractionStyle(IStyle interactionStyle, IRenderContext context)
        {

            var apiSelectedStyle = context.apiSelectedStyle;
            if (context.hasSelectionInPlotArea)
            {
                if (this._isSelected())
                {
                    _OptionUtility._applyDataPointStyleOption(interactionStyle, this._getDefinition()._dvConfigOption.selectedStyle);
                    _OptionUtility._applyDataPointStyleOption(interactionStyle, this._getDefinition()._plotConfigOption.selectedStyle);
                    _OptionUtility._applyDataPointStyleOption(interactionStyle, this._internalSelectedStyle());

                    if (context.apiSelectedStyle != null)
                    {
                        _OptionUtility._applyDataPointStyleOption(interactionStyle, apiSelectedStyle);
                    }
                }
                else
                {
                    _OptionUtility._applyDataPointStyleOption(interactionStyle, this._getDefinition()._dvConfigOption.unselectedStyle);
                    _OptionUtility._applyDataPointStyleOption(interactionStyle, this._getDefinition()._plotConfigOption.unselectedStyle);
                    _OptionUtility._applyDataPointStyleOption(interactionStyle, this._internalUnselectedStyle());
                }
            }


            if (this._isHover())
            {
                _OptionUtility._applyDataPointStyleOption(interactionStyle, this._getDefinition()._plotConfigOption.hoverStyle);
            }
        }

        /// <summary>
        /// Endpoints are compared by exact coordinate equality in either direction: a's start with
        /// b's end, or a's end with b's start. A missing endpoint counts as not connected.
        /// </summary>
        private bool _isConnected(ISegmentHittestShape a, ISegmentHittestShape b)
        {
            var aStart = a._getShapePoint(0);
            var aEnd = a._getShapePoint(a._pointsLength - 1);
            var bStart = b._getShapePoint(0);
            var bEnd = b._getShapePoint(b._pointsLength - 1);
            if (aStart == null || bEnd == null || aEnd == null || bStart == null)
            {
                return false;
            }

            if ((aStart.x == bEnd.x && aStart.y == bEnd.y) || (aEnd.x == bStart.x && aEnd.y == bStart.y))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Default, spline and Bezier segments don't depend on axis mode. Every other aspect is
        /// drawn as a step: XY mode uses the plain step segment with the swapped-axes flag, and
        /// other modes use the radial step segment around the group center.
        /// </summary>
        private ILineAspectSeriesCurveSegment _createSeriesCurveSegment(ISeriesCurve curve, List<ISymbolCartesianPointView> pointViews, IStyle style)
        {
            var lineAspect = this.lineAspect;
            if (lineAspect == LineAspect._default)
            {
                return new _DefaultSeriesCurveSegment<ISymbolCartesianPointView>(curve, pointViews, style);
            }
            else if (lineAspect == LineAspect._spline)
            {
                return new _SplineSeriesCurveSegment<ISymbolCartesianPointView>(curve, pointViews, style);
            }
            else if (lineAspect == LineAspect._bezier)
            {
                return new _BezierSeriesCurveSegment<ISymbolCartesianPointView>(curve, pointViews, style);
            }

            var isCartesion = this._getAxisMode() == AxisMode.XY;
            var swapedAxes = this._isSwapedAxes();
            if (isCartesion)
            {
                return new _StepSeriesCurveSegment<ISymbolCartesianPointView>(curve, pointViews, style, lineAspect, swapedAxes);
            }
            else
            {
                var cx = this._getCartesianGroupView()._cx();
                var cy = this._getCartesianGroupView()._cy();
                return new _RadialStepSeriesCurveSegment<ISymbolCartesianPointView>(curve, pointViews, style, lineAspect, swapedAxes, cx, cy);
            }


        }
    }
}
