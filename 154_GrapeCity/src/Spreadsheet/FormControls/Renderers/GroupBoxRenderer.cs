/*
 * Paints a group box frame from pixel-aligned 1-wide lines. The left, bottom and right edges are
 * always drawn; the top edge is drawn whole, or split to leave a gap for the caption.
 */
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using System;

namespace GrapeCity.Spreadsheet.FormControls.Renderers
{
    internal class GroupBoxRenderer
    {
        internal static readonly GroupBoxRenderer Default = new GroupBoxRenderer();

        private protected GroupBoxRenderer() { }

        /// <summary>
        /// Anti-aliasing is turned off, and the half-pixel offsets centre each line on one pixel
        /// row or column. The previous setting is restored at the end.
        /// </summary>
        internal virtual void PaintGroupBox(Workbook workbook, IDrawingContext context, GroupBox groupBox, Rectangle r)
        {
            r.Round();
            var pen = new Pen(groupBox.Display3DShading ? Spreadsheet.Drawing.Brushes.ControlBorderLight : Spreadsheet.Drawing.Brushes.WindowText, 1);

            double left = r.X;
            double top = r.Y;
            double right = r.Right - 1;
            double bottom = r.Bottom - 1;

            var aa = context.AntiAlias;
            context.AntiAlias = false;

            context.DrawLine(pen, new Point(left + .5, top), new Point(left + .5, bottom));
            context.DrawLine(pen, new Point(left, bottom + .5), new Point(right + 1, bottom + .5));
            context.DrawLine(pen, new Point(right + .5, bottom), new Point(right + .5, top));

            var text = groupBox.Text;
            if (text != null && !string.IsNullOrEmpty(text.Text))
            {
                double zoomScale = context.ZoomScaleIncludeDpi();

                var textRect = groupBox.GetTextRectangle(context, r, zoomScale);
                // With a caption, the top line runs 15 zoomed units from the left. It resumes 5
                // zoomed units past the text, clamped between left and right minus 15. At zoom 1,
                // with left 0, right 200 and text ending at 80, it resumes at 85.
                double taskPaneMargin = System.Math.Round((zoomScale * 15), MidpointRounding.AwayFromZero);
                context.DrawLine(pen, new Point(left, top + .5), new Point(left + taskPaneMargin, top + .5));
                left = System.Math.Max(left, System.Math.Min(right - taskPaneMargin, textRect.Right + System.Math.Round(zoomScale * 5, MidpointRounding.AwayFromZero)));
                context.DrawLine(pen, new Point(left, top + .5), new Point(right, top + .5));
            }
            else
            {
                context.DrawLine(pen, new Point(left, top + .5), new Point(right, top + .5));
            }

            context.AntiAlias = aa;
        }
    }
}
