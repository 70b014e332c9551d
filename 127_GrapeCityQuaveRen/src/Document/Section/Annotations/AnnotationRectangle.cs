/*
 * Draws a rectangle annotation. When a fill color is set, it fills the annotation's bounds,
 * shifted by the given location and converted from inches to device units, and then runs the base
 * annotation rendering, so anything the base draws lands over the fill.
 */
using System.ComponentModel;
using System.Drawing;
using GrapeCity.QuaveRen.Core.Document.Support;
using GrapeCity.QuaveRen.Document.Internal;
using Gdi = GrapeCity.QuaveRen.Document.Section.Annotations.Utilities;

namespace GrapeCity.QuaveRen.Document.Section.Annotations
{
    /// <summary>
    /// Represents a rectangle styled annotation.
    /// </summary>
    [ToolboxItem(false)]
    [ToolboxBitmap(typeof(Resources), "Resources.AnnotationRectangle.bmp")]
    [LocalizedDescription("Desc_AnnotationRectangle")]
    public sealed class AnnotationRectangle : Annotation
    {
        /// <summary>
        /// Initializes a new instance of the QuaveRen.Section.Annotations.AnnotationRectangle class.
        /// </summary>
        public AnnotationRectangle()
            : base(new BorderRectangle())
        {
        }

        internal override void Render(Graphics graphics, PointF location, bool printing, bool evaluation)
        {
            Color color = this.Color;
            // Color.Empty means no fill, so this step is skipped and only the base rendering runs.
            if (color != Color.Empty)
            {
                using (Brush brush = new SolidBrush(color))
                {
                    RectangleF bounds = this.Bounds;
                    // The offset is applied before conversion, so location must be in inches like
                    // the bounds.
                    bounds.Offset(location);
                    bounds = Gdi.InchesToDevice(graphics, bounds, printing);
                    // Rounds to whole device units, so an X of 10.4 becomes 10.
                    graphics.FillRectangle(brush, Rectangle.Round(bounds));
                }
            }
            base.Render(graphics, location, printing, evaluation);
        }
    }
}
