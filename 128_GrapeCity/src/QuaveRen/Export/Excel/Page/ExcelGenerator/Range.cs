/*
 * Wraps a rectangular block of a SharpCells worksheet, held as a top row, a left column and row
 * and column counts, and keeps a SharpCells range in step with those numbers. Template expansion
 * uses it to grow and repeat blocks. Duplicating inserts cells and copies values and styles,
 * extending inserts one row or column and merges, and Copy/MoveCells place the block at an offset.
 * Whenever position or size changes, UpdateRangeImpl rebuilds the underlying range and drops the
 * cached Cell list. When a generated worksheet is attached, resizing and copying set its
 * MaxRow/MaxColumn to the block's bottom-right corner. Report items are found by scanning cell
 * text for item markers; matching cells are grown into one merged range tagged with a Borders
 * attribute.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text.RegularExpressions;
using GrapeCity.SharpCells;
using GrapeCity.QuaveRen.Export.Excel.Page.ExcelTemplateGenerator;
using Border = GrapeCity.QuaveRen.Export.Excel.Page.ExcelTemplateGenerator.Border;
using Borders = GrapeCity.QuaveRen.Export.Excel.Page.ExcelTemplateGenerator.Borders;
using BorderIndex = GrapeCity.QuaveRen.Export.Excel.Page.ExcelTemplateGenerator.BorderIndex;
using LineStyle = GrapeCity.QuaveRen.Export.Excel.Page.ExcelTemplateGenerator.LineStyle;
using Style = GrapeCity.QuaveRen.Export.Excel.Page.ExcelTemplateGenerator.Style;

namespace GrapeCity.QuaveRen.Export.Excel.Page.ExcelGenerator
{
	internal class Range : IEnumerable<Cell>
	{
		/// <summary>
		/// Matches "&lt;#" followed by word characters and dots, captured as ItemName; for example
		/// "&lt;#Text1.Value" captures "Text1.Value".
		/// </summary>
		private const string ItemNamePattern = @"\<\#(?<ItemName>[\w\.]+)";
		/// <summary>
		/// Detects an existing Borders="..." attribute, so AddBordersBeacon never adds a second
		/// one.
		/// </summary>
		private const string BordersPattern = "Borders\\s*=\\s*\"(\\w+)\"\\s*";

		internal const string GeneralNumberFormat = "General";

		/// <summary>
		/// Lazily built Cell wrappers for _rangeImpl; UpdateRangeImpl sets it back to null so the
		/// next read rebuilds it for the new geometry.
		/// </summary>
		private List<Cell> _cells;

		private readonly Worksheet _generatedWorksheet;
		private readonly GrapeCity.SharpCells.Worksheet _worksheet;
		private readonly string _name;

		private int _rowNumber;
		private int _columnNumber;

		private int _rowCount;
		private int _columnCount;

		private GrapeCity.SharpCells.Range _rangeImpl;
		/// <summary>
		/// Tracks whether this wrapper merged _rangeImpl; Merge, UnMerge and MoveCells read it to
		/// decide whether to act.
		/// </summary>
		private bool _merged = false;

		/// <summary>
		/// Takes position and size from an existing SharpCells range and keeps that range as
		/// _rangeImpl.
		/// </summary>
		internal Range(GrapeCity.SharpCells.Range range, GrapeCity.SharpCells.Worksheet worksheet, string name, Worksheet generatedWorksheet)
		{
			_rowNumber = range.Row;
			_columnNumber = range.Column;
			_rowCount = range.Rows.Count;
			_columnCount = range.Columns.Count;
			_worksheet = worksheet;
			_name = name;
			_rangeImpl = range;
			_generatedWorksheet = generatedWorksheet;
		}

		internal Range(int rowNumber, int rowCount, int columnNumber, int columnCount, GrapeCity.SharpCells.Worksheet worksheet, string name, Worksheet generatedWorksheet)
		{
			_rowNumber = rowNumber;
			_columnNumber = columnNumber;
			_rowCount = rowCount;
			_columnCount = columnCount;
			_worksheet = worksheet;
			_name = name;
			_generatedWorksheet = generatedWorksheet;
			UpdateRangeImpl();
		}

		/// <summary>
		/// Built on first use by wrapping each cell of _rangeImpl, then reused until the geometry
		/// changes.
		/// </summary>
		private IList<Cell> Cells
		{
			get
			{
				if (_cells == null)
				{
					_cells = new List<Cell>();
					foreach (GrapeCity.SharpCells.Range cell in _rangeImpl.Cells)
					{
						_cells.Add(new Cell(cell, _generatedWorksheet));
					}
				}
				return _cells;
			}
		}

		/// <summary>
		/// The last row and column are inclusive. Example: row 3 with 2 rows and column 5 with 4
		/// columns gives rows 3..4 and columns 5..8.
		/// </summary>
		private void UpdateRangeImpl()
		{
			_rangeImpl = new GrapeCity.SharpCells.Range(
				_worksheet.wsImpl,
				_rowNumber,
				_rowNumber + _rowCount - 1,
				_columnNumber,
				_columnNumber + _columnCount - 1);
			_cells = null;
		}

		/// <summary>
		/// Backs the Empty sentinel: row -1 makes IsEmpty true and _rangeImpl stays null, so only
		/// members that test IsEmpty first can be used on it.
		/// </summary>
		private Range()
		{
			_rowNumber = -1;
			_columnNumber = -1;
			_rowCount = 0;
			_columnCount = 0;
			_worksheet = null;
		}

		/// <summary>
		/// Keeps the top-left corner. The generated worksheet's MaxRow/MaxColumn are set to the new
		/// corner even when the block shrinks.
		/// </summary>
		internal void ReSize(int rowCount, int columnCount)
		{
			_rowCount = rowCount;
			_columnCount = columnCount;
			if (_generatedWorksheet != null)
			{
				_generatedWorksheet.MaxRow = _rowNumber + _rowCount - 1;
				_generatedWorksheet.MaxColumn = _columnNumber + _columnCount - 1;
			}
			UpdateRangeImpl();
		}

		internal bool IsEmpty()
		{
			return _rowNumber == -1;
		}

		/// <summary>
		/// Inserts cells the size of this block at its position, shifting down, and optionally
		/// shifts row heights by RowsHeight. It then returns a block of the same size starting just
		/// below, filled cell by cell with this block's styles and values. Example: rows 5..7 give
		/// a new block starting at row 8.
		/// </summary>
		internal Range DuplicateBelow(bool shiftRowHeights)
		{
			if (IsEmpty())
				return Empty;
			GrapeCity.SharpCells.Range insertedRange = new GrapeCity.SharpCells.Range(_worksheet.wsImpl, _rowNumber,
				_rowNumber + _rowCount - 1, _columnNumber, _columnNumber + _columnCount - 1);
			insertedRange.InsertRangeOnly(ShiftDirection.Down, true);
			if (shiftRowHeights)
				_worksheet.ShiftDownRowInfos(RowNumber - 1, RowsHeight);
			Range newRange = new Range(_rowNumber + _rowCount, _rowCount, _columnNumber, _columnCount, _worksheet, _name, _generatedWorksheet);
			CopyCells(_rangeImpl, newRange._rangeImpl);
			return newRange;
		}

		/// <summary>
		/// The same as DuplicateBelow, but to the right. Column widths are always shifted. With
		/// shiftAdjacentStyles, the styles of the rest of the column are also copied into the new
		/// column.
		/// </summary>
		internal Range DuplicateRight(bool shiftAdjacentStyles)
		{
			if (IsEmpty())
				return Empty;
			GrapeCity.SharpCells.Range insertedRange = new GrapeCity.SharpCells.Range(_worksheet.wsImpl, _rowNumber,
				_rowNumber + _rowCount - 1, _columnNumber, _columnNumber + _columnCount - 1);
			insertedRange.InsertRangeOnly(ShiftDirection.Right, true);
			_worksheet.ShiftRightColumnInfos(ColumnNumber - 1, ColumnWidth);
			Range newRange = new Range(_rowNumber, _rowCount, _columnNumber + _columnCount, _columnCount, _worksheet, _name, _generatedWorksheet);
			CopyCells(_rangeImpl, newRange._rangeImpl);
			if (shiftAdjacentStyles)
			{
				CopyCellsStylesColumn(_rangeImpl, newRange._rangeImpl);
			}
			return newRange;
		}

		/// <summary>
		/// Inserts a one-row strip of this block's width at its top row and shifts row info by one.
		/// The returned block is one row taller and merged. Example: rows 4..5 become rows 4..6,
		/// and when extent is positive row 6 gets that height.
		/// </summary>
		internal Range ExtendBelow(double extent)
		{
			if (IsEmpty())
				return Empty;
			GrapeCity.SharpCells.Range insertedRange = new GrapeCity.SharpCells.Range(_worksheet.wsImpl, _rowNumber,
				_rowNumber, _columnNumber, _columnNumber + _columnCount - 1);
			insertedRange.InsertRangeOnly(ShiftDirection.Down);
			_worksheet.ShiftDownRowInfos(RowNumber - 1, 1);
			if (extent > 0)
				_worksheet.Rows[_rowNumber + _rowCount, 1].RowHeight = extent;
			Range range = new Range(_rowNumber, _rowCount + 1, _columnNumber, _columnCount, _worksheet, _name, _generatedWorksheet);
			range.Merge();
			return range;
		}

		/// <summary>
		/// Column counterpart of ExtendBelow: inserts a one-column strip, shifts column info by
		/// one, widens the new last column to extent when positive, and merges the wider block.
		/// </summary>
		internal Range ExtendRight(double extent)
		{
			if (IsEmpty())
				return Empty;
			GrapeCity.SharpCells.Range insertedRange = new GrapeCity.SharpCells.Range(_worksheet.wsImpl, _rowNumber,
				_rowNumber + _rowCount - 1, _columnNumber, _columnNumber);
			insertedRange.InsertRangeOnly(ShiftDirection.Right, true);
			_worksheet.ShiftRightColumnInfos(ColumnNumber - 1, 1);
			if (extent > 0)
				_worksheet.Columns[1, _columnNumber + _columnCount].ColumnWidth = extent;
			Range range = new Range(_rowNumber, _rowCount, _columnNumber, _columnCount + 1, _worksheet, _name, _generatedWorksheet);
			range.Merge();
			return range;
		}

		/// <summary>
		/// Sums RowHeight over the block's rows; it is 0 when the row count is 0.
		/// </summary>
		internal double PointsHeight
		{
			get
			{
				double result = 0;
				for (int r = _rowNumber; r < _rowNumber + _rowCount; r++)
					result += _worksheet.Rows[r, r].RowHeight;
				return result;
			}
		}

		/// <summary>
		/// Sums ColumnWidth over the block's columns.
		/// </summary>
		internal double PointsWidth
		{
			get
			{
				double result = 0;
				for (int cl = _columnNumber; cl < _columnNumber + _columnCount; cl++)
					result += _worksheet.Columns[cl, cl].ColumnWidth;
				return result;
			}
		}

		/// <summary>
		/// Moves no cell contents. It only builds the block at the offset, sets MaxRow/MaxColumn to
		/// that block's bottom-right corner, and merges it when this block is merged.
		/// </summary>
		internal Range Copy(int offsetRow, int offsetColumn)
		{
			Range iTargetExcelRange = new Range(_rowNumber + offsetRow, _rowCount, _columnNumber +
				offsetColumn, _columnCount, _worksheet, _name, _generatedWorksheet);
			if (_generatedWorksheet != null)
			{
				_generatedWorksheet.MaxRow = iTargetExcelRange._rowNumber + iTargetExcelRange._rowCount - 1;
				_generatedWorksheet.MaxColumn = iTargetExcelRange._columnNumber + iTargetExcelRange._columnCount - 1;
			}
			if (_merged == true)
				iTargetExcelRange.Merge();
			return iTargetExcelRange;
		}

		/// <summary>
		/// Each cell copies itself to the offset (flag false) before the target block is built.
		/// </summary>
		internal Range CopyCells(int offsetRow, int offsetColumn)
		{
			foreach (Cell cell in this)
				cell.Copy(offsetRow, offsetColumn, false);
			return Copy(offsetRow, offsetColumn);
		}

		internal Range MoveCells(int offsetRow, int offsetColumn)
		{
			// True when a positive offset is at least the block's size in that direction, so
			// source and target do not overlap. Example: 3 columns moved right by 3 is outside;
			// moved right by 1 it overlaps.
			bool movedOutside = (offsetColumn > 0 && _columnCount <= offsetColumn) || (offsetRow > 0 && _rowCount <= offsetRow);
			// For non-negative offsets, cells go last to first, so an overlapping move writes into
			// cells that have already been moved rather than ones still waiting.
			if (offsetColumn >= 0 && offsetRow >= 0)
			{
				IList<Cell> cells = Cells;
				for (int i = (cells.Count - 1); i >= 0; i--)
				{
					cells[i].Copy(offsetRow, offsetColumn, true);
				}
			}
			else
			{
				foreach (Cell cell in this)
					cell.Copy(offsetRow, offsetColumn, true);
			}
			Range iTargetExcelRange = Copy(offsetRow, offsetColumn);
			// A block moved clear of itself just unmerges the source. An overlapping move unmerges
			// the source and merges the target instead.
			if (movedOutside && _merged)
			{
				UnMerge();
			}
			else if (!movedOutside && _merged && !IsEmpty() && _rangeImpl.Count > 1)
			{
				_merged = false;
				_rangeImpl.Unmerge();
				iTargetExcelRange._rangeImpl.Merge();
			}
			return iTargetExcelRange;
		}

		IEnumerator<Cell> IEnumerable<Cell>.GetEnumerator()
		{
			return Cells.GetEnumerator();
		}

		public IEnumerator GetEnumerator()
		{
			return ((IEnumerable<Cell>)this).GetEnumerator();
		}

		/// <summary>
		/// Gathers every cell whose marker names the item into one bounding block. Cells whose Text
		/// throws NotSupportedException are skipped with a warning. It returns null when no cell
		/// matches; otherwise the block is merged and tagged.
		/// </summary>
		public Range FindReportItemRange(string name, Worksheet worksheet)
		{
			Range result = null;

			foreach (Cell cell in this)
			{
				String cellText;

				try
				{
					cellText = cell.Text;
				}
				catch (NotSupportedException)
				{
					Trace.TraceWarning("The cell(col={0}, row = {1}) doesn't support Text property", cell.ColumnNumber, cell.RowNumber);
					continue;
				}

				Match match = Regex.Match(cellText, ItemNamePattern);

				if (match.Success && match.Groups["ItemName"] != null && match.Groups["ItemName"].Value == name)
				{
					if (result == null)
						result = worksheet.CreateRange(-1, -2, -1, -2, name);

					AddCell(cell, result);
				}
			}

			if (result == null)
				return null;

			result.Merge();

			AddBordersBeacon(result);

			return result;
		}

		/// <summary>
		/// Adds a Borders attribute before each "#&gt;" when the text has an item marker and no
		/// Borders attribute yet. For example, &lt;#Text1#&gt; becomes &lt;#Text1
		/// Borders="apply"#&gt;. Ranges whose text is unsupported are left alone with a warning.
		/// </summary>
		private static void AddBordersBeacon(Range range)
		{
			try
			{
				string text = range.Text;

				Match match = Regex.Match(text, ItemNamePattern);

				if (match.Success && match.Groups["ItemName"] != null && !Regex.IsMatch(text, BordersPattern))
				{
					text = text.Replace("#>", " Borders=\"apply\"#>");

					range.SetValue(text);
				}
			}
			catch (NotSupportedException)
			{
				Trace.TraceWarning("The range doesn't support text property");
			}
		}

		/// <summary>
		/// Grows the block to include the cell; -1 in a start field means it is not set yet.
		/// Example, with counts starting below one: cells (row 5, col 3) then (row 7, col 2) give
		/// row 5, column 2, 3 rows by 2 columns.
		/// </summary>
		private static void AddCell(Cell cell, Range range)
		{
			if (range._rowNumber == -1)
				range._rowNumber = cell.RowNumber;

			if (range._rowNumber > cell.RowNumber)
			{
				range._rowCount += range._rowNumber - cell.RowNumber;
				range._rowNumber = cell.RowNumber;
			}

			if (range._columnNumber == -1)
				range._columnNumber = cell.ColumnNumber;
			else if (range._columnNumber > cell.ColumnNumber)
			{
				range._columnCount += range._columnNumber - cell.ColumnNumber;
				range._columnNumber = cell.ColumnNumber;
			}

			if (range._rowCount < cell.RowNumber - range._rowNumber + 1)
				range._rowCount = cell.RowNumber - range._rowNumber + 1;

			if (range._columnCount < cell.ColumnNumber - range._columnNumber + 1)
				range._columnCount = cell.ColumnNumber - range._columnNumber + 1;
			range.UpdateRangeImpl();
		}

		/// <summary>
		/// Clears the cell values, then anchors the image from the top-left corner to RowNumber +
		/// RowsHeight and ColumnNumber + ColumnWidth.
		/// </summary>
		internal Shape SetImage(byte[] image)
		{
			foreach (Cell cell in Cells)
			{
				cell.SetValue(null);
			}
			return _worksheet.Shapes.AddImage(image, RowNumber, ColumnNumber, RowNumber + RowsHeight, ColumnNumber + ColumnWidth);
		}

		/// <summary>
		/// Same as SetImage, but passes row and column numbers minus one with explicit offsets for
		/// each corner.
		/// </summary>
		internal Shape SetImage(byte[] image, int leftOffset, int topOffset, int rightOffset, int bottomOffset)
		{
			foreach (Cell cell in Cells)
			{
				cell.SetValue(null);
			}
			return _worksheet.Shapes.AddImage(image, RowNumber - 1, leftOffset, ColumnNumber - 1, topOffset, RowNumber + RowsHeight - 1, rightOffset, ColumnNumber + ColumnWidth - 1, bottomOffset);
		}

		/// <summary>
		/// The font color is set first because the line color is read back from Font.ColorIndex
		/// minus one. With endOfRange, a horizontal line starts at the bottom edge and a vertical
		/// line at the right edge. Example: rows 2..3 give top 4.
		/// </summary>
		internal Shape SetLine(Color color, int lineStyle, int lineCap, float lineWidth, bool flip, bool isVertical, bool isHorizontal, bool clearCells, bool endOfRange)
		{
			if (clearCells)
			{
				foreach (Cell cell in Cells)
				{
					cell.SetValue(null);
				}
			}

			SetColor(color);

			int top = RowNumber;
			if (endOfRange && isHorizontal) top += RowsHeight;  
			int left = ColumnNumber;
			if (endOfRange && isVertical) left += ColumnWidth;

			return _worksheet.Shapes.AddLine(_rangeImpl.Font.ColorIndex - 1, lineStyle, lineCap, lineWidth, flip, isVertical, isHorizontal, top, left, top + RowsHeight, left + ColumnWidth, 0);
		}

		/// <summary>
		/// Returns the first cell whose marker names the item, or null. Unlike FindReportItemRange,
		/// a NotSupportedException from Text is not caught here.
		/// </summary>
		public Cell FindReportItemCell(string name)
		{
			foreach (Cell cell in this)
			{
				Match match = Regex.Match(cell.Text, ItemNamePattern);
				if (match.Success)
				{
					if (match.Groups["ItemName"] != null)
					{
						if (match.Groups["ItemName"].Value == name)
							return cell;
					}
				}
			}
			return null;
		}

		internal string Name
		{
			get { return _name; }
		}

		internal int RowNumber
		{
			get { return _rowNumber; }
		}

		internal int RowsHeight
		{
			get { return _rowCount; }
		}

		internal int ColumnNumber
		{
			get { return _columnNumber; }
		}

		internal int ColumnWidth
		{
			get { return _columnCount; }
		}

		internal string NumberFormat
		{
			get { return _rangeImpl.NumberFormat; }
		}

		public string Text
		{
			// A number format is a spreadsheet format code, not a .NET one, so the range's own text
			// is returned whatever its format.
			get { return _rangeImpl.Text; }
		}

		internal object Value
		{
			get { return _rangeImpl.Value; }
		}

		/// <summary>
		/// An empty block contains only an empty block. The loop body runs at most once. When this
		/// block starts below the other block the loop never runs, and false is returned. Otherwise
		/// the bottom, left and right edges are checked.
		/// </summary>
		internal bool Contains(Range range)
		{
			if (IsEmpty())
				return range.IsEmpty();
			if (range.IsEmpty())
				return false;
			for (int r = RowNumber; r <= range.RowNumber; r++)
			{
				if (RowNumber + RowsHeight - 1 < range.RowNumber + range.RowsHeight - 1)
					return false;
				if (ColumnNumber > range.ColumnNumber)
					return false;
				if (ColumnNumber + ColumnWidth - 1 < range.ColumnNumber + range.ColumnWidth - 1)
					return false;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Same test as Contains(Range), using the cell's single row and column as the inner block.
		/// </summary>
		internal bool Contains(Cell cell)
		{
			for (int r = RowNumber; r <= cell.RowNumber; r++)
			{
				if (RowNumber + RowsHeight - 1 < cell.RowNumber)
					return false;
				if (ColumnNumber > cell.ColumnNumber)
					return false;
				if (ColumnNumber + ColumnWidth - 1 < cell.ColumnNumber)
					return false;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Merges count rows from the top row at the current width. It replaces _rangeImpl and
		/// copies each column's top style down. It returns early when already merged at that height
		/// or empty.
		/// </summary>
		internal void MergeDown(int count)
		{
			if (_merged && _rowCount == count)
				return;
			if (IsEmpty())
				return;
			GrapeCity.SharpCells.Range range = new GrapeCity.SharpCells.Range(_worksheet.wsImpl, _rowNumber,
				_rowNumber + count - 1, _columnNumber, _columnNumber + _columnCount - 1);
			range.Merge();
			_rowCount = count;
			_merged = true;

			MergeStyles(range, false);
			_rangeImpl = range;
		}

		/// <summary>
		/// Column counterpart of MergeDown: merges count columns and copies each row's first style
		/// across.
		/// </summary>
		internal void MergeRight(int count)
		{
			if (_merged && _columnCount == count)
				return;
			if (IsEmpty())
				return;
			GrapeCity.SharpCells.Range range = new GrapeCity.SharpCells.Range(_worksheet.wsImpl, _rowNumber,
				_rowNumber + _rowCount - 1, _columnNumber, _columnNumber + count - 1);
			range.Merge();
			_columnCount = count;
			_merged = true;

			MergeStyles(range, true);
			_rangeImpl = range;
		}

		/// <summary>
		/// Style copying runs only along a dimension that has more than one row or column.
		/// </summary>
		internal void Merge()
		{
			if (_merged)
				return;
			if (IsEmpty())
				return;

			_merged = true;

			_rangeImpl.Merge();
			if (_rangeImpl.Rows.Count > 1)
				MergeStyles(_rangeImpl, false);
			if (_rangeImpl.Columns.Count > 1)
				MergeStyles(_rangeImpl, true);
		}

		/// <summary>
		/// Multi-cell blocks also have their style removed after unmerging.
		/// </summary>
		internal void UnMerge()
		{
			if (_merged)
			{
				if (IsEmpty())
					return;
				_merged = false;
				if (_rangeImpl.Count > 1)
				{
					_rangeImpl.Unmerge();
					_rangeImpl.RemoveStyle();
				}
			}
		}

		/// <summary>
		/// Merges whether or not the block was merged before, undoing a previous merge first. Only
		/// the vertical style copy is applied.
		/// </summary>
		internal void ReMerge()
		{
			if (IsEmpty())
				return;
			if (_merged)
			{
				if (_rangeImpl.Count > 1)
				{
					_rangeImpl.Unmerge();
				}
			}
			_merged = true;
			_rangeImpl.Merge();
			MergeStyles(_rangeImpl, false);
		}

		internal bool Merged
		{
			get { return _merged; }
		}

		internal void Clear()
		{
			_rangeImpl.Clear();
		}

		/// <summary>
		/// Across: each row takes its first cell's style. Down: each column takes its top cell's
		/// style.
		/// </summary>
		private static void MergeStyles(GrapeCity.SharpCells.Range range, bool directionRight)
		{
			if (directionRight)
			{
				foreach (GrapeCity.SharpCells.Range row in range.Rows)
				{
					foreach (GrapeCity.SharpCells.Range cell in row.Cells)
					{
						row.CopyStyle(cell);
						break;
					}
				}
			}
			else
			{
				foreach (GrapeCity.SharpCells.Range column in range.Columns)
				{
					foreach (GrapeCity.SharpCells.Range cell in column.Cells)
					{
						column.CopyStyle(cell);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Pairs cells in enumeration order and stops at the end of the shorter range or at a
		/// non-Range item, copying style and then value.
		/// </summary>
		private static void CopyCells(GrapeCity.SharpCells.Range origin, GrapeCity.SharpCells.Range destination)
		{
			var originEnumerator = origin.Cells.GetEnumerator();
			var destEnumerator = destination.Cells.GetEnumerator();
			GrapeCity.SharpCells.Range originCell;

			while (originEnumerator.MoveNext() && destEnumerator.MoveNext())
			{
				originCell = originEnumerator.Current as GrapeCity.SharpCells.Range;
				if (originCell == null)
					break;
				GrapeCity.SharpCells.Range destCell = destEnumerator.Current as GrapeCity.SharpCells.Range;
				if (destCell == null)
					break;
				destCell.CopyStyle(originCell);
				destCell.Value = originCell.Value;
			}
		}

		/// <summary>
		/// Both whole columns are filled up to MaxRow first, so that the two enumerators pair cells
		/// row for row. Rows inside the origin block are skipped. Every other cell's style in the
		/// origin column is copied onto the matching cell in the destination column.
		/// </summary>
		private void CopyCellsStylesColumn(GrapeCity.SharpCells.Range origin, GrapeCity.SharpCells.Range destination)
		{
			EnsureFullColumn(origin.EntireColumn);

			EnsureFullColumn(destination.EntireColumn);

			var originEnumerator = origin.EntireColumn.GetEnumerator();
			var destEnumerator = destination.EntireColumn.GetEnumerator();
			while (originEnumerator.MoveNext() && destEnumerator.MoveNext())
			{
				GrapeCity.SharpCells.Range iTargetRange = originEnumerator.Current as GrapeCity.SharpCells.Range;
				if (iTargetRange == null)
					break;
				if (iTargetRange.Row >= origin.Row && iTargetRange.Row < origin.Row + origin.Height)
					continue;
				GrapeCity.SharpCells.Range iSourceRange = destEnumerator.Current as GrapeCity.SharpCells.Range;
				if (iSourceRange == null)
					break;
				iSourceRange.CopyStyle(iTargetRange);
			}
		}

		private void EnsureFullRow(GrapeCity.SharpCells.Range row)
		{
			if (_generatedWorksheet == null)
				return;

			for (int i = 0; i < _generatedWorksheet.MaxColumn; i++)
			{
				for (int j = 0; j < row.Height; j++)
				{
					GrapeCity.SharpCells.Implementation.Cell iCell = row.Worksheet.wsImpl.GetCell(row.Row + j - 1, i, true);
				}
			}
		}

		/// <summary>
		/// GetCell takes zero-based indices, so the 1-based column number is reduced by one. The
		/// cell returned is not used.
		/// </summary>
		private void EnsureFullColumn(GrapeCity.SharpCells.Range column)
		{
			if (_generatedWorksheet == null)
				return;

			for (int i = 0; i < column.Width; i++)
			{
				for (int j = 0; j < _generatedWorksheet.MaxRow; j++)
				{
					GrapeCity.SharpCells.Implementation.Cell iCell = column.Worksheet.wsImpl.GetCell(j, column.Column + i - 1, true);
				}
			}
		}

		/// <summary>
		/// Sets color and line style only on cells whose edge has no line, so existing borders are
		/// kept.
		/// </summary>
		internal void FillBorderStyle(BorderIndex index, Border border)
		{
			var sharpCellsIndex = ExcelStyleConverter.GetSharpCellsBorderIndex(index);
			foreach (object item in _rangeImpl)
			{
				GrapeCity.SharpCells.Range target = item as GrapeCity.SharpCells.Range;
				if (target == null)
					continue;
				if (target.Borders[sharpCellsIndex].LineStyle == BorderLineStyle.None)
				{
					target.Borders[sharpCellsIndex].Color = border.Color;
					target.Borders[sharpCellsIndex].LineStyle = ExcelStyleConverter.GetSharpCellsLineStyle(border.LineStyle, border.LineWeight);
				}
			}
		}

		/// <summary>
		/// Both the line style and the line weight are derived from the single SharpCells line
		/// style.
		/// </summary>
		internal Border GetBorder(BorderIndex index)
		{
			var sharpCellsIndex = ExcelStyleConverter.GetSharpCellsBorderIndex(index);
			var border = _rangeImpl.Borders[sharpCellsIndex];
			return new Border(border.Color, ExcelStyleConverter.GetDocumentModelLineStyle(border.LineStyle), ExcelStyleConverter.GetDocumentModelLineWeight(border.LineStyle));
		}

		/// <summary>
		/// Clears the block, then shifts row info up or column info left by the block's size.
		/// </summary>
		internal void Delete(bool fillFromBottom)
		{
			GrapeCity.SharpCells.Range range = _rangeImpl;
			range.Clear();
			if (fillFromBottom)
				_worksheet.ShiftUpRowInfos(_rowNumber - 1, _rowCount);
			else
				_worksheet.ShiftLeftColumnInfos(_columnNumber - 1, _columnCount);
		}

		public void SetValue(object value)
		{
			_rangeImpl.Value = value;
		}

		public void SetNumberFormat(string format)
		{
			_rangeImpl.NumberFormat = format;
		}

		public void SetIndentLevel(int indentLevel)
		{
			_rangeImpl.IndentLevel = indentLevel;
		}
		public void SetColor(Color color)
		{
			_rangeImpl.Font.Color = color;
		}

		public void SetBackgroundColor(Color color)
		{
			_rangeImpl.Interior.Color = color;
		}

		internal string FontName
		{
			get { return _rangeImpl.Font.Name; }
		}

		public void SetFontName(string family)
		{
			_rangeImpl.Font.Name = family;
		}

		internal double FontSize
		{
			get { return _rangeImpl.Font.Size; }
		}

		internal void SetFontSize(double fontSize)
		{
			_rangeImpl.Font.Size = fontSize;
		}

		internal void SetItalic(bool italic)
		{
			_rangeImpl.Font.Italic = italic;
		}

		internal void SetBold(bool bold)
		{
			_rangeImpl.Font.Bold = bold;
		}

		/// <summary>
		/// False leaves any existing underline unchanged.
		/// </summary>
		internal void SetUnderline(bool underline)
		{
			if (underline)
				_rangeImpl.Font.Underline = UnderlineStyle.Single;
		}

		internal void SetStrikethrough(bool strikethrough)
		{
			_rangeImpl.Font.Strikethrough = strikethrough;
		}

		/// <summary>
		/// Neighbouring edges are cleared first, so the new left/top borders are not drawn
		/// alongside an old right/bottom edge of the adjacent cells.
		/// </summary>
		internal void SetStyle(Style style)
		{
			ClearPrecedingBorders(style.Borders);
			ExcelStyleConverter.SetStyleToRange(_rangeImpl, style);
		}

		internal void SetBorders(Borders borders)
		{
			ClearPrecedingBorders(borders);
			ExcelStyleConverter.SetBorders(borders, _rangeImpl);
		}

		/// <summary>
		/// The loop body runs at most once, and only when ColumnNumber &gt; 1. When a left border
		/// is set, it removes the right edge of the column to the left. A set top border likewise
		/// removes the bottom edge of the row above.
		/// </summary>
		private void ClearPrecedingBorders(Borders borders)
		{
			for (int i = ColumnNumber; i > 1; i--)
			{
				var style = borders[BorderIndex.Left].LineStyle;
				if (style != LineStyle.Default)
				{
					var range = new Range(RowNumber, RowsHeight, ColumnNumber - 1, 1, _worksheet, string.Empty, _generatedWorksheet);
					range._rangeImpl.Borders[BordersIndex.RightEdge].LineStyle = BorderLineStyle.None;
				}
				break;
			}
			if (RowNumber > 1 && borders[BorderIndex.Top].LineStyle != LineStyle.Default)
			{
				var range = new Range(RowNumber - 1, 1, ColumnNumber, ColumnWidth, _worksheet, string.Empty, _generatedWorksheet);
				range._rangeImpl.Borders[BordersIndex.BottomEdge].LineStyle = BorderLineStyle.None;
			}
		}

		/// <summary>
		/// Shifts column info right by the source width, then copies the source columns' widths
		/// into this block's columns.
		/// </summary>
		internal void CopyColumnWidths(Range range)
		{
			_worksheet.ShiftRightColumnInfos(ColumnNumber - 1, range._columnCount);
			_worksheet.CopyColumnInfos(range.ColumnNumber - 1, ColumnNumber - 1, range._columnCount);
		}

		internal void CopyRowHeights(Range range, bool shiftRowHeights)
		{
			if (shiftRowHeights)
			{
				_worksheet.ShiftDownRowInfos(RowNumber - 1, _rowCount);
			}
			_worksheet.CopyRowInfos(range.RowNumber - 1, RowNumber - 1, _rowCount);
		}

		/// <summary>
		/// Down copies this block's row info count rows further down. Up copies it back from count
		/// rows below, then shifts the row info up.
		/// </summary>
		internal void ShiftRowHeights(int count, bool down)
		{
			if (down)
			{
				_worksheet.CopyRowInfos(RowNumber - 1, (RowNumber - 1) + count, RowsHeight);
			}
			else
			{
				_worksheet.CopyRowInfos((RowNumber - 1) + count, RowNumber - 1, RowsHeight);
				_worksheet.ShiftUpRowInfos((RowNumber - 1) + count, RowsHeight);
			}
		}

		/// <summary>
		/// Shared sentinel returned by the duplicate and extend methods for empty blocks.
		/// </summary>
		internal static readonly Range Empty = new Range();
	}
}
