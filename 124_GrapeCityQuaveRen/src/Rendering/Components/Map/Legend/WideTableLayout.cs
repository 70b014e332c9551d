/*
 * Lays out legend rows left to right, one row per column, while each fits the remaining width. A
 * row that does not fit is stacked under an existing column. If that leaves negative width,
 * trailing columns are removed and their rows are stacked elsewhere. Column row counts are treated
 * as consecutive runs of rows, so adding a row to one column shifts every later column's rows by
 * one.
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
	internal class WideTableLayout : BaseTableLayout
	{
		public WideTableLayout(
			IMapLegend legend,
			IItemCollection<MapLegendRow> legendRows)
			: base(legend, legendRows)
		{
		}

		protected override TableLayoutInfo DoLayout(ITextMetricsProvider tm, IDrawingCanvas canvas, SizeF constraints)
		{
			var leftSpace = new SizeF(constraints.Width, constraints.Height);
			var isFit = true;

			var columns = new List<ColumnInfo>();
			var itemHeights = new float[Rows.Count];
			var i = 0;
			foreach (var row in Rows)
			{
				var sizes = row.Cells.Select(cell => cell.Measure(tm, canvas, Unconstrained)).ToArray();
				var subColumns = sizes.Select(size => size.Width).ToArray();
				// DefaultIfEmpty gives a row without cells a height of 0 instead of throwing.
				var rowHeight = sizes.DefaultIfEmpty().Max(size => size.Height);
				itemHeights[i++] = rowHeight;

				float rowWidth;
				var leftSpaceWidth = leftSpace.Width;
				// With equal spacing the new row's widths are raised to the first column's. Each
				// existing column then pays for any growth, e.g. 10 extra width with 2 columns
				// takes 20.
				if (Legend.EquallySpacedItems && columns.Count > 0)
				{
					var firstColumn = columns.First();
					for (var j = 0; j < subColumns.Length; j++)
						subColumns[j] = Math.Max(subColumns[j], firstColumn.SubColumns[j]);
					rowWidth = subColumns.Sum();
					leftSpaceWidth -= (rowWidth - firstColumn.Width) * columns.Count;
				}
				else
				{
					rowWidth = subColumns.Sum();
				}

				if (rowWidth <= leftSpaceWidth)
				{
					columns.Add(new ColumnInfo
					{
						SubColumns = subColumns,
						Width = rowWidth,
						Height = rowHeight,
						NumberOfRows = 1
					});
					// Every column is reset to the new shared width and sub-column widths.
					if (Legend.EquallySpacedItems)
					{
						foreach (var col in columns)
						{
							col.Width = rowWidth;
							Array.Copy(subColumns, col.SubColumns, subColumns.Length);
						}
						leftSpace.Width = leftSpaceWidth;
					}
					leftSpace = UpdateLeftSpace(leftSpace, constraints, rowWidth, rowHeight);
				}
				else
				{
					// The row that did not fit is placed as an extra row under a column.
					leftSpace = DistributeItems(1, columns, itemHeights, constraints, leftSpace, out isFit);
					// Each dropped column's rows are stacked into the remaining columns until the
					// width is no longer negative or one column is left.
					while (leftSpace.Width < 0 && columns.Count > 1)
					{
						var itemsNumber = columns.Last().NumberOfRows;
						columns.RemoveAt(columns.Count - 1);
						leftSpace = DistributeItems(itemsNumber, columns, itemHeights, constraints, leftSpace, out isFit);
						if (!isFit)
							break;
					}
				}

				if (!isFit)
					break;
			}

			return new TableLayoutInfo
			{
				Columns = columns,
				LeftSpace = new SizeF(Math.Abs(leftSpace.Width), Math.Abs(leftSpace.Height)),
				IsFit = isFit
			};
		}

		/// <summary>
		/// For each item, the column whose height plus its next row's height is lowest, while
		/// staying within the height limit, gets one more row. Column sizes are then recomputed
		/// through UpdateColumns.
		/// </summary>
		private SizeF DistributeItems(int itemsNumber, List<ColumnInfo> columns, float[] itemHeights, SizeF constraints, SizeF leftSpace, out bool isFit)
		{
			for (var i = 0; i < itemsNumber; i++)
			{
				var nextItemHeights = GetNextItemHeights(columns, itemHeights).ToArray();
				var resultColumn = columns
					.Select((col, colIndex) => new {Column = col, NewHeight = col.Height + nextItemHeights[colIndex], ColIndex = colIndex})
					.Where(x => x.NewHeight <= constraints.Height)
					.DefaultIfEmpty(new {Column = (ColumnInfo) null, NewHeight = 0f, ColIndex = -1})
					.MinObject(x => x.NewHeight);

				// No column can take another row without passing the height limit, so distribution
				// stops unfit.
				if (resultColumn.Column == null)
				{
					isFit = false;
					return leftSpace;
				}
				resultColumn.Column.NumberOfRows++;
				leftSpace = UpdateColumns(columns, constraints);
			}

			isFit = true;
			return leftSpace;
		}

		/// <summary>
		/// Yields, for each column, the height of the row just after its run. With row counts [1,1]
		/// and heights [5,7,9], it yields 7 and 9. Past the last row it yields 0.
		/// </summary>
		private static IEnumerable<float> GetNextItemHeights(ICollection<ColumnInfo> columns, float[] itemHeights)
		{
			var nextToColumnItem = 0;
			foreach (var column in columns)
			{
				nextToColumnItem += column.NumberOfRows;
				yield return nextToColumnItem < itemHeights.Length ? itemHeights[nextToColumnItem] : 0f;
			}
		}
	}
}
