/*
 * Computes line coordinates for a single-stroke border. Straight edges get a start and end point
 * from a BorderLayoutEngine instance. Diagonals get endpoints from the engine's static diagonal
 * routine, plus clip offsets based on how thick the surrounding edges are drawn. Every method
 * fills two-element arrays, start then end, of the kind CellBorderData keeps as XData and YData,
 * and LayoutDiagonal also fills the two clip-offset arrays. Layout picks the horizontal or
 * vertical method from the side being laid out.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.Spreadsheet.UI
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class DefaultLineLayout
    {
        public DefaultLineLayout()
        {
        }

        /// <summary>
        /// Endpoints come from CalcNormalDiagonalLayout, whose outputs are ordered x1, x2, y1, y2.
        /// Clip offsets start at -1 for left and top and at 0 for right and bottom. An edge whose
        /// DrawingThickness exceeds 1 moves its offset to 0 for left or top and to -2 for right or
        /// bottom. For example, an up diagonal with thick left and bottom edges gives
        /// clipOffsetXData {0, 0} and clipOffsetYData {-2, -1}.
        /// </summary>
        public static void LayoutDiagonal(bool isUp, BorderLine mainLine, BorderLine topLine, BorderLine bottomLine, BorderLine leftLine, BorderLine rightLine, out double[] xData, out double[] yData, out double[] clipOffsetXData, out double[] clipOffsetYData)
        {
            double x1, y1, x2, y2;
            BorderLayoutEngine.CalcNormalDiagonalLayout(isUp, mainLine, topLine, bottomLine, leftLine, rightLine, out x1, out x2, out y1, out y2);

            xData = new Double[] { x1, x2 };
            yData = new Double[] { y1, y2 };


            BorderLineData leftBorderLine = BorderLayoutEngine.GetBorderLineData(ref leftLine);
            BorderLineData rightBorderLine = BorderLayoutEngine.GetBorderLineData(ref rightLine);
            BorderLineData bottomBorderLine = BorderLayoutEngine.GetBorderLineData(ref bottomLine);
            BorderLineData topBorderLine = BorderLayoutEngine.GetBorderLineData(ref topLine);
            if (isUp)
            {
                int leftOffsetX = -1, rightOffsetX = 0, topOffsetY = -1, bottomOffsetY = 0;
                if (leftBorderLine.DrawingThickness > 1)
                {
                    leftOffsetX = 0;
                }

                if (rightBorderLine.DrawingThickness > 1)
                {
                    rightOffsetX = -2;
                }

                if (topBorderLine.DrawingThickness > 1)
                {
                    topOffsetY = 0;
                }

                if (bottomBorderLine.DrawingThickness > 1)
                {
                    bottomOffsetY = -2;
                }
                clipOffsetXData = new double[] { leftOffsetX, rightOffsetX };
                // Up diagonals list the bottom offset first; the down branch lists top first. This
                // is the only difference between the two branches.
                clipOffsetYData = new double[] { bottomOffsetY, topOffsetY };
            }
            else
            {
                int leftOffsetX = -1, rightOffsetX = 0, topOffsetY = -1, bottomOffsetY = 0;

                if (leftBorderLine.DrawingThickness > 1)
                {
                    leftOffsetX = 0;
                }

                if (rightBorderLine.DrawingThickness > 1)
                {
                    rightOffsetX = -2;
                }

                if (topBorderLine.DrawingThickness > 1)
                {
                    topOffsetY = 0;
                }

                if (bottomBorderLine.DrawingThickness > 1)
                {
                    bottomOffsetY = -2;
                }
                clipOffsetXData = new double[] { leftOffsetX, rightOffsetX };
                clipOffsetYData = new double[] { topOffsetY, bottomOffsetY };
            }
        }

        /// <summary>
        /// Top and Bottom go to LayoutHorizontal; every other index, including Left and Right, goes
        /// to LayoutVertical.
        /// </summary>
        public static void Layout(BorderLayoutEngine borderLineLayoutEngine,
            BordersIndex bordersIndex, BorderLine mainLine, BorderLine previousLine, BorderLine nextLine,
            BorderLine previousBreaker1, BorderLine previousBreaker2, BorderLine nextBreaker1, BorderLine nextBreaker2,
            out double[] xData, out double[] yData)
        {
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

        /// <summary>
        /// The engine returns its outputs in the order startX, endX, startY, endY, which is why the
        /// out arguments are not in x/y pairs. They are regrouped here as {startX, endX} and
        /// {startY, endY}.
        /// </summary>
        public static void LayoutHorizontal(BorderLayoutEngine borderLineLayoutEngine,
            BordersIndex bordersIndex, BorderLine mainLine, BorderLine previousLine, BorderLine nextLine,
            BorderLine previousBreaker1, BorderLine previousBreaker2, BorderLine nextBreaker1, BorderLine nextBreaker2,
            out double[] xData, out double[] yData)
        {
            double startX, startY, endX, endY;

            borderLineLayoutEngine.CalcNormalLayout(bordersIndex, mainLine, previousLine, nextLine, previousBreaker1, previousBreaker2, nextBreaker1, nextBreaker2,
                out startX, out endX, out startY, out endY);

            xData = new Double[] { startX, endX };
            yData = new Double[] { startY, endY };
        }

        /// <summary>
        /// Builds the arrays exactly as LayoutHorizontal does from the same engine call. Any
        /// difference between horizontal and vertical results therefore comes from how the engine
        /// handles bordersIndex.
        /// </summary>
        public static void LayoutVertical(BorderLayoutEngine borderLineLayoutEngine,
            BordersIndex bordersIndex, BorderLine mainLine, BorderLine previousLine, BorderLine nextLine,
            BorderLine previousBreaker1, BorderLine previousBreaker2, BorderLine nextBreaker1, BorderLine nextBreaker2,
            out double[] xData, out double[] yData)
        {
            double startX, startY, endX, endY;

            borderLineLayoutEngine.CalcNormalLayout(bordersIndex, mainLine, previousLine, nextLine, previousBreaker1, previousBreaker2, nextBreaker1, nextBreaker2,
                out startX, out endX, out startY, out endY);

            xData = new Double[] { startX, endX };
            yData = new Double[] { startY, endY };

            var xLine = BorderLayoutEngine.GetBorderLineData(mainLine);
        }
    }
}
