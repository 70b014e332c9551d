using GrapeCity.QuaveRen.Document.Section.Annotations;
using System.Drawing;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Annotations
{
    /// <summary>
    /// These extension methods draw annotation borders. Border bounds are in inches and are offset
    /// by the group location like the annotation itself.
    /// </summary>
    internal static class BorderRenderer
    {
        /// <summary>
        /// Draws the border of an annotation.
        /// </summary>
        /// <param name="brd">The border to be drawn.</param>
        /// <param name="g">The Graphics object to draw the border with.</param>
        /// <param name="pt">The border point.</param>
        /// <param name="isAnnotationGroup">if set to <c>true</c> the annotation is part of the annotation group.</param>
        public static void DrawBorder(this GrapeCity.QuaveRen.Document.Section.Annotations.Border brd, Graphics g, PointF pt, bool isAnnotationGroup)
        {
            // Only circle and rectangle borders draw; any other border type does nothing.
            switch (brd)
            {
                case BorderCircle circle:
                    DrawCircleBorder(circle, g, pt, isAnnotationGroup);
                    break;
                case BorderRectangle rect:
                    DrawRectangleBorder(rect, g, pt, isAnnotationGroup);
                    break;
            }
        }

        /// <summary>
        /// Draws the circle border.
        /// </summary>
        /// <param name="brd">The border to be drawn.</param>
        /// <param name="g">The Graphics object to draw the border with.</param>
        /// <param name="pt">The border point.</param>
        /// <param name="isAnnotationGroup">if set to <c>true</c> the annotation is part of the annotation group.</param>
        public static void DrawCircleBorder(this BorderCircle brd, Graphics g, PointF pt, bool isAnnotationGroup)
        {
            // An empty border colour means no border is drawn.
            if (brd.Color == Color.Empty)
            {
                return;
            }

            // The border is 1/144 inch thick. At 96 DPI this is about 0.67 px; in a group at the
            // fixed scale of 100 it is about 0.69.
            var borderThickness = UnitConverter.ToDeviceWidth(g, 1f / 144f, isAnnotationGroup);
            using (var borderPen = new Pen(brd.Color, borderThickness))
            {
                RectangleF bounds = brd.Bounds;
                bounds.Offset(pt);
                bounds = UnitConverter.ToScaledRect(g, bounds, isAnnotationGroup);

                // The location is rounded up and the size truncated, so the shape stays inside the
                // fractional bounds.
                Rectangle rec = new Rectangle(Point.Ceiling(bounds.Location), Size.Truncate(bounds.Size));
                g.DrawEllipse(borderPen, rec);
            }
        }

        /// <summary>
        /// Draws the rectangle border.
        /// </summary>
        /// <param name="brd">The border to be drawn.</param>
        /// <param name="g">The Graphics object to draw the border with.</param>
        /// <param name="pt">The border point.</param>
        /// <param name="isAnnotationGroup">if set to <c>true</c> the annotation is part of the annotation group.</param>
        public static void DrawRectangleBorder(this BorderRectangle brd, Graphics g, PointF pt, bool isAnnotationGroup)
        {
            if (brd.Color == Color.Empty)
            {
                return;
            }

            var borderThickness = UnitConverter.ToDeviceWidth(g, 1f / 144f, isAnnotationGroup);
            using (var borderPen = new Pen(brd.Color, borderThickness))
            {
                // Inset alignment keeps the stroke inside the rectangle, so the border does not
                // spill outside the bounds.
                borderPen.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;

                RectangleF bounds = brd.Bounds;
                bounds.Offset(pt);
                bounds = UnitConverter.ToScaledRect(g, bounds, isAnnotationGroup);

                Rectangle rec = new Rectangle(Point.Ceiling(bounds.Location), Size.Truncate(bounds.Size));
                g.DrawRectangle(borderPen, rec);
            }
        }
    }
}
