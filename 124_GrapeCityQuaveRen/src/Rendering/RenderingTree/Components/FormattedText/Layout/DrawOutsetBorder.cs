/*
 * Draws an outset border side as one quadrilateral from the inherited solid geometry, with the
 * inset shading reversed: left and top in the side colour, right and bottom darkened. If the side
 * colours differ, the side is drawn gray before darkening.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;
using GrapeCity.QuaveRen.FormattedText.Layout.Utils;

namespace GrapeCity.QuaveRen.Rendering.RenderingTree.Components.FormattedText.Layout
{
    internal class DrawOutsetBorder : DrawSolidBorder, IDrawingBorder
    {
        public override void DrawBorder(BoxInfo boxInfo, PointF start, PointF end, IDrawingCanvas canvas, BoxSide boxSide)
        {
            var lineWidth = boxInfo.BorderWidths[(int)boxSide];
            var sideColor = boxInfo.BorderColors[(int)boxSide];
            var commonColor = System.Array.TrueForAll(boxInfo.BorderColors, x => x.Equals(sideColor));
            sideColor = commonColor ? sideColor : System.Drawing.Color.Gray;
            var darkerColor = DrawingHelper.DarkenColor(0.45, sideColor);

            var location = actions[boxSide](boxInfo, start, end, lineWidth);

            // Only this shade choice differs from DrawInsetBorder.
            using (var brush = canvas.CreateSolidBrush((boxSide == BoxSide.Left || boxSide == BoxSide.Top) ? sideColor : darkerColor))
            {
                canvas.FillPolygon(brush, location);
            }
        }
    }
}
