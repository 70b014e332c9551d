/*
 * Groups three CellStores over one shared collection, plus a DefaultValue. The cells store holds
 * individual cells, the rows store keeps each row's value in column 0, and the columns store keeps
 * each column's value in row 0. ResolveValue falls back from cell to row to column to the default.
 * Copy and cut pick one store by the shape of the source range. Inserts and removals update the
 * cells store and the matching band of the row or column store.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
	internal class CellStoreSet<T>
	{
		private CellStore<T> cells;

		private CellStore<T> rows;

		private CellStore<T> columns;

		public T DefaultValue;

		public CellStore<T> Cells
		{
			get
			{
				return this.cells;
			}
		}

		public CellStore<T> Rows
		{
			get
			{
				return this.rows;
			}
		}

		public CellStore<T> Columns
		{
			get
			{
				return this.columns;
			}
		}

		public CellStoreSet(IdentifiedCollection<T> values)
		{
			this.cells = new CellStore<T>(values);
			this.rows = new CellStore<T>(values);
			this.columns = new CellStore<T>(values);
		}

		/// <summary>
		/// Gets the value at the specified cell.
		/// </summary>
		/// <param name="row">The row index (zero-based).</param>
		/// <param name="col">The column index (zero-based).</param>
		/// <param name="useFallback">Whether the row, column and default values are used when the cell has none.</param>
		/// <returns>The value.</returns>
		public T ResolveValue(int row, int col, bool useFallback = false)
		{
			T value = this.cells.GetValueAt(row, col);
			// Fallback happens only when useFallback is set and the value is null; a boxed value
			// type is never null, so for such T the cell store's result is returned as is.
			if ((object)value == null & useFallback)
			{
				value = this.rows.GetValueAt(row, 0);
				if ((object)value == null)
				{
					value = this.columns.GetValueAt(0, col);
					if ((object)value == null)
					{
						value = this.DefaultValue;
					}
				}
			}
			return value;
		}

		/// <summary>
		/// Example: cells ending at (10, 5) and a row store ending at row 20 give (20, 5). Only the
		/// row store's row and the column store's column are weighed.
		/// </summary>
		public Tuple<int, int> GetExtent()
		{
			Tuple<int, int> cellExtent = this.cells.GetExtent();
			Tuple<int, int> rowExtent = this.rows.GetExtent();
			Tuple<int, int> columnExtent = this.columns.GetExtent();
			int maxRow = cellExtent.Item1;
			int maxColumn = cellExtent.Item2;
			if (rowExtent.Item1 > maxRow)
			{
				maxRow = rowExtent.Item1;
			}
			if (columnExtent.Item2 > maxColumn)
			{
				maxColumn = columnExtent.Item2;
			}
			return new Tuple<int, int>(maxRow, maxColumn);
		}

		/// <summary>
		/// Integer division drops partial tiles: a 2x3 source over a 5x7 target is copied as 2 by 2
		/// tiles, leaving the target's last row and column untouched. Always returns true.
		/// </summary>
		public virtual bool CopyTiled(CellRange4 source, CellRange4 target, CellStoreSet<T> destination)
		{
			int rowTiles = target.RowCount / source.RowCount;
			int columnTiles = target.ColumnCount / source.ColumnCount;
			for (int i = 0; i < rowTiles; i++)
			{
				for (int j = 0; j < columnTiles; j++)
				{
					int row = target.Row + source.RowCount * i;
					int column = target.Column + source.ColumnCount * j;
					this.CopyRectTo(source, row, column, destination);
				}
			}
			return true;
		}

		/// <summary>
		/// Only one store is used: whole-row sources go through the row store's column-0 band,
		/// whole-column sources through the column store's row-0 band, and anything else through
		/// cells. A source that is both takes the row path.
		/// </summary>
		public virtual bool CopyRectTo(CellRange4 source, int row, int column, CellStoreSet<T> destination)
		{
			bool changed = false;
			if (source.IsEntireRow)
			{
				changed = this.rows.MoveRangeTo(new CellRange4(source.Row, 0, source.RowCount, 1), row, 0, destination.Rows);
			}
			else if (!source.IsEntireColumn)
			{
				changed = this.cells.MoveRangeTo(source, row, column, destination.Cells);
			}
			else
			{
				changed = this.columns.MoveRangeTo(new CellRange4(0, source.Column, 1, source.ColumnCount), 0, column, destination.Columns);
			}
			return changed;
		}

		/// <summary>
		/// Chooses a store exactly as CopyRectTo does, but the source is emptied.
		/// </summary>
		public virtual bool CutRectTo(CellRange4 source, int row, int column, CellStoreSet<T> destination)
		{
			bool changed = false;
			if (source.IsEntireRow)
			{
				changed = this.rows.CutRangeTo(new CellRange4(source.Row, 0, source.RowCount, 1), row, 0, destination.Rows);
			}
			else if (!source.IsEntireColumn)
			{
				changed = this.cells.CutRangeTo(source, row, column, destination.Cells);
			}
			else
			{
				changed = this.columns.CutRangeTo(new CellRange4(0, source.Column, 1, source.ColumnCount), 0, column, destination.Columns);
			}
			return changed;
		}

		public virtual bool InsertCells(int row, int column, int rowCount, int columnCount, bool byRows)
		{
			return this.cells.InsertSpan(row, column, rowCount, columnCount, byRows);
		}

		public virtual void InsertRowSpans(int index, int count)
		{
			// The cells store shifts over the whole sheet, as in CellStore.InsertRows, and the
			// columns store shifts within its row-0 band.
			this.cells.InsertSpan(0, index, 2147483647, count, true);
			this.columns.InsertSpan(0, index, 1, count, true);
		}

		public virtual void InsertColumnSpans(int index, int count)
		{
			// The cells store shifts as in CellStore.InsertColumns, and the rows store shifts
			// within its column-0 band.
			this.cells.InsertSpan(index, 0, count, 2147483647, false);
			this.rows.InsertSpan(index, 0, count, 1, false);
		}

		public virtual bool RemoveCells(int row, int column, int rowCount, int columnCount, bool byRows)
		{
			return this.cells.RemoveSpan(row, column, rowCount, columnCount, byRows);
		}

		public virtual void RemoveRowSpans(int index, int count)
		{
			// Removal counterpart of InsertRowSpans, with the same stores and bands.
			this.cells.RemoveSpan(0, index, 2147483647, count, true);
			this.columns.RemoveSpan(0, index, 1, count, true);
		}

		public virtual void RemoveColumnSpans(int index, int count)
		{
			// Removal counterpart of InsertColumnSpans, with the same stores and bands.
			this.cells.RemoveSpan(index, 0, count, 2147483647, false);
			this.rows.RemoveSpan(index, 0, count, 1, false);
		}

		/// <summary>
		/// Only the cells store is refreshed; ClearRects and ShiftCells likewise act on cells
		/// alone.
		/// </summary>
		public virtual void RefreshRects(IEnumerable<CellRange4> ranges)
		{
			this.cells.RefreshRects(ranges);
		}

		public virtual void ClearRects(IEnumerable<CellRange4> ranges)
		{
			this.cells.RemoveRects(ranges);
		}

		public virtual void ShiftCells(int row, int column, int rowCount, int columnCount, bool byRows, int[] offsets)
		{
			this.cells.ShiftCells(row, column, rowCount, columnCount, byRows, offsets);
		}

		/// <summary>
		/// Each store is cloned onto values, so the copy gets its own ids there.
		/// </summary>
		internal CellStoreSet<T> CloneFor(IdentifiedCollection<T> values)
		{
			return new CellStoreSet<T>(values)
			{
				cells = this.cells.CloneFor(values),
				rows = this.rows.CloneFor(values),
				columns = this.Columns.CloneFor(values),
				DefaultValue = this.DefaultValue
			};
		}
	}
}
