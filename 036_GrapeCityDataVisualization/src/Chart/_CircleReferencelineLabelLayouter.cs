/*
 * Positions and rotates the label of a circular reference line around the plot centre, which it
 * reads from the plot view. The public layout reads the label position, stroke width and radius
 * from the reference line and hands them to the private overload. The overload measures the label,
 * places its rectangle against the circle's top, left or right edge, and sets the text centre and
 * angle. Only then does it call the label view's own layout.
 */
using System;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;
using Math = GrapeCity.DataVisualization.TypeScript.Math;
namespace GrapeCity.DataVisualization.Chart


{
    /// <summary>
    /// Keeps the label option and the reference line from construction, so every layout call reads
    /// the same option object.
    /// </summary>
    public class _CircleReferencelineLabelLayouter : IReferenceLineLabelLayout
    {
        readonly IOverlayLabelOption _label;
        readonly ICircleReferenceLineCartesianOverlayItemView _referenceLine;
        public _CircleReferencelineLabelLayouter(ICircleReferenceLineCartesianOverlayItemView referenceLine) { 
                // Reads the label option through the overlay definition once, in the constructor,
                // instead of on every layout call.
                _label = referenceLine._cartesianReferenceLineOverlayView()._referenceLineOverlayDefinition()._option.label;
                _referenceLine = referenceLine;
        }
        public void layout(IRender render, IRenderContext context)
        {
            IOverlayLabelOption label = _label;
            ICircleReferenceLineCartesianOverlayItemView referenceLine = _referenceLine;
            layout(render,referenceLine._labelView(),label.position,(double)referenceLine.getStrokeWidth(),referenceLine._getRadius(),context);}
            void layout(IRender render, _ReferenceLineLabelView labelView, OverlayLabelPosition position, double strokeWidth, double radius, IRenderContext context)
        {
            ISize size = labelView._measure(render, null)._size;
            IRectangle rect = new _Rectangle(0, 0, size.width, size.height);
            ICartesianPlotView plotView = _referenceLine._getCartesianGroupView()._getCartesianPlotView();
            double cx = plotView._cx();
            double cy = plotView._cy();
            // Positions that have no circular meaning fall back to TopCenter.
            if (position == OverlayLabelPosition.BestFit || position == OverlayLabelPosition.BestMove || position == OverlayLabelPosition.Circle)
            {
                position = OverlayLabelPosition.TopCenter;
            }
            double angle = 0;
            if (position == OverlayLabelPosition.TopCenter)
            {
                rect.left = cx - rect.width / 2;
                // The label sits just above the outer half of the stroke. With cx 200, cy 150,
                // radius 100, stroke 2 and a 40x10 label, left is 180 and top is 39, so the bottom
                // edge lands at 49.
                rect.top = cy - radius - rect.height - strokeWidth / 2;
            }

            else {
                if (position == OverlayLabelPosition.BottomCenter)
                {
                    rect.left = cx - rect.width / 2;
                    // BottomCenter hangs the label inside the circle, one full stroke width below
                    // its top point.
                    rect.top = cy - radius + strokeWidth;
                }

                else {
                    if (position == OverlayLabelPosition.TopLeft)
                    {
                        // The rectangle is turned 270 degrees about its centre, so its visual
                        // width becomes its height. The centre lands at cx - radius - stroke/2 -
                        // height/2, which puts the turned label just outside the left stroke.
                        rect.left = cx - radius - strokeWidth / 2 - rect.width + (rect.width - rect.height) / 2;

                        rect.top = cy - rect.height / 2;
                        angle = Math.PI * 270 / 180;
                    }

                    else {
                        if (position == OverlayLabelPosition.BottomLeft)
                        {
                            // The turned label's centre lands at cx - radius + stroke + height/2,
                            // which is inside the circle next to the left edge.
                            rect.left = cx - radius + strokeWidth - (rect.width - rect.height) / 2;
                            rect.top = cy - rect.height / 2;
                            angle = Math.PI * 270 / 180;
                        }

                        else {
                            if (position == OverlayLabelPosition.TopRight)
                            {
                                // Turned 90 degrees, the label's centre lands at cx + radius +
                                // stroke/2 + height/2, just outside the right stroke.
                                rect.left = cx + radius + strokeWidth / 2 - (rect.width - rect.height) / 2;
                                rect.top = cy - rect.height / 2;
                                angle = Math.PI / 2;
                            }

                            else {
                                if (position == OverlayLabelPosition.BottomRight)
                                {
                                    // The centre lands at cx + radius - stroke - height/2, which
                                    // is inside the circle next to the right edge.
                                    rect.left = cx + radius - rect.width - strokeWidth + (rect.width - rect.height) / 2;
                                    rect.top = cy - rect.height / 2;
                                    angle = Math.PI / 2;
                                }
                            }
                        }
                    }
                }
            }

            // The text centre and angle are set before _layout, which receives the final
            // rectangle. Any position not handled above leaves the rectangle at the origin with
            // angle 0.
            labelView._setTextLocation(rect.center);
            labelView._setTextAngle(angle);
            labelView._layout(render, rect, context);
        }
    }
}
