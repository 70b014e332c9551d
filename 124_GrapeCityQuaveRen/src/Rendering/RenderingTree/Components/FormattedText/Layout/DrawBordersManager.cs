/*
 * Draws the borders of a formatted-text box around a given back area. A constructor decides which
 * sides need drawing, using each side's width and flags about where the box sits. It stores one
 * static side-drawing delegate per chosen side, and ProcessDrawBorders runs them in that stored
 * order. Each side method turns the back area into an edge segment and hands it to the
 * IDrawingBorder registered for that side's style in a shared static table. When all four sides
 * are present and share one width, one color and the solid style, a single rectangle is drawn
 * instead.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;

namespace GrapeCity.QuaveRen.Rendering.RenderingTree.Components.FormattedText.Layout
{
    internal class DrawBordersManager
    {
        /// <summary>
        /// Side delegates in the order they were added; later ones paint over earlier ones where
        /// their strokes overlap at corners. The list stays empty when the box info is empty or no
        /// side has a positive width.
        /// </summary>
        readonly List<Action<RectangleF, BoxInfo, IDrawingCanvas>> _sideBorders = new List<Action<RectangleF, BoxInfo, IDrawingCanvas>>();
        private readonly BoxInfo _boxInfo;
        private readonly RectangleF _backArea;
        private readonly IDrawingCanvas _canvas;

        /// <summary>
        /// Edge segments run along the outer boundary of rect, and moving the stroke inward is left
        /// to the style drawer. In these four methods and the constructors, BorderStyles and
        /// BorderWidths are read with index 0 for top, 1 for right, 2 for bottom and 3 for left.
        /// </summary>
        private static void DrawTopBorder(RectangleF rect, BoxInfo boxinfo, IDrawingCanvas canvas)
        {
            var start = new PointF
            {
                X = rect.X,
                Y = rect.Y
            };

            var end = new PointF
            {
                X = rect.Right,
                Y = start.Y
            };

            borderStyleDictionary[boxinfo.BorderStyles[0]].DrawBorder(boxinfo, start, end, canvas, BoxSide.Top);
        }

        private static void DrawBottomBorder(RectangleF rect, BoxInfo boxinfo, IDrawingCanvas canvas)
        {
            var start = new PointF
            {
                X = rect.X,
                Y = rect.Bottom
            };

            var end = new PointF
            {
                X = rect.Right,
                Y = start.Y
            };

            borderStyleDictionary[boxinfo.BorderStyles[2]].DrawBorder(boxinfo, start, end, canvas, BoxSide.Bottom);
        }

        private static void DrawRightBorder(RectangleF rect, BoxInfo boxinfo, IDrawingCanvas canvas)
        {
            var start = new PointF
            {
                X = rect.Right,
                Y = rect.Y
            };

            var end = new PointF
            {
                X = start.X,
                Y = rect.Bottom
            };

            borderStyleDictionary[boxinfo.BorderStyles[1]].DrawBorder(boxinfo, start, end, canvas, BoxSide.Right);
        }

        private static void DrawLeftBorder(RectangleF rect, BoxInfo boxinfo, IDrawingCanvas canvas)
        {
            var start = new PointF
            {
                X = rect.X,
                Y = rect.Y
            };

            var end = new PointF
            {
                X = start.X,
                Y = rect.Bottom
            };

            borderStyleDictionary[boxinfo.BorderStyles[3]].DrawBorder(boxinfo, start, end, canvas, BoxSide.Left);
        }

        /// <summary>
        /// Filled only by the static constructor, with one drawer instance per supported style that
        /// every manager reuses. A style not added there makes the side methods' indexer throw
        /// KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<BorderStyle, IDrawingBorder> borderStyleDictionary = new Dictionary<BorderStyle, IDrawingBorder>();

        static DrawBordersManager()
        {
            borderStyleDictionary.Add(BorderStyle.Double, new DrawDoubleBorder());
            borderStyleDictionary.Add(BorderStyle.Groove, new DrawGrooveBorder());
            borderStyleDictionary.Add(BorderStyle.Ridge, new DrawRidgeBorder());
            borderStyleDictionary.Add(BorderStyle.Inset, new DrawInsetBorder());
            borderStyleDictionary.Add(BorderStyle.Outset, new DrawOutsetBorder());
            borderStyleDictionary.Add(BorderStyle.Dashed, new DrawDashedBorder());
            borderStyleDictionary.Add(BorderStyle.Dotted, new DrawDottedBorder());
            borderStyleDictionary.Add(BorderStyle.Solid, new DrawSolidBorder());
        }

        /// <summary>
        /// Creates manager for drawing borders for fullbox
        /// </summary>
        public DrawBordersManager(BoxInfo boxInfo, RectangleF backArea, IDrawingCanvas canvas, bool handleTop = true, bool handleBottom = true)
        {
            _boxInfo = boxInfo;
            _backArea = backArea;
            _canvas = canvas;

            // An empty box leaves the delegate list empty, so ProcessDrawBorders draws nothing.
            if (_boxInfo.IsEmpty)
            {
                return;
            }

            float w = _boxInfo.BorderWidths[3];
            if (w > 0)
                _sideBorders.Add(DrawLeftBorder);

            w = boxInfo.BorderWidths[0];
            // handleTop and handleBottom let a caller leave out the top or bottom edge. With
            // either one false, the list holds at most three sides, so the single-rectangle path
            // in ProcessDrawBorders cannot run.
            if (w > 0 && handleTop)
                _sideBorders.Add(DrawTopBorder);

            w = _boxInfo.BorderWidths[1];
            if (w > 0)
                _sideBorders.Add(DrawRightBorder);

            w = _boxInfo.BorderWidths[2];
            if (handleBottom && w > 0)
                _sideBorders.Add(DrawBottomBorder);
        }

        /// <summary>
        /// Creates manager for drawing borders for box with complex inlines
        /// </summary>
        public DrawBordersManager(BoxInfo boxInfo, RectangleF backArea, IDrawingCanvas canvas, bool leftToRight, bool isFirstBoxOfInlineElement, bool isLastBoxOfInlineElement)
        {
            _boxInfo = boxInfo;
            _backArea = backArea;
            _canvas = canvas;

            if (_boxInfo.IsEmpty)
            {
                return;
            }

            // The left edge belongs to the visually leftmost box of the inline element: the first
            // box in left-to-right text and the last box in right-to-left text. For a
            // right-to-left element split into three boxes, only the third box gets a left border
            // and only the first gets a right border.
            if (leftToRight && isFirstBoxOfInlineElement || !leftToRight && isLastBoxOfInlineElement)
            {
                if (_boxInfo.BorderWidths[3] > 0)
                    _sideBorders.Add(DrawLeftBorder);
            }

            if (leftToRight && isLastBoxOfInlineElement || !leftToRight && isFirstBoxOfInlineElement)
            {
                if (_boxInfo.BorderWidths[1] > 0)
                    _sideBorders.Add(DrawRightBorder);
            }

            // Top and bottom edges go on every box of the inline element, not only the first or
            // last.
            if (boxInfo.BorderWidths[0] > 0)
                _sideBorders.Add(DrawTopBorder);
            if (_boxInfo.BorderWidths[2] > 0)
                _sideBorders.Add(DrawBottomBorder);
        }

        /// <summary>
        /// Draws borders around backArea
        /// </summary>
        public void ProcessDrawBorders()
        {
            //Do fast drawing without additional calculations  for case when box has solid equal borders
            if (_sideBorders.Count == 4 && _boxInfo.BorderWidths.All(w => w == _boxInfo.BorderWidths[0]) &&
                _boxInfo.BorderColors.All(c => c == _boxInfo.BorderColors[0]))
            {
                // Equal widths and colors are not enough on their own; mixed styles fall through
                // to the per-side loop below.
                if (_boxInfo.BorderStyles.All(s => s == BorderStyle.Solid))
                {
                    using (var pen = _canvas.CreatePen(_boxInfo.BorderColors[0], _boxInfo.BorderWidths[0]))
                    {
                        var rectForBorder = _backArea;
                        // Inflating by minus half the width pulls each edge inward so the centered
                        // pen stroke stays inside backArea. A 100×50 area at (0,0) with width 4
                        // becomes (2,2,96,46), and the stroke covers 0 to 4 on each side.
                        rectForBorder.Inflate(new SizeF(-_boxInfo.BorderWidths[0] / 2, -_boxInfo.BorderWidths[0] / 2));
                        _canvas.DrawRectangle(pen, rectForBorder);
                    }
                    return;
                }
            }

            // In the general path, each registered side is drawn by its own style drawer, in
            // constructor order.
            foreach (var f in _sideBorders)
            {
                f.Invoke(_backArea, _boxInfo, _canvas);
            }
        }
    }
}
