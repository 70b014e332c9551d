/*
 * Adds up how much room the cell borders of grids take, so callers can size the areas that hold
 * them. MeasureChildGrids sums the sizes of the direct children that are grids. For each grid,
 * GridMeasurer walks every row and cell. BorderHelper finds each cell's visible border widths,
 * with ToTwips applied, and lets a wider visible border on a neighbour's shared edge win. The row
 * values are averaged per axis and the widest row is kept. That maximum is then shifted by a
 * negative half of the grid's own outer borders, and GridSize clamps the final result at zero.
 */
using System;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.Extensibility.Layout;

namespace GrapeCity.QuaveRen.Core.Export.Html.Page.Styling
{
	/// <summary>
	/// Measures the space taken by the borders of grids.
	/// </summary>
	internal static class GridSizing
	{
		/// <summary>
		/// Sums up the border space of all the grids among the children of the area.
		/// </summary>
		internal static GridSize MeasureChildGrids(ILayoutArea layoutArea)
		{
			// Only direct children that are IGrid count; other children add nothing. Each added
			// size is already clamped at zero, so one grid cannot lower the total.
			var verticalStretch = 0f;
			var horizontalStretch = 0f;
			foreach (var area in layoutArea.Children)
			{
				if (area is IGrid grid)
				{
					var stretch = GridMeasurer.MeasureGrid(grid);
					verticalStretch += stretch.VerticalSpace;
					horizontalStretch += stretch.HorizontalSpace;
				}
			}

			return new GridSize(verticalStretch, horizontalStretch);
		}

		/// <summary>
		/// Vertical and horizontal space, negative values are treated as zero.
		/// </summary>
		internal class GridSize
		{
			private readonly float vertical;
			private readonly float horizontal;

			/// <summary>
			/// The fields start at 0, so a zero, negative or NaN argument fails the test and leaves
			/// that axis at 0.
			/// </summary>
			public GridSize(float vertical, float horizontal)
			{
				if (vertical > 0f)
					this.vertical = vertical;
				if (horizontal > 0f)
					this.horizontal = horizontal;
			}

			internal float VerticalSpace
			{
				get { return vertical; }
			}

			internal float HorizontalSpace
			{
				get { return horizontal; }
			}
		}

		internal static class GridMeasurer
		{
			/// <summary>
			/// Takes the largest per-row average border on each axis, then adds the grid's
			/// outer-border offsets from AdjustStretch.
			/// </summary>
			internal static GridSize MeasureGrid(IGrid grid)
			{
				if (grid == null) throw new ArgumentNullException(nameof(grid));

				var rows = grid.Rows;
				var cols = grid.Columns;
				// With zero rows or columns the loops do not run and only the two offsets remain,
				// which the GridSize clamp turns into 0.
				if (rows < 0 || cols < 0)
					return new GridSize(0f, 0f);

				// This area supplies both the grid's own borders and the IsLast flags that decide
				// how much of those borders AdjustStretch keeps.
				var area = grid as ILayoutArea;
				var gridBorder = HtmlStyleHelper.GetGridBorder(area);
				var maxHorizontal = 0f;
				var maxVertical = 0f;

				// hm and vm are zero or negative. For example, left 20 and right 30 on an area
				// that is not last give -(20+30)/2 = -25.
				var hm = AdjustStretch(gridBorder.Left, gridBorder.Right, area.IsLastHorizontally);
				var vm = AdjustStretch(gridBorder.Top, gridBorder.Bottom, area.IsLastVertically);

				HtmlStyleHelper.Border<float> borders;
				for (int r = 0; r < rows; r++)
				{
					var horizontal = 0f;
					// Resetting per row stops a row's Top/Bottom maxima from leaking into the next
					// row.
					borders = default;
					for (var c = 0; c < cols; c++)
					{
						var cell = grid.GetCellAt(r, c);
						if (cell == null)
							continue;

						// Top and Bottom build up as a maximum across the row's cells, while Left
						// and Right are reset by CalculateVerticalBorders and hold only the
						// current cell.
						borders = CalculateVerticalBorders(grid, cell, r, c, borders);
						// This is overwritten on each cell, so after the loop it holds the value
						// of the last non-null cell in the row.
						horizontal = GetMaxHorizontal(gridBorder, borders, c == 0, c == cols - 1);
					}

					// Uses the Top/Bottom maxima built up over the whole row; only the first and
					// last rows are merged with the grid's top and bottom borders.
					var vertical = GetMaxVertical(gridBorder, borders, r == 0, r == rows - 1);
					maxVertical = vertical > maxVertical ? vertical : maxVertical;
					maxHorizontal = horizontal > maxHorizontal ? horizontal : maxHorizontal;
				}

				// Adding the negative offsets can push a result below zero, and the GridSize
				// constructor turns that into 0.
				return new GridSize(maxVertical + vm, maxHorizontal + hm);
			}

			private static float AdjustStretch(float first, float second, bool isLast)
			{
				// When the area is last, both widths go through AdjustBorderWidth; otherwise they
				// are kept whole. For example, last with widths 20 and 30 gives -(5+30)/2 = -17.5.
				return -(AdjustBorderWidth(first, !isLast) + AdjustBorderWidth(second, !isLast)) / 2f;
			}

			private static float GetMaxVertical(HtmlStyleHelper.Border<float> gridBorder, HtmlStyleHelper.Border<float> borders, bool isFirst, bool isLast)
			{
				// An interior row is averaged from its cell borders alone. For example, a first
				// row with cell top 10, cell bottom 20 and grid top 30 gives (max(30,10) +
				// max(0,20))/2 = 25. A single row counts as both first and last.
				if (!isFirst && !isLast)
					return BorderHelper.AverageVertical(borders);

				return BorderHelper.AverageVertical(BorderHelper.MaxBorders(new HtmlStyleHelper.Border<float>(isFirst ? gridBorder.Top : 0f, 0f, isLast ? gridBorder.Bottom : 0f, 0f), borders));
			}

			private static float GetMaxHorizontal(HtmlStyleHelper.Border<float> gridBorder, HtmlStyleHelper.Border<float> borders, bool isFirst, bool isLast)
			{
				if (!isFirst && !isLast)
					return BorderHelper.AverageHorizontal(borders);

				// Border arguments go in the order top, right, bottom, left (see MaxBorders), so
				// only Right and Left carry the grid's outer widths here.
				return BorderHelper.AverageHorizontal(BorderHelper.MaxBorders(new HtmlStyleHelper.Border<float>(0f, isLast ? gridBorder.Right : 0f, 0f, isFirst ? gridBorder.Left : 0f), borders));
			}

			private static HtmlStyleHelper.Border<float> CalculateVerticalBorders(IGrid grid, IGridCell cell, int r, int c, HtmlStyleHelper.Border<float> outputBorders)
			{
				var rows = grid.Rows;
				var cols = grid.Columns;
				// get neighbour cells
				var topCell = r == 0 ? null : grid.GetCellAt(r - 1, c);
				var bottomCell = r == rows - 1 ? null : grid.GetCellAt(r + 1, c);
				var leftCell = c == 0 ? null : grid.GetCellAt(r, c - 1);
				var rightCell = c == cols - 1 ? null : grid.GetCellAt(r, c + 1);

				// Zeroing Left and Right before the max means horizontal widths never carry over
				// from the previous cell, while Top and Bottom keep accumulating.
				outputBorders.Left = 0f;
				outputBorders.Right = 0f;
				// get borders
				outputBorders = BorderHelper.MaxBorders(BorderHelper.ResolveCellBorders(cell, topCell, bottomCell, leftCell, rightCell), outputBorders);

				return outputBorders;
			}

			internal static float AdjustBorderWidth(float width, bool keepWidth)
			{
				if (keepWidth)
					return width;

				// A width that is not kept is reduced by 15. With 10 the remainder is -5, giving
				// 0. With 20 the remainder is 5, giving 5. With 40 the remainder is 25, which is
				// not below 15, so the full 40 is returned.
				const int minStretch = 15;
				var rest = width - minStretch;
				if (rest <= 0f)
					return 0f;

				return rest < minStretch ? rest : width;
			}
		}

		/// <summary>
		/// Provides size conversion for table cell borders.
		/// </summary>
		internal static class BorderHelper
		{
			/// <summary>
			/// Get maximum borders width for all the four neighbour cells. Not using the input border instance.
			/// </summary>
			internal static HtmlStyleHelper.Border<float> ResolveCellBorders(IGridCell gridCell, IGridCell topCell, IGridCell bottomCell, IGridCell leftCell, IGridCell rightCell)
			{
				// A null cell yields an all-zero border.
				if (gridCell == null) return default;

				var gridBorders = GetBorders(gridCell);

				// Each neighbour contributes only its edge facing this cell; a missing neighbour
				// at the grid edge counts as 0.
				var topNeighborBottomSize = topCell != null ? topCell.EffectiveBorders.BottomBorderWidth.ToTwips() : 0f;
				var bottomNeighborTopSize = bottomCell != null ? bottomCell.EffectiveBorders.TopBorderWidth.ToTwips() : 0f;
				var leftNeighborRightSize = leftCell != null ? leftCell.EffectiveBorders.RightBorderWidth.ToTwips() : 0f;
				var rightNeighborLeftSize = rightCell != null ? rightCell.EffectiveBorders.LeftBorderWidth.ToTwips() : 0f;

				// Choose bigger border in case when both cells have borders on the common edge
				if (topNeighborBottomSize > gridBorders.Top && IsVisible(topCell?.EffectiveBorders.BottomBorderStyle))
					gridBorders.Top = topNeighborBottomSize;
				// A neighbour's width replaces this cell's only if it is strictly larger and the
				// neighbour's style on that edge is visible.
				if (bottomNeighborTopSize > gridBorders.Bottom && IsVisible(bottomCell?.EffectiveBorders.TopBorderStyle))
					gridBorders.Bottom = bottomNeighborTopSize;
				if (leftNeighborRightSize > gridBorders.Left && IsVisible(leftCell?.EffectiveBorders.RightBorderStyle))
					gridBorders.Left = leftNeighborRightSize;
				if (rightNeighborLeftSize > gridBorders.Right && IsVisible(rightCell?.EffectiveBorders.LeftBorderStyle))
					gridBorders.Right = rightNeighborLeftSize;

				return gridBorders;
			}

			/// <summary>
			/// Gets the bigger width of both borders for each side.
			/// </summary>
			internal static HtmlStyleHelper.Border<float> MaxBorders(HtmlStyleHelper.Border<float> x, HtmlStyleHelper.Border<float> y)
			{
				return new HtmlStyleHelper.Border<float>(Math.Max(x.Top, y.Top), Math.Max(x.Right, y.Right), Math.Max(x.Bottom, y.Bottom), Math.Max(x.Left, y.Left));
			}

			private static HtmlStyleHelper.Border<float> GetBorders(IGridCell gridCell)
			{
				// Widths are taken whatever the style is; GetBorders zeroes those whose style is
				// not visible.
				var top = gridCell.EffectiveBorders.TopBorderWidth.ToTwips();
				var bottom = gridCell.EffectiveBorders.BottomBorderWidth.ToTwips();
				var left = gridCell.EffectiveBorders.LeftBorderWidth.ToTwips();
				var right = gridCell.EffectiveBorders.RightBorderWidth.ToTwips();

				return new HtmlStyleHelper.Border<float>(
					IsVisible(gridCell.EffectiveBorders.TopBorderStyle) ? top : 0f,
					IsVisible(gridCell.EffectiveBorders.RightBorderStyle) ? right : 0f,
					IsVisible(gridCell.EffectiveBorders.BottomBorderStyle) ? bottom : 0f,
					IsVisible(gridCell.EffectiveBorders.LeftBorderStyle) ? left : 0f
				);
			}

			internal static float AverageVertical(HtmlStyleHelper.Border<float> border)
			{
				return (border.Top + border.Bottom) / 2f;
			}

			internal static float AverageHorizontal(HtmlStyleHelper.Border<float> border)
			{
				return (border.Left + border.Right) / 2f;
			}

			private static bool IsVisible(string value)
			{
				// A null, empty or "none" style (in any letter case) hides the border, so its
				// width counts as 0.
				return !string.IsNullOrEmpty(value) && !value.Equals("none", StringComparison.InvariantCultureIgnoreCase);
			}
		}
	}
}
