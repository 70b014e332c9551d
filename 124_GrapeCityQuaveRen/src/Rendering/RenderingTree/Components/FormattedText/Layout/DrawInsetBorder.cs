/*
 * Draws an inset border side as one solid quadrilateral using the solid-border geometry. Left and
 * top are filled in a darker shade and right and bottom in the side colour, and gray is used when
 * the four colours differ.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;
using GrapeCity.QuaveRen.FormattedText.Layout.Utils;

namespace GrapeCity.QuaveRen.Rendering.RenderingTree.Components.FormattedText.Layout
{
    internal class DrawInsetBorder : DrawSolidBorder
    {
        public override void DrawBorder(BoxInfo boxInfo, PointF start, PointF end, IDrawingCanvas canvas, BoxSide boxSide)
        {
            var lineWidth = boxInfo.BorderWidths[(int)boxSide];
            var sideColor = boxInfo.BorderColors[(int)boxSide];
            var commonColor = System.Array.TrueForAll(boxInfo.BorderColors, x => x.Equals(sideColor));
            sideColor = commonColor ? sideColor : System.Drawing.Color.Gray;

            var darkerColor = DrawingHelper.DarkenColor(0.45, sideColor);

            // Here actions is the single-polygon table inherited from DrawSolidBorder.
            var location = actions[boxSide](boxInfo, start, end, lineWidth);

            using (var brush = canvas.CreateSolidBrush((boxSide == BoxSide.Left || boxSide == BoxSide.Top) ? darkerColor : sideColor))
            {
                canvas.FillPolygon(brush, location);
            }
        }
    }
}
