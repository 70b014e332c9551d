/*
 * Draws a text annotation as background fill, then text, then border. Each helper rebuilds the
 * device bounds from Annotation.Bounds shifted by pt. The helpers are protected so that derived
 * renderers can reorder the layers or put other content between them.
 */
using GrapeCity.QuaveRen.Document.Section.Annotations;
using System.Drawing;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Annotations
{
    internal class TextAnnotationRenderer<T0> : AnnotationRendererBase<T0> where T0 : AnnotationText
    {
        /// <summary>
        /// The argument is cast through object to T0, so an AnnotationText that is not a T0 throws
        /// InvalidCastException.
        /// </summary>
        public TextAnnotationRenderer(AnnotationText annotation)
            : base ((T0)(object)annotation)
        {
        }

        protected void FillBackground(System.Drawing.Graphics g, System.Drawing.PointF pt, bool isAnnotationGroup, bool printing)
        {
            var bgColor = Annotation.Color;
            // An empty Color means no background; the filled rectangle is rounded to whole pixels.
            if (bgColor != Color.Empty)
            {
                using (var bgBrush = new SolidBrush(bgColor))
                {
                    RectangleF nodeBounds = Annotation.Bounds;
                    RectangleF bounds = nodeBounds;
                    bounds.Offset(pt);

                    g.FillRectangle(bgBrush, System.Drawing.Rectangle.Round(UnitConverter.ToScaledRect(g, bounds, isAnnotationGroup)));
                }
            }
        }

        protected void DrawText(System.Drawing.Graphics g, System.Drawing.PointF pt, bool isAnnotationGroup, bool printing)
        {
            using (var fgBrush = new SolidBrush(Annotation.TextColor))
            {
                RectangleF nodeBounds = Annotation.Bounds;
                RectangleF bounds = nodeBounds;
                bounds.Offset(pt);
                bounds = UnitConverter.ToScaledRect(g, bounds, isAnnotationGroup);

                // The string wraps and aligns inside the scaled bounds according to Format.
                g.DrawString(
                    Annotation.Text,
                    Annotation.Font,
                    fgBrush,
                    bounds, Annotation.Format);
            }
        }

        protected void DrawBorder(System.Drawing.Graphics g, System.Drawing.PointF pt, bool isAnnotationGroup, bool printing)
        {
            BorderRenderer.DrawBorder(Annotation.Border, g, pt, isAnnotationGroup);
        }

        public override void Paint(System.Drawing.Graphics g, System.Drawing.PointF pt, bool isAnnotationGroup, bool printing)
        {
            // The order puts the text above the fill and the border above both.
            FillBackground(g, pt, isAnnotationGroup, printing);
            DrawText(g, pt, isAnnotationGroup, printing);
            DrawBorder(g, pt, isAnnotationGroup, printing);
        }
    }
}
