/*
 * Works out, in twips, how far the borders of each grid inside a layout area spread beyond the
 * grid's content, vertically and horizontally, and sums these over the grids. For each grid,
 * GridBorderDropCalculator walks the cells row by row. For each cell, CellBorderDropCalculator
 * takes the wider visible border of that cell or its neighbour on each side, and the grid's outer
 * border is merged in on the first and last rows and columns. Each drop is half of top plus
 * bottom, or half of left plus right. A negative start offset taken from the grid's outer border
 * is then added, and BorderDrop keeps only positive totals.
 */
using GrapeCity.QuaveRen.Export.Html.Page.Tools;
using HtmlUtils = GrapeCity.QuaveRen.Core.Export.Html.Page.Styling.HtmlStyleHelper;
using GrapeCity.QuaveRen.Extensibility.Layout;
using System.Linq;

namespace GrapeCity.QuaveRen.Core.Export.Html.Page.Tools
{
    internal static class BorderDropCalculator
    {
        /// <summary>
        /// Children that are not IGrid add nothing, so an area with no grid children yields a drop
        /// of (0, 0). The drops of several grids are added, not maxed.
        /// </summary>
        internal static BorderDrop GetBorderDrop(ILayoutArea children)
        {
            var vertical = 0f;
            var horizontal = 0f;
            foreach (var child in children.Children)
            {
                if (!(child is IGrid grid)) continue;
                var ret = GridBorderDropCalculator.CalculateBorderDrop(grid);
                vertical += ret.Vertical;
                horizontal += ret.Horizontal;
            }
            return new BorderDrop(vertical, horizontal);
        }

        /// <summary>
        /// Holds the final drops; each value is zero unless a positive number was passed in.
        /// </summary>
        internal class BorderDrop
        {
            /// <summary>
            /// A zero or negative total, which the negative start offset in CalculateBorderDrop can
            /// produce, leaves the property at its default of 0.
            /// </summary>
            public BorderDrop(float vertical, float horizontal)
            {
                if (vertical > 0f)
                {
                    Vertical = vertical;
                }
                if (horizontal > 0f)
                {
                    Horizontal = horizontal;
                }
            }

            internal float Vertical { get; }

            internal float Horizontal { get; }
        }

        internal static class GridBorderDropCalculator
        {
            /// <summary>
            /// Returns the largest per-row vertical and horizontal drop, each plus the negative
            /// half of the grid's outer border. A grid with zero rows skips the loops and returns
            /// only those offsets, which are never positive, so the result is (0, 0).
            /// </summary>
            internal static BorderDrop CalculateBorderDrop(IGrid grid)
            {
                if (grid == null) throw new System.ArgumentNullException(nameof(grid));
                var rowCount = grid.Rows;
                var columnCount = grid.Columns;

                if (rowCount < 0 || columnCount < 0) return new BorderDrop(0, 0);

                var layoutArea = grid as ILayoutArea;

                var gridBorder = HtmlUtils.GetGridBorder(layoutArea);
                var horizontalDrop = 0f;
                var verticalDrop = 0f;
                // Both start offsets are zero or negative and reduce the final drops; with a
                // 20-twip left and right border on a grid that is not last horizontally, startLeft
                // is -(20 + 20) / 2 = -20.
                var startLeft = GetInitialOffset(gridBorder.Left, gridBorder.Right, layoutArea.IsLastHorizontally);
                var startTop = GetInitialOffset(gridBorder.Top, gridBorder.Bottom, layoutArea.IsLastVertically);

                for (var r = 0; r < rowCount; r++)
                {
                    // maxCellBorder and mostBorderWidth restart for each row, so one row's borders
                    // never leak into the next.
                    var maxCellBorder = 0f;
                    var mostBorderWidth = default(HtmlUtils.Border<float>);
                    for (var c = 0; c < columnCount; c++)
                    {
                        var cel = grid.GetCellAt(r, c);
                        // Empty positions are skipped and leave the row's running values
                        // unchanged.
                        if (cel == null) continue;
                        // Top and Bottom of mostBorderWidth keep the row's maximum across cells,
                        // while Left and Right are cleared inside the call and reflect the current
                        // cell only.
                        mostBorderWidth = GetCellMaxBorder(grid, cel, r, c, mostBorderWidth);
                        // This is reassigned for every cell, so after the loop it holds the
                        // horizontal drop of the row's last non-null cell.
                        maxCellBorder = CalculateHorizontalDrop(gridBorder, mostBorderWidth, c == 0, c == columnCount - 1);
                    }
                    // Example: on the first row, with a grid top of 30 and a row max of top 10 and
                    // bottom 20, the merged border is top 30 and bottom 20, so the drop is (30 +
                    // 20) / 2 = 25.
                    var verticalOffset = CalculateVerticalDrop(gridBorder, mostBorderWidth, r == 0, r == rowCount - 1);
                    verticalDrop = verticalOffset > verticalDrop ? verticalOffset : verticalDrop;
                    horizontalDrop = maxCellBorder > horizontalDrop ? maxCellBorder : horizontalDrop;
                }

                return new BorderDrop(verticalDrop + startTop, horizontalDrop + startLeft);
            }

            /// <summary>
            /// With isLast false, each width is taken in full. On the last grid, widths up to 15
            /// count as 0, widths from 15 up to 30 lose 15, and wider ones count in full. Example:
            /// a width of 20 counts as 5 and a width of 40 counts as 40. The result is minus half
            /// the sum of the two adjusted widths.
            /// </summary>
            private static float GetInitialOffset(float borderWidth1, float borderWidth2, bool isLast)
            {
                float GetOffset(float value, bool force)
                {
                    if (force)
                    {
                        return value;
                    }
                    int overlapThreshold = 15; // twips
                    var balancedWidth = value - overlapThreshold;
                    if (balancedWidth <= 0)
                    {
                        return 0f;
                    }
                    if (balancedWidth < overlapThreshold)
                    {
                        return balancedWidth;
                    }
                    return value;
                }
                return -(GetOffset(borderWidth1, !isLast) + GetOffset(borderWidth2, !isLast)) / 2;
            }

            /// <summary>
            /// Middle rows use the cell borders alone. The first row takes the larger of the grid's
            /// top border and the cell's top border, and the last row does the same with the
            /// bottom. A single-row grid does both.
            /// </summary>
            private static float CalculateVerticalDrop(HtmlUtils.Border<float> gridBorder, HtmlUtils.Border<float> cellBorder, bool isFirst, bool isLast)
            {
                if(!isFirst && !isLast)
                {
                    return CellBorderDropCalculator.CalculateVerticalDrop(cellBorder);
                }
                return CellBorderDropCalculator.CalculateVerticalDrop(CellBorderDropCalculator.GetMaxBorder(new HtmlUtils.Border<float>(isFirst ? gridBorder.Top : 0, 0, isLast ? gridBorder.Bottom : 0, 0), cellBorder));
            }

            /// <summary>
            /// Mirrors CalculateVerticalDrop for columns: the grid's left border counts on the
            /// first column and its right border on the last.
            /// </summary>
            private static float CalculateHorizontalDrop(HtmlUtils.Border<float> gridBorder, HtmlUtils.Border<float> cellBorder, bool isFirst, bool isLast)
            {
                if (!isFirst && !isLast)
                {
                    return CellBorderDropCalculator.CalculateHorizontalDrop(cellBorder);
                }
                return CellBorderDropCalculator.CalculateHorizontalDrop(CellBorderDropCalculator.GetMaxBorder(new HtmlUtils.Border<float>(0, isLast ? gridBorder.Right : 0, 0, isFirst ? gridBorder.Left : 0), cellBorder));
            }

            /// <summary>
            /// Neighbour cells off the grid's edge are passed as null, so they add no width.
            /// </summary>
            private static HtmlUtils.Border<float> GetCellMaxBorder(IGrid grid, IGridCell cell, int row, int column, HtmlUtils.Border<float> maxBorder)
            {
                var rowCount = grid.Rows;
                var columnCount = grid.Columns;
                var topCell = row == 0 ? null : grid.GetCellAt(row - 1, column);
                var bottomCell = row == rowCount - 1 ? null : grid.GetCellAt(row + 1, column);
                var leftCell = column == 0 ? null : grid.GetCellAt(row, column - 1);
                var rightCell = column == columnCount - 1 ? null : grid.GetCellAt(row, column + 1);

                // Clearing Left and Right first means the horizontal sides come only from the
                // current cell and its neighbours. The max with the incoming value then carries
                // forward only Top and Bottom.
                maxBorder.Left = 0;
                maxBorder.Right = 0;
                maxBorder = CellBorderDropCalculator.GetMaxBorder(CellBorderDropCalculator.GetCellMaxBorder(cell, topCell, bottomCell, leftCell, rightCell), maxBorder);
                return maxBorder;
            }
        }

        internal static class CellBorderDropCalculator
        {
            /// <summary>
            /// Starts from the cell's own visible borders. Each side is then raised to the facing
            /// border of the neighbour on that side (the top cell's bottom border, the left cell's
            /// right border, and so on) when that border is wider and its style is visible. A null
            /// target gives an all-default border.
            /// </summary>
            internal static HtmlUtils.Border<float> GetCellMaxBorder(IGridCell targetCell, IGridCell topCell, IGridCell bottomCell, IGridCell leftCell, IGridCell rightCell)
            {
                if (targetCell == null)
                {
                    return default(HtmlUtils.Border<float>);
                }
                var cellBorder = GetCellBorder(targetCell);
                var topCellBorderWidth = topCell != null ? topCell.EffectiveBorders.BottomBorderWidth.ToTwips() : 0;
                var bottomCellBorderWidth = bottomCell != null ? bottomCell.EffectiveBorders.TopBorderWidth.ToTwips() : 0;
                var leftCellBorderWidth = leftCell != null ? leftCell.EffectiveBorders.RightBorderWidth.ToTwips() : 0;
                var rightCellBorderWidth = rightCell != null ? rightCell.EffectiveBorders.LeftBorderWidth.ToTwips() : 0;

                if (topCellBorderWidth > cellBorder.Top)
                {
                    if (IsCorrectBorderStyle(topCell != null ? topCell.EffectiveBorders.BottomBorderStyle : null))
                    {
                        cellBorder.Top = topCellBorderWidth;
                    }
                }

                if (bottomCellBorderWidth > cellBorder.Bottom)
                {
                    if (IsCorrectBorderStyle(bottomCell != null ? bottomCell.EffectiveBorders.TopBorderStyle : null))
                    {
                        cellBorder.Bottom = bottomCellBorderWidth;
                    }
                }

                if (leftCellBorderWidth > cellBorder.Left)
                {
                    if (IsCorrectBorderStyle(leftCell != null ? leftCell.EffectiveBorders.RightBorderStyle : null))
                    {
                        cellBorder.Left = leftCellBorderWidth;
                    }
                }

                if (rightCellBorderWidth > cellBorder.Right)
                {
                    if (IsCorrectBorderStyle(rightCell != null ? rightCell.EffectiveBorders.LeftBorderStyle : null))
                    {
                        cellBorder.Right = rightCellBorderWidth;
                    }
                }

                return cellBorder;
            }

            /// <summary>
            /// Takes the side-by-side maximum, e.g. top 10 and top 30 give 30.
            /// </summary>
            internal static HtmlUtils.Border<float> GetMaxBorder(HtmlUtils.Border<float> cellBorder1, HtmlUtils.Border<float> cellBorder2)
            {
                return new HtmlUtils.Border<float>(
                    System.Math.Max(cellBorder1.Top, cellBorder2.Top),
                    System.Math.Max(cellBorder1.Right, cellBorder2.Right),
                    System.Math.Max(cellBorder1.Bottom, cellBorder2.Bottom),
                    System.Math.Max(cellBorder1.Left, cellBorder2.Left));
            }

            /// <summary>
            /// Widths are converted to twips, and any side whose style is empty or "none" counts as
            /// width 0.
            /// </summary>
            private static HtmlUtils.Border<float> GetCellBorder(IGridCell cell)
            {
                var topCellBorderWidth = cell.EffectiveBorders.TopBorderWidth.ToTwips();
                var bottomCellBorderWidth = cell.EffectiveBorders.BottomBorderWidth.ToTwips();
                var leftCellBorderWidth = cell.EffectiveBorders.LeftBorderWidth.ToTwips();
                var rightCellBorderWidth = cell.EffectiveBorders.RightBorderWidth.ToTwips();

                return new HtmlUtils.Border<float>(
                    IsCorrectBorderStyle(cell.EffectiveBorders.TopBorderStyle) ? topCellBorderWidth : 0,
                    IsCorrectBorderStyle(cell.EffectiveBorders.RightBorderStyle) ? rightCellBorderWidth : 0,
                    IsCorrectBorderStyle(cell.EffectiveBorders.BottomBorderStyle) ? bottomCellBorderWidth : 0,
                    IsCorrectBorderStyle(cell.EffectiveBorders.LeftBorderStyle) ? leftCellBorderWidth : 0
                );
            }

            /// <summary>
            /// Half the sum of top and bottom, e.g. (30 + 20) / 2 = 25.
            /// </summary>
            internal static float CalculateVerticalDrop(HtmlUtils.Border<float> border)
            {
                return (border.Top + border.Bottom) / 2;
            }

            internal static float CalculateHorizontalDrop(HtmlUtils.Border<float> border)
            {
                return (border.Left + border.Right) / 2;
            }

            /// <summary>
            /// A style counts as visible only when it is non-empty and not "none" in any letter
            /// case.
            /// </summary>
            private static bool IsCorrectBorderStyle(string borderStyle)
            {
                return !string.IsNullOrEmpty(borderStyle) && !borderStyle.Equals("none", System.StringComparison.InvariantCultureIgnoreCase);
            }

            /// <summary>
            /// If the target style is visible, returns its width, or the default width when the
            /// target width is 0. Otherwise it returns the default width only when the default
            /// style is visible, and 0 when neither style is.
            /// </summary>
            private static float GetBorderWidth(string targetStyle, float targetWidth, string defaultStyle, float defaultWidth)
            {
                if (IsCorrectBorderStyle(targetStyle))
                {
                    if(targetWidth != 0)
                    {
                        return targetWidth;
                    }
                    return defaultWidth;
                }
                if (IsCorrectBorderStyle(defaultStyle))
                {
                    return defaultWidth;
                }
                return 0;
            }
        }
    }
}
