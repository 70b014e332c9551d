/*
 * Draws one side of a box border as two parallel bands, one light and one dark, for the groove
 * style. A static table maps each BoxSide to a geometry function that splits the side's width into
 * an outer and an inner quadrilateral. Their ends are pulled in by half or all of the neighbouring
 * sides' widths, so the corners meet. DrawBorder picks the colours and fills the outer polygon and
 * then the inner one. DrawRidgeBorder reuses the same table with the shades swapped.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;
using GrapeCity.QuaveRen.FormattedText.Layout.Utils;

namespace GrapeCity.QuaveRen.Rendering.RenderingTree.Components.FormattedText.Layout
{
    internal class DrawGrooveBorder : IDrawingBorder
    {
        /// <summary>
        /// Each function returns the outer-half polygon as Item1 and the inner-half polygon as
        /// Item2. Only the four sides added in the static constructor are keys, so any other
        /// BoxSide value makes the lookup throw KeyNotFoundException.
        /// </summary>
        protected static readonly Dictionary<BoxSide, Func<BoxInfo, PointF, PointF, float, Tuple<PointF[], PointF[]>>> actions;

        static DrawGrooveBorder()
        {
            actions = new Dictionary<BoxSide, Func<BoxInfo, PointF, PointF, float, Tuple<PointF[], PointF[]>>>();
            actions.Add(BoxSide.Left, CalculateLeftLineLocation);
            actions.Add(BoxSide.Right, CalculateRightLineLocation);
            actions.Add(BoxSide.Top, CalculateTopLineLocation);
            actions.Add(BoxSide.Bottom, CalculateBottomLineLocation);
        }

        public virtual void DrawBorder(BoxInfo boxInfo, PointF start, PointF end, IDrawingCanvas canvas, BoxSide boxSide)
        {
            // Widths and colours are indexed by the BoxSide value. The geometry functions treat
            // indices 0 and 2 as the widths meeting the start and end of a vertical side, and
            // indices 3 and 1 as the widths meeting the start and end of a horizontal side.
            float lineWidth = boxInfo.BorderWidths[(int) boxSide];

            var sideColor = boxInfo.BorderColors[(int) boxSide];
            // If the four sides do not all share this colour, the side falls back to gray, so a
            // mixed set of colours is drawn as gray shading.
            var commonColor = Array.TrueForAll(boxInfo.BorderColors, x => x.Equals(sideColor));
            sideColor = commonColor ? sideColor : System.Drawing.Color.Gray;
            using (PenEx pen = canvas.CreatePen(sideColor))
            {
                var darkerColor = DrawingHelper.DarkenColor(0.45, sideColor);
                // Left and top get the dark outer band and the plain inner band. Right and bottom
                // get the reverse, so the shading flips across the box.
                pen.Color = (boxSide == BoxSide.Left || boxSide == BoxSide.Top)
                    ? darkerColor
                    : sideColor;

                var location = actions[boxSide](boxInfo, start, end, lineWidth);

                using (var brush = canvas.CreateSolidBrush(pen.Color))
                {
                    canvas.FillPolygon(brush, location.Item1);
                }

                pen.Color = (boxSide == BoxSide.Left || boxSide == BoxSide.Top)
                   ? sideColor
                   : darkerColor;

                using (var brush = canvas.CreateSolidBrush(pen.Color))
                {
                    canvas.FillPolygon(brush, location.Item2);
                }
            }
        }

        /// <summary>
        /// Start and end are the outer endpoints of the left edge, top first, and the bands grow in
        /// +X. Example: start (0,0), end (0,100), width 4, top width 2 and bottom width 6 give an
        /// outer band of (0,0),(2,0),(2,97),(0,100) and an inner band of (2,1),(4,1),(4,94),(2,97).
        /// </summary>
        protected static Tuple<PointF[], PointF[]> CalculateLeftLineLocation(BoxInfo boxInfo, PointF start, PointF end, float width)
        {
            var location1 = new PointF[4];
            var location2 = new PointF[4];

            location1[0].X = start.X;
            location1[0].Y = start.Y;

            location1[1].X = start.X + width / 2;
            location1[1].Y = start.Y;

            location1[2].X = end.X + width / 2;
            location1[2].Y = end.Y - boxInfo.BorderWidths[2] / 2;

            location1[3].X = end.X;
            location1[3].Y = end.Y;

            location2[0].X = start.X + width / 2;
            location2[0].Y = start.Y + boxInfo.BorderWidths[0] / 2;

            location2[1].X = start.X + width;
            location2[1].Y = location2[0].Y;

            location2[2].X = end.X + width;
            location2[2].Y = end.Y - boxInfo.BorderWidths[2];

            location2[3].X = end.X + width / 2;
            location2[3].Y = end.Y - boxInfo.BorderWidths[2] / 2;

            return new Tuple<PointF[], PointF[]>(location1, location2);
        }

        /// <summary>
        /// The bands grow toward −X from the right edge, and the ends are offset by the top and
        /// bottom widths at indices 0 and 2.
        /// </summary>
        protected static Tuple<PointF[], PointF[]> CalculateRightLineLocation(BoxInfo boxInfo, PointF start, PointF end, float width)
        {
            var location1 = new PointF[4];
            var location2 = new PointF[4];

            location1[0].X = start.X;
            location1[0].Y = start.Y;

            location1[1].X = start.X - width / 2;
            location1[1].Y = start.Y + boxInfo.BorderWidths[0] / 2;

            location1[2].X = end.X - width / 2;
            location1[2].Y = end.Y;

            location1[3].X = end.X;
            location1[3].Y = end.Y;

            location2[0].X = start.X - width / 2;
            location2[0].Y = start.Y + boxInfo.BorderWidths[0] / 2;

            location2[1].X = start.X - width;
            location2[1].Y = start.Y + boxInfo.BorderWidths[0];

            location2[2].X = end.X - width;
            location2[2].Y = end.Y - boxInfo.BorderWidths[2] / 2;

            location2[3].X = end.X - width / 2;
            location2[3].Y = end.Y - boxInfo.BorderWidths[2] / 2;

            return new Tuple<PointF[], PointF[]>(location1, location2);
        }

        /// <summary>
        /// The top edge runs left to right, and the bands grow in +Y. The band boundary is pulled
        /// in by half of the left width (index 3) and half of the right width (index 1), and the
        /// inner edge by the full widths.
        /// </summary>
        protected static Tuple<PointF[], PointF[]> CalculateTopLineLocation(BoxInfo boxInfo, PointF start, PointF end, float width)
        {
            var location1 = new PointF[4];
            var location2 = new PointF[4];

            location1[0].X = start.X;
            location1[0].Y = start.Y;

            location1[1].X = start.X;
            location1[1].Y = start.Y + width / 2;

            location1[2].X = end.X - boxInfo.BorderWidths[1] / 2;
            location1[2].Y = end.Y + width / 2;

            location1[3].X = end.X;
            location1[3].Y = end.Y;

            location2[0].X = start.X + boxInfo.BorderWidths[3] / 2;
            location2[0].Y = start.Y + width / 2;

            location2[1].X = start.X + boxInfo.BorderWidths[3] / 2;
            location2[1].Y = start.Y + width;

            location2[2].X = end.X - boxInfo.BorderWidths[1];
            location2[2].Y = end.Y + width;

            location2[3].X = end.X - boxInfo.BorderWidths[1] / 2;
            location2[3].Y = end.Y + width / 2;

            return new Tuple<PointF[], PointF[]>(location1, location2);
        }

        /// <summary>
        /// The bottom edge runs left to right, and the bands grow in −Y, pulled in at the ends by
        /// the widths at indices 3 and 1.
        /// </summary>
        protected static Tuple<PointF[], PointF[]> CalculateBottomLineLocation(BoxInfo boxInfo, PointF start, PointF end, float width)
        {
            var location1 = new PointF[4];
            var location2 = new PointF[4];

            location1[0].X = start.X;
            location1[0].Y = start.Y;

            location1[1].X = start.X + boxInfo.BorderWidths[3] / 2;
            location1[1].Y = start.Y - width / 2;

            location1[2].X = end.X;
            location1[2].Y = end.Y - width / 2;

            location1[3].X = end.X;
            location1[3].Y = end.Y;

            location2[0].X = start.X + boxInfo.BorderWidths[3] / 2;
            location2[0].Y = start.Y - width / 2;

            location2[1].X = start.X + boxInfo.BorderWidths[3];
            location2[1].Y = start.Y - width;

            location2[2].X = end.X - boxInfo.BorderWidths[1] / 2;
            location2[2].Y = end.Y - width;

            location2[3].X = end.X - boxInfo.BorderWidths[1] / 2;
            location2[3].Y = end.Y - width / 2;

            return new Tuple<PointF[], PointF[]>(location1, location2);
        }
    }
}
