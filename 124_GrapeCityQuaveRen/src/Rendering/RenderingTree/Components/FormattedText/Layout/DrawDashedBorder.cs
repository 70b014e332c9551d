/*
 * Draws one side of a box border as a single dashed line whose pen width equals that side's border
 * width. The segment from the border manager lies on the box's outer edge. A per-side function
 * moves it inward by half the width so the stroke sits wholly inside the box.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;

namespace GrapeCity.QuaveRen.Rendering.RenderingTree.Components.FormattedText.Layout
{
    internal class DrawDashedBorder : IDrawingBorder
    {
        /// <summary>
        /// Maps each side to the function that shifts its segment inward. It is protected so the
        /// dotted drawer reuses the same placement, and it is filled once by the static
        /// constructor.
        /// </summary>
        protected static readonly Dictionary<BoxSide, Func<PointF, PointF, float, Tuple<PointF, PointF>>> actions = new Dictionary<BoxSide, Func<PointF, PointF, float, Tuple<PointF, PointF>>>();
        static DrawDashedBorder()
        {
            actions.Add(BoxSide.Left, CalculateLeftLineLocation);
            actions.Add(BoxSide.Right, CalculateRightLineLocation);
            actions.Add(BoxSide.Top, CalculateTopLineLocation);
            actions.Add(BoxSide.Bottom, CalculateBottomLineLocation);
        }

        public virtual void DrawBorder(BoxInfo boxInfo, PointF start, PointF end, IDrawingCanvas canvas, BoxSide boxSide)
        {
            // Width and color are looked up by casting boxSide, so the BoxSide values must match
            // the side order of the width and color arrays.
            var width = boxInfo.BorderWidths[(int)boxSide];
            var color = boxInfo.BorderColors[(int)boxSide];
            using (var pen = canvas.CreatePen(color))
            {
                pen.DashStyle = PenStyleEx.Dash;
                pen.Width = width;

                var t = actions[boxSide](start, end, width);
                canvas.DrawLine(pen, t.Item1, t.Item2);
            }
        }

        /// <summary>
        /// start and end are PointF structs passed by value, so changes here touch only the copies
        /// that are returned. For a left edge at x = 10 with width 4, both points move to x = 12
        /// and the stroke covers 10 to 14.
        /// </summary>
        protected static Tuple<PointF, PointF> CalculateLeftLineLocation(PointF start, PointF end, float lineWidth)
        {
            start.X += lineWidth / 2;
            end.X = start.X;
            return new Tuple<PointF, PointF>(start, end);
        }

        protected static Tuple<PointF, PointF> CalculateRightLineLocation(PointF start, PointF end, float lineWidth)
        {
            // Right and bottom edges subtract half the width, since the box interior lies toward
            // smaller coordinates there.
            start.X -= lineWidth / 2;
            end.X = start.X;
            return new Tuple<PointF, PointF>(start, end);
        }

        protected static Tuple<PointF, PointF> CalculateTopLineLocation(PointF start, PointF end, float lineWidth)
        {
            start.Y += lineWidth / 2;
            end.Y = start.Y;
            return new Tuple<PointF, PointF>(start, end);
        }

        protected static Tuple<PointF, PointF> CalculateBottomLineLocation(PointF start, PointF end, float lineWidth)
        {
            start.Y -= lineWidth / 2;
            end.Y = start.Y;
            return new Tuple<PointF, PointF>(start, end);
        }
    }
}
