/*
 * Draws a form-control check box. The box rectangle is computed from the control bounds at the
 * current zoom. It is then either handed to the drawing context as a 3D-shaded check box, or drawn
 * flat here with a frame, a fill chosen by check state, and a check-mark path when checked.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using System;
using GC = GrapeCity.Spreadsheet;

namespace GrapeCity.Spreadsheet.FormControls.Renderers
{
    internal class CheckBoxRenderer
    {
        /// <summary>
        /// Shared instance; the constructor is private protected.
        /// </summary>
        internal static readonly CheckBoxRenderer Default = new CheckBoxRenderer();

        private protected CheckBoxRenderer() { }

        internal void DrawCheckbox(Workbook workbook, IDrawingContext context, CheckBox checkbox, Rectangle rect)
        {
            // Only the check rectangle is used; the second output is discarded.
            checkbox.CalculateRects(rect, context.ZoomScaleIncludeDpi(), out var checkRect, out _);

            if (checkbox.Display3DShading)
            {
                context.DrawCheckBox(checkRect, ControlState.Normal, ((ICheckBox)checkbox).CheckState);
                return;
            }

            DrawCheckboxInternal(workbook, context, checkbox, checkRect);
        }

        /// <summary>
        /// Pen width scales with zoom. The indeterminate state fills with a pattern brush whose
        /// pattern changes once zoom exceeds 2. Other states fill with the window brush.
        /// </summary>
        private void DrawCheckboxInternal(Workbook workbook, IDrawingContext context, CheckBox checkbox, Rectangle rect)
        {
            double zoomScale = context.ZoomScaleIncludeDpi();
            var checkState = ((ICheckBox)checkbox).CheckState;

            rect.Round();

            Pen pen = new Pen(Drawing.Brushes.WindowText, zoomScale);
            pen.LineJoin = LineJoin.Miter;
            pen.MiterLimit = 83.989501953125;

            Brush brush = checkState == CheckState.Indeterminate ? new PatternBrush(
                zoomScale <= 2 ?
                GrapeCity.Drawing.PatternType.DarkVertical :
                GrapeCity.Drawing.PatternType.Percent5,
                SchemeColor.CreateSystemColor(26),
                SchemeColor.CreateSystemColor(24)
            ) : Drawing.Brushes.Window;

            context.DrawRectangle(brush, pen, rect);
            if (checkState == CheckState.Checked)
            {
                // The mark sits inside the box inset by 2 zoomed units per side. Vertices are x,y
                // pairs in that rectangle's local space, closed back to the start. At zoom 1 the
                // path starts at (0, 2) and dips to (2, 4.5).
                rect.Inflate(-2 * zoomScale, -2 * zoomScale);

                var factory = workbook._workbookSet._factory;

                double width = rect.Width - 1;
                double height = rect.Height - 1;

                double[] returnVertices = new double[]
                {
                    0, (2 * zoomScale), (2 * zoomScale), (4.5 * zoomScale),
                    width, 0,
                    width, (3 * zoomScale),
                    (2 * zoomScale), height,
                    0, (5 * zoomScale),
                    0, (2 * zoomScale)
                };

                var visualShape = context.CreateVisualShape(null, rect.Size);
                visualShape.Bounds = rect;
                visualShape.AntiAlias = true;
                visualShape.Fill = GC.Drawing.Brushes.WindowText;
                Spreadsheet.Drawing.DrawingRenderer.DrawClosedPath(visualShape, returnVertices);

                // Anti-aliasing is forced on only for the mark and then restored. The shape is
                // disposed after drawing.
                bool aa = context.AntiAlias;
                context.AntiAlias = true;
                context.DrawVisualShape(visualShape, rect);
                context.AntiAlias = aa;

                visualShape.Dispose();
            }
        }
    }
}
