/*
 * Paints a line annotation in three layers. A horizontal line runs across the full width at the
 * top, middle or bottom, using the annotation's dash style and arrow caps. The text follows in a
 * box TextWidth wide, placed according to the format's horizontal alignment. Last, the base Paint
 * draws the border. Line thickness is worked out with the inherited Scale field, which holds
 * AnnotationDefaults.bcam and bcan. An empty LineColor skips only the line; text and border are
 * still drawn.
 */
using GrapeCity.QuaveRen.Document.Section.Annotations;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using static GrapeCity.QuaveRen.Document.Section.Annotations.AnnotationLine;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Annotations
{
    internal sealed class LineAnnotationRenderer : AnnotationRendererBase<AnnotationLine>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LineAnnotationRenderer"/> class.
        /// </summary>
        /// <param name="annotation">The line annotation that must be rendered.</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="annotation"/> is <c>null</c>.</exception>
        public LineAnnotationRenderer(AnnotationLine annotation)
            : base(annotation)
        {
        }

        /// <summary>
        /// Draws the annotation on GDI surface.
        /// </summary>
        /// <param name="g">The graphics.</param>
        /// <param name="pt">The location of annotation group.</param>
        /// <param name="isAnnotationGroup">if set to <c>true</c> [is annotation group].</param>
        public override void Paint(Graphics g, PointF pt, bool isAnnotationGroup, bool printing)
        {
            Color color = Annotation.LineColor;
            if (color != Color.Empty)
            {
                // The stroke width is LineWidth divided by Scale.Y, capped at the annotation's
                // height so the stroke cannot be thicker than the annotation.
                float lineW = Math.Min(Annotation.LineWidth / Scale.Y, Annotation.Height);
                float lineY = 0;

                // For Top and Bottom the center is moved by half a stroke so the stroke's edge
                // lies on the annotation's edge; a LineLocation not listed leaves lineY at 0.
                switch (Annotation.LineLocation)
                {
                    case LinePlacement.Top:
                        lineY = pt.Y + Annotation.Y + lineW / 2;
                        break;
                    case LinePlacement.Middle:
                        lineY = pt.Y + Annotation.Y + Annotation.Height / 2;
                        break;
                    case LinePlacement.Bottom:
                        lineY = pt.Y + Annotation.Y + Annotation.Height - lineW / 2;
                        break;
                }

                // The width is scaled by Scale.Y, converted by ToDeviceHeight and divided back, so
                // a group gets lineW*100 and a page gets lineW*DpiY.
                using (var penLine = new Pen(color, UnitConverter.ToDeviceHeight(g, lineW * Scale.Y, isAnnotationGroup) / Scale.Y))
                {
                    // No DashPattern is set on this pen, so a Custom style is drawn as Solid.
                    penLine.DashStyle = Annotation.DashStyle == DashStyle.Custom ? DashStyle.Solid : Annotation.DashStyle;
                    penLine.DashCap = Annotation.DashCap;

                    // Both caps share the same width, height and fill setting; ShowArrowCaps picks
                    // which ends get one, and any other value leaves the line without caps.
                    var leftArrow = new AdjustableArrowCap(Annotation.ArrowCapWidth, Annotation.ArrowCapHeight, Annotation.FillArrowCaps);
                    var rightArrow = new AdjustableArrowCap(Annotation.ArrowCapWidth, Annotation.ArrowCapHeight, Annotation.FillArrowCaps);
                    switch (Annotation.ShowArrowCaps)
                    {
                        case ShowArrowCap.LeftRight:
                            penLine.CustomEndCap = leftArrow;
                            penLine.CustomStartCap = rightArrow;
                            break;
                        case ShowArrowCap.LeftOnly:
                            penLine.CustomStartCap = rightArrow;
                            break;
                        case ShowArrowCap.RightOnly:
                            penLine.CustomEndCap = leftArrow;
                            break;
                    }

                    // The line runs from the left edge to the right edge, and both points are
                    // converted with the same scaling as the text boxes.
                    g.DrawLine(
                        penLine,
                        UnitConverter.ToDevicePoint(g, new PointF(pt.X + Annotation.X, lineY), isAnnotationGroup),
                        UnitConverter.ToDevicePoint(g, new PointF(pt.X + Annotation.X + Annotation.Width, lineY), isAnnotationGroup));
                }
            }

            // The text is drawn after the line, so it overlaps the stroke.
            using (Brush b = new SolidBrush(Annotation.TextColor))
            {
                switch (Annotation.Format.Alignment)
                {
                    // Near puts a TextWidth-wide box at the left edge, spanning the full height.
                    case StringAlignment.Near:
                        RectangleF rect = RectangleF.FromLTRB(pt.X + Annotation.X, pt.Y + Annotation.Y, pt.X + Annotation.X + Annotation.TextWidth, pt.Y + Annotation.Y + Annotation.Height);
                        g.DrawString(
                            Annotation.Text,
                            Annotation.Font,
                            b,
                            UnitConverter.ToScaledRect(g, rect, isAnnotationGroup),
                            Annotation.Format);
                        break;
                    case StringAlignment.Center:
                        // The offset centers the text box, e.g. Width 4 and TextWidth 2 give
                        // center 1, so the box spans 1 to 3 from the left edge.
                        float center = Annotation.Width / 2 - Annotation.TextWidth / 2;
                        rect = RectangleF.FromLTRB(pt.X + Annotation.X + center, pt.Y + Annotation.Y, pt.X + Annotation.X + center + Annotation.TextWidth, pt.Y + Annotation.Y + Annotation.Height);
                        g.DrawString(
                            Annotation.Text,
                            Annotation.Font,
                            b,
                            UnitConverter.ToScaledRect(g, rect, isAnnotationGroup),
                            Annotation.Format);
                        break;
                    // Far ends the text box at the right edge.
                    case StringAlignment.Far:
                        rect = RectangleF.FromLTRB(pt.X + Annotation.X + (Annotation.Width - Annotation.TextWidth), pt.Y + Annotation.Y, pt.X + Annotation.X + Annotation.Width, pt.Y + Annotation.Y + Annotation.Height);
                        g.DrawString(
                            Annotation.Text,
                            Annotation.Font,
                            b,
                            UnitConverter.ToScaledRect(g, rect, isAnnotationGroup),
                            Annotation.Format);
                        break;
                }
            }

            // The base draws Annotation.Border through BorderRenderer, on top of the line and the
            // text.
            base.Paint(g, pt, isAnnotationGroup, printing);
        }
    }
}
