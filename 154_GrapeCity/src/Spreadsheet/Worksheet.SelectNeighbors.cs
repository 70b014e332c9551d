/*
 * Computes two kinds of worksheet ranges: the block of adjacent non-empty cells around a given
 * cell, and the used or printable area of the whole sheet. SelectNeighborNonEmptyCells does one of
 * two things. Inside a table it steps through the table's data rows and full range. Elsewhere it
 * grows a rectangle outward one row or column at a time, using FindBoundaryInDirection and
 * ClipColumnBoundsByTable so growth stops short of neighbouring tables, then takes in touching
 * merged cells found through HasNonEmptyMergedCellInRange. GetNonEmptyArea takes the last used row
 * and column from cell data and styles and trims them in print mode with the HasVisibleContent
 * helpers. It then widens the result with tables, drawings, merged cells, comments and, outside
 * print mode, other layout data.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet
{
	public partial class Worksheet
	{
		/// <summary>
		/// Gets the range of the non-empty cells that surround the specified cell, or the range of the table that contains it.
		/// </summary>
		/// <param name="row">Zero-based cell's row index.</param>
		/// <param name="column">Zero-based cell's column index.</param>
		/// <param name="includeTable">Consider to search for tables.</param>
		public Reference SelectNeighborNonEmptyCells(int row, int column, bool includeTable = true)
		{
			// row..row2 and column..column2 start as the single given cell and form the rectangle
			// that grows; originalRow and originalColumn keep the start cell so the row span can
			// be reset to it.
			int row2 = row;
			int column2 = column;
			int maxColumn = _columnCount - 1;
			int originalRow = row;
			int originalColumn = column;
			// leftLimit and rightLimit are the outermost columns the rectangle may reach. In the
			// non-table branch, topLimit and bottomLimit are replaced by table boundaries before
			// the loop starts.
			int leftLimit = -1;
			int rightLimit = ColumnCount;
			int topLimit = 0;
			int bottomLimit = _rowCount - 1;
			// Inside a table, repeated calls step through a cycle, judged by the current
			// selection: first the data rows, then the whole table range, then the cell itself or
			// the merged range that covers it.
			Table table = (includeTable ? Tables.Find(row, column) : null);
			if (table != null)
			{
				Reference selection = _view.GetSelection(_view.ActiveCellIndex);
				Reference range = table.Range;
				if (table.DataRow <= row && row <= table.DataRow2)
				{
					if (!selection.Equals(range))
					{
						// The data rows span every column of the table; when the selection already
						// equals them, the next step is the full table range.
						Reference reference = new Reference(table.DataRow, range.Column, table.DataRow2, range.Column2);
						if (selection.Equals(reference))
						{
							return range;
						}
						return reference;
					}
				}
				else if (!selection.Equals(range))
				{
					return range;
				}
				// Reached only when the whole table is already selected, so the single cell, or
				// the merged range covering it, becomes the result.
				if (LayoutManager.FindMergedCell(row, column, row2, column2, out var mergedRange))
				{
					return mergedRange;
				}
			}
			else
			{
				// upBound, downBound, leftBound and rightBound cache the table edge in each
				// direction for the current span. Each is set to null whenever the span across it
				// changes, because a different row or column span can meet different tables.
				WorksheetDataStorage dataStorage = _dataStorage;
				int? upBound = null;
				int? downBound = null;
				int? leftBound = null;
				int? rightBound = null;
				// topLimit is the largest last row of the tables found above the start cell, or
				// -1; bottomLimit is the smallest first row of the tables found below it, or
				// RowCount + 1.
				topLimit = FindBoundaryInDirection(row2, column, row2, column2, Direction.Up, originalColumn, out _, out _);
				bottomLimit = FindBoundaryInDirection(row2, column, row2, column2, Direction.Down, originalColumn, out _, out _);
				// Each pass tries, in order, one row up, one row down, one column left and one
				// column right, and restarts after the first step that succeeds, so rows are
				// filled before columns. When nothing grows, merged cells are checked, and the
				// loop ends only when they add nothing either.
				while (true)
				{
					bool expanded = false;
					// The test row > topLimit + 1 keeps the next row up strictly below any table
					// above; IsEmpty checks that row across column..column2.
					if (row > 0 && row > topLimit + 1 && !dataStorage.IsEmpty(row - 1, column, column2))
					{
						// The upward bound is recomputed when it is unknown or when the rectangle
						// has reached it. FindBoundaryInDirection also reports column limits from
						// the tables it meets, and these go to ExpandSelectionBounds together with
						// the column span.
						if (!upBound.HasValue || row == upBound + 1)
						{
							upBound = FindBoundaryInDirection(row2, column, row2, column2, Direction.Up, originalColumn, out int tableLeft, out int tableRight);
							// A true result resets the rows to the start row, drops the side
							// bounds and restarts the search with the new column span.
							if (ExpandSelectionBounds(ref leftLimit, ref rightLimit, ref column, ref column2, tableLeft, tableRight))
							{
								leftBound = null;
								rightBound = null;
								row = row2 = originalRow;
								continue;
							}
						}
						// Growing by a row changes the span that the side columns are checked
						// against, so the left and right bounds are dropped.
						if (row > upBound + 1)
						{
							row--;
							leftBound = null;
							rightBound = null;
							continue;
						}
					}
					// The test row2 < bottomLimit - 1 keeps the next row down strictly above any
					// table below.
					if (row2 < bottomLimit - 1 && !dataStorage.IsEmpty(row2 + 1, column, column2))
					{
						if (!downBound.HasValue || row2 == downBound - 1)
						{
							downBound = FindBoundaryInDirection(row, column, row2, column2, Direction.Down, originalColumn, out int tableLeft, out int tableRight);
							if (ExpandSelectionBounds(ref leftLimit, ref rightLimit, ref column, ref column2, tableLeft, tableRight))
							{
								leftBound = null;
								rightBound = null;
								row = row2 = originalRow;
								continue;
							}
						}
						if (row2 < downBound - 1)
						{
							row2++;
							leftBound = null;
							rightBound = null;
							continue;
						}
					}
					// Left growth tests the column to the left for data in the current rows and
					// also one row above and one row below them, so data that touches only
					// diagonally still joins.
					if (column > 0 && column > leftLimit)
					{
						ColumnData columnData = dataStorage[column - 1];
						if (columnData != null)
						{
							// newRow and newRow2 are the tentative row span; they are adopted only
							// if the column step succeeds.
							int newRow = row;
							int newRow2 = row2;
							if (newRow > 0 && newRow > topLimit + 1 && !columnData.IsEmpty(newRow - 1))
							{
								if (!upBound.HasValue || newRow == upBound + 1)
								{
									upBound = FindBoundaryInDirection(newRow, column - 1, newRow2, column2, Direction.Up, originalColumn, out int tableLeft, out int tableRight);
									if (ExpandSelectionBounds(ref leftLimit, ref rightLimit, ref column, ref column2, tableLeft, tableRight))
									{
										leftBound = null;
										rightBound = null;
										row = row2 = originalRow;
										continue;
									}
								}
								if (newRow > upBound + 1)
								{
									newRow--;
									expanded = true;
									leftBound = null;
									rightBound = null;
								}
							}
							if (newRow2 < bottomLimit - 1 && !columnData.IsEmpty(newRow2 + 1))
							{
								if (!downBound.HasValue || newRow2 == downBound - 1)
								{
									downBound = FindBoundaryInDirection(newRow, column, newRow2, column2, Direction.Down, originalColumn, out int tableLeft, out int tableRight);
									if (ExpandSelectionBounds(ref leftLimit, ref rightLimit, ref column, ref column2, tableLeft, tableRight))
									{
										leftBound = null;
										rightBound = null;
										row = row2 = originalRow;
										continue;
									}
								}
								if (newRow2 < downBound - 1)
								{
									newRow2++;
									expanded = true;
									leftBound = null;
									rightBound = null;
								}
							}
							// The column joins when it added a diagonal row or has data in
							// row..row2. leftBound is the largest right edge of the tables to the
							// left, or -1, and it can raise leftLimit.
							if (expanded || !columnData.IsEmpty(row, row2))
							{
								if (!leftBound.HasValue)
								{
									leftBound = FindBoundaryInDirection(newRow, column2, newRow2, column2, Direction.Left, originalColumn, out _, out _);
									if (leftBound > leftLimit)
									{
										leftLimit = leftBound.Value;
									}
								}
								// When a table edge sits right next to column, the step fails and
								// expanded is cleared, so the tentative rows are discarded. On
								// success, the up and down bounds are dropped because the column
								// span changed.
								if (column > leftBound + 1)
								{
									column--;
									expanded = true;
									upBound = null;
									downBound = null;
									row = newRow;
									row2 = newRow2;
								}
								else
								{
									expanded = false;
								}
							}
						}
					}
					// Right growth mirrors left growth and is tried only when left growth made no
					// step in this pass.
					if (!expanded && column2 < maxColumn && column2 < rightLimit)
					{
						ColumnData columnData = dataStorage[column2 + 1];
						if (columnData != null)
						{
							int newRow = row;
							int newRow2 = row2;
							if (newRow > 0 && newRow > topLimit + 1 && !columnData.IsEmpty(newRow - 1))
							{
								if (!upBound.HasValue || newRow == upBound + 1)
								{
									upBound = FindBoundaryInDirection(newRow, column, newRow, column2 + 1, Direction.Up, originalColumn, out int tableLeft, out int tableRight);
									if (ExpandSelectionBounds(ref leftLimit, ref rightLimit, ref column, ref column2, tableLeft, tableRight))
									{
										leftBound = null;
										rightBound = null;
										row = row2 = originalRow;
										continue;
									}
								}
								if (newRow > upBound + 1)
								{
									newRow--;
									expanded = true;
									leftBound = null;
									rightBound = null;
								}
							}
							if (newRow2 < bottomLimit - 1 && !columnData.IsEmpty(newRow2 + 1))
							{
								if (!downBound.HasValue || newRow2 == downBound - 1)
								{
									downBound = FindBoundaryInDirection(newRow, column, newRow2, column2, Direction.Down, originalColumn, out int tableLeft, out int tableRight);
									if (ExpandSelectionBounds(ref leftLimit, ref rightLimit, ref column, ref column2, tableLeft, tableRight))
									{
										leftBound = null;
										rightBound = null;
										row = row2 = originalRow;
										continue;
									}
								}
								if (newRow2 < downBound - 1)
								{
									newRow2++;
									expanded = true;
									leftBound = null;
									rightBound = null;
								}
							}
							if (expanded || !columnData.IsEmpty(row, row2))
							{
								if (!rightBound.HasValue)
								{
									// rightBound is the smallest first column of the tables to the
									// right, or ColumnCount + 1, and it can lower rightLimit.
									rightBound = FindBoundaryInDirection(newRow, column, newRow2, column, Direction.Right, originalColumn, out _, out _);
									if (rightBound < rightLimit)
									{
										rightLimit = rightBound.Value;
									}
								}
								if (column2 < rightBound - 1)
								{
									column2++;
									row = newRow;
									row2 = newRow2;
									expanded = true;
									upBound = null;
									downBound = null;
								}
								else
								{
									expanded = false;
								}
							}
						}
					}
					if (expanded)
					{
						continue;
					}
					// A merged range found in the rectangle stretches each side out to the merged
					// edge, unless a table edge lies in between.
					bool mergeExpanded = false;
					if (LayoutManager.FindMergedCell(row, column, row2, column2, out var merged))
					{
						if (row > merged.Row)
						{
							if (!upBound.HasValue)
							{
								upBound = FindBoundaryInDirection(row, column, row2, column2, Direction.Up, originalColumn, out _, out _);
							}
							if (merged.Row > upBound)
							{
								row = merged.Row;
								mergeExpanded = true;
								leftBound = null;
								rightBound = null;
							}
						}
						if (column > merged.Column)
						{
							if (!leftBound.HasValue)
							{
								leftBound = FindBoundaryInDirection(row, column2, row, column2, Direction.Left, originalColumn, out _, out _);
							}
							if (merged.Column > leftBound)
							{
								column = merged.Column;
								mergeExpanded = true;
								upBound = null;
								downBound = null;
							}
						}
						if (row2 < merged.Row2)
						{
							if (!downBound.HasValue || row2 == downBound - 1)
							{
								downBound = FindBoundaryInDirection(row, column, row, column2, Direction.Down, originalColumn, out _, out _);
							}
							if (merged.Row2 < downBound)
							{
								row2 = merged.Row2;
								mergeExpanded = true;
								leftBound = null;
								rightBound = null;
							}
						}
						if (column2 < merged.Column2)
						{
							if (!rightBound.HasValue)
							{
								rightBound = FindBoundaryInDirection(row, column, row, column, Direction.Right, originalColumn, out _, out _);
							}
							if (merged.Column2 < rightBound)
							{
								column2 = merged.Column2;
								mergeExpanded = true;
								upBound = null;
								downBound = null;
							}
						}
					}
					// Next, the row just above, the row just below and the columns just left and
					// right are searched for merged ranges whose top-left cell holds a value. The
					// side columns are searched one row beyond the rectangle at each end, clamped
					// to the sheet.
					int neighbor;
					if ((neighbor = row - 1) >= 0 && HasNonEmptyMergedCellInRange(neighbor, column, neighbor, column2))
					{
						if (!upBound.HasValue)
						{
							upBound = FindBoundaryInDirection(row, column, row2, column2, Direction.Up, originalColumn, out _, out _);
						}
						if (neighbor > upBound)
						{
							row = neighbor;
							mergeExpanded = true;
							leftBound = null;
							rightBound = null;
						}
					}
					if ((neighbor = row2 + 1) < _rowCount && HasNonEmptyMergedCellInRange(neighbor, column, neighbor, column2))
					{
						if (!downBound.HasValue)
						{
							downBound = FindBoundaryInDirection(row, column, row, column2, Direction.Down, originalColumn, out _, out _);
						}
						if (neighbor < downBound)
						{
							row2 = neighbor;
							mergeExpanded = true;
							leftBound = null;
							rightBound = null;
						}
					}
					if ((neighbor = column - 1) >= 0 && HasNonEmptyMergedCellInRange(Math.Max(0, row - 1), neighbor, Math.Min(_rowCount - 1, row2 + 1), neighbor))
					{
						if (!leftBound.HasValue)
						{
							leftBound = FindBoundaryInDirection(row, column2, row, column2, Direction.Left, originalColumn, out _, out _);
						}
						if (neighbor > leftBound)
						{
							column = neighbor;
							mergeExpanded = true;
							upBound = null;
							downBound = null;
						}
					}
					if ((neighbor = column2 + 1) < _columnCount && HasNonEmptyMergedCellInRange(Math.Max(0, row - 1), neighbor, Math.Min(_rowCount - 1, row2 + 1), neighbor))
					{
						if (!rightBound.HasValue)
						{
							rightBound = FindBoundaryInDirection(row, column, row, column, Direction.Right, originalColumn, out _, out _);
						}
						if (neighbor < rightBound)
						{
							column2 = neighbor;
							mergeExpanded = true;
							upBound = null;
							downBound = null;
						}
					}
					// Merged growth can bring new neighbours into reach, so the outer loop runs
					// again; without it the rectangle is final.
					if (!mergeExpanded)
					{
						break;
					}
				}
			}
			return new Reference(row, column, row2, column2);
		}

		/// <summary>
		/// Narrows the allowed column window because of a table that meets range; -1 means a limit
		/// is not set yet. A table starting left of column sets leftLimit to the column after its
		/// right edge, and one starting right of it sets rightLimit to the column before its left
		/// edge. Example: a table in columns 2 to 4 seen from column 6 gives leftLimit 5, unless a
		/// larger value is already set. A table starting at column itself changes neither limit.
		/// </summary>
		private void ClipColumnBoundsByTable(ref Reference range, Table table, ref int leftLimit, ref int rightLimit, int column)
		{
			if (!range.IsIntersected(table.Range.Row, table.Range.Column, table.Range.Row2, table.Range.Column2) && !range.Overlaps(table.Range))
			{
				return;
			}
			if (table.Range.Column < column)
			{
				leftLimit = ((leftLimit == -1) ? (table.Range.Column2 + 1) : Math.Max(leftLimit, table.Range.Column2 + 1));
			}
			else if (table.Range.Column > column)
			{
				rightLimit = ((rightLimit == -1) ? (table.Range.Column - 1) : Math.Min(rightLimit, table.Range.Column - 1));
			}
		}

		/// <summary>
		/// Returns a table edge on one side of the rectangle. Up gives the largest last row of
		/// tables in rows 0 to row2 - 1, and Down the smallest first row of tables below row. Left
		/// gives the largest last column of tables left of column, and Right the smallest first
		/// column right of column2. With no tables the result lies outside the sheet (-1, RowCount
		/// + 1, -1 or ColumnCount + 1), so callers can compare against it directly. Only Up and
		/// Down fill leftLimit and rightLimit; otherwise both stay -1.
		/// </summary>
		private int FindBoundaryInDirection(int row, int column, int row2, int column2, Direction direction, int originColumn, out int leftLimit, out int rightLimit)
		{
			Table[] tables = null;
			int boundary = -1;
			leftLimit = (rightLimit = -1);
			switch (direction)
			{
			case Direction.Up:
			{
				tables = Tables.Query(0, column, row2 - 1, column2, intersecting: true);
				if (tables != null && tables.Length != 0)
				{
					Reference range = new Reference(row, column, row - 1, column2);
					int count = tables.Length;
					for (int i = 0; i < count; i++)
					{
						ClipColumnBoundsByTable(ref range, tables[i], ref leftLimit, ref rightLimit, originColumn);
						boundary = Math.Max(boundary, tables[i].Range.Row2);
					}
				}
				break;
			}
			case Direction.Down:
			{
				boundary = RowCount + 1;
				tables = Tables.Query(row + 1, column, RowCount, column2, intersecting: true);
				if (tables != null && tables.Length != 0)
				{
					Reference range = new Reference(row, column, row2 + 1, column2);
					int count = tables.Length;
					for (int j = 0; j < count; j++)
					{
						boundary = Math.Min(boundary, tables[j].Range.Row);
						ClipColumnBoundsByTable(ref range, tables[j], ref leftLimit, ref rightLimit, originColumn);
					}
				}
				break;
			}
			case Direction.Left:
			{
				tables = Tables.Query(row, 0, row2, column - 1, intersecting: true);
				if (tables != null && tables.Length != 0)
				{
					boundary = tables[0].Range.Column2;
					int count = tables.Length;
					for (int m = 1; m < count; m++)
					{
						boundary = Math.Max(boundary, tables[m].Range.Column2);
					}
				}
				break;
			}
			case Direction.Right:
			{
				boundary = ColumnCount + 1;
				tables = Tables.Query(row, column2 + 1, row2, ColumnCount, intersecting: true);
				if (tables != null && tables.Length != 0)
				{
					boundary = tables[0].Range.Column;
					int count = tables.Length;
					for (int k = 1; k < count; k++)
					{
						boundary = Math.Min(boundary, tables[k].Range.Column);
					}
				}
				break;
			}
			}
			return boundary;
		}

		/// <summary>
		/// True when any merged range in the area has a value in its top-left cell; the other cells
		/// of a merged range are not examined.
		/// </summary>
		private bool HasNonEmptyMergedCellInRange(int row, int column, int row2, int column2)
		{
			Reference[] mergedCells = null;
			if (LayoutManager.FindMergedCell(row, column, row2, column2, ref mergedCells))
			{
				for (int i = 0; i < mergedCells.Length; i++)
				{
					if (!IsEmpty(mergedCells[i].Row, mergedCells[i].Column))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// CRLF pairs are replaced before single CR and LF so that each pair becomes one space
		/// rather than two, giving a one-line name.
		/// </summary>
		public sealed override string ToString()
		{
			return Name.Replace("\r\n", " ").Replace('\r', ' ').Replace('\n', ' ');
		}

		/// <summary>
		/// Returns the printable non-empty area, or Reference.Empty when either axis has nothing to
		/// print, since GetNonEmptyArea reports -1 for such an axis.
		/// </summary>
		public Reference GetPreferredPrintArea()
		{
			Reference nonEmptyArea = GetNonEmptyArea(printable: true);
			if (nonEmptyArea.Row >= 0 && nonEmptyArea.Column >= 0)
			{
				return nonEmptyArea;
			}
			return Reference.Empty;
		}

		/// <summary>
		/// Tells whether row has a value in a column that counts. A set bit in either bitmap marks
		/// an index that is skipped, so a skipped row returns false at once. Stored cells are
		/// scanned column by column through the quick-access keys. Bound data is checked only when
		/// the row is bound, by reading each bound column's value.
		/// </summary>
		private bool HasVisibleContentInRow(int row, IndexBitmap rowVisibility, IndexBitmap columnVisibility)
		{
			if (!rowVisibility.Get(row))
			{
				WorksheetDataStorage worksheetDataStorage = _dataStorage;
				long key = worksheetDataStorage.FirstNonEmptyQuickAccessKey(out var columnData);
				while (key >= 0)
				{
					if (columnVisibility.Get(columnData.ColumnIndex) || columnData.IsEmpty(row))
					{
						key = worksheetDataStorage.NextNonEmptyQuickAccessKey(key, out columnData);
						continue;
					}
					return true;
				}
				if (worksheetDataStorage.IsBindingData())
				{
					GrapeCity.Spreadsheet.Data.DataManager dataManager = DataManager;
					if (dataManager.IsRowBound(row))
					{
						int columnCount = dataManager.ColumnCount;
						for (int i = 0; i < columnCount; i++)
						{
							if (dataManager.IsColumnBound(i) && ((GrapeCity.Spreadsheet.Data.DataManagerBase)dataManager).GetValue(row, i, false) != null && !columnVisibility.Get(i))
							{
								return true;
							}
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Column counterpart of HasVisibleContentInRow. If the column's first stored value lies in
		/// a row that is not skipped, the answer is true at once; otherwise the later unskipped row
		/// blocks are checked in turn with IsEmpty. For bound data, a non-null value in a skipped
		/// row makes the scan jump to the start of the next unskipped block.
		/// </summary>
		private bool HasVisibleContentInColumn(int column, IntervalBitmap rowVisibility, IndexBitmap columnVisibility)
		{
			if (!columnVisibility.Get(column))
			{
				WorksheetDataStorage worksheetDataStorage = _dataStorage;
				long quickAccessKey = worksheetDataStorage.GetQuickAccessKey(column, out var columnData);
				if (quickAccessKey >= 0)
				{
					int index = columnData.FirstNonEmptyIndex();
					if (rowVisibility.Get(index))
					{
						int lastRow = _rowCount - 1;
						while (++index <= lastRow)
						{
							// FirstVisibleBlock reports int.MaxValue as blockStart when no
							// unskipped block remains from index onward.
							rowVisibility.FirstVisibleBlock(true, index, out int blockStart, out int blockEnd);
							if (blockStart == int.MaxValue)
							{
								break;
							}
							if (!columnData.IsEmpty(blockStart, blockEnd))
							{
								return true;
							}
							// The scan jumps to the block's end, and the loop's ++index starts the
							// next search just after it.
							index = Math.Min(lastRow, blockEnd);
						}
					}
					else
					{
						return true;
					}
				}
				if (worksheetDataStorage.IsBindingData())
				{
					GrapeCity.Spreadsheet.Data.DataManager dataManager = DataManager;
					if (dataManager.IsColumnBound(column))
					{
						int rowCount = dataManager.RowCount;
						int i = 0;
						while (i < rowCount)
						{
							if (dataManager.IsRowBound(i) && ((GrapeCity.Spreadsheet.Data.DataManagerBase)dataManager).GetValue(i, column, false) != null)
							{
								if (!rowVisibility.Get(i))
								{
									return true;
								}
								i++;
								if (i < rowCount)
								{
									rowVisibility.FirstVisibleBlock(true, i, out int blockStart, out _);
									if (blockStart == int.MaxValue)
									{
										break;
									}
									i = blockStart;
									continue;
								}
								break;
							}
							i++;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// The public used-range form, which counts every kind of content and layout data, not only
		/// what prints.
		/// </summary>
		public Reference GetNonEmptyArea()
		{
			return GetNonEmptyArea(printable: false);
		}

		/// <summary>
		/// Computes the rectangle from the first cell to the furthest used row and column. Cell
		/// data, and styles unless the page setup is draft, give the starting values. Printable
		/// mode moves each of them back past rows and columns that are skipped or hold nothing
		/// printable. The remaining sources can only push the result outward.
		/// </summary>
		internal Reference GetNonEmptyArea(bool printable)
		{
			LayoutManager layoutManager = _layoutManager;
			WorksheetDataStorage worksheetDataStorage = _dataStorage;
			int lastRow = worksheetDataStorage.LastNonEmptyRow();
			int lastColumn = worksheetDataStorage.LastNonEmptyColumn();
			GrapeCity.Spreadsheet.Printing.PageSetup pageSetup = _pageSetup;
			// A draft page setup ignores styles and colours; black-and-white ignores colours only.
			bool isDraft = pageSetup != null && pageSetup.Draft;
			bool includeStyles = pageSetup == null || !isDraft;
			bool includeColors = pageSetup == null || (!isDraft && !pageSetup.BlackAndWhite);
			WorksheetStyleStorage styleStorage = _styleStorage;
			int lastStyledRow = (isDraft ? (-1) : styleStorage.LastNonEmptyRow());
			int lastStyledColumn;
			if (isDraft)
			{
				lastStyledColumn = -1;
			}
			else
			{
				int lastRowStyledColumn;
				// The larger of the two column values reported by the style storage is kept.
				lastStyledColumn = styleStorage.LastNonEmptyColumn(out lastRowStyledColumn);
				if (lastStyledColumn < lastRowStyledColumn)
				{
					lastStyledColumn = lastRowStyledColumn;
				}
			}
			// These bitmaps are also used for the merged-cell bound below, in both modes.
			IndexBitmap rowAxisVisibility = layoutManager.GetRowAxisVisibility(0, _rowCount - 1);
			IndexBitmap columnAxisVisibility = layoutManager.GetColumnAxisVisibility();
			if (printable)
			{
				IntervalBitmap rowAxisVisibilityAsIntervalBitmap = layoutManager.GetRowAxisVisibilityAsIntervalBitmap(0, Math.Max(lastRow, lastStyledRow), false);
				// When the last data row has nothing that counts, the code steps back block by
				// block. FirstVisibleBlock searches backward for the nearest unskipped block, and
				// PreviousNonEmptyRow searches back from just past that block's end. This repeats
				// below each rejected row until a row with counted content, or none (-1), is
				// found.
				if (lastRow >= 0 && !HasVisibleContentInRow(lastRow, rowAxisVisibility, columnAxisVisibility))
				{
					rowAxisVisibilityAsIntervalBitmap.FirstVisibleBlock(forward: false, lastRow - 1, out var blockStart, out var blockEnd);
					if (blockStart != int.MaxValue)
					{
						int previousRow;
						while (true)
						{
							previousRow = worksheetDataStorage.PreviousNonEmptyRow(blockEnd + 1);
							if (previousRow < 0 || HasVisibleContentInRow(previousRow, rowAxisVisibility, columnAxisVisibility))
							{
								break;
							}
							rowAxisVisibilityAsIntervalBitmap.FirstVisibleBlock(forward: false, previousRow - 1, out blockStart, out blockEnd);
						}
						lastRow = previousRow;
					}
					else
					{
						// No unskipped row lies before lastRow, so no data row counts.
						lastRow = -1;
					}
				}
				// Columns are trimmed the same way, using the row bitmap in interval form for the
				// content checks.
				IntervalBitmap columnAxisVisibilityAsIntervalBitmap = layoutManager.GetColumnAxisVisibilityAsIntervalBitmap(0, Math.Max(lastColumn, lastStyledColumn));
				if (lastColumn >= 0 && !HasVisibleContentInColumn(lastColumn, rowAxisVisibilityAsIntervalBitmap, columnAxisVisibility))
				{
					columnAxisVisibilityAsIntervalBitmap.FirstVisibleBlock(forward: false, lastColumn - 1, out var blockStart, out var blockEnd);
					if (blockStart != int.MaxValue)
					{
						int previousColumn;
						while (true)
						{
							previousColumn = worksheetDataStorage.PreviousNonEmptyColumn(blockEnd + 1);
							if (previousColumn < 0 || HasVisibleContentInColumn(previousColumn, rowAxisVisibilityAsIntervalBitmap, columnAxisVisibility))
							{
								break;
							}
							columnAxisVisibilityAsIntervalBitmap.FirstVisibleBlock(forward: false, previousColumn - 1, out blockStart, out blockEnd);
						}
						lastColumn = previousColumn;
					}
					else
					{
						lastColumn = -1;
					}
				}
				// Styled rows, and below them styled columns, are trimmed the same way, except
				// that a candidate must also lie inside the current block and be printable under
				// the chosen style and colour settings.
				if (lastStyledRow >= 0)
				{
					if (rowAxisVisibilityAsIntervalBitmap.Get(lastStyledRow) || !styleStorage.IsPrintableRow(lastStyledRow, includeStyles, includeColors, columnAxisVisibilityAsIntervalBitmap))
					{
						rowAxisVisibilityAsIntervalBitmap.FirstVisibleBlock(forward: false, lastStyledRow - 1, out var blockStart, out var blockEnd);
						if (blockStart != int.MaxValue)
						{
							int previousStyledRow;
							while (true)
							{
								previousStyledRow = styleStorage.PreviousNonEmptyPrintableRow(blockEnd + 1, includeStyles, includeColors);
								if (previousStyledRow < 0 || (previousStyledRow >= blockStart && styleStorage.IsPrintableRow(previousStyledRow, includeStyles, includeColors, columnAxisVisibilityAsIntervalBitmap)))
								{
									break;
								}
								rowAxisVisibilityAsIntervalBitmap.FirstVisibleBlock(forward: false, previousStyledRow - 1, out blockStart, out blockEnd);
							}
							lastStyledRow = previousStyledRow;
						}
						else
						{
							lastStyledRow = -1;
						}
					}
				}
				if (lastStyledColumn >= 0 && (columnAxisVisibilityAsIntervalBitmap.Get(lastStyledColumn) || !styleStorage.IsPrintableColumn(lastStyledColumn, includeStyles, includeColors, rowAxisVisibilityAsIntervalBitmap)))
				{
					columnAxisVisibilityAsIntervalBitmap.FirstVisibleBlock(forward: false, lastStyledColumn - 1, out var blockStart, out var blockEnd);
					if (blockStart != int.MaxValue)
					{
						int previousStyledColumn;
						while (true)
						{
							previousStyledColumn = styleStorage.PreviousNonEmptyPrintableColumn(blockEnd + 1, includeStyles, includeColors, rowAxisVisibilityAsIntervalBitmap);
							if (previousStyledColumn < 0 || (previousStyledColumn >= blockStart && styleStorage.IsPrintableColumn(previousStyledColumn, includeStyles, includeColors, rowAxisVisibilityAsIntervalBitmap)))
							{
								break;
							}
							columnAxisVisibilityAsIntervalBitmap.FirstVisibleBlock(forward: false, previousStyledColumn - 1, out blockStart, out blockEnd);
						}
						lastStyledColumn = previousStyledColumn;
					}
					else
					{
						lastStyledColumn = -1;
					}
				}
			}
			// From here each source is merged in only through MaximizeRange or Math.Max.
			int maxRow = Math.Max(lastRow, lastStyledRow);
			int maxColumn = Math.Max(lastColumn, lastStyledColumn);
			Tables listTables = _listTables;
			if (listTables != null)
			{
				int i = 0;
				for (int count = listTables.Count; i < count; i++)
				{
					listTables[i]._rangeRef.MaximizeRange(ref maxRow, ref maxColumn);
				}
			}
			// Conditional formats and data validations count only for the plain used range, not
			// for the printable one.
			if (!printable)
			{
				FormatConditions formatConditions = _formatConditions;
				formatConditions?.GetBoundRange().MaximizeRange(ref maxRow, ref maxColumn);
				DataValidations dataValidations = _dataValidations;
				dataValidations?.GetBoundRange().MaximizeRange(ref maxRow, ref maxColumn);
			}
			WorksheetDrawing drawing = _drawing;
			if (drawing != null && drawing.IsAvailable())
			{
				AnchorPoint bottomRight = AnchorPoint.Origin;
				// In print mode only the drawing objects that print are united; if there are none,
				// bottomRight keeps AnchorPoint.Origin.
				if (printable)
				{
					DrawingObject[] printableDrawingObjects = drawing.GetPrintableDrawingObjects(drawing._drawingObjects.ToArray());
					if (printableDrawingObjects.Length != 0)
					{
						WorksheetDrawing.UnionAnchorPoints((IList<DrawingObject>)printableDrawingObjects, out var topLeft, out bottomRight);
					}
				}
				else
				{
					drawing.UnionAnchorPoints(out var topLeft, out bottomRight);
				}
				maxRow = Math.Max(maxRow, bottomRight.Row);
				maxColumn = Math.Max(maxColumn, bottomRight.Column);
			}
			if (layoutManager.IsMergedCellAvailable())
			{
				GrapeCity.Spreadsheet.Storages.MergedCellStorage mergedCells = layoutManager.MergedCells;
				Reference boundRange = mergedCells.GetBoundRange(rowAxisVisibility, columnAxisVisibility, paintable: true, _rowCount, _columnCount);
				if (!boundRange.IsEmpty())
				{
					boundRange.MaximizeRange(ref maxRow, ref maxColumn);
				}
			}
			if (IsCommentStorageAvailable())
			{
				CommentStorage commentStorage = comments;
				int lastIndex = commentStorage.LastNonEmptyColumn();
				if (maxColumn < lastIndex)
				{
					maxColumn = lastIndex;
				}
				// PreviousNonEmptyRow(-1) supplies the last row that holds a comment.
				lastIndex = commentStorage.PreviousNonEmptyRow(-1);
				if (maxRow < lastIndex)
				{
					maxRow = lastIndex;
				}
			}
			// Layout-only data counts only for the plain used range: autofilter and sort ranges,
			// row and column axis storage, outlines and page breaks. The last entry in each
			// page-break list is the one taken.
			if (!printable)
			{
				AutoFilter autoFilter = layoutManager._autoFilter;
				autoFilter?._rangeRef.MaximizeRange(ref maxRow, ref maxColumn);
				Sort sort = _sort;
				sort?._ref.MaximizeRange(ref maxRow, ref maxColumn);
				maxRow = Math.Max(maxRow, layoutManager._rowAxis.LastNonEmptyIndex());
				maxColumn = Math.Max(maxColumn, layoutManager._columnAxis.LastNonEmptyIndex());
				if (layoutManager._rowOutline != null)
				{
					maxRow = Math.Max(maxRow, layoutManager._rowOutline.LastNonEmptyIndex());
				}
				if (layoutManager._columnOutline != null)
				{
					maxColumn = Math.Max(maxColumn, layoutManager._columnOutline.LastNonEmptyIndex());
				}
				PageBreaks rowBreaks = layoutManager._rowBreaks;
				if (rowBreaks != null && rowBreaks.Count > 0)
				{
					maxRow = Math.Max(maxRow, rowBreaks[rowBreaks.Count - 1]._id);
				}
				PageBreaks columnBreaks = layoutManager._columnBreaks;
				if (columnBreaks != null && columnBreaks.Count > 0)
				{
					maxColumn = Math.Max(maxColumn, columnBreaks[columnBreaks.Count - 1]._id);
				}
			}
			// A non-empty result always starts at row 0 and column 0, and an axis with no content
			// gets -1 at both ends. Example: data ending at (4,2) plus a drawing reaching row 9,
			// column 1, with nothing else, gives (0,0,9,2).
			int row = ((maxRow >= 0) ? 0 : (-1));
			int column = ((maxColumn >= 0) ? 0 : (-1));
			return new Reference(row, column, maxRow, maxColumn);
		}

		/// <summary>
		/// Returns the first index of the run of entries with a merge policy that ends at index,
		/// without going below start. Example: start 0 and index 5, with policies set at 3, 4 and 5
		/// and None at 2, gives 3. When index equals start it is returned as is.
		/// </summary>
		private int FindMergeBoundary(WorksheetAxisStorage axis, int index, int start)
		{
			if (index == start)
			{
				return index;
			}
			while (index >= start && axis.GetMergePolicy(index) != MergePolicy.None)
			{
				index--;
			}
			return index + 1;
		}

		/// <summary>
		/// Public entry that passes its arguments straight to ProcessAutoMergedCells and returns
		/// that method's list and count.
		/// </summary>
		public List<Reference> ProcessAutoMergedCells_ReCheck(int row, int column, int row2, int column2, bool displayOnly, out int rowAutoMergedCount)
		{
			return ProcessAutoMergedCells(row, column, row2, column2, displayOnly, out rowAutoMergedCount);
		}
	}
}
