using System;
using System.Globalization;
using System.Text;

namespace Infragistics.Documents.Excel.FormulaUtilities
{
	/// <summary>
	/// A cell address as a formula holds it: the row and column and whether each is relative
	/// (written without $ in A1 mode). Also writes addresses as A1 or R1C1 text.
	/// </summary>
	internal sealed class CellAddress
	{
		private readonly int _row;
		private readonly bool _rowAddressIsRelative;
		private readonly short _column;
		private readonly bool _columnAddressIsRelative;

		internal CellAddress(int row, bool rowAddressIsRelative, short column, bool columnAddressIsRelative)
		{
			_row = row;
			_rowAddressIsRelative = rowAddressIsRelative;
			_column = column;
			_columnAddressIsRelative = columnAddressIsRelative;
		}

		internal int Row { get { return _row; } }

		internal short Column { get { return _column; } }

		internal bool RowAddressIsRelative { get { return _rowAddressIsRelative; } }

		internal bool ColumnAddressIsRelative { get { return _columnAddressIsRelative; } }

		internal bool HasRelativeAddresses { get { return _rowAddressIsRelative || _columnAddressIsRelative; } }

		/// <summary>
		/// The address with its relative parts as cell indexes: offsets from the formula's cell
		/// are added to it where relativeAddressesAreOffsets is true, else the address is one
		/// already.
		/// </summary>
		internal CellAddress ToAbsolute(FormulaContext context, bool relativeAddressesAreOffsets)
		{
			if (relativeAddressesAreOffsets == false)
				return this;

			return new CellAddress(
				_rowAddressIsRelative ? _row + context.OriginRowIndex : _row, _rowAddressIsRelative,
				_columnAddressIsRelative ? (short)(_column + context.OriginColumnIndex) : _column, _columnAddressIsRelative);
		}

		/// <summary>The address with its relative parts as offsets from the formula's cell.</summary>
		internal CellAddress ToOffset(FormulaContext context)
		{
			return new CellAddress(
				_rowAddressIsRelative ? _row - context.OriginRowIndex : _row, _rowAddressIsRelative,
				_columnAddressIsRelative ? (short)(_column - context.OriginColumnIndex) : _column, _columnAddressIsRelative);
		}

		#region Text

		/// <summary>
		/// Writes a column: "B" or "$B" in A1 mode, "C2" or "C[1]" (relative to the origin column)
		/// in R1C1 mode.
		/// </summary>
		internal static string GetColumnString(short columnIndex, bool useRelative, WorkbookFormat format, short originColumnIndex, bool isForR1C1Prefix, CellReferenceMode cellReferenceMode)
		{
			if (cellReferenceMode == CellReferenceMode.R1C1)
				return "C" + GetR1C1Part(columnIndex, useRelative, originColumnIndex);

			string letters = GetColumnLetters(columnIndex);
			return useRelative ? letters : "$" + letters;
		}

		/// <summary>Writes a row: "3" or "$3" in A1 mode, "R3" or "R[1]" in R1C1 mode.</summary>
		/// <summary>The text of a row number, the format given as the column's form takes it.</summary>
		internal static string GetRowString(int rowIndex, bool useRelative, WorkbookFormat format, int originRowIndex, bool isForR1C1Prefix, CellReferenceMode cellReferenceMode)
		{
			return GetRowString(rowIndex, useRelative, originRowIndex, cellReferenceMode);
		}

		internal static string GetRowString(int rowIndex, bool useRelative, int originRowIndex, CellReferenceMode cellReferenceMode)
		{
			if (cellReferenceMode == CellReferenceMode.R1C1)
				return "R" + GetR1C1Part(rowIndex, useRelative, originRowIndex);

			string number = (rowIndex + 1).ToString(CultureInfo.InvariantCulture);
			return useRelative ? number : "$" + number;
		}

		/// <summary>The text of one cell address, such as "B3", "$B$3" or "R3C2".</summary>
		internal static string GetCellReferenceString(int rowIndex, short columnIndex, bool useRelativeColumn, bool useRelativeRow,
			WorkbookFormat format, int originRowIndex, short originColumnIndex, CellReferenceMode cellReferenceMode)
		{
			if (cellReferenceMode == CellReferenceMode.R1C1)
				return GetRowString(rowIndex, useRelativeRow, originRowIndex, cellReferenceMode) + GetColumnString(columnIndex, useRelativeColumn, format, originColumnIndex, false, cellReferenceMode);

			return GetColumnString(columnIndex, useRelativeColumn, format, originColumnIndex, false, cellReferenceMode) + GetRowString(rowIndex, useRelativeRow, originRowIndex, cellReferenceMode);
		}

		/// <summary>The text of one cell address, the format given before the relative flags.</summary>
		internal static string GetCellReferenceString(int rowIndex, int columnIndex, WorkbookFormat format, bool useRelativeColumn, bool useRelativeRow,
			int originRowIndex, short originColumnIndex, bool isForR1C1Prefix, CellReferenceMode cellReferenceMode)
		{
			string column = GetColumnString((short)columnIndex, useRelativeColumn, format, originColumnIndex, isForR1C1Prefix, cellReferenceMode);
			string row = GetRowString(rowIndex, useRelativeRow, originRowIndex, cellReferenceMode);
			return cellReferenceMode == CellReferenceMode.R1C1 ? row + column : column + row;
		}

		/// <summary>The text of a region, "B3:D7", or of its one cell.</summary>
		internal static string GetRegionReferenceString(WorksheetRegionAddress address, bool useRelativeColumn, bool useRelativeRow,
			WorkbookFormat format, int originRowIndex, short originColumnIndex, CellReferenceMode cellReferenceMode)
		{
			if (address.IsValid == false)
				return "#REF!";

			string first = GetCellReferenceString(address.FirstRowIndex, address.FirstColumnIndex, useRelativeColumn, useRelativeRow, format, originRowIndex, originColumnIndex, cellReferenceMode);
			if (address.IsSingleCell)
				return first;

			return first + ":" + GetCellReferenceString(address.LastRowIndex, address.LastColumnIndex, useRelativeColumn, useRelativeRow, format, originRowIndex, originColumnIndex, cellReferenceMode);
		}

		/// <summary>A sheet name as a reference prefix, quoted where it holds more than letters and digits.</summary>
		internal static string GetSheetPrefix(string sheetName)
		{
			if (string.IsNullOrEmpty(sheetName))
				return string.Empty;

			foreach (char c in sheetName)
			{
				if (char.IsLetterOrDigit(c) == false && c != '_' && c != '.')
					return "'" + sheetName.Replace("'", "''") + "'!";
			}

			return sheetName + "!";
		}

		/// <summary>Writes a column index as letters: 0 is "A", 26 is "AA".</summary>
		internal static string GetColumnLetters(int columnIndex)
		{
			StringBuilder letters = new StringBuilder();
			for (int column = columnIndex + 1; column > 0; column = (column - 1) / 26)
				letters.Insert(0, (char)('A' + (column - 1) % 26));
			return letters.ToString();
		}

		private static string GetR1C1Part(int index, bool useRelative, int originIndex)
		{
			if (useRelative == false)
				return (index + 1).ToString(CultureInfo.InvariantCulture);

			int offset = index - originIndex;
			return offset == 0 ? string.Empty : "[" + offset.ToString(CultureInfo.InvariantCulture) + "]";
		}

		#endregion // Text
	}

	/// <summary>Two corners of an area as a formula holds them.</summary>
	internal sealed class CellAddressRange
	{
		private readonly CellAddress _topLeftCellAddress;
		private readonly CellAddress _bottomRightCellAddress;

		internal CellAddressRange(CellAddress topLeftCellAddress, CellAddress bottomRightCellAddress)
		{
			_topLeftCellAddress = topLeftCellAddress;
			_bottomRightCellAddress = bottomRightCellAddress;
		}

		internal CellAddress TopLeftCellAddress { get { return _topLeftCellAddress; } }

		/// <summary>The region of the worksheet that the range's cells make.</summary>
		internal WorksheetRegion GetTargetRegion(Worksheet worksheet)
		{
			return worksheet.GetCachedRegion(_topLeftCellAddress.Row, _topLeftCellAddress.Column, _bottomRightCellAddress.Row, _bottomRightCellAddress.Column);
		}

		internal CellAddress BottomRightCellAddress { get { return _bottomRightCellAddress; } }

		internal bool HasRelativeAddresses
		{
			get { return _topLeftCellAddress.HasRelativeAddresses || _bottomRightCellAddress.HasRelativeAddresses; }
		}

		internal CellAddressRange ToAbsolute(FormulaContext context, bool relativeAddressesAreOffsets)
		{
			return new CellAddressRange(_topLeftCellAddress.ToAbsolute(context, relativeAddressesAreOffsets), _bottomRightCellAddress.ToAbsolute(context, relativeAddressesAreOffsets));
		}

		internal CellAddressRange ToOffset(FormulaContext context)
		{
			return new CellAddressRange(_topLeftCellAddress.ToOffset(context), _bottomRightCellAddress.ToOffset(context));
		}
	}
}
