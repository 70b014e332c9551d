using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Represents base class for map legend's layouts.
	/// </summary>
	internal abstract class LegendLayout3 : LayoutBase
	{
		#region Fields

		/// <summary>
		/// Effectively unbounded size, equal to float.MaxValue, for measuring without limits.
		/// </summary>
		protected static readonly SizeF MaxSize = new SizeF(3.40282347E+38f, 3.40282347E+38f);

		#endregion

		#region Ctor

		/// <summary>
		/// Initializes a new instance of the <see cref="LegendLayout3"/> class using specified legend and collection of rows.
		/// </summary>
		/// <param name="legend">The legend instance.</param>
		/// <param name="legendRows">The collection of legend's rows.</param>
		/// <exception cref="ArgumentNullException">legend is null.</exception>
		/// <exception cref="ArgumentNullException">legendRows is null.</exception>
		protected LegendLayout3(IMapLegend legend, IItemCollection<CellRow> legendRows)
		{
			if (legend == null) throw new ArgumentNullException(nameof(legend));
			if (legendRows == null) throw new ArgumentNullException(nameof(legendRows));

			Legend = legend;
			LegendRows = legendRows;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the legend.
		/// </summary>
		protected IMapLegend Legend { get; private set; }

		/// <summary>
		/// Gets the collection of legend's rows.
		/// </summary>
		protected IItemCollection<CellRow> LegendRows { get; private set; }

		#endregion

		#region Methods

		/// <summary>
		/// Calculates the desired size using specified available size.
		/// </summary>
		/// <param name="tm">The text metrics provider used to measure strings</param>
		/// <param name="canvas">The canvas instance for drawing rendered chart.</param>
		/// <param name="constraints">The available size constraints to calculate desired size.</param>
		/// <param name="isFit">if true the desirable size is suitable for the layout otherwise it is not.</param>
		/// <returns>The desired size of the layout.</returns>
		public SizeF Measure(ITextMetricsProvider tm, IDrawingCanvas canvas, SizeF constraints, out bool isFit)
		{
			// The desired size is whatever the layout did not leave unused: constraints minus left
			// space.
			var result = CreateLayoutResult(tm, canvas, constraints);
			isFit = result.IsFit;
			var leftSpace = result.LeftSpace;
			return new SizeF(constraints.Width - leftSpace.Width, constraints.Height - leftSpace.Height);
		}

		/// <summary>
		/// Places legend items within specified bounds.
		/// </summary>
		/// <param name="tm">The text metrics provider used to measure strings</param>
		/// <param name="canvas">The canvas instance for drawing rendered chart.</param>
		/// <param name="bounds">The bounds of the area to arrange the legend's items.</param>
		/// <param name="isFit">if true the desirable size is suitable for the layout otherwise it is not.</param>
		public void Arrange(ITextMetricsProvider tm, IDrawingCanvas canvas, RectangleF bounds, out bool isFit)
		{
			var result = CreateLayoutResult(tm, canvas, new SizeF(bounds.Width, bounds.Height));
			isFit = result.IsFit;
			var fc = result.Columns.FirstOrDefault();
			if (fc == null) return;
			var leftSpace = result.LeftSpace;
			int maxItemsPerCol = result.Columns.Max(c => c.NumberOfRows);
			// The vertical slack is split evenly between rows: e.g. 30 units left over with at
			// most 3 rows per column gives 10 per row, half of it above the first row. Zero rows
			// gives no padding instead of dividing by zero.
			float pad = maxItemsPerCol > 0 ? leftSpace.Height / maxItemsPerCol : 0;
			float xpos = bounds.X + leftSpace.Width / 2;
			float ypos = bounds.Y + pad / 2;

			bool isRowHidden = false;
			int columnIndex = 0, rowIndex = 0;

			foreach (var row in LegendRows)
			{
				row.IsHidden = isRowHidden;
				if (isRowHidden) continue;

				float x = xpos;
				float y = ypos;
				float rowHeight = row.MeasuredSize.Height;
				float rowWidth = 0;
				foreach (var cellIndex in row.Cells.Select((cell, i) => new { Cell = cell, Index = i }))
				{
					// Cell widths come from the current column's sub-columns, so every row must
					// have no more cells than that column has sub-columns, or the indexer throws.
					var colWidth = fc.SubColumns[cellIndex.Index];
					cellIndex.Cell.Arrange(tm, new RectangleF(x, y, colWidth, rowHeight));
					x += colWidth;
					rowWidth += colWidth;
				}
				row.Arrange(tm, new RectangleF(xpos, ypos, rowWidth, rowHeight));

				row.Backcolor = GetInterlacedColor(rowIndex);
				rowIndex++;
				ypos += rowHeight + pad;
				// When the current column has received its row count, move right by that column's
				// width and restart at the top; once every computed column is used, all remaining
				// rows are hidden and the layout reports it does not fit.
				if (rowIndex >= fc.NumberOfRows)
				{
					xpos += fc.Width;
					ypos = bounds.Y + pad / 2;
					rowIndex = 0;

					if (++columnIndex >= result.Columns.Count)
					{
						isRowHidden = true;
						isFit = false;
					}
					else
					{
						fc = result.Columns[columnIndex];
					}
				}
			}
		}

		/// <summary>
		/// Derived classes must override this method to implement layout logic.
		/// </summary>
		/// <param name="tm">The text metrics provider used to measure strings</param>
		/// <param name="canvas">The canvas instance for drawing rendered chart.</param>
		/// <param name="constraints">The available size constraints to calculate desired size.</param>
		protected abstract LayoutResult2 CreateLayoutResult(ITextMetricsProvider tm, IDrawingCanvas canvas, SizeF constraints);

		/// <summary>
		/// The helper method reduces the left space by the size of a column.
		/// </summary>
		/// <param name="leftSpace">The left space to place columns.</param>
		/// <param name="constraints">The full available size.</param>
		/// <param name="colWidth">The width of the column.</param>
		/// <param name="colHeight">The height of the column.</param>
		/// <returns>Resulting left space size.</returns>
		protected static SizeF ReduceLeftSpace(SizeF leftSpace, SizeF constraints, float colWidth, float colHeight)
		{
			// Width shrinks by every column placed side by side, while height keeps only the
			// smallest remainder, since columns share the same vertical space: the tallest column
			// decides what is left.
			return new SizeF(leftSpace.Width - colWidth, Math.Min(leftSpace.Height, constraints.Height - colHeight));
		}

		/// <summary>
		/// Gets the interlaced color for specified row index.
		/// </summary>
		/// <param name="i">The row index to get interlaced color.</param>
		/// <returns>The color for row.</returns>
		private string GetInterlacedColor(int i)
		{
			// Only odd indices are shaded, so with a per-column index restarting at zero the first
			// row of every column stays unshaded.
			return Legend.InterlacedRows && i % 2 == 1
				? Legend.InterlacedRowsColor
				: null;
		}

		/// <summary>
		/// Recalculate sizes of the specified columns using the sizes of their cells.
		/// </summary>
		/// <param name="columns">The columns to calculate.</param>
		/// <param name="constraints">The full available size.</param>
		/// <returns>Resulting left space.</returns>
		protected SizeF LayoutColumns(List<LegendColumn> columns, SizeF constraints)
		{
			var leftSpace = new SizeF(constraints.Width, constraints.Height);
			var rowIndex = 0;
			foreach (var column in columns)
			{
				// Sub-column widths are rebuilt from zero on each call so that a previous layout
				// pass cannot leave larger widths behind; only the array length is kept.
				column.SubColumns = new float[column.SubColumns.Length];
				column.Height = 0;
				for (int j = 0; j < column.NumberOfRows; j++)
				{
					// Rows are consumed in order across columns, so the column row counts must
					// together not exceed the number of legend rows.
					var cells = LegendRows[rowIndex + j].Cells;
					var widths = cells.Select(c => c.MeasuredSize.Width).ToArray();
					for (int k = 0; k < widths.Length; k++)
					{
						column.SubColumns[k] = Math.Max(column.SubColumns[k], widths[k]);
					}
					// An empty row contributes zero height instead of Max throwing on an empty
					// sequence.
					column.Height += cells.Select(c => c.MeasuredSize.Height).DefaultIfEmpty().Max();
				}
				column.Width = column.SubColumns.Sum();
				leftSpace = ReduceLeftSpace(leftSpace, constraints, column.Width, column.Height);
				rowIndex += column.NumberOfRows;
			}

			// With equally spaced items every column takes the widest value of each sub-column, so
			// cells line up across columns. The first column's array receives the result and is
			// then copied into the others; the reference check skips copying it onto itself.
			if (Legend.EquallySpacedItems && columns.Count > 0)
			{
				var subColumns = columns.First().SubColumns;
				for (int i = 0; i < subColumns.Length; i++)
				{
					subColumns[i] = columns.Max(col => col.SubColumns[i]);
				}
				var width = subColumns.Sum();
				foreach (var column in columns)
				{
					if (subColumns != column.SubColumns)
						Array.Copy(subColumns, column.SubColumns, subColumns.Length);
					column.Width = width;
				}
				// Left width is recomputed from the uniform width, because the per-column
				// reductions above used the narrower individual widths.
				leftSpace.Width = constraints.Width - width * columns.Count;
			}

			return leftSpace;
		}

		/// <summary>
		/// Applies the specified width and sub column widths to the columns.
		/// </summary>
		/// <param name="columns">The columns to update.</param>
		/// <param name="newWidth">The new width of the columns.</param>
		/// <param name="subColumns">The widths of the sub columns.</param>
		protected static void ApplyColumnWidth(IEnumerable<LegendColumn> columns, float newWidth, float[] subColumns)
		{
			foreach (var column in columns)
			{
				column.Width = newWidth;
				if (subColumns != column.SubColumns)
					Array.Copy(subColumns, column.SubColumns, subColumns.Length);
			}
		}

		#endregion

		/// <summary>
		/// The result of the layout calculation.
		/// </summary>
		protected class LayoutResult2
		{
			public SizeF LeftSpace { get; set; }

			public List<LegendColumn> Columns { get; set; }

			public bool IsFit { get; set; }
		}

		/// <summary>
		/// The column of the legend.
		/// </summary>
		protected class LegendColumn
		{
			public int NumberOfRows { get; set; }

			public float Width { get; set; }

			public float Height { get; set; }

			public float[] SubColumns { get; set; }
		}
	}

	/// <summary>
	/// Layout placing legend's rows one below another.
	/// </summary>
	internal sealed class RowLegendLayout : LayoutBase
	{
		private readonly IMapLegend _legend;
		private readonly IItemCollection<CellRow> _rows;

		/// <summary>
		/// Initializes a new instance of the <see cref="RowLegendLayout"/> class using specified legend and collection of rows.
		/// </summary>
		/// <param name="legend">The legend instance.</param>
		/// <param name="rows">The collection of legend's rows.</param>
		public RowLegendLayout(IMapLegend legend, IItemCollection<CellRow> rows)
		{
			_legend = legend;
			_rows = rows;
		}

		private IEnumerable<CellRow> Rows
		{
			get { return _rows; }
		}

		private float[] GetSubCellWidths(ITextMetricsProvider tm, IDrawingCanvas canvas, SizeF constraints)
		{
			Func<SizeF, float, float, SizeF> subtract = (s, hs, vs) => new SizeF(s.Width - hs, s.Height - vs);
			var maxSize = new SizeF(float.MaxValue, float.MaxValue);
			var leftSpace = constraints;
			float[] widths = null;
			foreach (var row in Rows)
			{
				// The first row sets the number of sub-columns; later rows with more cells would
				// index past this array.
				if (widths == null)
					widths = new float[row.Cells.Count];

				float rowHeight = 0;
				foreach (var cellIndex in row.Cells.Select((cell, i) => new { Cell = cell, Index = i }))
				{
					var size = cellIndex.Cell.Measure(tm, canvas, maxSize);
					widths[cellIndex.Index] = Math.Max(widths[cellIndex.Index], size.Width);
					rowHeight = Math.Max(rowHeight, size.Height);
				}
				// Measuring stops once the rows stacked so far exceed the available height, so
				// widths only reflect rows that can be shown plus the first one that overflows.
				leftSpace = subtract(leftSpace, 0, rowHeight);
				if (leftSpace.Height < 0)
					break;
			}
			return widths;
		}

		/// <summary>
		/// Calculates the desired size using specified available size.
		/// </summary>
		/// <param name="tm">The text metrics provider used to measure strings</param>
		/// <param name="canvas">The canvas instance for drawing rendered chart.</param>
		/// <param name="constraints">The available size constraints to calculate desired size.</param>
		/// <param name="isFit">if true the desirable size is suitable for the layout otherwise it is not.</param>
		/// <returns>The desired size of the layout.</returns>
		public SizeF Measure(ITextMetricsProvider tm, IDrawingCanvas canvas, SizeF constraints, out bool isFit)
		{
			Func<SizeF, float, float, SizeF> subtract = (s, hs, vs) => new SizeF(s.Width - hs, s.Height - vs);
			var colWidths = GetSubCellWidths(tm, canvas, constraints);
			isFit = true;
			var leftSpace = constraints;
			float width = colWidths != null ? colWidths.Sum() : 0;
			float height = 0;
			foreach (var h in Rows.Select(item => item.MeasuredSize.Height))
			{
				leftSpace = subtract(leftSpace, 0, h);
				if (leftSpace.Height < 0)
				{
					isFit = false;
					break;
				}
				height += h;
			}

			// When rows overflow, the full available height is claimed rather than the partial
			// sum.
			return new SizeF(Math.Min(width, constraints.Width), isFit ? height : constraints.Height);
		}

		/// <summary>
		/// Places legend items within specified bounds.
		/// </summary>
		/// <param name="tm">The text metrics provider used to measure strings</param>
		/// <param name="canvas">The canvas instance for drawing rendered chart.</param>
		/// <param name="bounds">The bounds of the area to arrange the legend's items.</param>
		/// <param name="isFitted">if true the desirable size is suitable for the layout otherwise it is not.</param>
		public void Arrange(ITextMetricsProvider tm, IDrawingCanvas canvas, RectangleF bounds, out bool isFitted)
		{
			Func<int, string> getInterlacedColor = GetInterlacedColor;
			var xpos = bounds.X;
			var ypos = bounds.Y;
			var maxWidth = bounds.Width;
			var height = bounds.Height;

			var subCellWidths = GetSubCellWidths(tm, canvas, new SizeF(maxWidth, height));
			isFitted = true;

			bool isRowHidden = false;
			// The counter starts at 1 and is incremented before use, so the first visible row gets
			// index 2 and is unshaded, and the second visible row is shaded.
			int rowIndex = 1;
			foreach (var row in Rows)
			{
				row.IsHidden = isRowHidden;
				if (isRowHidden) continue;

				var rowMeasuredSize = row.MeasuredSize;
				float x = xpos, y = ypos, rowWidth = 0;
				var rowHeight = rowMeasuredSize.Height;
				var width = maxWidth;
				foreach (var cellIndex in row.Cells.Select((cell, i) => new { Cell = cell, Index = i }))
				{
					// A cell is clipped to the width still left in the row, so the row never grows
					// past the bounds.
					var subWidth = Math.Min(subCellWidths[cellIndex.Index], width);
					var subHeight = rowHeight;
					var subBounds = new RectangleF(x, y, subWidth, subHeight);
					cellIndex.Cell.Arrange(tm, subBounds);
					x += subWidth;
					rowWidth += subWidth;
					width -= subWidth;
				}

				// The first row taller than the remaining height is hidden along with every later
				// row, even shorter ones, because the flag stays set.
				row.IsHidden = isRowHidden = rowHeight > height;
				if (isRowHidden)
				{
					isFitted = false;
					continue;
				}

				row.Arrange(tm, new RectangleF(xpos, ypos, rowWidth, rowHeight));
				row.Backcolor = getInterlacedColor(++rowIndex);
				ypos += rowHeight;
				height -= rowHeight;
			}
		}

		/// <summary>
		/// Gets the interlaced color for specified row index.
		/// </summary>
		/// <param name="i">The row index to get interlaced color.</param>
		/// <returns>The color for row.</returns>
		private string GetInterlacedColor(int i)
		{
			return _legend.InterlacedRows && i % 2 == 1
				? _legend.InterlacedRowsColor
				: null;
		}
	}

	/// <summary>
	/// Layout placing legend's rows side by side.
	/// </summary>
	internal sealed class ColumnLegendLayout : LayoutBase
	{
		private readonly IMapLegend _legend;
		private readonly IItemCollection<CellRow> _rows;

		/// <summary>
		/// Initializes a new instance of the <see cref="ColumnLegendLayout"/> class using specified legend and collection of rows.
		/// </summary>
		/// <param name="legend">The legend instance.</param>
		/// <param name="rows">The collection of legend's rows.</param>
		public ColumnLegendLayout(IMapLegend legend, IItemCollection<CellRow> rows)
		{
			_legend = legend;
			_rows = rows;
		}

		private IItemCollection<CellRow> Rows
		{
			get { return _rows; }
		}

		private float[] GetSubCellWidths(ITextMetricsProvider tm, IDrawingCanvas canvas, SizeF constraints)
		{
			Func<SizeF, float, float, SizeF> subtract = (s, hs, vs) => new SizeF(s.Width - hs, s.Height - vs);
			var maxSize = new SizeF(float.MaxValue, float.MaxValue);
			var leftSpace = constraints;
			float[] widths = null;
			foreach (var row in Rows)
			{
				if (widths == null)
					widths = new float[row.Cells.Count];

				foreach (var cellIndex in row.Cells.Select((cell, i) => new { Cell = cell, Index = i }))
				{
					var size = cellIndex.Cell.Measure(tm, canvas, maxSize);
					widths[cellIndex.Index] = Math.Max(widths[cellIndex.Index], size.Width);
					// Widths of every measured cell are summed, so measuring stops once rows
					// placed side by side exceed the available width.
					leftSpace = subtract(leftSpace, size.Width, 0);
				}
				if (leftSpace.Width < 0)
					break;
			}
			return widths;
		}

		/// <summary>
		/// Calculates the desired size using specified available size.
		/// </summary>
		/// <param name="tm">The text metrics provider used to measure strings</param>
		/// <param name="canvas">The canvas instance for drawing rendered chart.</param>
		/// <param name="constraints">The available size constraints to calculate desired size.</param>
		/// <param name="isFit">if true the desirable size is suitable for the layout otherwise it is not.</param>
		/// <returns>The desired size of the layout.</returns>
		public SizeF Measure(ITextMetricsProvider tm, IDrawingCanvas canvas, SizeF constraints, out bool isFit)
		{
			Func<SizeF, float, float, SizeF> subtract = (s, hs, vs) => new SizeF(s.Width - hs, s.Height - vs);
			var colWidths = GetSubCellWidths(tm, canvas, constraints);
			isFit = true;
			var leftSpace = constraints;
			float width = 0;
			// Seeding from the first row keeps its height even if that row alone already overflows
			// the width.
			var maxHeight = Rows.Count > 0 ? Rows.First().MeasuredSize.Height : 0;
			foreach (var row in Rows)
			{
				// With equally spaced items each cell is counted at the widest width of its
				// sub-column, matching what Arrange places.
				var rowWidth = row.Cells.Select((cell, i) => !_legend.EquallySpacedItems ? cell.MeasuredSize.Width : colWidths[i]).Sum();
				var rowHeight = row.MeasuredSize.Height;
				leftSpace = subtract(leftSpace, rowWidth, 0);
				if (leftSpace.Width < 0)
				{
					isFit = false;
					break;
				}
				width += rowWidth;
				maxHeight = Math.Max(maxHeight, rowHeight);
			}

			// When rows overflow, the full available width is claimed; the height is the tallest
			// measured row, capped at the constraint.
			return new SizeF(isFit ? width : constraints.Width, Math.Min(maxHeight, constraints.Height));
		}

		/// <summary>
		/// Places legend items within specified bounds.
		/// </summary>
		/// <param name="tm">The text metrics provider used to measure strings</param>
		/// <param name="canvas">The canvas instance for drawing rendered chart.</param>
		/// <param name="bounds">The bounds of the area to arrange the legend's items.</param>
		/// <param name="isFitted">if true the desirable size is suitable for the layout otherwise it is not.</param>
		public void Arrange(ITextMetricsProvider tm, IDrawingCanvas canvas, RectangleF bounds, out bool isFitted)
		{
			var xpos = bounds.X;
			var ypos = bounds.Y;
			var width = bounds.Width;
			var maxHeight = bounds.Height;

			var colWidths = GetSubCellWidths(tm, canvas, new SizeF(width, maxHeight));
			isFitted = true;
			Func<PaddedLayoutItem, int, SizeF> getMeasuredSize =
				(item, index) => (_legend.EquallySpacedItems)
					? new SizeF(colWidths[index], item.MeasuredSize.Height)
					: item.MeasuredSize;
			var isRowHidden = false;
			foreach (var row in Rows)
			{
				row.IsHidden = isRowHidden;
				if (isRowHidden) continue;

				var rowSize = row.MeasuredSize;
				float x = xpos, y = ypos, rowWidth = 0;
				var rowHeight = rowSize.Height;
				foreach (var cellIndex in row.Cells.Select((cell, i) => new { Cell = cell, Index = i }))
				{
					var measuredSize = getMeasuredSize(cellIndex.Cell, cellIndex.Index);
					var bnds = new RectangleF(x, y, measuredSize.Width, rowHeight);
					cellIndex.Cell.Arrange(tm, bnds);
					x += bnds.Width;
					rowWidth += bnds.Width;
				}

				// The first row wider than the remaining width is hidden along with all later
				// rows; its cells were already arranged before this check.
				row.IsHidden = isRowHidden = rowWidth > width;
				if (isRowHidden)
				{
					isFitted = false;
					continue;
				}

				row.Arrange(tm, new RectangleF(xpos, ypos, rowWidth, rowHeight));
				xpos += rowWidth;
				width -= rowWidth;
			}
		}
	}
}
