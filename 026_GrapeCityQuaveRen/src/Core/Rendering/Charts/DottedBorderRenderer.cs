/*
 * Draws one side of a box as a dotted line. It uses the same pen width, color and inherited
 * LineAdjusters inward shift as the dashed renderer, but with the Dot dash style and round dash
 * caps.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal class DottedBorderRenderer : DashedBorderRenderer
    {
        public override void DrawBorder(BoxDecoration boxInfo, PointF start, PointF end, IDrawingCanvas canvas, BoxSide boxSide)
        {
            float w = boxInfo.BorderWidths[(int)boxSide];

            var marg = boxInfo.BorderColors[(int)boxSide];

            PenEx pen = canvas.CreatePen(marg);
            using (pen)
            {
                pen.DashStyle = PenStyleEx.Dot;
                pen.DashCap = DashCap.Round;
                pen.Width = w;

                var coordinates = LineAdjusters[boxSide](start, end, w);

                canvas.DrawLine(pen, coordinates.Item1, coordinates.Item2);
            }
        }
    }
}
