/*
 * Draws one border side as a dotted line with round dash caps. It uses the same width, color and
 * inward half-width placement as the dashed drawer, through the inherited actions table.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;

namespace GrapeCity.QuaveRen.Rendering.RenderingTree.Components.FormattedText.Layout
{
    internal class DrawDottedBorder : DrawDashedBorder
    {
        public override void DrawBorder(BoxInfo boxInfo, PointF start, PointF end, IDrawingCanvas canvas, BoxSide boxSide)
        {
            var width = boxInfo.BorderWidths[(int)boxSide];
            var color = boxInfo.BorderColors[(int)boxSide];
            using (var pen = canvas.CreatePen(color))
            {
                pen.DashStyle = PenStyleEx.Dot;
                pen.DashCap = DashCap.Round;
                pen.Width = width;

                var t = actions[boxSide](start, end, width);
                canvas.DrawLine(pen, t.Item1, t.Item2);
            }
        }
    }
}
