/*
 * Draws one side of a box as a dashed line, using a pen as wide as that side's border and in that
 * side's color. The static LineAdjusters map holds one function per side, which moves the line
 * inward by half the pen width. This makes the stroke lie inside the box edge instead of being
 * centred on it. The dotted renderer reuses the same map.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal class DashedBorderRenderer : BorderRendererBase
    {
        protected static readonly Dictionary<BoxSide, Func<PointF, PointF, float, Tuple<PointF, PointF>>> LineAdjusters;

        static DashedBorderRenderer()
        {
            LineAdjusters = new Dictionary<BoxSide, Func<PointF, PointF, float, Tuple<PointF, PointF>>>();
            LineAdjusters.Add(BoxSide.Left, AdjustLeftLine);
            LineAdjusters.Add(BoxSide.Right, AdjustRightLine);
            LineAdjusters.Add(BoxSide.Top, AdjustTopLine);
            LineAdjusters.Add(BoxSide.Bottom, AdjustBottomLine);
        }


        public virtual void DrawBorder(BoxDecoration boxInfo, PointF start, PointF end, IDrawingCanvas canvas, BoxSide boxSide)
        {
            // The width and color are read at the numeric value of boxSide.
            float w = boxInfo.BorderWidths[(int)boxSide];

            var marg = boxInfo.BorderColors[(int)boxSide];

            PenEx pen = canvas.CreatePen(marg);
            using (pen)
            {
                pen.DashStyle = PenStyleEx.Dash;
                pen.Width = w;

                var coordinates = LineAdjusters[boxSide](start, end, w);

                canvas.DrawLine(pen, coordinates.Item1, coordinates.Item2);
            }
        }

        #region Points

        /// <summary>
        /// Only start is shifted, and end takes start's new X, so the line stays vertical. Example:
        /// a left edge at X=10 with width 4 moves to X=12, and the stroke spans 10 to 14.
        /// </summary>
        protected static Tuple<PointF, PointF> AdjustLeftLine(PointF start, PointF end, float lineWidth)
        {
            start.X = start.X + lineWidth / 2;

            end.X = start.X;

            return new Tuple<PointF, PointF>(start, end);
        }

        /// <summary>
        /// This is the mirror of the left case and moves toward smaller X. Example: a right edge at
        /// X=100 with width 4 is stroked at 98, covering 96 to 100.
        /// </summary>
        protected static Tuple<PointF, PointF> AdjustRightLine(PointF start, PointF end, float lineWidth)
        {
            start.X = start.X - lineWidth / 2;

            end.X = start.X;

            return new Tuple<PointF, PointF>(start, end);
        }

        /// <summary>
        /// Top and bottom apply the same half-width shift on Y: down for the top side and up for
        /// the bottom side.
        /// </summary>
        protected static Tuple<PointF, PointF> AdjustTopLine(PointF start, PointF end, float lineWidth)
        {
            start.Y = start.Y + lineWidth / 2;

            end.Y = start.Y;

            return new Tuple<PointF, PointF>(start, end);
        }

        protected static Tuple<PointF, PointF> AdjustBottomLine(PointF start, PointF end, float lineWidth)
        {
            start.Y = start.Y - lineWidth / 2;

            end.Y = start.Y;

            return new Tuple<PointF, PointF>(start, end);
        }

        #endregion

    }
}
