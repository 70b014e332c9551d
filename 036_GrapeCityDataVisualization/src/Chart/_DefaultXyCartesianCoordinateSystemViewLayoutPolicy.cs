/*
 * Lays out an xy Cartesian coordinate system by repeatedly fitting a candidate plot rectangle
 * until the axes, and the shapes that plot views lay out, stay inside the given area.
 * _layoutCoordinateSystemView drives the process. Each pass changes the candidate and calls
 * _normalizePlotLogicRectWorker, which sets axis ranges and tick counts, lays out the vertical and
 * then the horizontal axes around the candidate, optionally lays out the plots, and returns the
 * bounding rectangle of what was drawn. The driver shrinks, shifts and regrows the candidate until
 * those bounds match the original area within half a pixel, then applies margin limits and a
 * minimum plot size. Axes read extra rectangles from fields of the shared render context, which
 * are set just before an axis lays itself out and cleared right after.
 */
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;
using Collections = System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public partial class _DefaultXyCartesianCoordinateSystemViewLayoutPolicy : _BaseCoordinateSystemViewLayoutPolicy<IXyCartesianCoordinateSystemView>
    {
        /// <summary>
        /// Shared comparer, built with 0.5, that every convergence test in the layout loops uses to
        /// decide whether a candidate rectangle has stopped changing; being public and static, it
        /// is one instance for all policies.
        /// </summary>
        static public readonly IEqualityComparer<IRectangle> _rectanglePixelRoundEqualityComparer = new _RectanglePixelRoundEqualityComparer(0.5);
        /// <summary>
        /// _maxTickCount caps the tick count implied by a scale's nice range and major unit; above
        /// it, or when the major unit is NaN, the tick number is recomputed from the label size
        /// plus _minLabelGap.
        /// </summary>
        private static readonly double _maxTickCount = cy.d(25);
        private static readonly double _minLabelGap = cy.d(55);
        /// <summary>
        /// _defaultSizeRatio multiplies the available length to cap an axis's suggested thickness
        /// when no forced size is set; the margin adjusters also compare the combined margin ratio
        /// against it.
        /// </summary>
        private static readonly double _defaultSizeRatio = cy.d(33);
        /// <summary>
        /// _minPlotSizeRatio and _maxMarginRatio are fractions of the full width or height: a
        /// margin whose ratio reaches _maxMarginRatio makes the plot shrink to _minPlotSizeRatio of
        /// that length.
        /// </summary>
        private static readonly double _minPlotSizeRatio = cy.d(32);
        private static readonly double _maxMarginRatio = cy.d(77);
        /// <summary>
        /// _minAdjustMultiple is the floor for the growth multiple, which starts at 1 and halves
        /// after each rejected growth step; _plotAreaInflate pads the inner plot area stored in the
        /// context before the first pass.
        /// </summary>
        private static readonly double _minAdjustMultiple = cy.d(70);
        private static readonly double _plotAreaInflate = cy.d(76);
        /// <summary>
        /// _maxAdjustCount bounds how many candidate rectangles the growth phase keeps, the
        /// starting one included, so that loop ends after a fixed number of accepted steps.
        /// </summary>
        private static readonly int _maxAdjustCount = cy.a(6);

        /// <summary>
        /// Accepts the view only when it implements both Cartesian interfaces and its definition
        /// type is xy; any other view yields null.
        /// </summary>
        protected override IXyCartesianCoordinateSystemView _convertCoordinateSystemView(ICoordinateSystemView view)
        {
            if (view is ICartesianCoordinateSystemView) {
                if (view is IXyCartesianCoordinateSystemView) {
                    if (view._getDefinition()._getType() == _CoordinateSystemType.xy) {
                        return view as IXyCartesianCoordinateSystemView;
                    }
                }
            }
            return null;
        }

        protected override ICoordinateSystemLayoutResult _layoutCoordinateSystemView(IXyCartesianCoordinateSystemView coordinateSystemView, IRender render, IRenderContext context, IRectangle rectangle)
        {
            // A scrollable view is fitted against a single viewport: the width and height are
            // divided by the horizontal and vertical view sizes, keeping the top-left corner. A
            // non-scrollable view uses the rectangle itself, so every mutating helper below is
            // handed a clone, never originalPlotLogicRect.
            IRectangle originalPlotLogicRect = coordinateSystemView._canScroll() ? _viewSize(rectangle, coordinateSystemView._horizontalViewSize, coordinateSystemView._verticalViewSize) : rectangle;

            // Plot views take part in the fitting only when the view cannot scroll; scrollable
            // views fit the axes alone from the start.
            var layoutPlots = coordinateSystemView._canScroll() == false;
            var plotLogicRect = originalPlotLogicRect.clone();
            IRectangle newPlotLogicRect = null;
            var plotLogicRectSize = originalPlotLogicRect.size;
            // The first pass resets the horizontal axes' auto angle and overflow and dirties the
            // scales. Entry 0 is the bounds of axes, plot and plot-view shapes; entry 1 leaves the
            // plot-view shapes out and becomes the fallback once plots stop being considered.
            var labelResults = _normalizePlotLogicRect(render, rectangle, context, coordinateSystemView, plotLogicRect, layoutPlots);
            var labelResult = ArrayExtension.get(labelResults, 0);
            var axisLabelResult = ArrayExtension.get(labelResults, 1);
            // Overlap checking stays on for every trial pass and is switched off only after the
            // final layout.
            context._checkOverlap = true;

            //plotLogicRectSize和当前layout后计算得到的plotRect的大小不一致时，说明label占据了plot的空间，需要尝试协调两者的大小关系
            while (newPlotLogicRect == null) {
                // Phase 1 shrinks the candidate by how far the bounds stick out of the original
                // area on each side, then regrows it if a minimum inner size is set. If that gives
                // back the same rectangle, the fit has settled: while plots are still considered,
                // the loop retries once from the original area with the axis-only bounds,
                // otherwise it stops with newPlotLogicRect still null. A candidate with no width
                // or height gets the same one-time fallback.
                var tempSizeOfLogicRect = _adjustPlotLogicRectSize(plotLogicRect.clone(), labelResult, originalPlotLogicRect);
                tempSizeOfLogicRect = _autoAdjustPlotLogicRectSize(tempSizeOfLogicRect, rectangle, coordinateSystemView);
                if (_rectanglePixelRoundEqualityComparer._equalsWith(tempSizeOfLogicRect, plotLogicRect)) {
                    if (layoutPlots == false) {
                        break;
                    }

                    layoutPlots = false;
                    plotLogicRect = originalPlotLogicRect.clone();
                    labelResult = axisLabelResult;
                } else {
                    if (tempSizeOfLogicRect.width <= 0 || tempSizeOfLogicRect.height <= 0) {
                        if (layoutPlots) {
                            layoutPlots = false;
                            plotLogicRect = originalPlotLogicRect.clone();
                            labelResult = axisLabelResult;
                            continue;
                        }
                    }
                    // Accepted candidates are laid out again with scales dirtied, so ticks are
                    // recomputed for the new length; only entry 0 is kept, which is the same
                    // instance as entry 1 once plots are no longer laid out.
                    plotLogicRect = tempSizeOfLogicRect;
                    labelResult = ArrayExtension.get(_normalizePlotLogicRectWorker(render, rectangle, context, coordinateSystemView, plotLogicRect, layoutPlots, true, null), 0);
                    // A degenerate candidate ends the search without a result, which also skips
                    // the balance and growth phases below.
                    if (plotLogicRect.width <= 0 || plotLogicRect.height <= 0) {
                        break;
                    }
                    // The bounds are compared with the original size, not the original rectangle:
                    // bounds smaller in both directions, or within half a pixel in both, count as
                    // a fit. For an original 500 by 300, bounds of 498 by 299 or 500.3 by 299.8
                    // succeed, while 502 by 290 loops again.
                    if (_sizeEqualsWith(labelResult.size, plotLogicRectSize)) {
                        newPlotLogicRect = plotLogicRect;
                    }
                }
            }
            // sizeOfLogicRect0 receives the balanced rectangle; it stays null when phase 1 found
            // no fit, and then only the final adjustments below run, on the last candidate.
            IRectangle sizeOfLogicRect0 = null;

            if (newPlotLogicRect != null) {
                //调整坐标轴的位置，使坐标轴的距离更加均衡，以缩小plot区域差距
                if (_rectanglePixelRoundEqualityComparer._equalsWith(labelResult, originalPlotLogicRect)) {
                    // Bounds that already match the original area need no balancing.
                    sizeOfLogicRect0 = newPlotLogicRect;
                } else {
                    plotLogicRect = newPlotLogicRect;
                    while (sizeOfLogicRect0 == null) {
                        // Phase 2 only moves the candidate and never resizes it: it shifts away
                        // from the overflowing side by no more than the room on the other side.
                        // Passes here keep the current scales (scaleDirty false), and the loop
                        // ends once a shift changes nothing or the new bounds lie inside the
                        // original area.
                        var tempSizeOfLogicRect = _balancePlotLogicRect(plotLogicRect.clone(), labelResult, originalPlotLogicRect);
                        if (_rectanglePixelRoundEqualityComparer._equalsWith(tempSizeOfLogicRect, plotLogicRect)) {
                            sizeOfLogicRect0 = plotLogicRect;
                            break;
                        }
                        plotLogicRect = tempSizeOfLogicRect;
                        labelResult = ArrayExtension.get(_normalizePlotLogicRectWorker(render, rectangle, context, coordinateSystemView, plotLogicRect, layoutPlots, false, null), 0);
                        // True when the bounds lie wholly inside the original area or match it.
                        if (_sizelessOfEquals(labelResult, originalPlotLogicRect)) {
                            sizeOfLogicRect0 = plotLogicRect;
                            break;
                        }
                    }
                }
            }

            // From here the inner plot area in the context is the unpadded original area,
            // replacing the padded one set by the first pass.
            context._innerPlotAreaRect = originalPlotLogicRect;
            {
                //调整坐标轴的位置，使坐标轴内部的内容不要超出子容器的区域
                if (sizeOfLogicRect0 != null) {
                    plotLogicRect = sizeOfLogicRect0;
                    // plotLogicRects is a stack of accepted candidates. The starting rectangle
                    // stays at the bottom and is never popped, because a pop always follows a
                    // push, so after a rejected step the last entry is the rectangle to fall back
                    // to.
                    var plotLogicRects = new Collections.List<IRectangle>();
                    ArrayExtension.push(plotLogicRects, new IRectangle[] { plotLogicRect });
                    var multiple = 1.0;
                    // lastLabelResult holds the bounds of the last accepted candidate, which each
                    // new step must enclose to be kept.
                    var lastLabelResult = labelResult;

                    // Phase 3 grows the candidate into room the bounds leave unused inside the
                    // original area. It runs while bounds and area differ, the stack has fewer
                    // than _maxAdjustCount entries, and the multiple, starting at 1 and halving on
                    // each rejection, stays above _minAdjustMultiple.
                    while (_rectanglePixelRoundEqualityComparer._equalsWith(labelResult, originalPlotLogicRect) == false && plotLogicRects.Count < _maxAdjustCount && multiple > _minAdjustMultiple) {
                        // With multiple 1, bounds spanning 20..490 in an area 0..500 move the left
                        // edge out by 20 and widen the candidate by 30; after a rejection the same
                        // gaps give 10 and 15.
                        var tempPlotLogicRect = _adjustPlotLogicRectPosition(plotLogicRect.clone(), labelResult, originalPlotLogicRect, multiple);
                        // A step that moves no edge by half a pixel or more ends the growth.
                        if (_rectangleEdgesEqualsWith(tempPlotLogicRect, plotLogicRect)) {
                            break;
                        }
                        plotLogicRect = tempPlotLogicRect;
                        ArrayExtension.push(plotLogicRects, new IRectangle[] { plotLogicRect.clone() });
                        labelResult = ArrayExtension.get(_normalizePlotLogicRectWorker(render, rectangle, context, coordinateSystemView, plotLogicRect, layoutPlots, false, null), 0);
                        // A step is kept only when the new bounds enclose the previous accepted
                        // bounds and still fit inside the original area; otherwise the candidate,
                        // its bounds and the stack are rolled back, and the next try uses half the
                        // multiple.
                        if (_containsRectangle(labelResult, lastLabelResult)) {
                            if (_sizelessOfEquals(labelResult, originalPlotLogicRect)) {
                                lastLabelResult = labelResult; continue;
                            }
                        }

                        ArrayExtension.pop(plotLogicRects);
                        plotLogicRect = ArrayExtension.get(plotLogicRects, plotLogicRects.Count - 1);
                        labelResult = lastLabelResult;
                        multiple = multiple / 2;
                    }
                }
            }
            // Final per-direction check: margins that take too large a share of the space shrink
            // or collapse the plot, then the minimum inner size is applied again.
            plotLogicRect = _autoAdjustPlotLogicRectPosition(plotLogicRect, labelResult, rectangle, coordinateSystemView);
            IRectangle axisRangeRect = null;
            // A plots margin rectangle stored in the context, when present, is passed with the
            // range or plot rectangle to _applyPlotsMarginRectangle before the last layout.
            var realPlotRect = context._plotsMarginRectangle;
            //调整跟图内容的大小
            if (coordinateSystemView._canScroll()) {
                // For scrolling, the axis range starts as the full rectangle and is inset on each
                // edge by how far the final plot differs from the viewport-sized original;
                // absolute values make that an inset whichever way the plot moved. The plot size
                // passed to the last pass is that range divided by the view sizes, and the range
                // itself is handed over as the axis range.
                var scrollRangeRect = rectangle.clone();
                scrollRangeRect.top += System.Math.Abs(originalPlotLogicRect.top - plotLogicRect.top);
                scrollRangeRect.height -= System.Math.Abs(originalPlotLogicRect.height - plotLogicRect.height);
                scrollRangeRect.left += System.Math.Abs(originalPlotLogicRect.left - plotLogicRect.left);
                scrollRangeRect.width -= System.Math.Abs(originalPlotLogicRect.width - plotLogicRect.width);
                if (realPlotRect != null) {
                    _applyPlotsMarginRectangle(scrollRangeRect, realPlotRect);
                }

                var realPlotRectSize = _viewSize(scrollRangeRect, coordinateSystemView._horizontalViewSize, coordinateSystemView._verticalViewSize);
                _normalizePlotLogicRectWorker(render, rectangle, context, coordinateSystemView, realPlotRectSize, true, false, scrollRangeRect);
                axisRangeRect = scrollRangeRect;
            } else {
                if (realPlotRect != null) {
                    _applyPlotsMarginRectangle(plotLogicRect, realPlotRect);
                }

                // The last pass always lays out the plots and keeps the scales set by earlier
                // passes.
                _normalizePlotLogicRectWorker(render, rectangle, context, coordinateSystemView, plotLogicRect, true, false, null);
                axisRangeRect = plotLogicRect;
            }

            context._checkOverlap = false;
            // Returns the fitted plot rectangle together with the rectangle the last pass used as
            // the axis range.
            return new _CoordinateSystemLayoutResult(plotLogicRect, axisRangeRect);
        }

        /// <summary>
        /// The range lists the bottom edge first and the top edge second, the reverse of the
        /// horizontal left-then-right order; scaleDirty selects _setRange, otherwise
        /// _internalSetRange is used.
        /// </summary>
        protected void _setVerticalAxisRange(ILineAxisView verticalAxisView, IRectangle plotLogicRect, bool scaleDirty)
        {
            if (scaleDirty) {
                verticalAxisView._scaleModel._setRange(new Collections.List<double> { plotLogicRect.bottom, plotLogicRect.top });
            } else {
                verticalAxisView._scaleModel._internalSetRange(new Collections.List<double> { plotLogicRect.bottom, plotLogicRect.top });
            }
        }

        /// <summary>
        /// Unlike the vertical setter this one is virtual; the range is the left edge followed by
        /// the right edge.
        /// </summary>
        protected virtual void _setHorizontalAxisRange(ILineAxisView horizontalAxisView, IRectangle plotLogicRect, bool scaleDirty)
        {
            if (scaleDirty) {
                horizontalAxisView._scaleModel._setRange(new Collections.List<double> { plotLogicRect.left, plotLogicRect.right });
            } else {
                horizontalAxisView._scaleModel._internalSetRange(new Collections.List<double> { plotLogicRect.left, plotLogicRect.right });
            }
        }

        /// <summary>
        /// Lays out one horizontal axis and returns axisRangeRect, changed in place, with its top
        /// and bottom pushed outward by the space the axis used. The loop runs at most
        /// _getLayoutCount times: each try measures, places and lays out the axis, and when labels
        /// overlap on any try but the last it takes a new auto angle and tries again. Only the kept
        /// try grows the range; with a layout count of zero nothing is laid out and the range comes
        /// back unchanged.
        /// </summary>
        protected virtual IRectangle _layoutHorizontalAxisView(ILineAxisView axisView, IRender render, IRectangle rectangle, IRenderContext context, IRectangle axisRangeRect, IRectangle plotLogicRect, IRectangle realPlotRect, ILineAxisView verticalBaseAxisView)
        {
            var top = axisRangeRect.top;
            var bottom = axisRangeRect.bottom;
            double totalMeasureCount = axisView._getLayoutCount();
            var lineHeight = 0.0;
            var labelHeight = 0.0;
            // The axis is measured against the plot width and the whole rectangle's height, the
            // height that its force and suggest getters receive.
            var size = new _Size(plotLogicRect.width, rectangle.height);
            for (var index = 0; index < totalMeasureCount; index += 1) {
                var lineHeightAndLabelHeight = _getHorizontalAxisLineHeightAndLabelHeight(axisView, size, render);
                lineHeight = ArrayExtension.get(lineHeightAndLabelHeight, 0);
                labelHeight = ArrayExtension.get(lineHeightAndLabelHeight, 1);
                var labelPosition = axisView.getLabelPosition();
                var hasOtherSide = axisView._hasOtherSide();
                var actualOrigin = axisView._getAcutalOrigin();
                var lineLogicRectTop = top;
                var viewPosition = axisView.getViewPosition();

                // Without an origin the line sits just below the range for a Bottom axis and just
                // above it for a Top axis; any other position gets a line height of 1 at the range
                // top.
                if (actualOrigin.HasValue == false) {
                    if (viewPosition == Position.Bottom) {
                        lineLogicRectTop = bottom;
                    } else if (viewPosition == Position.Top) {
                        lineLogicRectTop = top - lineHeight;
                    } else {
                        lineHeight = 1;
                    }
                } else {
                    // With an origin the line follows the coordinate the first vertical axis maps
                    // it to, falling back to the range edge when that value is missing or NaN.
                    // Without a base axis the line stays at the range top with its measured
                    // height.
                    if (verticalBaseAxisView != null) {
                        var value = verticalBaseAxisView._scaleModel._value(actualOrigin);
                        if (viewPosition == Position.Bottom) {
                            lineLogicRectTop = value.HasValue && Functions.isNaN(value) == false ? value.Value : bottom;
                        } else if (viewPosition == Position.Top) {
                            lineLogicRectTop = value.HasValue && Functions.isNaN(value) == false ? value.Value - lineHeight : top - lineHeight;
                        } else {
                            lineHeight = 1;
                        }
                    }
                }

                // Overflow is chosen again before every try, because the previous try may have
                // changed the auto angle.
                axisView._autoOverflow = axisView._autoChangeOverflow();
                IRectangle lineLayoutRect = new _Rectangle(plotLogicRect.left, lineLogicRectTop, plotLogicRect.width, lineHeight);
                // The content rectangle and the other-side rectangle live in the shared context
                // only for the duration of this axis's _layout call and are cleared right after,
                // so later axes do not see them.
                context._lineCartesianCoordinateSystemContent = new _Rectangle(plotLogicRect.left, plotLogicRect.top, plotLogicRect.width, realPlotRect.height);
                if (hasOtherSide) {
                    var labelLogicRectTop = top;
                    if (labelPosition == Position.Top) {
                        labelLogicRectTop = top - labelHeight;
                    } else if (labelPosition == Position.Bottom) {
                        labelLogicRectTop = bottom;
                    }

                    // When labels go on the other side, their band spans the plot width and sits
                    // above the range for Top, below it for Bottom, and at the range top
                    // otherwise.
                    context._otherSideRect = new _Rectangle(plotLogicRect.left, labelLogicRectTop, plotLogicRect.width, labelHeight);
                    axisView._layout(render, lineLayoutRect, context);
                    context._otherSideRect = null;
                } else {
                    axisView._layout(render, lineLayoutRect, context);
                }

                context._lineCartesianCoordinateSystemContent = null;

                // On the last try the axis is kept even if its labels still overlap.
                if (index != totalMeasureCount - 1 && axisView._isLabelViewsOverlapped()) {
                    axisView._autoAngle = axisView._autoChangeAngle();
                    continue;
                }

                // An axis without an origin adds its full line height on its side. With an origin
                // only the part hanging past the plot counts: plot bottom 400, origin at y 380 and
                // line height 30 grow the bottom by max(0, 380 + 30 - 400) = 10. A missing or NaN
                // origin value is taken as 0.
                if (actualOrigin.HasValue == false) {
                    if (viewPosition == Position.Bottom) {
                        bottom = bottom + lineHeight;
                    } else if (viewPosition == Position.Top) {
                        top = top - lineHeight;
                    }
                } else {
                    if (verticalBaseAxisView != null) {
                        var value0 = verticalBaseAxisView._scaleModel._value(actualOrigin);
                        var valueY = value0.HasValue && Functions.isNaN(value0) == false ? value0.Value : 0;
                        if (viewPosition == Position.Bottom) {
                            bottom = bottom + System.Math.Max(0, valueY + lineHeight - plotLogicRect.bottom);
                        } else if (viewPosition == Position.Top) {
                            top = top - System.Math.Max(0, plotLogicRect.top - (valueY - lineHeight));
                        }
                    }
                }

                // Other-side labels add their whole height on the label side.
                if (hasOtherSide) {
                    if (labelPosition == Position.Bottom) {
                        bottom = bottom + labelHeight;
                    } else if (labelPosition == Position.Top) {
                        top = top - labelHeight;
                    }
                }

                break;
            }

            axisRangeRect.top = top;
            axisRangeRect.height = bottom - top;
            return axisRangeRect;
        }

        /// <summary>
        /// Vertical counterpart of _layoutHorizontalAxisView with a single pass and no overlap
        /// retry: it measures once, places the line to the left of the range for Left or at its
        /// right for Right, lays the axis out and widens axisRangeRect in place. Origin lookups use
        /// the first horizontal axis.
        /// </summary>
        protected virtual IRectangle _layoutVerticalAxisView(ILineAxisView axisView, IRender render, IRectangle rectangle, IRenderContext context, IRectangle axisRangeRect, IRectangle plotLogicRect, IRectangle realPlotRect, ILineAxisView horizontalBaseAxisView)
        {
            var left = axisRangeRect.left;
            var right = axisRangeRect.right;
            var size = new _Size(rectangle.width, plotLogicRect.height);
            var labelPosition = axisView.getLabelPosition();
            var viewPosition = axisView.getViewPosition();
            var lineHeightAndLabelHeight = _getVerticalAxisLineHeightAndLabelHeight(axisView, size, render);
            var lineSize = ArrayExtension.get(lineHeightAndLabelHeight, 0);
            var lableSize = ArrayExtension.get(lineHeightAndLabelHeight, 1);
            var actualOrigin = axisView._getAcutalOrigin();
            var hasOtherSide = axisView._hasOtherSide();
            var lineLogicRectLeft = left;

            if (actualOrigin.HasValue == false) {
                if (viewPosition == Position.Left) {
                    lineLogicRectLeft = left - lineSize;
                } else if (viewPosition == Position.Right) {
                    lineLogicRectLeft = right;
                } else {
                    // Positions other than Left and Right get a line size of 1 at the range's left
                    // edge.
                    lineSize = 1;
                }
            } else {
                if (horizontalBaseAxisView != null) {
                    var value = horizontalBaseAxisView._scaleModel._value(actualOrigin);
                    if (viewPosition == Position.Left) {
                        lineLogicRectLeft = value.HasValue && Functions.isNaN(value) == false ? value.Value - lineSize : left;
                    } else if (viewPosition == Position.Right) {
                        lineLogicRectLeft = value.HasValue && Functions.isNaN(value) == false ? value.Value : right;
                    } else {
                        lineSize = 1;
                    }
                }
            }

            IRectangle lineLayoutRect = new _Rectangle(lineLogicRectLeft, plotLogicRect.top, plotLogicRect.height, lineSize);
            context._lineCartesianCoordinateSystemContent = new _Rectangle(plotLogicRect.left, plotLogicRect.top, realPlotRect.width, plotLogicRect.height);
            if (hasOtherSide) {
                var labelLogicRectLeft = left;
                if (labelPosition == Position.Left) {
                    labelLogicRectLeft = left - lableSize;
                } else if (labelPosition == Position.Right) {
                    labelLogicRectLeft = right;
                }

                context._otherSideRect = new _Rectangle(labelLogicRectLeft, plotLogicRect.top, plotLogicRect.height, lableSize);
                axisView._layout(render, lineLayoutRect, context);
                context._otherSideRect = null;
            } else {
                axisView._layout(render, lineLayoutRect, context);
            }

            context._lineCartesianCoordinateSystemContent = null;

            // Without an origin the full line size is added on its side; with one, the growth uses
            // the origin's coordinate on the first horizontal axis, with 0 used when that value is
            // missing or NaN.
            if (actualOrigin.HasValue == false) {
                if (viewPosition == Position.Left) {
                    left = left - lineSize;
                } else if (viewPosition == Position.Right) {
                    right = right + lineSize;
                }
            } else {
                if (horizontalBaseAxisView != null) {
                    var value0 = horizontalBaseAxisView._scaleModel._value(actualOrigin);
                    var value = value0.HasValue && Functions.isNaN(value0) == false ? value0.Value : 0;
                    if (viewPosition == Position.Left) {
                        left = left + System.Math.Max(0, value - lineSize - plotLogicRect.left);
                    } else if (viewPosition == Position.Right) {
                        right = right + System.Math.Max(0, value + lineSize - plotLogicRect.right);
                    }
                }
            }

            // Other-side labels widen the range by their full size on the label side.
            if (hasOtherSide) {
                if (labelPosition == Position.Right) {
                    right = right + lableSize;
                } else if (labelPosition == Position.Left) {
                    left = left - lableSize;
                }
            }

            axisRangeRect.left = left;
            axisRangeRect.width = right - left;
            return axisRangeRect;
        }

        /// <summary>
        /// Returns [line height, label height] for a horizontal axis. The label height is nonzero
        /// only when labels go on the other side; the line height is the measured height capped by
        /// the suggested height, then replaced by a forced height or clipped to a forced maximum.
        /// </summary>
        private Collections.List<double> _getHorizontalAxisLineHeightAndLabelHeight(ILineAxisView axisView, ISize size, IRender render)
        {
            var lineSize = 0.0;
            var labelSize = 0.0;
            var width = size.width;
            var bottomSuggestHeight = 0.0;
            var topSuggestHeight = 0.0;
            // A forced height or forced maximum switches the cap from a _defaultSizeRatio share of
            // the height to the full height.
            var useDefault = true;
            var forceMaxHeight = axisView._getForceHeight(size.height);
            if (forceMaxHeight.HasValue == false) {
                forceMaxHeight = axisView._getForceMaxHeight(size.height);
            }
            if (forceMaxHeight.HasValue) {
                useDefault = false;
            }

            var suggestHeight = axisView._getSuggestHeight(size.height);
            var position = axisView.getViewPosition();
            var suggestLineHeight = size.height * (useDefault ? _defaultSizeRatio : 1);
            // Only the side the axis is shown on gets a suggested height; the top and bottom
            // values otherwise stay 0. For a position that is neither, suggestHeight itself is
            // capped, which also lowers the line-height cap applied after measuring.
            if (position == Position.Bottom) {
                bottomSuggestHeight = System.Math.Min(suggestLineHeight, suggestHeight);
            } else if (position == Position.Top) {
                topSuggestHeight = System.Math.Min(suggestLineHeight, suggestHeight);
            } else {
                suggestHeight = System.Math.Min(suggestLineHeight, suggestHeight);
            }

            ISize suggestSize = null;
            // The measure size is picked by the axis option position: Near takes the bottom value
            // and Far the top value, so the height is 0 unless the view position is the matching
            // side; any other option takes the capped suggestion.
            if (axisView.position == AxisPosition.Near) {
                suggestSize = new _Size(width, bottomSuggestHeight);
            } else if (axisView.position == AxisPosition.Far) {
                suggestSize = new _Size(width, topSuggestHeight);
            } else {
                suggestSize = new _Size(width, System.Math.Min(suggestLineHeight, suggestHeight));
            }

            var metricsResult = axisView._measure(render, suggestSize);
            if (axisView._hasOtherSide()) {
                // With other-side labels the line and label heights come from separate parts of
                // the measure result, and only the line height is capped.
                lineSize = metricsResult._linesSize.height > suggestHeight ? suggestHeight : metricsResult._linesSize.height;
                labelSize = metricsResult._lablesSize.height;
            } else {
                lineSize = metricsResult._size.height > suggestHeight ? suggestHeight : metricsResult._size.height;
            }

            // A forced height wins over the measurement, and the forced maximum is applied last,
            // so it caps a forced height too.
            var forceHeight = axisView._getForceHeight(size.height);
            if (forceHeight.HasValue) {
                lineSize = forceHeight.Value;
            }

            var forceMaxHeight0 = axisView._getForceMaxHeight(size.height);
            if (forceMaxHeight0.HasValue && lineSize > forceMaxHeight0.Value) {
                lineSize = forceMaxHeight0.Value;
            }

            return new Collections.List<double> { lineSize, labelSize };
        }

        /// <summary>
        /// Returns [line size, label size] for a vertical axis: the height reported by _measure,
        /// capped by the suggested width, replaced by a forced width when set and clipped to a
        /// forced maximum last. Unlike the horizontal case there is no _defaultSizeRatio cap here.
        /// </summary>
        private Collections.List<double> _getVerticalAxisLineHeightAndLabelHeight(ILineAxisView axisView, ISize size, IRender render)
        {
            var lineSize = 0.0;
            var labelSize = 0.0;
            var suggestWidth = axisView._getSuggestWidth(size.width);
            var metricsResult = axisView._measure(render, new _Size(suggestWidth, size.height));
            if (axisView._hasOtherSide()) {
                lineSize = metricsResult._linesSize.height > suggestWidth ? suggestWidth : metricsResult._linesSize.height;
                labelSize = metricsResult._lablesSize.height;
            } else {
                lineSize = metricsResult._size.height > suggestWidth ? suggestWidth : metricsResult._size.height;
            }

            var forceMaxWidth = axisView._getForceWidth(size.width);
            if (forceMaxWidth.HasValue) {
                lineSize = forceMaxWidth.Value;
            }

            var forceMaxWidth0 = axisView._getForceMaxWidth(size.width);
            if (forceMaxWidth0.HasValue && lineSize > forceMaxWidth0.Value) {
                lineSize = forceMaxWidth0.Value;
            }

            return new Collections.List<double> { lineSize, labelSize };
        }

        /// <summary>
        /// Leaves the scale alone when its major unit gives a usable tick count. When the major
        /// unit is NaN, or (niceMax - niceMin) / majorUnit rounded up plus one exceeds
        /// _maxTickCount (a 0..100 range with unit 2 gives 51), it sets innerHeight / (tallest
        /// label height + _minLabelGap) ticks, at least 1 and not rounded, or 1 when the height is
        /// not positive.
        /// </summary>
        private void _setVerticalAxisViewNice(ILineAxisView axisView, ISize size, IRender render)
        {
            var innerHeight = size.height;
            var maxSize = new _Size(axisView._getSuggestWidth(size.width), innerHeight);
            var labelMaxSize = axisView._measureMaxLabelSize(render, maxSize);
            var scale = axisView._scaleModel._scale;
            var majorUnit0 = scale._getMajorUnit();
            var isNan = Functions.isNaN(majorUnit0);
            if (isNan == false && System.Math.Ceiling((scale.niceMax() - scale.niceMin()) / majorUnit0) + 1 > _maxTickCount) {
                isNan = true;
            }

            if (isNan) {
                if (innerHeight > 0) {
                    var tickNumber = innerHeight / (labelMaxSize.height + _minLabelGap);
                    axisView._scaleModel._setTickNumber(tickNumber < 1 ? 1 : tickNumber);
                    return;
                }
                axisView._scaleModel._setTickNumber(1);
            }
        }

        /// <summary>
        /// Horizontal counterpart: the label box is measured with the suggested height chosen as in
        /// _getHorizontalAxisLineHeightAndLabelHeight, and the tick number divides the plot width
        /// by the widest label plus _minLabelGap.
        /// </summary>
        private void _setAxisScaleNice(ILineAxisView axisView, ISize size, IRender render)
        {
            var innerWidth = size.width;
            var bottomSuggestHeight = 0.0;
            var topSuggestHeight = 0.0;
            var useDefault = true;
            var forceMaxHeight = axisView._getForceHeight(size.height);
            if (forceMaxHeight.HasValue == false) {
                forceMaxHeight = axisView._getForceMaxHeight(size.height);
            }
            if (forceMaxHeight.HasValue) {
                useDefault = false;
            }

            var suggestHeight = axisView._getSuggestHeight(size.height);
            var viewPosition = axisView.getViewPosition();
            var suggestLineHeight = size.height * (useDefault ? _defaultSizeRatio : 1);
            if (viewPosition == Position.Bottom) {
                bottomSuggestHeight = System.Math.Min(suggestLineHeight, suggestHeight);
            } else if (viewPosition == Position.Top) {
                topSuggestHeight = System.Math.Min(suggestLineHeight, suggestHeight);
            } else {
                suggestHeight = System.Math.Min(suggestLineHeight, suggestHeight);
            }

            ISize maxWidth = null;
            if (axisView.position == AxisPosition.Near) {
                maxWidth = new _Size(innerWidth, bottomSuggestHeight);
            } else if (axisView.position == AxisPosition.Far) {
                maxWidth = new _Size(innerWidth, topSuggestHeight);
            } else {
                maxWidth = new _Size(innerWidth, System.Math.Min(suggestLineHeight, suggestHeight));
            }

            var labelMaxSize = axisView._measureMaxLabelSize(render, maxWidth);
            var scale = axisView._scaleModel._scale;
            var majorUnit = scale._getMajorUnit();
            var isNan = Functions.isNaN(majorUnit);
            if (isNan == false && System.Math.Ceiling((scale.niceMax() - scale.niceMin()) / majorUnit) + 1 > _maxTickCount) {
                isNan = true;
            }

            if (isNan) {
                if (innerWidth > 0) {
                    var tickNumber = innerWidth / (labelMaxSize.width + _minLabelGap);
                    axisView._scaleModel._setTickNumber(tickNumber < 1 ? 1 : tickNumber);
                    return;
                }
                axisView._scaleModel._setTickNumber(1);
            }
        }

        /// <summary>
        /// Entry point for the first pass: stores a padded copy of the plot rectangle as the inner
        /// plot area, clears each horizontal axis's auto angle and overflow so overlap retries
        /// start from defaults, and runs the worker with scales dirtied.
        /// </summary>
        private Collections.List<IRectangle> _normalizePlotLogicRect(IRender render, IRectangle rectangle, IRenderContext context, IXyCartesianCoordinateSystemView coordinateSystemView, IRectangle plotLogicRect, bool allowLayout)
        {
            context._innerPlotAreaRect = _RectangleUtility._inflateRectangle(plotLogicRect, _plotAreaInflate, _plotAreaInflate);
            foreach (var axisView in coordinateSystemView._getHorizontalAxisViews()) {
                axisView._autoAngle = null;
                axisView._autoOverflow = null;
            }

            return this._normalizePlotLogicRectWorker(render, rectangle, context, coordinateSystemView, plotLogicRect, allowLayout, true, null);
        }

        /// <summary>
        /// One full trial layout around plotLogicRect. It restarts the context's axis label list,
        /// sets axis ranges (and tick counts when scaleDirty), lets plot views initialize their
        /// axis scales, lays out the vertical and then the horizontal axes, each set growing its
        /// own clone of axisRangeRect, and lays out plots only when allowLayout. It returns [bounds
        /// including plot-view shapes, bounds of axes and plot], each trimmed by
        /// _limitLabelResultRectangle.
        /// </summary>
        private Collections.List<IRectangle> _normalizePlotLogicRectWorker(IRender render, IRectangle rectangle, IRenderContext context, IXyCartesianCoordinateSystemView coordinateSystemView, IRectangle plotLogicRect, bool allowLayout, bool scaleDirty, IRectangle axisRangeRect = null)
        {
            context._axisLabels = new Collections.List<_RectangleShape>();
            // Without an explicit axis range the axes are placed around the plot itself; the
            // scrolling pass is the caller that passes a wider range.
            if (axisRangeRect == null) {
                axisRangeRect = plotLogicRect;
            }

            this._normalizePlotLogicRectLayoutAxis(coordinateSystemView, rectangle, plotLogicRect, render, scaleDirty);
            this._preAxisLabelAndViewLayout(coordinateSystemView._getPlotListView(), render);
            var xAxisScale = axisRangeRect.clone();
            var horizontalAxisViews = ArrayExtension.asArray<ILineAxisView>(coordinateSystemView._getHorizontalAxisViews());
            var verticalAxisViews = ArrayExtension.asArray<ILineAxisView>(coordinateSystemView._getVerticalAxisViews());
            // Each axis is laid out outside the space the previous ones took, so several axes on
            // one side stack outward; origin lookups use the first axis of the other direction.
            foreach (var axisView in verticalAxisViews) {
                xAxisScale = this._layoutVerticalAxisView(axisView, render, rectangle, context, xAxisScale, plotLogicRect, axisRangeRect, ArrayExtension.get(horizontalAxisViews, 0));
            }

            xAxisScale = axisRangeRect.clone();
            foreach (var axisView in horizontalAxisViews) {
                xAxisScale = this._layoutHorizontalAxisView(axisView, render, rectangle, context, xAxisScale, plotLogicRect, axisRangeRect, ArrayExtension.get(verticalAxisViews, 0));
            }

            // Without plot layout the shape list is empty, its bounds are null and the union below
            // returns verChangedAll itself, so both returned entries are then the same instance.
            var axisLabelResult = allowLayout ? this._getPreLayoutLineShapes(render, rectangle, context, coordinateSystemView._getPlotListView()) : new Collections.List<_RectangleShape>();
            var verticalAxisRect = this._getVerticalAxisViewsRectangle(verticalAxisViews, rectangle.width, plotLogicRect);
            var horizontalAxisRect = this._getHorizontalAxisViewsRectangle(horizontalAxisViews, rectangle.height, plotLogicRect);
            var axisRect = this._unionOfRectangles(verticalAxisRect, horizontalAxisRect);
            var labelResult = this._getShapeBoundingRectangle(axisLabelResult);
            // Uniting with a clone keeps the trimming below from moving plotLogicRect when no axis
            // produced a rectangle.
            var verChangedAll = this._unionOfRectangles(axisRect, plotLogicRect.clone());
            var horChangedAll = this._unionOfRectangles(labelResult, verChangedAll);
            horChangedAll = this._limitLabelResultRectangle(rectangle, horChangedAll, plotLogicRect, horizontalAxisViews, verticalAxisViews);
            verChangedAll = this._limitLabelResultRectangle(rectangle, verChangedAll, plotLogicRect, horizontalAxisViews, verticalAxisViews);

            return new Collections.List<IRectangle> { horChangedAll, verChangedAll };
        }

        /// <summary>
        /// Trims changedRect in place so it extends past each plot edge by no more than the summed
        /// suggested widths (left, right) or heights (bottom, top) of the axes on that side, each
        /// cap also limited to a _defaultSizeRatio share of the rectangle unless some axis has a
        /// forced size. With plot left 100, bounds left 20 and a cap of 50, the 80-pixel gap loses
        /// 30: left becomes 50 and the width shrinks by 30. A side with no axis is left untrimmed.
        /// </summary>
        private IRectangle _limitLabelResultRectangle(IRectangle rectangle, IRectangle changedRect, IRectangle plotLogicRect, Collections.List<ILineAxisView> horizontalAxisViews, Collections.List<ILineAxisView> verticalAxisViews)
        {
            double? leftSuggestWidth = null;
            double? rightSuggestWidth = null;
            var useDefaultWidth = true;
            foreach (var axisView in verticalAxisViews) {
                if (axisView._getForceWidth(rectangle.width).HasValue || axisView._getForceMaxWidth(rectangle.width).HasValue) {
                    useDefaultWidth = false;
                }

                var suggestWidth = axisView._getSuggestWidth(rectangle.width);
                var viewPosition = axisView.getViewPosition();
                if (viewPosition == Position.Left) {
                    leftSuggestWidth = (leftSuggestWidth.HasValue ? leftSuggestWidth.Value : 0) + suggestWidth;
                } else if (viewPosition == Position.Right) {
                    rightSuggestWidth = (rightSuggestWidth.HasValue ? rightSuggestWidth.Value : 0) + suggestWidth;
                }
            }

            // A single vertical axis with a forced width or forced maximum lifts the cap to the
            // full width for both sides.
            var maxWidth = rectangle.width * (useDefaultWidth ? _defaultSizeRatio : 1);
            if (leftSuggestWidth.HasValue) {
                var finalWidth = System.Math.Min(maxWidth, leftSuggestWidth.Value);
                var gapWidth = plotLogicRect.left - changedRect.left;
                if (gapWidth > finalWidth) {
                    changedRect.left += gapWidth - finalWidth;
                    changedRect.width -= gapWidth - finalWidth;
                }
            }

            if (rightSuggestWidth.HasValue) {
                var finalWidth = System.Math.Min(maxWidth, rightSuggestWidth.Value);
                var gapWidth = changedRect.right - plotLogicRect.right;
                if (gapWidth > finalWidth) {
                    changedRect.width -= gapWidth - finalWidth;
                }
            }

            double? bottomSuggestHeight = null;
            double? topSuggestHeight = null;
            var useDefaultHeight = true;
            foreach (var axisView in horizontalAxisViews) {
                if (axisView._getForceHeight(rectangle.height).HasValue || axisView._getForceMaxHeight(rectangle.height).HasValue) {
                    useDefaultHeight = false;
                }

                var suggestHeight = axisView._getSuggestHeight(rectangle.height);
                var viewPosition = axisView.getViewPosition();
                if (viewPosition == Position.Bottom) {
                    bottomSuggestHeight = (bottomSuggestHeight.HasValue ? bottomSuggestHeight.Value : 0) + suggestHeight;
                } else if (viewPosition == Position.Top) {
                    topSuggestHeight = (topSuggestHeight.HasValue ? topSuggestHeight.Value : 0) + suggestHeight;
                }
            }

            var maxHeight = rectangle.height * (useDefaultHeight ? _defaultSizeRatio : 1);
            if (bottomSuggestHeight.HasValue) {
                var finalHeight = System.Math.Min(maxHeight, bottomSuggestHeight.Value);
                var gapHeight = changedRect.bottom - plotLogicRect.bottom;
                if (gapHeight > finalHeight) {
                    changedRect.height -= gapHeight - finalHeight;
                }
            }

            if (topSuggestHeight.HasValue) {
                var finalHeight = System.Math.Min(maxHeight, topSuggestHeight.Value);
                var gapHeight = plotLogicRect.top - changedRect.top;
                if (gapHeight > finalHeight) {
                    changedRect.top += gapHeight - finalHeight;
                    changedRect.height -= gapHeight - finalHeight;
                }
            }
            return changedRect;
        }

        /// <summary>
        /// Rectangle one vertical axis takes, or null when its option position is None. With
        /// other-side labels it is the union of the line bounds, limited by width, and the label
        /// bounds. Otherwise the laid-out shapes' bounds are united with the axis's own rectangle,
        /// clipped first so it does not pass the shapes' right edge for a Right axis or their left
        /// edge for a Left axis.
        /// </summary>
        private IRectangle _getVerticalAxisViewRectangle(ILineAxisView axisView, double width)
        {
            var axisPosition = axisView._getDefinition()._option.position;
            if (axisPosition.HasValue && axisPosition.Value == AxisPosition.None) {
                return null;
            }

            if (axisView._hasOtherSide()) {
                var lineRect = this._getShapeBoundingRectangle(axisView._getLayoutLineShapes());
                var labelRect = this._getShapeBoundingRectangle(axisView._getLayoutLabelShapes());
                this._limitAxisLabelWidth(lineRect, axisView, width);
                return this._unionOfRectangles(lineRect, labelRect);
            }

            var currentLineRectangle = this._getShapeBoundingRectangle(axisView._getLayoutShapes(true));
            if (currentLineRectangle != null) {
                var position = axisView.getViewPosition();
                var unionOfLabelRect = axisView._rectangle().clone();
                if (position == Position.Right) {
                    if (unionOfLabelRect.right > currentLineRectangle.right) {
                        unionOfLabelRect.width -= unionOfLabelRect.right - currentLineRectangle.right;
                    }

                    currentLineRectangle = this._unionOfRectangles(currentLineRectangle, unionOfLabelRect);
                } else if (position == Position.Left) {
                    if (unionOfLabelRect.left < currentLineRectangle.left) {
                        var leftGap = currentLineRectangle.left - unionOfLabelRect.left;
                        unionOfLabelRect.left += leftGap;
                        unionOfLabelRect.width -= leftGap;
                    }

                    currentLineRectangle = this._unionOfRectangles(currentLineRectangle, unionOfLabelRect);
                }
            }

            this._limitAxisLabelWidth(currentLineRectangle, axisView, width);
            return currentLineRectangle;
        }

        /// <summary>
        /// Horizontal counterpart: None yields null, and the axis's own rectangle is clipped at the
        /// shapes' bottom for a Bottom axis or at their top for a Top axis before the union.
        /// </summary>
        private IRectangle _getHorizontalAxisViewRectangle(ILineAxisView axisView, double height)
        {
            var axisPosition = axisView._getDefinition()._option.position;
            if (axisPosition.HasValue && axisPosition.Value == AxisPosition.None) {
                return null;
            }

            if (axisView._hasOtherSide()) {
                var lineRect = this._getShapeBoundingRectangle(axisView._getLayoutLineShapes());
                var labelRect = this._getShapeBoundingRectangle(axisView._getLayoutLabelShapes());
                this._limitAxisLabelHeight(lineRect, axisView, height);
                return this._unionOfRectangles(lineRect, labelRect);
            }

            var currentLineRectangle = this._getShapeBoundingRectangle(axisView._getLayoutShapes(true));
            if (currentLineRectangle != null) {
                var position = axisView.getViewPosition();
                var unionOfLabelRect = axisView._rectangle().clone();
                if (position == Position.Bottom) {
                    if (unionOfLabelRect.bottom > currentLineRectangle.bottom) {
                        unionOfLabelRect.height -= unionOfLabelRect.bottom - currentLineRectangle.bottom;
                    }

                    currentLineRectangle = this._unionOfRectangles(currentLineRectangle, unionOfLabelRect);
                } else if (position == Position.Top) {
                    if (unionOfLabelRect.top < currentLineRectangle.top) {
                        var topGap = currentLineRectangle.top - unionOfLabelRect.top;
                        unionOfLabelRect.top += topGap;
                        unionOfLabelRect.height -= topGap;
                    }

                    currentLineRectangle = this._unionOfRectangles(currentLineRectangle, unionOfLabelRect);
                }
            }

            this._limitAxisLabelHeight(currentLineRectangle, axisView, height);
            return currentLineRectangle;
        }

        /// <summary>
        /// The union of the rectangles the vertical axis views take beside the plot.
        /// </summary>
        private IRectangle _getVerticalAxisViewsRectangle(Collections.List<ILineAxisView> axisViews, double width, IRectangle plotLogicRect)
        {
            // The union tolerates null, so axes with position None drop out and an empty list
            // gives null.
            IRectangle result = null;
            foreach (var axisView in axisViews) {
                result = this._unionOfRectangles(result, this._getVerticalAxisViewRectangle(axisView, width));
            }
            return result;
        }

        /// <summary>
        /// The union of the rectangles the horizontal axis views take above or below the plot.
        /// </summary>
        private IRectangle _getHorizontalAxisViewsRectangle(Collections.List<ILineAxisView> axisViews, double height, IRectangle plotLogicRect)
        {
            // Same null-tolerant union as for vertical axes.
            IRectangle result = null;
            foreach (var axisView in axisViews) {
                result = this._unionOfRectangles(result, this._getHorizontalAxisViewRectangle(axisView, height));
            }
            return result;
        }

        /// <summary>
        /// Applies only when the axis has a forced width or forced maximum width, and only narrows.
        /// A rectangle wider than the suggested width is cut to it, keeping the right edge for
        /// Right alignment or for a Left-positioned axis without alignment, centering for Center,
        /// and keeping the left edge otherwise: width 80, suggested 60 and Center move left by 10.
        /// </summary>
        private void _limitAxisLabelWidth(IRectangle rect, ILineAxisView axisView, double width)
        {
            var forceWidth = axisView._getForceWidth(width);
            var forceMaxWidth = axisView._getForceMaxWidth(width);
            if (forceWidth.HasValue == false && forceMaxWidth.HasValue == false) {
                return;
            }

            if (rect != null) {
                var suggestWidth = axisView._getSuggestWidth(width);
                var position = axisView.getViewPosition();
                var labelAlignment = axisView._getDefinition()._option.labelAlignment;
                if (rect.width > suggestWidth) {
                    if (labelAlignment.HasValue == false) {
                        if (position == Position.Left) {
                            rect.left += rect.width - suggestWidth;
                        }
                    } else if (labelAlignment.Value == HAlign.Right) {
                        rect.left += rect.width - suggestWidth;
                    } else if (labelAlignment.Value == HAlign.Center) {
                        rect.left += (rect.width - suggestWidth) / 2;
                    }

                    rect.width = suggestWidth;
                }
            }
        }

        /// <summary>
        /// Same rule vertically, without alignment: a too-tall rectangle keeps its bottom edge for
        /// a Top axis and its top edge for a Bottom axis; other positions are left as they are.
        /// </summary>
        private void _limitAxisLabelHeight(IRectangle rect, ILineAxisView axisView, double height)
        {
            if (rect != null) {
                var forceHeight = axisView._getForceHeight(height);
                var forceMaxHeight = axisView._getForceMaxHeight(height);
                if (forceHeight.HasValue == false && forceMaxHeight.HasValue == false) {
                    return;
                }

                var suggestHeight = axisView._getSuggestHeight(height);
                var position = axisView.getViewPosition();
                if (position == Position.Top && rect.height > suggestHeight) {
                    rect.top += rect.height - suggestHeight;
                    rect.height = suggestHeight;
                    return;
                }

                if (position == Position.Bottom && rect.height > suggestHeight) {
                    rect.height = suggestHeight;
                }
            }
        }

        /// <summary>
        /// Vertical axes get the rectangle's width and the plot height as their size, horizontal
        /// axes the plot width and the rectangle's height; ranges are set on every pass but tick
        /// counts only when scaleDirty.
        /// </summary>
        private void _normalizePlotLogicRectLayoutAxis(IXyCartesianCoordinateSystemView coordinateSystemView, IRectangle rectangle, IRectangle plotLogicRect, IRender render, bool scaleDirty)
        {
            var verticalSize = new _Size(rectangle.width, plotLogicRect.height);
            foreach (var axisView in coordinateSystemView._getVerticalAxisViews()) {
                _setVerticalAxisRange((ILineAxisView)axisView, plotLogicRect, scaleDirty);
                if (scaleDirty) {
                    this._setVerticalAxisViewNice((ILineAxisView)axisView, verticalSize, render);
                }
            }

            var horizontalSize = new _Size(plotLogicRect.width, rectangle.height);
            foreach (var axisView in coordinateSystemView._getHorizontalAxisViews()) {
                _setHorizontalAxisRange((ILineAxisView)axisView, plotLogicRect, scaleDirty);
                if (scaleDirty) {
                    this._setAxisScaleNice((ILineAxisView)axisView, horizontalSize, render);
                }
            }
        }

        /// <summary>
        /// Lets each Cartesian plot view initialize its axis scales before the axes are laid out;
        /// other plot views are skipped.
        /// </summary>
        private void _preAxisLabelAndViewLayout(IPlotListView plotListView, IRender render)
        {
            var plotViews = plotListView._getPlotViews();
            for (var index = 0; index < plotViews.Length; index += 1) {
                var plotView = plotViews[index];
                if (plotView is ICartesianPlotView) {
                    (plotView as ICartesianPlotView)._initAxisScale(render);
                }
            }
        }

        /// <summary>
        /// Lays out the whole plot list in the full rectangle, not the plot rectangle, and gathers
        /// the layout shapes of the Cartesian plot views, whose bounds then count toward entry 0 of
        /// the worker's result.
        /// </summary>
        private Collections.List<_RectangleShape> _getPreLayoutLineShapes(IRender render, IRectangle rectangle, IRenderContext context, IPlotListView plotListView)
        {
            var axisLineShapes = new Collections.List<_RectangleShape>();
            plotListView._layout(render, rectangle, context);
            var plotViews = plotListView._getPlotViews();
            for (var index = 0; index < plotViews.Length; index += 1) {
                var plotView = plotViews[index];
                if (plotView is ICartesianPlotView) {
                    var cartesianPlotView = plotView as ICartesianPlotView;
                    ArrayExtension.push(axisLineShapes, ArrayExtension.toArray<_RectangleShape>(cartesianPlotView._getLayoutShapes()));
                }
            }

            return axisLineShapes;
        }

        /// <summary>
        /// Returns the other argument itself when one is null and null when both are.
        /// </summary>
        private IRectangle _unionOfRectangles(IRectangle a, IRectangle b)
        {
            if (a != null) {
                if (b != null) {
                    return _RectangleUtility._unionOfRectangles(new IRectangle[] { a, b });
                }
            }

            if (a != null) {
                return a;
            }

            if (b != null) {
                return b;
            }

            return null;
        }

        /// <summary>
        /// Fit test used by phase 1, not a symmetric equality: true when a is smaller than b in
        /// both dimensions, or when both dimensions differ by less than 0.5. 298 by 299 against 300
        /// by 300 is true; 301 by 250 is false.
        /// </summary>
        private bool _sizeEqualsWith(ISize a, ISize b)
        {
            var diffValue = 0.5;
            if (a.width < b.width && a.height < b.height) {
                return true;
            }

            if (System.Math.Abs(a.width - b.width) < diffValue == false) {
                return false;
            }

            return System.Math.Abs(a.height - b.height) < diffValue;
        }

        /// <summary>
        /// True when rectX lies inside rectY, tested as its intersection with rectY equalling rectX
        /// under the shared comparer, or when the two rectangles are equal.
        /// </summary>
        private bool _sizelessOfEquals(IRectangle rectX, IRectangle rectY)
        {
            var rect = _RectangleUtility._intersectionOfRectangle(new IRectangle[] { rectX, rectY });
            if (_rectanglePixelRoundEqualityComparer._equalsWith(rectX, rect) == false) {
                return _rectanglePixelRoundEqualityComparer._equalsWith(rectX, rectY);
            }

            return true;
        }

        /// <summary>
        /// True when n encloses r on all four edges; touching edges count as enclosed.
        /// </summary>
        private bool _containsRectangle(IRectangle n, IRectangle r)
        {
            if (n.width < r.width || n.height < r.height) {
                return false;
            }

            if (n.left > r.left || n.top > r.top || n.bottom < r.bottom || n.right < r.right) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Edge-wise comparison with a 0.5 tolerance, used to detect that a growth step moved
        /// nothing.
        /// </summary>
        private bool _rectangleEdgesEqualsWith(IRectangle a, IRectangle b)
        {
            var diffValue = 0.5;
            if (System.Math.Abs(b.right - a.right) < diffValue == false) {
                return false;
            }

            if (System.Math.Abs(b.left - a.left) < diffValue == false) {
                return false;
            }

            if (System.Math.Abs(b.top - a.top) < diffValue == false) {
                return false;
            }

            return System.Math.Abs(b.bottom - a.bottom) < diffValue;
        }

        /// <summary>
        /// Shrinks impactArea in place by how far destination sticks out of bench on each side,
        /// clamping at zero size; sides where destination lies inside bench are ignored. With bench
        /// 0..500 and destination -30..520, the left edge moves in by 30 and the width drops by 50.
        /// An overflow at least as large as the size collapses the area: a left overflow at its
        /// right edge, a right overflow at its left edge, a top overflow at its bottom.
        /// </summary>
        private IRectangle _adjustPlotLogicRectSize(IRectangle impactArea, IRectangle destination, IRectangle bench)
        {
            var gapLeft = destination.left - bench.left;
            var gapRight = destination.right - bench.right;
            var gapTop = destination.top - bench.top;
            var gapBottom = destination.bottom - bench.bottom;
            var absWidth = System.Math.Abs(gapLeft);
            if (gapLeft < 0) {
                if (absWidth < impactArea.width) {
                    impactArea.left += absWidth;
                    impactArea.width -= absWidth;
                } else {
                    impactArea.left += impactArea.width;
                    impactArea.width = 0;
                }
            }

            var gapRightAbs = System.Math.Abs(gapRight);
            if (gapRight > 0) {
                if (gapRightAbs < impactArea.width) {
                    impactArea.width -= gapRightAbs;
                } else {
                    impactArea.width = 0;
                }
            }

            var absTopGap = System.Math.Abs(gapTop);
            if (gapTop < 0) {
                if (absTopGap < impactArea.height) {
                    impactArea.top += absTopGap;
                    impactArea.height -= absTopGap;
                } else {
                    impactArea.top += impactArea.height;
                    impactArea.height = 0;
                }
            }

            var gapBottomAbs = System.Math.Abs(gapBottom);
            if (gapBottom > 0) {
                if (gapBottomAbs < impactArea.height) {
                    impactArea.height -= gapBottomAbs;
                } else {
                    impactArea.height = 0;
                }
            }

            return impactArea;
        }

        /// <summary>
        /// Grows plotLogicRect in place to the view's inner minimum size, if one is set; percentage
        /// values are multiplied by the rectangle's size, pixel values are used directly. Extra
        /// width is split evenly when vertical axes sit at both Near and Far; with Near only it
        /// goes right up to the rectangle's right edge and the rest to the left; with Far only it
        /// goes left up to the left edge and the rest to the right. With no Near or Far axis
        /// nothing grows.
        /// </summary>
        private IRectangle _autoAdjustPlotLogicRectSize(IRectangle plotLogicRect, IRectangle rectangle, IXyCartesianCoordinateSystemView coordinateSystemView)
        {
            var minimumSize = coordinateSystemView._innerMinSize();
            if (minimumSize == null) {
                return plotLogicRect;
            }

            var horizontalAxisViews = coordinateSystemView._getHorizontalAxisViews();
            var verticalAxisViews = coordinateSystemView._getVerticalAxisViews();
            double? minHeight = null;
            var heightOption = minimumSize.height;
            if (heightOption != null) {
                if (heightOption.type == ValueOptionType.Percentage) {
                    minHeight = heightOption.value * rectangle.height;
                } else if (heightOption.type == ValueOptionType.Pixel) {
                    minHeight = heightOption.value;
                }
            }

            double? minWidth = null;
            var widthOption = minimumSize.width;
            if (widthOption != null) {
                if (widthOption.type == ValueOptionType.Percentage) {
                    minWidth = widthOption.value * rectangle.width;
                } else if (widthOption.type == ValueOptionType.Pixel) {
                    minWidth = widthOption.value;
                }
            }

            if (minWidth.HasValue && plotLogicRect.width < minWidth.Value) {
                var leftGap = plotLogicRect.left - rectangle.left;
                var hasNear = false;
                var hasFar = false;
                var requiredWidth = minWidth.Value - plotLogicRect.width;
                var rightGap = rectangle.right - plotLogicRect.right;
                foreach (var axisView in verticalAxisViews) {
                    if (axisView.position == AxisPosition.Near) {
                        hasNear = true;
                    } else if (axisView.position == AxisPosition.Far) {
                        hasFar = true;
                    }
                }

                if (hasNear && hasFar) {
                    plotLogicRect.left -= requiredWidth * 0.5;
                    plotLogicRect.width += requiredWidth;
                } else if (hasNear) {
                    if (rightGap < requiredWidth) {
                        var rest = requiredWidth - rightGap;
                        plotLogicRect.left -= rest;
                        plotLogicRect.width += rightGap + rest;
                    } else {
                        plotLogicRect.width += requiredWidth;
                    }
                } else if (hasFar) {
                    if (leftGap < requiredWidth) {
                        var rest = requiredWidth - leftGap;
                        plotLogicRect.left -= leftGap;
                        plotLogicRect.width += leftGap + rest;
                    } else {
                        plotLogicRect.left -= requiredWidth;
                        plotLogicRect.width += requiredWidth;
                    }
                }
            }

            // Heights follow the same pattern: Near and Far together split evenly; Far only grows
            // downward up to the rectangle's bottom and moves the top up by the rest; Near only
            // grows upward up to the rectangle's top and extends the bottom by the rest.
            if (minHeight.HasValue && plotLogicRect.height < minHeight.Value) {
                var topGap = plotLogicRect.top - rectangle.top;
                var hasFar = false;
                var hasNear = false;
                var requiredHeight = minHeight.Value - plotLogicRect.height;
                var bottomGap = rectangle.bottom - plotLogicRect.bottom;
                foreach (var axisView in horizontalAxisViews) {
                    if (axisView.position == AxisPosition.Near) {
                        hasNear = true;
                    } else if (axisView.position == AxisPosition.Far) {
                        hasFar = true;
                    }
                }

                if (hasFar && hasNear) {
                    plotLogicRect.top -= requiredHeight * 0.5;
                    plotLogicRect.height += requiredHeight;
                } else if (hasFar) {
                    if (bottomGap < requiredHeight) {
                        var rest = requiredHeight - bottomGap;
                        plotLogicRect.top -= rest;
                        plotLogicRect.height += requiredHeight;
                    } else {
                        plotLogicRect.height += requiredHeight;
                    }
                } else if (hasNear) {
                    if (topGap < requiredHeight) {
                        plotLogicRect.top -= topGap;
                        plotLogicRect.height += requiredHeight;
                    } else {
                        plotLogicRect.top -= requiredHeight;
                        plotLogicRect.height += requiredHeight;
                    }
                }
            }

            return plotLogicRect;
        }

        /// <summary>
        /// Moves the candidate without resizing it so the bounds overflow bench less. When the
        /// bounds start inside bench on the left and overflow it on the right, the rectangle moves
        /// left by the smaller of the two gaps, and the reverse case moves it right; overflow or
        /// room on both sides leaves that direction alone. Bounds 10..505 in bench 0..500 give gaps
        /// 10 and -5, so the plot moves left by 5.
        /// </summary>
        private IRectangle _balancePlotLogicRect(IRectangle plotLogicRect, IRectangle labelResult, IRectangle bench)
        {
            var gapLeft = labelResult.left - bench.left;
            var gapRight = bench.right - labelResult.right;
            var gapTop = labelResult.top - bench.top;
            var gapBottom = bench.bottom - labelResult.bottom;
            var absLeft = System.Math.Abs(gapLeft);
            var absRight = System.Math.Abs(gapRight);
            if (gapLeft >= 0 && gapRight <= 0) {
                if (absLeft > absRight) {
                    plotLogicRect.left -= absRight;
                } else {
                    plotLogicRect.left -= absLeft;
                }
            } else if (gapRight >= 0 && gapLeft <= 0) {
                if (absRight > absLeft) {
                    plotLogicRect.left += absLeft;
                } else {
                    plotLogicRect.left += absRight;
                }
            }

            var absTop = System.Math.Abs(gapTop);
            var absBottom = System.Math.Abs(gapBottom);
            if (gapTop >= 0 && gapBottom <= 0) {
                if (absTop > absBottom) {
                    plotLogicRect.top -= absBottom;
                } else {
                    plotLogicRect.top -= absTop;
                }
            } else if (gapBottom >= 0 && gapTop <= 0) {
                if (absBottom > absTop) {
                    plotLogicRect.top += absTop;
                } else {
                    plotLogicRect.top += absBottom;
                }
            }

            return plotLogicRect;
        }

        /// <summary>
        /// Grows the candidate in place into the room the bounds leave inside bench, each side
        /// scaled by multiple; sides where the bounds already reach or pass bench are left as they
        /// are.
        /// </summary>
        private IRectangle _adjustPlotLogicRectPosition(IRectangle plotLogicRect, IRectangle labelResult, IRectangle bench, double multiple)
        {
            var gapLeft = labelResult.left - bench.left;
            var gapRight = bench.right - labelResult.right;
            var gapTop = labelResult.top - bench.top;
            var gapBottom = bench.bottom - labelResult.bottom;
            if (gapLeft > 0) {
                plotLogicRect.left -= gapLeft * multiple;
                plotLogicRect.width += gapLeft * multiple;
            }
            if (gapRight > 0) {
                plotLogicRect.width += gapRight * multiple;
            }
            if (gapTop > 0) {
                plotLogicRect.top -= gapTop * multiple;
                plotLogicRect.height += gapTop * multiple;
            }
            if (gapBottom > 0) {
                plotLogicRect.height += gapBottom * multiple;
            }
            return plotLogicRect;
        }

        /// <summary>
        /// Runs the margin checks only for directions that have axes (vertical axes for the width,
        /// horizontal axes for the height) and reapplies the minimum inner size afterwards, so a
        /// configured minimum can enlarge a plot these checks shrank.
        /// </summary>
        private IRectangle _autoAdjustPlotLogicRectPosition(IRectangle plotLogicRect, IRectangle labelResult, IRectangle rectangle, IXyCartesianCoordinateSystemView coordinateSystemView)
        {
            var horizontalAxisViews = coordinateSystemView._getHorizontalAxisViews();
            var verticalAxisViews = coordinateSystemView._getVerticalAxisViews();

            if (verticalAxisViews.Count > 0) {
                plotLogicRect = this._adjustPlotLogicRectHorizontally(plotLogicRect, labelResult, rectangle, verticalAxisViews);
            }

            if (horizontalAxisViews.Count > 0) {
                plotLogicRect = this._adjustPlotLogicRectVertically(plotLogicRect, labelResult, rectangle, horizontalAxisViews);
            }
            return this._autoAdjustPlotLogicRectSize(plotLogicRect, rectangle, coordinateSystemView);
        }

        /// <summary>
        /// Measures the left and right margins as ratios of the rectangle width. With a forced
        /// width, margins together above the whole width collapse the plot to zero width: at the
        /// middle when both sides have axes and each margin is at least half, otherwise at the
        /// inner edge of the smaller margin. Without force, a total ratio above _defaultSizeRatio
        /// and a side at or above _maxMarginRatio shrink the plot to _minPlotSizeRatio of the
        /// width, placed before the right margin or after the left one.
        /// </summary>
        private IRectangle _adjustPlotLogicRectHorizontally(IRectangle plotLogicRect, IRectangle labelResult, IRectangle rectangle, Collections.List<IAxisView> axisViews)
        {
            var width = rectangle.width;
            var forced = false;
            var hasStart = false;
            var hasEnd = false;
            foreach (var item in axisViews) {
                var axisView = (ILineAxisView)item;
                if (forced == false) {
                    if (axisView._getForceWidth(width).HasValue || axisView._getForceMaxWidth(width).HasValue) {
                        forced = true;
                    }
                }

                var labelPosition = axisView.getLabelPosition();
                var viewPosition = axisView.getViewPosition();
                if (labelPosition == Position.Left || viewPosition == Position.Left) {
                    hasStart = true;
                }

                if (labelPosition == Position.Right || viewPosition == Position.Right) {
                    hasEnd = true;
                }
            }

            // Each margin runs from the plot edge to the further of the bounds and the rectangle,
            // and a plot edge beyond that gives 0: plot left 150, bounds left 10 and rectangle
            // left 0 give a left margin of 150, ratio 0.375 in a 400-wide rectangle.
            var leftMargin = System.Math.Max(0, plotLogicRect.left - System.Math.Min(labelResult.left, rectangle.left));
            var rightMargin = System.Math.Max(0, System.Math.Max(labelResult.right, rectangle.right) - plotLogicRect.right);
            var leftRatio = leftMargin / width;
            var rightRatio = rightMargin / width;
            if (forced) {
                if (leftRatio + rightRatio > 1) {
                    var half = 0.5;
                    var moveStart = hasStart && leftRatio >= half;
                    var moveEnd = hasEnd && rightRatio >= half;
                    if (moveStart && moveEnd) {
                        plotLogicRect.left = rectangle.left + width * half;
                        plotLogicRect.width = 0;
                    } else if (moveStart && hasEnd) {
                        plotLogicRect.left = rectangle.right - rightMargin;
                        plotLogicRect.width = 0;
                    } else if (moveEnd && hasStart) {
                        plotLogicRect.left = rectangle.left + leftMargin;
                        plotLogicRect.width = 0;
                    }
                }
            } else {
                var minRatio = _minPlotSizeRatio;
                if (leftRatio + rightRatio > _defaultSizeRatio) {
                    var maxRatio = _maxMarginRatio;
                    var moveStart = hasStart && leftRatio >= maxRatio;
                    var moveEnd = hasEnd && rightRatio >= maxRatio;
                    if (moveStart && moveEnd) {
                        plotLogicRect.left = rectangle.left + width * maxRatio;
                        plotLogicRect.width = width * minRatio;
                    } else if (moveStart) {
                        plotLogicRect.left = rectangle.right - rightMargin - width * minRatio;
                        plotLogicRect.width = width * minRatio;
                    } else if (moveEnd) {
                        plotLogicRect.left = rectangle.left + leftMargin;
                        plotLogicRect.width = width * minRatio;
                    }
                }
            }
            return plotLogicRect;
        }

        /// <summary>
        /// Vertical counterpart, with Top as the start side, Bottom as the end side, and forced
        /// heights choosing the rule.
        /// </summary>
        private IRectangle _adjustPlotLogicRectVertically(IRectangle plotLogicRect, IRectangle labelResult, IRectangle rectangle, Collections.List<IAxisView> axisViews)
        {
            var height = rectangle.height;
            var forced = false;
            var hasStart = false;
            var hasEnd = false;
            foreach (var item in axisViews) {
                var axisView = (ILineAxisView)item;
                if (forced == false) {
                    if (axisView._getForceHeight(height).HasValue || axisView._getForceMaxHeight(height).HasValue) {
                        forced = true;
                    }
                }

                var labelPosition = axisView.getLabelPosition();
                var viewPosition = axisView.getViewPosition();
                if (labelPosition == Position.Top || viewPosition == Position.Top) {
                    hasStart = true;
                }

                if (labelPosition == Position.Bottom || viewPosition == Position.Bottom) {
                    hasEnd = true;
                }
            }

            var topMargin = System.Math.Max(0, plotLogicRect.top - System.Math.Min(labelResult.top, rectangle.top));
            var bottomMargin = System.Math.Max(0, System.Math.Max(labelResult.bottom, rectangle.bottom) - plotLogicRect.bottom);
            var topRatio = topMargin / height;
            var bottomRatio = bottomMargin / height;
            if (forced) {
                if (topRatio + bottomRatio > 1) {
                    var half = 0.5;
                    var moveStart = hasStart && topRatio >= half;
                    var moveEnd = hasEnd && bottomRatio >= half;
                    if (moveStart && moveEnd) {
                        plotLogicRect.top = rectangle.top + height * half;
                        plotLogicRect.height = 0;
                    } else if (moveStart && hasEnd) {
                        plotLogicRect.top = rectangle.bottom - bottomMargin;
                        plotLogicRect.height = 0;
                    } else if (moveEnd && hasStart) {
                        plotLogicRect.top = rectangle.top + topMargin;
                        plotLogicRect.height = 0;
                    }
                }
            } else {
                var minRatio = _minPlotSizeRatio;
                if (topRatio + bottomRatio > _defaultSizeRatio) {
                    var maxRatio = _maxMarginRatio;
                    var moveStart = hasStart && topRatio >= maxRatio;
                    var moveEnd = hasEnd && bottomRatio >= maxRatio;
                    if (moveStart && moveEnd) {
                        plotLogicRect.top = rectangle.top + height * maxRatio;
                        plotLogicRect.height = height * minRatio;
                    } else if (moveStart) {
                        plotLogicRect.top = rectangle.bottom - bottomMargin - height * minRatio;
                        plotLogicRect.height = height * minRatio;
                    } else if (moveEnd) {
                        plotLogicRect.top = rectangle.top + topMargin;
                        plotLogicRect.height = height * minRatio;
                    }
                }
            }
            return plotLogicRect;
        }

        /// <summary>
        /// Axis-aligned bounds of shapes whose four corners may be rotated: each shape contributes
        /// the minimum and maximum of its corner coordinates, and an empty list gives null.
        /// </summary>
        private IRectangle _getShapeBoundingRectangle(Collections.List<_RectangleShape> shapes)
        {
            IRectangle boundingRectangle = null;
            foreach (var shape in shapes) {
                var left = System.Math.Min(System.Math.Min(shape.leftTop.x, shape.rightTop.x), System.Math.Min(shape.rightBottom.x, shape.leftBottom.x));
                var right = System.Math.Max(System.Math.Max(shape.leftTop.x, shape.rightTop.x), System.Math.Max(shape.rightBottom.x, shape.leftBottom.x));
                var top = System.Math.Min(System.Math.Min(shape.leftTop.y, shape.rightTop.y), System.Math.Min(shape.rightBottom.y, shape.leftBottom.y));
                var bottom = System.Math.Max(System.Math.Max(shape.leftTop.y, shape.rightTop.y), System.Math.Max(shape.rightBottom.y, shape.leftBottom.y));
                var shapeRect = new _Rectangle(left, top, right - left, bottom - top);
                boundingRectangle = this._unionOfRectangles(boundingRectangle, shapeRect);
            }
            return boundingRectangle;
        }

        /// <summary>
        /// Divides the width by b and the height by c, keeping the top-left corner; the layout uses
        /// it to size a single viewport from the horizontal and vertical view sizes.
        /// </summary>
        private IRectangle _viewSize(IRectangle a, double b, double c)
        {
            return new _Rectangle(a.left, a.top, a.width / b, a.height / c);
        }
    }
}
