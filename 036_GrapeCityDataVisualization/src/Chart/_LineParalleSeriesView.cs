/*
 * Draws a parallel-plot series as lines: each layout pass splits the unfiltered point views into
 * runs of connected points and turns each run into a series curve. Curve segments come from a
 * callback that picks a straight, spline, Bezier or step segment according to the line aspect.
 * Drawing flattens every curve's segments into one list, builds the stroke and interaction style
 * once, and draws each segment with it. Hit testing walks the same segments and stops at the first
 * one that contains the point. _seriesCurves is shared by layout, drawing and hit testing, so
 * layout must run before the other two.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;
using _Interface = GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Chart
{
    /// <exclude />
    public abstract class _LineParalleSeriesView<TOwnerView, TPointView, TSeriesDataModel> : _BaseParallelSeriesView<TOwnerView, TPointView, TSeriesDataModel>, _Interface.ILineParalleSeriesView, _Interface.ILineSeriesGraphicShapeView
    where TOwnerView : _Interface.IParallelPlotView
    where TPointView : _Interface.IParallelPointView, _Interface.ISymbolPoint
    where TSeriesDataModel : _Interface.IParallelSeriesDataModel
    {
        /// <summary>
        /// Curves from the latest layout pass, one per connected run of points; it is replaced as a
        /// whole on every layout.
        /// </summary>
        private List<_Interface.IStyleSplitSeriesCurve> _seriesCurves = new List<_Interface.IStyleSplitSeriesCurve>();

        /// <summary>
        /// Factory handed to every curve this view creates; it is built once in the constructor and
        /// reused on each layout.
        /// </summary>
        private _Interface.ICreateSeriesCurveSegmentCallback<TPointView, _Interface.ILineAspectSeriesCurveSegment> _curveSegmentCallback;

        #region 构造函数

        /// <summary>
        /// 构建_LineParalleSeriesView的实例。
        /// </summary>
        /// <exclude />
        public _LineParalleSeriesView(TOwnerView plotView, TSeriesDataModel series)
            : base(plotView, series)
        {
            // The virtual factory runs here, inside the base-class constructor chain, so an
            // override runs before a derived constructor body has set its own fields.
            _curveSegmentCallback = _createSeriesCurveSegmentCallback();
        }

        /// <exclude />
        protected virtual _Interface.ICreateSeriesCurveSegmentCallback<TPointView, _Interface.ILineAspectSeriesCurveSegment> _createSeriesCurveSegmentCallback()
        {
            // Wraps the private aspect-based segment factory so curves can build their segments
            // without knowing the line aspect.
            return new _Interface.ICreateSeriesCurveSegmentCallback<TPointView, _Interface.ILineAspectSeriesCurveSegment>(_createLineAspectSeriesCurveSegment);
        }

        /// <exclude />
        protected virtual _Interface.IStyleSplitSeriesCurve _createSeriesCurve(List<TPointView> pointViews,_Interface.ICreateSeriesCurveSegmentCallback<TPointView, _Interface.ILineAspectSeriesCurveSegment> curveSegmentCallback)
        {
            // Each curve keeps a reference back to this view together with its run of point views
            // and the segment factory.
            return new _SeriesCurve<_Interface.ILineSeriesGraphicShapeView, TPointView, _Interface.ILineAspectSeriesCurveSegment>(this,pointViews, curveSegmentCallback);
        }
        #endregion

        #region property

        /// <summary>
        /// Null means no per-view override, so the getter falls back to the plot configuration.
        /// </summary>
        private LineAspect? _lineAspect = null;
        /// <exclude />
        public LineAspect lineAspect
        {
            get => _lineAspect ?? _getDefinition()._plotConfigOption.lineAspect;
            set => _lineAspect = value;
        }
        #endregion

        #region method

        /// <exclude />
        protected IStyle _defaultStyle()
        {
            return _ViewUtility._defaultLineStyle();
        }

        /// <exclude />
        protected override void _layoutContent(IRender render, IRectangle rectangle, IRenderContext context)
        {
            // Base layout runs first so the point views are positioned before they are grouped
            // into curves.
            base._layoutContent(render, rectangle, context);

            // A new list discards the curves of earlier layouts instead of adding to them.
            _seriesCurves = new List<_Interface.IStyleSplitSeriesCurve>();


            // Filtered points are left out entirely, so the points on either side of a filtered
            // point are compared with each other when deciding whether they connect.
            var _pointViews = _getPointViews().filter(e => e._isFiltered() == false);
            List<List<TPointView>> shapePointViews;
            {
                // Each inner list becomes one curve, so a break between two neighbours starts a
                // separate curve rather than a gap within one.
                shapePointViews = _buildShapePointViews(_pointViews);

                foreach (var pointViews in shapePointViews)
                {
                    _seriesCurves.push(_createSeriesCurve(pointViews, _curveSegmentCallback));
                }

            }

        }

        /// <exclude />
        protected override void _drawView(IRender render, IRenderContext context)
        {
            _drawSeriesShape(render, context);

        }

        /// <exclude />
        protected List<List<TPointView>> _buildShapePointViews(List<TPointView> pointViews)
        {
            // Empty input gives no groups, so no curves are created.
            if (pointViews.Count == 0)
            {
                return new List<List<TPointView>>();
            }

            var shapePointViews = new List<List<TPointView>>();

            var count = pointViews.Count;
            // i is the index of the group being filled; it moves forward only when two neighbours
            // are not connected.
            var i = 0;
            TPointView nextPointView = default;
            for (var _i = 0; _i < count; _i++)
            {
                var pointView = pointViews[_i];

                // The group for index i is created lazily, the first time a point falls into it,
                // so no empty group is ever added.
                if(shapePointViews.Count == i)
                {
                    shapePointViews.push(new List<TPointView>());
                }
                var shapePointView = shapePointViews[i];

                shapePointView.push(pointView);

                // The last point has no neighbour to test and simply ends the current group.
                if (_i >= count - 1)
                {
                    continue;
                }

                nextPointView = pointViews[_i + 1];

                // Example: points A, B, C, D with B and C not connected give [[A, B], [C, D]]; a
                // single point between two breaks forms a group of one.
                if (_getConnectedStatus(pointView, nextPointView))
                {
                    continue;
                }

                i++;

            }

            return shapePointViews;

        }

        /// <exclude />
        protected bool _getConnectedStatus(TPointView pointView, TPointView nextPointView)
        {
            var plotView = _ownerView;
            var showNulls = _getShowNulls();
            var showNaNs = _getShowNaNs();
            // When neither nulls nor NaNs are hidden, every pair of neighbours is connected and no
            // value checks are made.
            if (showNulls != ShowNulls.None && showNaNs != ShowNulls.None)
            {
                return true;
            }
            if (showNulls == ShowNulls.None)
            {
                // A missing value on either side breaks the line.
                if (!pointView._getValue()._value().HasValue || !nextPointView._getValue()._value().HasValue)
                {
                    return false;
                }

                // Category indices that are not consecutive are checked again against the data
                // model's ordered category list; the pair stays connected only if the next point's
                // category is the one right after this point's category in that list.
                if (pointView._getCategoryValue()._getIndex() + 1 != nextPointView._getCategoryValue()._getIndex())
                {
                    var categoryValues = plotView._getParallelPlotDataModel()._getCategoryValues();
                    var pointViewIndex = categoryValues.indexOf(pointView._getCategoryValue());
                    if (categoryValues.get(pointViewIndex + 1) != nextPointView._getCategoryValue())
                    {
                        return false;
                    }
                }
            }

            if (showNaNs == ShowNulls.None)
            {
                // NaN values break the line only when NaNs are hidden; this runs after the null
                // check, so both rules can apply.
                if (Functions.isNaN(pointView._getValue()._value()) || Functions.isNaN(nextPointView._getValue()._value()))
                {
                    return false;
                }
            }

            return true;
        }

        /// <exclude />
        protected void _applyConnectingLineStyle(IStyle style, IStyle shapeStyle)
        {

            // Only the stroke part of the shape style is applied, since a connecting line has no
            // fill.
            _StyleUtility._applyStrokeStyle(style, shapeStyle);
        }

        /// <exclude />
        protected override void _applyDefaultStyle(IStyle style)
        {
            _StyleUtility._applyStyle(style, _defaultStyle());
        }

        /// <exclude />
        protected override void _applyColor(IStyle style)
        {
            // Colours are layered: the palette default, then the series colour, then a gradient,
            // each replacing the stroke set before it.
            var color = _getDefinition()._paletteColorProvider._defaultColor();
            if (color!=null) 
            {
                style.stroke = color;
            }
            var seriesColor = this.color;
            if (seriesColor != null)
            {
                style.stroke = seriesColor;
            }
            var dataModel = _dataModel;
            var gradientColorScale = dataModel._getGradientColorScale();
            if (gradientColorScale != null)
            {
                 // The extremes start at the opposite ends of the double range so the first usable
                 // value sets both; null and NaN values are skipped.
                 var minimum = double.MaxValue; var maximum = double.MinValue;
                // All point views are scanned here, including filtered ones, so the gradient range
                // can be wider than the drawn line.
                foreach (var pointView in _getPointViews()) 
                {
                    var dataPoint = pointView._getValue()._value();
                    if (dataPoint!= null) 
                    {
                        if (Functions.isNaN(dataPoint) == false)
                        {
                            if(dataPoint > maximum)
                            {
                                maximum = (double)dataPoint;
                            }
                            if (dataPoint<minimum)
                            {
                                minimum= (double)dataPoint;
                            }
                        }
                    }
                }
                // The gradient runs at 90 degrees, with its colour stops computed from the value
                // range of this series.
                style.stroke = _LinearGradientColor._fromDegree(90,
                    gradientColorScale._calculateColorStopsOfRange(minimum,maximum)
                  );
            }

           
        }

        /// <exclude />
        public override HitTestResult _hitTest(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction)
        {
            // Only the z level currently being tested can produce a hit for this view.
            if (_zLevel != currentZLevel)
            {
                return null;
            }
            var rectangle = _rectangle();
            if (rectangle!=null) 
            {
                // The cheap bounding-rectangle test runs before the per-segment shape test.
                if (rectangle.contains(point))
                {
                    if (_seriesShapeContains(point))
                    {
                        var operationResult = new HitTestResult(point, this, this, ElementType.SeriesElement, null);

                        // A result rejected by the prediction returns null at once without falling
                        // back to the base hit test.
                        if (prediction != null)
                        {
                            if (prediction == null || !prediction.predicate(operationResult))
                            {
                                return null;
                            }
                        }
                        return operationResult;
                    }

                }
            }


            // Points outside the series shape are passed on to the base hit test.
            return base._hitTest(point, currentZLevel, prediction);
        }

        /// <exclude />
        public void _renderConnectingLines(IRender render, IRenderContext context, List<_Interface.IStyleSplitSeriesCurve> seriesCurves)
        {
            var seriesShape = new List<_Interface.ISeriesCurveSegment>();

            for (var i = 0; i < seriesCurves.Count; i++)
            {
                var seriesCurve = seriesCurves[i];

                // Segments from every curve are gathered into one flat list so styling is done
                // once for the whole series; no traversal context is passed, so nothing stops the
                // gathering early.
                seriesCurve._traverseCurveSegment<_Interface.ITraverseContext>((_segment, _, __) => 
                {
                    seriesShape.push(_segment);
                },null);

            }

            _renderSeriesGraphicShape(render, context, seriesShape);
        }

        /// <exclude />
        public double _getSeriesSegmentLength()
        {
            // Counts curves, not segments, and returns the count as a double.
            return _seriesCurves.Count;
        }

        /// <exclude />
        public void _traverseSeriesSegment<TContext>(_Interface.ITraverseSeriesSegmentCallBack<_Interface.IStyleSplitSeriesCurve, TContext> callback, TContext context) where TContext : _Interface.ITraverseContext
        {
            for (var i = 0; i < _seriesCurves.Count; i++)
            {
                callback(_seriesCurves[i], i, context);

                // Cancellation is optional: with a null context every curve is visited.
                if (context!=null) 
                {
                    if(context._cancel)
                    {
                        break;
                    }
                }
            }
        }

        /// <exclude />
        public void _traverseCurveSegment<TContext>(_Interface.ITraverseSeriesCurveSegmentCallBack<_Interface.ISeriesCurveSegment, TContext> callback, TContext context) where TContext : _Interface.ITraverseContext
        {

            // The context carries a running offset so segment indexes run across curves; for
            // example, if the first curve has 3 segments, the second curve's segments are reported
            // as 3, 4 and so on. The context is used directly here, so it must not be null.
            context._index = 0.0;
            foreach (var seriesCurve in _seriesCurves)
            {
                seriesCurve._traverseCurveSegment<TContext>((_segment, _i, _context) =>
                {
                    callback(_segment, context._index + _i, _context);

                }, context);

                // The offset grows by the curve's segment count after the curve has been
                // traversed.
                context._index = context._index + seriesCurve._getSeriesCurveSegmentLength();

                // The outer loop stops after the curve during which a callback set _cancel.
                if (context._cancel)
                {
                    break;
                }
            }

        }

        /// <exclude />
        public void _renderSeriesGraphicShape(IRender render, IRenderContext context, List<_Interface.ISeriesCurveSegment> seriesShape)
        {
            // The transform begun here is restored at the end, so style changes stay inside this
            // series.
            render.beginTransform();

            {
                _applyColor(render);
                //用画图风格覆盖一下
                {
                    _StyleUtility._clearStyle(render);
                }

                // A fresh interaction style is built for each render and hung on the shared
                // context so the segments can read it while drawing.
                context._interactionStyle = _StyleUtility._buildStyle(null, null, null, null, null, null, null);

                // Defaults are applied before the per-data-point style, so the data-point style is
                // applied on top of them.
                _applyDefaultStyle(render);

                _applyDataPointStyle(render);

                if (context != null)
                {
                    _applyInteractionStyle(context._interactionStyle, context);
                }
            }

            for (var i = 0; i < seriesShape.Count; i++)
            {
                var curve = seriesShape[i];

                // Every segment draws with the same render style set up above.
                curve._drawCurve(render, context);
            }

            // The interaction style is cleared so it does not carry over to views drawn later with
            // the same context.
            context._interactionStyle = null;

            render.restoreTransform();
        }

        /// <exclude />
        public void _drawSeriesShape(IRender render, IRenderContext context)
        {
            _renderConnectingLines(render, context, _seriesCurves);
        }

        /// <exclude />
        public bool _seriesShapeContains(IPoint point)
        {
            // Each segment callback resets _cancel and sets it again only on a hit, so the
            // traversal stops at the first segment that contains the point and _contained reports
            // the result.
            var traverseContext = new _ContainTraverseContext();

            _traverseCurveSegment<IContainTraverseContext>((_segment, _, _traverseContext) =>
            {
                _traverseContext._cancel = false;
                if (_segment._contains(point))
                {
                    _traverseContext._contained = true;
                    _traverseContext._cancel = true;
                }

            }, traverseContext);

            return traverseContext._contained;
        }

        //PP-28947: [高级图表] 添加选中状态渲染
        private void _applyInteractionStyle(IStyle style,IRenderContext context)
        {
            do
            {
                // Selection styles apply only when something in the plot area is selected;
                // otherwise only the hover style below can apply.
                if (context.hasSelectionInPlotArea)
                {
                    if (_isSelected())
                    {
                        // Selected layers go in this order: global selected style, internal
                        // selected style, plot selected style, then the style passed through the
                        // API, each applied over the ones before it.
                        _OptionUtility._applyDataPointStyleOption(style, _getDefinition()._dvConfigOption.selectedStyle);
                        do
                        {
                            _OptionUtility._applyDataPointStyleOption(
                                style,
                                _internalSelectedStyle());

                            _OptionUtility._applyDataPointStyleOption(style, _getDefinition()._plotConfigOption.selectedStyle);

                            if (context.apiSelectedStyle != null)
                            {
                                _OptionUtility._applyDataPointStyleOption(style, context.apiSelectedStyle);
                            }

                        } while (false);
                    }
                    else
                    {
                        // Unselected layers go in a different order: global, plot, then internal.
                        _OptionUtility._applyDataPointStyleOption(style, _getDefinition()._dvConfigOption.unselectedStyle);

                        _OptionUtility._applyDataPointStyleOption(style, _getDefinition()._plotConfigOption.unselectedStyle);

                        _OptionUtility._applyDataPointStyleOption(style, _internalUnselectedStyle());
                    }
                }
            } while (false);
            

            // Hover styling is applied last, over any selection styling.
            if (_isHover())
            {
                _OptionUtility._applyDataPointStyleOption(style, _getDefinition()._plotConfigOption.hoverStyle);
            }
        }

        private _Interface.ILineAspectSeriesCurveSegment _createLineAspectSeriesCurveSegment(_Interface.ISeriesCurve seriesCurve, List<TPointView> pointViews, IStyle style)
        {
            var lineAspect = this.lineAspect;
            // None gives straight segments, Spline and Bezier give curved ones, and every other
            // aspect falls through to a step segment.
            switch (lineAspect)
            {
                case LineAspect.None:
                    {
                        return new _DefaultSeriesCurveSegment<TPointView>(seriesCurve, pointViews, style);
                    }
                case LineAspect.Spline:
                    {
                        return new _SplineSeriesCurveSegment<TPointView>(seriesCurve, pointViews, style);
                    }
                case LineAspect.Bezier:
                    {
                        return new _BezierSeriesCurveSegment<TPointView>(seriesCurve, pointViews, style);
                    }
            }

            // Step segments also need the swap-axes setting, taken from the plot definition.
            var swapAxes = _getPlotView()._getDefinition()._plotConfigOption.swapAxes;
            return new _StepSeriesCurveSegment<TPointView>(seriesCurve, pointViews, style, lineAspect, swapAxes);

        }
        #endregion

    }

}
