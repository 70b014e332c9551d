/*
 * Computes coordinates for a double border drawn as three parallel strokes. For straight edges it
 * asks the engine's CalcDoubleLayout for a centre line and for per-stroke coordinates along the
 * edge. It then places the three strokes across the edge at the centre and one LineWidth to each
 * side. The neighbouring cells' diagonal lines are also passed to the engine for straight edges.
 * Diagonals are handed entirely to the static CalcDoubleDiagonalLayout, which also supplies the
 * clip offsets. The arrays hold consecutive start/end pairs, one pair per stroke.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.Spreadsheet.UI
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class DoubleLineLayout
    {
        public DoubleLineLayout()
        {
        }

        /// <summary>
        /// Unlike the single-line layout, the clip offsets come straight from the engine and
        /// neighborLine is an extra input. The endpoints are regrouped from x1, x2, y1, y2 order
        /// into {x1, x2} and {y1, y2}.
        /// </summary>
        public static void LayoutDiagonal(bool isUp, BorderLine mainLine, BorderLine topLine, BorderLine bottomLine, BorderLine leftLine, BorderLine rightLine, BorderLine neighborLine, out Double[] xData, out Double[] yData, out Double[] clipOffsetXData, out Double[] clipOffsetYData)
        {
            double x1, y1, x2, y2;
            BorderLayoutEngine.CalcDoubleDiagonalLayout(isUp, mainLine, topLine, bottomLine, leftLine, rightLine, neighborLine, out x1, out x2, out y1, out y2, out clipOffsetXData, out clipOffsetYData);
            xData = new Double[] { x1, x2 };
            yData = new Double[] { y1, y2 };
        }


        public static void Layout(BorderLayoutEngine borderLineLayoutEngine,
            BordersIndex bordersIndex, BorderLine mainLine, BorderLine previousLine, BorderLine nextLine,
            BorderLine previousBreaker1, BorderLine previousBreaker2, BorderLine nextBreaker1, BorderLine nextBreaker2,
            BorderLine previousDiagonalDown, BorderLine previousDiagonalUp, BorderLine nextDiagonalDown, BorderLine nextDiagonalUp,
            out double[] xData, out double[] yData)
        {
            // Top and Bottom go to LayoutHorizontal; every other index goes to LayoutVertical.
            if (bordersIndex == BordersIndex.Top || bordersIndex == BordersIndex.Bottom)
            {
                LayoutHorizontal(borderLineLayoutEngine, bordersIndex, mainLine, previousLine, nextLine, previousBreaker1, previousBreaker2, nextBreaker1, nextBreaker2,
                    previousDiagonalDown, previousDiagonalUp, nextDiagonalDown, nextDiagonalUp,
                    out xData, out yData);
            }
            else
            {
                LayoutVertical(borderLineLayoutEngine, bordersIndex, mainLine, previousLine, nextLine, previousBreaker1, previousBreaker2, nextBreaker1, nextBreaker2,
                    previousDiagonalDown, previousDiagonalUp, nextDiagonalDown, nextDiagonalUp,
                    out xData, out yData);
            }
        }

        public static void LayoutHorizontal(BorderLayoutEngine borderLineLayoutEngine,
            BordersIndex bordersIndex, BorderLine mainLine, BorderLine previousLine, BorderLine nextLine,
            BorderLine previousBreaker1, BorderLine previousBreaker2, BorderLine nextBreaker1, BorderLine nextBreaker2,
            BorderLine previousDiagonalDown, BorderLine previousDiagonalUp, BorderLine nextDiagonalDown, BorderLine nextDiagonalUp,
            out double[] xData, out double[] yData)
        {
            double startX, endX, startY, endY;
            double firstStartX, secondStartX, thirdStartX;
            double firstEndX, secondEndX, thirdEndX;
            double firstStartY, secondStartY, thirdStartY;
            double firstEndY, secondEndY, thirdEndY;

            borderLineLayoutEngine.CalcDoubleLayout(bordersIndex, mainLine, previousLine, nextLine, previousBreaker1, previousBreaker2, nextBreaker1, nextBreaker2,
                previousDiagonalDown, previousDiagonalUp, nextDiagonalDown, nextDiagonalUp,
                out startX, out endX, out startY, out endY, out firstStartX, out secondStartX, out thirdStartX, out firstEndX, out secondEndX, out thirdEndX, out firstStartY, out secondStartY, out thirdStartY, out firstEndY, out secondEndY, out thirdEndY);

            // Along the edge each stroke uses its own start and end X from the engine, so the
            // three strokes can differ in length.
            xData = new Double[]
            {
                firstStartX, firstEndX,
                secondStartX, secondEndX,
                thirdStartX, thirdEndX,
            };

            var lineWidth = borderLineLayoutEngine.LineWidth;

            // Across the edge the strokes sit at the centre Y and one LineWidth to either side.
            // For example, startY = endY = 20 with LineWidth 1 gives {19, 19, 20, 20, 21, 21} for
            // the first, middle and last stroke.
            yData = new Double[]
            {
                startY - lineWidth, endY - lineWidth,
                startY, endY,
                startY + lineWidth, endY + lineWidth,
            };
        }

        public static void LayoutVertical(BorderLayoutEngine borderLineLayoutEngine,
            BordersIndex bordersIndex, BorderLine mainLine, BorderLine previousLine, BorderLine nextLine,
            BorderLine previousBreaker1, BorderLine previousBreaker2, BorderLine nextBreaker1, BorderLine nextBreaker2,
            BorderLine previousDiagonalDown, BorderLine previousDiagonalUp, BorderLine nextDiagonalDown, BorderLine nextDiagonalUp,
            out double[] xData, out double[] yData)
        {
            double startX, endX, startY, endY;
            double firstStartX, secondStartX, thirdStartX;
            double firstEndX, secondEndX, thirdEndX;
            double firstStartY, secondStartY, thirdStartY;
            double firstEndY, secondEndY, thirdEndY;

            borderLineLayoutEngine.CalcDoubleLayout(bordersIndex, mainLine, previousLine, nextLine, previousBreaker1, previousBreaker2, nextBreaker1, nextBreaker2,
                previousDiagonalDown, previousDiagonalUp, nextDiagonalDown, nextDiagonalUp,
                out startX, out endX, out startY, out endY, out firstStartX, out secondStartX, out thirdStartX, out firstEndX, out secondEndX, out thirdEndX, out firstStartY, out secondStartY, out thirdStartY, out firstEndY, out secondEndY, out thirdEndY);

            var lineWidth = borderLineLayoutEngine.LineWidth;
            // Mirror of the horizontal case: the strokes sit at the centre X and one LineWidth to
            // either side. For example, startX = endX = 5 with LineWidth 2 gives {3, 3, 5, 5, 7,
            // 7}.
            xData = new Double[]
            {
                startX - lineWidth, endX - lineWidth,
                startX, endX,
                startX + lineWidth, endX + lineWidth
            };

            // Along the edge each stroke takes its own start and end Y, in the same stroke order
            // as xData.
            yData = new Double[]
            {
                firstStartY, firstEndY,
                secondStartY, secondEndY,
                thirdStartY, thirdEndY,
            };
        }
    }
}
