/*
 * Draws one side of a box border as a single filled quadrilateral in that side's own colour. A
 * static table maps each BoxSide to a function that builds the polygon from the side's outer
 * endpoints, its width and the neighbouring sides' widths. The corners are mitred, so adjacent
 * sides meet along a diagonal. DrawInsetBorder and DrawOutsetBorder reuse the same table and
 * change only the colour.
 */
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;

namespace GrapeCity.QuaveRen.Rendering.RenderingTree.Components.FormattedText.Layout
{
    internal class DrawSolidBorder : IDrawingBorder
    {
        /// <summary>
        /// Holds exactly the four BoxSide keys added below, and any other side makes the lookup
        /// throw KeyNotFoundException.
        /// </summary>
        protected static readonly Dictionary<BoxSide, System.Func<BoxInfo, PointF, PointF, float, PointF[]>> actions;

        static DrawSolidBorder()
        {
            actions = new Dictionary<BoxSide, System.Func<BoxInfo, PointF, PointF, float, PointF[]>>();
            actions.Add(BoxSide.Left, CalculateLeftLineLocation);
            actions.Add(BoxSide.Right, CalculateRightLineLocation);
            actions.Add(BoxSide.Top, CalculateTopLineLocation);
            actions.Add(BoxSide.Bottom, CalculateBottomLineLocation);
        }

        public virtual void DrawBorder(BoxInfo boxInfo, PointF start, PointF end, IDrawingCanvas canvas, BoxSide boxSide)
        {
            float lineWidth = boxInfo.BorderWidths[(int)boxSide];
            // There is no gray fallback here: each side keeps its own colour even when the four
            // colours differ.
            var color = boxInfo.BorderColors[(int)boxSide];

            var location = actions[boxSide](boxInfo, start, end, lineWidth);

            using (var brush = canvas.CreateSolidBrush(color))
            {
                canvas.FillPolygon(brush, location);
            }
        }

        /// <summary>
        /// The points run outer start, inner start, inner end, outer end. Example: start (0,0), end
        /// (0,100), lineWidth 4, top width 2 and bottom width 6 give (0,0),(4,2),(4,94),(0,100). A
        /// neighbouring width of zero leaves that end square.
        /// </summary>
        protected static PointF[] CalculateLeftLineLocation(BoxInfo boxInfo, PointF start, PointF end, float lineWidth)
        {
            var location = new PointF[4];

            location[0].X = start.X;
            location[0].Y = start.Y;

            location[1].X = start.X + lineWidth;
            location[1].Y = start.Y + boxInfo.BorderWidths[0];

            location[2].X = end.X + lineWidth;
            location[2].Y = end.Y - boxInfo.BorderWidths[2];

            location[3].X = end.X;
            location[3].Y = end.Y;

            return location;
        }

        /// <summary>
        /// This has the same shape as the left side, with the inner edge at start.X − lineWidth.
        /// </summary>
        protected static PointF[] CalculateRightLineLocation(BoxInfo boxInfo, PointF start, PointF end, float lineWidth)
        {
            var location = new PointF[4];

            location[0].X = start.X;
            location[0].Y = start.Y;

            location[1].X = start.X - lineWidth;
            location[1].Y = start.Y + boxInfo.BorderWidths[0];

            location[2].X = end.X - lineWidth;
            location[2].Y = end.Y - boxInfo.BorderWidths[2];

            location[3].X = end.X;
            location[3].Y = end.Y;

            return location;
        }

        /// <summary>
        /// The inner edge sits at start.Y + lineWidth and is shortened by the left width (index 3)
        /// at the start and by the right width (index 1) at the end.
        /// </summary>
        protected static PointF[] CalculateTopLineLocation(BoxInfo boxInfo, PointF start, PointF end, float lineWidth)
        {
            var location = new PointF[4];

            location[0].X = start.X;
            location[0].Y = start.Y;

            location[1].X = start.X + boxInfo.BorderWidths[3];
            location[1].Y = start.Y + lineWidth;

            location[2].X = end.X - boxInfo.BorderWidths[1];
            location[2].Y = end.Y + lineWidth;

            location[3].X = end.X;
            location[3].Y = end.Y;

            return location;
        }

        /// <summary>
        /// The inner edge sits at start.Y − lineWidth and is shortened at both ends in the same way
        /// as the top side.
        /// </summary>
        protected static PointF[] CalculateBottomLineLocation(BoxInfo boxInfo, PointF start, PointF end, float lineWidth)
        {
            var location = new PointF[4];

            location[0].X = start.X;
            location[0].Y = start.Y;

            location[1].X = start.X + boxInfo.BorderWidths[3];
            location[1].Y = start.Y - lineWidth;

            location[2].X = end.X - boxInfo.BorderWidths[1];
            location[2].Y = end.Y - lineWidth;

            location[3].X = end.X;
            location[3].Y = end.Y;

            return location;
        }
    }
}
