using GrapeCity.QuaveRen.Document.Section.Annotations;
using System.Drawing;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Annotations
{
    /// <summary>
    /// Provides basic implementation of the <see cref="AnnotationRectangle"/> drawing on GDI surface.
    /// </summary>
    internal sealed class RectangleAnnotationRenderer : AnnotationRendererBase<AnnotationRectangle>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RectangleAnnotationRenderer"/> class.
        /// </summary>
        /// <param name="annotation">The annotation rectangle.</param>
        public RectangleAnnotationRenderer(AnnotationRectangle annotation)
            : base(annotation)
        {
        }

        /// <summary>
        /// Draws the annotation on GDI surface.
        /// </summary>
        /// <param name="g">The graphics.</param>
        /// <param name="pt">The location of annotation group.</param>
        /// <param name="isAnnotationGroup">if set to <c>true</c> the annotation is part of the annotation group.</param>
        public override void Paint(Graphics g, PointF pt, bool isAnnotationGroup, bool printing)
        {
            var color = Annotation.Color;
            // An empty fill colour skips only the fill; the border is still drawn through the base
            // call.
            if (color != Color.Empty)
            {
                using (var brush = new SolidBrush(color))
                {
                    RectangleF nodeBounds = Annotation.Bounds;
                    RectangleF bounds = nodeBounds;
                    bounds.Offset(pt);
                    bounds = UnitConverter.ToScaledRect(g, bounds, isAnnotationGroup);

                    // The fill is rounded to whole pixels so its edges line up with the
                    // pixel-aligned border.
                    g.FillRectangle(brush, System.Drawing.Rectangle.Round(bounds));
                }
            }

            // The border is drawn last, over the fill.
            base.Paint(g, pt, isAnnotationGroup, printing);
        }
    }
}
