/*
 * Places the label of a straight reference line next to that line, in the plot's screen
 * coordinates. The line's on-screen orientation comes from the axis option combined with the
 * plot's axis-swap flag. For a line drawn horizontally, the label is aligned to the line's left
 * end, centre or right end, and set above, below or across it. For a line drawn vertically, the
 * label is aligned to the top, middle or bottom, and set left of, right of or across it. The label
 * view is measured first, then laid out in the computed rectangle.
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

    public class _LineReferenceLineLabelLayout : IReferenceLineLabelLayout
    {
        readonly IOverlayLabelOption _label;
        readonly IReferenceLineCartesianOverlayItemView _referenceLine;
        public _LineReferenceLineLabelLayout(IReferenceLineCartesianOverlayItemView referenceLine)
        {
            _label = referenceLine._cartesianReferenceLineOverlayView()._referenceLineOverlayDefinition()._option.label;
            _referenceLine = referenceLine;
        }
        public void layout(IRender render, IRenderContext context)
        {
            IReferenceLineCartesianOverlayItemView referenceLine = _referenceLine;
            IOverlayLabelOption label = _label;
            AxisType axis = referenceLine._cartesianReferenceLineOverlayView()._referenceLineOverlayDefinition()._option.axis;
            // With no label option the method returns before measuring, so the label view is never
            // laid out.
            if(_label == null){ return ; }
            bool swapped = referenceLine._getCartesianGroupView()._getCartesianPlotView()._isSwapedAxes();
            _ReferenceLineLabelView labelView = referenceLine._labelView();
            ISize size = labelView._measure(render, null)._size;
            IRectangle rect = new _Rectangle(0, 0, size.width, size.height);
            // The axis option is combined with the plot's swap flag below to tell how the line
            // runs on screen.
            bool horizontal = axis == AxisType.Horizontal;
            OverlayLabelPosition position = label.position;
            double strokeWidth = (double)referenceLine.getStrokeWidth();
            List<double> xs = referenceLine._xs();
            List<double> ys = referenceLine._ys();
            // When either coordinate list is missing or has fewer than two entries, the rectangle
            // stays at the origin with its measured size and is still passed to _layout.
            if (xs != null && ys != null && xs.Count >= 2 && ys.Count >= 2)
            {
                double x1, y1;
                // True for a horizontal axis on an unswapped plot, or a vertical axis on a swapped
                // one; in both cases the line runs horizontally on screen.
                if (horizontal == (swapped == false))
                {
                    // Taking min and max makes the result independent of endpoint order. The
                    // line's height comes from ys[1] alone.
                    x1 = Math.min(Array.get(xs, 0), Array.get(xs, 1));
                    double x2 = Math.max(Array.get(xs, 0), Array.get(xs, 1));
                    switch (position)
                    {
                        case OverlayLabelPosition.TopLeft:

                            {
                                rect.left = x1;
                                // Top positions rest the label's bottom edge on the upper half of
                                // the stroke. With xs [300, 100], ys [50, 50], stroke 2 and a
                                // 40x10 label, TopLeft gives left 100 and top 39.
                                rect.top = Array.get(ys, 1) - strokeWidth / 2 - rect.height;
                            }

                            break;
                        case OverlayLabelPosition.TopCenter:

                            {
                                // With the same numbers TopCenter centres on x 200, giving left
                                // 180.
                                rect.left = (x1 + x2) / 2 - rect.width / 2;
                                rect.top = Array.get(ys, 1) - strokeWidth / 2 - rect.height;
                            }

                            break;
                        case OverlayLabelPosition.TopRight:

                            {
                                rect.left = x2 - rect.width;
                                rect.top = Array.get(ys, 1) - strokeWidth / 2 - rect.height;
                            }

                            break;
                        case OverlayLabelPosition.BottomLeft:

                            {
                                rect.left = x1;
                                // Bottom positions start the label just below the lower half of
                                // the stroke.
                                rect.top = Array.get(ys, 1) + strokeWidth / 2;
                            }

                            break;
                        case OverlayLabelPosition.BottomCenter:

                            {
                                rect.left = (x1 + x2) / 2 - rect.width / 2;
                                rect.top = Array.get(ys, 1) + strokeWidth / 2;
                            }

                            break;
                        case OverlayLabelPosition.BottomRight:

                            {
                                rect.left = x2 - rect.width;
                                rect.top = Array.get(ys, 1) + strokeWidth / 2;
                            }

                            break;
                        case OverlayLabelPosition.MiddleLeft:

                            {
                                rect.left = x1;
                                // Middle positions centre the label vertically on the line, so it
                                // covers the stroke.
                                rect.top = Array.get(ys, 1) - rect.height / 2;
                            }

                            break;
                        case OverlayLabelPosition.MiddleRight:

                            {
                                rect.left = x2 - rect.width;
                                rect.top = Array.get(ys, 1) - rect.height / 2;
                            }

                            break;
                        case OverlayLabelPosition.MiddleCenter:

                            {
                                rect.left = (x1 + x2) / 2 - rect.width / 2;
                                rect.top = Array.get(ys, 1) - rect.height / 2;
                            }

                            break;
                    }
                }

                else {
                    // Here the line runs vertically on screen. Its x is taken from xs[0], and its
                    // ends are sorted into y1 (upper) and y2 (lower).
                    double y2;
                    y1 = Math.min(Array.get(ys, 0), Array.get(ys, 1));
                    y2 = Math.max(Array.get(ys, 0), Array.get(ys, 1));
                    switch (position)
                    {
                        case OverlayLabelPosition.TopLeft:

                            {
                                // Left positions put the label's right edge half a stroke to the
                                // left of the line.
                                rect.left = Array.get(xs, 0) - strokeWidth / 2 - rect.width;
                                rect.top = y1;
                            }

                            break;
                        case OverlayLabelPosition.TopCenter:

                            {
                                rect.left = Array.get(xs, 0) - rect.width / 2;
                                // Top positions align the label's top with the line's upper end.
                                rect.top = y1;
                            }

                            break;
                        case OverlayLabelPosition.TopRight:

                            {
                                rect.left = Array.get(xs, 0) + strokeWidth / 2;
                                rect.top = y1;
                            }

                            break;
                        case OverlayLabelPosition.BottomLeft:

                            {
                                rect.left = Array.get(xs, 0) - strokeWidth / 2 - rect.width;
                                // Bottom positions align the label's bottom with the line's lower
                                // end.
                                rect.top = y2 - rect.height;
                            }

                            break;
                        case OverlayLabelPosition.BottomCenter:

                            {
                                rect.left = Array.get(xs, 0) - rect.width / 2;
                                rect.top = y2 - rect.height;
                            }

                            break;
                        case OverlayLabelPosition.BottomRight:

                            {
                                rect.left = Array.get(xs, 0) + strokeWidth / 2;
                                rect.top = y2 - rect.height;
                            }

                            break;
                        case OverlayLabelPosition.MiddleLeft:

                            {
                                rect.left = Array.get(xs, 0) - strokeWidth / 2 - rect.width;
                                // Middle positions centre the label between the two ends. For ys
                                // [20, 120] and a 10-high label, top is 65.
                                rect.top = (y1 + y2) / 2 - rect.height / 2;
                            }

                            break;
                        case OverlayLabelPosition.MiddleRight:

                            {
                                rect.left = Array.get(xs, 0) + strokeWidth / 2;
                                rect.top = (y1 + y2) / 2 - rect.height / 2;
                            }

                            break;
                        case OverlayLabelPosition.MiddleCenter:

                            {
                                rect.left = Array.get(xs, 0) - rect.width / 2;
                                rect.top = (y1 + y2) / 2 - rect.height / 2;
                            }

                            break;
                    };
                }
            }

            // A position that matches no case, such as BestFit, leaves the rectangle at the
            // origin.
            labelView._layout(render, rect, context);
        }
    }
}
