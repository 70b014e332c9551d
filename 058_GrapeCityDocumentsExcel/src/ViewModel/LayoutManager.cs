/*
 * Computes where border lines start and end, lengthening or shortening each end depending on the
 * lines that meet it there. CellBorderSet carries a segment's bounds, the line being drawn
 * (Center), and the neighbouring lines: Left, TopLeft and BottomLeft are used at the start end,
 * and Top, Right and Bottom at the far end. BorderExtentCalculator reads these and looks up widths
 * through BorderStyleProvider with its custom-style table and printing flag. GetBorderBox returns
 * one segment. GetDiagonalBounds returns two parallel segments spaced by the center line's
 * secondary width, whose ends are adjusted by GetEdgeOffset.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.ViewModel
{
    /// <summary>
    /// Data for one border segment; a Bounds with zero height marks a horizontal segment, and any
    /// other height a vertical one (see GetBorderBox).
    /// </summary>
    internal class CellBorderSet
    {
        private DoubleRect bounds;
        private BorderLine2 center;
        private BorderLine2 top;
        private BorderLine2 right;
        private BorderLine2 bottom;
        private BorderLine2 left;
        private BorderLine2 topLeft;
        private BorderLine2 bottomLeft;

        public DoubleRect Bounds
        {
            get => this.bounds;
            set => this.bounds = value;
        }

        public BorderLine2 Center
        {
            get => this.center;
            set => this.center = value;
        }

        public BorderLine2 Top
        {
            get => this.top;
            set => this.top = value;
        }

        public BorderLine2 Right
        {
            get => this.right;
            set => this.right = value;
        }

        public BorderLine2 Bottom
        {
            get => this.bottom;
            set => this.bottom = value;
        }

        public BorderLine2 Left
        {
            get => this.left;
            set => this.left = value;
        }

        public BorderLine2 TopLeft
        {
            get => this.topLeft;
            set => this.topLeft = value;
        }

        public BorderLine2 BottomLeft
        {
            get => this.bottomLeft;
            set => this.bottomLeft = value;
        }

        public CellBorderSet()
        {
        }
    }

    internal class BorderExtentCalculator
    {
        /// <summary>
        /// GetDiagonalBounds treats any mode other than ModeHorizontal as vertical.
        /// </summary>
        public const int ModeHorizontal = 0;
        public const int ModeVertical = 1;

        /// <summary>
        /// Passed to BorderStyleProvider with every style lookup, as is customStyles.
        /// </summary>
        private readonly bool isPrinting;
        private readonly Dictionary<BorderLineStyle, CustomBorderStyle> customStyles;

        public BorderExtentCalculator(bool isPrinting, Dictionary<BorderLineStyle, CustomBorderStyle> customStyles)
        {
            this.isPrinting = isPrinting;
            this.customStyles = customStyles;
        }

        /// <summary>
        /// A zero-height Bounds gives a horizontal segment along Top whose x ends move; any other
        /// height gives a vertical segment along Left whose y ends move. The start is Left/Top
        /// minus the offset and the end is Right/Bottom plus it, so a positive offset lengthens the
        /// segment and a negative one shortens it.
        /// </summary>
        public void GetBorderBox(CellBorderSet cell, out double x1, out double y1, out double x2, out double y2)
        {
            if (cell.Bounds.Height == 0)
            {
                DoubleRect bounds = cell.Bounds;
                y1 = y2 = bounds.Top;
                bounds = cell.Bounds;
                x1 = bounds.Left - this.GetCornerOffset(cell.Center, cell.Left, cell.TopLeft, cell.BottomLeft);
                bounds = cell.Bounds;
                x2 = bounds.Right + this.GetCornerOffset(cell.Center, cell.Top, cell.Right, cell.Bottom);
            }
            else
            {
                DoubleRect bounds = cell.Bounds;
                x1 = x2 = bounds.Left;
                bounds = cell.Bounds;
                y1 = bounds.Top - this.GetCornerOffset(cell.Center, cell.Left, cell.TopLeft, cell.BottomLeft);
                bounds = cell.Bounds;
                y2 = bounds.Bottom + this.GetCornerOffset(cell.Center, cell.Top, cell.Right, cell.Bottom);
            }
        }

        /// <summary>
        /// Offset for one end of the segment. With no double lines, if center beats all three by
        /// BorderLine2's &gt; operator, the end grows by half the wider of second and third;
        /// otherwise it shrinks by that much, so widths 2 and 4 give +2 or -2. Two or more double
        /// lines shrink the end by 1.5 times the secondary width of the last double line found.
        /// </summary>
        private double GetCornerOffset(BorderLine2 center, BorderLine2 first, BorderLine2 second, BorderLine2 third)
        {
            int count = 0;
            BorderLine2 doubleLine = null;
            if (IsDouble(first))
            {
                count++;
                doubleLine = first;
            }

            if (IsDouble(second))
            {
                count++;
                doubleLine = second;
            }

            if (IsDouble(third))
            {
                count++;
                doubleLine = third;
            }

            double offset = 0;
            if (count >= 2)
            {
                double spacing = BorderStyleProvider.GetBorderStyle(this.customStyles, doubleLine, this.isPrinting).SecondaryWidth;
                offset = -1.5 * spacing;
            }
            else if (count == 1)
            {
                // Exactly one double line: a double first line always shrinks the end; otherwise
                // center is compared only with first.
                if (IsDouble(first))
                {
                    offset = -(this.GetMaxWidth(second, third) / 2);
                }
                else if (center > first)
                {
                    offset = this.GetMaxWidth(second, third) / 2;
                }
                else
                {
                    offset = -(this.GetMaxWidth(second, third) / 2);
                }
            }
            else if ((center > first) && (center > second) && (center > third))
            {
                offset = this.GetMaxWidth(second, third) / 2;
            }
            else
            {
                offset = -(this.GetMaxWidth(second, third) / 2);
            }

            return offset;
        }

        public void GetDiagonalBounds(CellBorderSet cell, int mode, out double x1, out double y1, out double x2, out double y2, out double x3, out double y3, out double x4, out double y4, out double distance)
        {
            // The gap between the two parallel lines comes from the center line's own style.
            double spacing = BorderStyleProvider.GetBorderStyle(this.customStyles, cell.Center, this.isPrinting).SecondaryWidth;
            // Horizontal: the lines run at Top - spacing and Top + spacing. The upper line passes
            // TopLeft and Right to GetEdgeOffset as the checked-first neighbour, and the lower
            // line passes BottomLeft and Bottom.
            if (mode == ModeHorizontal)
            {
                DoubleRect bounds;
                bounds = cell.Bounds;
                y1 = y2 = bounds.Top - spacing;

                bounds = cell.Bounds;
                x1 = bounds.Left - this.GetEdgeOffset(cell.Center, cell.Left, cell.TopLeft, cell.BottomLeft, spacing);
                bounds = cell.Bounds;
                x2 = bounds.Right + this.GetEdgeOffset(cell.Center, cell.Top, cell.Right, cell.Bottom, spacing);

                bounds = cell.Bounds;
                y3 = y4 = bounds.Top + spacing;

                bounds = cell.Bounds;
                x3 = bounds.Left - this.GetEdgeOffset(cell.Center, cell.Left, cell.BottomLeft, cell.TopLeft, spacing);
                bounds = cell.Bounds;
                x4 = bounds.Right + this.GetEdgeOffset(cell.Center, cell.Top, cell.Bottom, cell.Right, spacing);

                // How far apart the two start points are along the line direction.
                distance = Math.Abs(x1 - x3);
            }
            else
            {
                // Vertical: the same scheme turned sideways, with lines at Left - spacing and Left
                // + spacing and the y ends moving.
                DoubleRect bounds;
                bounds = cell.Bounds;
                x1 = x2 = bounds.Left - spacing;

                bounds = cell.Bounds;
                y1 = bounds.Top - this.GetEdgeOffset(cell.Center, cell.Left, cell.TopLeft, cell.BottomLeft, spacing);
                bounds = cell.Bounds;
                y2 = bounds.Bottom + this.GetEdgeOffset(cell.Center, cell.Top, cell.Right, cell.Bottom, spacing);

                bounds = cell.Bounds;
                x3 = x4 = bounds.Left + spacing;
                bounds = cell.Bounds;
                y3 = bounds.Top - this.GetEdgeOffset(cell.Center, cell.Left, cell.BottomLeft, cell.TopLeft, spacing);
                bounds = cell.Bounds;
                y4 = bounds.Bottom + this.GetEdgeOffset(cell.Center, cell.Top, cell.Bottom, cell.Right, spacing);

                distance = Math.Abs(y1 - y3);
            }
        }

        /// <summary>
        /// Checks second, then first, then third for a double line and uses the first match.
        /// Example with spacing 2: a double second line gives -1 when center wins and -3 otherwise,
        /// and a double third line gives +3 or +1. A double first line, or no double line, uses
        /// half the wider of second and third, and only the double-first case can make that
        /// positive.
        /// </summary>
        public double GetEdgeOffset(BorderLine2 center, BorderLine2 first, BorderLine2 second, BorderLine2 third, double spacing)
        {
            double offset;
            if (BorderExtentCalculator.IsDouble(second))
            {
                if (center > second)
                {
                    offset = -0.5 * spacing;
                }
                else
                {
                    offset = -1.5 * spacing;
                }
            }
            else if (BorderExtentCalculator.IsDouble(first))
            {
                if (center > first)
                {
                    offset = this.GetMaxWidth(second, third) / 2;
                }
                else
                {
                    offset = -(this.GetMaxWidth(second, third) / 2);
                }
            }
            else if (BorderExtentCalculator.IsDouble(third))
            {
                if (center > third)
                {
                    offset = 1.5 * spacing;
                }
                else
                {
                    offset = 0.5 * spacing;
                }
            }
            else
            {
                offset = -(this.GetMaxWidth(second, third) / 2);
            }

            return offset;
        }

        /// <summary>
        /// A null line counts as not double.
        /// </summary>
        private static bool IsDouble(BorderLine2 line)
        {
            return (line != null) && (line.Style == BorderLineStyle3.Double);
        }

        /// <summary>
        /// Returns the larger TotalWidth of the two lines; a null line counts as 0, so two nulls
        /// give 0.
        /// </summary>
        private double GetMaxWidth(BorderLine2 first, BorderLine2 second)
        {
            double width = 0;
            if (first != null)
            {
                width = BorderStyleProvider.GetBorderStyle(this.customStyles, first, this.isPrinting).TotalWidth;
            }

            if (second != null)
            {
                double secondWidth = BorderStyleProvider.GetBorderStyle(this.customStyles, second, this.isPrinting).TotalWidth;
                if (secondWidth > width)
                {
                    width = secondWidth;
                }
            }

            return width;
        }
    }
}
