/*
 * Describes an inclusive rectangular block of rows and columns that is backed either by a
 * worksheet or by array constants. The count properties add one to the difference of the bounds,
 * while the span properties do not. The constants-backed paths also cache the first array item.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;

internal sealed class ArrayRange
{
	internal WorksheetBase worksheet;

	internal ArrayConstants arrayConstants;

	internal int firstRow;

	internal int firstColumn;

	internal int lastRow;

	internal int lastColumn;

	internal CellValue firstValue;

	/// <summary>
	/// Bounds are inclusive, so rows 3 through 5 give a RowCount of 3 and a RowSpan of 2.
	/// </summary>
	public int ColumnCount => lastColumn - firstColumn + 1;

	public int RowCount => lastRow - firstRow + 1;

	internal int RowSpan => lastRow - firstRow;

	internal int ColumnSpan => lastColumn - firstColumn;

	public ArrayRange(WorksheetBase worksheet, int firstRow, int firstCol, int lastRow, int lastCol)
	{
		this.worksheet = worksheet;
		this.firstRow = firstRow;
		firstColumn = firstCol;
		this.lastRow = lastRow;
		lastColumn = lastCol;
	}

	public ArrayRange(ArrayConstants constants, int firstRow, int firstCol, int lastRow, int lastCol)
	{
		arrayConstants = constants;
		// The first item is cached, and any error-typed first item is replaced by the Value error.
		firstValue = constants.GetArrayItems()[0];
		if (firstValue._valueType == ValueType.Error)
		{
			firstValue.SetValue(CalcError.Value);
		}
		this.firstRow = firstRow;
		firstColumn = firstCol;
		this.lastRow = lastRow;
		lastColumn = lastCol;
	}

	internal void SetArray(int firstRow, int firstCol, ArrayConstants constants)
	{
		// Clearing the worksheet makes the range constants-only. The bounds come from the
		// constants' size, so a 2x3 array placed at (5,1) ends at row 6, column 3.
		worksheet = null;
		arrayConstants = constants;
		this.firstRow = firstRow;
		lastRow = firstRow + constants._rowCount - 1;
		firstColumn = firstCol;
		lastColumn = firstCol + constants._columnCount - 1;
		firstValue = constants.GetArrayItems()[0];
	}
}
