using System;
using System.Diagnostics;
using System.Globalization;

namespace Infragistics.Documents.Excel
{
	/// <summary>
	/// The position of one cell by row and column index. It is a value, so two addresses of the
	/// same cell are equal.
	/// </summary>
	[DebuggerDisplay("{ToString()}")]
	internal struct WorksheetCellAddress : IEquatable<WorksheetCellAddress>
	{
		/// <summary>An address that names no cell, such as one shifted off its sheet.</summary>
		public static readonly WorksheetCellAddress InvalidReference = new WorksheetCellAddress(-1, -1);

		private readonly int _rowIndex;
		private readonly short _columnIndex;

		public WorksheetCellAddress(int rowIndex, short columnIndex)
		{
			_rowIndex = rowIndex;
			_columnIndex = columnIndex;
		}

		public int RowIndex { get { return _rowIndex; } }

		public short ColumnIndex { get { return _columnIndex; } }

		public bool IsValid { get { return _rowIndex >= 0 && _columnIndex >= 0; } }

		public bool Equals(WorksheetCellAddress other)
		{
			return _rowIndex == other._rowIndex && _columnIndex == other._columnIndex;
		}

		public override bool Equals(object obj)
		{
			return obj is WorksheetCellAddress && this.Equals((WorksheetCellAddress)obj);
		}

		public override int GetHashCode()
		{
			return _rowIndex ^ (_columnIndex << 20);
		}

		public static bool operator ==(WorksheetCellAddress a, WorksheetCellAddress b)
		{
			return a.Equals(b);
		}

		public static bool operator !=(WorksheetCellAddress a, WorksheetCellAddress b)
		{
			return !a.Equals(b);
		}

		/// <summary>The A1 text of the address, such as "B3".</summary>
		public override string ToString()
		{
			return this.ToString(true, true, WorkbookFormat.Excel2007, CellReferenceMode.A1);
		}

		/// <summary>The text of the address; relative parts are written without $ in A1 mode.</summary>
		public string ToString(bool useRelativeColumn, bool useRelativeRow, WorkbookFormat format, CellReferenceMode cellReferenceMode)
		{
			if (this.IsValid == false)
				return "#REF!";

			return FormulaUtilities.CellAddress.GetCellReferenceString(_rowIndex, _columnIndex, useRelativeColumn, useRelativeRow, format, 0, 0, cellReferenceMode);
		}
	}
}
