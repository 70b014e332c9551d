/*
 * Paints dimension helpers around a control inside a section: its width and height with serifed
 * callouts, and its distances to the section's left, right, top and bottom edges, each with a
 * label in inches or centimetres. The flags passed to the constructor choose which helpers appear.
 * The caller must set the view rectangles, which give drawing positions, and the measured
 * rectangles, which give the printed values, before painting. PaintImpl draws the horizontal
 * labels first, then switches the string format to vertical text for the rest. UpdateScreenArea
 * invalidates wide bands that cover every helper the flags enable.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.ArDesigner.DecorationLayer
{
    internal sealed class ControlLocationGlyph : DecorationItem
    {
        /// <summary>
        /// Each bit of this flag set enables one helper in both PaintImpl and UpdateScreenArea.
        /// </summary>
        private readonly LocationHelperType _dim;

        private const int LabelSideGap = 2;
        private const int CalloutGap = 5; // gap between selected control and lower callouts
        private const int CalloutSerif = 4; // serif length
        /// <summary>
        /// Each callout tick is 5 + 3*4 = 17 long, so ticks end 22 past the control edge, and the
        /// dimension line sits 4 short of their ends.
        /// </summary>
        private const int CalloutLen = CalloutGap + 3*CalloutSerif;

        public ControlLocationGlyph(LocationHelperType dim)
        {
            _dim = dim;
            // This is the default label size; PaintImpl divides it by the view scale so the text
            // keeps the same screen size.
            FontSize = 8f;
        }

        internal LocationHelperType DimensionType
        {
            get { return _dim; }
        }

        /// <summary>
        /// These are the control and section bounds in drawing coordinates; every line and label is
        /// positioned from them.
        /// </summary>
        public Rectangle CtlViewRect { get; set; }
        public Rectangle SectionViewRect { get; set; }

        /// <summary>
        /// These are the control and section bounds in the units that GetUnits labels; they supply
        /// only the printed numbers.
        /// </summary>
        public RectangleF CtlRect { get; set; }
        public RectangleF SectionRect { get; set; }

        public float FontSize { get; set; }

        /// <summary>
        /// This is the background the helpers sit on. An empty colour keeps the default helper
        /// colour, and a colour too close to it switches the helpers to red (see
        /// Defaults.GetContrastColor).
        /// </summary>
        public Color BackColor { get; set; }

        public override void PaintImpl(Graphics graphics)
        {
            var ctlRc = CtlViewRect;
            /* apply scaling factor to all pen sizes, sizes and font sizes */
            float scaleSp = graphics.Transform.Elements[0];
            // Elements[0] is the horizontal scale of the transform. Dividing the pen width and
            // font size by it keeps a 1-pixel line and the label size constant on screen; for
            // example, at scale 2 the pen is 0.5 world units wide.
            using (SolidBrush labelBrush = new SolidBrush(Defaults.GetDimensionHelperColor(BackColor)))
            using (Pen pen = new Pen(Defaults.GetDimensionHelperColor(BackColor), 1 / scaleSp))
            using (Font font = new Font(FontFamily.GenericSansSerif, FontSize / scaleSp))
            using (var sf = (StringFormat) StringFormat.GenericTypographic.Clone())
            {
                // Labels are centred both ways inside the layout rectangles that the helpers
                // compute.
                sf.Alignment = sf.LineAlignment = StringAlignment.Center;

                Action<PointF, PointF> line = (p1, p2) => graphics.DrawLine(pen, p1, p2);

                if ((_dim & LocationHelperType.Width) != 0)
                {
                    var text = GetUnits(CtlRect.Width);
                    // The size is the measured text plus 4 of padding. The width helper is drawn
                    // only when this label fits strictly inside the control's width; otherwise it
                    // is skipped entirely.
                    var size = graphics.MeasureString(text, font) + new SizeF(4, 4);
                    if (size.Width < ctlRc.Width)
                    {
                        // These are two vertical ticks below the left and right edges, running
                        // from Bottom+5 to Bottom+22.
                        new[] {ctlRc.Left, ctlRc.Right}
                            .ForEach(x => graphics.DrawLine(pen, x, ctlRc.Bottom + CalloutGap, x, ctlRc.Bottom + CalloutGap + CalloutLen));
                        // The dimension line runs at Bottom+18, one serif length above the tick
                        // ends, so the ticks cross it.
                        var top = ctlRc.Bottom + CalloutGap + CalloutLen - CalloutSerif;
                        DrawHLineLabeled(new PointF(ctlRc.X, top), ctlRc.Width, size, (p1, p2) => graphics.DrawLine(pen, p1, p2),
                                         labelRect => graphics.DrawString(text, font, labelBrush, labelRect, sf));
                    }
                }

                if ((_dim & LocationHelperType.Left) != 0)
                {
                    var text = GetUnits(CtlRect.Left);
                    var size = graphics.MeasureString(text, font).ToSize() + new Size(4, 4);
                    // Preferred placement: if the label fits in the gap between the section's left
                    // edge and the control's left edge, it is centred on a line across that gap at
                    // the control's mid height.
                    if (size.Width < ctlRc.Left - SectionViewRect.Left)
                    {
                        DrawHLineLabeled(new PointF(SectionViewRect.Left, ctlRc.Top + ctlRc.Height / 2), ctlRc.Left - SectionViewRect.Left, size,
                                         line, labelRect => graphics.DrawString(text, font, labelBrush, labelRect, sf));
                    }
                    else if (size.Width <= ctlRc.Width && size.Height <= ctlRc.Height)
                    {
                        // When the gap is too narrow, the line is still drawn across it and the
                        // label moves inside the control against its left edge, provided it fits
                        // there; otherwise nothing is drawn.
                        var ypos = ctlRc.Top + ctlRc.Height / 2;
                        graphics.DrawLine(pen, SectionViewRect.Left, ypos, ctlRc.Left, ypos);
                        var layoutRect = new Rectangle(new Point(ctlRc.Left, ypos - size.Height / 2), size);
                        graphics.DrawString(text, font, labelBrush, layoutRect, sf);
                    }
                }

                // This is set only when the right-distance label sits outside the control, in the
                // area where the height callout would also go; the height helper is then skipped.
                var rightDrawn = false;
                if ((_dim & LocationHelperType.Right) != 0)
                {
                    // This is the distance from the control's right edge to the section's right
                    // edge, in label units.
                    var text = GetUnits(SectionRect.Right - CtlRect.Right);
                    var size = graphics.MeasureString(text, font).ToSize() + new Size(4, 4);
                    if (size.Width < SectionViewRect.Right - ctlRc.Right)
                    {
                        DrawHLineLabeled(new PointF(ctlRc.Right, ctlRc.Top + ctlRc.Height / 2), SectionViewRect.Right - ctlRc.Right, size,
                                         line, labelRect => graphics.DrawString(text, font, labelBrush, labelRect, sf));
                        rightDrawn = true;
                    }
                    else if (size.Width <= ctlRc.Width && size.Height <= ctlRc.Height)
                    {
                        var ypos = ctlRc.Top + ctlRc.Height / 2;
                        graphics.DrawLine(pen, ctlRc.Right, ypos, SectionViewRect.Right, ypos);
                        // The fallback label is placed inside the control, flush with its right
                        // edge.
                        var layoutRect = new Rectangle(new Point(ctlRc.Right - size.Width, ypos - size.Height / 2), size);
                        graphics.DrawString(text, font, labelBrush, layoutRect, sf);
                    }
                }

                // From here on, labels are drawn as vertical text. The measured sizes are still
                // horizontal, so the layout rectangles below swap width and height.
                sf.FormatFlags |= StringFormatFlags.DirectionVertical;

                // height & related
                if ((_dim & LocationHelperType.Height) != 0 && !rightDrawn)
                {
                    var text = GetUnits(CtlRect.Height);
                    var size = graphics.MeasureString(text, font) + new SizeF(4, 4);
                    // The measured text length (its width) must be shorter than the control's
                    // height for the vertical label to fit.
                    if (size.Width < ctlRc.Height)
                    {
                        // These are horizontal ticks to the right of the top and bottom edges; the
                        // vertical dimension line sits at Right+18.
                        new[] {ctlRc.Top, ctlRc.Bottom}
                            .ForEach(y => graphics.DrawLine(pen, ctlRc.Right + CalloutGap, y, ctlRc.Right + CalloutGap + CalloutLen, y));
                        DrawVLineLabeled(new PointF(ctlRc.Right + CalloutGap + CalloutLen - CalloutSerif, ctlRc.Top), ctlRc.Height, size,
                                         line, labelRect => graphics.DrawString(text, font, labelBrush, labelRect, sf));
                    }
                }

                // y related
                if ((_dim & LocationHelperType.Top) != 0)
                {
                    // This is the distance from the section's top to the control's top, drawn
                    // along a vertical line through the control's horizontal centre.
                    var text = GetUnits(CtlRect.Top - SectionRect.Top);
                    var size = graphics.MeasureString(text, font).ToSize() + new Size(4, 4);
                    var cx = ctlRc.Left + ctlRc.Width / 2;
                    if (size.Width < ctlRc.Top - SectionViewRect.Top)
                    {
                        DrawVLineLabeled(new PointF(cx, SectionViewRect.Top), ctlRc.Top - SectionViewRect.Top, size,
                                         line, labelRect => graphics.DrawString(text, font, labelBrush, labelRect, sf));
                    }
                    else
                    {
                        // The fallback requires the rotated label to fit inside the control; the
                        // label is then placed just below the control's top edge.
                        if (size.Width <= ctlRc.Height && size.Height <= ctlRc.Width)
                        {
                            graphics.DrawLine(pen, cx, SectionViewRect.Top, cx, ctlRc.Top);
                            var layoutRect = new RectangleF(cx - size.Height/2, ctlRc.Top, size.Height, size.Width);
                            graphics.DrawString(text, font, labelBrush, layoutRect, sf);
                        }
                    }
                }

                if ((_dim & LocationHelperType.Bottom) != 0)
                {
                    var text = GetUnits(SectionRect.Bottom - CtlRect.Bottom);
                    var size = graphics.MeasureString(text, font).ToSize() + new Size(4, 4);
                    var cx = ctlRc.Left + ctlRc.Width / 2;
                    if (size.Width < SectionViewRect.Bottom - ctlRc.Bottom)
                    {
                        DrawVLineLabeled(new PointF(cx, ctlRc.Bottom), SectionViewRect.Bottom - ctlRc.Bottom, size,
                                         line, labelRect => graphics.DrawString(text, font, labelBrush, labelRect, sf));
                    }
                    else
                    {
                        if (size.Width <= ctlRc.Height && size.Height <= ctlRc.Width)
                        {
                            graphics.DrawLine(pen, cx, ctlRc.Bottom, cx, SectionViewRect.Bottom);
                            // The fallback label ends at the control's bottom edge, inside the
                            // control.
                            var layoutRect = new RectangleF(cx - size.Height / 2, ctlRc.Bottom - size.Width, size.Height, size.Width);
                            graphics.DrawString(text, font, labelBrush, layoutRect, sf);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws a horizontal line from pt across the given width, leaving a gap of the label's
        /// width around the midpoint, where the label is centred. For example, with pt.X 10, width
        /// 100 and label width 30, the segments run 10–45 and 75–110 and the label is centred at x
        /// 60.
        /// </summary>
        private static void DrawHLineLabeled(PointF pt, float width, SizeF labelSize, Action<PointF, PointF> drawLine, Action<RectangleF> drawText)
        {
            var cx = pt.X + width / 2;
            drawLine(pt, new PointF(cx - labelSize.Width / 2, pt.Y));
            drawLine(new PointF(cx + labelSize.Width / 2, pt.Y), pt + new SizeF(width, 0));
            var labelRect = new RectangleF(new PointF(cx, pt.Y), labelSize);
            labelRect.Offset(-labelSize.Width / 2, -labelSize.Height / 2);
            drawText(labelRect);
        }

        /// <summary>
        /// This is the vertical counterpart. The gap is the label's measured width because the text
        /// is rotated, and the label rectangle is built around the midpoint with width and height
        /// swapped.
        /// </summary>
        private static void DrawVLineLabeled(PointF pt, float height, SizeF labelSize, Action<PointF, PointF> drawLine, Action<RectangleF> drawText)
        {
            var cy = pt.Y + height / 2;
            var cx = pt.X;
            drawLine(pt, new PointF(cx, cy - labelSize.Width/2));
            drawLine(new PointF(cx, cy + labelSize.Width / 2), new PointF(cx, pt.Y + height));
            var labelRect = new RectangleF(cx, cy, labelSize.Height, labelSize.Width);
            labelRect.Offset(-labelSize.Height / 2, -labelSize.Width / 2);
            drawText(labelRect);
        }

        /// <summary>
        /// Formats a length with two decimals and the unit from resources. The length is treated as
        /// inches and multiplied by 2.54 when design units are metric; for example, 1.5 becomes
        /// "3.81" with the centimetre unit.
        /// </summary>
        private static string GetUnits(float length)
        {
            var units = CommonResources.UnitIn;

            if (DataDynamics.Globalization.Globals.DesignUnits == MeasurementUnits.Metric)
            {
                // For cm conversion
                length *= 2.54f;
                units = CommonResources.UnitCm;
            }

            return String.Format("{0:0.00} {1}", length, units);
        }

        /// <summary>
        /// Invalidates one band per helper group rather than exact shapes, and each band is then
        /// grown by CalloutGap plus half the font size. With FontSize 8, every band grows by 9 on
        /// each side.
        /// </summary>
        public override void UpdateScreenArea(IInvalidAreaContainer path)
        {
            var textExtent = (int)Math.Ceiling(FontSize);
            var rects = new List<Rectangle>(4); // bounding rectangles

            var xx = CtlViewRect.Left + CtlViewRect.Width / 2;
            var yy = CtlViewRect.Top + CtlViewRect.Height / 2;

            if ((_dim & LocationHelperType.Width) != 0)
            {
                rects.Add(Rectangle.FromLTRB(CtlViewRect.Left, CtlViewRect.Bottom,
                                             CtlViewRect.Right, CtlViewRect.Bottom + CalloutGap + CalloutLen));
            }

            if ((_dim & LocationHelperType.Height) != 0)
            {
                rects.Add(Rectangle.FromLTRB(CtlViewRect.Right, CtlViewRect.Top,
                                             CtlViewRect.Right + CalloutGap + CalloutLen, CtlViewRect.Bottom));
            }

            // The top and bottom helpers share one vertical strip 34 wide, centred on the control
            // and spanning the whole section height.
            if ((_dim & LocationHelperType.Top) != 0 || (_dim & LocationHelperType.Bottom) != 0)
            {
                rects.Add(Rectangle.FromLTRB(xx - CalloutLen, SectionViewRect.Top, xx + CalloutLen, SectionViewRect.Bottom));
            }

            // The left and right helpers share one horizontal strip 34 tall, centred on the
            // control and spanning the section width.
            if ((_dim & LocationHelperType.Right) != 0 || (_dim & LocationHelperType.Left) != 0)
            {
                rects.Add(Rectangle.FromLTRB(SectionViewRect.Left, yy - CalloutLen, SectionViewRect.Right, yy + CalloutLen));
            }

            rects.ForEach(rect =>
            {
                // rect is a copy of the list element because Rectangle is a struct, so Inflate
                // changes only what is sent to the container.
                rect.Inflate(CalloutGap + textExtent / 2, CalloutGap + textExtent / 2);
                path.AddRectangle(rect);
            });
        }
    }
}
