/*
 * Lays out legend rows top to bottom, filling a column until the next row would pass the height
 * limit, then opening another column to the right if the remaining width allows it. Each column
 * keeps per-cell sub-column widths, each the widest cell seen in that position. With
 * EquallySpacedItems all columns share one set of widths, so widening one is charged once for
 * every column. After placement, JustifyRows shifts rows toward the last column to even out
 * heights.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using System.Linq;
using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Rendering.Components.Map.Legend
{
	internal class TallTableLayout : BaseTableLayout
	{
		public TallTableLayout(
			IMapLegend legend,
			IItemCollection<MapLegendRow> legendRows)
			: base(legend, legendRows)
		{
		}

		protected override TableLayoutInfo DoLayout(ITextMetricsProvider tm, IDrawingCanvas canvas, SizeF constraints)
		{
			var leftSpace = new SizeF(constraints.Width, constraints.Height);
			var isFit = true;
			var columns = new List<ColumnInfo> {new ColumnInfo()};
			var column = columns[0];
			// Each row's tallest cell is kept here so JustifyRows can recompute column heights
			// without measuring again.
			var itemHeights = new float[Rows.Count];
			var i = 0;
			foreach (var row in Rows)
			{
				// SubColumns is sized from the first row that reaches this column, and later rows
				// are indexed by the same cell positions.
				if (column.SubColumns == null)
					column.SubColumns = new float[row.Cells.Count];
				var sizes = row.Cells.Select(cell => cell.Measure(tm, canvas, Unconstrained)).ToArray();
				var itemHeight = sizes.Max(size => size.Height);
				itemHeights[i++] = itemHeight;
				var subColumns = sizes.Select((size, index) => Math.Max(size.Width, column.SubColumns[index])).ToArray();
				var width = subColumns.Sum();
				var space = leftSpace.Width;
				// Growing this column by (width - column.Width) widens every other column too,
				// e.g. growth 10 with 3 columns costs 20 more.
				if (Legend.EquallySpacedItems)
					space -= (width - column.Width) * (columns.Count - 1);
				if (column.Height + itemHeight <= constraints.Height && width <= space)
				{
					column.NumberOfRows++;
					column.Height += itemHeight;
					if (Legend.EquallySpacedItems)
					{
						UpdateAllColumnsEqualWidths(columns, width, subColumns);
						leftSpace.Width = space;
					}
					else
					{
						column.Width = width;
						column.SubColumns = subColumns;
					}
				}
				else
				{
					// A column that already holds rows can be closed. Otherwise the row alone does
					// not fit, so the layout is marked unfit and the column list is emptied.
					if (column.NumberOfRows > 0)
					{
						// With equal spacing the widened row width is counted twice. Otherwise the
						// closed column's width plus the new row's width is needed.
						var cWidth = Legend.EquallySpacedItems ? width * 2 : column.Width + width;
						if (!Legend.EquallySpacedItems)
						{
							// A new column starts from this row's own cell widths, not merged with
							// the previous column's.
							subColumns = sizes.Select(size => size.Width).ToArray();
							width = subColumns.Sum();
						}
						if (space >= cWidth)
						{
							if (Legend.EquallySpacedItems)
							{
								UpdateAllColumnsEqualWidths(columns, width, subColumns);
								leftSpace.Width = space;
							}
							// The finished column's size is charged against leftSpace before the
							// new column replaces it.
							leftSpace = UpdateLeftSpace(leftSpace, constraints, column.Width, column.Height);
							column = new ColumnInfo {NumberOfRows = 1, Width = width, Height = itemHeight, SubColumns = subColumns};
							columns.Add(column);
							continue;
						}
						isFit = false;
						break;
					}
					isFit = false;
					columns.Clear();
				}
			}

			leftSpace = UpdateLeftSpace(leftSpace, constraints, column.Width, column.Height);

			if (columns.Count > 1)
				leftSpace = JustifyRows(columns, itemHeights, leftSpace, constraints);

			return new TableLayoutInfo
			{
				Columns = columns,
				LeftSpace = new SizeF(Math.Abs(leftSpace.Width), Math.Abs(leftSpace.Height)),
				IsFit = isFit
			};
		}

		/// <summary>
		/// Each pass moves one row out of every earlier column into the last one. For example,
		/// columns of 3 and 1 rows, all height 10: the first column shortened to 2 rows is 20 high,
		/// rest is 10, and 10 + 10 &lt;= 20, so the counts become 2 and 2.
		/// </summary>
		private SizeF JustifyRows(List<ColumnInfo> columns, float[] itemHeights, SizeF leftSpace, SizeF constraints)
		{
			var lastColumn = columns.Last();

			bool isJustified;
			do
			{
				var rowsInNextColumn = columns.Take(columns.Count - 1).Sum(col => col.NumberOfRows);

				var restHeight = 0f;
				var nextColumnHeights = new float[columns.Count - 1];
				var nextColumnItemsCount = 0;
				var itemsCountInColumn = 0;
				// Each earlier column takes NumberOfRows - 1 leading items. What is left over is
				// the height that would move to the last column.
				foreach (var height in Rows.Take(rowsInNextColumn).Select((item, i) => itemHeights[i]))
				{
					if (nextColumnItemsCount < columns.Count - 1)
					{
						nextColumnHeights[nextColumnItemsCount] += height;
						itemsCountInColumn++;
						if (itemsCountInColumn >= columns[nextColumnItemsCount].NumberOfRows - 1)
						{
							itemsCountInColumn = 0;
							nextColumnItemsCount++;
						}
					}
					else
					{
						restHeight += height;
					}
				}

				var maxNextColumnHeight = nextColumnHeights.Max();
				// Rows are only moved while the moved height is positive and the last column stays
				// no taller than the tallest shortened column.
				isJustified = restHeight > 0 && lastColumn.Height + restHeight <= maxNextColumnHeight;

				if (isJustified)
				{
					for (var i = 0; i < columns.Count - 1; i++)
						columns[i].NumberOfRows--;
					lastColumn.NumberOfRows += columns.Count - 1;
					leftSpace = UpdateColumns(columns, constraints);
				}
			} while (isJustified);

			return leftSpace;
		}
	}
}
