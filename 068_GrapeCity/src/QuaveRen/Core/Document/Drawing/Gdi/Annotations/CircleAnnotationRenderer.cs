/*
 * Fills an ellipse inscribed in the annotation's bounds, moved by offset, converted to the device
 * scale and rounded to whole pixels, but only when Color is not Empty; base.Paint runs in every
 * case, so what it draws lands over the fill.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

using GrapeCity.QuaveRen.Document.Section.Annotations;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Annotations
{
    internal sealed class CircleAnnotationRenderer : AnnotationRendererBase<AnnotationCircle> 
    {
        public CircleAnnotationRenderer(AnnotationCircle annotation) : base(annotation)
        {
        }

        public override void Paint(Graphics graphics, PointF offset, bool scaled, bool selected)
        {
            Color color;

            color = Annotation.Color;
            {
                if (color != Color.Empty)
                {
                    RectangleF bounds = Annotation.Bounds;
                    {
                        // The offset is added before scaling, so it is in the same units as
                        // Bounds.
                        bounds.Offset(offset);
                        bounds = UnitConverter.ToScaledRect(graphics, bounds, scaled);
                        using (Brush brush = new SolidBrush(color))
                        {
                            graphics.FillEllipse(brush, Rectangle.Round(bounds));
                        }
                    }
                }
            }

            base.Paint(graphics, offset, scaled, selected);
        }
    }
}
