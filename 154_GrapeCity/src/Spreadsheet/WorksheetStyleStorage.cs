/*
 * Holds the style-data ids one worksheet assigns at four levels: the whole sheet, rows, columns
 * and single cells. It keeps the workbook's shared style-data reference counts in step with every
 * change. Cell ids are stored per column in a sparse array of run-length interval arrays, so
 * inserts, removals, fills, copies, moves and swaps work on runs of rows rather than on single
 * cells. Most writers first release the ids they overwrite with StyleDataStorage.Remove, add
 * references for the ids they store, then bump the workbook style version. In flatten mode, copies
 * and moves turn row and column styles into cell styles, and lookups resolve cell, then row, then
 * column, then sheet. Export, printing and protection queries read the same arrays.
 */
using System;
using System.Collections.Generic;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.IO;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet
{
	#region WorksheetStyleStorage class

	/// <summary>
	/// The constructor does not set _workbookStyleStorage, so the owner must assign it before
	/// calling any method that changes reference counts or the version; CopyCustom does this for
	/// its temporary buffer.
	/// </summary>
	internal class WorksheetStyleStorage
	{
		/// <summary>
		/// Used both as the "before the first index" start key for forward searches over
		/// _cellStyles and as a pseudo-column telling CopyDifferentWorkbook that its target array
		/// holds row styles.
		/// </summary>
		private const int COLUMN_INDEX_FOR_ROW_STYLES = -1;
		/// <summary>
		/// Pseudo-column telling CopyDifferentWorkbook that its target array holds column styles;
		/// in that case it skips id 0 instead of writing it.
		/// </summary>
		private const int COLUMN_INDEX_FOR_COLUMN_STYLES = -2;

		internal Worksheet _worksheet;
		internal WorkbookStyleStorage _workbookStyleStorage;
		/// <summary>
		/// Keyed by column index; each entry maps rows to style-data ids as runs of equal values. A
		/// null or missing entry means the column has no cell-level styles.
		/// </summary>
		internal SparseArray<IntervalArray<int>> _cellStyles;
		/// <summary>
		/// Row-level ids indexed by row; a row with no run has no row style.
		/// </summary>
		internal IntervalArray<int> _rowStyles;
		/// <summary>
		/// Column-level ids indexed by column.
		/// </summary>
		internal IntervalArray<int> _columnStyles;
		/// <summary>
		/// Sheet-level id; int.MinValue means no sheet style, and Fill and SetStyle release the old
		/// id before replacing it.
		/// </summary>
		internal int _sheetStyleId;

		public WorksheetStyleStorage(Worksheet worksheet, int sheetStyleID)
		{
			_columnStyles = new IntervalArray<int>();
			_rowStyles = new IntervalArray<int>();
			// The sparse array is sized to int.MaxValue columns; InsertColumns and RemoveColumns
			// adjust the length around their range operations so that it returns to this bound.
			_cellStyles = new SparseArray<IntervalArray<int>>(int.MaxValue);
			_worksheet = worksheet;
			_sheetStyleId = sheetStyleID;
		}

		/// <summary>
		/// Shifts row styles and every column's cell styles down by rowCount from row onward. No
		/// ids are released or added here, so the caller's count bookkeeping is unchanged.
		/// </summary>
		public void InsertRows(int row, int rowCount)
		{
			_rowStyles.InsertRange(row, rowCount);

			IntervalArray<int> cell;
			// Forward iteration over non-empty columns starts from the pseudo-key -1 and ends when
			// the search returns -1 again, which means no further column holds an array.
			long key = _cellStyles.NextNonEmptyQuickAccessKey(COLUMN_INDEX_FOR_ROW_STYLES, out cell);
			while (key != COLUMN_INDEX_FOR_ROW_STYLES)
			{
				cell.InsertRange(row, rowCount);
				key = _cellStyles.NextNonEmptyQuickAccessKey(key, out cell);
			}

			_workbookStyleStorage.IncreaseVersion();
		}

		/// <summary>
		/// Shifts column styles and whole cell columns right by columnCount starting at column,
		/// leaving the new columns unstyled.
		/// </summary>
		public void InsertColumns(int column, int columnCount)
		{
			_columnStyles.InsertRange(column, columnCount);

			// Length is lowered by columnCount before InsertRange shifts the entries right, so the
			// array stays within the int.MaxValue bound it was created with.
			_cellStyles.Length -= columnCount;
			_cellStyles.InsertRange(column, columnCount);

			_workbookStyleStorage.IncreaseVersion();
		}

		/// <summary>
		/// Deletes rows from the row styles and from every cell column. The removed rows' ids are
		/// released before each RemoveRange, because once the runs are gone nothing would still
		/// point at them.
		/// </summary>
		public void RemoveRows(int row, int rowCount)
		{
			WorkbookStyleStorage workbookStyleStorage = _workbookStyleStorage;
			StyleDataStorage styleDataStorage = workbookStyleStorage._styleDatas;
			styleDataStorage.Remove(_rowStyles, row, rowCount);
			_rowStyles.RemoveRange(row, rowCount);

			int column;
			IntervalArray<int> cellStyle;
			// Search starts at -1 so that column 0 is included; the int.MaxValue bound stops the
			// walk at the end of the sparse array.
			column = _cellStyles.NextNonEmptyIndex(COLUMN_INDEX_FOR_ROW_STYLES, out cellStyle);
			while (column != COLUMN_INDEX_FOR_ROW_STYLES && column < int.MaxValue)
			{
				styleDataStorage.Remove(cellStyle, row, rowCount);
				cellStyle.RemoveRange(row, rowCount);
				column = _cellStyles.NextNonEmptyIndex(column, out cellStyle);
			}

			workbookStyleStorage.IncreaseVersion();
		}

		/// <summary>
		/// Deletes columns: releases their column-level ids, releases every id in each cell column
		/// inside the range across all rows, then removes the column entries themselves.
		/// </summary>
		public void RemoveColumns(int column, int columnCount)
		{
			WorkbookStyleStorage workbookStyleStorage = _workbookStyleStorage;
			StyleDataStorage styleDataStorage = workbookStyleStorage._styleDatas;
			styleDataStorage.Remove(_columnStyles, column, columnCount);
			_columnStyles.RemoveRange(column, columnCount);

			int column2;
			IntervalArray<int> cellStyle;
			// Starting the search at column - 1 makes the first removed column itself eligible.
			column2 = _cellStyles.NextNonEmptyIndex(column - 1, out cellStyle);
			// First column after the removed range; the release loop stops before it.
			int tempColumnIndex = column + columnCount;
			while (column2 != COLUMN_INDEX_FOR_ROW_STYLES && column2 < tempColumnIndex)
			{
				// Whole-column release from row 0 over int.MaxValue rows, because the entire array
				// is dropped by the RemoveRange below.
				styleDataStorage.Remove(cellStyle, 0, int.MaxValue);
				column2 = _cellStyles.NextNonEmptyIndex(column2, out cellStyle);
			}

			_cellStyles.RemoveRange(column, columnCount);
			// Restores the fixed length that RemoveRange reduced by columnCount.
			_cellStyles._length = int.MaxValue;

			workbookStyleStorage.IncreaseVersion();
		}

		/// <summary>
		/// Clearing is a fill with int.MinValue, the value the storage uses for "no style".
		/// </summary>
		public void Clear(int row, int column, int rowCount, int columnCount)
		{
			Fill(row, column, rowCount, columnCount, int.MinValue);
		}

		/// <summary>
		/// Central writer for a rectangle. row == -1 with column == -1 targets the sheet style, row
		/// == -1 targets column styles, column == -1 targets row styles, and anything else targets
		/// cells. newStyleDataId int.MinValue clears. clearEmptyCellColumnStyle decides whether
		/// cell columns emptied by a clear are removed from the sparse array.
		/// </summary>
		internal void Fill(int row, int column, int rowCount, int columnCount, int newStyleDataId, bool clearEmptyCellColumnStyle = true)
		{
			WorkbookStyleStorage workbookStyleStorage = _workbookStyleStorage;
			StyleDataStorage styleDataStorage = workbookStyleStorage._styleDatas;
			// References for the new id are added once, up front, as rowCount × columnCount. The
			// product is computed in long because large ranges overflow int: 100,000 rows × 30,000
			// columns is 3,000,000,000.
			if (newStyleDataId != int.MinValue)
				styleDataStorage.IncreaseRefCount(newStyleDataId, (long)rowCount * columnCount);

			if (row == -1)
			{
				if (column == -1)
				{
					// The previous sheet id loses its single reference before being replaced.
					if (_sheetStyleId != int.MinValue)
						styleDataStorage.Remove(_sheetStyleId, 1);
					_sheetStyleId = newStyleDataId;
				}
				else if (columnCount > 0)
				{
					// Old column ids in the range are released before they are overwritten or
					// cleared.
					styleDataStorage.Remove(_columnStyles, column, columnCount);
					if (newStyleDataId == int.MinValue)
						_columnStyles.Clear(column, columnCount);
					else
						_columnStyles.Fill(column, columnCount, newStyleDataId);
				}
			}
			else if (column == -1)
			{
				if (rowCount > 0)
				{
					// Old row ids in the range are released before they are overwritten or
					// cleared.
					styleDataStorage.Remove(_rowStyles, row, rowCount);
					if (newStyleDataId == int.MinValue)
						_rowStyles.Clear(row, rowCount);
					else
						_rowStyles.Fill(row, rowCount, newStyleDataId);
				}
			}
			else
			{
				IntervalArray<int> vector;
				// Inclusive last column of the cell rectangle, used to stop every column walk
				// below.
				int endColumn = column + columnCount - 1;

				// Clear path: visits only columns that already hold arrays, releases and clears
				// the rows, and optionally drops columns left with no runs.
				if (newStyleDataId == int.MinValue)
				{
					int tempColumn = column - 1;
					// tempColumn receives the column index of the entry found for the returned
					// key.
					long sparseKey = _cellStyles.NextNonEmptyQuickAccessKey(column - 1, out vector, out tempColumn);
					if (sparseKey != -1L && tempColumn <= endColumn)
					{
						do
						{
							styleDataStorage.Remove(vector, row, rowCount);
							vector.ClearInternal(row, rowCount);
							// When an emptied column is nulled, the next search restarts from its
							// column index rather than from the old key, because the entry behind
							// that key has just been removed.
							if (clearEmptyCellColumnStyle && vector._elementCount == 0)
							{
								_cellStyles[tempColumn] = null;
								if (tempColumn == endColumn)
									break;
								sparseKey = _cellStyles.
									NextNonEmptyQuickAccessKey(tempColumn, out vector, out tempColumn);
							}
							else
							{
								// Reaching endColumn stops the walk before it can pick up a column
								// beyond the range.
								if (tempColumn == endColumn)
									break;
								sparseKey = _cellStyles.
									NextNonEmptyQuickAccessKey(sparseKey, out vector, out tempColumn);
							}
						}
						while (sparseKey != -1L && tempColumn <= endColumn);
						// The clearing path bumps the version itself and returns here.
						workbookStyleStorage.IncreaseVersion();
						// If no column in the range had an array, the code falls through instead
						// and the version is bumped at the common end of the method.
						return;
					}
				}
				else if (columnCount == 1)
				{
					// Single-column fill: creates the column array when missing; otherwise
					// releases the ids being overwritten in those rows before filling.
					vector = _cellStyles[column];
					if (vector == null)
						_cellStyles[column] = vector = new IntervalArray<int>();
					else
						styleDataStorage.Remove(vector, row, rowCount);
					vector.Fill(row, rowCount, newStyleDataId);
				}
				else
				{
					// Multi-column fill: walks the existing arrays in the range in order and fills
					// the gaps between them with new arrays. The first new array is filled
					// directly and later gaps receive clones of it, which already hold the same
					// runs. Clones need no extra references because the up-front count covered
					// every cell. Example: columns 2..6 with existing arrays at 4 and 9 creates 2,
					// clones 3, refills 4, and clones 5 and 6.
					int tempColumnIndex = column;
					IntervalArray<int> previousVector = null;
					bool needToClone = false;
					// From here, column is reused as the index of the current existing array
					// rather than the range start.
					long key = _cellStyles.NextNonEmptyQuickAccessKey(column - 1, out vector, out column);
					// No array at or after the range start, so every column through endColumn is a
					// gap.
					if (key < 0L)
						column = endColumn + 1;
					else if (column > endColumn)
					{
						column = endColumn + 1;
						key = -1L;
					}
					for (int j = tempColumnIndex; j < column; ++j)
					{
						if (needToClone)
							_cellStyles[j] = previousVector.Clone();
						else
						{
							previousVector = new IntervalArray<int>();
							previousVector.Fill(row, rowCount, newStyleDataId);
							_cellStyles[j] = previousVector;
							needToClone = true;
						}
					}
					if (key >= 0L)
					{
						do
						{
							// Existing arrays keep their object: old ids in the rows are released,
							// then the rows are filled with the new id.
							styleDataStorage.Remove(vector, row, rowCount);
							vector.Fill(row, rowCount, newStyleDataId);
							// First column after the array just refilled; any gap up to the next
							// array starts here.
							tempColumnIndex = column + 1;
							key = _cellStyles.NextNonEmptyQuickAccessKey(key, out vector, out column);
							if (key < 0L)
								column = endColumn + 1;
							if (column > tempColumnIndex)
							{
								// Gap columns are clipped to endColumn so that an array found past
								// the range is never treated as a gap target.
								for (int end = Math.Min(endColumn + 1, column); tempColumnIndex < end; ++tempColumnIndex)
								{
									if (needToClone)
										_cellStyles[tempColumnIndex] = previousVector.Clone();
									else
									{
										previousVector = new IntervalArray<int>();
										previousVector.Fill(row, rowCount, newStyleDataId);
										_cellStyles[tempColumnIndex] = previousVector;
										needToClone = true;
									}
								}
							}
						}
						while (column <= endColumn);
					}
				}
			}
			workbookStyleStorage.IncreaseVersion();
		}

		/// <summary>
		/// Clears one cell. The single reference is released only when the column holds an array
		/// with a run at that row, and a column left with no runs is removed. The version is bumped
		/// either way.
		/// </summary>
		internal void Clear(int row, int column)
		{
			WorkbookStyleStorage workbookStyleStorage = _workbookStyleStorage;
			StyleDataStorage styleDataStorage = workbookStyleStorage._styleDatas;
			long key = _cellStyles.GetQuickAccessKey(column);
			if (key != -1L)
			{
				IntervalArray<int> cellColumnStyle = _cellStyles.GetValueFromQuickAccessKey(key);
				int rowKey = cellColumnStyle.GetQuickAccessKey(row);
				if (rowKey >= 0)
				{
					styleDataStorage.Remove(cellColumnStyle.GetValueFromQuickAccessKey(rowKey), 1);
					cellColumnStyle.ClearInternal(row, 1);
					if (cellColumnStyle._elementCount == 0)
						_cellStyles.Clear(column, 1);
				}
			}
			workbookStyleStorage.IncreaseVersion();
		}

		/// <summary>
		/// Returns a copy of a cell-column array that owns its own references. Each run adds one
		/// reference per row it covers before cloning; for example, a run over rows 3..7 with id 12
		/// adds five references to id 12.
		/// </summary>
		internal IntervalArray<int> CopyWholeArrayOfStyleData(IntervalArray<int> cellLevelArray)
		{
			StyleDataStorage styleDataStorage = _workbookStyleStorage._styleDatas;
			for (int i = 0, end = cellLevelArray._elementCount; i < end; i++)
			{
				styleDataStorage.IncreaseRefCount(cellLevelArray._values[i],
					(long)(cellLevelArray._endIndexes[i] - cellLevelArray._startIndexes[i] + 1));
			}
			return cellLevelArray.Clone();
		}

		/// <summary>
		/// Replays the source rectangle's styles into targetStorage through copyStyleToRange, which
		/// receives a target rectangle (r, c, r2, c2) and a style id and returns whether it changed
		/// the target. Column styles, then row styles, then cell styles are replayed, with
		/// includeEmpty also sending unstyled gaps as int.MinValue. When the delegate reports a
		/// change and the target is this storage, iteration resumes by index, because the arrays
		/// being walked may have been rewritten.
		/// </summary>
		public void CopyCustom(
			int fromRow, int fromColumn, WorksheetStyleStorage targetStorage, int toRow, int toColumn, int rowCount, int columnCount,
			Func<int, int, int, int, int, WorkbookStyleStorage, Worksheet, bool, bool> copyStyleToRange,
			bool copyRowColumnStyle, bool includeEmpty, bool notifyUI)
		{
			int fromEndRow = fromRow + rowCount - 1;
			int fromEndColumn = fromColumn + columnCount - 1;
			int toEndRow = toRow + rowCount - 1;
			int toEndColumn = toColumn + columnCount - 1;

			// Rectangle intersection test: the ranges overlap when both row spans and both column
			// spans intersect.
			if (targetStorage == this && fromRow <= toEndRow && fromEndRow >= toRow && fromColumn <= toEndColumn && fromEndColumn >= toColumn)
			{
				//the ranges overlap, so copy through a temporary storage
				WorksheetStyleStorage bufferStorage = new WorksheetStyleStorage(_worksheet, _sheetStyleId);
				bufferStorage._workbookStyleStorage = _workbookStyleStorage;
				Copy(fromRow, fromColumn, bufferStorage, 0, 0, rowCount, columnCount, true, true, Worksheet.CopyType.General);
				bufferStorage.CopyCustom(0, 0, this, toRow, toColumn, rowCount, columnCount,
					copyStyleToRange, copyRowColumnStyle, includeEmpty, notifyUI);
				bufferStorage.Clear(0, 0, rowCount, columnCount);
				return;
			}

			Worksheet targetWorksheet = targetStorage._worksheet;
			WorkbookSet workbookSet = targetWorksheet._workbookSet;
			// Delegate calls are wrapped in BeginUpdate and EndUpdate on the target's workbook
			// set; the overlap branch returns before this point, and its inner call does its own
			// bracketing.
			workbookSet.BeginUpdate();
			bool isSameStorage = targetStorage == this;
			int vectorIndex, index1, index2, styleDataId;

			if (copyRowColumnStyle)
			{
				IntervalArray<int> columnStyles = _columnStyles;
				// Starts at fromColumn - 1 so that a block containing fromColumn is found.
				vectorIndex = columnStyles.NextNonEmptyBlockByIndex(fromColumn - 1, out index1, out index2, out styleDataId);
				while (vectorIndex >= 0 && index1 <= fromEndColumn)
				{
					bool isChanged = false;
					// Each column block is clipped to the source range and mapped onto every
					// target row. Example: fromColumn 3, toColumn 10 and a block 5..8 clipped to
					// fromEndColumn 7 send target columns 12..14.
					int endIndex = Math.Min(index2, fromEndColumn);
					if (copyStyleToRange(toRow, toColumn + (index1 - fromColumn), toEndRow, toColumn + (endIndex - fromColumn),
						styleDataId, _workbookStyleStorage, targetWorksheet, notifyUI))
						isChanged = isSameStorage;
					if (isChanged)
						vectorIndex = columnStyles.NextNonEmptyBlockByIndex(index2, out index1, out index2, out styleDataId);
					else
						vectorIndex = columnStyles.NextNonEmptyBlock(vectorIndex, out index1, out index2, out styleDataId);
				}

				IntervalArray<int> rowStyles = _rowStyles;
				vectorIndex = rowStyles.NextNonEmptyBlockByIndex(fromRow - 1, out index1, out index2, out styleDataId);
				while (vectorIndex >= 0 && index1 <= fromEndRow)
				{
					bool isChanged = false;
					int endIndex = Math.Min(index2, fromEndRow);
					// Row blocks are mapped onto every target column, the mirror of the
					// column-style loop above.
					if (copyStyleToRange(toRow + (index1 - fromRow), toColumn, toRow + (endIndex - fromRow), toEndColumn,
						styleDataId, _workbookStyleStorage, targetWorksheet, notifyUI))
						isChanged = isSameStorage;
					if (isChanged)
						vectorIndex = rowStyles.NextNonEmptyBlockByIndex(index2, out index1, out index2, out styleDataId);
					else
						vectorIndex = rowStyles.NextNonEmptyBlock(vectorIndex, out index1, out index2, out styleDataId);
				}
			}

			SparseArray<IntervalArray<int>> cells = _cellStyles;
			int lastColumn = fromColumn - 1;
			IntervalArray<int> cellColumnStyle;
			int columnIndex;
			// Walks only the source columns that hold cell arrays; lastColumn tracks the previous
			// one so that the unstyled columns between them can be detected.
			long key = cells.NextNonEmptyQuickAccessKey(lastColumn, out cellColumnStyle, out columnIndex);
			while (key != -1L && columnIndex <= fromEndColumn)
			{
				bool isChanged = false;
				// Source column mapped to the target by the same offset that maps fromColumn to
				// toColumn.
				int targetColumn = toColumn + (columnIndex - fromColumn);
				// Unstyled source columns before this one are sent to the target with no style.
				if (includeEmpty && lastColumn + 1 < columnIndex)
				{
					if (copyStyleToRange(toRow, toColumn + (lastColumn + 1 - fromColumn), toEndRow, toColumn + (columnIndex - 1 - fromColumn),
						int.MinValue, _workbookStyleStorage, targetWorksheet, notifyUI))
						isChanged = isSameStorage;
				}
				// lastRow tracks the end of the previous run so that unstyled rows before the next
				// run form a gap.
				int lastRow = fromRow - 1;
				vectorIndex = cellColumnStyle.NextNonEmptyBlockByIndex(lastRow, out index1, out index2, out styleDataId);
				while (vectorIndex >= 0 && index1 <= fromEndRow)
				{
					// Unstyled rows above this run in the same column are sent with int.MinValue;
					// this call's result does not feed isChanged.
					if (includeEmpty && lastRow + 1 < index1)
						copyStyleToRange(toRow + (lastRow + 1 - fromRow), targetColumn, toRow + (index1 - 1 - fromRow), targetColumn,
							int.MinValue, _workbookStyleStorage, targetWorksheet, notifyUI);

					// Runs reaching past the source range are clipped at fromEndRow.
					int endRow = Math.Min(index2, fromEndRow);
					if (copyStyleToRange(toRow + (index1 - fromRow), targetColumn, toRow + (endRow - fromRow), targetColumn,
						styleDataId, _workbookStyleStorage, targetWorksheet, notifyUI))
						isChanged = isSameStorage;
					lastRow = endRow;
					vectorIndex = cellColumnStyle.NextNonEmptyBlock(vectorIndex, out index1, out index2, out styleDataId);
				}
				// Unstyled rows after the column's last run in range are sent as one final gap.
				if (includeEmpty && lastRow < fromEndRow)
					copyStyleToRange(toRow + (lastRow + 1 - fromRow), targetColumn, toEndRow, targetColumn,
						int.MinValue, _workbookStyleStorage, targetWorksheet, notifyUI);

				lastColumn = columnIndex;
				if (isChanged)
					key = cells.NextNonEmptyQuickAccessKey(columnIndex, out cellColumnStyle, out columnIndex);
				else
					key = cells.NextNonEmptyQuickAccessKey(key, out cellColumnStyle, out columnIndex);
			}
			// Source columns after the last styled one are sent as a single unstyled block
			// covering all target rows.
			if (includeEmpty && lastColumn < fromEndColumn)
				copyStyleToRange(toRow, toColumn + (lastColumn + 1 - fromColumn), toEndRow, toEndColumn,
					int.MinValue, _workbookStyleStorage, targetWorksheet, notifyUI);

			workbookSet.EndUpdate();
		}

		/// <summary>
		/// Delegate for CopyCustom that applies only the number format part of a style, and only
		/// when the id is set and below 164; it returns true when it applied something.
		/// </summary>
		internal static bool CopyCustom_TextPasting(int r, int c, int r2, int c2, int styleDataId,
			WorkbookStyleStorage workbookStyleStorage, Worksheet targetWorksheet, bool notifyUI)
		{
			int numberFormatId = workbookStyleStorage._styleDatas._valueLookup[styleDataId]._numberFormatID;
			if (numberFormatId != int.MinValue && numberFormatId < 164)
			{
				targetWorksheet.Range(r, c, r2, c2, notifyUI).CellStyle.SetParsedNumberFormat(numberFormatId);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Delegate that applies the source's number format object to the target range whenever the
		/// source style has a number format id set.
		/// </summary>
		internal static bool CopyCustom_NumberFormats(int r, int c, int r2, int c2, int styleDataId,
			WorkbookStyleStorage workbookStyleStorage, Worksheet targetWorksheet, bool notifyUI)
		{
			int numberFormatId = workbookStyleStorage._styleDatas._valueLookup[styleDataId]._numberFormatID;
			if (numberFormatId != int.MinValue)
			{
				targetWorksheet.Range(r, c, r2, c2, notifyUI).ApplyNumberFormat(workbookStyleStorage._numberFormats.Get(numberFormatId));
				return true;
			}
			return false;
		}

		/// <summary>
		/// Delegate wrapper that applies the source style without borders and with keepUnlocked
		/// false; the notifyUI argument is not passed on.
		/// </summary>
		internal static bool CopyCustom_NoBorders(int r, int c, int r2, int c2, int styleDataId,
			WorkbookStyleStorage workbookStyleStorage, Worksheet targetWorksheet, bool notifyUI)
		{
			return CopyCustom_NoBordersCore(r, c, r2, c2, styleDataId, workbookStyleStorage, targetWorksheet, false);
		}

		/// <summary>
		/// Same as CopyCustom_NoBorders but with keepUnlocked true.
		/// </summary>
		internal static bool CopyCustom_NoBorders_Unlocked(int r, int c, int r2, int c2, int styleDataId,
			WorkbookStyleStorage workbookStyleStorage, Worksheet targetWorksheet, bool notifyUI)
		{
			return CopyCustom_NoBordersCore(r, c, r2, c2, styleDataId, workbookStyleStorage, targetWorksheet, true);
		}

		/// <summary>
		/// Within one workbook the style id is applied directly. Across workbooks the id means
		/// nothing to the target, so a StyleFormat is rebuilt from the source storage instead;
		/// empty styles are skipped and the solid fill's colors are swapped before applying. Only
		/// the cross-workbook empty case returns false.
		/// </summary>
		private static bool CopyCustom_NoBordersCore(int r, int c, int r2, int c2, int styleDataId,
			WorkbookStyleStorage workbookStyleStorage, Worksheet targetWorksheet, bool keepUnlocked)
		{
			API.StyleFormatModifier modifier = new API.StyleFormatModifier(targetWorksheet._styleStorage);
			modifier.KeepUnlocked = keepUnlocked;
			if (targetWorksheet._workbook != workbookStyleStorage._workbook)
			{
				StyleData styleData = workbookStyleStorage._styleDatas._valueLookup[styleDataId];
				if (styleData.IsEmpty())
					return false;
				StyleFormat styleFormat = new StyleFormat(workbookStyleStorage, ref styleData);
				if (styleFormat._fill._patternType == PatternType.Solid)
					styleFormat._fill.SwapColors();
				modifier.Apply(r, c, r2, c2, ref styleFormat, true);
			}
			else
				modifier.Apply(r, c, r2, c2, styleDataId, true);
			return true;
		}

		/// <summary>
		/// Delegate that rebuilds the source style as a StyleFormat and replaces theme-based fill
		/// and font colors with concrete colors resolved from the source workbook's theme, so the
		/// target receives fixed colors instead of theme references. Empty styles return false and
		/// apply nothing.
		/// </summary>
		internal static bool CopyCustom_SourceTheme(int r, int c, int r2, int c2, int styleDataId,
			WorkbookStyleStorage workbookStyleStorage, Worksheet targetWorksheet, bool notifyUI)
		{
			StyleData styleData = workbookStyleStorage._styleDatas._valueLookup[styleDataId];
			if (!styleData.IsEmpty())
			{
				StyleFormat styleFormat = new StyleFormat(workbookStyleStorage, ref styleData);
				Workbook workbook = workbookStyleStorage._workbook;
				// The format is normalized against the source workbook's styles before its colors
				// are inspected.
				workbook._styles.Normalize(ref styleFormat);
				if (styleFormat._fill._patternType == PatternType.Solid)
					styleFormat._fill.SwapColors();

				GrapeCity.Core.Theme theme = workbook.Theme;
				if (styleFormat._fill._patternColor.Type == ColorType.Theme)
					styleFormat._fill._patternColor = theme.ResolveColor(styleFormat._fill._patternColor._themeColor);
				if (styleFormat._fill._backgroundColor.Type == ColorType.Theme)
					styleFormat._fill._backgroundColor = theme.ResolveColor(styleFormat._fill._backgroundColor._themeColor);
				// Font rendering details come from the source theme before the font color is
				// resolved.
				theme.GetRenderFont(workbook, ref styleFormat);
				if (styleFormat._font._color.Type == ColorType.Theme)
					styleFormat._font._color = theme.ResolveColor(styleFormat._font._color._themeColor);

				targetWorksheet.Range(r, c, r2, c2, notifyUI).ApplyStyleFormat(ref styleFormat);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Copies styles from a source rectangle into targetStorage. fromColumn == -1 copies row
		/// styles, fromRow == -1 copies column styles, and otherwise cell styles are copied: in
		/// place when the target is this storage, or column by column with id import when it is
		/// another storage. Clipboard pastes onto a protected sheet then unlock the target range,
		/// and the source storage's version is bumped.
		/// </summary>
		public void Copy(
			int fromRow, int fromColumn, WorksheetStyleStorage targetStorage, int toRow, int toColumn, int rowCount, int columnCount,
			bool includeRowStyle = true, bool clearEmptyCellColumnStyle = true,
			Worksheet.CopyType copyType = Worksheet.CopyType.General)
		{
			WorkbookStyleStorage targetWorkbookStyleStorage = targetStorage._workbookStyleStorage;
			StyleDataStorage targetStyleDataStorage = targetWorkbookStyleStorage._styleDatas;
			WorkbookStyleStorage sourceWorkbookStyleStorage = _workbookStyleStorage;
			bool isFlatten = sourceWorkbookStyleStorage._styles.IsFlattenStyles;

			if (fromColumn == COLUMN_INDEX_FOR_ROW_STYLES)
			{
				// An empty row range returns before any work or version bump.
				if (rowCount == 0)
					return;
				if (targetStorage == this)
					CopyInsideAnArray(_rowStyles, fromRow, toRow, rowCount);
				else
				{
					IntervalArray<int> targetRowStyles = targetStorage._rowStyles;
					// The target range is released and cleared first, because
					// CopyDifferentWorkbook only adds ids and references.
					targetStyleDataStorage.Remove(targetRowStyles, toRow, rowCount);
					targetRowStyles.Clear(toRow, rowCount);
					// The id-mapping table starts empty and grows on demand inside
					// CopyDifferentWorkbook; -1 entries mean "not imported yet".
					int[] mappedStyleDataIds = EmptyArray<int>.Instance;
					int mappedStyleDataLength = 0;
					CopyDifferentWorkbook(_rowStyles, fromRow, targetRowStyles, COLUMN_INDEX_FOR_ROW_STYLES, toRow, rowCount,
						targetStorage, ref mappedStyleDataIds, ref mappedStyleDataLength, copyType);
				}
			}
			else if (fromRow == -1)
			{
				if (columnCount == 0)
					return;
				if (targetStorage == this)
					CopyInsideAnArray(_columnStyles, fromColumn, toColumn, columnCount);
				else
				{
					IntervalArray<int> targetColumnStyles = targetStorage._columnStyles;
					targetStyleDataStorage.Remove(targetColumnStyles, toColumn, columnCount);
					targetColumnStyles.Clear(toColumn, columnCount);
					int[] mappedStyleDataIds = EmptyArray<int>.Instance;
					int mappedStyleDataLength = 0;
					CopyDifferentWorkbook(_columnStyles, fromColumn, targetColumnStyles, COLUMN_INDEX_FOR_COLUMN_STYLES, toColumn, columnCount,
						targetStorage, ref mappedStyleDataIds, ref mappedStyleDataLength, copyType);
				}
			}
			else if (targetStorage == this)
			{
				int[] mappedStyleDataIds = null;
				int mappedStyleDataLength = 0;
				// Same columns, different rows: each column is copied within its own array.
				if (fromColumn == toColumn)
				{
					if (fromRow == toRow)
						return;

					Worksheet worksheet = _worksheet;
					// A copy spanning every column lets flatten mode also move row-level styles
					// along with the rows.
					bool isAllColumns = columnCount == worksheet._columnCount;
					IntervalArray<int> buffer = isFlatten ? new IntervalArray<int>() : null;
					SparseArray<IntervalArray<int>> cells = _cellStyles;
					int lastColumn = fromColumn - 1;
					int endColumn = fromColumn + columnCount - 1;
					int endRow = fromRow + rowCount - 1;
					// In flatten mode a full-width copy carries the row styles too, so that cells
					// inheriting them keep resolving the same way.
					if (isFlatten && isAllColumns && rowCount > 0)
						CopyInsideAnArray(_rowStyles, fromRow, toRow, rowCount);

					IntervalArray<int> cellColumnStyle;
					int columnIndex;
					long key = cells.NextNonEmptyQuickAccessKey(lastColumn, out cellColumnStyle, out columnIndex);
					// Columns whose source rows hold no runs are skipped, since they contribute
					// nothing to the target rows.
					while (key != -1L && columnIndex <= endColumn && cellColumnStyle.IsEmpty(fromRow, endRow))
						key = cells.NextNonEmptyQuickAccessKey(key, out cellColumnStyle, out columnIndex);

					while (key != -1L && columnIndex <= endColumn)
					{
						bool isChanged = false;
						if (isFlatten)
						{
							// The source rows gain references before being snapshotted into buffer
							// at their original row positions. Reading from the snapshot avoids
							// reading rows the copy has already overwritten when the source and
							// target rows overlap.
							targetStyleDataStorage.IncreaseRefCount(cellColumnStyle, fromRow, rowCount);
							IntervalArray<int>.Copy(cellColumnStyle, fromRow, buffer, fromRow, rowCount);
							// The count columnIndex - lastColumn covers the unstyled gap before
							// this column plus the column itself, so both receive row and column
							// style handling.
							int startColumn = lastColumn + 1;
							if (includeRowStyle)
							{
								if (isAllColumns)
									Fill(toRow, startColumn, rowCount, columnIndex - lastColumn, int.MinValue, false);
								else
									CopySourceEmptyCellStyles(fromRow, startColumn, targetStorage, toRow, startColumn, rowCount,
										columnIndex - lastColumn, true, false, true,
										ref mappedStyleDataIds, ref mappedStyleDataLength, false);
								// The fill may have rewritten cell columns, so the next column is
								// found by index instead of by key.
								isChanged = true;
							}
							else
								targetStorage.ClearInFlattenMode(toRow, startColumn, rowCount, columnIndex - lastColumn, false, false, false);

							// RemoveIf releases the target ids that the snapshot is about to
							// replace; CopyIgnoredEmpty then writes only the snapshot's non-empty
							// rows.
							targetStyleDataStorage.RemoveIf(cellColumnStyle, buffer, fromRow, toRow, rowCount);
							IntervalArray<int>.CopyIgnoredEmpty(buffer, fromRow, cellColumnStyle, toRow, rowCount);
							// When the column's style id is 0, CleanNormalStyle drops id 0 cells
							// that no row style needs masking.
							if (_columnStyles[columnIndex] == 0)
								CleanNormalStyle(cellColumnStyle, toRow, rowCount);
						}
						else
						{
							// Non-flatten: unstyled source columns before this one leave their
							// target rows cleared.
							if (lastColumn + 1 != columnIndex)
							{
								Fill(toRow, lastColumn + 1, rowCount, columnIndex - lastColumn - 1, int.MinValue, false);
								isChanged = true;
							}
							CopyInsideAnArray(cellColumnStyle, fromRow, toRow, rowCount);
						}

						lastColumn = columnIndex;
						if (isChanged)
							key = cells.NextNonEmptyQuickAccessKey(lastColumn, out cellColumnStyle, out columnIndex);
						else
							key = cells.NextNonEmptyQuickAccessKey(key, out cellColumnStyle, out columnIndex);
						// Skips any further columns whose source rows are empty, matching the skip
						// before the loop.
						while (key != -1L && columnIndex <= endColumn && cellColumnStyle.IsEmpty(fromRow, endRow))
							key = cells.NextNonEmptyQuickAccessKey(key, out cellColumnStyle, out columnIndex);
					}

					// Handles the source columns after the last styled one in the same way as the
					// gaps inside the loop.
					if (lastColumn < endColumn)
					{
						int startColumn = lastColumn + 1;
						if (isFlatten)
						{
							if (includeRowStyle)
							{
								if (isAllColumns)
									Fill(toRow, startColumn, rowCount, endColumn - lastColumn, int.MinValue, true);
								else
									CopySourceEmptyCellStyles(fromRow, startColumn, targetStorage, toRow, startColumn, rowCount,
										endColumn - lastColumn, true, false, true,
										ref mappedStyleDataIds, ref mappedStyleDataLength, clearEmptyCellColumnStyle);
							}
							else
								targetStorage.ClearInFlattenMode(toRow, startColumn, rowCount, endColumn - lastColumn, false, false, false);
						}
						else
							Fill(toRow, startColumn, rowCount, endColumn - lastColumn, int.MinValue, true);
					}
				}
				else if (fromColumn > toColumn)
					CopyRangeOfCellStyles(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount,
						ref mappedStyleDataIds, ref mappedStyleDataLength, true);
				else
					CopyRangeOfCellStylesBackward(fromRow, fromColumn, targetStorage, toRow, toColumn, rowCount, columnCount,
						ref mappedStyleDataIds, ref mappedStyleDataLength);
			}
			else
			{
				// Different storage: the target rectangle is prepared first, then each styled
				// source column is copied, reusing ids within one workbook and importing them
				// otherwise.
				bool isSameWorkbook = targetWorkbookStyleStorage == sourceWorkbookStyleStorage;
				SparseArray<IntervalArray<int>> targetCells = targetStorage._cellStyles;
				int[] mappedStyleDataIds = EmptyArray<int>.Instance;
				int mappedStyleDataLength = 0;
				// Column offset from source to target, applied to each source column index.
				int offset = toColumn - fromColumn;
				SparseArray<IntervalArray<int>> sourceCells = _cellStyles;
				int endColumn = fromColumn + columnCount - 1;
				int endRow = fromRow + rowCount - 1;

				// Flatten mode writes the source's inherited row and column styles into the target
				// first; otherwise the target rectangle is simply cleared.
				if (isFlatten)
					CopySourceEmptyCellStyles(fromRow, fromColumn, targetStorage, toRow, toColumn, rowCount, columnCount,
						true, true, true, ref mappedStyleDataIds, ref mappedStyleDataLength, clearEmptyCellColumnStyle);
				else
					targetStorage.Fill(toRow, toColumn, rowCount, columnCount, int.MinValue, true);

				IntervalArray<int> sourceCellColumnStyle;
				int columnIndex;
				long key = sourceCells.NextNonEmptyQuickAccessKey(fromColumn - 1, out sourceCellColumnStyle, out columnIndex);
				while (key != -1L && columnIndex <= endColumn)
				{
					int targetColumn = columnIndex + offset;
					IntervalArray<int> existingCellColumnStyle = targetCells[targetColumn];
					IntervalArray<int> targetCellColumnStyle = existingCellColumnStyle;
					// A column is skipped when the target has no array and the source rows hold no
					// runs, so no empty array is created.
					if (targetCellColumnStyle != null || !sourceCellColumnStyle.IsEmpty(fromRow, endRow))
					{
						if (targetCellColumnStyle == null)
							targetCellColumnStyle = new IntervalArray<int>();

						if (isSameWorkbook)
						{
							IntervalArray<int>.CopyIgnoredEmpty(sourceCellColumnStyle, fromRow, targetCellColumnStyle, toRow, rowCount);
							// A new target array is stored and its references added only if the
							// copy put data into it.
							if (existingCellColumnStyle == null)
							{
								if (targetCellColumnStyle.DataLength != 0)
								{
									targetStyleDataStorage.IncreaseRefCount(sourceCellColumnStyle, fromRow, rowCount);
									targetCells[targetColumn] = targetCellColumnStyle;
								}
							}
							else if (existingCellColumnStyle.DataLength == 0)
								targetCells[targetColumn] = null;
							else
								targetStyleDataStorage.IncreaseRefCount(sourceCellColumnStyle, fromRow, rowCount);
						}
						else
						{
							// Ids are translated through the mapping table, and references are
							// added inside CopyDifferentWorkbook.
							CopyDifferentWorkbook(sourceCellColumnStyle, fromRow, targetCellColumnStyle, targetColumn, toRow, rowCount,
								targetStorage, ref mappedStyleDataIds, ref mappedStyleDataLength, copyType);
							if (existingCellColumnStyle == null)
							{
								if (targetCellColumnStyle.DataLength != 0)
									targetCells[targetColumn] = targetCellColumnStyle;
							}
							else if (existingCellColumnStyle.DataLength == 0)
								targetCells[targetColumn] = null;
						}
					}
					key = sourceCells.NextNonEmptyQuickAccessKey(key, out sourceCellColumnStyle, out columnIndex);
				}

				// Each imported id received one extra reference for being in the mapping table; it
				// is released here so that only the cells actually holding the id keep references.
				for (int i = 0; i != mappedStyleDataLength; i++)
				{
					int mappedStyleDataId = mappedStyleDataIds[i];
					if (mappedStyleDataId != -1)
						targetStyleDataStorage.Remove(mappedStyleDataId, 1);
				}
			}

			Worksheet targetWorksheet = targetStorage._worksheet;
			// A clipboard paste onto a protected sheet clears the Locked flag on the pasted range.
			if (copyType == Worksheet.CopyType.ClipboardPaste && targetWorksheet.ProtectionMode != ProtectionMode.None)
			{
				var target = targetWorksheet.Range(toRow, toColumn, toRow + rowCount - 1, toColumn + columnCount - 1, true);
				target.CellStyle.SetLocked(false, false);
			}
			sourceWorkbookStyleStorage.IncreaseVersion();
		}

		/// <summary>
		/// Removes id 0 cell entries in rows row..row+rowCount-1 where no row style lies beneath,
		/// keeping them only where they mask a row style. Example: an id 0 run over rows 10..20
		/// with a row style on rows 14..15 clears rows 10..13 and 16..20, releasing 9 references in
		/// one call at the end.
		/// </summary>
		private void CleanNormalStyle(IntervalArray<int> cellColumnStyle, int row, int rowCount)
		{
			bool isCleared = false;
			int clearedCount = 0;
			int endRow = row + rowCount - 1;
			IntervalArray<int> rowStyles = _rowStyles;
			int index1, index2, styleDataId;
			int vectorIndex = cellColumnStyle.NextNonEmptyBlockByIndex(row - 1, out index1, out index2, out styleDataId);
			while (vectorIndex >= 0 && index1 <= endRow)
			{
				if (styleDataId == 0)
				{
					if (index2 > endRow)
						index2 = endRow;

					// tempRow tracks the last row already covered by a row style, so the rows
					// between row-style blocks can be cleared.
					int tempRow = index1 - 1;
					int rowIndex1, rowIndex2, rowStyleDataId;
					int rowVectorIndex = rowStyles.NextNonEmptyBlockByIndex(tempRow, out rowIndex1, out rowIndex2, out rowStyleDataId);
					while (rowVectorIndex >= 0 && rowIndex1 <= index2)
					{
						//processing the intervals not covered by row styles
						if (++tempRow < rowIndex1)
						{
							int count = rowIndex1 - tempRow;
							clearedCount += count;
							cellColumnStyle.ClearInternal(tempRow, count);
							isCleared = true;
						}
						// Rows under this row-style block keep their id 0 entries.
						tempRow = rowIndex2;
						rowVectorIndex = rowStyles.NextNonEmptyBlock(rowVectorIndex, out rowIndex1, out rowIndex2, out rowStyleDataId);
					}
					// Rows after the last row-style block, up to the run's clipped end, are
					// cleared too.
					if (++tempRow <= index2)
					{
						int count = index2 - tempRow + 1;
						clearedCount += count;
						cellColumnStyle.ClearInternal(tempRow, count);
						isCleared = true;
					}
				}

				// Once something has been cleared, the runs may have been restructured, so the
				// next run is found by row instead of by block index.
				if (isCleared)
					vectorIndex = cellColumnStyle.NextNonEmptyBlockByIndex(index2, out index1, out index2, out styleDataId);
				else
					vectorIndex = cellColumnStyle.NextNonEmptyBlock(vectorIndex, out index1, out index2, out styleDataId);
			}

			if (clearedCount != 0)
				_workbookStyleStorage._styleDatas.Remove(0, clearedCount);
		}

		/// <summary>
		/// In the flatten mode, do not remove empty styles. 
		/// Only remove cell styles. 
		/// </summary>
		internal void ClearInFlattenMode(
			int row,
			int column,
			int rowCount,
			int columnCount,
			bool overrideColumnStyle,
			bool overrideRowStyle,
			bool clearEmptyCellColumnStyle,
			bool fromRemoRowOrColumn = false)
		{
			// Skipped when fromRemoRowOrColumn is set. A range covering every row from row 0 also
			// clears the column-level styles of those columns, and a range covering every column
			// from column 0 also clears the row-level styles.
			if (!fromRemoRowOrColumn)
			{
				if (row == 0 && rowCount >= _worksheet._rowCount && columnCount > 0)
					Fill(-1, column, 1, columnCount, int.MinValue, clearEmptyCellColumnStyle);
				if (column == 0 && columnCount >= _worksheet._columnCount && rowCount > 0) 
					Fill(row, -1, rowCount, 1, int.MinValue, clearEmptyCellColumnStyle);
			}
			// Cell-level ids in the range are always cleared.
			Fill(row, column, rowCount, columnCount, int.MinValue, clearEmptyCellColumnStyle);

			if (!fromRemoRowOrColumn)
			{
				int endColumn = column + columnCount - 1;
				// overrideColumnStyle writes id 0 over cells under column styles. Flatten lookups
				// return a cell id before checking row or column styles, so id 0 stops the column
				// style from showing through.
				if (overrideColumnStyle)
				{
					int endRow = row + rowCount - 1;
					IntervalArray<int> vectorStyles = _columnStyles;
					int index1, index2, styleDataId;
					int vectorIndex = vectorStyles.NextNonEmptyBlockByIndex(
						column - 1, out index1, out index2, out styleDataId);
					while (vectorIndex >= 0 && index1 <= endColumn)
					{
						// With overrideRowStyle every row gets id 0; otherwise only rows without a
						// row style do, leaving the row style visible there.
						if (overrideRowStyle)
							Fill(row, index1, rowCount,
								Math.Min(index2, endColumn) - index1 + 1, 0, true);
						else
							FillCellStyleIfNotIntersectedRowStyles(row, index1, endRow, Math.Min(index2, endColumn),
								0);
						vectorIndex = vectorStyles.NextNonEmptyBlock(vectorIndex, out index1, out index2, out styleDataId);
					}
				}

				if (overrideRowStyle)
				{
					// endColumn is reused here to hold the last row of the range.
					endColumn = row + rowCount - 1;
					IntervalArray<int> vectorStyles = _rowStyles;
					int index1, index2, styleDataId;
					int vectorIndex = vectorStyles.NextNonEmptyBlockByIndex(
						row - 1, out index1, out index2, out styleDataId);
					while (vectorIndex >= 0 && index1 <= endColumn)
					{
						// Rows carrying a row style get id 0 across the whole column range so that
						// the row style is masked.
						Fill(index1, column, Math.Min(index2, endColumn) - index1 + 1, columnCount,
							0, true);
						vectorIndex = vectorStyles.NextNonEmptyBlock(vectorIndex, out index1, out index2, out styleDataId);
					}
				}
			}
		}

		/// <summary>
		/// Copies one array's runs from another storage into a target array, translating each
		/// source id through mappedStyleDataIds via Import. toColumn selects the target kind: row
		/// styles, column styles, or a cell column index.
		/// </summary>
		private void CopyDifferentWorkbook(
			IntervalArray<int> currentSourceArray, int fromRow,
			IntervalArray<int> targetArray, int toColumn, int toRow, int rowCount,
			WorksheetStyleStorage targetStorage, ref int[] mappedStyleDataIds, ref int mappedStyleDataLength,
			Worksheet.CopyType copyType = Worksheet.CopyType.General)
		{
			int offset = toRow - fromRow;
			int endRow = fromRow + rowCount - 1, index1;
			// Search from fromRow - 1 so that a run containing fromRow is found first.
			int vectorIndex = currentSourceArray.NextNonEmptyBlockByIndex(fromRow - 1, out index1, out int index2, out int styleDataId);
			if (vectorIndex >= 0 && index1 <= endRow)
			{
				StyleDataStorage targetStyleDataStorage = targetStorage._workbookStyleStorage._styleDatas;
				WorkbookStyleStorage sourceWorkbookStyleStorage = _workbookStyleStorage;
				StyleDataStorage sourceStyleDataStorage = sourceWorkbookStyleStorage._styleDatas;
				int styleDataLength = sourceStyleDataStorage._valuesLength;
				// Copies between different workbook sets ask FillCellsInFlattenMode to keep exact
				// ids, except when undoing.
				bool isDifferentWorkbookSet = sourceWorkbookStyleStorage._workbookSet
					!= targetStorage._workbookStyleStorage._workbookSet &&
					copyType != Worksheet.CopyType.Undoing;

				do
				{
					int mappedStyleDataId;
					// The table grows geometrically up to the source storage length. Example:
					// length 0 and id 5 with 40 source entries gives min(max(2, 6), 40) = 6 slots;
					// a later id 20 grows it to min(max(12, 21), 40) = 21.
					if (styleDataId >= mappedStyleDataLength)
					{
						int count = Math.Min(Math.Max(Math.Max(1, mappedStyleDataLength) << 1, styleDataId + 1), styleDataLength);
						Array.Resize(ref mappedStyleDataIds, count);
						for (int j = mappedStyleDataLength; j < mappedStyleDataIds.Length; j++)
							mappedStyleDataIds[j] = -1;
						mappedStyleDataLength = count;
						mappedStyleDataId = mappedStyleDataIds[styleDataId] = targetStyleDataStorage.Import(sourceStyleDataStorage, styleDataId);
						// One reference is added for the table's own hold on the imported id; Copy
						// releases it at the end.
						targetStyleDataStorage.IncreaseRefCount(mappedStyleDataId);
					}
					else if ((mappedStyleDataId = mappedStyleDataIds[styleDataId]) == -1)
					{
						mappedStyleDataIds[styleDataId] = mappedStyleDataId = targetStyleDataStorage.Import(sourceStyleDataStorage, styleDataId);
						targetStyleDataStorage.IncreaseRefCount(mappedStyleDataId);
					}

					// Runs are clipped at the last source row before filling.
					if (index2 > endRow)
						index2 = endRow;
					int fillCount = index2 - index1 + 1;

					switch (toColumn)
					{
						case COLUMN_INDEX_FOR_ROW_STYLES:
							targetArray.Fill(index1 + offset, fillCount, mappedStyleDataId);
							// Row styles take the mapped id over the shifted rows, with one
							// reference per row.
							targetStyleDataStorage.IncreaseRefCount(mappedStyleDataId, fillCount);
							break;
						case COLUMN_INDEX_FOR_COLUMN_STYLES:
							{
								// Id 0 is not written into column styles.
								if (mappedStyleDataId != 0)
								{
									targetArray.Fill(index1 + offset, fillCount, mappedStyleDataId);
									targetStyleDataStorage.IncreaseRefCount(mappedStyleDataId, fillCount);
								}
								break;
							}
						default:
							{
								// Cell columns go through FillCellsInFlattenMode, which counts the
								// references itself.
								targetStorage.FillCellsInFlattenMode(targetArray,
									toColumn, index1 + offset, fillCount, mappedStyleDataId, isDifferentWorkbookSet);
								break;
							}
					}
					vectorIndex = currentSourceArray.NextNonEmptyBlock(vectorIndex,	out index1, out index2, out styleDataId);
				} while (vectorIndex >= 0 && index1 <= endRow);
			}
		}

		/// <summary>
		/// Writes styleDataId into a cell column's rows only where it differs from what the rows
		/// would inherit anyway: the row style where a row has one, the column style elsewhere.
		/// Rows where they match are cleared so the inherited style shows through. keepExact forces
		/// writes in the rows after the last row style. Example: rows 0..9, a row style 7 on rows
		/// 3..4, a column style 9 and new id 9: rows 0..2 and 5..9 are cleared, rows 3..4 get 9,
		/// and 8 of the 10 up-front references are released.
		/// </summary>
		private void FillCellsInFlattenMode(
			IntervalArray<int> cellColumnStyle, int column, int row, int length, int styleDataId, bool keepExact)
		{
			int columnStyleId = int.MinValue;

			// The column style is fetched lazily, only when a row without a row style is met; a
			// column without a style counts as id 0.
			void GetColumnStyleId()
			{
				IntervalArray<int> columnStyles = _columnStyles;
				int quickAccessKey = columnStyles.GetQuickAccessKey(column);

				if (quickAccessKey >= 0)
					columnStyleId = columnStyles.GetValueFromQuickAccessKey(quickAccessKey);
				else
					columnStyleId = 0;
			}

			StyleDataStorage styleDataStorage = _workbookStyleStorage._styleDatas;
			// References for every row are added up front; the rows not written are released at
			// the end.
			styleDataStorage.IncreaseRefCount(styleDataId, length);

			int totalFillCount = 0;

			int index1, index2, styleDataId1, fillCount;
			IntervalArray<int> rowStyles = _rowStyles;
			// lastBlockEndRowIndex is the last row already handled, so rows between row-style
			// blocks are processed as column-inherited gaps.
			int lastBlockEndRowIndex = row - 1;
			int endRow = row + length - 1;
			int vectorIndex = rowStyles.NextNonEmptyBlockByIndex(lastBlockEndRowIndex, out index1, out index2, out styleDataId1);
			while (vectorIndex >= 0 && index1 <= endRow)
			{
				if (lastBlockEndRowIndex + 1 < index1)
				{
					lastBlockEndRowIndex = lastBlockEndRowIndex + 1;
					if (columnStyleId == int.MinValue)
						GetColumnStyleId();
					fillCount = index1 - lastBlockEndRowIndex;
					if (columnStyleId != styleDataId)
					{
						cellColumnStyle.Fill(lastBlockEndRowIndex, fillCount, styleDataId);
						totalFillCount += fillCount;
					}
					else
					{
						styleDataStorage.Remove(cellColumnStyle, lastBlockEndRowIndex, fillCount);
						cellColumnStyle.ClearInternal(lastBlockEndRowIndex, fillCount);
					}
				}
				// Rows under the row-style block are compared with the row style's id, clipped to
				// the requested rows.
				fillCount = Math.Min(index2, endRow) - index1 + 1;
				if (styleDataId1 != styleDataId)
				{
					cellColumnStyle.Fill(index1, fillCount, styleDataId);
					totalFillCount += fillCount;
				}
				else
				{
					styleDataStorage.Remove(cellColumnStyle, index1, fillCount);
					cellColumnStyle.ClearInternal(index1, fillCount);
				}
				lastBlockEndRowIndex = index2;
				vectorIndex = rowStyles.NextNonEmptyBlock(vectorIndex, out index1, out index2, out styleDataId1);
			}
			// Rows after the last row-style block inherit the column style; only here does
			// keepExact force a write.
			if ((lastBlockEndRowIndex = lastBlockEndRowIndex + 1) <= endRow)
			{
				if (columnStyleId == int.MinValue)
					GetColumnStyleId();
				fillCount = endRow - lastBlockEndRowIndex + 1;
				if (columnStyleId != styleDataId || keepExact)
				{
					cellColumnStyle.Fill(lastBlockEndRowIndex, fillCount, styleDataId);
					totalFillCount += fillCount;
				}
				else
				{
					styleDataStorage.Remove(cellColumnStyle, lastBlockEndRowIndex, fillCount);
					cellColumnStyle.ClearInternal(lastBlockEndRowIndex, fillCount);
				}
			}

			// Releases the references added up front for rows that were cleared instead of
			// written.
			if (totalFillCount != length)
				styleDataStorage.Remove(styleDataId, length - totalFillCount);
		}

		/// <summary>
		/// Same-storage cell copy that processes columns left to right, used when the target lies
		/// left of the source so each source column is read before any target column overwrites it.
		/// Unstyled source columns become cleared targets, or, in flatten mode, targets that
		/// receive the source's inherited row and column styles.
		/// </summary>
		private void CopyRangeOfCellStyles(
			int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount,
			ref int[] mappedStyleDataIds, ref int mappedStyleDataLength,
			bool clearEmptyCellColumnStyle)
		{
			WorkbookStyleStorage workbookStyleStorage = _workbookStyleStorage;
			bool isFlatten = workbookStyleStorage._styles.IsFlattenStyles;

			int destinationColumnBase = toColumn;
			// The equality flags turn off the override passes in CopySourceEmptyCellStyles when
			// source and target share a column or a row position.
			bool isColumnFromAndToEquals = fromColumn == toColumn;
			bool isRowFromAndToEquals = fromRow == toRow;
			StyleDataStorage styleDataStorage = workbookStyleStorage._styleDatas;

			int lastAddressColumn = fromColumn + columnCount - 1;

			int tempColumn = fromColumn - 1;
			IntervalArray<int> sourceCellColumnStyle;
			long key = _cellStyles.NextNonEmptyQuickAccessKey(tempColumn, out sourceCellColumnStyle, out tempColumn);
			IntervalArray<int> targetCellColumnStyle = null;

			//for case where source column has no empty column
			while (key != -1L && tempColumn <= lastAddressColumn)
			{
				// Source columns before the next styled one have no cell arrays and are handled as
				// one block before it.
				if (fromColumn < tempColumn)
				{
					int fillCount = tempColumn - fromColumn;
					if (isFlatten)
						CopySourceEmptyCellStyles(fromRow, fromColumn, this, toRow, toColumn, rowCount, fillCount,
							!isColumnFromAndToEquals, !isColumnFromAndToEquals, !isRowFromAndToEquals,
							ref mappedStyleDataIds, ref mappedStyleDataLength,
							clearEmptyCellColumnStyle);
					else
						Fill(toRow, toColumn, rowCount, fillCount, int.MinValue);
					fromColumn = tempColumn;
					toColumn += fillCount;
				}

				// The source rows gain references for the copy before the target rows are
				// released.
				styleDataStorage.IncreaseRefCount(sourceCellColumnStyle, fromRow, rowCount);

				targetCellColumnStyle = _cellStyles[toColumn];
				if (targetCellColumnStyle != null)
				{
					if (isFlatten)
					{
						// Flatten mode first lays down the column's inherited styles in the
						// target, then copies its own cell runs over them.
						CopySourceEmptyCellStyles(fromRow, fromColumn, this, toRow, toColumn, rowCount, 1,
							true, !isColumnFromAndToEquals, !isRowFromAndToEquals,
							ref mappedStyleDataIds, ref mappedStyleDataLength,
							clearEmptyCellColumnStyle);
						styleDataStorage.RemoveIf(targetCellColumnStyle, sourceCellColumnStyle, fromRow, toRow, rowCount);
						IntervalArray<int>.CopyIgnoredEmpty(sourceCellColumnStyle, fromRow, targetCellColumnStyle, toRow, rowCount);
						// The inherited-style pass may have removed the target array, so it is
						// stored again if it still holds runs.
						if (targetCellColumnStyle._elementCount != 0 && (_cellStyles[toColumn] == null))
							_cellStyles[toColumn] = targetCellColumnStyle;
					}
					else
					{
						// Non-flatten copy overwrites the target rows outright, so their old ids
						// are released first.
						styleDataStorage.Remove(targetCellColumnStyle, toRow, rowCount);
						IntervalArray<int>.Copy(sourceCellColumnStyle, fromRow, targetCellColumnStyle, toRow, rowCount);
					}
				}
				else
				{
					if (isFlatten)
					{
						CopySourceEmptyCellStyles(fromRow, fromColumn, this, toRow, toColumn, rowCount, 1,
							true, !isColumnFromAndToEquals, !isRowFromAndToEquals,
							ref mappedStyleDataIds, ref mappedStyleDataLength,
							clearEmptyCellColumnStyle);
						// The inherited-style pass may have created the target array, so it is
						// read again.
						bool isExist = (targetCellColumnStyle = _cellStyles[toColumn]) != null;

						if (isExist)
							styleDataStorage.RemoveIf(targetCellColumnStyle, sourceCellColumnStyle, fromRow, toRow, rowCount);
						else
							targetCellColumnStyle = new IntervalArray<int>();
						IntervalArray<int>.CopyIgnoredEmpty(sourceCellColumnStyle, fromRow, targetCellColumnStyle, toRow, rowCount);
						if (targetCellColumnStyle._elementCount != 0)
						{
							if (!isExist)
								_cellStyles[toColumn] = targetCellColumnStyle;
						}
						else if (isExist)
							_cellStyles[toColumn] = null;
					}
					else
					{
						_cellStyles[toColumn] = targetCellColumnStyle = new IntervalArray<int>();
						IntervalArray<int>.Copy(sourceCellColumnStyle, fromRow, targetCellColumnStyle, toRow, rowCount);
					}
				}

				// Source and target advance together by one column after each styled column.
				fromColumn += 1;
				toColumn += 1;
				// Search resumes from the column just processed rather than from the key, since
				// the writes may have changed the sparse array.
				key = _cellStyles.NextNonEmptyQuickAccessKey(tempColumn, out sourceCellColumnStyle, out tempColumn);
			}

			//for case where source column has at least one empty column
			if (fromColumn <= lastAddressColumn)
			{
				if (isFlatten)
				{
					CopySourceEmptyCellStyles(fromRow, fromColumn, this,
						toRow, toColumn, rowCount, lastAddressColumn - fromColumn + 1,
						!isColumnFromAndToEquals, !isColumnFromAndToEquals, !isRowFromAndToEquals,
						ref mappedStyleDataIds, ref mappedStyleDataLength,
						clearEmptyCellColumnStyle);
				}
				else
					Fill(toRow, toColumn, rowCount, lastAddressColumn - fromColumn + 1, int.MinValue);
			}

			if (isFlatten && clearEmptyCellColumnStyle)
			{
				// Removes destination columns left with no runs.
				Clean(destinationColumnBase, destinationColumnBase + columnCount - 1);
			}
		}

		/// <summary>
		/// Right-to-left version of CopyRangeOfCellStyles, used when the target lies right of the
		/// source, so each source column is read before a target column overwrites it. Columns are
		/// found with PreviousNonEmptyQuickAccessKey from the column after the range.
		/// </summary>
		private void CopyRangeOfCellStylesBackward(
			int fromRow,
			int fromColumn,
			WorksheetStyleStorage targetStorage,
			int toRow,
			int toColumn,
			int rowCount,
			int columnCount,
			ref int[] mappedStyleDataIds, 
			ref int mappedStyleDataLength)
		{
			WorkbookStyleStorage workbookStyleStorage = _workbookStyleStorage;
			bool isFlatten = workbookStyleStorage._styles.IsFlattenStyles;
			StyleDataStorage styleDataStorage = workbookStyleStorage._styleDatas;

			int lastAddressColumn = fromColumn + columnCount - 1;
			int targetLastColumnIndex = toColumn + columnCount - 1;

			int tempColumn = lastAddressColumn + 1;
			IntervalArray<int> sourceCellColumnStyle;
			long key = _cellStyles.PreviousNonEmptyQuickAccessKey(tempColumn, out sourceCellColumnStyle, out tempColumn);
			IntervalArray<int> targetCellColumnStyle = null;

			//for case where source column has no empty column
			while (key != -1L && tempColumn >= fromColumn)
			{
				// Unstyled source columns after the current one form a gap. Example:
				// lastAddressColumn 10 with the next styled column at 7 makes columns 8..10 a gap
				// of 3, and both ends then move left by 3.
				if (lastAddressColumn > tempColumn)
				{
					int fillCount = lastAddressColumn - tempColumn;
					if (isFlatten)
					{
						int tempToColumn = tempColumn + 1;
						CopySourceEmptyCellStylesBackward(
							fromRow,
							targetStorage,
							tempToColumn,
							toRow,
							tempToColumn + (toColumn - fromColumn),
							rowCount,
							fillCount,
							ref mappedStyleDataIds, ref mappedStyleDataLength);
					}
					else
						Fill(toRow, targetLastColumnIndex - fillCount + 1, rowCount, fillCount, int.MinValue);
					lastAddressColumn = tempColumn;
					targetLastColumnIndex -= fillCount;
				}

				// References for the copied rows are added before the target rows are released or
				// replaced.
				styleDataStorage.IncreaseRefCount(sourceCellColumnStyle, fromRow, rowCount);

				targetCellColumnStyle = _cellStyles[targetLastColumnIndex];
				if (targetCellColumnStyle != null)
				{
					if (isFlatten)
					{
						CopySourceEmptyCellStylesBackward(
							fromRow,
							targetStorage,
							lastAddressColumn,
							toRow,
							targetLastColumnIndex,
							rowCount,
							1, ref mappedStyleDataIds, ref mappedStyleDataLength);
						styleDataStorage.RemoveIf(targetCellColumnStyle,sourceCellColumnStyle, fromRow, toRow, rowCount);
						IntervalArray<int>.CopyIgnoredEmpty(sourceCellColumnStyle, fromRow, targetCellColumnStyle, toRow, rowCount);

						if (targetCellColumnStyle._elementCount != 0 && (_cellStyles[targetLastColumnIndex] == null))
							_cellStyles[targetLastColumnIndex] = targetCellColumnStyle;
					}
					else
					{
						styleDataStorage.Remove(targetCellColumnStyle, toRow, rowCount);
						IntervalArray<int>.Copy(sourceCellColumnStyle, fromRow, targetCellColumnStyle, toRow, rowCount);
					}
				}
				else
				{
					if (isFlatten)
					{
						CopySourceEmptyCellStylesBackward(
							fromRow,
							targetStorage,
							lastAddressColumn,
							toRow,
							targetLastColumnIndex,
							rowCount,
							1,
							ref mappedStyleDataIds, ref mappedStyleDataLength);
						// The inherited-style pass may have created or removed the target array,
						// so it is read again.
						targetCellColumnStyle = _cellStyles[targetLastColumnIndex];
						bool isExist = targetCellColumnStyle != null;

						if (isExist)
							styleDataStorage.RemoveIf(targetCellColumnStyle, sourceCellColumnStyle, fromRow, toRow, rowCount);
						else
							targetCellColumnStyle = new IntervalArray<int>();
						IntervalArray<int>.CopyIgnoredEmpty(sourceCellColumnStyle, fromRow, targetCellColumnStyle, toRow, rowCount);

						if (targetCellColumnStyle._elementCount != 0)
						{
							if (!isExist)
								_cellStyles[targetLastColumnIndex] = targetCellColumnStyle;
						}
						else if (isExist)
							_cellStyles[targetLastColumnIndex] = null;
					}
					else
					{
						targetCellColumnStyle = new IntervalArray<int>();
						IntervalArray<int>.Copy(sourceCellColumnStyle, fromRow, targetCellColumnStyle, toRow, rowCount);
						// A new target array is stored only when the copy gave it runs.
						if (targetCellColumnStyle._elementCount != 0)
							_cellStyles[targetLastColumnIndex] = targetCellColumnStyle;
					}
				}

				--lastAddressColumn;
				--targetLastColumnIndex;
				key = _cellStyles.PreviousNonEmptyQuickAccessKey(tempColumn, out sourceCellColumnStyle, out tempColumn);
			}

			//for case where source column has at least one empty column
			if (targetLastColumnIndex >= toColumn)
			{
				columnCount = targetLastColumnIndex - toColumn + 1;
				if (isFlatten)
				{
					CopySourceEmptyCellStylesBackward(
						fromRow,
						targetStorage,
						fromColumn,
						toRow,
						toColumn,
						rowCount,
						columnCount, ref mappedStyleDataIds, ref mappedStyleDataLength);
				}
				else
					Fill(toRow, toColumn, rowCount, columnCount, int.MinValue);
			}

			if (isFlatten)
				Clean(toColumn, toColumn + columnCount - 1);
		}

		/// <summary>
		/// Removes entries in columns column..column2 whose arrays hold no runs; after a removal
		/// the search resumes by index because the old key no longer points at an entry.
		/// </summary>
		internal void Clean(int column, int column2)
		{
			int tempColumn = column - 1;
			IntervalArray<int> targetCellColumnStyle;
			long key = _cellStyles.NextNonEmptyQuickAccessKey(tempColumn, out targetCellColumnStyle, out tempColumn);
			while (key != -1L && tempColumn <= column2)
			{
				if (targetCellColumnStyle._elementCount == 0)
				{
					_cellStyles[tempColumn] = null;
					key = _cellStyles.NextNonEmptyQuickAccessKey(tempColumn, out targetCellColumnStyle, out tempColumn);
				}
				else
					key = _cellStyles.NextNonEmptyQuickAccessKey(key, out targetCellColumnStyle, out tempColumn);
			}
		}

		/// <summary>
		/// Flatten-mode helper: gives target cells the styles the source cells inherit from column
		/// and row styles. includeColumnStyle copies the column part, and the override flags decide
		/// whether the target's own column or row styles are masked when it is cleared.
		/// clearEmptyCellColumnStyle removes emptied columns at the end.
		/// </summary>
		private void CopySourceEmptyCellStyles(
			int fromRow, 
			int fromColumn, 
			WorksheetStyleStorage targetStorage,
			int toRow, 
			int toColumn, 
			int rowCount, 
			int columnCount,
			bool includeColumnStyle, 
			bool overrideColumnStyle, 
			bool overrideRowStyle,
			ref int[] mappedStyleDataIds, 
			ref int mappedStyleDataLength,
			bool clearEmptyCellColumnStyle)
		{
			WorkbookStyleStorage targetWorkbookStyleStorage = targetStorage._workbookStyleStorage;
			StyleDataStorage targetStyleDataStorage = targetWorkbookStyleStorage._styleDatas;

			WorkbookStyleStorage sourceWorkbookStyleStorage = _workbookStyleStorage;
			StyleDataStorage sourceStyleDataStorage = sourceWorkbookStyleStorage._styleDatas;
			bool isDifferentWorkbook = sourceWorkbookStyleStorage != targetWorkbookStyleStorage;
			int styleDataLength = sourceWorkbookStyleStorage._styleDatas._valuesLength;

			int fromEndColumn = fromColumn + columnCount - 1;
			int toEndColumn = toColumn + columnCount - 1;
			int fromEndRow = fromRow + rowCount - 1;
			int toEndRow = toRow + rowCount - 1;
			// When source and target overlap in this storage, the copy goes through a scratch area
			// just past the sheet's current size.
			if (targetStorage == this
				&& toColumn <= fromEndColumn
				&& fromColumn <= toEndColumn
				&& toRow <= fromEndRow
				&& fromRow <= toEndRow)
			{
				Worksheet worksheet = _worksheet;
				// Full-height ranges use scratch columns: the column count is raised temporarily,
				// the source is copied there, the target is cleared, the scratch is copied into
				// the target and then cleared, and the count is restored.
				if (rowCount == worksheet._rowCount)
				{
					int columnCount1 = worksheet._columnCount;
					worksheet._columnCount = columnCount1 + columnCount;
					CopySourceEmptyCellStyles(0, fromColumn, this, 0, columnCount1, rowCount, columnCount,
						true, false, false, ref mappedStyleDataIds, ref mappedStyleDataLength,
						clearEmptyCellColumnStyle);
					ClearInFlattenMode(0, toColumn, rowCount, columnCount, overrideColumnStyle, overrideRowStyle, clearEmptyCellColumnStyle);
					CopyRangeOfCellStyles(0, columnCount1, 0, toColumn, rowCount, columnCount,
						ref mappedStyleDataIds, ref mappedStyleDataLength,
						clearEmptyCellColumnStyle);
					ClearInFlattenMode(0, columnCount1, rowCount, columnCount, overrideColumnStyle, overrideRowStyle, clearEmptyCellColumnStyle);
					worksheet._columnCount = columnCount1;
				}
				else
				{
					// Otherwise scratch rows are used the same way. Example: with 100 rows,
					// copying rows 10..19 onto 15..24 stages through rows 100..109. The scratch
					// row styles are cleared before the row count is restored.
					int rowCount1 = worksheet._rowCount;
					worksheet._rowCount = rowCount1 + rowCount;
					CopySourceEmptyCellStyles(fromRow, fromColumn, this, rowCount1, fromColumn, rowCount, columnCount,
						includeColumnStyle, false, overrideRowStyle,
						ref mappedStyleDataIds, ref mappedStyleDataLength,
						clearEmptyCellColumnStyle);
					ClearInFlattenMode(toRow, toColumn, rowCount, columnCount, overrideColumnStyle, overrideRowStyle, clearEmptyCellColumnStyle);
					Copy(rowCount1, fromColumn, this, toRow, toColumn, rowCount, columnCount, true, clearEmptyCellColumnStyle);
					ClearInFlattenMode(rowCount1, fromColumn, rowCount, columnCount, overrideColumnStyle, overrideRowStyle, clearEmptyCellColumnStyle);
					_rowStyles.ClearInternal(rowCount1, rowCount);
					worksheet._rowCount = rowCount1;
				}
			}
			else
			{
				// Non-overlapping case: the target rectangle is cleared first, masking its own
				// column or row styles as the flags request.
				targetStorage.
					ClearInFlattenMode(toRow, toColumn, rowCount, columnCount, overrideColumnStyle, overrideRowStyle, false);

				if (includeColumnStyle)
				{
					if (fromColumn != toColumn || targetStorage != this)
					{
						// When the range spans the target's full height, column styles stay as
						// column-level styles instead of being written into every cell.
						bool isOneColumnSituatton = rowCount ==
							targetStorage._worksheet._rowCount;

						#region copy for column styles

						IntervalArray<int> sourceVector = _columnStyles;
						int offset = toColumn - fromColumn;
						// Searching from fromColumn - 1 picks up a block that contains fromColumn.
						fromColumn -= 1;
						int index1, index2, styleDataId;
						int vectorIndex = sourceVector.NextNonEmptyBlockByIndex(fromColumn, out index1, out index2, out styleDataId);
						while (vectorIndex >= 0 && index1 <= fromEndColumn)
						{
							if (index2 > fromEndColumn)
								index2 = fromEndColumn;

							// Cross-workbook ids are translated with the same growing mapping
							// table as CopyDifferentWorkbook.
							if (isDifferentWorkbook)
							{
								if (styleDataId >= mappedStyleDataLength)
								{
									int count = Math.Min(Math.Max(Math.Max(1, mappedStyleDataLength) << 1, styleDataId + 1), styleDataLength);
									Array.Resize(ref mappedStyleDataIds, count);
									for (int j = mappedStyleDataLength; j < mappedStyleDataIds.Length; j++)
										mappedStyleDataIds[j] = -1;
									mappedStyleDataLength = count;

									int mappedStyleDataId = targetStyleDataStorage.Import(sourceStyleDataStorage, styleDataId);
									targetStyleDataStorage.IncreaseRefCount(mappedStyleDataId);
									mappedStyleDataIds[styleDataId] = mappedStyleDataId;

									styleDataId = mappedStyleDataId;
								}
								else
								{
									int mappedStyleDataId = mappedStyleDataIds[styleDataId];
									if (mappedStyleDataId == -1)
									{
										mappedStyleDataId = targetStyleDataStorage.Import(sourceStyleDataStorage, styleDataId);
										targetStyleDataStorage.IncreaseRefCount(mappedStyleDataId);
										mappedStyleDataIds[styleDataId] = mappedStyleDataId;
									}
									styleDataId = mappedStyleDataId;
								}
							}

							if (isOneColumnSituatton)
							{
								int columnIndex = index1 + offset;
								int columnSize = index2 - index1 + 1;

								// Clear empty cell columnstyle
								targetStorage.
									ClearInFlattenMode(0, columnIndex, rowCount, columnSize, false, false, true);

								// Copy columnStyle 
								targetStorage.
									Fill(-1, columnIndex, 1, columnSize, styleDataId, true);
								// Rows carrying a row style would otherwise win over the new
								// column style in flatten lookups, so those cells get the column
								// id too.
								targetStorage.
									FillCellStyleIfIntersectedRowStyles(columnIndex, columnSize, styleDataId);

								// The fills above may rewrite this storage's own arrays, so the
								// next block is found by column index.
								vectorIndex = sourceVector.NextNonEmptyBlockByIndex(index2, out index1, out index2, out styleDataId);
							}
							else
							{
								// References for every cell in the block are added once; each
								// target column then releases its old ids and is filled.
								targetStyleDataStorage.IncreaseRefCount(styleDataId, (long)(index2 - index1 + 1) * rowCount);
								int newCounter;
								do
								{
									IntervalArray<int> targetVector;
									int columnIndex = index1 + offset;
									// remove refCount for stored data
									if (targetStorage.GetCellColumnStyles(columnIndex, out targetVector))
										targetStyleDataStorage.Remove(targetVector, toRow, rowCount);
									targetVector.Fill(toRow, rowCount, styleDataId);
									newCounter = index1 + 1;
									index1 = newCounter;
								} while (newCounter <= index2);

								vectorIndex = sourceVector.NextNonEmptyBlock(vectorIndex, out index1, out index2, out styleDataId);
							}
						}
						#endregion copy for column styles
					}
					else
					{
						//in this area the source styles and target styles are identical items
						IntervalArray<int> vectorStyles = _rowStyles;
						IntervalArray<int> vectorStyles2 = _columnStyles;
						int index1, index2, styleDataId;
						int vectorIndex = vectorStyles2.NextNonEmptyBlockByIndex(fromColumn - 1, out index1, out index2, out styleDataId);
						while (vectorIndex >= 0 && index1 <= fromEndColumn)
						{
							int index12, index22, styleDataId2;
							int vectorIndex2 = vectorStyles.
								NextNonEmptyBlockByIndex(toRow - 1, out index12, out index22, out styleDataId2);
							while (vectorIndex2 >= 0 && index12 <= toEndRow)
							{
								Fill(
									index12,
									index1,
									Math.Min(index22, toEndRow) - index12 + 1,
									Math.Min(index2, fromEndColumn) - index1 + 1,
									styleDataId,
									false);
								vectorIndex2 = vectorStyles.
									NextNonEmptyBlock(vectorIndex2, out index12, out index22, out styleDataId2);
							}
							vectorIndex = vectorStyles2.
									NextNonEmptyBlock(vectorIndex, out index1, out index2, out styleDataId);
						}
					}
				}
				// Row styles are turned into cell styles after column styles, so rows carrying a
				// row style end with the row's id.
				CopyRowStylesToCellStyles(
					fromRow,
					targetStorage,
					toRow,
					toColumn,
					rowCount,
					columnCount,
					ref mappedStyleDataIds, ref mappedStyleDataLength);

				if (clearEmptyCellColumnStyle)
				{
					Clean(toColumn, toColumn + columnCount - 1);
				}
			}
		}

		/// <summary>
		/// Copies the source's row styles into the target rectangle. Full-width targets starting at
		/// column 0 keep them as row-level styles; a copy onto the same rows of this storage clears
		/// the cells under them so that the existing row style shows; other targets get the row id
		/// written into every target column.
		/// </summary>
		private void CopyRowStylesToCellStyles(
			int fromRow,
			WorksheetStyleStorage targetStorage,
			int toRow,
			int toColumn,
			int rowCount,
			int columnCount,
			ref int[] mappedStyleDataIds,
			ref int mappedStyleDataLength)
		{
			WorkbookStyleStorage targetWorkbookStyleStorage = targetStorage._workbookStyleStorage;
			StyleDataStorage targetStyleDataStorage = targetWorkbookStyleStorage._styleDatas;

			WorkbookStyleStorage sourceWorkbookStyleStorage = _workbookStyleStorage;
			StyleDataStorage sourceStyleDataStorage = sourceWorkbookStyleStorage._styleDatas;
			bool isDifferentWorkbook = sourceWorkbookStyleStorage != targetWorkbookStyleStorage;
			int styleDataLength = sourceWorkbookStyleStorage._styleDatas._valuesLength;

			// True when the target spans every column from column 0, so that the row style can
			// stay at row level.
			bool isSingleColumn = toColumn == 0 && columnCount == targetStorage._worksheet._columnCount;
			IntervalArray<int>[] cellColumnStyles = null;

			#region copy for row styles
			IntervalArray<int> styles = _rowStyles;
			IntervalArray<int> sourceVector = styles;
			int fromEndRow = fromRow + rowCount - 1;
			int index1, index2, styleDataId;
			int vectorIndex = sourceVector.
				NextNonEmptyBlockByIndex(fromRow - 1, out index1, out index2, out styleDataId);
			// Row offset from source to target.
			int offset = toRow - fromRow;
			while (vectorIndex >= 0 && index1 <= fromEndRow)
			{
				if (index2 > fromEndRow)
					index2 = fromEndRow;

				// Cross-workbook ids are translated with the same growing mapping table used by
				// the column-style copy.
				if (isDifferentWorkbook)
				{
					if (styleDataId >= mappedStyleDataLength)
					{
						int count = Math.Min(Math.Max(Math.Max(1, mappedStyleDataLength) << 1, styleDataId + 1), styleDataLength);
						Array.Resize(ref mappedStyleDataIds, count);
						for (int j = mappedStyleDataLength; j < mappedStyleDataIds.Length; j++)
							mappedStyleDataIds[j] = -1;
						mappedStyleDataLength = count;

						int mappedStyleDataId = targetStyleDataStorage.Import(sourceStyleDataStorage, styleDataId);
						targetStyleDataStorage.IncreaseRefCount(mappedStyleDataId);
						mappedStyleDataIds[styleDataId] = mappedStyleDataId;

						styleDataId = mappedStyleDataId;
					}
					else
					{
						int mappedStyleDataId = mappedStyleDataIds[styleDataId];
						if (mappedStyleDataId == -1)
						{
							mappedStyleDataId = targetStyleDataStorage.Import(sourceStyleDataStorage, styleDataId);
							targetStyleDataStorage.IncreaseRefCount(mappedStyleDataId);
							mappedStyleDataIds[styleDataId] = mappedStyleDataId;
						}
						styleDataId = mappedStyleDataId;
					}
				}

				int fillCount = index2 - index1 + 1;

				if (isSingleColumn)
				{
					int rowIndex = index1 + offset;

					// Clear empty cell rowStyle
					targetStorage.
						ClearInFlattenMode(rowIndex, 0, fillCount, columnCount, false, false, true);

					targetStyleDataStorage.IncreaseRefCount(styleDataId, fillCount);
					targetStorage._rowStyles.Fill(rowIndex, fillCount, styleDataId);

				}
				else if (offset == 0 && this == targetStorage)
				{
					FillCellStyleIfIntersectedRowStyles(index1 + offset, toColumn, index2 + offset,
								toColumn + columnCount - 1, int.MinValue);
				}
				else
				{
					if (cellColumnStyles == null)
					{
						// Target column arrays are fetched, or created, once for the whole call
						// and reused for every row block.
						cellColumnStyles = new IntervalArray<int>[columnCount];
						for (int i = 0; i != columnCount; ++i)
							targetStorage.GetCellColumnStyles(i + toColumn, out cellColumnStyles[i]);
					}

					// References for fillCount rows in every target column are added at once; each
					// column releases its old ids before being filled.
					targetStyleDataStorage.
						IncreaseRefCount(styleDataId, (long)fillCount * columnCount);

					int fillStart = index1 + offset;

					for (int i2 = 0; i2 != columnCount; ++i2)
					{
						IntervalArray<int> cellColumnStyle = cellColumnStyles[i2];
						targetStyleDataStorage.
							Remove(cellColumnStyle, fillStart, fillCount);
						cellColumnStyle.Fill(fillStart, fillCount, styleDataId);
					}
				}
				vectorIndex = sourceVector.NextNonEmptyBlock(vectorIndex, out index1, out index2, out styleDataId);
			}
			#endregion copy for row styles
		}

		/// <summary>
		/// Right-to-left counterpart of CopySourceEmptyCellStyles for targets to the right of the
		/// source. The target is cleared first, masking its own column styles when the column
		/// differs and its row styles when the row differs.
		/// </summary>
		private void CopySourceEmptyCellStylesBackward(
			int fromRow, 
			WorksheetStyleStorage targetStorage, 
			int fromColumn, 
			int toRow,
			int toColumn, 
			int rowCount, 
			int columnCount, 
			ref int[] mappedStyleDataIds, 
			ref int mappedStyleDataLength)
		{
			WorkbookStyleStorage targetWorkbookStyleStorage = targetStorage._workbookStyleStorage;
			StyleDataStorage targetStyleDataStorage = targetWorkbookStyleStorage._styleDatas;

			WorkbookStyleStorage sourceWorkbookStyleStorage = _workbookStyleStorage;
			StyleDataStorage sourceStyleDataStorage = sourceWorkbookStyleStorage._styleDatas;
			bool isDifferentWorkbook = sourceWorkbookStyleStorage != targetWorkbookStyleStorage;
			int styleDataLength = sourceWorkbookStyleStorage._styleDatas._valuesLength;

			// A full-height range keeps column styles at column level, as in the forward version.
			bool isOneRowSituation = rowCount ==
				targetStorage._worksheet._rowCount;
			bool clearEmptyFirst = fromColumn != toColumn || targetStorage != this;
			bool clearRowstyleFirst = fromRow != toRow || targetStorage != this;
			targetStorage.
				ClearInFlattenMode(toRow, toColumn, rowCount, columnCount, clearEmptyFirst, clearRowstyleFirst, false);
			int offset = toColumn - fromColumn;


			#region copy for column styles
			IntervalArray<int> sourceVector = _columnStyles;
			int index1, index2, styleDataId;
			// Blocks are visited from the right end; a block starting before fromColumn is clipped
			// at index1.
			int vectorIndex = sourceVector.PreviousNonEmptyBlockByIndex(fromColumn + columnCount, out index1,
				out index2, out styleDataId);
			while (vectorIndex >= 0 && index2 >= fromColumn)
			{
				if (index1 < fromColumn)
					index1 = fromColumn;

				if (isDifferentWorkbook)
				{
					if (styleDataId >= mappedStyleDataLength)
					{
						int count = Math.Min(Math.Max(Math.Max(1, mappedStyleDataLength) << 1, styleDataId + 1), styleDataLength);
						Array.Resize(ref mappedStyleDataIds, count);
						for (int j = mappedStyleDataLength; j < mappedStyleDataIds.Length; j++)
							mappedStyleDataIds[j] = -1;
						mappedStyleDataLength = count;

						int mappedStyleDataId = targetStyleDataStorage.Import(sourceStyleDataStorage, styleDataId);
						targetStyleDataStorage.IncreaseRefCount(mappedStyleDataId);
						mappedStyleDataIds[styleDataId] = mappedStyleDataId;

						styleDataId = mappedStyleDataId;
					}
					else
					{
						int mappedStyleDataId = mappedStyleDataIds[styleDataId];
						if (mappedStyleDataId == -1)
						{
							mappedStyleDataId = targetStyleDataStorage.Import(sourceStyleDataStorage, styleDataId);
							targetStyleDataStorage.IncreaseRefCount(mappedStyleDataId);
							mappedStyleDataIds[styleDataId] = mappedStyleDataId;
						}
						styleDataId = mappedStyleDataId;
					}
				}

				if (isOneRowSituation)
				{
					int columnIndex = index1 + offset;
					int columnSize = index2 - index1 + 1;

					// The column style is stored at column level, and the cells under row styles
					// get it so that the row style does not win.
					targetStorage.
						Fill(-1, columnIndex, 1, columnSize, styleDataId, true);
					targetStorage.
						FillCellStyleIfIntersectedRowStyles(columnIndex, columnSize, styleDataId);
				}
				else
				{
					// Same per-cell write as the forward version: references for the whole block
					// are added, then each column releases its old ids and is filled.
					targetStyleDataStorage.IncreaseRefCount(styleDataId, (long)(index2 - index1 + 1) * rowCount);
					int newCounter;
					do
					{
						IntervalArray<int> targetVector;
						int columnIndex = index1 + offset;
						// remove refCount for stored data
						if (targetStorage.GetCellColumnStyles(columnIndex, out targetVector))
							targetStyleDataStorage.Remove(targetVector, toRow, rowCount);
						targetVector.Fill(toRow, rowCount, styleDataId);
						newCounter = index1 + 1;
						index1 = newCounter;
					} while (newCounter <= index2);
				}
				vectorIndex = sourceVector.PreviousNonEmptyBlock(vectorIndex, out index1, out index2, out styleDataId);
			}
			#endregion copy for column styles

			// Row styles are applied last so rows carrying a row style end with its id.
			CopyRowStylesToCellStyles(
				fromRow,
				targetStorage,
				toRow,
				toColumn,
				rowCount,
				columnCount,
				ref mappedStyleDataIds, ref mappedStyleDataLength);
		}

		/// <summary>
		/// Starts the exporter's walk over row-style blocks. When there are no blocks, or data-only
		/// export is requested, it returns false with both indexes at int.MaxValue as an end
		/// marker.
		/// </summary>
		public virtual bool Export_FirstNonEmptyRowBlock(
			ExportContext context, out int styleRowIndex, out int styleRowEndIndex, out int rStyleDataId)
		{
			var rowStyles = _rowStyles;
			if (rowStyles._elementCount == 0 || context.Options.HasFlag(ExportOptions.DataOnly))
			{
				styleRowIndex = styleRowEndIndex = int.MaxValue;
				rStyleDataId = 0;
				return false;
			}
			styleRowIndex = rowStyles._startIndexes[0];
			styleRowEndIndex = rowStyles._endIndexes[0];
			rStyleDataId = rowStyles._values[0];
			return true;
		}

		/// <summary>
		/// Advances the exporter's row-block cursor and returns the new index for the next call.
		/// Past the last block, the indexes become int.MaxValue and the id 0. The rowIndex argument
		/// is not read.
		/// </summary>
		internal virtual int Export_NextNonEmptyRowBlock(
			int styleRowBlockIndex,
			out int styleRowIndex,
			out int styleRowEndIndex,
			out int rStyleDataId,
			int rowIndex)
		{
			var rowStyles = _rowStyles;
			if (++styleRowBlockIndex == rowStyles._elementCount)
			{
				styleRowIndex = styleRowEndIndex = int.MaxValue;
				rStyleDataId = 0;
			}
			else
			{
				styleRowIndex = rowStyles._startIndexes[styleRowBlockIndex];
				styleRowEndIndex = rowStyles._endIndexes[styleRowBlockIndex];
				rStyleDataId = rowStyles._values[styleRowBlockIndex];
			}
			return styleRowBlockIndex;
		}

		/// <summary>
		/// Callers must know at least one row block exists; with none, the index used here is -1.
		/// </summary>
		public virtual int Export_LastNonEmptyRowIndex()
		{
			var rowStyles = _rowStyles;
			return rowStyles._endIndexes[rowStyles._elementCount - 1];
		}

		public virtual IntervalArray<int> Export_GetColumnStyles(ExportContext context)
		{
			// Data-only export sees an empty column-style array instead of the real one.
			return context.Options.HasFlag(ExportOptions.DataOnly) ? new IntervalArray<int>() : _columnStyles;
		}

		public virtual IntervalArray<int>[] Export_GetCellStyles(
			IntervalArray<int>[] cellStyleDatas, int rowOffset, int columnOffset, int rowCount, int columnCount,
			ExportContext context)
		{
			// Data-only export gets an array of nulls of the same length, so no cell styles are
			// written.
			if (context.Options.HasFlag(ExportOptions.DataOnly))
				return new IntervalArray<int>[cellStyleDatas.Length];
			RenderCellStyles(_cellStyles, cellStyleDatas, rowOffset, columnOffset, rowCount, columnCount);
			return cellStyleDatas;
		}

		/// <summary>
		/// Fills one export entry from a cell column's block at blockIndex; past the last block,
		/// RowIndex is set to int.MaxValue as the end marker.
		/// </summary>
		internal virtual void Export_GetCellStyleBlock(
			ref WorksheetExporter.ExportData exportData,
			ref WorksheetExporter.ExportIndexEntry exportIndexEntry,
			IntervalArray<int> cellColumnStyles,
			int blockIndex)
		{
			if (blockIndex >= cellColumnStyles._elementCount)
			{
				exportIndexEntry.RowIndex = int.MaxValue;
				return;
			}

			exportIndexEntry.EntryRawIndex = blockIndex;
			exportIndexEntry.RowIndex = cellColumnStyles._startIndexes[blockIndex];
			exportIndexEntry.EndRowIndex = cellColumnStyles._endIndexes[blockIndex];
			int id = cellColumnStyles._values[blockIndex];
			exportIndexEntry.Id = id;
			// Id 0 exports no text; other ids are written as invariant-culture numbers.
			exportIndexEntry.Text = id == 0 ? null :
				id.ToString(SpreadsheetHelper.InvariantCultureInfo);
		}

		/// <summary>
		/// Move cell styles backward.
		/// </summary>
		/// <param name="fromRow">From row.</param>
		/// <param name="fromColumn">From column.</param>
		/// <param name="toRow">To row.</param>
		/// <param name="toColumn">To column.</param>
		/// <param name="rowCount">Row count.</param>
		/// <param name="columnCount">Column count.</param>
		private void MoveCellStylesBackward(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
		{
			WorkbookStyleStorage workbookStyleStorage = _workbookStyleStorage;
			IntervalArray<int> columnStyles = _columnStyles;

			bool isFlatten = workbookStyleStorage._styles.IsFlattenStyles;


			// Column offset from source to destination, used when mapping each source column.
			int offset = toColumn - fromColumn;

			// True when the move spans every row, in which case the source columns' own column
			// styles are dropped as their cells move.
			bool isOneRowSituation = rowCount == _worksheet._rowCount;

			int[] mappedStyleDataIds = null;
			int mappedStyleDataLength = 0;

			int lastAddressColumn = fromColumn + columnCount - 1;

			int tempColumn = lastAddressColumn + 1;
			IntervalArray<int> sourceCellColumnStyle;
			// The walk starts at the right end so that each source column is moved before a
			// destination column overwrites it.
			long key = _cellStyles.PreviousNonEmptyQuickAccessKey(tempColumn, out sourceCellColumnStyle, out tempColumn);
			if (tempColumn != -1 && tempColumn >= fromColumn)
			{
				int destLastColumn = toColumn + columnCount - 1;
				IntervalArray<int> destinationCellColumnStyle = null;
				StyleDataStorage sourceStyleDataStorage = _workbookStyleStorage._styleDatas;

				while (tempColumn != -1 && tempColumn >= fromColumn)
				{
					// Unstyled source columns between the current one and the last handled one are
					// moved as a block.
					if (lastAddressColumn > tempColumn)
					{
						int emptyColumnCount = lastAddressColumn - tempColumn;
						// The count passed includes the current column itself along with the
						// unstyled columns after it.
						if (isFlatten)
							CopySourceEmptyCellStylesBackward(
								fromRow, this, tempColumn, toRow, tempColumn + offset,
								rowCount, emptyColumnCount + 1,
								ref mappedStyleDataIds, ref mappedStyleDataLength);
						else
							Fill(toRow, tempColumn + 1 + offset, rowCount, emptyColumnCount, int.MinValue);
						lastAddressColumn = tempColumn;
						destLastColumn -= emptyColumnCount;
					}
					else if (isFlatten)
						CopySourceEmptyCellStylesBackward(
							fromRow, this, tempColumn, toRow, tempColumn + offset,
							rowCount, 1,
							ref mappedStyleDataIds, ref mappedStyleDataLength);

					destinationCellColumnStyle = _cellStyles[destLastColumn];

					if (destinationCellColumnStyle == null)
						_cellStyles[destLastColumn] = destinationCellColumnStyle
							= new IntervalArray<int>();
					else
					{
						// In flatten mode the destination rows were already cleared, and their
						// references released, by the inherited-style pass above.
						if (!isFlatten)
							sourceStyleDataStorage.Remove(destinationCellColumnStyle, toRow, rowCount);
					}

					if (isFlatten)
					{
						// Flatten moves copy the non-empty runs and then empty the source rows
						// instead of moving the runs.
						IntervalArray<int>.
							CopyIgnoredEmpty(sourceCellColumnStyle, fromRow, destinationCellColumnStyle, toRow, rowCount);
						sourceCellColumnStyle.ClearInternal(fromRow, rowCount);

						if (isOneRowSituation)
						{
							// With a full-height move the source column's column style goes away
							// as well.
							sourceStyleDataStorage.Remove(columnStyles, tempColumn, 1);
							columnStyles.ClearInternal(tempColumn, 1);
						}
					}
					else
						IntervalArray<int>.
							Move(sourceCellColumnStyle, fromRow, destinationCellColumnStyle, toRow, rowCount);

					// Emptied arrays are removed; because the sparse array changed, the next
					// search starts from a column index rather than from the old key.
					if (sourceCellColumnStyle._elementCount == 0)
					{
						//If the left side is empty.

						_cellStyles[lastAddressColumn] = null;

						if (destinationCellColumnStyle._elementCount == 0)
							_cellStyles[destLastColumn] = null;
						key = _cellStyles.
							PreviousNonEmptyQuickAccessKey(lastAddressColumn, out sourceCellColumnStyle, out tempColumn);

						lastAddressColumn--;
						destLastColumn--;
					}
					else if (destinationCellColumnStyle._elementCount == 0)
					{
						//or if the right side is empty.
						_cellStyles[destLastColumn] = null;
						key = _cellStyles.
							PreviousNonEmptyQuickAccessKey(lastAddressColumn, out sourceCellColumnStyle, out tempColumn);

						lastAddressColumn--;
						destLastColumn--;
					}
					else
					{
						--lastAddressColumn;
						--destLastColumn;
						key = _cellStyles.PreviousNonEmptyQuickAccessKey(key, out sourceCellColumnStyle, out tempColumn);
					}
				}

				// Unstyled source columns at the left end are handled as one block.
				if (lastAddressColumn >= fromColumn)
				{
					if (isFlatten)
						CopySourceEmptyCellStylesBackward(
							fromRow, this, fromColumn, toRow, toColumn,
							rowCount, lastAddressColumn - fromColumn + 1,
							ref mappedStyleDataIds, ref mappedStyleDataLength);
					else
						Fill(toRow, toColumn, rowCount, lastAddressColumn - fromColumn + 1, int.MinValue);
				}
			}
			else if (isFlatten)
			{
				Worksheet worksheet = _worksheet;
				// No source column holds cell arrays. For a full-height move, only the destination
				// columns outside the source are cleared, and the column-style array is moved as a
				// block. Example: moving columns 2..4 to 4..6 clears columns 5..6.
				if (rowCount == worksheet._rowCount)
				{
					//When all the rows are moved and the left area is cleared only.
					int destEndColumn = toColumn + columnCount;
					int destStartColumn = fromColumn + columnCount;
					if (destStartColumn < toColumn)
						destStartColumn = toColumn;
					ClearInFlattenMode(0, destStartColumn, rowCount, destEndColumn - destStartColumn, true, false, true);

					MoveVectorFlattenStyles(_columnStyles, fromColumn, toColumn, columnCount);
				}
				else if (columnCount == worksheet._columnCount)
				{
					//When all the columns are moved and the upper area is cleared only.
					int endRow = toRow + rowCount;
					// Moving up clears from toRow to just before fromRow, or to the destination's
					// end if that comes first.
					if (toRow < fromRow)
					{
						if (endRow > fromRow)
							endRow = fromRow;

						ClearInFlattenMode(toRow, 0, endRow - toRow, columnCount, false, true, true);
					}
					else
					{
						// Moving down clears from the later of the source's end and toRow up to
						// the destination's end.
						int endRow2 = fromRow + rowCount;
						int startRow = endRow2 > toRow ? endRow2 : toRow;
						ClearInFlattenMode(startRow, 0, endRow - startRow, columnCount, false, true, true);
					}

					MoveVectorFlattenStyles(_rowStyles, fromRow, toRow, rowCount);
				}
				else
				{
					CopySourceEmptyCellStylesBackward(
						fromRow, this, fromColumn, toRow, toColumn, rowCount, columnCount,
						ref mappedStyleDataIds, ref mappedStyleDataLength);
				}
			}
			else
				Fill(toRow, toColumn, rowCount, columnCount, int.MinValue);

			if (isFlatten)
			{
				int destEndColumn = toColumn + columnCount - 1;
				int endColumn = fromColumn + columnCount - 1;
				// Disjoint, non-adjacent ranges are cleaned separately; otherwise one span
				// covering both is cleaned.
				if (fromColumn > destEndColumn + 1 || toColumn > endColumn + 1)
				{
					Clean(fromColumn, endColumn);
					Clean(toColumn, destEndColumn);
				}
				else
					Clean(Math.Min(fromColumn, toColumn), Math.Max(endColumn, destEndColumn));
			}
		}

		/// <summary>
		/// Left-to-right counterpart of MoveCellStylesBackward, used when the destination lies left
		/// of the source.
		/// </summary>
		private void MoveCellStyles(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount, bool clearEmptyCellColumnStyle)
		{
			WorkbookStyleStorage workbookStyleStorage = _workbookStyleStorage;
			IntervalArray<int> columnStyles = _columnStyles;

			bool isFlatten = workbookStyleStorage._styles.IsFlattenStyles;


			// The starting columns are kept because fromColumn and toColumn advance during the
			// walk and the final cleaning needs the original ranges.
			int fromColumnBase = fromColumn;
			int destinationColumnBase = toColumn;
			bool isColumnFromAndToEquals = fromColumn == toColumn;
			bool isRowFromAndToEquals = fromRow == toRow;
			bool isOneRowSituation = rowCount == _worksheet._rowCount;

			int[] mappedStyleDataIds = null;
			int mappedStyleDataLength = 0;

			int tempColumn = fromColumn - 1;
			IntervalArray<int> sourceCellColumnStyle;
			long key = _cellStyles.NextNonEmptyQuickAccessKey(tempColumn, out sourceCellColumnStyle, out tempColumn);
			StyleDataStorage sourceStyleDataStorage = _workbookStyleStorage._styleDatas;

			int lastAddressColumn = fromColumn + columnCount - 1;
			if (tempColumn != -1 && tempColumn <= lastAddressColumn)
			{
				IntervalArray<int> destinationCellColumnStyle;
				
				while (tempColumn != -1 && tempColumn <= lastAddressColumn)
				{
					if (fromColumn < tempColumn)
					{
						// Unstyled source columns before the current one are moved as a block; the
						// count passed to CopySourceEmptyCellStyles also includes the current
						// column.
						int emptyColumnCount = tempColumn - fromColumn;
						if (isFlatten)
							CopySourceEmptyCellStyles(fromRow, fromColumn, this, toRow, toColumn,
								rowCount, emptyColumnCount + 1,
								!isColumnFromAndToEquals, !isColumnFromAndToEquals, !isRowFromAndToEquals,
								ref mappedStyleDataIds, ref mappedStyleDataLength,
								clearEmptyCellColumnStyle);
						else
							Fill(toRow, toColumn, rowCount, emptyColumnCount, int.MinValue);
						fromColumn = tempColumn;
						toColumn += emptyColumnCount;
					}
					else if (isFlatten)
						CopySourceEmptyCellStyles(fromRow, fromColumn, this, toRow, toColumn,
							rowCount, 1,
							!isColumnFromAndToEquals, !isColumnFromAndToEquals, !isRowFromAndToEquals,
							ref mappedStyleDataIds, ref mappedStyleDataLength,
							clearEmptyCellColumnStyle);

					destinationCellColumnStyle = _cellStyles[toColumn];

					if (destinationCellColumnStyle == null)
						_cellStyles[toColumn] = destinationCellColumnStyle
							= new IntervalArray<int>();

					if (isFlatten)
					{
						// Flatten moves copy the non-empty runs and then empty the source rows.
						IntervalArray<int>.
							CopyIgnoredEmpty(sourceCellColumnStyle, fromRow, destinationCellColumnStyle, toRow, rowCount);
						sourceCellColumnStyle.ClearInternal(fromRow, rowCount);

						if (isOneRowSituation)
						{
							sourceStyleDataStorage.Remove(columnStyles, tempColumn, 1);
							columnStyles.ClearInternal(tempColumn, 1);
						}
					}
					else
					{
						// Non-flatten moves release the destination rows before the runs are moved
						// over them.
						sourceStyleDataStorage.
							Remove(destinationCellColumnStyle, toRow, rowCount);
						IntervalArray<int>.
							Move(sourceCellColumnStyle, fromRow, destinationCellColumnStyle, toRow, rowCount);
					}

					// Emptied arrays are removed, and the search resumes from a column index
					// because the sparse array changed.
					if (sourceCellColumnStyle._elementCount == 0)
					{
						//If the left side is empty.

						_cellStyles[fromColumn] = null;

						if (destinationCellColumnStyle._elementCount == 0)
							_cellStyles[toColumn] = null;
						key = _cellStyles.
							NextNonEmptyQuickAccessKey(fromColumn, out sourceCellColumnStyle, out tempColumn);

						fromColumn++;
						toColumn++;

					}
					else if (destinationCellColumnStyle._elementCount == 0)
					{
						//or if the right side is empty.
						_cellStyles[toColumn] = null;
						key = _cellStyles.
							NextNonEmptyQuickAccessKey(fromColumn, out sourceCellColumnStyle, out tempColumn);

						fromColumn++;
						toColumn++;
					}
					else
					{
						fromColumn++;
						toColumn++;
						key = _cellStyles.
							NextNonEmptyQuickAccessKey(key, out sourceCellColumnStyle, out tempColumn);
					}
				}

				if (fromColumn <= lastAddressColumn)
				{
					if (isFlatten)
						CopySourceEmptyCellStyles(fromRow, fromColumn, this, toRow, toColumn, rowCount,
							lastAddressColumn - fromColumn + 1,
							!isColumnFromAndToEquals, !isColumnFromAndToEquals, !isRowFromAndToEquals,
							ref mappedStyleDataIds, ref mappedStyleDataLength,
							clearEmptyCellColumnStyle);
					else
						Fill(toRow, toColumn, rowCount, lastAddressColumn - fromColumn + 1, int.MinValue);
				}
			}
			else if (isFlatten)
			{
				Worksheet worksheet = _worksheet;
				// Full-height move with no cell arrays: destination columns left of the source are
				// cleared. Example: moving columns 5..7 to 2..4 clears columns 2..4 because the
				// cap at fromColumn is 5.
				if (rowCount == worksheet._rowCount)
				{
					//When all the rows are moved and the left area is cleared only.
					int destEndColumn = toColumn + columnCount;
					int endColumn = fromColumn;
					if (destEndColumn > endColumn)
						destEndColumn = endColumn;
					ClearInFlattenMode(0, toColumn, rowCount, destEndColumn - toColumn, true, false, true);

					// The column-style array itself is then moved as a block.
					MoveVectorFlattenStyles(_columnStyles, fromColumn, toColumn, columnCount);
				}
				else if (columnCount == worksheet._columnCount)
				{
					//When all the columns are moved and the upper area is cleared only.
					int endRow = toRow + rowCount;
					if (toRow < fromRow)
					{
						if (endRow > fromRow)
							endRow = fromRow;

						ClearInFlattenMode(toRow, 0, endRow - toRow, columnCount, false, true, true);
					}
					else
					{
						int endRow2 = fromRow + rowCount;
						int startRow = endRow2 > toRow ? endRow2 : toRow;
						ClearInFlattenMode(startRow, 0, endRow - startRow, columnCount, false, true, true);
					}

					MoveVectorFlattenStyles(_rowStyles, fromRow, toRow, rowCount);
				}
				else
				{
					CopySourceEmptyCellStyles(fromRow, fromColumn, this, toRow, toColumn, rowCount, columnCount,
						!isColumnFromAndToEquals, !isColumnFromAndToEquals, !isRowFromAndToEquals,
						ref mappedStyleDataIds, ref mappedStyleDataLength,
						clearEmptyCellColumnStyle);
				}
			}
			else
				Fill(toRow, toColumn, rowCount, columnCount, int.MinValue);

			if (isFlatten)
			{
				int destEndColumn = destinationColumnBase + columnCount - 1;
				int endColumn = fromColumnBase + columnCount - 1;
				if (fromColumnBase > destEndColumn + 1 || destinationColumnBase > endColumn + 1)
				{
					Clean(fromColumnBase, endColumn);
					Clean(destinationColumnBase, destEndColumn);
				}
				else
					Clean(Math.Min(fromColumnBase, destinationColumnBase), Math.Max(endColumn, destEndColumn));
			}
		}

		/// <summary>
		/// Moves a block of a row- or column-style array. Disjoint ranges copy the block over the
		/// target and clear the source. Overlapping ranges remove the slots the block will newly
		/// cover and insert as many empty slots at the other end. Example: moving 2..7 to 5..10
		/// removes 8..10 and inserts 3 empty slots at 2, leaving the block at 5..10 and rows 2..4
		/// empty.
		/// </summary>
		private void MoveVectorFlattenStyles(IntervalArray<int> vectorStyles, int fromIndex, int toIndex, int count)
		{
			StyleDataStorage styleDataStorage = _workbookStyleStorage._styleDatas;
			int first, fillFirst;
			if (fromIndex < toIndex)
			{
				if (fromIndex + count <= toIndex)
				{
					IntervalArray<int>.Copy(vectorStyles, fromIndex, 
						vectorStyles, toIndex, count);

					styleDataStorage.IncreaseRefCount(vectorStyles, toIndex, count);
					styleDataStorage.Remove(vectorStyles, toIndex, count);
					vectorStyles.ClearInternal(fromIndex, count);
				}
				else
				{
					// first is how far the block moves; fillFirst is the start of the slots it
					// newly covers past its old end.
					first = toIndex - fromIndex;
					fillFirst = toIndex + count - first;
					styleDataStorage.Remove(vectorStyles, fillFirst, first);
					vectorStyles.RemoveRange(fillFirst, first);
					vectorStyles.InsertRange(fromIndex, first);
				}
			}
			else if (toIndex + count <= fromIndex)
			{
				IntervalArray<int>.Copy(vectorStyles, fromIndex,
						vectorStyles, toIndex, count);

				styleDataStorage.IncreaseRefCount(vectorStyles, toIndex, count);
				styleDataStorage.Remove(vectorStyles, toIndex, count);
				vectorStyles.ClearInternal(fromIndex, count);
			}
			else
			{
				// Moving back: slots toIndex..fromIndex-1 are removed and as many empty slots are
				// inserted just after the block's new end. Example: 5..10 to 2..7 removes 2..4 and
				// inserts at 8.
				first = fromIndex - toIndex;
				styleDataStorage.Remove(vectorStyles, toIndex, first);
				vectorStyles.RemoveRange(toIndex, first);
				vectorStyles.InsertRange(toIndex + count, first);
			}
		}

		/// <summary>
		/// Exchanges two equal-size cell rectangles in this storage column by column. Overlapping
		/// rectangles go to SwapOverlappedRanges. Otherwise both sides' styled columns are walked
		/// in parallel by their offset from the range start.
		/// </summary>
		private void SwapRangeOfCellStyles(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
		{
			int fromEndColumn = fromColumn + columnCount - 1;
			int tempColumn = fromColumn - 1;
			IntervalArray<int> fromVector;
			long fromKey = _cellStyles.NextNonEmptyQuickAccessKey(tempColumn, out fromVector, out tempColumn);

			bool fromIsExist = (fromKey != -1L && tempColumn <= fromEndColumn);

			int endColumn = toColumn + columnCount - 1;
			int column = toColumn - 1;
			IntervalArray<int> toVector;
			long key = _cellStyles.NextNonEmptyQuickAccessKey(column, out toVector, out column);

			bool isExist = (key != -1L && column <= endColumn);

			// The rectangles overlap unless they are separated by columns or by rows.
			if (!(fromColumn > endColumn || toColumn > fromEndColumn
				|| toRow > fromRow + rowCount - 1 || toRow + rowCount - 1 < fromRow))
			{
				SwapOverlappedRanges(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
				return;
			}

			#region copy for case where range in area where column and row is overrapped
			while (isExist || fromIsExist)
			{
				// Only the source side still has styled columns: each one is moved into a new
				// array at the matching destination column, and emptied sources are removed.
				if (!isExist)
				{
					//for case where only from area is exist.

					while (fromKey != -1L && tempColumn <= fromEndColumn)
					{
						_cellStyles[toColumn + tempColumn - fromColumn] = toVector = new IntervalArray<int>();
						IntervalArray<int>.
							Move(fromVector, fromRow, toVector, toRow, rowCount);
						if (fromVector.IsEmpty())
							_cellStyles.SetValueWithQuickAccessKey(fromKey, null);

						fromKey = _cellStyles.
							NextNonEmptyQuickAccessKey(fromKey, out fromVector, out tempColumn);
					}
				}
				else if (!fromIsExist)
				{
					//for case where only to area is exist.

					while (key != -1L && column <= endColumn)
					{
						_cellStyles[fromColumn + column - toColumn] = fromVector = new IntervalArray<int>();
						IntervalArray<int>.
							Move(toVector, toRow, fromVector, fromRow, rowCount);
						if (toVector.IsEmpty())
							_cellStyles.SetValueWithQuickAccessKey(key, null);

						key = _cellStyles.
							NextNonEmptyQuickAccessKey(key, out toVector, out column);
					}
				}
				else
				{
					//for case where both from and to area are exist.

					int fromOffset = tempColumn - fromColumn;
					int toOffset = column - toColumn;

					// Both sides have a styled column at the same offset, so their rows are
					// swapped in place and both cursors advance.
					if (fromOffset == toOffset)
					{
						//perfect matching columns

						IntervalArray<int>.
							Swap(fromVector, fromRow, toVector, toRow, rowCount);
						fromKey = _cellStyles.
							NextNonEmptyQuickAccessKey(fromKey, out fromVector, out tempColumn);
						key = _cellStyles.
							NextNonEmptyQuickAccessKey(key, out toVector, out column);
						fromColumn += 1;
						toColumn += 1;
					}
					else if (fromOffset < toOffset)
					{
						//append unchanged area to target area

						fromColumn += fromOffset;
						toColumn += fromOffset;
						_cellStyles[toColumn] = toVector = new IntervalArray<int>();

						IntervalArray<int>.
							Move(fromVector, fromRow, toVector, toRow, rowCount);

						if (fromVector.IsEmpty())
							_cellStyles.SetValueWithQuickAccessKey(fromKey, null);
						fromKey = _cellStyles.
							NextNonEmptyQuickAccessKey(fromKey, out fromVector, out tempColumn);
					}
					else
					{
						//epand + overwirte

						fromColumn += toOffset;
						toColumn += toOffset;
						_cellStyles[fromColumn] = fromVector = new IntervalArray<int>();
						IntervalArray<int>.
							Move(toVector, toRow, fromVector, fromRow, rowCount);

						if (toVector.IsEmpty())
							_cellStyles.SetValueWithQuickAccessKey(key, null);
						key = _cellStyles.
							NextNonEmptyQuickAccessKey(key, out toVector, out column);
					}
				}
				// Both existence flags are recomputed so the loop ends once neither side has
				// styled columns left in range.
				isExist = key != -1L && column <= endColumn;
				fromIsExist = fromKey != -1L && tempColumn <= fromEndColumn;
			}
			#endregion copy for case where range in area where column and row is overrapped
		}

		/// <summary>
		/// Swaps overlapping rectangles in three passes. The source rows are buffered into one
		/// array, the destination rows are copied over the source, and the buffer is written into
		/// the destination. If the source has no styled columns, the destination is just copied
		/// over the source.
		/// </summary>
		private void SwapOverlappedRanges(int row, int column, int destRow, int destColumn, int rowCount, int columnCount)
		{
			SparseArray<IntervalArray<int>> cells = _cellStyles;

			int endColumn = column + columnCount - 1,
				endRow = row + rowCount - 1,
				endDestColumn = destColumn + columnCount - 1,
				endDestRow = destRow + rowCount - 1;

			// Buffer layout: each non-empty source column takes rowCount consecutive slots.
			// Example: with rowCount 5, the first stored column occupies 0..4 and the second 5..9.
			IntervalArray<int> buffer = new IntervalArray<int>();

			IntervalArray<int> cellColumnStyle;
			IntervalArray<int> buffCellColumnStyle;
			int columnIndex = column;
			// Records which source columns contributed to the buffer, so the write-back can tell
			// which columns to clear.
			IntervalBitmap nonEmptyColumns = new IntervalBitmap();
			cellColumnStyle = cells[columnIndex];
			if (cellColumnStyle == null)
				if ((columnIndex = cells.NextNonEmptyIndex(columnIndex, out cellColumnStyle)) == -1 || columnIndex > endColumn)
				{
					CopyRangeForCaseSwapOveralpped(destRow, destColumn, row, column, rowCount, columnCount);
					return;
				}

			//store data to the buffer
			StyleDataStorage styleDataStorage = _workbookStyleStorage._styleDatas;
			int bufferIndex = 0;
			do
			{
				// References are added for the buffered rows, since the buffer will later write
				// them into the destination.
				styleDataStorage.IncreaseRefCount(cellColumnStyle, row, rowCount);
				IntervalArray<int>.Copy(cellColumnStyle, row, buffer, bufferIndex, rowCount);

				int bufferLastIndex = buffer.DataLength;
				// A column that put no runs into the buffer does not advance the buffer index and
				// is not recorded.
				if (bufferLastIndex != bufferIndex)
				{
					nonEmptyColumns.Append(columnIndex);
					bufferIndex += rowCount;
				}
			}
			while ((columnIndex = cells.NextNonEmptyIndex(columnIndex, out cellColumnStyle)) != -1 && columnIndex <= endColumn);

			//write data to the destination
			//column index from destColumn to dest region
			int tempColumn = column;

			//for case where prior is upper.
			if (destColumn >= column)
			{
				columnIndex = destColumn;
				int tempColumn2 = columnIndex - 1;
				if ((cellColumnStyle = cells[columnIndex]) == null
					&& ((columnIndex = cells.NextNonEmptyIndex(columnIndex, out cellColumnStyle)) == -1 || columnIndex > endDestColumn))
				{
					Clear(row, column, rowCount, columnCount);
				}
				else
				{
					IntervalArray<int> destinationCellColumnStyle;
					do
					{
						//processing the intervals not included in the source
						if (tempColumn2 + 1 < columnIndex)
						{
							int blankCount = columnIndex - tempColumn2 - 1;
							Clear(row, column, rowCount, blankCount);

							column += blankCount;
						}

						destinationCellColumnStyle = cells[column];
						if (destinationCellColumnStyle == null)
							cells[column] = destinationCellColumnStyle = new IntervalArray<int>();

						else
							styleDataStorage.Remove(destinationCellColumnStyle, row, rowCount);

						// The destination column's rows are copied over the source column's rows,
						// and references are added for the copies.
						IntervalArray<int>.Copy(cellColumnStyle, destRow, destinationCellColumnStyle, row, rowCount);
						styleDataStorage.IncreaseRefCount(destinationCellColumnStyle, row, rowCount);

						++column;
						tempColumn2 = columnIndex;
					}
					while ((columnIndex = cells.NextNonEmptyIndex(columnIndex, out cellColumnStyle)) != -1 && columnIndex <= endDestColumn)
						;

					// Source columns matching the unstyled tail of the destination are cleared.
					if (tempColumn2 < endDestColumn)
					{
						int blankCount = endDestColumn - tempColumn2;
						Clear(row, column, rowCount, blankCount);
					}

					//processing destination area after upper processing
					column = tempColumn;
				}
			}

			//for case where prior is bottom.
			else
			{
				column = endColumn;
				columnIndex = destColumn + columnCount - 1;
				int tempColumn2 = columnIndex + 1;
				if ((cellColumnStyle = cells[columnIndex]) == null
					&& ((columnIndex = cells.PreviousNonEmptyIndex(columnIndex, out cellColumnStyle)) == -1 || columnIndex < destColumn))
				{
					Clear(row, column, rowCount, columnCount);
				}
				else
				{
					IntervalArray<int> destinationCellColumnStyle;
					do
					{
						//processing the intervals not included in the source
						if (tempColumn2 - 1 > columnIndex)
						{
							int blankCount = tempColumn2 - columnIndex - 1;
							column -= blankCount;
							Clear(row, column + 1, rowCount, blankCount);
						}

						destinationCellColumnStyle = cells[column];
						if (destinationCellColumnStyle == null)
							cells[column] = destinationCellColumnStyle = new IntervalArray<int>();
						else
							styleDataStorage.Remove(destinationCellColumnStyle, row, rowCount);

						IntervalArray<int>.Copy(cellColumnStyle, destRow, destinationCellColumnStyle, row, rowCount);
						styleDataStorage.IncreaseRefCount(destinationCellColumnStyle, row, rowCount);

						--column;
						tempColumn2 = columnIndex;
					}
					while ((columnIndex = cells.PreviousNonEmptyIndex(columnIndex, out cellColumnStyle)) != -1 && columnIndex >= destColumn);

					if (tempColumn2 > destColumn)
					{
						int blankCount = tempColumn2 - destColumn - 1;
						Clear(row, column, rowCount, blankCount);
					}

					//processing destination area after bottom processing
					column = tempColumn;
				}
			}

			#region copy from buffer
			// Write-back: buffered columns are placed at the destination columns matching their
			// source positions, and destination columns matching unrecorded source columns are
			// cleared.
			bufferIndex = 0;
			int tempColumn3 = column - 1;
			for (int i = 0, end = nonEmptyColumns._elementCount; i < end; ++i)
			{
				columnIndex = nonEmptyColumns._startIndexes[i];
				for (int endColumn2 = nonEmptyColumns._endIndexes[i]; columnIndex <= endColumn2;
					++columnIndex)
				{
					if (tempColumn3 + 1 < columnIndex)
					{
						//processing the intervals not included in the source
						int blankCount = columnIndex - tempColumn3 - 1;
						Clear(destRow, destColumn, rowCount, blankCount);
						destColumn += blankCount;
					}

					buffCellColumnStyle = cells[destColumn];
					if (buffCellColumnStyle == null)
						cells[destColumn] = buffCellColumnStyle = new IntervalArray<int>();
					else
						styleDataStorage.Remove(buffCellColumnStyle, destRow, rowCount);

					// The buffer already holds the references taken when it was filled, so none
					// are added here.
					IntervalArray<int>.Copy(buffer, bufferIndex, buffCellColumnStyle, destRow, rowCount);

					++destColumn;
					bufferIndex += rowCount;
					tempColumn3 = columnIndex;
				}
			}

			// Destination columns after the last buffered source column are cleared.
			if (tempColumn3 < endColumn)
			{
				int blankCount = endColumn - tempColumn3;
				Clear(destRow, destColumn, rowCount, blankCount);
			}
			#endregion copy from buffer
		}

		/// <summary>
		/// Copies the cell styles of the rectangle at (row, column) into the rectangle at (destRow,
		/// destColumn), clearing destination columns whose source column has no array. The walk
		/// goes left to right when the destination is not right of the source and right to left
		/// otherwise, so each source column is read before it can be overwritten.
		/// </summary>
		private void CopyRangeForCaseSwapOveralpped(int row, int column, int destRow, int destColumn, int rowCount, int columnCount)
		{
			SparseArray<IntervalArray<int>> cellStyles = _cellStyles;

			int endColumn = column + columnCount - 1;

			if (column >= destColumn)
			{
				int tempColumn = column - 1;
				IntervalArray<int> columnStyle;
				// With no styled source column in range, the whole destination is cleared.
				if ((columnStyle = cellStyles[column]) == null)
					if ((column = cellStyles.NextNonEmptyIndex(column, out columnStyle)) == -1 || column > endColumn)
					{
						Clear(destRow, destColumn, rowCount, columnCount);
						return;
					}

				while (column <= endColumn || columnStyle != null)
				{
					// Unstyled source columns before the current one map to destination columns
					// that are cleared.
					if (column > tempColumn + 1)
					{
						//processing the intervals not included in the source
						int blankCount = column - tempColumn - 1;
						Clear(destRow, destColumn, rowCount, blankCount);
						destColumn += blankCount;
					}
					CopyColumnValuesForCaseSwapOverlapped(row, column, rowCount, destRow, destColumn);
					tempColumn = column;
					destColumn += 1;
					if ((column = cellStyles.NextNonEmptyIndex(column, out columnStyle)) == -1 || column > endColumn)
						break;
				}

				// Destination columns matching unstyled source columns at the end are cleared.
				if (tempColumn < endColumn)
					Clear(destRow, destColumn, rowCount, endColumn - tempColumn);
			}
			else
			{
				int tempColumn = endColumn + 1;
				int tempDestColumn = destColumn + columnCount - 1;
				IntervalArray<int> columnStyle;
				if ((columnStyle = cellStyles[endColumn]) == null)
					if ((endColumn = cellStyles.PreviousNonEmptyIndex(endColumn, out columnStyle)) == -1 || endColumn < column)
					{
						Clear(destRow, destColumn, rowCount, columnCount);
						return;
					}

				while (endColumn >= column || columnStyle != null)
				{
					//processing the intervals not included in the source
					if (endColumn + 1 < tempColumn)
					{
						int blankCount = tempColumn - endColumn - 1;
						tempDestColumn -= blankCount;
						Clear(destRow, tempDestColumn + 1, rowCount, blankCount);
					}
					CopyColumnValuesForCaseSwapOverlapped(row, endColumn, rowCount, destRow, tempDestColumn);
					tempColumn = endColumn;
					--tempDestColumn;

					if ((endColumn = cellStyles.PreviousNonEmptyIndex(endColumn, out columnStyle)) == -1 || endColumn < column)
						break;
				}
				// Destination columns matching unstyled source columns at the left end are
				// cleared.
				if (tempColumn > column)
					Clear(destRow, destColumn, rowCount, tempColumn - column);
			}
		}

		/// <summary>
		/// Copies one column's rows into another column. A missing source clears the destination
		/// rows and drops the destination if it is left empty. Otherwise the destination rows are
		/// released and cleared, the source rows are copied, and references are added for the
		/// copies.
		/// </summary>
		private void CopyColumnValuesForCaseSwapOverlapped(int row, int column, int rowCount, int destRow, int destColumn)
		{
			SparseArray<IntervalArray<int>> cellStyles = _cellStyles;
			IntervalArray<int> col = cellStyles[column];
			if (col == null)
			{
				if ((col = cellStyles[destColumn]) != null)
				{
					_workbookStyleStorage._styleDatas.Remove(col, destRow, rowCount);
					col.Clear(destRow, rowCount);
					if (col._elementCount == 0)
						cellStyles.Clear(destColumn, 1);
				}
			}
			else
			{
				IntervalArray<int> destCol = cellStyles[destColumn];
				if (destCol == null)
					cellStyles[destColumn] = destCol = new IntervalArray<int>();
				else
				{
					_workbookStyleStorage._styleDatas.Remove(destCol, destRow, rowCount);
					destCol.ClearInternal(destRow, rowCount);
				}

				IntervalArray<int>.Copy(col, row, destCol, destRow, rowCount);
				_workbookStyleStorage._styleDatas.IncreaseRefCount(col, destRow, rowCount);
			}
		}

		/// <summary>
		/// Copies count entries within one array and adjusts references only for entries whose
		/// holder changes. An empty array is left alone.
		/// </summary>
		private void CopyInsideAnArray(IntervalArray<int> array, int fromIndex, int toIndex, int count)
		{
			if (array._elementCount == 0) return;

			StyleDataStorage styleDataStorage = _workbookStyleStorage._styleDatas;

			// Overlap with the target after the source. Example: 2..7 onto 5..10: target slots
			// 8..10 lose their old ids, and after the copy slots 5..7 hold the old ids of 2..4,
			// which gain one reference each.
			if (fromIndex < toIndex && toIndex <= fromIndex + count - 1)
			{
				int offset = fromIndex + count - toIndex;
				int offset2 = count - offset;
				styleDataStorage.Remove(array, toIndex + offset, offset2);
				IntervalArray<int>.Copy(array, fromIndex, array, toIndex, count);
				styleDataStorage.IncreaseRefCount(array, toIndex, offset2);
			}
			else if (toIndex < fromIndex && fromIndex <= toIndex + count - 1)
			{
				// Overlap with the target before the source. Example: 5..10 onto 2..7 releases
				// 2..4; after the copy the old ids of 8..10 are held twice, so source slots 8..10
				// gain references.
				int offset = toIndex + count - fromIndex;
				int offset2 = count - offset;
				styleDataStorage.Remove(array, toIndex, offset2);
				IntervalArray<int>.Copy(array, fromIndex, array, toIndex, count);
				styleDataStorage.IncreaseRefCount(array, fromIndex + offset, offset2);
			}
			else if (fromIndex != toIndex)
			{
				// Disjoint copy: the target's ids are released and the copied source range gains
				// references.
				styleDataStorage.Remove(array, toIndex, count);
				IntervalArray<int>.Copy(array, fromIndex, array, toIndex, count);
				styleDataStorage.IncreaseRefCount(array, fromIndex, count);
			}
		}

		/// <summary>
		/// Moves count entries within one array. The source is vacated, so only target slots
		/// outside the source lose their ids. Example: 2..7 to 5..10 releases 8..10, and 5..10 to
		/// 2..7 releases 2..4.
		/// </summary>
		private void MoveInsideAnArray(IntervalArray<int> array, int fromIndex, int toIndex, int count)
		{
			if (fromIndex < toIndex && toIndex <= fromIndex + count - 1)
			{
				int offset = fromIndex + count - 1 - toIndex + 1;
				_workbookStyleStorage._styleDatas.Remove(array, toIndex + offset, count - offset);
				IntervalArray<int>.Move(array, fromIndex, array, toIndex, count);
			}
			else if (toIndex < fromIndex && fromIndex <= toIndex + count - 1)
			{
				int offset = toIndex + count - 1 - fromIndex + 1;
				_workbookStyleStorage._styleDatas.Remove(array, toIndex, count - offset);
				IntervalArray<int>.Move(array, fromIndex, array, toIndex, count);
			}
			else if (fromIndex != toIndex)
			{
				_workbookStyleStorage._styleDatas.Remove(array, toIndex, count);
				IntervalArray<int>.Move(array, fromIndex, array, toIndex, count);
			}
		}

		/// <summary>
		/// Swaps two blocks within one array. Overlap with the target after the source adjusts
		/// references by the move's offset. Example: 2..7 with 5..10 adds references over 5..7 and
		/// releases 8..10. Other cases with distinct indexes swap without changing counts.
		/// </summary>
		private void SwapInsideAnArray(IntervalArray<int> array, int fromIndex, int toIndex, int count)
		{
			if (fromIndex < toIndex && toIndex <= fromIndex + count - 1)
			{
				StyleDataStorage styleDataStorage = _workbookStyleStorage._styleDatas;
				int offset = toIndex - fromIndex;
				styleDataStorage.IncreaseRefCount(array, toIndex, offset);
				styleDataStorage.Remove(array, toIndex + count - offset, offset);
				IntervalArray<int>.Swap(array, fromIndex, array, toIndex, count);
			}
			else if (fromIndex != toIndex)
			{
				IntervalArray<int>.Swap(array, fromIndex, array, toIndex, count);
			}
		}

		/// <summary>
		/// Moves a rectangle of styles within this storage. Row- or column-style moves shift the
		/// style array in non-flatten mode; in flatten mode they become full-width or full-height
		/// cell moves. Other moves with a negative coordinate return without a version bump.
		/// Same-column moves shift rows per column, and different-column moves go to the
		/// left-to-right or right-to-left helper.
		/// </summary>
		public void Move(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount,
			Worksheet.CopyType copyType)
		{
			bool isFlatten = _workbookStyleStorage._styles.IsFlattenStyles;
			bool isMovedInsideAnArray = false;

			if (fromColumn == COLUMN_INDEX_FOR_ROW_STYLES && 0 <= fromRow && 0 <= toRow)
			{
				if (isFlatten)
				{
					// Flatten mode turns a row-style move into a move of whole rows across every
					// column.
					fromColumn = toColumn = 0;
					columnCount = _worksheet._columnCount;
				}
				else
				{
					MoveInsideAnArray(_rowStyles, fromRow, toRow, rowCount);
					isMovedInsideAnArray = true;
				}
			}
			else if (fromRow == -1 && 0 <= fromColumn && 0 <= toColumn)
			{
				if (isFlatten)
				{
					// Flatten mode turns a column-style move into a move of whole columns across
					// every row.
					fromRow = toRow = 0;
					rowCount = _worksheet._rowCount;
				}
				else
				{
					MoveInsideAnArray(_columnStyles, fromColumn, toColumn, columnCount);
					isMovedInsideAnArray = true;
				}
			}
			else if (0 > fromRow || 0 > fromColumn || 0 > toRow || 0 > toColumn)
			{
				return;
			}

			if (!isMovedInsideAnArray)
			{
				if (fromColumn == toColumn)
				{
					if (fromRow == toRow)
						return;
					//rows

					if (isFlatten)
					{
						//Paste(CopyType.General) + ClearInFlattenMode
						Copy(fromRow, fromColumn, this, toRow, toColumn, rowCount, columnCount, true, true);

						int fromEndRow = fromRow + rowCount - 1;
						int toEndRow = toRow + rowCount - 1;
						// Disjoint ranges clear the whole source. Moving down clears
						// fromRow..toRow-1, for example rows 10..11 when rows 10..14 move to
						// 12..16. Moving up clears the rows after the destination's end.
						if (fromEndRow < toRow || toEndRow < fromRow)
							ClearInFlattenMode(fromRow, fromColumn, rowCount, columnCount, false, false, true);
						else if (fromRow < toRow)
							ClearInFlattenMode(fromRow, fromColumn, toRow - fromRow, columnCount, false, false, true);
						else
							ClearInFlattenMode(toEndRow + 1, fromColumn, (fromEndRow - toEndRow), columnCount, false, false, true);

						// Removes columns left with no runs by the clearing.
						Clean(fromColumn, fromColumn + columnCount - 1);


					}
					else
					{
						int endColumn = fromColumn + columnCount - 1;
						int tempColumn = fromColumn - 1;
						IntervalArray<int> vectorStyles;
						long key = _cellStyles.NextNonEmptyQuickAccessKey(tempColumn, out vectorStyles, out tempColumn);
						while (key != -1L && tempColumn <= endColumn)
						{
							// Non-flatten row moves shift each styled column's runs in place.
							MoveInsideAnArray(vectorStyles, fromRow, toRow, rowCount);
							key = _cellStyles.NextNonEmptyQuickAccessKey(key, out vectorStyles, out tempColumn);
						}
					}
				}
				else
				{
					//columns
					if (fromColumn > toColumn)
						MoveCellStyles(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount, true);
					else
						MoveCellStylesBackward(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
				}
			}

			// A clipboard move on a protected sheet clears the Locked flag on the source range.
			if (copyType == Worksheet.CopyType.ClipboardPaste)
			{
				Worksheet worksheet = _worksheet;
				if (worksheet.ProtectionMode != ProtectionMode.None)
				{
					var source = worksheet.Range(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1,
					true);
					source.CellStyle.SetLocked(false, false);
				}
			}
			_workbookStyleStorage.IncreaseVersion();
		}

		/// <summary>
		/// Swaps two rectangles of styles. A row- or column-style swap exchanges entries in that
		/// array; in those cases one coordinate is -1, so the cell pass below is skipped. Cell
		/// swaps in the same columns swap rows per styled column, and other cell swaps go to
		/// SwapRangeOfCellStyles.
		/// </summary>
		public void Swap(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
		{
			if (fromRow < 0 && fromColumn < 0)
				return;
			else if (fromColumn == COLUMN_INDEX_FOR_ROW_STYLES && 0 <= fromRow && 0 <= toRow)
			{
				SwapInsideAnArray(_rowStyles, fromRow, toRow, rowCount);
			}
			else if (fromRow == -1 && 0 <= fromColumn && 0 <= toColumn)
			{
				SwapInsideAnArray(_columnStyles, fromColumn, toColumn, columnCount);
			}

			if (0 <= fromRow && 0 <= fromColumn && 0 <= toRow && 0 <= toColumn)
			{
				if (fromColumn == toColumn)
				{
					if (fromRow == toRow)
						return;
					Worksheet worksheet = _worksheet;
					// In flatten mode a full-width row swap also swaps the row styles, so
					// inherited styles move with the rows.
					if (_workbookStyleStorage._styles.IsFlattenStyles
						&& columnCount == worksheet._columnCount
						&& rowCount > 0)
					{
						SwapInsideAnArray(_rowStyles, fromRow, toRow, rowCount);
					}
					int endColumn = fromColumn + columnCount - 1;
					int tempColumn = fromColumn - 1;
					IntervalArray<int> vectorStyles;
					long key = _cellStyles.
						NextNonEmptyQuickAccessKey(tempColumn, out vectorStyles, out tempColumn);
					while (key != -1L && tempColumn <= endColumn)
					{
						SwapInsideAnArray(vectorStyles, fromRow, toRow, rowCount);
						key = _cellStyles.
							NextNonEmptyQuickAccessKey(key, out vectorStyles, out tempColumn);
					}
				}
				else
				{
					SwapRangeOfCellStyles(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
				}
			}
			_workbookStyleStorage.IncreaseVersion();
		}

		/// <summary>
		/// In the flatten mode, Column styles are flattened to cell styles.
		/// </summary>
		internal void FlattenColumnStyles(int row, int column, int row2, int column2)
		{
			// References are counted in the workbook style storage reached through the worksheet's
			// workbook.
			StyleDataStorage styleDataStorage = _worksheet._workbook._styles._workbookStyleStorage._styleDatas;
			IntervalArray<int> rowStyles = _rowStyles;
			IntervalArray<int> columnStyles = _columnStyles;
			SparseArray<IntervalArray<int>> cells = _cellStyles;

			// Number of rows each new cell run covers.
			int fillCount = row2 - row + 1;
			IntervalArray<int> vector;
			int[] startIndexes = columnStyles._startIndexes;
			int[] endIndexes = columnStyles._endIndexes;
			int[] values = columnStyles._values;
			int dataLength = columnStyles._elementCount;
			// BinarySearch gives the block containing column, or its complement gives the first
			// block after it. Example: blocks 0..2 and 5..9 with column 4 resolve to the second
			// block, and columnIndex becomes 5.
			int vectorIndex = columnStyles.BinarySearch(column);

			if (vectorIndex < 0)
				vectorIndex = ~vectorIndex;

			//BinarySearch
			if (vectorIndex < dataLength)
			{
				int columnIndex = Math.Max(column, startIndexes[vectorIndex]);

				while (columnIndex <= column2)
				{
					int styleDataId = values[vectorIndex];

					// Each column in the block, clipped at column2, gets the column id in every
					// empty row of row..row2.
					for (int j = columnIndex, endColumn = Math.Min(column2, endIndexes[vectorIndex]); j <= endColumn; ++j)
					{
						long key = cells.GetQuickAccessKey(j);
						if (key == -1L)
						{
							cells[j] = vector = new IntervalArray<int>();
							vector.Fill(row, fillCount, styleDataId);
							styleDataStorage.IncreaseRefCount(styleDataId, fillCount);
						}
						else
						{
							vector = cells.GetValueFromQuickAccessKey(key);
							styleDataStorage.IncreaseRefCount(styleDataId,
								vector.FillIfEmpty(row, fillCount, styleDataId));
						}
					}

					// Stops after the last block; otherwise the next block's start becomes the
					// next column to process.
					if ((++vectorIndex) >= dataLength)
						break;

					columnIndex = startIndexes[vectorIndex];
				}
			}
		}

		/// <summary>
		/// In the flatten mode, Row styles are flattened to cell styles.
		/// </summary>
		internal void FlattenRowStyles(int row, int column, int row2, int column2)
		{
			StyleDataStorage styleDataStorage = _worksheet._workbook._styles._workbookStyleStorage._styleDatas;
			IntervalArray<int> rowStyles = _rowStyles;
			IntervalArray<int> columnStyles = _columnStyles;
			SparseArray<IntervalArray<int>> cells = _cellStyles;

			int fillCount = row2 - row + 1;
			IntervalArray<int> cellColumnStyle;
			int[] startIndexes = rowStyles._startIndexes;
			int[] endIndexes = rowStyles._endIndexes;
			int[] values = rowStyles._values;
			int dataLength = rowStyles._elementCount;
			// Same block search as FlattenColumnStyles, over row styles.
			int rowStyleIndex = rowStyles.BinarySearch(row);

			if (rowStyleIndex < 0)
				rowStyleIndex = ~rowStyleIndex;

			//BinarySearch
			if (rowStyleIndex < dataLength)
			{
				int currentRowIndex = Math.Max(row, startIndexes[rowStyleIndex]);

				while (currentRowIndex <= row2)
				{
					int rowStyleId = values[rowStyleIndex];
					long newStyleCount = 0L;

					// Cell-by-cell pass: every empty cell in the rows of this block across
					// column..column2 gets the row id.
					for (int rowIndex = currentRowIndex, endRowIndex = Math.Min(row2, endIndexes[rowStyleIndex]);
						rowIndex <= endRowIndex; ++rowIndex)
					{
						for (int columnIndex = column; columnIndex <= column2; ++columnIndex)
						{
							long key = cells.GetQuickAccessKey(columnIndex);
							if (key == -1L)
							{
								cells[columnIndex] = cellColumnStyle = new IntervalArray<int>();
								cellColumnStyle[rowIndex] = rowStyleId;
								++newStyleCount;
							}
							else
							{
								cellColumnStyle = cells.GetValueFromQuickAccessKey(key);
								if (cellColumnStyle.GetQuickAccessKey(rowIndex) < 0)
								{
									cellColumnStyle[rowIndex] = rowStyleId;
									++newStyleCount;
								}
							}
						}
					}
					// References are added once per block, for the number of cells actually
					// written.
					styleDataStorage.IncreaseRefCount(rowStyleId, newStyleCount);

					if ((++rowStyleIndex) >= dataLength)
						break;

					currentRowIndex = startIndexes[rowStyleIndex];
				}
			}
		}

		/// <summary>
		/// In the flatten mode, Column styles are flattened as empty styles to cell styles.
		/// </summary>
		internal void FlattenColumnStylesAsEmpty(int row, int column, int row2, int column2)
		{
			StyleDataStorage styleDataStorage = _worksheet._workbook._styles._workbookStyleStorage._styleDatas;
			IntervalArray<int> rowStyles = _rowStyles;
			IntervalArray<int> columnStyles = _columnStyles;
			SparseArray<IntervalArray<int>> cells = _cellStyles;

			int fillCount = row2 - row + 1;
			IntervalArray<int> vector;
			int[] startIndexes = columnStyles._startIndexes;
			int[] endIndexes = columnStyles._endIndexes;
			int[] values = columnStyles._values;
			int dataLength = columnStyles._elementCount;
			// Same block search over column styles; id 0 is written into empty cells without
			// adding references.
			int vectorIndex = columnStyles.BinarySearch(column);

			if (vectorIndex < 0)
				vectorIndex = ~vectorIndex;

			//BinarySearch
			if (vectorIndex < dataLength)
			{
				int columnIndex = Math.Max(column, startIndexes[vectorIndex]);

				while (columnIndex <= column2)
				{
					for (int j = columnIndex, endColumn = Math.Min(column2, endIndexes[vectorIndex]); j <= endColumn; ++j)
					{
						long key = cells.GetQuickAccessKey(j);
						if (key == -1L)
						{
							cells[j] = vector = new IntervalArray<int>();
							vector.Fill(row, fillCount, 0);
						}
						else
						{
							vector = cells.GetValueFromQuickAccessKey(key);
							vector.FillIfEmpty(row, fillCount, 0);
						}
					}

					if ((++vectorIndex) >= dataLength)
						break;

					columnIndex = startIndexes[vectorIndex];
				}
			}
		}

		/// <summary>
		/// In the flatten mode, Row styles are flattened as empty styles to cell styles.
		/// </summary>
		internal void FlattenRowStylesAsEmpty(int row, int column, int row2, int column2)
		{
			StyleDataStorage styleDataStorage = _worksheet._workbook._styles._workbookStyleStorage._styleDatas;
			IntervalArray<int> rowStyles = _rowStyles;
			IntervalArray<int> columnStyles = _columnStyles;
			SparseArray<IntervalArray<int>> cells = _cellStyles;

			int fillCount = row2 - row + 1;
			int[] startIndexes = rowStyles._startIndexes;
			int[] endIndexes = rowStyles._endIndexes;
			int dataLength = rowStyles._elementCount;
			// For each row-style block, columns without a column style get id 0 in their empty
			// cells, and columns with one get that column's id.
			int rowStyleIndex = rowStyles.BinarySearch(row);

			if (rowStyleIndex < 0)
				rowStyleIndex = ~rowStyleIndex;

			//BinarySearch
			if (rowStyleIndex < dataLength)
			{
				int currentRowIndex = Math.Max(row, startIndexes[rowStyleIndex]);

				while (currentRowIndex <= row2)
				{
					int vectorEndRowIndex = Math.Min(row2, endIndexes[rowStyleIndex]);

					// tempColumn tracks the last column already handled, so the columns between
					// column-style blocks receive id 0.
					int tempColumn = column - 1, index1, index2, styleDataId;
					int vectorIndex = columnStyles.
						NextNonEmptyBlockByIndex(tempColumn, out index1, out index2, out styleDataId);
					while (vectorIndex >= 0 && index1 <= column2)
					{
						//processing the intervals not included in the source
						if (tempColumn + 1 < index1)
						{
							FillCellStyleIfEmpty(tempColumn + 1, index1 - 1, currentRowIndex,
								vectorEndRowIndex, 0);
						}

						index2 = Math.Min(index2, column2);
						FillCellStyleIfEmpty(index1, index2, currentRowIndex,
							vectorEndRowIndex, styleDataId);

						tempColumn = index2;
						vectorIndex = columnStyles.
							NextNonEmptyBlock(vectorIndex, out index1, out index2, out styleDataId);
					}

					// Columns after the last column-style block also receive id 0.
					if (tempColumn < column2)
					{
						FillCellStyleIfEmpty(tempColumn + 1, column2, currentRowIndex,
							vectorEndRowIndex, 0);
					}

					if ((++rowStyleIndex) >= dataLength)
						break;

					currentRowIndex = startIndexes[rowStyleIndex];
				}
			}
		}

		/// <summary>
		/// Writes styleDataId into the empty rows of each column in the range, creating arrays
		/// where missing; references follow the number of rows actually written.
		/// </summary>
		private void FillCellStyleIfEmpty(
			int startColumn, int endColumn, int startRow, int endRow, int styleDataId)
		{
			SparseArray<IntervalArray<int>> cells = _cellStyles;
			IntervalArray<int> vector;
			for (int j = startColumn; j <= endColumn; ++j)
			{
				long key = cells.GetQuickAccessKey(j);
				if (key == -1L)
				{
					cells[j] = vector = new IntervalArray<int>();
				}
				else
				{
					vector = cells.GetValueFromQuickAccessKey(key);
				}
				_workbookStyleStorage._styleDatas.
					IncreaseRefCount(styleDataId,
					vector.FillIfEmpty(startRow, endRow - startRow + 1, styleDataId));
			}
		}

		/// <summary>
		/// For every row-style block in the sheet, writes styleDataId into those rows across the
		/// given columns. Passing false keeps cell columns even if the fill leaves them empty.
		/// </summary>
		private void FillCellStyleIfIntersectedRowStyles(int column, int columnCount, int styleDataId)
		{
			IntervalArray<int> vectorStyles = _rowStyles;
			int index1, index2, styleDataId2;
			int vectorIndex = vectorStyles.
					NextNonEmptyBlockByIndex(-1, out index1, out index2, out styleDataId2);
			while (vectorIndex >= 0)
			{
				Fill(index1, column, index2 - index1 + 1, columnCount, styleDataId, false);
				vectorIndex = vectorStyles.
					NextNonEmptyBlock(vectorIndex, out index1, out index2, out styleDataId2);
			}
		}

		/// <summary>
		/// Clears the cells in the given columns for the rows of row..row2 that carry a row style,
		/// so the row style shows through.
		/// </summary>
		private void FillCellStyleIfIntersectedRowStyles(
			int row,
			int column,
			int row2,
			int column2,
			int styleDataId)
		{
			IntervalArray<int> vectorStyles = _rowStyles;
			int columnCount = column2 - column + 1;

			int tempRow = row - 1, index1, index2, styleDataId2;
			int vectorIndex = vectorStyles.NextNonEmptyBlockByIndex(tempRow, out index1, out index2, out styleDataId2);
			while (vectorIndex >= 0 && index1 <= row2)
			{
				Fill(index1, column, Math.Min(index2, row2) - index1 + 1, columnCount, int.MinValue);
				vectorIndex = vectorStyles.
					NextNonEmptyBlock(vectorIndex, out index1, out index2, out styleDataId2);
			}
		}

		/// <summary>
		/// Writes styleDataId into rows row..row2 of the given columns that carry no row style.
		/// Example: rows 0..9 with a row style on rows 3..4 fill rows 0..2 and 5..9.
		/// </summary>
		private void FillCellStyleIfNotIntersectedRowStyles(
			int row, int column, int row2, int column2, int styleDataId)
		{
			var vectorStyles = _rowStyles;
			int columnCount = column2 - column + 1;

			var tempRow2 = row2 + 1;
			int tempRow = row - 1, index1, index2, styleDataId2;
			int vectorIndex = vectorStyles.NextNonEmptyBlockByIndex(tempRow, out index1, out index2, out styleDataId2);
			while (vectorIndex >= 0 && index1 <= row2)
			{
				//processing the intervals not included in the source
				if (tempRow + 1 < index1)
					Fill(tempRow + 1, column, Math.Min(index1, tempRow2) - (tempRow + 1), columnCount, styleDataId, false);
				tempRow = index2;
				vectorIndex = vectorStyles.
					NextNonEmptyBlock(vectorIndex, out index1, out index2, out styleDataId2);
			}

			if (tempRow < row2)
				Fill(tempRow + 1, column, row2 - tempRow, columnCount, styleDataId, false);
		}

		/// <summary>
		/// Returns the style directly assigned at the cell's position. With no compositors this is
		/// the flatten lookup (cell, row, column); otherwise it is the exact level chosen by
		/// GetStyle. int.MinValue gives StyleData.Empty.
		/// </summary>
		internal StyleData GetDirectStyleInfo(int row, int column)
		{
			bool isFlatten = _workbookStyleStorage._styles._compositors == null;

			int styleDataId = isFlatten ?
				GetManualFlattenStyleDataId(row, column) :
				GetStyle(row, column);
			if (styleDataId != int.MinValue)
				return _workbookStyleStorage._styleDatas.Get(styleDataId);
			return StyleData.Empty;
		}

		/// <summary>
		/// Resolves the displayed style into destInfo. With compositors, the per-level compositors
		/// are applied; without them, the flatten lookup is used, and ignoreSheetLevel returns just
		/// the manually assigned cell, row or column style.
		/// </summary>
		public void GetCompositeInfo(
			IStyleCompositor[] compositors,
			int row,
			int column,
			ref StyleData destInfo,
			bool ignoreSheetLevel = false)
		{
			if (compositors != null)
				GetCompositeStyleInfo(compositors, row, column, ref destInfo, ignoreSheetLevel);
			else
			{
				if (ignoreSheetLevel)
				{
					int styleDataId = GetManualFlattenStyleDataId(row, column);
					destInfo = styleDataId != int.MinValue ?
						_workbookStyleStorage._styleDatas.Get(styleDataId) : StyleData.Empty;
					return;
				}
				GetFlattenStyleInfo(row, column, ref destInfo);
			}
		}

		/// <summary>
		/// Flatten lookup with fixed priority: a cell id replaces destInfo, otherwise a row id or a
		/// column id is merged into it. Entry 0 is the final fallback. The DataLength checks skip
		/// lookups past the stored data.
		/// </summary>
		internal void GetFlattenStyleInfo(int row, int column, ref StyleData destInfo)
		{
			StyleDataStorage styleDataStorage = _workbookStyleStorage._styleDatas;
			if (row >= 0)
			{
				if (column >= 0)
				{
					if (_cellStyles.DataLength > column)
					{
						IntervalArray<int> vector = _cellStyles[column];
						if (vector != null)
						{
							int key = vector.GetQuickAccessKey(row);
							if (key >= 0)
							{
								destInfo = styleDataStorage._valueLookup[vector.GetValueFromQuickAccessKey(key)];
								return;
							}
						}
					}
					if (_rowStyles.DataLength > row)
					{
						int key = _rowStyles.GetQuickAccessKey(row);
						if (key >= 0)
						{
							destInfo.Merge(ref styleDataStorage._valueLookup[_rowStyles.GetValueFromQuickAccessKey(key)]);
							return;
						}
					}
				}
				else if (_rowStyles.DataLength > row)
				{
					int key = _rowStyles.GetQuickAccessKey(row);
					if (key >= 0)
					{
						destInfo.Merge(ref styleDataStorage._valueLookup[_rowStyles.GetValueFromQuickAccessKey(key)]);
						return;
					}
				}
			}

			if (column >= 0 && _columnStyles.DataLength > column)
			{
				int key = _columnStyles.GetQuickAccessKey(column);
				if (key >= 0)
				{
					destInfo.Merge(ref styleDataStorage._valueLookup[_columnStyles.GetValueFromQuickAccessKey(key)]);
					return;
				}
			}

			destInfo = styleDataStorage._valueLookup[0];
		}

		/// <summary>
		/// Applies compositors by position in a fixed order. Slots 0 and 1 run for cells, slot 1
		/// alone for row-only positions, slot 2 whenever a column is given, and slots 3 and 4
		/// unless ignoreSheetLevel is set. Null slots are skipped.
		/// </summary>
		private void GetCompositeStyleInfo(
			IStyleCompositor[] compositors,
			int row,
			int column,
			ref StyleData destInfo,
			bool ignoreSheetLevel = false)
		{
			if (row >= 0)
			{
				if (column >= 0)
				{
					if (compositors[0] != null)
						compositors[0].
							Composite(_worksheet, row, column, ref destInfo);
					if (compositors[1] != null)
						compositors[1].
							Composite(_worksheet, row, column, ref destInfo);
				}
				else
				{
					if (compositors[1] != null)
						compositors[1].
							Composite(_worksheet, row, column, ref destInfo);
				}
			}

			if (column >= 0 && compositors[2] != null)
				compositors[2].
					Composite(_worksheet, row, column, ref destInfo);

			if (!ignoreSheetLevel)
			{
				compositors[3]?.
					Composite(_worksheet, row, column, ref destInfo);

				if (compositors[4] != null)
					compositors[4].
						Composite(_worksheet, row, column, ref destInfo);
			}
		}

		/// <summary>
		/// Flatten id lookup with cell, then row, then column priority; positions with no id give
		/// 0.
		/// </summary>
		public int GetFlattenStyleDataId(int row, int column)
		{
			IntervalArray<int> vector;
			int key;

			if (column >= 0)
			{
				if (row >= 0)
				{
					vector = _cellStyles[column];
					if (vector != null)
					{
						key = vector.GetQuickAccessKey(row);
						if (key >= 0)
							return vector.GetValueFromQuickAccessKey(key);
					}

					vector = _rowStyles;
					key = vector.GetQuickAccessKey(row);
					if (key >= 0)
						return vector.GetValueFromQuickAccessKey(key);
				}
			}
			else
			{
				if (row >= 0)
				{
					vector = _rowStyles;
					key = vector.GetQuickAccessKey(row);
					if (key >= 0)
						return vector.GetValueFromQuickAccessKey(key);
				}
				// A negative column with a row returns the row id or 0; the column-style lookup
				// below is skipped.
				return 0;
			}

			vector = _columnStyles;
			key = vector.GetQuickAccessKey(column);
			if (key >= 0)
				return vector.GetValueFromQuickAccessKey(key);
			return 0;
		}

		/// <summary>
		/// Same priority as GetFlattenStyleDataId, but returns int.MinValue when nothing is
		/// assigned, so callers can tell "no style" apart from id 0.
		/// </summary>
		public int GetManualFlattenStyleDataId(int row, int column)
		{
			IntervalArray<int> vector;
			int key;

			if (column >= 0)
			{
				if (row >= 0)
				{
					vector = _cellStyles[column];
					if (vector != null)
					{
						key = vector.GetQuickAccessKey(row);
						if (key >= 0)
							return vector.GetValueFromQuickAccessKey(key);
					}

					vector = _rowStyles;
					key = vector.GetQuickAccessKey(row);
					if (key >= 0)
						return vector.GetValueFromQuickAccessKey(key);
				}
			}
			else
			{
				if (row >= 0)
				{
					vector = _rowStyles;
					key = vector.GetQuickAccessKey(row);
					if (key >= 0)
						return vector.GetValueFromQuickAccessKey(key);
				}
				return int.MinValue;
			}

			vector = _columnStyles;
			key = vector.GetQuickAccessKey(column);
			if (key >= 0)
				return vector.GetValueFromQuickAccessKey(key);
			return int.MinValue;
		}

		/// <summary>
		/// Resolves a cell with cell, row, column and then sheet priority. A cell id 0 is merged
		/// into destInfo instead of replacing it. The sheet style is merged last when present and
		/// not ignored; with nothing found, destInfo is left unchanged.
		/// </summary>
		public void GetCompositeInfo(int row, int column, ref StyleData destInfo, bool ignoreSheetLevel = false)
		{
			StyleDataStorage styleDataStorage = _workbookStyleStorage._styleDatas;
			if (row >= 0)
			{
				if (column >= 0)
				{
					if (_cellStyles.DataLength > column)
					{
						IntervalArray<int> vector = _cellStyles[column];
						if (vector != null)
						{
							int key = vector.GetQuickAccessKey(row);
							if (key >= 0)
							{
								int valueId = vector.GetValueFromQuickAccessKey(key);
								if (valueId == 0)
								{
									destInfo.Merge(ref styleDataStorage._valueLookup[0]);
									return;
								}
								else
								{
									destInfo = styleDataStorage._valueLookup[valueId];
									return;
								}
							}
						}
					}
					if (_rowStyles.DataLength > row)
					{
						int key = _rowStyles.GetQuickAccessKey(row);
						if (key >= 0)
						{
							destInfo.Merge(ref styleDataStorage._valueLookup[_rowStyles.GetValueFromQuickAccessKey(key)]);
							return;
						}
					}
				}
				else if (_rowStyles.DataLength > row)
				{
					int key = _rowStyles.GetQuickAccessKey(row);
					if (key >= 0)
					{
						destInfo.Merge(ref styleDataStorage._valueLookup[_rowStyles.GetValueFromQuickAccessKey(key)]);
						return;
					}
				}
			}

			if (column >= 0 && _columnStyles.DataLength > column)
			{
				int key = _columnStyles.GetQuickAccessKey(column);
				if (key >= 0)
				{
					destInfo.Merge(ref styleDataStorage._valueLookup[_columnStyles.GetValueFromQuickAccessKey(key)]);
					return;
				}
			}

			if (!ignoreSheetLevel && _sheetStyleId != int.MinValue)
				destInfo.Merge(ref styleDataStorage._valueLookup[_sheetStyleId]);
		}

		/// <summary>
		/// Installs imported per-column arrays for columns 0..columnCount-1, skipping nulls;
		/// reference counts are not touched here.
		/// </summary>
		internal virtual void Import_CellStyles(IntervalArray<int>[] rawCellStyles, int columnCount)
		{
			for (int i = 0; i < columnCount; i++)
			{
				if (rawCellStyles[i] != null)
					_cellStyles[i] = rawCellStyles[i];
			}
		}

		/// <summary>
		/// Cell, then row, then column lookup with no sheet level; int.MinValue when none applies.
		/// </summary>
		internal int GetCellLevelCompositeStyle(int row, int column)
		{
			int key;
			IntervalArray<int> vector;
			if ((vector = _cellStyles[column]) != null
				&& (key = vector.GetQuickAccessKey(row)) >= 0)
				return vector.GetValueFromQuickAccessKey(key);

			if ((key = _rowStyles.GetQuickAccessKey(row)) >= 0)
				return _rowStyles.GetValueFromQuickAccessKey(key);
			if ((key = _columnStyles.GetQuickAccessKey(column)) >= 0)
				return _columnStyles.GetValueFromQuickAccessKey(key);
			return int.MinValue;
		}

		/// <summary>
		/// Returns the id stored at exactly the level the coordinates name: both non-negative for a
		/// cell, row only for a row style, column only for a column style, neither for the sheet.
		/// No fallback to other levels.
		/// </summary>
		internal int GetStyle(int row, int column)
		{
			if (0 <= row)
			{
				if (0 <= column)
				{
					IntervalArray<int> cellColumnStyle = _cellStyles[column];
					if (cellColumnStyle != null)
					{
						int key = cellColumnStyle.GetQuickAccessKey(row);
						if (key >= 0)
							return cellColumnStyle.GetValueFromQuickAccessKey(key);
					}
					return int.MinValue;
				}

				int key2 = _rowStyles.GetQuickAccessKey(row);
				if (key2 < 0)
					return int.MinValue;
				return _rowStyles.GetValueFromQuickAccessKey(key2);
			}

			if (0 <= column)
			{
				int key = _columnStyles.GetQuickAccessKey(column);
				if (key < 0)
					return int.MinValue;
				return _columnStyles.GetValueFromQuickAccessKey(key);
			}

			return _sheetStyleId;
		}

		/// <summary>
		/// Cell-level id only; int.MinValue when the cell has no run.
		/// </summary>
		internal int GetCellStyle(int row, int column)
		{
			IntervalArray<int> cellColumnStyle = _cellStyles[column];
			if (cellColumnStyle != null)
			{
				int key = cellColumnStyle.GetQuickAccessKey(row);
				if (key >= 0)
					return cellColumnStyle.GetValueFromQuickAccessKey(key);
			}
			return int.MinValue;
		}

		/// <summary>
		/// Largest DataLength among the styled columns in column..column2, or 0 when none.
		/// </summary>
		internal int GetDataLength(int column, int column2)
		{
			int dataLength = 0;
			IntervalArray<int> cellColumnStyle;
			column = _cellStyles.NextNonEmptyIndex(column - 1, out cellColumnStyle);
			while (column != -1 && column <= column2)
			{
				int localDataLength = cellColumnStyle.DataLength;
				if (localDataLength > dataLength)
					dataLength = localDataLength;
				column = _cellStyles.NextNonEmptyIndex(column, out cellColumnStyle);
			}
			return dataLength;
		}

		/// <summary>
		/// Returns true when the column already had an array. Otherwise it creates and stores one
		/// and returns false, telling callers there are no old ids to release.
		/// </summary>
		private bool GetCellColumnStyles(int column, out IntervalArray<int> columnStyles)
		{
			SparseArray<IntervalArray<int>> cellFactorStyles = _cellStyles;
			columnStyles = cellFactorStyles[column];
			if (columnStyles == null)
			{
				columnStyles = new IntervalArray<int>();
				cellFactorStyles.SetValue(column, columnStyles, false);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Builds a copy of the current style, or of an empty style, with the number format
		/// replaced and marked as applied. Intern then returns an id carrying one reference, which
		/// SetStyle stores after releasing the old id.
		/// </summary>
		private void SetNumberFormat(int row, int column, int styleDataId, int numFmtId)
		{
			StyleDataStorage styleDataStorage = _workbookStyleStorage._styleDatas;
			StyleData styleData = styleDataId != int.MinValue ?
				styleDataStorage._valueLookup[styleDataId] : StyleData.Empty;
			styleData._numberFormatID = numFmtId;
			styleData._applyment |= StyleFormatApplyment.NumberFormat;
			int resultId = styleDataStorage.Intern(ref styleData, 1);
			SetStyle(row, column, resultId);
		}

		internal void SetNumberFormat(int row, int column, int numFmtId)
		{
			// Starts from the cell's effective manual style, so row and column attributes carry
			// into the new cell style.
			int styleDataId = GetManualFlattenStyleDataId(row, column);
			SetNumberFormat(row, column, styleDataId, numFmtId);
		}

		/// <summary>
		/// Sets a number format only when the existing one allows it: a cell with no style, or a
		/// format id not above 0, always takes the new format; otherwise CanBeOverridden decides.
		/// </summary>
		internal void SetAutoNumberFormat(int row, int column, int numFmtId)
		{
			var workbookStyleStorage = _workbookStyleStorage;
			var numberFormats = workbookStyleStorage._numberFormats;

			int styleDataId = GetManualFlattenStyleDataId(row, column);
			if (styleDataId == int.MinValue)
			{
				SetNumberFormat(row, column, int.MinValue, numFmtId);
				return;
			}

			int numSmtId0 = workbookStyleStorage._styleDatas._valueLookup[styleDataId]._numberFormatID;
			if (numSmtId0 > 0)
			{
				if (!numberFormats.GetRef(numSmtId0).CanBeOverridden(ref numberFormats.GetRef(numFmtId)))
					return;
			}
			SetNumberFormat(row, column, styleDataId, numFmtId);
		}

		/// <summary>
		/// Range version of SetAutoNumberFormat, applying the same rule cell by cell, column by
		/// column.
		/// </summary>
		internal void SetAutoNumberFormat(int row, int column, int row2, int column2, int numFmtId)
		{
			var workbookStyleStorage = _workbookStyleStorage;
			var numberFormats = workbookStyleStorage._numberFormats;
			for (int i = column; i <= column2; i++)
			{
				for (int j = row; j <= row2; j++)
				{
					int styleDataId = GetManualFlattenStyleDataId(j, i);
					if (styleDataId == int.MinValue)
					{
						SetNumberFormat(j, i, int.MinValue, numFmtId);
						continue;
					}

					int numSmtId0 = workbookStyleStorage._styleDatas._valueLookup[styleDataId]._numberFormatID;
					if (numSmtId0 > 0)
					{
						if (!numberFormats.GetRef(numSmtId0).CanBeOverridden(ref numberFormats.GetRef(numFmtId)))
							continue;
					}
					SetNumberFormat(j, i, styleDataId, numFmtId);
				}
			}
		}

		/// <summary>
		/// Stores an id at one level, as in GetStyle, releasing the old id's reference. The new
		/// id's reference is not added here; callers such as SetNumberFormat pass an id that Intern
		/// already counted.
		/// </summary>
		internal void SetStyle(int row, int column, int styleDataId)
		{
			WorkbookStyleStorage workbookStyleStorage = _workbookStyleStorage;
			StyleDataStorage styleDataStorage = workbookStyleStorage._styleDatas;

			if (row == -1)
			{
				if (column == -1)
				{
					// The old sheet id is released only when it is positive and differs from the
					// new one.
					if (_sheetStyleId > 0)
					{
						if (styleDataId != _sheetStyleId)
							styleDataStorage.Remove(_sheetStyleId, 1);
					}
					_sheetStyleId = styleDataId;
				}
				else
				{
					int key;
					if ((key = _columnStyles.GetQuickAccessKey(column)) >= 0)
					{
						int oldStyleId = _columnStyles.GetValueFromQuickAccessKey(key);
						styleDataStorage.Remove(oldStyleId, 1);
					}
					_columnStyles[column] = styleDataId;
				}
			}
			else if (column == -1)
			{
				IntervalArray<int> vector = _rowStyles;
				int key;
				if ((key = vector.GetQuickAccessKey(row)) >= 0)
				{
					int oldStyleId = vector.GetValueFromQuickAccessKey(key);
					styleDataStorage.Remove(oldStyleId, 1);
				}
				vector[row] = styleDataId;
			}
			else
			{
				IntervalArray<int> vector = _cellStyles[column];
				if (vector == null)
				{
					vector = new IntervalArray<int>();
					// A missing column array is created and stored before the cell is written.
					_cellStyles.SetValue(column, vector, false);
				}

				int key;
				if ((key = vector.GetQuickAccessKey(row)) >= 0)
				{
					int oldStyleId = vector.GetValueFromQuickAccessKey(key);
					styleDataStorage.Remove(oldStyleId, 1);
				}
				vector[row] = styleDataId;
			}
			workbookStyleStorage.IncreaseVersion();
		}

		/// <summary>
		/// Smallest row holding a row style or any cell style; -1 when there is none.
		/// </summary>
		internal int FirstNonEmptyRow()
		{
			int minRow = _rowStyles.FirstNonEmptyIndex();

			if (_cellStyles.DataLength > 0)
			{
				long key;
				IntervalArray<int> cellColumnStyle;
				key = _cellStyles.NextNonEmptyQuickAccessKey(-1, out cellColumnStyle);
				while (key != -1L)
				{
					int ret = cellColumnStyle.FirstNonEmptyIndex();
					if (ret >= 0)
					{
						if (minRow < 0 || ret < minRow)
							minRow = ret;
					}
					key = _cellStyles.NextNonEmptyQuickAccessKey(key, out cellColumnStyle);
				}
			}

			return minRow < 0 ? -1 : minRow;
		}

		/// <summary>
		/// Largest row holding a row style or any cell style; -1 when there is none.
		/// </summary>
		internal int LastNonEmptyRow()
		{
			int maxRow = _rowStyles.LastNonEmptyIndex();

			if (_cellStyles.DataLength > 0)
			{
				long key;
				IntervalArray<int> cellColumnStyle;
				key = _cellStyles.NextNonEmptyQuickAccessKey(-1, out cellColumnStyle);
				while (key != -1L)
				{
					int ret = cellColumnStyle.LastNonEmptyIndex();
					if (ret >= 0 && ret > maxRow)
						maxRow = ret;
					key = _cellStyles.NextNonEmptyQuickAccessKey(key, out cellColumnStyle);
				}
			}

			return maxRow < 0 ? -1 : maxRow;
		}

		/// <summary>
		/// A style counts as printable when, as requested, it has a fill other than the normal
		/// style's with a real pattern, or a displayable border, or, always, a number format id of
		/// 164 or more whose format carries a cell type.
		/// </summary>
		private bool ContainsPrintableData(
			ref StyleData styleData,
			bool printBorder, bool printFill)
		{
			int styleId;
			WorkbookStyleStorage workbookStyleStorage = _workbookStyleStorage;
			if (printFill)
			{
				styleId = styleData._fillID;
				if (styleId >= 0 && styleId != workbookStyleStorage._normalStyleData._fillID)
				{
					Fill fillData = workbookStyleStorage._fills._valueLookup[styleId];
					if (fillData._patternType != PatternType.Automatic && (short)fillData._patternType != 0)
					{
						return true;
					}
				}
			}
			if (printBorder)
			{
				styleId = styleData._borderID;
				if (styleId >= 0)
				{
					Border bordersData = workbookStyleStorage._borders._valueLookup[styleId];
					if (bordersData.IsDisplayable())
					{
						return true;
					}
				}
			}
			styleId = styleData._numberFormatID;
			if (styleId >= 164)
			{
				ICellType type = workbookStyleStorage._numberFormats.Get(styleId)._cellType;
				return type != null;
			}
			return false;
		}

		/// <summary>
		/// Finds the last printable row before excludeRow. Only the nearest row-style block is
		/// checked; each cell column is then walked backward while its blocks end after the current
		/// best, stopping at its first printable block.
		/// </summary>
		internal int PreviousNonEmptyPrintableRow(int excludeRow, bool printBorder, bool printFill)
		{
			StyleData[] valueLookup = _workbookStyleStorage._styleDatas._valueLookup;
			int index, styleDataId, index1;
			int maxRow = _rowStyles.
				PreviousNonEmptyBlockByIndex(excludeRow, out index, out index1, out styleDataId);
			maxRow = maxRow >= 0 && ContainsPrintableData(ref valueLookup[styleDataId], printBorder, printFill) ?
				index1 : -1;

			SparseArray<IntervalArray<int>> cellStyles = _cellStyles;
			long key = cellStyles.NextNonEmptyQuickAccessKey(-1, out IntervalArray<int> cellColumnStyle);
			while (key != -1L)
			{
				index = cellColumnStyle.PreviousNonEmptyBlockByIndex(excludeRow, out _, out index1, out styleDataId);
				while (index >= 0 && index1 > maxRow)
				{
					if (ContainsPrintableData(ref valueLookup[styleDataId], printBorder, printFill))
					{
						maxRow = index1;
						break;
					}
					index = cellColumnStyle.PreviousNonEmptyBlock(index, out _, out index1, out styleDataId);
				}
				key = cellStyles.NextNonEmptyQuickAccessKey(key, out cellColumnStyle);
			}

			return maxRow < 0 ? -1 : maxRow;
		}
		/// <summary>
		/// Finds the last printable column before excludeColumn: column-style blocks are walked
		/// back to the first printable one, then styled cell columns beyond it are checked with
		/// hidden rows taken into account.
		/// </summary>
		internal int PreviousNonEmptyPrintableColumn(int excludeColumn, bool printBorder, bool printFill,
			IntervalBitmap rowHiddenIntervalBitmap)
		{
			StyleData[] valueLookup = _workbookStyleStorage._styleDatas._valueLookup;
			int index, index3, styleDataId;
			int maxColumn = _columnStyles.
				PreviousNonEmptyBlockByIndex(excludeColumn, out index3, out index, out styleDataId);

			while (maxColumn >= 0 && !ContainsPrintableData(ref valueLookup[styleDataId], printBorder, printFill))
				maxColumn = _columnStyles.PreviousNonEmptyBlock(maxColumn, out index3, out index, out styleDataId);
			maxColumn = maxColumn >= 0 ? index : -1;

			SparseArray<IntervalArray<int>> cellStyles = _cellStyles;
			long key = cellStyles.PreviousNonEmptyQuickAccessKey(excludeColumn, out IntervalArray<int> cellColumnStyles, out index);
			while (key >= 0L && index > maxColumn)
			{
				if (IsPrintableColumn(
					cellColumnStyles,
					printBorder, printFill, rowHiddenIntervalBitmap))
					break;
				key = cellStyles.PreviousNonEmptyQuickAccessKey(key, out cellColumnStyles, out index);
			}

			// The larger of the column-style result and the cell column where the backward walk
			// stopped.
			return Math.Max(maxColumn, index);
		}

		/// <summary>
		/// A cell column is printable when a block that passes ContainsEmpty on the hidden-row
		/// bitmap holds printable data.
		/// </summary>
		private bool IsPrintableColumn(IntervalArray<int> cellColumnStyles,
			bool printBorder, bool printFill,
			IntervalBitmap rowHiddenIntervalBitmap)
		{
			StyleData[] valueLookup = _workbookStyleStorage._styleDatas._valueLookup;
			int cellColumnStylesDataLength = cellColumnStyles._elementCount;
			int[] values = cellColumnStyles._values;
			int[] startIndexes = cellColumnStyles._startIndexes;
			int[] endIndexes = cellColumnStyles._endIndexes;
			for (int rowStyleIndex = 0; rowStyleIndex < cellColumnStylesDataLength; ++rowStyleIndex)
			{
				if (rowHiddenIntervalBitmap.ContainsEmpty(startIndexes[rowStyleIndex], endIndexes[rowStyleIndex])
					&& ContainsPrintableData(ref valueLookup[values[rowStyleIndex]], printBorder, printFill))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Checks the column style first, then the column's cell runs.
		/// </summary>
		internal bool IsPrintableColumn(int column, bool printBorder, bool printFill, IntervalBitmap rowHiddenIntervalBitmap)
		{
			int key = _columnStyles.GetQuickAccessKey(column);
			if (key >= 0 && ContainsPrintableData(
				ref _workbookStyleStorage._styleDatas._valueLookup[_columnStyles.GetValueFromQuickAccessKey(key)],
				printBorder, printFill))
				return true;

			IntervalArray<int> cellColumnStyles = _cellStyles[column];
			return cellColumnStyles != null && IsPrintableColumn(cellColumnStyles, printBorder, printFill, rowHiddenIntervalBitmap);
		}

		/// <summary>
		/// Checks the row style first, then the cell at this row in each styled column, skipping
		/// columns marked in the hidden-column bitmap.
		/// </summary>
		internal bool IsPrintableRow(int row, bool printBorder, bool printFill, IntervalBitmap columnHiddenIntervalBitmap)
		{
			int key = _rowStyles.GetQuickAccessKey(row);
			if (key >= 0 && ContainsPrintableData(
				ref _workbookStyleStorage._styleDatas._valueLookup[_rowStyles.GetValueFromQuickAccessKey(key)],
				printBorder, printFill))
				return true;

			SparseArray<IntervalArray<int>> cellStyles = _cellStyles;
			long key2;
			IntervalArray<int> cellColumnStyles;
			int index;
			key2 = cellStyles.NextNonEmptyQuickAccessKey(-1, out cellColumnStyles, out index);
			while (key2 >= 0L)
			{
				key = cellColumnStyles.GetQuickAccessKey(row);
				if (key >= 0 && !columnHiddenIntervalBitmap.Get(index) && ContainsPrintableData(
					ref _workbookStyleStorage._styleDatas._valueLookup[cellColumnStyles.GetValueFromQuickAccessKey(key)],
					printBorder, printFill))
					return true;
				key2 = cellStyles.NextNonEmptyQuickAccessKey(key2, out cellColumnStyles, out index);
			}

			return false;
		}

		/// <summary>
		/// Returns the first column with a column style or cell styles, and reports the first
		/// cell-styled column separately through cellColumn.
		/// </summary>
		internal int FirstNonEmptyColumn(out int cellColumn)
		{
			int column = _columnStyles.FirstNonEmptyIndex();
			if (column == -1)
				return cellColumn = _cellStyles.NextNonEmptyIndex(-1);

			cellColumn = _cellStyles.NextNonEmptyIndex(-1);
			return cellColumn < 0 ? column : Math.Min(column, cellColumn);
		}

		/// <summary>
		/// Returns the last column with a column style or cell styles, and reports the last
		/// cell-styled column separately through cellColumn.
		/// </summary>
		internal int LastNonEmptyColumn(out int cellColumn)
		{
			int column = _columnStyles.LastNonEmptyIndex();
			if (column == -1)
				return cellColumn = _cellStyles.PreviousNonEmptyIndex(-1);

			cellColumn = _cellStyles.PreviousNonEmptyIndex(-1);
			return cellColumn < 0 ? column : Math.Max(column, cellColumn);
		}

		internal int NextNonEmptyColumnInCellStyle(int column, out IntervalArray<int> stylesInColumn)
		{
			int ret = _cellStyles.NextNonEmptyIndex(column, out stylesInColumn);
			return ret;
		}

		/// <summary>
		/// Creates a storage through the factory with no worksheet and copies the arrays into it.
		/// No references are added, and the clone's _workbookStyleStorage is not set here.
		/// </summary>
		public WorksheetStyleStorage Clone()
		{
			WorksheetStyleStorage worksheetStyleStorage
				= _worksheet._workbookSet._factory.GetWorksheetStyleStorage(null, _sheetStyleId);

			worksheetStyleStorage._rowStyles = _rowStyles.Clone();
			worksheetStyleStorage._columnStyles = _columnStyles.Clone();
			worksheetStyleStorage._cellStyles = _cellStyles.Clone(true);
			worksheetStyleStorage._sheetStyleId = _sheetStyleId;

			return worksheetStyleStorage;
		}

		/// <summary>
		/// Copies every array into an existing storage. Because both storages now hold the same
		/// ids, each id gains references: the sheet id once, and every row, column and cell run per
		/// entry.
		/// </summary>
		public void CopyTo(WorksheetStyleStorage clonedWorksheetStyleStorage)
		{
			StyleDataStorage attaStyleDataStorage
				= _worksheet._workbook._styles._workbookStyleStorage._styleDatas;
			if ((clonedWorksheetStyleStorage._sheetStyleId = _sheetStyleId)
				!= int.MinValue)
				attaStyleDataStorage.IncreaseRefCount(_sheetStyleId);

			_rowStyles.CopyTo(clonedWorksheetStyleStorage._rowStyles);
			_columnStyles.CopyTo(clonedWorksheetStyleStorage._columnStyles);
			_cellStyles.CopyTo(clonedWorksheetStyleStorage._cellStyles, true);

			StyleDataStorage styleDataStorage = attaStyleDataStorage;
			styleDataStorage.IncreaseRefCount(_rowStyles, 0, int.MaxValue);
			styleDataStorage.IncreaseRefCount(_columnStyles, 0, int.MaxValue);
			styleDataStorage.IncreaseRefCount(_cellStyles);
		}

		/// <summary>
		/// For export and printing.
		/// </summary>
		public void ExportRowHeader(IntervalArray<int>[] cellStyleDatas,
			int rowHeaderColumnCount, int columnHeaderRowCount, int rowCount)
		{
			RenderRowStyles(cellStyleDatas, _rowStyles, rowHeaderColumnCount, columnHeaderRowCount, 0);
			RenderCellStyles(_cellStyles,
				cellStyleDatas, columnHeaderRowCount, 0, rowCount, rowHeaderColumnCount);
		}

		/// <summary>
		/// Writes each styled column below columnCount into targetCellStyles at columnOffset,
		/// shifting rows by rowOffset. An empty target slot takes a clone of the whole array when
		/// there is no row offset and all its rows fit.
		/// </summary>
		internal static void RenderCellStyles(SparseArray<IntervalArray<int>> cellStyles,
			IList<IntervalArray<int>> targetCellStyles,
			int rowOffset, int columnOffset, int rowCount, int columnCount)
		{
			IntervalArray<int> cellColumnStyleIds;
			for (long j = cellStyles.NextNonEmptyQuickAccessKey(-1, out cellColumnStyleIds, out int i);
				j != -1L && i < columnCount;
				j = cellStyles.NextNonEmptyQuickAccessKey(j, out cellColumnStyleIds, out i))
			{
				int index = i + columnOffset;
				IntervalArray<int> cellColumnStyleIds2 =
					targetCellStyles[index];

				if (cellColumnStyleIds2 == null)
				{
					if (rowOffset == 0 && rowCount >= cellColumnStyleIds.DataLength)
					{
						targetCellStyles[index] = cellColumnStyleIds.Clone();
						continue;
					}
					targetCellStyles[index] = cellColumnStyleIds2 = new IntervalArray<int>();
				}

				IntervalArray<int>.CopyIgnoredEmpty(
					cellColumnStyleIds, 0, cellColumnStyleIds2, rowOffset, rowCount);
			}
		}

		/// <summary>
		/// Writes column ids cell by cell into every row from rowOffset up to columnStyleRowCount
		/// that no row style covers. Example: with a row style on rows 2..3 and 6 rows, rows 0..1
		/// and 4..5 receive the column id.
		/// </summary>
		internal static void RenderColumnStyles(IList<IntervalArray<int>> cellStyleIds,
			IntervalArray<int> columnStyles, int columnStyleRowCount,
			IntervalArray<int> rowStyleIds, int columnOffset, int rowOffset)
		{
			int columnIndex;
			int mergeEndIndex, styleDataId;
			int vectorIndex = columnStyles.
				NextNonEmptyBlockByIndex(-1, out columnIndex, out mergeEndIndex, out styleDataId);
			while (vectorIndex >= 0)
			{
				int blockStartOffset = rowOffset;

				int index1, index2;
				int vectorIndex2 = rowStyleIds.
					NextNonEmptyBlockByIndex(-1, out index1, out index2, out _);
				// With no row styles, the end marker makes the gap run to columnStyleRowCount.
				if (vectorIndex2 < 0)
				{
					index1 = index2 = columnStyleRowCount;
				}
				mergeEndIndex += columnOffset;

				//BlockList to Array.
				while (blockStartOffset < columnStyleRowCount)
				{
					if (blockStartOffset < index1)
					{
						//This is for column whole row.
						for (int j = blockStartOffset; j < index1; j++)
							for (int k = columnIndex + columnOffset; k <= mergeEndIndex; k++)
							{
								IntervalArray<int> cellColumnStyles = cellStyleIds[k];
								if (cellColumnStyles == null)
									cellStyleIds[k] = cellColumnStyles = new IntervalArray<int>();
								cellColumnStyles[j] = styleDataId;
							}
					}

					blockStartOffset = index2 + 1;

					vectorIndex2 = rowStyleIds.
						NextNonEmptyBlock(vectorIndex2, out index1, out index2, out _);
					if (vectorIndex2 < 0)
					{
						index1 = index2 = columnStyleRowCount;
					}
				}

				vectorIndex = columnStyles.
					NextNonEmptyBlock(vectorIndex, out columnIndex, out mergeEndIndex, out styleDataId);
			}
		}

		/// <summary>
		/// Fills each row-style block, shifted by rowOffset, across rowStyleColumnCount columns
		/// starting at columnOffset.
		/// </summary>
		private void RenderRowStyles(IList<IntervalArray<int>> cellStyleIds,
			IntervalArray<int> rowStyleIds, int rowStyleColumnCount,
			int rowOffset, int columnOffset)
		{
			int rowIndex;
			int mergeEndIndex, styleDataId;
			int vectorIndex = rowStyleIds.
				NextNonEmptyBlockByIndex(-1, out rowIndex, out mergeEndIndex, out styleDataId);
			while (vectorIndex >= 0)
			{
				int fillCount = mergeEndIndex - rowIndex + 1;

				rowIndex += rowOffset;

				for (int i = columnOffset, end = columnOffset + rowStyleColumnCount; i < end; ++i)
				{
					IntervalArray<int> cellColumnStyles = cellStyleIds[i];
					if (cellColumnStyles == null)
						cellStyleIds[i] = cellColumnStyles = new IntervalArray<int>();
					cellColumnStyles.Fill(rowIndex, fillCount, styleDataId);
				}

				vectorIndex = rowStyleIds.
					NextNonEmptyBlock(vectorIndex, out rowIndex, out mergeEndIndex, out styleDataId);
			}
		}

		/// <summary>
		/// Releases every reference this storage holds: the sheet id, then each block of column,
		/// row and cell styles. The value returned through index2 is passed to Remove as the count.
		/// </summary>
		internal void Dispose()
		{
			StyleDataStorage vectorBase = _workbookStyleStorage._styleDatas;

			if (_sheetStyleId != int.MinValue)
				vectorBase.Remove(_sheetStyleId, 1);

			int block, index2, styleDataId;
			if ((block = _columnStyles.NextNonEmptyBlock(-1,
				out index2, out styleDataId)) != -1)
			{
				do
				{
					vectorBase.Remove(styleDataId, index2);
				}
				while ((block = _columnStyles.
					NextNonEmptyBlock(block, out index2, out styleDataId)) != -1);
			}

			if ((block = _rowStyles.NextNonEmptyBlock(-1,
				out index2, out styleDataId)) != -1)
			{
				do
				{
					vectorBase.Remove(styleDataId, index2);
				}
				while ((block = _rowStyles.
					NextNonEmptyBlock(block, out index2, out styleDataId)) != -1);
			}

			SparseArray<IntervalArray<int>> cells = _cellStyles;

			long key;
			IntervalArray<int> columnCell;
			if ((key = cells.NextNonEmptyQuickAccessKey(-1, out columnCell)) != -1)
			{
				do
				{
					if ((block = columnCell.
						NextNonEmptyBlock(-1, out index2, out styleDataId)) != -1)
					{
						do
						{
							vectorBase.Remove(styleDataId, index2);
						}
						while ((block = columnCell.
							NextNonEmptyBlock(block, out index2, out styleDataId)) != -1);
					}
				}
				while ((key = cells.NextNonEmptyQuickAccessKey(key, out columnCell)) != -1);
			}
		}

		/// <summary>
		/// Cell style expansion at the time of row movement
		/// </summary>
		internal void ExpandCellStylesVertical(int column, int column2, int row, int count)
		{
			SparseArray<IntervalArray<int>> cells = _cellStyles;
			int tempRow = row - 1;
			IntervalArray<int> vector;
			long key;
			if ((key = cells.NextNonEmptyQuickAccessKey(column - 1, out vector)) != -1)
			{
				int tempColumn;
				StyleDataStorage styleDataStorage = _workbookStyleStorage._styleDatas;
				do
				{
					int newKey = vector.GetQuickAccessKey(tempRow);
					if (newKey >= 0)
					{
						int styleDataIdInVector = vector.GetValueFromQuickAccessKey(newKey);
						styleDataStorage.
							IncreaseRefCount(styleDataIdInVector,
							vector.FillIfEmpty(row, count, styleDataIdInVector));
					}
					key = cells.NextNonEmptyQuickAccessKey(key, out vector, out tempColumn);
				} while (key != -1 && tempColumn <= column2);
				_workbookStyleStorage.IncreaseVersion();
			}
		}

		/// <summary>
		/// Cell style expansion at the time of column movement
		/// </summary>
		internal void ExpandCellStylesHorizontal(
			int row, int row2, int column, int count)
		{
			bool extended = false;

			WorkbookStyleStorage workbookStyleStorage = _workbookStyleStorage;
			StyleDataStorage styleDataStorage = workbookStyleStorage._styleDatas;
			SparseArray<IntervalArray<int>> cells = _cellStyles;

			if (row == COLUMN_INDEX_FOR_ROW_STYLES && column != 0)
			{
				int key = _columnStyles.GetQuickAccessKey(column - 1);
				if (key >= 0)
				{
					int columnStyleId = _columnStyles.GetValueFromQuickAccessKey(key);
					_columnStyles.Fill(column, count, columnStyleId);
					styleDataStorage.IncreaseRefCount(columnStyleId, count);
					extended = true;
				}
			}

			IntervalArray<int> vector;
			if (column != 0 && (vector = cells[column - 1]) != null)
			{
				int vectorIndex;
				vectorIndex = vector.BinarySearch(row);
				// If no run of the left column reaches into row..row2, the method returns at once,
				// without the version bump below.
				if (vectorIndex < 0)
				{
					vectorIndex = ~vectorIndex;
					if (vectorIndex == vector._elementCount || vector._startIndexes[vectorIndex] > row2)
						return;
				}

				int vectorIndex2;
				vectorIndex2 = vector.BinarySearch(row2);
				// The complement minus one gives the last block starting before row2.
				if (vectorIndex2 < 0)
					vectorIndex2 = ~vectorIndex2 - 1;

				IntervalArray<int> vector2;
				cells[column] = vector2 = vector.Clone(
					vectorIndex, vectorIndex2);

				for (int j = column + 1, end = column + count; j < end; ++j)
					cells[j] = vector2.Clone();

				// References are added for the clones: once for the single-column case, and with
				// count for more.
				if (count == 1)
				{
					styleDataStorage.IncreaseRefCount(vector2);
				}
				else
				{
					styleDataStorage.IncreaseRefCount(vector2, count);
				}
				workbookStyleStorage.IncreaseVersion();
			}
			else
			{
				if (extended)
					workbookStyleStorage.IncreaseVersion();
			}
		}

		/// <summary>
		/// Base hook for resolving named styles during protection checks; the base version leaves
		/// styleData unchanged.
		/// </summary>
		internal virtual void LookupNamedStyle(ref StyleData styleData)
		{ }

		/// <summary>
		/// Scans cell runs in the rectangle and returns true on an explicitly set Locked flag.
		/// Unlocked runs are marked in a bitmap laid out column by column, rowCount cells each.
		/// Example: with column 3, row 10 and 5 rows, the cell at column 5 row 12 is bit (2 × 5) +
		/// 2 = 12.
		/// </summary>
		private bool ContainsLockedCellDirectInCompositeMode(
			int row, int column, int row2, int column2, IntervalBitmap unlockedCells)
		{
			SparseArray<IntervalArray<int>> cells = _cellStyles;
			long key;
			IntervalArray<int> vector;
			int index;
			key = cells.NextNonEmptyQuickAccessKey(column - 1, out vector, out index);
			if (key != -1L && index <= column2)
			{
				StyleDataStorage styleDataStorage = _workbookStyleStorage._styleDatas;
				StyleData styleData = StyleData.Empty;
				int fillCount = row2 - row + 1;

				do
				{
					int tempRow, index1, index2, styleDataId;
					if ((tempRow = vector.
						NextNonEmptyBlockByIndex(row - 1, out index1, out index2, out styleDataId)) != -1
						&& index1 <= row2)
					{
						do
						{
							styleData = styleDataStorage.Get(styleDataId);
							if (styleData._name != null)
								LookupNamedStyle(ref styleData);
							if (styleData._protection.Locked)
							{
								if (styleData._protection.IsSet(CellProtectionAttributes.Locked))
								{
									return true;
								}
							}
							else
							{
								unlockedCells.Fill((index - column) * fillCount + index1 - row,
									Math.Min(index2, row2) - index1 + 1);
							}
						}
						while ((tempRow = vector.
							NextNonEmptyBlock(tempRow, out index1, out index2, out styleDataId)) != -1
							&& index1 <= row2);
					}
				}
				while ((key = cells.
					NextNonEmptyQuickAccessKey(key, out vector, out index)) != -1 && index <= column2);
			}
			return false;
		}

		/// <summary>
		/// Reports whether any cell in the rectangle is locked or has a read-only editor type.
		/// Compositor mode uses a separate path. Flatten mode checks cell runs, then the row and
		/// column styles that show through gaps, honoring protection on the owning sheet for
		/// sub-worksheets.
		/// </summary>
		internal bool ContainsLockedCell(int row, int column, int row2, int column2, bool defaultLocked)
		{
			// True when the range is not inside one block: its start has no run, or its end falls
			// in a different block.
			bool ContainsEmptyRange(IntervalArray<int> vectorStyles, int vectorIndex1, int vectorIndex2)
			{
				int blockIndex = vectorStyles.BinarySearch(vectorIndex1);
				if (blockIndex < 0)
					return true;
				return blockIndex != vectorStyles.BinarySearch(vectorIndex2);
			}

			WorkbookStyleStorage workbookStyleStorage = _workbookStyleStorage;
			if (workbookStyleStorage._styles._compositors != null)
				return ContainsLockedCellInCompositeMode(row, column, row2, column2);

			StyleDataStorage styleDataStorage = workbookStyleStorage._styleDatas;
			bool isProtectedSheet;

			if (_worksheet.Type == _WorksheetType.SubWorksheet)
			{
				Worksheet ownerSheet = (_worksheet as SubWorksheet)._ownerWorksheet;
				isProtectedSheet = ownerSheet._protection._enabled;
			}
			else
			{
				isProtectedSheet = _worksheet._protection._enabled;
			}

			StyleData[] styleDataLookup = styleDataStorage._valueLookup;
			// With the sheet protected, an explicit Locked flag decides; an unset flag counts as
			// locked when t is true. Number formats of 164 or more with a read-only editor type
			// also count as locked.
			bool IsStyleDataContainsLockedCell(int styleDataId, bool t)
			{
				if (isProtectedSheet)
				{
					ref CellProtection cellProtection = ref styleDataLookup[styleDataId]._protection;
					if (cellProtection.IsSet(CellProtectionAttributes.Locked))
					{
						if (cellProtection.Locked)
							return true;
					}
					else if (t)
						return true;
				}
				int numberFormatId = styleDataLookup[styleDataId]._numberFormatID;
				if (numberFormatId >= 164)
				{
					ICellType cellType = workbookStyleStorage._numberFormats.Get(numberFormatId)._cellType;
					if (cellType is ICellEditor editor)
						return editor.IsReadOnly();
				}
				return false;
			}

			// With t true, unstyled gaps inside the range count as locked, since they take the
			// default.
			bool ContainsLockedCell(IntervalArray<int> vectorStyles, int vectorIndex1, int vectorIndex2, bool t)
			{
				int tempIndex1 = vectorIndex1 - 1, index1, index2, styleDataId;
				int vectorIndex = vectorStyles.
					NextNonEmptyBlockByIndex(tempIndex1, out index1, out index2, out styleDataId);
				while (vectorIndex >= 0 && index1 <= vectorIndex2)
				{
					if (t)
					{
						//When the vector is not completely empty.
						if (tempIndex1 + 1 < index1)
							return true;
					}
					if (IsStyleDataContainsLockedCell(styleDataId, t))
						return true;
					tempIndex1 = index2;
					vectorIndex = vectorStyles.
						NextNonEmptyBlock(vectorIndex, out index1, out index2, out styleDataId);
				}
				if (t)
				{
					if (tempIndex1 < vectorIndex2)
						return true;
				}
				return false;
			}

			SparseArray<IntervalArray<int>> cells = _cellStyles;
			IntervalArray<int> rowStyles = _rowStyles;
			IntervalArray<int> columnStyles = _columnStyles;

			// Unstyled cells default to locked only when the sheet is protected and the normal
			// style is locked.
			bool isProtected = isProtectedSheet &&
				workbookStyleStorage._normalStyleData._protection.Locked;

			bool containsEmptyRow = ContainsEmptyRange(rowStyles, row, row2);
			bool containsLockedRow = ContainsLockedCell(rowStyles, row, row2, false);

			int tempRow = row - 1;
			int tempColumn = column - 1;
			int columnIndex;
			IntervalArray<int> vector;
			long key = cells.NextNonEmptyQuickAccessKey(tempColumn, out vector, out columnIndex);
			while (key != -1L && columnIndex <= column2)
			{
				// Columns without cell arrays are locked if a row style is locked, or if some rows
				// are unstyled and the column style or default locks them.
				if (tempColumn + 1 < columnIndex)
				{
					if (containsLockedRow || containsEmptyRow
						&& ContainsLockedCell(columnStyles, tempColumn + 1, columnIndex - 1, isProtected))
						return true;
				}

				int tempRow2 = tempRow;
				int tempRow3, index1, index2, styleDataId;
				tempRow3 = vector.
					NextNonEmptyBlockByIndex(tempRow, out index1, out index2, out styleDataId);
				while (tempRow3 >= 0 && index1 <= row2)
				{
					// Unstyled rows in this column fall back to the row style, or where no row
					// style exists, to this column's style.
					if (tempRow2 + 1 < index1)
					{
						if (ContainsLockedCell(rowStyles, tempRow2 + 1, index1 - 1, false) || ContainsEmptyRange(rowStyles, tempRow2 + 1, index1 - 1)
							&& ContainsLockedCell(columnStyles, columnIndex, columnIndex, isProtected))
							return true;
					}
					if (IsStyleDataContainsLockedCell(styleDataId, defaultLocked))
						return true;
					tempRow2 = index2;
					tempRow3 = vector.
						NextNonEmptyBlock(tempRow3, out index1, out index2, out styleDataId);
				}
				if (tempRow2 < row2)
				{
					if (ContainsLockedCell(rowStyles, tempRow2 + 1, row2, false) || ContainsEmptyRange(rowStyles, tempRow2 + 1, row2)
					&& ContainsLockedCell(columnStyles, columnIndex, columnIndex, isProtected))
						return true;
				}

				tempColumn = columnIndex;
				key = cells.NextNonEmptyQuickAccessKey(key, out vector, out columnIndex);
			}

			// Columns after the last styled one are checked the same way as gaps.
			if (tempColumn < column2)
			{
				if (containsLockedRow)
					return true;
				else if (containsEmptyRow)
					return ContainsLockedCell(columnStyles, tempColumn + 1, column2, isProtected);
			}

			return false;
		}

		/// <summary>
		/// Compositor-mode lock check in stages: direct cell styles, then row styles, then column
		/// styles, each either returning true for an explicit lock or marking unlocked cells. After
		/// each stage, one bitmap interval spanning every cell means all are unlocked, so it
		/// returns false. The sheet level is checked last.
		/// </summary>
		private bool ContainsLockedCellInCompositeMode(int row, int column, int row2, int column2)
		{
			WorkbookStyleStorage workbookStyleStorage = _workbookStyleStorage;
			StyleDataStorage styleDataStorage = workbookStyleStorage._styleDatas;
			StyleData styleData; int styleDataId;

			int rowCount = row2 - row + 1;
			int columnCount = column2 - column + 1;
			int cellLength = rowCount * columnCount;
			IntervalBitmap unlockedCells = new IntervalBitmap();

			if (ContainsLockedCellDirectInCompositeMode(row, column, row2, column2, unlockedCells))
				return true;

			if (unlockedCells._elementCount == 1 && unlockedCells.ElementCount == cellLength)
				return false;

			IntervalArray<int> rowStyles = _rowStyles;
			int lastIndex, index1, index2;

			if ((lastIndex = rowStyles.NextNonEmptyBlockByIndex(row - 1, out index1, out index2, out styleDataId)) != -1
				&& index1 <= row2)
			{
				do
				{
					styleData = styleDataStorage.Get(styleDataId);
					if (styleData._name != null)
						LookupNamedStyle(ref styleData);
					if (styleData._protection.Locked)
					{
						if (styleData._protection.IsSet(CellProtectionAttributes.Locked))
						{
							return true;
						}
					}
					else
					{
						if (index2 > row2)
							index2 = row2;
						// Bitmap position of this row in the first column; each later column is
						// rowCount positions further on.
						int vectorIndex = index1 - row;
						if (index1 != index2)
						{
							int fillCount2 = index2 - index1 + 1;
							for (int j = column; j <= column2; ++j)
							{
								unlockedCells.Fill(vectorIndex, fillCount2);
								vectorIndex += rowCount;
							}
						}
						else
						{
							for (int j = column; j <= column2; ++j)
							{
								unlockedCells.Set(vectorIndex);
								vectorIndex += rowCount;
							}
						}
					}
				}
				while ((lastIndex = rowStyles.
					NextNonEmptyBlock(lastIndex, out index1, out index2, out styleDataId)) != -1
					&& index1 <= row2);
			}

			if (unlockedCells._elementCount == 1 && unlockedCells.ElementCount == cellLength)
				return false;

			IntervalArray<int> columnStyles = _columnStyles;
			if ((lastIndex = columnStyles.NextNonEmptyBlockByIndex(column - 1, out index1, out index2, out styleDataId)) != -1
				&& index1 <= column2)
			{
				do
				{
					styleData = styleDataStorage.Get(styleDataId);
					if (styleData._name != null)
						LookupNamedStyle(ref styleData);
					if (styleData._protection.Locked)
					{
						if (styleData._protection.IsSet(CellProtectionAttributes.Locked))
						{
							return true;
						}
					}
					else
					{
						// A whole unlocked column block marks rowCount bits per column in one run.
						unlockedCells.Fill((index1 - column) * rowCount,
							(Math.Min(index2, column2) - index1 + 1) * rowCount);
					}
				}
				while ((lastIndex = columnStyles.
					NextNonEmptyBlock(lastIndex, out index1, out index2, out styleDataId)) != -1
					&& index1 <= column2);
			}

			if (unlockedCells._elementCount == 1 && unlockedCells.ElementCount == cellLength)
				return false;

			StyleData sheetStyleData = StyleData.Empty;
			if (_sheetStyleId != int.MinValue)
			{
				sheetStyleData = styleDataStorage.Get(_sheetStyleId);
				if (sheetStyleData._name != null)
					LookupNamedStyle(ref sheetStyleData);
			}
			else
				sheetStyleData = styleDataStorage.Get(0);

			// With compositor slot 3, each row's composite protection is merged with the sheet
			// style's before testing; otherwise the sheet style alone decides.
			IStyleCompositor compositor = workbookStyleStorage._styles._compositors[3];
			if (compositor != null)
			{
				Worksheet worksheet = _worksheet;
				for (int j = row; j <= row2; ++j)
				{

					styleData = StyleData.Empty;
					compositor.
						Composite(worksheet, j, -1, ref styleData);
					if (styleData._name != null)
						LookupNamedStyle(ref styleData);
					styleData._protection.Merge(ref sheetStyleData._protection);

					if (styleData._protection.Locked && styleData._protection.IsSet(CellProtectionAttributes.Locked))
					{
						return true;
					}
				}
			}
			else
			{
				if (sheetStyleData._protection.Locked && sheetStyleData._protection.IsSet(CellProtectionAttributes.Locked))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// A row is used if it has a row style or any styled column holds a non-negative id at that
		/// row.
		/// </summary>
		internal bool IsRowUsed(int row)
		{
			long key = _rowStyles.GetQuickAccessKey(row);
			if (key >= 0)
				return true;

			int column;
			IntervalArray<int> cellColumnStyle;
			// The failed row lookup leaves key negative, and the walk over styled columns starts
			// from it.
			key = _cellStyles.NextNonEmptyQuickAccessKey(key, out cellColumnStyle, out column);
			while (key != -1L && column < int.MaxValue)
			{
				if (cellColumnStyle[row] > -1)
					return true;
				key = _cellStyles.NextNonEmptyQuickAccessKey(key, out cellColumnStyle, out column);
			}

			return false;
		}

		/// <summary>
		/// Only column-level styles count here; cell styles in the column are not checked.
		/// </summary>
		internal bool IsColumnUsed(int column)
		{
			long key = _columnStyles.GetQuickAccessKey(column);
			return key >= 0;
		}

		/// <summary>
		/// Empty when no cell, row or column data is stored and there is no sheet id, or when in
		/// flatten mode, where the sheet id is not taken into account.
		/// </summary>
		internal bool IsEmpty()
		{
			return _cellStyles.DataLength == 0 && _rowStyles.DataLength == 0 && _columnStyles.DataLength == 0
				&& (_sheetStyleId < 0 || _worksheet._workbook._styles._compositors == null);
		}
	}
	#endregion
}
