/*
 * Computes coordinates for a slanted border drawn as two parallel strokes one unit apart. Straight
 * edges take one start and end point from the engine's CalcNormalLayout and duplicate it, with the
 * first copy shifted by -1 across the edge. Diagonals do the same with CalcNormalDiagonalLayout
 * and add four-entry clip offsets driven by how thick the surrounding edges are drawn. The arrays
 * hold consecutive start/end pairs, first the shifted stroke and then the original.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.Spreadsheet.UI
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class SlantedLinelayout
    {
        public SlantedLinelayout()
        {
        }

        public static void Layout(BorderLayoutEngine borderLineLayoutEngine, BordersIndex bordersIndex, BorderLine mainLine, BorderLine previousLine, BorderLine nextLine, BorderLine previousBreaker1, BorderLine previousBreaker2, BorderLine nextBreaker1, BorderLine nextBreaker2, out double[] xData, out double[] yData)
        {
            // Top and Bottom go to LayoutHorizontal; every other index goes to LayoutVertical.
            if (bordersIndex == BordersIndex.Top || bordersIndex == BordersIndex.Bottom)
            {
                LayoutHorizontal(borderLineLayoutEngine, bordersIndex, mainLine, previousLine, nextLine, previousBreaker1, previousBreaker2, nextBreaker1, nextBreaker2,
                        out xData, out yData);
            }
            else
            {
                LayoutVertical(borderLineLayoutEngine, bordersIndex, mainLine, previousLine, nextLine, previousBreaker1, previousBreaker2, nextBreaker1, nextBreaker2,
                        out xData, out yData);
            }
        }

        public static void LayoutDiagonal(bool isUp, BorderLine mainLine, BorderLine topLine, BorderLine bottomLine, BorderLine leftLine, BorderLine rightLine, out double[] xData, out double[] yData, out double[] clipOffsetXData, out double[] clipOffsetYData)
        {
            double x1, y1, x2, y2;
            BorderLayoutEngine.CalcNormalDiagonalLayout(isUp, mainLine, topLine, bottomLine, leftLine, rightLine, out x1, out x2, out y1, out y2);

            xData = new Double[] { x1, x2, x1, x2 };
            // The second stroke uses the engine's endpoints and the first is the same segment
            // moved by -1 in Y. For example, y1 = 0 and y2 = 20 give {-1, 19, 0, 20}.
            yData = new Double[] { y1 - 1, y2 - 1, y1, y2 };

            BorderLineData leftBorderLine = BorderLayoutEngine.GetBorderLineData(ref leftLine);
            BorderLineData rightBorderLine = BorderLayoutEngine.GetBorderLineData(ref rightLine);
            BorderLineData bottomBorderLine = BorderLayoutEngine.GetBorderLineData(ref bottomLine);
            BorderLineData topBorderLine = BorderLayoutEngine.GetBorderLineData(ref topLine);
            if (isUp)
            {
                int leftOffset = 0;
                // These three take leftOffset's value before it changes, so each starts at 0.
                // topOffset and bottomOffset are never changed later in this branch and stay 0.
                int rightOffset = leftOffset, topOffset = leftOffset, bottomOffset = leftOffset;
                if (leftBorderLine.DrawingThickness > 1)
                {
                    leftOffset = 1;
                }

                if (rightBorderLine.DrawingThickness > 1)
                {
                    rightOffset = -2;
                }

                int topOffsetY = 0;
                // Likewise leftOffsetX and rightOffsetX stay 0. Only topOffsetY and bottomOffsetY
                // react to edge thickness, becoming 1 and -2 when that edge's DrawingThickness
                // exceeds 1.
                int leftOffsetX = topOffsetY, rightOffsetX = topOffsetY, bottomOffsetY = topOffsetY;
                if (topBorderLine.DrawingThickness > 1)
                {
                    topOffsetY = 1;
                }

                if (bottomBorderLine.DrawingThickness > 1)
                {
                    bottomOffsetY = -2;
                }

                // For up diagonals the four slots are ordered left, top, bottom, right in both
                // arrays. For example, thick left and top edges give clipOffsetXData {1, 0, 0, 0}
                // and clipOffsetYData {0, 1, 0, 0}.
                clipOffsetXData = new double[] { leftOffset, topOffset, bottomOffset, rightOffset };
                clipOffsetYData = new double[] { leftOffsetX, topOffsetY, bottomOffsetY, rightOffsetX };
            }
            else
            {
                int leftOffset = 0;
                int rightOffset = leftOffset, topOffset = leftOffset, bottomOffset = leftOffset;
                if (leftBorderLine.DrawingThickness > 1)
                {
                    leftOffset = 1;
                }

                if (rightBorderLine.DrawingThickness > 1)
                {
                    rightOffset = -2;
                }

                int topOffsetY = 0;
                int leftOffsetX = topOffsetY, rightOffsetX = topOffsetY, bottomOffsetY = topOffsetY;
                if (topBorderLine.DrawingThickness > 1)
                {
                    topOffsetY = 1;
                }

                if (bottomBorderLine.DrawingThickness > 1)
                {
                    bottomOffsetY = -2;
                }

                // For down diagonals the X slots are ordered top, right, left, bottom and the Y
                // slots left, right, top, bottom. Thick left and top edges therefore give {0, 0,
                // 1, 0} for both arrays.
                clipOffsetXData = new double[] { topOffset, rightOffset, leftOffset, bottomOffset };
                clipOffsetYData = new double[] { leftOffsetX, rightOffsetX, topOffsetY, bottomOffsetY };
            }
        }

        public static void LayoutHorizontal(BorderLayoutEngine borderLineLayoutEngine, BordersIndex bordersIndex, BorderLine mainLine, BorderLine previousLine, BorderLine nextLine, BorderLine previousBreaker1, BorderLine previousBreaker2, BorderLine nextBreaker1, BorderLine nextBreaker2, out double[] xData, out double[] yData)
        {
            double x1, y1, x2, y2;

            borderLineLayoutEngine.CalcNormalLayout(bordersIndex, mainLine, previousLine, nextLine, previousBreaker1, previousBreaker2, nextBreaker1, nextBreaker2,
                out x1, out x2, out y1, out y2);

            // For horizontal edges the two strokes share their X range, and the first one sits one
            // unit lower in Y than the engine's segment.
            xData = new Double[] { x1, x2, x1, x2 };
            yData = new Double[] { y1 - 1, y2 - 1, y1, y2 };
        }

        public static void LayoutVertical(BorderLayoutEngine borderLineLayoutEngine, BordersIndex bordersIndex, BorderLine mainLine, BorderLine previousLine, BorderLine nextLine, BorderLine previousBreaker1, BorderLine previousBreaker2, BorderLine nextBreaker1, BorderLine nextBreaker2, out double[] xData, out double[] yData)
        {
            double x1, y1, x2, y2;

            borderLineLayoutEngine.CalcNormalLayout(bordersIndex, mainLine, previousLine, nextLine, previousBreaker1, previousBreaker2, nextBreaker1, nextBreaker2,
                out x1, out x2, out y1, out y2);

            // For vertical edges the duplicate is shifted by -1 in X instead, and both strokes
            // share the same Y range.
            xData = new Double[] { x1 - 1, x2 - 1, x1, x2 };
            yData = new Double[] { y1, y2, y1, y2 };
        }
    }
}
