/*
 * Places a data label for a symbol point on a radial plot, where placement depends on the point's
 * angle around the plot centre. When a rectangle is supplied, the inherited radial layout runs
 * instead. Otherwise, unless the text position is Center, the code reads the plot centre, the
 * point's angle from an axis scale and a radius, resolves Auto to a concrete position, and moves
 * an anchor from the symbol centre by the offset along or against that angle. The label is then
 * laid out on the side of the anchor facing the plot centre for BestFit, or facing away from it
 * otherwise, with the outward case clamped to the data-labels rectangle, and the connector points
 * are recorded.
 */
using System;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;


namespace GrapeCity.DataVisualization.Chart
{
    public class _SymbolRadialCartesianPointDataLabelView : _RadialCartesianPointDataLabelView<ISymbolCartesianPointView>
    {
        public _SymbolRadialCartesianPointDataLabelView(ISymbolCartesianPointView pointView, IDataLabelContent content, Options.IPlotConfigTextOption option) : base(pointView, content, option)
        {
        }

        /// <summary>
        /// Only a null rectangle runs the custom placement below; the connector code at the end
        /// then uses the symbol's own rectangle.
        /// </summary>
        protected override void _layoutContent(IRender render, IRectangle rectangle, IRenderContext context)
        {
            if (rectangle != null)
            {
                base._layoutContent(render, rectangle, context);
                return;
            }

            // The layout rectangle comes from the group's cartesian plot, reached through the
            // series view.
            var plotView = _pointView._getCartesianSeriesView()._getCartesianGroupView();
            var layoutRectangle = plotView._getCartesianPlotView()._getLayoutView()._dataLabelsRectangle();
            rectangle = _pointView._getRectangle();
            var center = rectangle.center.clone();
            // Measured within maxWidth and a height limit of 19 * 2, as in the x-y label views.
            var size = _measure(render, new _Size(maxWidth, 19 * 2))._size;
            var offset = __option.offset;
            var position = _position();
            var labelCenter = center.clone();
            // isCenter is fixed before Auto is resolved, so a resolved value is handled either as
            // BestFit or, for any other value, by the outward branch.
            var isCenter = position == Options.TextPosition.Center;
            IPoint plotBase = null;
            double angle = 0;
            // For Center, plotBase stays null and angle stays 0; neither is read, because only the
            // Center branch runs.
            if (!isCenter)
            {
                plotBase = _getPlotCenter();
                // A point without a display value has no angle and is treated as angle 0.
                angle = _getPointAngle() ?? 0;
                // The radius is only used to resolve Auto.
                var radius = (double)_calculateRadius(plotView._verticalAxisView() as IRadialAxisView, angle);
                if (position == Options.TextPosition.Auto)
                {
                    position = _resolveAutoPosition(position, plotBase, angle, radius, size, offset);
                }
            }
            if (isCenter)
            {
                _textView()._layout(render, new _Rectangle(labelCenter.x - size.width / 2, labelCenter.y - size.height / 2, size.width, size.height), context);
            }
            else if (position == Options.TextPosition.BestFit)
            {
                // BestFit moves the anchor from the symbol centre against the angle by the offset.
                // It then places the label so that it extends from the anchor toward the plot
                // centre on each axis, or centres it on an axis where the anchor lines up with the
                // centre. No clamping is done here.
                labelCenter = new _Point(center.x - TypeScript.Math.cos(angle) * offset, center.y - TypeScript.Math.sin(angle) * offset );
                // Example: an anchor right of and below the centre puts the label to its left and
                // above it, with the anchor at the label's lower-right corner.
                if (labelCenter.x > plotBase.x)
                {
                    if (labelCenter.y > plotBase.y)
                    {
                        _textView()._layout(render, new _Rectangle(labelCenter.x - size.width, labelCenter.y - size.height, size.width, size.height), context);
                    }
                    else if (labelCenter.y < plotBase.y) 
                    {
                        _textView()._layout(render, new _Rectangle(labelCenter.x - size.width, labelCenter.y, size.width, size.height), context);
                    }
                    else
                    {
                        _textView()._layout(render, new _Rectangle(labelCenter.x - size.width, labelCenter.y - size.height / 2, size.width, size.height), context);
                    }
                }
                else if (labelCenter.x < plotBase.x)
                {
                    if (labelCenter.y > plotBase.y)
                    {
                        _textView()._layout(render, new _Rectangle(labelCenter.x, labelCenter.y - size.height, size.width, size.height), context);
                    }
                    else if (labelCenter.y < plotBase.y)
                    {
                        _textView()._layout(render, new _Rectangle(labelCenter.x, labelCenter.y, size.width, size.height), context);
                    }
                    else
                    {
                        _textView()._layout(render, new _Rectangle(labelCenter.x, labelCenter.y - size.height / 2, size.width, size.height), context);
                    }
                }
                else
                {
                    if (labelCenter.y > plotBase.y)
                    {
                        _textView()._layout(render, new _Rectangle(labelCenter.x - size.width / 2, labelCenter.y - size.height, size.width, size.height), context);
                    }
                    else if (labelCenter.y < plotBase.y)
                    {
                        _textView()._layout(render, new _Rectangle(labelCenter.x - size.width / 2, labelCenter.y, size.width, size.height), context);
                    }
                    else
                    {
                        _textView()._layout(render, new _Rectangle(labelCenter.x - size.width / 2, labelCenter.y - size.height / 2, size.width, size.height), context);
                    }
                }
            }
            else
            {
                // Otherwise the anchor moves along the angle by the offset, and the label extends
                // away from the plot centre, pushed back inside the layout's sides. Example:
                // centre (200, 200), anchor (300, 140), label 60 by 20, layout right 340. Since
                // 360 > 340, x moves to 280; since 140 < 200, the label spans y 120 to 140, giving
                // the rectangle (280, 120, 60, 20).
                labelCenter = new _Point(center.x + TypeScript.Math.cos(angle) * offset, center.y + TypeScript.Math.sin(angle) * offset);
                if (labelCenter.x > plotBase.x)
                {
                    if (labelCenter.x + size.width > layoutRectangle.right)
                    {
                        labelCenter.x = layoutRectangle.right - size.width;
                    }
                    if (labelCenter.y > plotBase.y)
                    {
                        if (labelCenter.y + size.height > layoutRectangle.bottom)
                        {
                            labelCenter.y = layoutRectangle.bottom - size.height;
                        }
                        _textView()._layout(render, new _Rectangle(labelCenter.x, labelCenter.y, size.width, size.height), context);
                    }
                    else if (labelCenter.y < plotBase.y)
                    {
                        if (labelCenter.y - size.height < layoutRectangle.top)
                        {
                            labelCenter.y = layoutRectangle.top + size.height;
                        }
                        _textView()._layout(render, new _Rectangle(labelCenter.x, labelCenter.y - size.height, size.width, size.height), context);
                    }
                    else
                    {
                        // Level with the centre, the label is centred vertically and is not
                        // clamped up or down.
                        _textView()._layout(render, new _Rectangle(labelCenter.x, labelCenter.y - size.height / 2, size.width, size.height), context);
                    }
                }
                else if (labelCenter.x < plotBase.x)
                {
                    if (labelCenter.x - size.width < layoutRectangle.left)
                    {
                        labelCenter.x = layoutRectangle.left + size.width;
                    }
                    if (labelCenter.y > plotBase.y)
                    {
                        if (labelCenter.y + size.height > layoutRectangle.bottom)
                        {
                            labelCenter.y = layoutRectangle.bottom - size.height;
                        }
                        _textView()._layout(render, new _Rectangle(labelCenter.x - size.width, labelCenter.y, size.width, size.height), context);
                    }
                    else if (labelCenter.y < plotBase.y)
                    {
                        if (labelCenter.y - size.height < layoutRectangle.top)
                        {
                            labelCenter.y = layoutRectangle.top + size.height;
                        }
                        _textView()._layout(render, new _Rectangle(labelCenter.x - size.width, labelCenter.y - size.height, size.width, size.height), context);
                    }
                    else
                    {
                        _textView()._layout(render, new _Rectangle(labelCenter.x - size.width, labelCenter.y - size.height / 2, size.width, size.height), context);
                    }
                }
                else
                {
                    // Directly above or below the centre, the label is centred horizontally with
                    // no sideways clamp.
                    if (labelCenter.y > plotBase.y)
                    {
                        if (labelCenter.y + size.height > layoutRectangle.bottom)
                        {
                            labelCenter.y = layoutRectangle.bottom - size.height;
                        }
                        _textView()._layout(render, new _Rectangle(labelCenter.x - size.width / 2, labelCenter.y, size.width, size.height), context);
                    }
                    else if (labelCenter.y < plotBase.y)
                    {
                        if (labelCenter.y - size.height < layoutRectangle.top)
                        {
                            labelCenter.y = layoutRectangle.top + size.height;
                        }
                        _textView()._layout(render, new _Rectangle(labelCenter.x - size.width / 2, labelCenter.y - size.height, size.width, size.height), context);
                    }
                    else
                    {
                        _textView()._layout(render, new _Rectangle(labelCenter.x - size.width / 2, labelCenter.y - size.height / 2, size.width, size.height), context);
                    }
                }
            }

            // A centred connector starts at the symbol's true centre. Otherwise it starts at the
            // cloned centre, which on this path is never edited, so both currently coincide.
            if (_linePosition() == Options.LinePosition.Center)
            {
                _startPoint = rectangle.center;
            }
            else
            {
                _startPoint = center;
            }

            // The end point is the anchor after any clamping: a corner or edge midpoint of the
            // laid-out label, or its centre for Center.
            _endPoint = labelCenter;
        }

        /// <summary>
        /// Turns Auto into a concrete text position; other values pass through unchanged. A null
        /// offset counts as 0. The test point is the symbol centre moved along the angle by the
        /// offset, which is the same anchor the outward branch uses, and the choice is left to
        /// _calculateTextAutoPositionBy with the radius and label size.
        /// </summary>
        private Options.TextPosition _resolveAutoPosition(Options.TextPosition position, IPoint plotBase, double angle, double radius, ISize size, double? offset)
        {
            if (position != Options.TextPosition.Auto) return position;

            if (offset == null) offset = 0;
            var center = _pointView._getRectangle().center;
            var nodeCenterX = center.x + TypeScript.Math.cos(angle) * (double)offset;
            var nodeCenterY = center.y + TypeScript.Math.sin(angle) * (double)offset;
            return _calculateTextAutoPositionBy(nodeCenterX, nodeCenterY, plotBase, radius, angle, size);
        }

        /// <summary>
        /// Returns the scale value used as the point's angle. With swapped axes it is the x-axis
        /// scale applied to the point's x-value index; otherwise it is the y-axis scale applied to
        /// the display value. A missing display value returns null, which the caller turns into 0.
        /// </summary>
        private double? _getPointAngle()
        {
            var plotView = _pointView._getCartesianSeriesView()._getCartesianGroupView();
            var point = _pointView;
            if (plotView._getCartesianPlotView()._isSwapedAxes()) return plotView._xAxisView()._scaleModel._value(point._getXValueIndex());
            var displayValue = point._getDisplayValue();
            if (displayValue != null)
            {
                return plotView._yAxisView()._scaleModel._value(displayValue.value);
            }
            else
            {
                return default;
            }
        }

        /// <summary>
        /// Builds a new point from the group view's centre coordinates on each call.
        /// </summary>
        private IPoint _getPlotCenter()
        {
            var plotView = _pointView._getCartesianSeriesView()._getCartesianGroupView();
            return new _Point(plotView._cx(), plotView._cy());
        }
    }
}
