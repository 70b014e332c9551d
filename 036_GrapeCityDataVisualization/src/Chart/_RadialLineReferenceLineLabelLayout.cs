/*
 * Places the label of a reference line that runs outward from a polar plot's centre. The endpoints
 * are sorted into a near and a far point by their distance from the group view's centre. The far
 * point's quadrant and the requested position pick a direction word, which is replaced when the
 * far point lies close to the centre horizontally or vertically. A centre, left or right position
 * then picks the midpoint, the near point or the far point as anchor. SetLayout turns the anchor
 * and direction into a rectangle, and getDirByO supplies the quadrant.
 */
using System;
using System.Collections.Generic;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;
using Math = GrapeCity.DataVisualization.TypeScript.Math;
using Array = GrapeCity.DataVisualization.TypeScript.ArrayExtension;
namespace GrapeCity.DataVisualization.Chart


{
    public class _RadialLineReferenceLineLabelLayout : IReferenceLineLabelLayout
    {
        readonly IOverlayLabelOption _label;
        readonly IReferenceLineCartesianOverlayItemView _referenceLine;
        public _RadialLineReferenceLineLabelLayout(IReferenceLineCartesianOverlayItemView referenceLine)
        {
            _label = referenceLine._cartesianReferenceLineOverlayView()._referenceLineOverlayDefinition()._option.label;
            _referenceLine = referenceLine;
        }
        public void layout(IRender render, IRenderContext context){IReferenceLineCartesianOverlayItemView referenceLine = _referenceLine;
            IOverlayLabelOption label = _label;
            ICartesianGroupView groupView = referenceLine._getCartesianGroupView();
            _ReferenceLineLabelView labelView = referenceLine._labelView();
            ISize size = labelView._measure(render, null)._size;
            IRectangle rect = new _Rectangle(0, 0, size.width, size.height);
            OverlayLabelPosition position = label.position;
            List<double> xs = referenceLine._xs();
            List<double> ys = referenceLine._ys();
            // When either list is short or missing, nothing is measured against the line and
            // _layout is not called at all.
            if (xs != null && ys != null && xs.Count >= 2 && ys.Count >= 2)
            {
                double cx = 0, cy = 0, maxValue = 0;
                IPoint nearPoint = new _Point(0, 0), farPoint = new _Point(0, 0);
                double ratioX = 0;
                string direction = "";
                IAxisView horizontalAxis = groupView._horizontalAxisView();
                // maxValue is the horizontal axis maximum converted through its scale. It divides
                // the far point's offsets to give ratioX and ratioY.
                maxValue = (double)horizontalAxis._scaleModel._value(horizontalAxis._scaleModel._maximum);
                cx = groupView._cx();
                cy = groupView._cy();
                nearPoint.x = Array.get(xs, 1);
                farPoint.x = Array.get(xs, 0);
                farPoint.y = Array.get(ys, 0);
                nearPoint.y = Array.get(ys, 1);
                // Compares squared distances to the centre. Endpoint 0 is the far point only when
                // it is strictly farther; on a tie, endpoint 0 becomes the near point.
                if (!(Math.pow(Math.abs(Array.get(ys, 0) - cy), 2) + Math.pow(Math.abs(Array.get(xs, 0) - cx), 2) > Math.pow(Math.abs(Array.get(ys, 1) - cy), 2) + Math.pow(Math.abs(Array.get(xs, 1) - cx), 2)))
                {
                    nearPoint.x = Array.get(xs, 0);
                    nearPoint.y = Array.get(ys, 0);
                    farPoint.x = Array.get(xs, 1);
                    farPoint.y = Array.get(ys, 1);
                }

                // For a positive maxValue, maxValue * ratioX below equals |far.x - cx|, and the
                // same holds for y.
                ratioX = Math.abs((farPoint.x - cx) / maxValue);
                direction = "";
                double ratioY = Math.abs((farPoint.y - cy) / maxValue);
                // Auto positions fall back to TopCenter, as in the circular layout.
                if (position == OverlayLabelPosition.BestFit || position == OverlayLabelPosition.Circle || position == OverlayLabelPosition.BestMove)
                {
                    position = OverlayLabelPosition.TopCenter;
                }

                int quadrant = getDirByO(cx, cy, farPoint);
                switch (quadrant)
                {
                    // Quadrants 1 and 3 map top positions to " left" and other positions to "
                    // right"; quadrants 2 and 4 reverse this. Quadrant 0 leaves the direction
                    // empty.
                    case 1:
                    case 3:

                        {
                            if (position == OverlayLabelPosition.TopLeft || position == OverlayLabelPosition.TopCenter || position == OverlayLabelPosition.TopRight)
                            {
                                direction = " left";
                            }

                            else {
                                direction = " right";
                            }
                        }

                        break;
                    case 2:
                    case 4:

                        {
                            if (position == OverlayLabelPosition.TopLeft || position == OverlayLabelPosition.TopCenter || position == OverlayLabelPosition.TopRight)
                            {
                                direction = " right";
                            }

                            else {
                                direction = " left";
                            }
                        }

                        break;
                }

                // Replaces the quadrant choice when the far point lies within 24 label widths of
                // the centre horizontally, or within one label height vertically. Example: a 30x12
                // label, far point 20 right of and 100 above centre, TopRight. 20 < 720 triggers
                // the check, and 20 < 30 gives " bottom".
                if (maxValue * ratioX < size.width * 24 || maxValue * ratioY < size.height)
                {
                    if ((position == OverlayLabelPosition.TopRight || position == OverlayLabelPosition.BottomRight) && maxValue * ratioX < size.width)
                    {
                        direction = " bottom";
                    }

                    else if (position == OverlayLabelPosition.TopLeft || position == OverlayLabelPosition.TopCenter || position == OverlayLabelPosition.TopRight)
                    {
                        direction = " bottom right";
                    }

                    else {
                        direction = " top";
                    }
                }

                // Center positions anchor at the segment midpoint, Left positions at the near
                // point and Right positions at the far point. Middle positions match no case and
                // leave the rectangle at the origin.
                switch (position)
                {
                    case OverlayLabelPosition.TopCenter:
                    case OverlayLabelPosition.BottomCenter:
                        {
                            SetLayout((nearPoint.x + farPoint.x) / 2, (nearPoint.y + farPoint.y) / 2, direction, rect, ratioX, ratioY);
                        }

                        break;
                    case OverlayLabelPosition.TopLeft:
                    case OverlayLabelPosition.BottomLeft:
                        {
                            SetLayout(nearPoint.x, nearPoint.y, direction, rect, ratioX, ratioY);
                        }

                        break;
                    case OverlayLabelPosition.TopRight:
                    case OverlayLabelPosition.BottomRight:
                        {
                            SetLayout(farPoint.x, farPoint.y, direction, rect, ratioX, ratioY);
                        }

                        break;
                }

                labelView._layout(render, rect, context);
            }
        }

        /// <summary>
        /// Sets the rectangle's left and top from an anchor and a direction word; an unmatched word
        /// leaves the rectangle unchanged. The half stroke is scaled by ratioY horizontally and by
        /// ratioX vertically, so the gap grows with the far point's offset along the other axis.
        /// </summary>
        void SetLayout(double x, double y, string direction, IRectangle rect, double ratioX, double ratioY)
        {
            double halfStroke = (double)_referenceLine.getStrokeWidth() / 2;
            if (direction == " right")
            {
                // " right" sets the label above and to the left of the anchor. Example: ratioX =
                // ratioY = 0.5 and stroke 4 give a 1-unit gap on each axis.
                rect.left = x - rect.width - ratioY * halfStroke;
                rect.top = y - rect.height - ratioX * halfStroke;
            }

            else {
                if (direction == " top bottom")
                {
                    rect.left = x - rect.width / 2;
                    rect.top = y - rect.height / 2;
                }

                else {
                    if (direction == " right bottom")
                    {
                        rect.left = x + ratioY * halfStroke;
                        rect.top = y + ratioX * halfStroke;
                    }

                    else {
                        if (direction == " right top")
                        {
                            rect.left = x + ratioY * halfStroke;
                            rect.top = y - rect.height - ratioX * halfStroke;
                        }

                        else {
                            if (direction == " left bottom")
                            {
                                rect.left = x - rect.width - ratioY * halfStroke;
                                rect.top = y + ratioX * halfStroke;
                            }

                            else {
                                if (direction == " top")
                                {
                                    rect.left = x - rect.width / 2;
                                    // " top" centres the label horizontally, with its bottom a
                                    // full half stroke above the anchor; " bottom" below mirrors
                                    // this.
                                    rect.top = y - rect.height - halfStroke;
                                }

                                else {
                                    if (direction == " bottom")
                                    {
                                        rect.left = x - rect.width / 2;
                                        rect.top = y + halfStroke;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Classifies the point by screen quadrant around the centre, with y growing downward. 1 is
        /// upper-right, 2 upper-left, 3 lower-left and 4 lower-right. A point level with the
        /// centre, or directly above or below it, returns 0.
        /// </summary>
        int getDirByO(double cx, double cy, IPoint point)
        {
            if (point.y - cy < 0 && point.x - cx > 0)
            {
                return 1;
            }

            if (point.y - cy < 0)
            {
                if (point.x - cx < 0)
                {
                    return 2;
                }
            }

            if (point.y - cy > 0 && point.x - cx < 0)
            {
                return 3;
            }

            if (point.y - cy > 0 && point.x - cx > 0)
            {
                return 4;
            }

            return 0;
        }
    }
}
