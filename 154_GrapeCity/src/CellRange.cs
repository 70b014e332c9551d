/*
 * Describes a rectangular block of cells bounded by inclusive first and last row and column
 * indexes, backed either by a worksheet or by a set of array constants. The worksheet constructor
 * stores only the sheet and the bounds. The array constructor and AssignArray also cache the
 * array's first item in FirstValue. AssignArray repoints an existing range at an array and works
 * out the far corner from the array's size.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using System;

internal sealed class CellRange
{
    internal GrapeCity.Spreadsheet.WorksheetBase Worksheet;
    internal ArrayConstants ArrayValues;
    internal int FirstRow;
    internal int FirstColumn;
    internal int LastRow;
    internal int LastColumn;
    /// <summary>
    /// Set only on the array paths, from the first element of the array's items.
    /// </summary>
    internal CellValue FirstValue;

    public CellRange(GrapeCity.Spreadsheet.WorksheetBase worksheet, int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        this.Worksheet = worksheet;
        this.FirstRow = firstRow;
        this.FirstColumn = firstColumn;
        this.LastRow = lastRow;
        this.LastColumn = lastColumn;
    }

    public CellRange(ArrayConstants arrayValues, int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        this.ArrayValues = arrayValues;
        this.FirstValue = arrayValues.GetArrayItems()[0];
        // An empty first item is stored as the NA error.
        if (this.FirstValue._valueType == GrapeCity.CalcEngine.ValueType.Empty)
        {
            this.FirstValue.SetValue(CalcError.NA);
        }
        this.FirstRow = firstRow;
        this.FirstColumn = firstColumn;
        this.LastRow = lastRow;
        this.LastColumn = lastColumn;
    }

    /// <summary>
    /// Bounds are inclusive, so FirstColumn 2 and LastColumn 4 give 3 columns, while ColumnDelta
    /// gives 2.
    /// </summary>
    public int ColumnCount =>
        this.LastColumn - this.FirstColumn + 1;

    public int RowCount =>
        this.LastRow - this.FirstRow + 1;

    internal int RowDelta =>
        this.LastRow - this.FirstRow;

    internal int ColumnDelta =>
        this.LastColumn - this.FirstColumn;

    internal void AssignArray(int row, int column, ArrayConstants arrayValues)
    {
        // Clearing the sheet leaves the range backed by the array alone.
        this.Worksheet = null;
        this.ArrayValues = arrayValues;
        this.FirstRow = row;
        // For example, row 5 with a 3-row array gives LastRow 7.
        this.LastRow = row + arrayValues._rowCount - 1;
        this.FirstColumn = column;
        this.LastColumn = column + arrayValues._columnCount - 1;
        this.FirstValue = arrayValues.GetArrayItems()[0];
    }
}
