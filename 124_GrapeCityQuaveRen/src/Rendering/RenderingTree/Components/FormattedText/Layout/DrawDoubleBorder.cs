/*
 * Draws one side of a double border as two filled quadrilaterals rather than stroked lines. The
 * side's width, raised to at least 3, is measured inward from the edge segment the border manager
 * passes. That width is split into an outer band of 35 percent, a gap of 30 percent and an inner
 * band of the remaining 35 percent. The ends of each band are slanted by the widths of the two
 * neighboring sides so adjacent sides meet along a diagonal at the corners. A per-side function in
 * a static table builds both polygons, and DrawBorder fills them with one solid brush in the
 * side's color.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;

namespace GrapeCity.QuaveRen.Rendering.RenderingTree.Components.FormattedText.Layout
{
    internal class DrawDoubleBorder : IDrawingBorder
    {
        public void DrawBorder(BoxInfo boxInfo, PointF start, PointF end, IDrawingCanvas canvas, BoxSide boxSide)
        {
            var width = boxInfo.BorderWidths[(int)boxSide];
            // Widths under 3 are raised to 3 so each band keeps some thickness. Only this side's
            // width is clamped; the neighbor widths used for the corner slants are read as stored.
            if (width < 3)
                width = 3;

            // Calculate first line width
            float firstLineWidth = (float)(width * 0.35);

            // Item1 is the outer band touching the edge and Item2 is the inner band.
            Tuple<PointF[], PointF[]> t = actions[boxSide](boxInfo, start, end, width, firstLineWidth);

            using (var brush = canvas.CreateSolidBrush(boxInfo.BorderColors[(int)boxSide]))
            {
                canvas.FillPolygon(brush, t.Item1);
                canvas.FillPolygon(brush, t.Item2);
            }
        }

        /// <summary>
        /// Per-side polygon builders, filled once by the static constructor and shared by all
        /// instances.
        /// </summary>
        private static readonly Dictionary<BoxSide, Func<BoxInfo, PointF, PointF, float, float, Tuple<PointF[], PointF[]>>>
            actions = new Dictionary<BoxSide, Func<BoxInfo, PointF, PointF, float, float, Tuple<PointF[], PointF[]>>>();
        static DrawDoubleBorder()
        {
            actions.Add(BoxSide.Left, CalculateLeftLineLocation);
            actions.Add(BoxSide.Right, CalculateRightLineLocation);
            actions.Add(BoxSide.Top, CalculateTopLineLocation);
            actions.Add(BoxSide.Bottom, CalculateBottomLineLocation);
        }

        /// <summary>
        /// Points run edge start, inset start, inset end, edge end, so each array traces a closed
        /// quadrilateral. For a left width of 10, the outer band spans x to x+3.5 and the inner
        /// band spans x+6.5 to x+10. With a top width of 4, the outer band's top inset corner drops
        /// 1.4 below start, and the inner band's top runs from 2.6 to 4 below it, following the
        /// corner diagonal.
        /// </summary>
        private static Tuple<PointF[], PointF[]> CalculateLeftLineLocation(BoxInfo boxInfo, PointF start, PointF end, float width, float firstLineWidth)
        {
            var outer = new PointF[4];
            var inner = new PointF[4];

            outer[0].X = start.X;
            outer[0].Y = start.Y;

            outer[1].X = start.X + firstLineWidth;
            outer[1].Y = start.Y + (float)(boxInfo.BorderWidths[0] * 0.35);

            outer[2].X = end.X + firstLineWidth;
            outer[2].Y = end.Y - (float)(boxInfo.BorderWidths[2] * 0.35);

            outer[3].X = end.X;
            outer[3].Y = end.Y;

            // Calculate gap between the lines
            float secondLineWidth = (float)(width * 0.3);

            // Calculate second line vertical coordinates
            inner[0].X = start.X + firstLineWidth + secondLineWidth;
            // The inner band starts at 65 percent of the top width, which is the outer band's 35
            // percent plus the 30 percent gap, so both bands follow the same corner diagonal.
            inner[0].Y = start.Y + (float)(boxInfo.BorderWidths[0] * 0.65);

            inner[1].X = start.X + width;
            inner[1].Y = start.Y + boxInfo.BorderWidths[0];

            inner[2].X = end.X + width;
            inner[2].Y = end.Y - boxInfo.BorderWidths[2];

            inner[3].X = end.X + firstLineWidth + secondLineWidth;
            inner[3].Y = end.Y - (float)(boxInfo.BorderWidths[2] * 0.65);

            return new Tuple<PointF[], PointF[]>(outer, inner);
        }

        /// <summary>
        /// Mirror of the left side: the bands grow toward smaller x, into the box from the right
        /// edge.
        /// </summary>
        private static Tuple<PointF[], PointF[]> CalculateRightLineLocation(BoxInfo boxInfo, PointF start, PointF end, float width, float firstLineWidth)
        {
            var outer = new PointF[4];
            var inner = new PointF[4];

            outer[0].X = start.X;
            outer[0].Y = start.Y;

            outer[1].X = start.X - firstLineWidth;
            outer[1].Y = start.Y + (float)(boxInfo.BorderWidths[0] * 0.35);

            outer[2].X = end.X - firstLineWidth;
            outer[2].Y = end.Y - (float)(boxInfo.BorderWidths[2] * 0.35);

            outer[3].X = end.X;
            outer[3].Y = end.Y;

            // Calculate gap between the lines
            float secondLineWidth = (float)(width * 0.3);

            // Calculate second line vertical coordinates
            inner[0].X = start.X - firstLineWidth - secondLineWidth;
            inner[0].Y = start.Y + (float)(boxInfo.BorderWidths[0] * 0.65);

            inner[1].X = start.X - width;
            inner[1].Y = start.Y + boxInfo.BorderWidths[0];

            inner[2].X = end.X - width;
            inner[2].Y = end.Y - boxInfo.BorderWidths[2];

            inner[3].X = end.X - firstLineWidth - secondLineWidth;
            inner[3].Y = end.Y - (float)(boxInfo.BorderWidths[2] * 0.65);

            return new Tuple<PointF[], PointF[]>(outer, inner);
        }

        /// <summary>
        /// Top bands grow downward. The slants use the left width (index 3) at the start and the
        /// right width (index 1) at the end. With a width of 2 clamped to 3, the outer band runs
        /// from y to y+1.05 and the inner band from y+1.95 to y+3.
        /// </summary>
        private static Tuple<PointF[], PointF[]> CalculateTopLineLocation(BoxInfo boxInfo, PointF start, PointF end, float width, float firstLineWidth)
        {
            var outer = new PointF[4];
            var inner = new PointF[4];

            outer[0].X = start.X;
            outer[0].Y = start.Y;

            outer[1].X = start.X + (float)(boxInfo.BorderWidths[3] * 0.35);
            outer[1].Y = start.Y + firstLineWidth;

            outer[2].X = end.X - (float)(boxInfo.BorderWidths[1] * 0.35);
            outer[2].Y = end.Y + firstLineWidth;

            outer[3].X = end.X;
            outer[3].Y = end.Y;

            // Calculate gap between the lines
            float secondLineWidth = (float)(width * 0.3);

            // Calculate second line horizontal coordinates
            inner[0].X = start.X + (float)(boxInfo.BorderWidths[3] * 0.65);
            inner[0].Y = start.Y + firstLineWidth + secondLineWidth;

            inner[1].X = start.X + (float)(boxInfo.BorderWidths[3]);
            inner[1].Y = start.Y + width;

            // The end slant uses the full right width, matching the inner band's full depth at
            // this corner.
            inner[2].X = end.X - (boxInfo.BorderWidths[1]);
            inner[2].Y = end.Y + width;

            inner[3].X = end.X - (float)(boxInfo.BorderWidths[1] * 0.65);
            inner[3].Y = end.Y + firstLineWidth + secondLineWidth;

            return new Tuple<PointF[], PointF[]>(outer, inner);
        }

        /// <summary>
        /// Mirror of the top side: the bands grow upward from the bottom edge, with the same left
        /// and right slants.
        /// </summary>
        private static Tuple<PointF[], PointF[]> CalculateBottomLineLocation(BoxInfo boxInfo, PointF start, PointF end, float width, float firstLineWidth)
        {
            var outer = new PointF[4];
            var inner = new PointF[4];

            outer[0].X = start.X;
            outer[0].Y = start.Y;

            outer[1].X = start.X + (float)(boxInfo.BorderWidths[3] * 0.35);
            outer[1].Y = start.Y - firstLineWidth;

            outer[2].X = end.X - (float)(boxInfo.BorderWidths[1] * 0.35);
            outer[2].Y = end.Y - firstLineWidth;

            outer[3].X = end.X;
            outer[3].Y = end.Y;

            // Calculate gap between the lines
            float secondLineWidth = (float)(width * 0.3);

            // Calculate second line horizontal coordinates
            inner[0].X = start.X + (float)(boxInfo.BorderWidths[3] * 0.65);
            inner[0].Y = start.Y - firstLineWidth - secondLineWidth;

            inner[1].X = start.X + (float)(boxInfo.BorderWidths[3]);
            inner[1].Y = start.Y - width;

            inner[2].X = end.X - (boxInfo.BorderWidths[1]);
            inner[2].Y = end.Y - width;

            inner[3].X = end.X - (float)(boxInfo.BorderWidths[1] * 0.65);
            inner[3].Y = end.Y - firstLineWidth - secondLineWidth;

            return new Tuple<PointF[], PointF[]>(outer, inner);
        }
    }
}
