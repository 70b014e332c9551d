/*
 * Draws the border of one rectangular box onto a canvas, one side at a time. A constructor decides
 * which of the four sides to draw and queues a delegate for each in a list. ProcessDrawBorders
 * then either strokes a single rectangle, when all four sides are queued and share one width, one
 * color and the Solid style, or runs the queued delegates in list order. Each delegate works out
 * its side's edge of the rectangle and passes it to the renderer registered in a static map for
 * that side's style.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal class BoxBorderPainter
    {
        private readonly BoxDecoration boxInfo;
        private readonly RectangleF rect;
        private readonly IDrawingCanvas canvas;

        /// <summary>
        /// One renderer instance per style, filled once by the static constructor and used by every
        /// painter. A side whose style is not one of the eight keys makes its delegate throw
        /// KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<BorderStyle, BorderRendererBase> borderHandlers;

        /// <summary>
        /// The side delegates read only their parameters and the static map. Index order in
        /// BorderWidths, BorderColors and BorderStyles is top 0, right 1, bottom 2, left 3; this
        /// delegate passes the top edge, from left to right.
        /// </summary>
        Action<RectangleF, BoxDecoration, IDrawingCanvas> handleTopBorder = (rect, boxinfo, canvas) =>
        {
            var start = new PointF(rect.X, rect.Y);
            var end = new PointF(rect.Right, rect.Y);
            borderHandlers[boxinfo.BorderStyles[0]].DrawBorder(boxinfo, start, end, canvas, BoxSide.Top);
        };

        Action<RectangleF, BoxDecoration, IDrawingCanvas> handleBottomBorder = (rect, boxinfo, canvas) =>
        {
            var start = new PointF(rect.X, rect.Bottom);
            var end = new PointF(rect.Right, rect.Bottom);
            borderHandlers[boxinfo.BorderStyles[2]].DrawBorder(boxinfo, start, end, canvas, BoxSide.Bottom);
        };

        Action<RectangleF, BoxDecoration, IDrawingCanvas> handleRightBorder = (rect, boxinfo, canvas) =>
        {
            var start = new PointF(rect.Right, rect.Y);
            var end = new PointF(rect.Right, rect.Bottom);
            borderHandlers[boxinfo.BorderStyles[1]].DrawBorder(boxinfo, start, end, canvas, BoxSide.Right);
        };

        Action<RectangleF, BoxDecoration, IDrawingCanvas> handleLeftBorder = (rect, boxinfo, canvas) =>
        {
            var start = new PointF(rect.X, rect.Y);
            var end = new PointF(rect.X, rect.Bottom);
            borderHandlers[boxinfo.BorderStyles[3]].DrawBorder(boxinfo, start, end, canvas, BoxSide.Left);
        };

        /// <summary>
        /// ProcessDrawBorders draws the queued sides in this order, so where two sides meet, the
        /// later one paints over the earlier one. The list stays empty for an empty decoration, and
        /// then nothing is drawn.
        /// </summary>
        private readonly List<Action<RectangleF, BoxDecoration, IDrawingCanvas>> actions = new List<Action<RectangleF, BoxDecoration, IDrawingCanvas>>();

        static BoxBorderPainter()
        {
            borderHandlers = new Dictionary<BorderStyle, BorderRendererBase>();
            borderHandlers.Add(BorderStyle.Double, new DoubleBorderRenderer());
            borderHandlers.Add(BorderStyle.Groove, new BeveledBorderRenderer());
            borderHandlers.Add(BorderStyle.Ridge, new InsetBorderRenderer());
            borderHandlers.Add(BorderStyle.Inset, new SolidBorderRenderer());
            borderHandlers.Add(BorderStyle.Outset, new ShadedBorderRenderer());
            borderHandlers.Add(BorderStyle.Dashed, new DashedBorderRenderer());
            borderHandlers.Add(BorderStyle.Dotted, new DottedBorderRenderer());
            borderHandlers.Add(BorderStyle.Solid, new PolygonBorderRenderer());
        }

        /// <summary>
        /// Queues left, top, right and bottom, each only if its width is positive. Passing false
        /// for handleTop or handleBottom drops that side even when it has a width, which also rules
        /// out the single-rectangle path.
        /// </summary>
        public BoxBorderPainter(BoxDecoration boxInfo, RectangleF backArea, IDrawingCanvas canvas, bool handleTop = true, bool handleBottom = true)
        {
            this.boxInfo = boxInfo;
            this.rect = backArea;
            this.canvas = canvas;

            if (this.boxInfo.IsEmpty)
                return;

            float borderWidth = boxInfo.BorderWidths[3]; // Left border 

            if (borderWidth > 0)
                this.actions.Add(handleLeftBorder);

            borderWidth = boxInfo.BorderWidths[0];//  Top border

            if (borderWidth > 0 && handleTop)
                this.actions.Add(handleTopBorder);

            borderWidth = boxInfo.BorderWidths[1];//  Right border

            if (borderWidth > 0)
                this.actions.Add(handleRightBorder);

            borderWidth = boxInfo.BorderWidths[2];//  Bottom border

            if (borderWidth > 0 && handleBottom)
                this.actions.Add(handleBottomBorder);
        }



        /// <summary>
        /// Used for one fragment of an inline element split across lines. Top and bottom go on
        /// every fragment, but left and right go only on the fragments at the element's two ends.
        /// </summary>
        public BoxBorderPainter(BoxDecoration boxInfo, RectangleF backArea, IDrawingCanvas canvas, bool leftToRight,
            bool isFirstBoxOfInlineElement, bool isLastBoxOfInlineElement)
        {
            this.boxInfo = boxInfo;
            this.rect = backArea;
            this.canvas = canvas;

            if (this.boxInfo.IsEmpty)
                return;

            // The left end is the first fragment in left-to-right text and the last one in
            // right-to-left text. Example: a left-to-right element on three lines gets its left
            // side on the first box, its right side on the last box, and neither on the middle
            // box.
            if (((leftToRight && isFirstBoxOfInlineElement)
              || (!leftToRight && isLastBoxOfInlineElement)))
            {
                if (boxInfo.BorderWidths[3] > 0)
                    this.actions.Add(handleLeftBorder);
            }


            if (((leftToRight && isLastBoxOfInlineElement) ||
                 (!leftToRight && isFirstBoxOfInlineElement)))
            {
                if (boxInfo.BorderWidths[1] > 0)
                    this.actions.Add(handleRightBorder);
            }

            if (boxInfo.BorderWidths[0] > 0)
                this.actions.Add(handleTopBorder);

            if (boxInfo.BorderWidths[2] > 0)
                this.actions.Add(handleBottomBorder);
        }

        public void ProcessDrawBorders()
        {
            var count = this.actions.Count;
            const int maxCount = 4;

            switch (count)
            {
                // The fast path needs all four sides queued, so every width is already positive;
                // any other count falls through to per-side drawing.
                case maxCount:
                    var b = this.boxInfo.BorderWidths.All(w => w == this.boxInfo.BorderWidths[0]);

                    if (b && this.boxInfo.BorderColors.All(c => c == this.boxInfo.BorderColors[0])
                        && this.boxInfo.BorderStyles.All(s => s == BorderStyle.Solid))
                    {
                        var pen = canvas.CreatePen(this.boxInfo.BorderColors[0], this.boxInfo.BorderWidths[0]);
                        using (pen)
                        {
                            var r = rect;
                            // The pen's stroke is centred on the path, so shrinking the rectangle
                            // by half the width keeps the stroke inside the box. Example:
                            // (0,0,100,50) with width 4 becomes (2,2,96,46), and the stroke covers
                            // 0 to 4 along each edge.
                            r.Inflate(new SizeF(-this.boxInfo.BorderWidths[0]/2, -this.boxInfo.BorderWidths[0]/2));
                            this.canvas.DrawRectangle(pen, r);
                        }

                        return;
                    }

                    break;
            }

            foreach (var action in this.actions)
                action(rect, boxInfo, canvas);
        }
    }
}
