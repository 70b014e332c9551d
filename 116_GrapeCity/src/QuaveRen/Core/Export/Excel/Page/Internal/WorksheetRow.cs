/*
 * Stores one worksheet row as a list of cells indexed by 0-based column, created on first write
 * and padded with nulls up to the requested column. Styled-only cells and full value cells share
 * the list, and GetOrCreateCell turns a styled-only slot into a value cell. The column operations
 * shift, remove or null slots in place, and enumeration yields null gaps for callers to skip.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
	internal class WorksheetRow : RowInfo2, IRow, IOutlineProperties
	{
		public WorksheetRow(float height)
		{ 
			Height = height;
		}

		public float Height { get; set; }

		public IStyledCell GetOrCreateStyledCell(int colIndex)
		{
			if (_cells == null)
				_cells = new List<IStyledCell>(colIndex);

			EnsureCapacity(colIndex);

			// Fills an empty slot with a styled-only cell and leaves an existing cell, styled or
			// full, as it is.
			var v = _cells[colIndex] ?? (_cells[colIndex] = new StyledCellBase());

			return v;
		}

		private List<IStyledCell> EnsureCapacity(int index)
		{
			if (_cells == null)
				return null;

			// Pads with nulls through index; for example count 2 and index 4 appends three nulls,
			// giving count 5.
			if (_cells.Count <= index)
			{
				_cells.Capacity = index + 1;
				_cells.AddRange(Enumerable.Repeat(default(IStyledCell), index - _cells.Count + 1));
			}

			return _cells;
		}

		public IStyledCell this[int colIndex] => _cells?.Count > colIndex ? _cells[colIndex] : null;

		public ICell GetOrCreateCell(int colIndex)
		{
			if (_cells == null)
				_cells = new List<IStyledCell>(colIndex);

			EnsureCapacity(colIndex);
			_cells[colIndex] = _cells[colIndex] ?? new Cell2();

			// A slot holding a styled cell that isn't an ICell is replaced by a Cell2 built from
			// it, so the returned cell can take a value.
			return _cells[colIndex] as ICell ?? (ICell)(_cells[colIndex] = new Cell2(_cells[colIndex]));
		}

		public void SplitColumn(int colIndex)
		{
			// Nothing happens when the column lies beyond the stored cells.
			if (_cells == null|| colIndex >= _cells.Count)
				return;

			// Puts an empty slot right after colIndex, shifting all later cells one column to the
			// right.
			EnsureCapacity(colIndex + 1).Insert(colIndex + 1, default(IStyledCell));
		}

		public void DeleteColumn(int colIndex)
		{
			if (!(_cells?.Count > colIndex))
				return;

			_cells.RemoveAt(colIndex);
		}

		public void ClearColumn(int colIndex)
		{
			if (_cells == null)
				return;

			if (colIndex < _cells.Count)
				_cells[colIndex] = null;
		}

		public void Clear()
		{
			// Drops every cell; later writes start a new list.
			_cells = null;
		}

		public IEnumerator<IStyledCell> GetEnumerator()
		{
			// A row with no cells enumerates as empty rather than failing.
			return _cells?.GetEnumerator() ?? Enumerable.Empty<IStyledCell>().GetEnumerator();
		}

		private List<IStyledCell> _cells;
	}
}
