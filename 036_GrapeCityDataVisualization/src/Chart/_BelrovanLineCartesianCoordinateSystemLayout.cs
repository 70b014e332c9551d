/*
 * Lays out a Cartesian coordinate system whose axes are line axes. It shrinks the given rectangle
 * by the configured padding, then measures the axes to grow the padding for axis bands and for end
 * tick labels that would overhang the plot. It then re-derives the plot area and maps the axis
 * scales onto it. A single _Padding collects the axis needs, and each side keeps the larger of
 * competing values. Scale ranges must be set before padding is measured, because overhang is found
 * by mapping ticks to pixels. Finally each band is placed beside the plot or at the crossing pixel
 * of the other orientation's first axis.
 */
using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Layout policy built around one layout option, of which only the padding is read here; all
    /// measuring state lives in locals and arguments, so an instance keeps nothing between calls
    /// beyond that option.
    /// </summary>
    public class _BelrovanLineCartesianCoordinateSystemLayout : ICoordinateSystemViewLayoutPolicy
    {
        private readonly ICoordinateSystemLayoutOption _layoutOption;

        public _BelrovanLineCartesianCoordinateSystemLayout(ICoordinateSystemLayoutOption layoutOption)
        {
            _layoutOption = layoutOption;
        }
        /// <summary>
        /// True when the axis is positioned at Zero with labels at Origin; the end-label overhang
        /// code uses this to swap which of sine-of-height or cosine-of-width sizes a rotated label.
        /// </summary>
        private bool _areLabelsOnZero(IAxisView axisView)
        {
            return axisView._position() == AxisPosition.Zero && axisView._labels() == AxisPosition.Origin;
        }
        /// <summary>
        /// Turns each side of the padding option into pixels: a Percentage side is multiplied by
        /// the container width (left, right) or height (top, bottom), and any other type is taken
        /// as is, so a Percentage left of 0.1 on a 500 wide container gives 50. A null option gives
        /// all-zero padding.
        /// </summary>
        private _Padding _convertPaddingOption(IRectangle container, IPaddingOption paddingOption)
        {
            _Padding padding = new _Padding(0, 0, 0, 0);
            if (paddingOption == null)
                return padding;
            padding._left = paddingOption.left.type == global::GrapeCity.DataVisualization.Options.ValueOptionType.Percentage ? container.width * paddingOption.left.value : paddingOption.left.value;
            padding._right = paddingOption.right.type == global::GrapeCity.DataVisualization.Options.ValueOptionType.Percentage ? container.width * paddingOption.right.value : paddingOption.right.value;
            padding._top = paddingOption.top.type == global::GrapeCity.DataVisualization.Options.ValueOptionType.Percentage ? container.height * paddingOption.top.value : paddingOption.top.value;
            padding._bottom = paddingOption.bottom.type == global::GrapeCity.DataVisualization.Options.ValueOptionType.Percentage ? container.height * paddingOption.bottom.value : paddingOption.bottom.value;
            return padding;
        }
        /// <summary>
        /// Maps a vertical axis scale onto the rectangle's pixel span from bottom to top, so the
        /// first range value sits at the bottom edge; v picks _setRange over _internalSetRange, and
        /// the one call shown passes true.
        /// </summary>
        private void _resetVerticalVerticalRange(ILineAxisView axisView, IRectangle elementRectangle, bool v)
        {
            if (v)
                axisView._scaleModel._setRange(new List<double> { elementRectangle.bottom, elementRectangle.top });
            else
                axisView._scaleModel._internalSetRange(new List<double> { elementRectangle.bottom, elementRectangle.top });
        }

        /// <summary>
        /// Same as the vertical case, but the span runs from left to right.
        /// </summary>
        private void _resetHorizontalRange(ILineAxisView axisView, IRectangle elementRectangle, bool v)
        {
            if (v)
                axisView._scaleModel._setRange(new List<double> { elementRectangle.left, elementRectangle.right });
            else
                axisView._scaleModel._internalSetRange(new List<double> { elementRectangle.left, elementRectangle.right });
        }

        /// <summary>
        /// Pushes the rectangle into the scale range of each vertical and each horizontal axis; the
        /// casts require every axis view here to be an ILineAxisView, otherwise an
        /// InvalidCastException is thrown.
        /// </summary>
        private void _resetRanges(ICartesianCoordinateSystemView coordinateSystemView, IRectangle elementRectangle, bool v)
        {
            using (var it = coordinateSystemView._getVerticalAxisViews().GetEnumerator())
            {
                while (it.MoveNext())
                {
                    var axisView = it.Current;
                    _resetVerticalVerticalRange((ILineAxisView)axisView, elementRectangle, v);
                }
            }
            using (var it = coordinateSystemView._getHorizontalAxisViews().GetEnumerator())
            {
                while (it.MoveNext())
                {
                    var axisView = it.Current;
                    _resetHorizontalRange((ILineAxisView)axisView, elementRectangle, v);
                }
            }
        }

        /// <summary>
        /// Shrinks the rectangle in place by the paddings. When opposite paddings exceed the size,
        /// that dimension collapses to zero at the midpoint instead of going negative: left 0,
        /// width 100 and paddings 60 and 60 give left 60 and width -20, so left moves back by 10 to
        /// 50 and width becomes 0.
        /// </summary>
        private void _limitedContentRectangleByMaxSize(IRectangle contentRectangle, _Padding paddings)
        {
            double left = contentRectangle.left + paddings._left;
            double top = contentRectangle.top + paddings._top;
            double width = contentRectangle.width - paddings._left - paddings._right;
            double height = contentRectangle.height - paddings._top - paddings._bottom;
            if (width < 0)
            {
                left -= -width / 2;
                width = 0;
            }
            if(height < 0)
            {
                top -= -height / 2;
                height = 0;
            }
            contentRectangle.left = left;
            contentRectangle.top = top;
            contentRectangle.height = height;
            contentRectangle.width = width;
        }

        /// <summary>
        /// Applies the paddings to elementRectangle in place, derives the content rectangle from it
        /// and maps all axis scales onto the content rectangle. Because elementRectangle is
        /// mutated, calling this twice on the same rectangle takes off both paddings.
        /// </summary>
        private void _resetContentRectangle(ICartesianCoordinateSystemView coordinateSystemView, IRectangle elementRectangle, IRectangle contentRectangle, _Padding paddings)
        {
            _limitedContentRectangleByMaxSize(elementRectangle, paddings);
            // When scrolling is possible the content size is the element size divided by the view
            // size, e.g. width 400 with _horizontalViewSize 0.5 gives 800, so scales span more
            // pixels than the padded element shows.
            if (coordinateSystemView._canScroll())
            {
                contentRectangle.left = elementRectangle.left;
                contentRectangle.width = elementRectangle.width / coordinateSystemView._horizontalViewSize;
                contentRectangle.top = elementRectangle.top;
                contentRectangle.height = elementRectangle.height / coordinateSystemView._verticalViewSize;
            }
            else
            {
                contentRectangle.left = elementRectangle.left;
                contentRectangle.width = elementRectangle.width;

                contentRectangle.top = elementRectangle.top;
                contentRectangle.height = elementRectangle.height;
            }
            _resetRanges(coordinateSystemView, contentRectangle, true);
        }


        /// <summary>
        /// True only for linear and logarithmic scales; the caller uses it to decide whether
        /// horizontal axes get end-label overhang padding, so other scale types skip that pass.
        /// </summary>
        private bool _isAxisScaleTypeInvalidate(ILineAxisView axisView)
        {
            var scaleType = axisView._getScaleType();
            switch (scaleType)
            {
                case ValueScaleType.linear:
                case ValueScaleType.logarithmic:
                    return true;
                default:
                    return false;
            }
        }
        /// <summary>
        /// Returns [height, tickHeight] for a horizontal axis, measured against the desired width
        /// and its suggested maximum height. Without an other side the whole measured height is
        /// used; with one, only the line part is capped and used, and the label height goes to
        /// tickHeight uncapped.
        /// </summary>
        private List<double> _suggestHorizontalElementSize(ILineAxisView axisView, ISize desiredSize, IRender render)
        {
            double height = 0;
            double tickHeight = 0;
            double maxHeight = axisView._getSuggestHeight(desiredSize.height);
            IAxisViewMetricsResult metricsResult = axisView._measure(render, new _Size(desiredSize.width, maxHeight));
            if(!axisView._hasOtherSide())
            {
                height = metricsResult._size.height > maxHeight ? maxHeight : metricsResult._size.height;
            }
            else
            {
                height = metricsResult._linesSize.height > maxHeight ? maxHeight : metricsResult._linesSize.height;
                tickHeight = metricsResult._lablesSize.height;
            }
            
            // A forced height overrides the measured one and the forced maximum applies last, so
            // it wins: measured 40 capped by a suggested 30 gives 30, a force height of 50 makes
            // it 50, and a force max of 45 then brings it to 45.
            var forceHeight = axisView._getForceHeight(desiredSize.height);
            if (forceHeight.HasValue)
            {
                height = forceHeight.Value;
            }
            var maxForceHeight = axisView._getForceMaxHeight(desiredSize.height);
            if (maxForceHeight != null && height > maxForceHeight)
            {
                height = maxForceHeight.Value;
            }

            return new List<double> { height, tickHeight};
        }

        /// <summary>
        /// Vertical counterpart returning [width, tickWidth], measured against the suggested
        /// maximum width and the desired height, with the same capping, forced value and forced
        /// maximum order as the horizontal version.
        /// </summary>
        private List<double> _suggestVerticalElementSize(ILineAxisView axisView, ISize desiredSize, IRender render)
        {
            double width = 0;
            double tickWidth = 0;
            double maxWidth = axisView._getSuggestWidth(desiredSize.width);
            IAxisViewMetricsResult metricsResult = axisView._measure(render, new _Size(maxWidth, desiredSize.height));
            if(!axisView._hasOtherSide())
            {
                width = metricsResult._size.height > maxWidth ? maxWidth : metricsResult._size.height;
            }
            else
            {
                width = metricsResult._linesSize.height > maxWidth ? maxWidth : metricsResult._linesSize.height;
                tickWidth = metricsResult._lablesSize.height;
            }

            var forceWidth = axisView._getForceWidth(desiredSize.width);
            if (forceWidth.HasValue)
            {
                width = forceWidth.Value;
            }
            var maxForceWidth = axisView._getForceMaxWidth(desiredSize.width);
            if (maxForceWidth != null && width > maxForceWidth)
            {
                width = maxForceWidth.Value;
            }

            return new List<double> { width, tickWidth};
        }


        /// <summary>
        /// Callers reserve outside band padding only when this returns false. It is false when
        /// there is no other axis, no actual origin, or the other scale lacks a minimum or maximum.
        /// It is also false when the origin equals the other maximum while this axis is positioned
        /// at Minimum, or equals the other minimum while positioned at Maximum.
        /// </summary>
        private bool _isHorizontalAxisConsistent(ILineAxisView axisView, ILineAxisView otherAxisView)
        {
            if (otherAxisView == null)
                return false;
            var origin = axisView._getAcutalOrigin();
            if (!origin.HasValue)
                return false;
            var otherMin = otherAxisView._scaleModel._minimum;
            var otherMax = otherAxisView._scaleModel._maximum;
            if (!otherMin.HasValue || !otherMax.HasValue)
                return false;
            var o = origin.Value;
            double otherMinValue = otherMin.Value;
            double otherMaxValue = otherMax.Value;
            if (o == otherMaxValue && axisView._position() == AxisPosition.Minimum)
                return false;
            if (o == otherMinValue && axisView._position() == AxisPosition.Maximum)
                return false;
            return true;
        }

        /// <summary>
        /// Grows paddings for horizontal axes in two passes. The first pass stacks band heights. An
        /// axis whose crossing check fails adds its height above for a start view or below for an
        /// end view. Sums are kept per side, e.g. two end axes of 20 and 25 ask for 45 at the
        /// bottom. Each side keeps the larger of that sum and what paddings already holds.
        /// </summary>
        private void _prepareHorizontalPaddings(IRender render, List<ILineAxisView> horizontalAxisViews, ILineAxisView relativeVerticalLine, IRectangle elementRectangle, IRectangle contentRectangle, IRectangle coordSystemContentRectangle, _Padding paddings, bool forceMain)
        {
            // Axes are measured against the content width, which is wider than the plot when
            // scrolling, and the full outer height.
            var suggestSize = new _Size(coordSystemContentRectangle.width, elementRectangle.height);
            double topTickLabelsHeight = 0;
            double bottomTickLabelsHeight = 0;

            foreach(var axisView in horizontalAxisViews)
            {
                var labelPosition = axisView.getLabelPosition();
                var viewPosition = axisView.getViewPosition();

                var axisSize = _suggestHorizontalElementSize(axisView, suggestSize, render);
                var height = axisSize[0];
                var ticksHeight = axisSize[1];
                var hasOtherSide = axisView._hasOtherSide();
                var paddingTop = 0d;
                var paddingBottom = 0d;
                var needReserveSpace = _isHorizontalAxisConsistent(axisView, relativeVerticalLine);
                if (!needReserveSpace)
                {
                    if (viewPosition == Position.start)
                    {
                        paddingTop = height;
                    }
                    else if (viewPosition == Position.end)
                    {
                        paddingBottom = height;
                    }
                }
                // A label strip counts only for an axis whose view is not hidden, and it widens
                // rather than adds to a band on the same side.
                if (hasOtherSide && viewPosition != Position.none)
                {
                    if (labelPosition == Position.start)
                    {
                        paddingTop = Math.max(ticksHeight, paddingTop);
                    }
                    else if (labelPosition == Position.end)
                    {
                        paddingBottom = Math.max(ticksHeight, paddingBottom);
                    }
                }
                topTickLabelsHeight += paddingTop;
                bottomTickLabelsHeight += paddingBottom;
            }

            paddings._top = Math.max(topTickLabelsHeight, paddings._top);
            paddings._bottom = Math.max(bottomTickLabelsHeight, paddings._bottom);
            // The second pass runs only when forceMain is set and adds left and right padding so
            // the outermost tick labels are not cut at the plot ends.
            if (!forceMain)
                return;
            double hackWidthFirstAxisView = 0;
            double hackWidthLastAxisView = 0;
            foreach (var axisView in horizontalAxisViews)
            {
                var tickLabelViews = axisView._majorTickLabelViews();
                if(tickLabelViews.Count != 0)
                {
                    if(axisView.getLabelPosition() != Position.none && axisView.getViewPosition() != Position.none)
                    {
                        var finalAngle = axisView._getCorrectAngle();
                        var angle = finalAngle != null ? finalAngle.Value : 0;
                        var tickLabelViewCount = tickLabelViews.Count;
                        var reversed = axisView._scaleModel._getReversed();
                        bool symetricX = _areLabelsOnZero(axisView);
                        var axisSize = _suggestHorizontalElementSize(axisView, suggestSize, render);
                        var suggestTickLabelSize = new _Size(suggestSize.width, axisSize[0] + axisSize[1]);

                        // On a reversed scale the last label is the one at the left end, so it is
                        // taken as the first.
                        var firstLabel = reversed ? tickLabelViews[tickLabelViewCount - 1] : tickLabelViews[0];

                        var availableSize = axisView._measureLabelSize(render, suggestTickLabelSize, firstLabel);
                        // Half the label width for unrotated text, half its height at 90 degrees
                        // or beyond, otherwise the projection of the rotated box; whether sine of
                        // height or cosine of width applies depends on the angle's sign matching
                        // symetricX.
                        var w1 = angle == 0 ? availableSize.width / 2 : (angle >= 90 || angle <= -90) ? availableSize.height / 2 : (angle > 0 == symetricX ? Math.sin(_Utility._degreeToRadian(Math.abs(angle))) * availableSize.height : Math.cos(_Utility._degreeToRadian(Math.abs(angle))) * availableSize.width);

                        var positionOnTick = axisView._scaleModel._value(firstLabel.tick);
                        if (positionOnTick != null)
                        {
                            // Subtracts the tick's distance from the left edge: a 60 wide
                            // unrotated label whose tick lies 10 pixels in needs 30 minus 10, that
                            // is 20; a tick far enough inside gives a negative value that the zero
                            // start of the maximum drops.
                            w1 = w1 - (positionOnTick.Value - contentRectangle.left);
                        }
                        hackWidthFirstAxisView = Math.max(hackWidthFirstAxisView, w1);

                        var lastLabel = reversed ? tickLabelViews[0] : tickLabelViews[tickLabelViewCount - 1];

                        availableSize = axisView._measureLabelSize(render, suggestTickLabelSize, lastLabel);
                        // Mirror for the last label against the right edge, with the sine and
                        // cosine choice swapped.
                        var w2 = angle == 0 ? availableSize.width / 2 : (angle >= 90 || angle <= -90) ? availableSize.height / 2 : (angle > 0 == symetricX ? Math.cos(_Utility._degreeToRadian(Math.abs(angle))) * availableSize.width : Math.sin(_Utility._degreeToRadian(Math.abs(angle))) * availableSize.height);

                        positionOnTick = axisView._scaleModel._value(lastLabel.tick);
                        if (positionOnTick != null)
                        {
                            w2 = w2 - (contentRectangle.right - positionOnTick.Value);
                        }
                        hackWidthLastAxisView = Math.max(hackWidthLastAxisView, w2);
                    }
                }
            }
            // Left and right keep the larger of overhang and any band padding already there, so
            // the two do not add up.
            paddings._left = Math.max(hackWidthFirstAxisView, paddings._left);
            paddings._right = Math.max(hackWidthLastAxisView, paddings._right);

        }

        /// <summary>
        /// Vertical counterpart that stacks band widths into left and right padding and, when
        /// forceMain is set, adds top and bottom padding for the outermost tick labels.
        /// </summary>
        private void _prepareVerticalPaddings(IRender render, List<ILineAxisView> verticalAxisViews, ILineAxisView relativeHorizontalLine, IRectangle elementRectangle, IRectangle contentRectangle, IRectangle coordSystemContentRectangle, _Padding paddings, bool forceMain)
        {
            // Measured against the full outer width and the content height.
            var suggestSize = new _Size(elementRectangle.width, coordSystemContentRectangle.height);
            double leftTickLabelsWidth = 0;
            double rightTickLabelsWidth = 0;

            foreach (var axisView in verticalAxisViews)
            {
                var labelPosition = axisView.getLabelPosition();
                var viewPosition = axisView.getViewPosition();

                var axisSize = _suggestVerticalElementSize(axisView, suggestSize, render);
                var width = axisSize[0];
                var ticksWidth = axisSize[1];
                var hasOtherSide = axisView._hasOtherSide();
                var paddingLeft = 0d;
                var paddingRight = 0d;
                var needReserveSpace = _isHorizontalAxisConsistent(axisView, relativeHorizontalLine);
                if (!needReserveSpace)
                {
                    if (viewPosition == Position.start)
                    {
                        paddingLeft = width;
                    }
                    else if (viewPosition == Position.end)
                    {
                        paddingRight = width;
                    }
                }
                if (hasOtherSide && viewPosition != Position.none)
                {
                    if (labelPosition == Position.start)
                    {
                        paddingLeft = Math.max(ticksWidth, paddingLeft);
                    }
                    else if (labelPosition == Position.end)
                    {
                        paddingRight = Math.max(ticksWidth, paddingRight);
                    }
                }
                leftTickLabelsWidth += paddingLeft;
                rightTickLabelsWidth += paddingRight;
            }

            paddings._left = Math.max(leftTickLabelsWidth, paddings._left);
            paddings._right = Math.max(rightTickLabelsWidth, paddings._right);

            if (!forceMain)
                return;
            double hackHeightTopAxisView = 0;
            double hackHeightBottomAxisView = 0;

            foreach (var axisView in verticalAxisViews)
            {
                var tickLabelViews = axisView._majorTickLabelViews();
                if(tickLabelViews.Count != 0)
                {
                    if(axisView.getLabelPosition() != Position.none && axisView.getViewPosition() != Position.none)
                    {
                        var finalAngle = axisView._getCorrectAngle();
                        var angle = finalAngle != null ? finalAngle.Value : 0;
                        var tickLabelViewCount = tickLabelViews.Count;
                        var reversed = axisView._scaleModel._getReversed();
                        bool symetricX = _areLabelsOnZero(axisView);
                        var axisSize = _suggestVerticalElementSize(axisView, suggestSize, render);
                        var suggestTickLabelSize = new _Size(axisSize[0] + axisSize[1], suggestSize.height);

                        // The first label is the one nearest the bottom edge, since vertical
                        // ranges run from bottom to top; on a reversed scale that is the last
                        // label.
                        var firstLabel = reversed ? tickLabelViews[tickLabelViewCount - 1] : tickLabelViews[0];

                        var availableSize = axisView._measureLabelSize(render, suggestTickLabelSize, firstLabel);
                        var h1 = angle == 0 ? availableSize.height / 2 : (angle >= 90 || angle <= -90) ? availableSize.width / 2 : (angle > 0 == symetricX ? Math.cos(_Utility._degreeToRadian(Math.abs(angle))) * availableSize.height : Math.sin(_Utility._degreeToRadian(Math.abs(angle))) * availableSize.width);

                        var positionOnTick = axisView._scaleModel._value(firstLabel.tick);
                        if (positionOnTick != null)
                        {
                            // Overhang below the plot: half of an unrotated label's height minus
                            // the tick's distance above the bottom, e.g. a 16 high label on a tick
                            // 3 pixels up needs 8 minus 3, that is 5.
                            h1 = h1 - (contentRectangle.bottom - positionOnTick.Value);
                        }
                        hackHeightBottomAxisView = Math.max(h1, hackHeightBottomAxisView);

                        var lastLabel = reversed ? tickLabelViews[0] : tickLabelViews[tickLabelViewCount - 1];

                        availableSize = axisView._measureLabelSize(render, suggestTickLabelSize, lastLabel);
                        // The last label is checked against the top edge the same way, with the
                        // sine and cosine choice swapped.
                        var h2 = angle == 0 ? availableSize.height / 2 : (angle >= 90 || angle <= -90) ? availableSize.width / 2 : (angle > 0 == symetricX ? Math.sin(_Utility._degreeToRadian(Math.abs(angle))) * availableSize.width : Math.cos(_Utility._degreeToRadian(Math.abs(angle))) * availableSize.height);

                        positionOnTick = axisView._scaleModel._value(lastLabel.tick);
                        if (positionOnTick != null)
                        {
                            h2 = h2 - (positionOnTick.Value - contentRectangle.top);
                        }
                        hackHeightTopAxisView = Math.max(hackHeightTopAxisView, h2);
                    }
                }
            }

            // Top and bottom keep the larger of overhang and the existing padding.
            paddings._top = Math.max(hackHeightTopAxisView, paddings._top);
            paddings._bottom = Math.max(hackHeightBottomAxisView, paddings._bottom);
        }

        /// <summary>
        /// Places one horizontal axis band and runs the axis's own layout with it. When both this
        /// axis's actual origin and the reference vertical axis exist, the band sits at the
        /// crossing pixel. A start band ends at that pixel and an end band begins there. Otherwise
        /// a start band sits just above the plot and an end band just below. Here the plot is the
        /// coordSystemContentRectangle argument, which the caller fills with the padded plot area.
        /// A band positioned neither start nor end keeps top 0.
        /// </summary>
        private void _layoutLineCartesianCoordinateSystemHorizontalAxis(IRender render, IRenderContext context, ILineAxisView axisView, IRectangle coordSystemElementRectangle, IRectangle coordSystemContentRectangle, IRectangle elementRectangle, ILineAxisView relativeVerticalLine)
        {
            var suggestSize = new _Size(elementRectangle.width, coordSystemElementRectangle.height);

            var labelPosition = axisView.getLabelPosition();
            var corrdViewPosition = axisView.getViewPosition();

            var axisSize = _suggestHorizontalElementSize(axisView, suggestSize, render);
            var height = axisSize[0];
            var ticksHeight = axisSize[1];

            double? relativeLinePosition = axisView._getAcutalOrigin();
            double? relativeVerticalLinePosition = null;
            if (relativeVerticalLine != null && relativeLinePosition != null)
            {
                // Maps the origin value onto the vertical axis's pixel range, which the final
                // reset of the content rectangle set just before.
                relativeVerticalLinePosition = relativeVerticalLine._scaleModel._value(relativeLinePosition);
            }
            var rect = new _Rectangle(elementRectangle.left, 0, elementRectangle.width, height);
            var hasOtherSide = axisView._hasOtherSide();
            // The other-side label strip spans the same width, with the label height as its
            // thickness.
            _Rectangle otherSideRect = hasOtherSide ? new _Rectangle(elementRectangle.left, 0, elementRectangle.width, ticksHeight) : null;

            if (relativeVerticalLinePosition != null)
            {
                if (corrdViewPosition == Position.start)
                {
                    rect.top = relativeVerticalLinePosition.Value - height;
                }
                else if (corrdViewPosition == Position.end)
                {
                    rect.top = relativeVerticalLinePosition.Value;
                }
            }
            else
            {
                if (corrdViewPosition == Position.start)
                {
                    rect.top = coordSystemContentRectangle.top - height;
                }
                else if (corrdViewPosition == Position.end)
                {
                    rect.top = coordSystemContentRectangle.bottom;
                }
            }
            if (otherSideRect != null)
            {

                // The label strip is placed against the plot edges, not at the crossing pixel.
                if (labelPosition == Position.start)
                {
                    otherSideRect.top = coordSystemContentRectangle.top - ticksHeight;
                }
                else if (labelPosition == Position.end)
                {
                    otherSideRect.top = coordSystemContentRectangle.bottom;
                }
            }
            // The context carries the content area, and the label strip when there is one, only
            // during the axis's own layout call and is cleared afterwards, so the next axis does
            // not see this axis's rectangles.
            context._lineCartesianCoordinateSystemContent = new _Rectangle(elementRectangle.left, elementRectangle.top, elementRectangle.width, coordSystemContentRectangle.height);
            if (hasOtherSide)
            {
                context._otherSideRect = otherSideRect;
                axisView._layout(render, rect, context);
                context._otherSideRect = null;
            } else
            {
                axisView._layout(render, rect, context);
            }
            context._lineCartesianCoordinateSystemContent = null;
        }

        /// <summary>
        /// Vertical counterpart: the band's left comes from the crossing pixel on the reference
        /// horizontal axis when available. Otherwise it sits left of the plot for start or right of
        /// it for end. The label strip is placed against the plot sides.
        /// </summary>
        private void _layoutLineCartesianCoordinateSystemVerticalAxis(IRender render, IRenderContext context, ILineAxisView axisView, IRectangle coordSystemElementRectangle, IRectangle coordSystemContentRectangle, IRectangle elementRectangle, ILineAxisView relativeHorizontalLine)
        {
            var suggestSize = new _Size(coordSystemElementRectangle.width, elementRectangle.height);

            var labelPosition = axisView.getLabelPosition();
            var corrdViewPosition = axisView.getViewPosition();

            var axisSize = _suggestVerticalElementSize(axisView, suggestSize, render);
            var width = axisSize[0];
            var ticksWidth = axisSize[1];

            double? relativeLinePosition = axisView._getAcutalOrigin();
            double? relativeHorizontalLinePosition = null;
            if (relativeHorizontalLine != null && relativeLinePosition != null)
            {
                relativeHorizontalLinePosition = relativeHorizontalLine._scaleModel._value(relativeLinePosition);
            }
            var rect = new _Rectangle(0, elementRectangle.top, elementRectangle.height, width);
            var hasOtherSide = axisView._hasOtherSide();
            _Rectangle otherSideRect = hasOtherSide ? new _Rectangle(0, elementRectangle.top, elementRectangle.height, ticksWidth) : null;

            if (relativeHorizontalLinePosition != null)
            {
                if(corrdViewPosition == Position.start)
                {
                    rect.left = relativeHorizontalLinePosition.Value - width;
                }
                else if (corrdViewPosition == Position.end)
                {
                    rect.left = relativeHorizontalLinePosition.Value;
                }
            }
            else
            {
                if (corrdViewPosition == Position.start)
                {
                    rect.left = coordSystemContentRectangle.left - width;
                }
                else if (corrdViewPosition == Position.end)
                {
                    rect.left = coordSystemContentRectangle.right;
                }
            }
            if (otherSideRect != null)
            {

                if (labelPosition == Position.start)
                {
                    otherSideRect.left = coordSystemContentRectangle.left - ticksWidth;
                }
                else if (labelPosition == Position.end)
                {
                    otherSideRect.left = coordSystemContentRectangle.right;
                }
            }
            // The content area handed to the axis uses the plot width and the content height.
            context._lineCartesianCoordinateSystemContent = new _Rectangle(elementRectangle.left, elementRectangle.top, coordSystemContentRectangle.width, elementRectangle.height);

            if (otherSideRect != null)
            {
                context._otherSideRect = otherSideRect;
                axisView._layout(render, rect, context);
                context._otherSideRect = null;
            }
            else
            {
                axisView._layout(render, rect, context);
            }
            context._lineCartesianCoordinateSystemContent = null;
        }

        /// <summary>
        /// Returns null for any view that is not Cartesian. Otherwise it clones the rectangle
        /// twice. The element copy becomes the padded plot area and the content copy the possibly
        /// larger scrolled area, and both go into the result.
        /// </summary>
        public ICoordinateSystemLayoutResult _layoutCoordinateSystem(IRender render, IRectangle rectangle, IRenderContext context, ICoordinateSystemView coordinateSystemView)
        {
            if (!(coordinateSystemView is ICartesianCoordinateSystemView))
                return null;
            var coordSystemElementRectangle = rectangle.clone();
            var coordSystemContentRectangle = rectangle.clone();
            var cartesianCoordSystemView = coordinateSystemView as ICartesianCoordinateSystemView;
            var horizontalAxisViews = ArrayExtension.asArray<ILineAxisView>(cartesianCoordSystemView._getHorizontalAxisViews());
            var verticalAxisViews = ArrayExtension.asArray<ILineAxisView>(cartesianCoordSystemView._getVerticalAxisViews());

            var paddings = new _Padding(0, 0, 0, 0);

            // step 0: calculate padding
            var optionPaddings = _convertPaddingOption(rectangle, _layoutOption.padding);
            // Applies the option padding and maps the scales first, so tick pixels exist before
            // any overhang is measured; axis paddings later come off this already shrunk
            // rectangle, so the two stack.
            _resetContentRectangle(cartesianCoordSystemView, coordSystemElementRectangle, coordSystemContentRectangle, optionPaddings);

            // With only horizontal axes there is no crossing reference, so each start or end band
            // gets reserved space; overhang is measured only when the first axis is linear or
            // logarithmic.
            if (verticalAxisViews.Count == 0 && horizontalAxisViews.Count != 0)
            {
                if (_isAxisScaleTypeInvalidate(horizontalAxisViews[0]))
                {
                    _prepareHorizontalPaddings(render, horizontalAxisViews, null, rectangle, coordSystemElementRectangle, coordSystemContentRectangle, paddings, true);
                }
                else
                {
                    _prepareHorizontalPaddings(render, horizontalAxisViews, null, rectangle, coordSystemElementRectangle, coordSystemContentRectangle, paddings, false);
                }

                _resetContentRectangle(cartesianCoordSystemView, coordSystemElementRectangle, coordSystemContentRectangle, paddings);
            }
            else if (verticalAxisViews.Count > 0)
            {
                // With only vertical axes overhang is always measured.
                if (horizontalAxisViews.Count == 0)
                {
                    _prepareVerticalPaddings(render, verticalAxisViews, null, rectangle, coordSystemElementRectangle, coordSystemContentRectangle, paddings, true);
                    _resetContentRectangle(cartesianCoordSystemView, coordSystemElementRectangle, coordSystemContentRectangle, paddings);
                }
                else
                {
                    // With both orientations, a copy is reset with the still-zero paddings; this
                    // leaves its size unchanged but remaps the scales, and the copy serves as the
                    // edge reference for horizontal overhang.
                    var tempRect = coordSystemElementRectangle.clone();

                    _resetContentRectangle(cartesianCoordSystemView, tempRect, coordSystemContentRectangle, paddings);

                    // Vertical paddings go first, then horizontal ones, both into the same
                    // paddings; each crossing check uses the first axis of the other orientation.
                    _prepareVerticalPaddings(render, verticalAxisViews, horizontalAxisViews[0], rectangle, coordSystemElementRectangle, coordSystemContentRectangle, paddings, true);

                    if (_isAxisScaleTypeInvalidate(horizontalAxisViews[0]))
                    {
                        _prepareHorizontalPaddings(render, horizontalAxisViews, verticalAxisViews[0], rectangle, tempRect, coordSystemContentRectangle, paddings, true);
                    }
                    else
                    {
                        _prepareHorizontalPaddings(render, horizontalAxisViews, verticalAxisViews[0], rectangle, tempRect, coordSystemContentRectangle, paddings, false);
                    }

                    // Final shrink of the plot by the collected paddings and final scale mapping,
                    // which the band placement below relies on.
                    _resetContentRectangle(cartesianCoordSystemView, coordSystemElementRectangle, coordSystemContentRectangle, paddings);
                }
            }
            
            // Vertical bands are laid out before horizontal ones, each with the first axis of the
            // other list as its crossing reference.
            foreach(var verticalAxisView in verticalAxisViews)
            {
                _layoutLineCartesianCoordinateSystemVerticalAxis(render, context, verticalAxisView, rectangle, coordSystemElementRectangle, coordSystemContentRectangle, ArrayExtension.get(horizontalAxisViews, 0));
            }
            foreach (var horizontalAxisView in horizontalAxisViews)
            {
                _layoutLineCartesianCoordinateSystemHorizontalAxis(render, context, horizontalAxisView, rectangle, coordSystemElementRectangle, coordSystemContentRectangle, ArrayExtension.get(verticalAxisViews, 0));
            }
            return new _CoordinateSystemLayoutResult(coordSystemContentRectangle, coordSystemElementRectangle);
        }
    }
}
