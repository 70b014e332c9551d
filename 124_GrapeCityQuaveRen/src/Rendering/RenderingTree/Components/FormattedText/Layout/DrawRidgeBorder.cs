/*
 * Draws a ridge border side with the inherited two-band groove geometry and the shades swapped.
 * Left and top get a plain outer band and a darker inner band, while right and bottom get a darker
 * outer band and a plain inner band. As with the groove style, the side turns gray when the four
 * colours differ.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;
using GrapeCity.QuaveRen.FormattedText.Layout.Utils;

namespace GrapeCity.QuaveRen.Rendering.RenderingTree.Components.FormattedText.Layout
{
    internal class DrawRidgeBorder : DrawGrooveBorder
    {
        public override void DrawBorder(BoxInfo boxInfo, PointF start, PointF end, IDrawingCanvas canvas, BoxSide boxSide)
        {
            var lineWidth = boxInfo.BorderWidths[(int)boxSide];

            var sideColor = boxInfo.BorderColors[(int)boxSide];
            var commonColor = System.Array.TrueForAll(boxInfo.BorderColors, x => x.Equals(sideColor));
            sideColor = commonColor ? sideColor : System.Drawing.Color.Gray;
            // The pen only holds the current fill colour. Each band is filled with a brush made
            // from that colour, the outer polygon first and then the inner one.
            using (PenEx pen = canvas.CreatePen(sideColor))
            {
                var darkerColor = DrawingHelper.DarkenColor(0.45, sideColor);
                pen.Color = (boxSide == BoxSide.Left || boxSide == BoxSide.Top)
                    ? sideColor
                    : darkerColor;

                var location = actions[boxSide](boxInfo, start, end, lineWidth);

                using (var brush = canvas.CreateSolidBrush(pen.Color))
                {
                    canvas.FillPolygon(brush, location.Item1);
                }

                pen.Color = (boxSide == BoxSide.Left || boxSide == BoxSide.Top)
                   ? darkerColor
                   : sideColor;

                using (var brush = canvas.CreateSolidBrush(pen.Color))
                {
                    canvas.FillPolygon(brush, location.Item2);
                }
            }
        }
    }
}
