/*
 * Lays out an XY Cartesian coordinate system that has a mirrored horizontal axis, keeping a band
 * of one fifth of the plot width beside that axis. It builds on the default XY policy and takes
 * over a view only when the view's layout type and definition type equal values from _k4.a and at
 * least one horizontal axis view is a mirror. Mirror horizontal axes get a scale range and a
 * placement band cut by 20% of the plot width, on the side set by the axis direction. A vertical
 * axis paired with a mirror axis is placed at that 20% mark, and every other axis goes to the base
 * class. The context fields _lineCartesianCoordinateSystemContent and _otherSideRect are set just
 * before each _layout call and set back to null right after it.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;
namespace GrapeCity.DataVisualization.Chart
{
        public class _DefaultMirrorXyCartesianCoordinateSystemViewLayoutPolicy: _DefaultXyCartesianCoordinateSystemViewLayoutPolicy
                {
        /// <summary>
        /// Returns the view as an XY view only when all five checks pass, and null otherwise; the
        /// checks stop at the first one that fails.
        /// </summary>
        protected override IXyCartesianCoordinateSystemView _convertCoordinateSystemView(ICoordinateSystemView view) => view is ICartesianCoordinateSystemView &&
                        view is IXyCartesianCoordinateSystemView xyView &&
                        xyView._getLayoutType() == _k4.a(7) &&
                        xyView._getDefinition()._getType() == _k4.a(19) &&
                        xyView._getHorizontalAxisViews().some(axis => axis._isMirror())
                ? xyView
                : null;

        /// <summary>
        /// For a mirror axis with plotRect left 100, width 500 and right 600, the forward direction
        /// gives the range [200, 600] and any other direction gives [100, 500]. scaleDirty picks
        /// _setRange over _internalSetRange, and the same numbers go to both.
        /// </summary>
        protected override void _setHorizontalAxisRange(ILineAxisView horizontalAxisView, IRectangle plotRect, bool scaleDirty)
        {
            if (horizontalAxisView._isMirror())
            {
                // Only a result equal to true takes the forward branch; any other result takes the
                // reversed range.
                if (horizontalAxisView._getIsForwardDirection() == true)
                {
                    if (scaleDirty)
                    {
                        horizontalAxisView._scaleModel._setRange(new List<double>
                            ()
                            {plotRect.left + plotRect.width*.2,plotRect.right});
                    }
                    else
                    {
                        horizontalAxisView._scaleModel._internalSetRange(new List<double>
                            ()
                            {plotRect.left + plotRect.width*.2,plotRect.right});
                    }
                }
                else
                {
                    if (scaleDirty)
                    {
                        horizontalAxisView._scaleModel._setRange(new List<double>
                        {
                            plotRect.left,
                            plotRect.right - plotRect.width*.2
                        });
                    }
                    else
                    {
                        horizontalAxisView._scaleModel._internalSetRange(new List<double>
                        {
                            plotRect.left,
                            plotRect.right - plotRect.width*.2
                        });
                    }
                }
            }
            else
            {
            base._setHorizontalAxisRange(horizontalAxisView, plotRect, scaleDirty);
            }
        }

        protected override IRectangle _layoutHorizontalAxisView(ILineAxisView axisView, IRender render, IRectangle rectangle,
            IRenderContext context, IRectangle rangeRect, IRectangle plotRect, IRectangle realPlotRect, ILineAxisView otherAxisView)
        {
            if (!axisView._isMirror())
            {
                return base._layoutHorizontalAxisView(axisView, render, rectangle, context, rangeRect, plotRect, realPlotRect,
                    otherAxisView);
            }
            // right is a width, not an edge: 20% of the plot width, so a width of 500 gives a band
            // 100 wide.
            var right = plotRect.width*.2;
            var left = plotRect.left;
            var layoutCount = axisView._getLayoutCount();
            var viewPosition = axisView.getViewPosition();
            var labelPosition = axisView.getLabelPosition();
            var axisOriginInPixel = axisView._getAcutalOrigin();
            double width = 0;
            double height = 0;
            var bottom = realPlotRect.bottom;
            var hasOtherSide = axisView._hasOtherSide();

            // In the forward direction the band starts after the reserved fifth, so plotRect.left
            // 100 gives left 200.
            if (axisView._getIsForwardDirection() == true)
            {
                left = plotRect.left + right;
            }

            var top = realPlotRect.top;
            // Each pass measures and lays out the axis again; the loop runs at most layoutCount
            // times and can end early at the check near its end.
            for (var i = 0; i < layoutCount; i++)
            {
                var v = axisView._getSuggestHeight(rectangle.height);
                var result = axisView._measure(render, new _Size(right, v));

                // The measured height is capped at the suggested height v. With an other side, the
                // label height becomes the thickness of the other-side band, kept in width.
                if (hasOtherSide)
                {
                    height = result._linesSize.height > v ? v : result._linesSize.height;
                    width = result._lablesSize.height;
                }
                else
                {
                    height = result._size.height > v ? v : result._size.height;
                }

                // A forced height replaces the measured one; the getter is called again to read
                // the value.
                if (axisView._getForceHeight(rectangle.height) != null)
                {
                    height = (double) axisView._getForceHeight(rectangle.height);
                }

                var yPosition = top;

                // With no pixel origin, a Bottom axis sits on the bottom edge of the real plot and
                // a Top axis sits just above its top. Any other position keeps top and shrinks the
                // height to 1.
                if (axisOriginInPixel == null)
                {
                    if (viewPosition == Position.Bottom)
                    {
                        yPosition = bottom;
                    }
                    else if (viewPosition == Position.Top)
                    {
                        yPosition = top - height;
                    }
                    else
                    {
                        height = 1;
                    }
                }
                else
                {
                    // The origin is turned into a pixel through the other axis's scale. If that
                    // gives null, the axis falls back to the bottom edge or above the top. When
                    // otherAxisView is null, yPosition stays at top.
                    if (otherAxisView != null)
                    {
                        var axisOtherPosition = otherAxisView._scaleModel._value(axisOriginInPixel);

                        if (viewPosition == Position.Bottom)
                        {
                            yPosition = axisOtherPosition != null ? (double) axisOtherPosition : bottom;
                        }
                        else if (viewPosition == Position.Top)
                        {
                            yPosition = axisOtherPosition == null ? top - height : (double) axisOtherPosition - height;
                        }
                        else
                        {
                            height = 1;
                        }
                    }
                }

                var axisViewPositionBounds = new _Rectangle(left, yPosition, right, height);
                // The content rectangle covers the reserved band across the full real plot height,
                // only for the _layout call below.
                context._lineCartesianCoordinateSystemContent = new _Rectangle(left, plotRect.top, right, realPlotRect.height);

                if (hasOtherSide)
                {
                    // The label band goes above the top by its thickness for Top labels and starts
                    // at the bottom edge for Bottom labels; other positions keep top.
                    var otherSideY = top;
                    if (labelPosition == Position.Top)
                    {
                        otherSideY = top - width;
                    }
                    else if (labelPosition == Position.Bottom)
                    {
                        otherSideY = bottom;
                    }


                    context._otherSideRect = new _Rectangle(left, otherSideY, right, width);
                    axisView._layout(render, axisViewPositionBounds, context);
                    context._otherSideRect = null;
                }
                else
                {
                    axisView._layout(render, axisViewPositionBounds, context);
                }

                context._lineCartesianCoordinateSystemContent = null;

                // Layout stops after the last pass or as soon as the labels no longer overlap.
                // Otherwise the labels get a new angle and the next pass measures again.
                if (i == layoutCount - 1 || !axisView._isLabelViewsOverlapped())
                {
                    break;
                }


                // The angle's sign follows the axis direction: forward axes get the negated value
                // from _autoChangeAngle.
                if (axisView._getIsForwardDirection() == true)
                {
                    axisView._autoAngle = -axisView._autoChangeAngle();
                }
                else
                {
                    axisView._autoAngle = axisView._autoChangeAngle();
                }
            }

            // rangeRect comes back unchanged for mirror horizontal axes.
            return rangeRect;
        }

        protected override IRectangle _layoutVerticalAxisView(ILineAxisView axisView, IRender render, IRectangle rectangle, IRenderContext context, IRectangle rangeRect,
            IRectangle plotRect, IRectangle realPlotRect, ILineAxisView otherAxisView)
        {
            // Only a vertical axis whose paired axis is a mirror gets this layout; a null pair
            // goes to the base class.
            if (otherAxisView == null || !otherAxisView._isMirror())
            {
                return base._layoutVerticalAxisView(axisView, render, rectangle, context, rangeRect, plotRect, realPlotRect,
                otherAxisView);
            }

            double right = 0;
            double width = 0;
            var left = rangeRect.left;

            var suggestWidth = axisView._getSuggestWidth(rectangle.width);
            var viewPosition = axisView.getViewPosition();
            var labelPosition = axisView.getLabelPosition();
            var hasOtherSide = axisView._hasOtherSide() ;
            // The vertical axis is measured once, not in a loop. The measured heights are used as
            // widths, capped at the suggested width.
            var result = axisView._measure(render, new _Size(suggestWidth, plotRect.height));
            if (hasOtherSide)
            {
                width = result._linesSize.height > suggestWidth ? suggestWidth : result._linesSize.height;
                right = result._lablesSize.height;
            }
            else
            {
                width = result._size.height > suggestWidth ? suggestWidth : result._size.height;
            }

            if (axisView._getForceWidth(rectangle.width) != null)
            {
                width = (double) axisView._getForceWidth(rectangle.width);
            }


            // Despite its name, top holds the right edge of rangeRect and is used as the right
            // bound below.
            var top = rangeRect.right;
            // The axis sits at the 20% mark of the real plot width: plotRect.left 100 and a real
            // width of 500 give 200. A Left position moves it left by its own width, Right keeps
            // it, and any other position shrinks the width to 1.
            var xPosition = plotRect.left + realPlotRect.width*.2;

            if (viewPosition == Position.Right)
            {
            }
            else if (viewPosition == Position.Left)
            {
                xPosition -= width;
            }
            else
            {
                width = 1;
            }

            var axisViewPosition = new _Rectangle(xPosition, plotRect.top, plotRect.height, width);

            context._lineCartesianCoordinateSystemContent = new _Rectangle(plotRect.left, plotRect.top, realPlotRect.width, plotRect.height);

            if (hasOtherSide)
            {

                // The label band sits left of rangeRect.left by its thickness for Left labels and
                // starts at the right edge for Right labels.
                var otherSide = left;

                if (labelPosition == Position.Left)
                {
                    otherSide = left - right;
                }
                else if (labelPosition == Position.Right)
                {
                    otherSide = top;
                }

                context._otherSideRect = new _Rectangle(otherSide, plotRect.top, plotRect.height, right);
                axisView._layout(render, axisViewPosition, context);
                context._otherSideRect = null;
            }
            else
            {
                axisView._layout(render, axisViewPosition, context);
            }

            context._lineCartesianCoordinateSystemContent = null;

            // rangeRect grows to take in the label band. With left 50, right 300 and a band 20
            // thick, Left labels give left 30 and width 270, and Right labels give width 270 from
            // left 50.
            if (hasOtherSide)
            {
                if (labelPosition == Position.Right)
                {
                    top = top + right;
                }
                else if (labelPosition == Position.Left)
                {
                    left = left - right;
                }
            }

            // rangeRect is changed in place and also returned, so the caller's rectangle holds the
            // new bounds.
            rangeRect.left = left;
            rangeRect.width = top - left;

            return rangeRect;
        }
    }
}
