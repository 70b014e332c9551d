using System;
using System.Diagnostics;

namespace Infragistics.Documents.Excel
{
	/// <summary>
	/// A rectangle of cells by its first and last row and column, all inclusive. It is a value,
	/// so two addresses of the same cells are equal.
	/// </summary>
	[DebuggerDisplay("{ToString()}")]
	internal struct WorksheetRegionAddress : IEquatable<WorksheetRegionAddress>
	{
		/// <summary>An address that names no cells, such as one shifted off its sheet.</summary>
		public static readonly WorksheetRegionAddress InvalidReference = new WorksheetRegionAddress(-1, -1, -1, -1);

		private readonly int _firstRowIndex;
		private readonly int _lastRowIndex;
		private readonly short _firstColumnIndex;
		private readonly short _lastColumnIndex;

		public WorksheetRegionAddress(int firstRowIndex, int lastRowIndex, short firstColumnIndex, short lastColumnIndex)
		{
			_firstRowIndex = firstRowIndex;
			_lastRowIndex = lastRowIndex;
			_firstColumnIndex = firstColumnIndex;
			_lastColumnIndex = lastColumnIndex;
		}

		public WorksheetRegionAddress(WorksheetCellAddress firstCell, WorksheetCellAddress lastCell)
			: this(firstCell.RowIndex, lastCell.RowIndex, firstCell.ColumnIndex, lastCell.ColumnIndex)
		{
		}

		public int FirstRowIndex { get { return _firstRowIndex; } }

		public int LastRowIndex { get { return _lastRowIndex; } }

		public short FirstColumnIndex { get { return _firstColumnIndex; } }

		public short LastColumnIndex { get { return _lastColumnIndex; } }

		public int Height { get { return _lastRowIndex - _firstRowIndex + 1; } }

		public short Width { get { return (short)(_lastColumnIndex - _firstColumnIndex + 1); } }

		public bool IsSingleCell { get { return _firstRowIndex == _lastRowIndex && _firstColumnIndex == _lastColumnIndex; } }

		public bool IsValid { get { return _firstRowIndex >= 0 && _firstColumnIndex >= 0 && _lastRowIndex >= _firstRowIndex && _lastColumnIndex >= _firstColumnIndex; } }

		public WorksheetCellAddress TopLeft { get { return new WorksheetCellAddress(_firstRowIndex, _firstColumnIndex); } }

		public bool Contains(int rowIndex, int columnIndex)
		{
			return _firstRowIndex <= rowIndex && rowIndex <= _lastRowIndex
				&& _firstColumnIndex <= columnIndex && columnIndex <= _lastColumnIndex;
		}

		public bool Contains(WorksheetCellAddress cellAddress)
		{
			return this.Contains(cellAddress.RowIndex, cellAddress.ColumnIndex);
		}

		public bool Contains(WorksheetRegionAddress address)
		{
			return _firstRowIndex <= address._firstRowIndex && address._lastRowIndex <= _lastRowIndex
				&& _firstColumnIndex <= address._firstColumnIndex && address._lastColumnIndex <= _lastColumnIndex;
		}

		public bool ContainsRows(int firstRowIndex, int lastRowIndex)
		{
			return _firstRowIndex <= firstRowIndex && lastRowIndex <= _lastRowIndex;
		}

		public bool ContainsColumns(short firstColumnIndex, short lastColumnIndex)
		{
			return _firstColumnIndex <= firstColumnIndex && lastColumnIndex <= _lastColumnIndex;
		}

		public bool IntersectsWithRows(int firstRowIndex, int lastRowIndex)
		{
			return _firstRowIndex <= lastRowIndex && firstRowIndex <= _lastRowIndex;
		}

		public bool IntersectsWithColumns(short firstColumnIndex, short lastColumnIndex)
		{
			return _firstColumnIndex <= lastColumnIndex && firstColumnIndex <= _lastColumnIndex;
		}

		/// <summary>True where the address spans every row of the sheet, as a whole-column reference does.</summary>
		public bool IsFullColumnAddress(Workbook workbook)
		{
			WorkbookFormat format = workbook != null ? workbook.CurrentFormat : WorkbookFormat.Excel2007;
			return _firstRowIndex == 0 && _lastRowIndex == Workbook.GetMaxRowCount(format) - 1;
		}

		/// <summary>True where the address spans every column of the sheet, as a whole-row reference does.</summary>
		public bool IsFullRowAddress(Workbook workbook)
		{
			WorkbookFormat format = workbook != null ? workbook.CurrentFormat : WorkbookFormat.Excel2007;
			return _firstColumnIndex == 0 && _lastColumnIndex == Workbook.GetMaxColumnCount(format) - 1;
		}

		/// <summary>The address is a value; a copy is the same address.</summary>
		public WorksheetRegionAddress Clone()
		{
			return this;
		}

		public bool IntersectsWith(WorksheetRegionAddress address)
		{
			return _firstRowIndex <= address._lastRowIndex && address._firstRowIndex <= _lastRowIndex
				&& _firstColumnIndex <= address._lastColumnIndex && address._firstColumnIndex <= _lastColumnIndex;
		}

		/// <summary>The cells both addresses hold, or null when they do not overlap.</summary>
		public static WorksheetRegionAddress? Intersection(WorksheetRegionAddress a, WorksheetRegionAddress b)
		{
			if (a.IntersectsWith(b) == false)
				return null;

			return new WorksheetRegionAddress(
				Math.Max(a._firstRowIndex, b._firstRowIndex), Math.Min(a._lastRowIndex, b._lastRowIndex),
				Math.Max(a._firstColumnIndex, b._firstColumnIndex), Math.Min(a._lastColumnIndex, b._lastColumnIndex));
		}

		public WorksheetRegionAddress WithFirstRowIndex(int value)
		{
			return new WorksheetRegionAddress(value, _lastRowIndex, _firstColumnIndex, _lastColumnIndex);
		}

		public WorksheetRegionAddress WithLastRowIndex(int value)
		{
			return new WorksheetRegionAddress(_firstRowIndex, value, _firstColumnIndex, _lastColumnIndex);
		}

		public WorksheetRegionAddress WithFirstColumnIndex(short value)
		{
			return new WorksheetRegionAddress(_firstRowIndex, _lastRowIndex, value, _lastColumnIndex);
		}

		public WorksheetRegionAddress WithLastColumnIndex(short value)
		{
			return new WorksheetRegionAddress(_firstRowIndex, _lastRowIndex, _firstColumnIndex, value);
		}

		public bool Equals(WorksheetRegionAddress other)
		{
			return _firstRowIndex == other._firstRowIndex && _lastRowIndex == other._lastRowIndex
				&& _firstColumnIndex == other._firstColumnIndex && _lastColumnIndex == other._lastColumnIndex;
		}

		public override bool Equals(object obj)
		{
			return obj is WorksheetRegionAddress && this.Equals((WorksheetRegionAddress)obj);
		}

		public override int GetHashCode()
		{
			return _firstRowIndex ^ (_lastRowIndex << 7) ^ (_firstColumnIndex << 20) ^ (_lastColumnIndex << 12);
		}

		public static bool operator ==(WorksheetRegionAddress a, WorksheetRegionAddress b)
		{
			return a.Equals(b);
		}

		public static bool operator !=(WorksheetRegionAddress a, WorksheetRegionAddress b)
		{
			return !a.Equals(b);
		}

		/// <summary>The A1 text of the address: "B3" for one cell, "B3:D7" for more.</summary>
		public override string ToString()
		{
			return this.ToString(true, true, WorkbookFormat.Excel2007, CellReferenceMode.A1);
		}

		/// <summary>The text of the address; relative parts are written without $ in A1 mode.</summary>
		public string ToString(bool useRelativeColumn, bool useRelativeRow, WorkbookFormat format, CellReferenceMode cellReferenceMode)
		{
			return FormulaUtilities.CellAddress.GetRegionReferenceString(this, useRelativeColumn, useRelativeRow, format, 0, 0, cellReferenceMode);
		}

		/// <summary>The text of the address after the sheet name, where one is given.</summary>
		public string ToString(bool useRelativeColumn, bool useRelativeRow, WorkbookFormat format, CellReferenceMode cellReferenceMode, string sheetName)
		{
			return FormulaUtilities.CellAddress.GetSheetPrefix(sheetName) + this.ToString(useRelativeColumn, useRelativeRow, format, cellReferenceMode);
		}
	}
}
