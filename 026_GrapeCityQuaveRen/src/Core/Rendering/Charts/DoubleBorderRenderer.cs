/*
 * Draws one side of a box as two parallel filled bands. DrawBorder clamps the side's width to at
 * least 3 and gives 35% of it to the outer band. It then asks the side's entry in the static
 * handlers map for two four-point polygons and fills both with one solid brush in the side's
 * color. Each polygon's ends are slanted using the widths of the two neighbouring sides, so that
 * at the corners the bands meet on a diagonal.
 */
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal class DoubleBorderRenderer : BorderRendererBase
    {
        private static readonly Dictionary<BoxSide, Func<BoxDecoration, PointF, PointF, float, float, Tuple<PointF[], PointF[]>>> handlers;

        static DoubleBorderRenderer()
        {
            handlers = new Dictionary<BoxSide, Func<BoxDecoration, PointF, PointF, float, float, Tuple<PointF[], PointF[]>>>();
            handlers.Add(BoxSide.Left, HandleLeft);
            handlers.Add(BoxSide.Right, HandleRight);
            handlers.Add(BoxSide.Top, HandleTop);
            handlers.Add(BoxSide.Bottom, HandleBottom);
        }


        #region BorderRendererBase

        public void DrawBorder(BoxDecoration boxInfo, PointF start, PointF end, IDrawingCanvas canvas, BoxSide boxSide)
        {
            float w = boxInfo.BorderWidths[(int)boxSide];

            var actualWidth = w;
            // Widths below 3 are raised to 3 so that both bands and the gap between them stay
            // visible; for example, a width of 1 is drawn as 3. Only this side's width is clamped,
            // and the neighbouring widths used for the corner slants are used as given.
            w = actualWidth < 3 ? 3 : actualWidth;

            // The band split is: outer band from 0 to 0.35w, gap from 0.35w to 0.65w, inner band
            // from 0.65w to w. Example: w=10 gives bands at 0–3.5 and 6.5–10, measured inward from
            // the edge.
            var firstWidth = (float)(w * 0.35);

            var points = handlers[boxSide](boxInfo, start, end, w, firstWidth);

            BrushEx brush = canvas.CreateSolidBrush(boxInfo.BorderColors[(int) boxSide]);
            using (brush)
            {

                canvas.FillPolygon(brush, points.Item1);
                canvas.FillPolygon(brush, points.Item2);
            }
        }

        /// <summary>
        /// On the left side, X grows inward from start.X. firstLine runs outer start, inner start,
        /// inner end, outer end. Its inner corners move along Y by 35% of the top and bottom
        /// widths.
        /// </summary>
        private static Tuple<PointF[], PointF[]> HandleLeft(
            BoxDecoration boxInfo,
            PointF start,
            PointF end,
            float width,
            float firstLineWidth)
        {
            PointF[] firstLine = new PointF[4];
            PointF[] secondLine = new PointF[4];

            firstLine[0].X = start.X;
            firstLine[0].Y = start.Y;

            firstLine[1].X = start.X + firstLineWidth;
            firstLine[1].Y = start.Y + (float)(boxInfo.BorderWidths[0] * 0.35);

            firstLine[2].X = end.X + firstLineWidth;
            firstLine[2].Y = end.Y - (float)(boxInfo.BorderWidths[2] * 0.35);

            firstLine[3].X = end.X;
            firstLine[3].Y = end.Y;

            // 0.3w is the gap, so the inner band's outer edge sits at 0.65w, which matches the 65%
            // slant on Y.
            var firstLastPointOffset = (float)(width * 0.3);

            secondLine[0].X = start.X + firstLineWidth + firstLastPointOffset;
            secondLine[0].Y = start.Y + (float)(boxInfo.BorderWidths[0] * 0.65);

            // The innermost corners move by the full top and bottom widths, so the slant ends at
            // the inner corner of the border.
            secondLine[1].X = start.X + width;
            secondLine[1].Y = start.Y + boxInfo.BorderWidths[0];

            secondLine[2].X = end.X + width;
            secondLine[2].Y = end.Y - boxInfo.BorderWidths[2];

            secondLine[3].X = end.X + firstLineWidth + firstLastPointOffset;
            secondLine[3].Y = end.Y - (float)(boxInfo.BorderWidths[2] * 0.65);

            return new Tuple<PointF[], PointF[]>(firstLine, secondLine);
        }

        /// <summary>
        /// This has the same shape as the left side, but X decreases inward from the right edge.
        /// </summary>
        private static Tuple<PointF[], PointF[]> HandleRight(
    BoxDecoration boxInfo,
    PointF start,
    PointF end,
    float width,
    float firstLineWidth)
        {
            PointF[] firstLine = new PointF[4];
            PointF[] secondLine = new PointF[4];

            firstLine[0].X = start.X;
            firstLine[0].Y = start.Y;

            firstLine[1].X = start.X - firstLineWidth;
            firstLine[1].Y = start.Y + (float)(boxInfo.BorderWidths[0] * 0.35);

            firstLine[2].X = end.X - firstLineWidth;
            firstLine[2].Y = end.Y - (float)(boxInfo.BorderWidths[2] * 0.35);

            firstLine[3].X = end.X;
            firstLine[3].Y = end.Y;

            var firstLastPointOffset = (float)(width * 0.3);

            secondLine[0].X = start.X - firstLineWidth - firstLastPointOffset;
            secondLine[0].Y = start.Y + (float)(boxInfo.BorderWidths[0] * 0.65);

            secondLine[1].X = start.X - width;
            secondLine[1].Y = start.Y + boxInfo.BorderWidths[0];

            secondLine[2].X = end.X - width;
            secondLine[2].Y = end.Y - boxInfo.BorderWidths[2];

            secondLine[3].X = end.X - firstLineWidth - firstLastPointOffset;
            secondLine[3].Y = end.Y - (float)(boxInfo.BorderWidths[2] * 0.65);

            return new Tuple<PointF[], PointF[]>(firstLine, secondLine);
        }

        /// <summary>
        /// On the top side, Y grows inward. The slants move along X, inward from each end, by
        /// fractions of the left and right widths.
        /// </summary>
        private static Tuple<PointF[], PointF[]> HandleTop(
    BoxDecoration boxInfo,
    PointF start,
    PointF end,
    float width,
    float firstLineWidth)
        {
            PointF[] firstLine = new PointF[4];
            PointF[] secondLine = new PointF[4];

            firstLine[0].X = start.X;
            firstLine[0].Y = start.Y;

            firstLine[1].X = start.X + (float)(boxInfo.BorderWidths[3] * 0.35);
            firstLine[1].Y = start.Y + firstLineWidth;

            firstLine[2].X = end.X - (float)(boxInfo.BorderWidths[1] * 0.35);
            firstLine[2].Y = end.Y + firstLineWidth;

            firstLine[3].X = end.X;
            firstLine[3].Y = end.Y;

            var firstLastPointOffset = (float)(width * 0.3);

            secondLine[0].X = start.X + (float)(boxInfo.BorderWidths[3] * 0.65);
            secondLine[0].Y = start.Y + firstLineWidth + firstLastPointOffset;

            secondLine[1].X = start.X + boxInfo.BorderWidths[3];
            secondLine[1].Y = start.Y + width;

            secondLine[2].X = end.X - boxInfo.BorderWidths[1];
            secondLine[2].Y = end.Y + width;

            secondLine[3].X = end.X - (float)(boxInfo.BorderWidths[1] * 0.65);
            secondLine[3].Y = end.Y + firstLineWidth + firstLastPointOffset;

            return new Tuple<PointF[], PointF[]>(firstLine, secondLine);
        }

        /// <summary>
        /// This works like the top side, but Y decreases inward from the bottom edge.
        /// </summary>
        private static Tuple<PointF[], PointF[]> HandleBottom(
    BoxDecoration boxInfo,
    PointF start,
    PointF end,
    float width,
    float firstLineWidth)
        {
            PointF[] firstLine = new PointF[4];
            PointF[] secondLine = new PointF[4];

            firstLine[0].X = start.X;
            firstLine[0].Y = start.Y;

            firstLine[1].X = start.X + (float)(boxInfo.BorderWidths[3] * 0.35);
            firstLine[1].Y = start.Y - firstLineWidth;

            firstLine[2].X = end.X - (float)(boxInfo.BorderWidths[1] * 0.35);
            firstLine[2].Y = end.Y - firstLineWidth;

            firstLine[3].X = end.X;
            firstLine[3].Y = end.Y;

            var firstLastPointOffset = (float)(width * 0.3);

            secondLine[0].X = start.X + (float)(boxInfo.BorderWidths[3] * 0.65);
            secondLine[0].Y = start.Y - firstLineWidth - firstLastPointOffset;

            secondLine[1].X = start.X + boxInfo.BorderWidths[3];
            secondLine[1].Y = start.Y - width;

            secondLine[2].X = end.X - boxInfo.BorderWidths[1];
            secondLine[2].Y = end.Y - width;

            secondLine[3].X = end.X - (float)(boxInfo.BorderWidths[1] * 0.65);
            secondLine[3].Y = end.Y - firstLineWidth - firstLastPointOffset;

            return new Tuple<PointF[], PointF[]>(firstLine, secondLine);
        }

        #endregion

    }
}
