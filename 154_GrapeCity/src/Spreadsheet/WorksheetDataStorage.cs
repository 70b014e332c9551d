using GrapeCity.CalcEngine;
using System;
using System.Collections.Generic;

using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.CalcEngine;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet
{
	/// <summary>
	/// Belongs to exactly one WorksheetBase. A column with no content is normally a null slot
	/// rather than an empty ColumnData, because the clearing paths return collectable columns to
	/// the workbook; code that rents a column and leaves it empty is responsible for collecting it
	/// again.
	/// </summary>
	internal class WorksheetDataStorage
	{
		#region constants
		/// <summary>
		/// Returned by GetFormulaType for a cell whose formula data is an actual formula;
		/// SPILLED_FORMULA is returned for formula data that is not an actual formula, and 0 means
		/// the cell has no formula data at all.
		/// </summary>
		internal const byte FORMULA = 1;
		internal const byte SPILLED_FORMULA = 2;
		#endregion

		#region fields
		/// <summary>
		/// Indexed by column number with capacity int.MaxValue. Iteration uses long quick-access
		/// keys as resumable cursors: a search from an int starts after that column index, a search
		/// from a long continues after that key, and -1 signals that no further allocated column
		/// exists.
		/// </summary>
		SparseArray<ColumnData> _columns;
		/// <summary>
		/// Source of the workbook (used for renting and returning ColumnData and for the shared
		/// string stores) and of the workbook set whose calculation engine every formula operation
		/// here talks to.
		/// </summary>
		internal WorksheetBase _worksheet;
		/// <summary>
		/// Can be non-null while binding is off: the DataManager setter turns binding on only when
		/// the manager also has a DataSource, so code that tests this field for null is not the
		/// same test as IsBindingData.
		/// </summary>
		internal DataManager _dataManager;
		/// <summary>
		/// Gate for every bound-cell lookup. While it is true the bound paths dereference
		/// _dataManager without a null check, so the flag must never be true with no manager
		/// attached.
		/// </summary>
		bool _isUsedDataBinding;
		internal bool _requireCalculationCallback;
		#endregion

		/// <summary>
		/// Starts with no columns and no data manager, so binding is off until a manager with a
		/// data source is assigned.
		/// </summary>
		internal WorksheetDataStorage(WorksheetBase worksheet)
		{
			_worksheet = worksheet;
			_columns = new SparseArray<ColumnData>(int.MaxValue);
		}

		/// <summary>
		/// Reads the same flag the bound paths test; kept inlined because it sits on hot read paths
		/// such as the multi-column emptiness checks.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		internal bool IsBindingData() => _isUsedDataBinding;

		internal DataManager DataManager
		{
			get
			{
				return _dataManager;
			}
			// Assigning the same instance does nothing. Otherwise the previous manager is disposed
			// only if binding was active, and the flag is recomputed; assigning null after a bound
			// manager disposes the old one and leaves binding off.
			set
			{
				if (_dataManager != value)
				{
					if (_isUsedDataBinding) _dataManager.Dispose();

					_dataManager = value;
					_isUsedDataBinding = value != null && value.DataSource != null;
				}
			}
		}

		/// <summary>
		/// Overrides the binding flag without checking the manager; setting it to true requires a
		/// non-null _dataManager, since IsColumnBound and friends are then called on it directly.
		/// </summary>
		internal void SetIsUsedDataBinding(bool value) => _isUsedDataBinding = value;

		/// <summary>
		/// Writes one CellValue per column from column through column2 on a single row, starting at
		/// values[writeIndex]; for row 3, columns 2..4 and writeIndex 10 it fills values[10], [11]
		/// and [12]. The caller must size the array, and reads go through GetValue, so bound values
		/// and pending spills are honoured.
		/// </summary>
		public void GetSpilledValueRange(int row, int column, int column2, CellValue[] values, int writeIndex, bool emptyAsZero = true)
		{
			for (int c = column; c <= column2; c++)
			{
				var value = GetValue(row, c);
				if (value == null)
				{
					// An empty cell becomes numeric zero by default, or a reset (empty) CellValue
					// when emptyAsZero is false.
					if (emptyAsZero)
					{
						values[writeIndex].SetZero();
					}
					else
					{
						values[writeIndex].Reset();
					}
				}
				else values[writeIndex].SetValue(value, true);
				writeIndex++;
			}
		}

		/// <summary>
		/// Returns the displayed value of one cell: for a bound cell the data manager's value,
		/// unless the column stores a formula entry covering the row, in which case the column data
		/// answers; for any other cell the column data answers, or null when the column is
		/// unallocated.
		/// </summary>
		public object GetValue(int row, int column)
		{
			var calculationEngine = _worksheet._workbookSet._calcEngine;
			// With dynamic arrays enabled, pending untouched expression ranges are processed first
			// so that spilled results read below are current; this is skipped when the head index
			// is 0 (nothing pending) or while the engine forbids changing expression range
			// structure.
			if ((calculationEngine.CalcFeatures & CalcFeatures.DynamicArray) != 0)
			{
				var nextCell = calculationEngine._untouchedCalcNode.HeadExpressionRangeIndex;
				if (nextCell != 0 && !calculationEngine.IsPreventChangingExpressionRangeStructure) calculationEngine.ProcessUntouchedExpressionRanges(true, true, false);
			}

			ColumnData columnData = _columns[column];
			// Both the row and the column must be bound for the data manager to be consulted; a
			// bound column with an unbound row is served entirely by the column data.
			if (_isUsedDataBinding && _dataManager.IsColumnBound(column) && _dataManager.IsRowBound(row))
			{
				if (columnData == null)
				{
					return _dataManager.GetValue(row, column);
				}

				// Locates the data entry containing the row. spill is the row's offset inside that
				// entry; for an entry starting at row 10 with Length 3, row 12 gives spill 2
				// (covered) and row 13 gives spill 3, which is past the entry, so the bound value
				// is returned.
				ColumnData.DataEntry dataEntry = columnData._dataBlock.Values[columnData.GetDataEntryRawIndex(row)];
				int spill = row - dataEntry.RowIndex;
				if (spill >= dataEntry.Length)
				{
					return DataManager.GetValue(row, column);
				}

				// Only a formula entry can override a bound value; any stored constant under a
				// bound cell is ignored in favour of the data manager.
				if (dataEntry.DataType != ColumnData.DataType.Formula)
				{
					return DataManager.GetValue(row, column);
				}

				dataEntry.GetValue(columnData, row);
			}

			// Reached for unbound cells and for bound cells covered by a formula entry; the
			// null-conditional returns null for an unallocated column.
			return columnData?.GetValue(row);
		}

		/// <summary>
		/// Same bound-cell precedence as GetValue, but it neither processes untouched expression
		/// ranges first nor uses ColumnData.GetValue; the final read goes through
		/// ColumnData.GetValueDirect.
		/// </summary>
		public object GetValueDirect(int row, int column)
		{
			ColumnData columnData = _columns[column];
			if (_isUsedDataBinding && _dataManager.IsColumnBound(column) && _dataManager.IsRowBound(row))
			{
				if (columnData == null)
				{
					return _dataManager.GetValue(row, column);
				}

				ColumnData.DataEntry dataEntry = columnData._dataBlock.Values[columnData.GetDataEntryRawIndex(row)];
				int spill = row - dataEntry.RowIndex;
				if (spill >= dataEntry.Length)
				{
					return DataManager.GetValue(row, column);
				}

				if (dataEntry.DataType != ColumnData.DataType.Formula)
				{
					return DataManager.GetValue(row, column);
				}

				dataEntry.GetValueDirect(columnData, row);
			}

			return columnData?.GetValueDirect(row);
		}

		/// <summary>
		/// Same bound-cell precedence as GetValue without processing untouched ranges; for unbound
		/// or formula-covered cells the answer comes from ColumnData.GetUnspilledValue.
		/// </summary>
		internal object GetUnspilledValue(int row, int column)
		{
			ColumnData columnData = _columns[column];
			if (_isUsedDataBinding && _dataManager.IsColumnBound(column) && _dataManager.IsRowBound(row))
			{
				if (columnData == null)
				{
					return _dataManager.GetValue(row, column);
				}

				ColumnData.DataEntry dataEntry = columnData._dataBlock.Values[columnData.GetDataEntryRawIndex(row)];
				int spill = row - dataEntry.RowIndex;
				if (spill >= dataEntry.Length)
				{
					return DataManager.GetValue(row, column);
				}

				if (dataEntry.DataType != ColumnData.DataType.Formula)
				{
					return DataManager.GetValue(row, column);
				}

				dataEntry.GetValue(columnData, row);
			}

			return columnData?.GetUnspilledValue(row);
		}

		/// <summary>
		/// True only when no column has ever been allocated (DataLength 0) and there is either no
		/// binding or a bound source with zero rows.
		/// </summary>
		internal bool IsEmpty()
		{
			return _columns.DataLength == 0 && (!IsBindingData() || _dataManager.RowCount == 0);
		}

		/// <summary>
		/// A bound cell holding a non-null value is non-empty; a bound cell whose value is null
		/// still falls through to the column data, so a formula stored there keeps the cell
		/// non-empty.
		/// </summary>
		internal bool IsEmpty(int row, int column)
		{
			if (_isUsedDataBinding && _dataManager.IsColumnBound(column) && _dataManager.IsRowBound(row) && _dataManager.GetValue(row, column) != null)
			{
				return false;
			}

			ColumnData columnData = _columns[column];
			return columnData == null || columnData.IsEmpty(row);
		}

		/// <summary>
		/// After a cell is calculated, pushes the column data's value of a bound cell back into the
		/// data manager's view so the source sees formula results; unbound cells and unallocated
		/// columns are left alone.
		/// </summary>
		internal virtual void CalculationCallback(int row, int column)
		{
			if (_isUsedDataBinding && _dataManager.IsRowBound(row) && _dataManager.IsColumnBound(column))
			{
				var columnData = _columns[column];
				if (columnData != null)
				{
					_dataManager.UpdateValueToDataView(row, column, columnData.GetValue(row));
				}
			}
		}

		/// <summary>
		/// Returns the nearest column left of excludeColumn, and not left of minColumn, whose cell
		/// on row is non-empty, or -1. Without a data source it only visits allocated columns: with
		/// columns 2, 5 and 9 allocated, excludeColumn 9 and minColumn 3, it checks column 5 and,
		/// if that cell is empty, stops at column 2 because 2 &lt; 3.
		/// </summary>
		internal int PreviousNonEmptyColumn(int row, int excludeColumn, int minColumn)
		{
			if (_dataManager == null || _dataManager.DataSource == null)
			{
				var columns = _columns;
				// The out parameter reuses excludeColumn as the index of the column just found, so
				// from here on it names the candidate, not the excluded column.
				long key = columns.PreviousNonEmptyQuickAccessKey(excludeColumn, out var columnData, out excludeColumn);
				while (key >= 0 && excludeColumn >= minColumn)
				{
					if (!columnData.IsEmpty(row)) return excludeColumn;
					key = columns.PreviousNonEmptyQuickAccessKey(key, out columnData, out excludeColumn);
				}

				return -1;
			}
			else
			{
				// With a data source, bound columns may have no ColumnData, so columns are tested
				// one by one through IsEmpty(row, column); for excludeColumn 4 and minColumn 4 the
				// first step reaches 3 and the method returns -1.
				do
				{
					--excludeColumn;
				} while (excludeColumn >= minColumn && IsEmpty(row, excludeColumn));

				if (excludeColumn < minColumn) return -1;
				return excludeColumn;
			}
		}

		/// <summary>
		/// Two-row variant: a column counts as non-empty when any cell in rows row..row2 is
		/// non-empty; the bound branch uses the rectangular IsEmpty over that single column.
		/// </summary>
		internal int PreviousNonEmptyColumn(int row, int row2, int excludeColumn, int minColumn)
		{
			if (_dataManager == null || _dataManager.DataSource == null)
			{
				var columns = _columns;
				long key = columns.PreviousNonEmptyQuickAccessKey(excludeColumn, out var columnData, out excludeColumn);
				while (key >= 0 && excludeColumn >= minColumn)
				{
					if (!columnData.IsEmpty(row, row2)) return excludeColumn;
					key = columns.PreviousNonEmptyQuickAccessKey(key, out columnData, out excludeColumn);
				}

				return -1;
			}
			else
			{
				do
				{
					--excludeColumn;
				} while (excludeColumn >= minColumn && IsEmpty(row, excludeColumn, row2, excludeColumn));

				if (excludeColumn < minColumn) return -1;
				return excludeColumn;
			}
		}

		/// <summary>
		/// Rightward counterpart of the single-row search: returns the first column after
		/// excludeColumn, up to maxColumn, whose cell on row is non-empty, or -1.
		/// </summary>
		internal int NextNonEmptyColumn(int row, int excludeColumn, int maxColumn)
		{
			if (_dataManager == null || _dataManager.DataSource == null)
			{
				var columns = _columns;
				long key = columns.NextNonEmptyQuickAccessKey(excludeColumn, out var columnData, out excludeColumn);
				while (key >= 0 && excludeColumn <= maxColumn)
				{
					if (!columnData.IsEmpty(row)) return excludeColumn;
					key = columns.NextNonEmptyQuickAccessKey(key, out columnData, out excludeColumn);
				}

				return -1;
			}
			else
			{
				do
				{
					++excludeColumn;
				} while (excludeColumn <= maxColumn && IsEmpty(row, excludeColumn));

				if (excludeColumn > maxColumn) return -1;
				return excludeColumn;
			}
		}

		/// <summary>
		/// Rightward two-row search; a column qualifies when any of rows row..row2 is non-empty.
		/// </summary>
		internal int NextNonEmptyColumn(int row, int row2, int excludeColumn, int maxColumn)
		{
			if (_dataManager == null || _dataManager.DataSource == null)
			{
				var columns = _columns;
				long key = columns.NextNonEmptyQuickAccessKey(excludeColumn, out var columnData, out excludeColumn);
				while (key >= 0 && excludeColumn <= maxColumn)
				{
					if (!columnData.IsEmpty(row, row2)) return excludeColumn;
					key = columns.NextNonEmptyQuickAccessKey(key, out columnData, out excludeColumn);
				}

				return -1;
			}
			else
			{
				do
				{
					++excludeColumn;
				} while (excludeColumn <= maxColumn && IsEmpty(row, excludeColumn, row2, excludeColumn));

				if (excludeColumn > maxColumn) return -1;
				return excludeColumn;
			}
		}

		/// <summary>
		/// Returns the first non-empty row after excludeRow in one column, or -1. Without a data
		/// source it examines the entry containing the candidate row excludeRow + 1: if that
		/// entry's BottomRow is not beyond the candidate, the start row of the next entry is
		/// returned; otherwise the candidate itself is returned.
		/// </summary>
		internal int NextNonEmptyRow(int column, int excludeRow, int maxRow)
		{
			if (_dataManager == null || _dataManager.DataSource == null)
			{
				ColumnData columnData = _columns[column];
				if (columnData != null)
				{
					int rawIndex = columnData.GetDataEntryRawIndex(++excludeRow);
					var dataBlock = columnData._dataBlock.Values;
					if (dataBlock[rawIndex].BottomRow <= excludeRow)
					{
						// GetNextRawIndex yields an index at or past the array length when no
						// further entry exists, which the bounds test turns into a -1 result.
						rawIndex = columnData._dataBlock.GetNextRawIndex(rawIndex);
						if (rawIndex < dataBlock.Length)
						{
							return dataBlock[rawIndex].RowIndex;
						}
					}
					else
					{
						return excludeRow;
					}
				}

				return -1;
			}
			else
			{
				// With a data source each row is tested with IsEmpty(row, column) until one is
				// non-empty or maxRow is passed.
				do
				{
					++excludeRow;
				} while (excludeRow <= maxRow && IsEmpty(excludeRow, column));

				if (excludeRow > maxRow) return -1;
				return excludeRow;
			}
		}

		/// <summary>
		/// Multi-column form: returns the smallest row after excludeRow, not beyond maxRow, that is
		/// non-empty in any column from column through column2, or -1.
		/// </summary>
		internal int NextNonEmptyRow(int column, int column2, int excludeRow, int maxRow)
		{
			if (IsBindingData())
			{
				// While bound, each candidate row is tested across the whole column span with the
				// single-row IsEmpty, so cost grows with the number of rows scanned.
				while (++excludeRow <= maxRow)
				{
					if (!IsEmpty(excludeRow, column, column2)) return excludeRow;
				}

				return -1;
			}

			++excludeRow;
			int minRow = int.MaxValue;
			var columns = _columns;
			// Starting the key search at column - 1 makes column itself the first candidate. Each
			// allocated column contributes its own first non-empty row using the same entry test
			// as the single-column method, and the minimum is kept; for candidate row 5, a column
			// whose next entry starts at 8 and another whose entry covers 5 give 5.
			for (long key = columns.NextNonEmptyQuickAccessKey(column - 1, out var columnData, out int columnIndex); key != -1 && columnIndex <= column2; key = columns.NextNonEmptyQuickAccessKey(key, out columnData, out columnIndex))
			{
				int rawIndex = columnData.GetDataEntryRawIndex(excludeRow);
				var dataBlock = columnData._dataBlock.Values;
				if (dataBlock[rawIndex].BottomRow <= excludeRow)
				{
					rawIndex = columnData._dataBlock.GetNextRawIndex(rawIndex);
					if (rawIndex < dataBlock.Length && minRow > dataBlock[rawIndex].RowIndex)
					{
						minRow = dataBlock[rawIndex].RowIndex;
					}
				}
				else
				{
					if (minRow > excludeRow) minRow = excludeRow;
				}
			}

			// minRow stays int.MaxValue when no column contributes, which also fails this test and
			// yields -1.
			if (minRow <= maxRow) return minRow;
			return -1;
		}

		/// <summary>
		/// Clones this sheet's entire cell data into another storage, then has the destination's
		/// calculation engine reformulate the copied formulas against the lists of source and
		/// copied worksheets.
		/// </summary>
		internal void CopyTo(WorksheetDataStorage dataStorage, Worksheet[] sourceWorksheets, Worksheet[] copiedWorksheets)
		{
			var sourceArray = _columns;
			var destArray = dataStorage._columns;
			ColumnData columnData = null;
			ColumnData newColumnData;
			var dest = dataStorage._worksheet;
			var workbook = _worksheet._workbook;
			var calculationEngine = _worksheet._workbookSet._calcEngine;
			// Passed by reference into every column copy so the string and rich text ID maps built
			// for the first column are reused for the rest.
			int[] mapStringIDs = null, mapRichTextIDs = null;
			var copyRows = _worksheet.RowCount;
			var copyColumns = _worksheet.ColumnCount;

			if (!IsBindingData())
			{
				// Without binding every allocated column is copied over the full row count into a
				// column rented from this workbook for the destination sheet.
				for (var key = sourceArray.NextNonEmptyQuickAccessKey(-1, out columnData, out int columnIndex);
					key != -1;
					key = sourceArray.NextNonEmptyQuickAccessKey(key, out columnData, out columnIndex))
				{
					destArray[columnIndex] = newColumnData = workbook.Rent(dest, columnIndex);
					columnData.CopyTo(newColumnData, 0, 0, copyRows, true, ColumnData.CopyRefBehavior.UpdateReferences, true, true, true,
						null, ref mapStringIDs, ref mapRichTextIDs, false, false, true);
				}
			}
			else
			{
				// With binding, each column is first materialised by GetDataBindingColumnData,
				// which merges stored constants, bound values and formulas into one ColumnData.
				bool forSameWorkbook = workbook == dest._workbook;

				for (int columnIndex = 0, copyColumns1 = _worksheet.ColumnCount; columnIndex < copyColumns1; columnIndex++)
				{
					// The previous columnData is passed back as a reusable buffer; it is only
					// non-null here when the last materialised column was empty and therefore was
					// not handed to the destination.
					columnData = GetDataBindingColumnData(columnIndex, 0, copyRows - 1, true, columnData, true);
					if (columnData != null && !columnData.IsEmpty())
					{
						if (forSameWorkbook)
						{
							// Within the same workbook the materialised column itself is re-owned
							// by the destination sheet instead of being copied.
							columnData._worksheet = dest;
							destArray[columnIndex] = columnData;
						}
						else
						{
							destArray[columnIndex] = newColumnData = workbook.Rent(dest, columnIndex);
							columnData.CopyTo(newColumnData, 0, 0, copyRows, true, ColumnData.CopyRefBehavior.UpdateReferences, true, true, true,
								null, ref mapStringIDs, ref mapRichTextIDs, true, false, true);
						}

						// Dropped after being stored or copied so the next column gets a fresh
						// object rather than one the destination may now own.
						columnData = null;
					}
				}
			}

			// Describes the whole sheet as copied in place from (0,0) with its full row and column
			// counts, so every formula in the clone is reformulated.
			AdjustExpressionData adjustData = default;
			adjustData.SetParser(dest._workbook._formulaEngine, calculationEngine._evaluationContext);
			adjustData.ChangingSource = (ICalcWorksheet)dest;
			adjustData.ContextSource = _worksheet;
			adjustData.RefSources = sourceWorksheets;
			adjustData.CopiedRefSources = copiedWorksheets;
			adjustData.Row = 0;
			adjustData.Column = 0;
			adjustData.ToRow = 0;
			adjustData.ToColumn = 0;
			adjustData.RowCount = copyRows;
			adjustData.ColumnCount = copyColumns;
			adjustData.values = true;
			// References into another workbook set need different handling from in-set copies, so
			// the engine is told whether the sets differ.
			adjustData.IsCopyingToOtherWorkbookSet = _worksheet._workbookSet != dest._workbookSet;
			adjustData.Type = AdjustType.ReformulateAfterCopying;
			adjustData.AffectedExprFlags = ExpressionFlags.DataConsumer | ExpressionFlags.ForceSpilledReference;

			// Runs on the destination's engine because the reformulated expressions belong to the
			// destination sheet.
			dest._workbookSet._calcEngine.AdjustCopyRange(ref adjustData, true, true, Worksheet.CopyType.CloneSheet);
		}

		/// <summary>
		/// Thin wrappers over the sparse array's cursor API: the int overloads start after a column
		/// index, the long overloads resume after a previously returned key, and every overload
		/// returns -1 when no allocated column remains.
		/// </summary>
		internal long FirstNonEmptyQuickAccessKey(out ColumnData columnData)
			=> _columns.NextNonEmptyQuickAccessKey(-1, out columnData);

		internal long NextNonEmptyQuickAccessKey(long key, out ColumnData columnData)
			=> _columns.NextNonEmptyQuickAccessKey(key, out columnData);

		internal long NextNonEmptyQuickAccessKey(int prevColumnIndex, out ColumnData columnData, out int columnIndex)
			=> _columns.NextNonEmptyQuickAccessKey(prevColumnIndex, out columnData, out columnIndex);

		internal long NextNonEmptyQuickAccessKey(long key, out ColumnData columnData, out int columnIndex)
			=> _columns.NextNonEmptyQuickAccessKey(key, out columnData, out columnIndex);

		internal long PreviousNonEmptyQuickAccessKey(int currentColumnIndex, out ColumnData columnData, out int columnIndex)
			=> _columns.PreviousNonEmptyQuickAccessKey(currentColumnIndex, out columnData, out columnIndex);

		internal long PreviousNonEmptyQuickAccessKey(long key, out ColumnData columnData, out int columnIndex) 
			=> _columns.PreviousNonEmptyQuickAccessKey(key, out columnData, out columnIndex);

		/// <summary>
		/// Returns the lowest non-empty row across all allocated columns, combined with the first
		/// bound row when a data source is attached, or -1 when neither exists. A column reporting
		/// row 0 ends the scan at once, and a column reporting -1 is ignored; columns starting at 7
		/// and 4 with a first bound row of 6 give 4.
		/// </summary>
		internal virtual int FirstNonEmptyRow()
		{
			int min = int.MaxValue;
			var columns = _columns;
			long key = columns.NextNonEmptyQuickAccessKey(-1, out var columnData);

			if (key != -1)
			{
				min = columnData.FirstNonEmptyIndex();
				if (min == 0) return 0;

				if (min == -1)
				{
					min = int.MaxValue;
				}

				while ((key = columns.NextNonEmptyQuickAccessKey(key, out columnData)) != -1)
				{
					int tmp;
					if (0 == (tmp = columnData.FirstNonEmptyIndex())) return 0;

					if (-1 != tmp && tmp < min)
					{
						min = tmp;
					}
				}
			}

			// The first entry of _rowIndexes that is not -1 marks the first row the data source
			// occupies.
			if (_isUsedDataBinding && _dataManager._dataSource != null)
			{
				int min2 = int.MaxValue;
				var rowIndexes = _dataManager._rowIndexes;
				for (int r = 0; r < rowIndexes.Count; r++)
				{
					if (rowIndexes[r] != -1)
					{
						min2 = r;
						break;
					}
				}

				min = System.Math.Min(min2, min);
			}

			if (min != int.MaxValue) return min;
			return -1;
		}

		/// <summary>
		/// Returns the highest non-empty row, after processing untouched expression ranges so
		/// spilled rows are counted; with binding the result is at least RowCount - 1 of the data
		/// manager, and it is -1 when there are no columns and no bound rows.
		/// </summary>
		internal virtual int LastNonEmptyRow()
		{
			int max;
			var calculationEngine = _worksheet._workbookSet._calcEngine;
			if ((calculationEngine.CalcFeatures & CalcFeatures.DynamicArray) != 0) calculationEngine.ProcessUntouchedExpressionRanges(true, true, false);
			var columns = _columns;
			long key = columns.NextNonEmptyQuickAccessKey(-1, out var columnData);
			if (key == -1) max = -1;
			else
			{
				max = columnData.LastNonEmptyIndex();
				while ((key = columns.NextNonEmptyQuickAccessKey(key, out columnData)) != -1)
				{
					int tmp;
					if ((tmp = columnData.LastNonEmptyIndex()) > max)
					{
						max = tmp;
					}
				}
			}

			if (_isUsedDataBinding)
			{
				max = System.Math.Max(_dataManager.RowCount - 1, max);
			}

			return max;
		}

		/// <summary>
		/// Returns the highest non-empty row above excludeRow, taking each allocated column's
		/// answer from the worksheet's PreviousNonEmptyRowInColumn.
		/// </summary>
		internal int PreviousNonEmptyRow(int excludeRow)
		{
			int max;
			var worksheet = _worksheet;
			var calculationEngine = worksheet._workbookSet._calcEngine;
			if ((calculationEngine.CalcFeatures & CalcFeatures.DynamicArray) != 0) calculationEngine.ProcessUntouchedExpressionRanges(true, true, false);
			var columns = _columns;
			long key = columns.NextNonEmptyQuickAccessKey(-1, out var columnData, out int columnIndex);
			if (key == -1) max = -1;
			else
			{
				max = worksheet.PreviousNonEmptyRowInColumn(columnData, columnIndex, excludeRow, false);
				while ((key = columns.NextNonEmptyQuickAccessKey(key, out columnData, out columnIndex)) != -1)
				{
					int tmp;
					if ((tmp = worksheet.PreviousNonEmptyRowInColumn(columnData, columnIndex, excludeRow, false)) > max)
					{
						max = tmp;
					}
				}
			}

			if (_isUsedDataBinding)
			{
				// With binding, the bound part is min(excludeRow, RowCount) - 1 and the column
				// part is reduced by one before the larger is taken; excludeRow 10, RowCount 4 and
				// a column result of 6 give max(3, 5) = 5.
				max = System.Math.Max(System.Math.Min(excludeRow, _dataManager.RowCount) - 1, max - 1);
			}

			return max;
		}

		/// <summary>
		/// Upward counterpart of the multi-column NextNonEmptyRow: returns the largest row before
		/// excludeRow and not below minRow that is non-empty in any column of the span, or -1.
		/// </summary>
		internal int PreviousNonEmptyRow(int column, int column2, int excludeRow, int minRow)
		{
			if (IsBindingData())
			{
				while (--excludeRow >= minRow)
				{
					if (!IsEmpty(excludeRow, column, excludeRow, column2)) return excludeRow;
				}

				return -1;
			}

			--excludeRow;
			int maxRow = int.MinValue;
			var columns = _columns;
			for (long key = columns.NextNonEmptyQuickAccessKey(column - 1, out ColumnData columnData, out int columnIndex); key != -1 && columnIndex <= column2; key = columns.NextNonEmptyQuickAccessKey(key, out columnData, out columnIndex))
			{
				// For each allocated column the entry holding the candidate row excludeRow - 1 is
				// examined: when its BottomRow does not pass the candidate, the entry's
				// EndRowIndex is used; otherwise the candidate row itself.
				int rawIndex = columnData.GetDataEntryRawIndex(excludeRow);
				var dataBlock = columnData._dataBlock.Values;
				if (dataBlock[rawIndex].BottomRow <= excludeRow)
				{
					int tmp = dataBlock[rawIndex].EndRowIndex;
					if (maxRow < tmp)
					{
						maxRow = tmp;
					}
				}
				else
				{
					if (maxRow < excludeRow) maxRow = excludeRow;
				}
			}

			// maxRow starts at int.MinValue, so with no allocated columns in the span the result
			// is -1 for any ordinary minRow.
			if (minRow <= maxRow) return maxRow;
			return -1;
		}

		/// <summary>
		/// Returns the highest allocated column index; with binding the result is at least the
		/// bound ColumnCount - 1. Untouched expression ranges are processed first so spilled
		/// columns exist before the lookup.
		/// </summary>
		internal virtual int LastNonEmptyColumn()
		{
			var calculationEngine = _worksheet._workbookSet._calcEngine;
			if ((calculationEngine.CalcFeatures & CalcFeatures.DynamicArray) != 0) calculationEngine.ProcessUntouchedExpressionRanges(true, true, false);

			if (_isUsedDataBinding)
			{
				return System.Math.Max(_dataManager.ColumnCount - 1, _columns.PreviousNonEmptyIndex(-1));
			}
			return _columns.PreviousNonEmptyIndex(-1);
		}

		/// <summary>
		/// Returns the nearest column left of excludeColumn. With binding, the bound side is
		/// min(excludeColumn, ColumnCount) - 1 and the array side searches from excludeColumn - 1,
		/// or is -1 when excludeColumn is 0; excludeColumn 5 with 3 bound columns gives at least 2.
		/// </summary>
		internal int PreviousNonEmptyColumn(int excludeColumn)
		{
			var calculationEngine = _worksheet._workbookSet._calcEngine;
			if ((calculationEngine.CalcFeatures & CalcFeatures.DynamicArray) != 0) calculationEngine.ProcessUntouchedExpressionRanges(true, true, false);

			if (_isUsedDataBinding)
			{
				return System.Math.Max(System.Math.Min(excludeColumn, _dataManager.ColumnCount) - 1, 
					excludeColumn == 0 ? -1 : _columns.PreviousNonEmptyIndex(excludeColumn - 1));
			}
			return _columns.PreviousNonEmptyIndex(excludeColumn);
		}

		/// <summary>
		/// With an active data source the bound columns start at 0, so column 0 is reported without
		/// looking at the array.
		/// </summary>
		internal virtual int FirstNonEmptyColumn()
		{
			if (_isUsedDataBinding && _dataManager != null && _dataManager._dataSource != null)
			{
				return 0;
			}

			return _columns.NextNonEmptyIndex(-1);
		}

		/// <summary>
		/// Get-or-create accessor used by every write path: a missing column is rented from the
		/// workbook for this sheet and stored immediately, so a caller that leaves it empty must
		/// collect it itself.
		/// </summary>
		internal ColumnData GetColumn(int index)
		{
			var columnData = _columns[index];
			if (columnData == null)
			{
				_columns[index] = columnData = _worksheet._workbook.Rent(_worksheet, index);
			}
			return columnData;
		}

		/// <summary>
		/// Raw slot access that never allocates. Assigning null passes true as the third SetValue
		/// argument, the same form the removal paths in this class use when they null a slot.
		/// </summary>
		internal ColumnData this[int column]
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
			get => _columns[column];
			set => _columns.SetValue(column, value, value == null);
		}

		/// <summary>
		/// Resolves a column to its quick-access key and ColumnData; both are -1 and null when the
		/// column is not allocated.
		/// </summary>
		internal long GetQuickAccessKey(int column, out ColumnData columnData)
		{
			long key = _columns.GetQuickAccessKey(column);
			columnData = key == -1 ? null : _columns.GetValueFromQuickAccessKey(key);
			return key;
		}

		/// <summary>
		/// Nulls a slot by key without returning the ColumnData to the workbook; callers return the
		/// column first, as the single-cell SetValue does.
		/// </summary>
		internal void ResetColumn(long accessKey) => _columns.SetNullWithQuickAccessKey(accessKey);

		/// <summary>
		/// Plain cell indexer: the getter reads ColumnData.GetValue without bound-cell lookup or
		/// untouched-range processing.
		/// </summary>
		internal object this[int row, int column]
		{
			get
			{
				var columnData = _columns[column];
				if (columnData == null) return null;

				return columnData.GetValue(row);
			}
			set
			{
				var columnData = _columns[column];
				if (columnData == null)
				{
					// Writing null into an unallocated column is a no-op, so no column is rented
					// just to hold nothing.
					if (value == null) return;
					columnData = _worksheet._workbook.Rent(_worksheet, column);
					columnData.SetValue(row, value);
					// The new column is stored only after the value has been written into it.
					_columns.SetValue(column, columnData, false);
				}
				else
				{
					columnData.SetValue(row, value);
					if (value == null)
					{
						// Clearing a cell may leave the column with nothing worth keeping; in that
						// case it goes back to the workbook and the slot is nulled.
						if (columnData.IsCollectable())
						{
							_worksheet._workbook.Return(columnData);
							_columns.SetValue(column, null, true);
						}
					}
				}
			}
		}

		/// <summary>
		/// Checks the row across columns 0 through 2147483646 with the multi-column IsEmpty, which
		/// visits only allocated columns unless binding is active.
		/// </summary>
		internal bool IsRowUsed(int row)
		{
			return !IsEmpty(row, 0, 2147483646);
		}

		/// <summary>
		/// Reports allocation only: a column that is rented but holds no value still counts as
		/// used.
		/// </summary>
		internal bool IsColumnUsed(int column)
		{
			long key;
			bool isUsed = (key = _columns.GetQuickAccessKey(column)) >= 0;
			return isUsed;
		}

		/// <summary>
		/// Non-skipping overload: null entries in values overwrite existing content.
		/// </summary>
		internal bool SetValue(int row, int column, int row2, int column2, object[,] values, bool vertical)
		{
			return SetValue(row, column, row2, column2, values, vertical, false);
		}

		/// <summary>
		/// Writes a block of values, indexed values[column offset, row offset] when vertical and
		/// values[row offset, column offset] otherwise. Bound cells go to the data manager;
		/// everything else goes to column data. The result stays true only if every column in the
		/// span is bound, since any unbound column sets it false.
		/// </summary>
		internal bool SetValue(int row, int column, int row2, int column2, object[,] values, bool vertical, bool skipNull)
		{
			bool informed = true;
			var dataManager = _dataManager;
			bool usedDataBind = _isUsedDataBinding;
			int rowCount = row2 - row + 1;
			// Whether each row is bound is computed once up front instead of once per cell.
			var boundRows = usedDataBind ? new bool[rowCount] : null;
			if (usedDataBind)
			{
				for (int r = row; r <= row2; r++)
				{
					boundRows[r - row] = dataManager.IsRowBound(r);
				}
			}

			if (vertical)
			{
				for (int c = column; c <= column2; c++)
				{
					ColumnData columnData = _columns[c];
					int v = c - column;
					if (usedDataBind && dataManager.IsColumnBound(c))
					{
						for (int r = row; r <= row2; r++)
						{
							object value = values[v, r - row];
							if (boundRows[r - row])
							{
								// With skipNull a null entry leaves the existing bound value
								// untouched.
								if (!skipNull || value != null)
								{
									dataManager.SetValue(r, c, value, false, out bool _, true, true, true);
								}

								if (columnData != null)
								{
									// Any value or formula kept in column data for a bound cell is
									// cleared so it cannot take precedence over the newly written
									// bound value in GetValue.
									value = null;
									columnData.SetValue(r, value);
								}
							}
							else
							{
								// A bound column can still hold unbound rows; those rows are
								// stored in column data like any unbound cell.
								var newColumnData = GetColumn(c);
								if (!skipNull || value != null)
								{
									newColumnData.SetValue(r, value);
								}
							}
						}
					}
					else
					{
						informed = false;
						var newColumnData = GetColumn(c);
						for (int r = row; r <= row2; r++)
						{
							object value = values[v, r - row];
							if (!skipNull || value != null)
							{
								newColumnData.SetValue(r, value);
							}
						}
					}
				}
			}
			else
			{
				// Same logic as the vertical branch with the two array indices swapped.
				for (int c = column; c <= column2; c++)
				{
					int v = c - column;
					if (usedDataBind && dataManager.IsColumnBound(c))
					{
						ColumnData columnData = _columns[c];
						for (int r = row; r <= row2; r++)
						{
							object value = values[r - row, v];
							if (boundRows[r - row])
							{
								if (!skipNull || value != null)
								{
									dataManager.SetValue(r, c, value, false, out bool _, true, true, true);
								}

								if (columnData != null)
								{
									value = null;
									columnData.SetValue(r, value);
								}
							}
							else
							{
								var newColumnData = GetColumn(c);
								if (!skipNull || value != null)
								{
									newColumnData.SetValue(r, value);
								}
							}
						}
					}
					else
					{
						informed = false;
						var newColumnData = GetColumn(c);
						for (int r = row; r <= row2; r++)
						{
							object value = values[r - row, v];
							if (!skipNull || value != null)
							{
								newColumnData.SetValue(r, value);
							}
						}
					}
				}
			}

			return informed;
		}

		/// <summary>
		/// Fills every cell of the rectangle with one value. Null clears the area and collects
		/// emptied columns; otherwise the value's runtime type picks a typed fill, and anything
		/// unrecognised is stored as a plain object.
		/// </summary>
		internal void SetValue(int row, int column, int row2, int column2, object value)
		{
			if (value == null)
			{
				var columns = _columns;
				int rowCount = row2 - row + 1;
				// Only allocated columns are visited, so clearing a wide area costs in proportion
				// to the columns that exist.
				long key = columns.NextNonEmptyQuickAccessKey(column - 1, out var columnData, out column);
				while (key != -1 && column <= column2)
				{
					columnData.Clear(row, rowCount, true);
					// A column whose _worksheet became null while clearing is not collected here;
					// the search resumes from its column index.
					if (columnData._worksheet == null)
					{
						key = columns.NextNonEmptyQuickAccessKey(column, out columnData, out column);
					}
					else if (columnData.IsCollectable())
					{
						_worksheet._workbook.Return(columnData);
						// After the slot is nulled, the search resumes from the column index
						// rather than from the old key.
						columns.SetValue(column, null, true);
						key = columns.NextNonEmptyQuickAccessKey(column, out columnData, out column);
					}
					else
					{
						key = columns.NextNonEmptyQuickAccessKey(key, out columnData, out column);
					}
				}
			}
			else
			{
				// Each TypeCode case also checks the runtime type, because a custom IConvertible
				// can report a built-in TypeCode; such values drop to the generic object store
				// below.
				IConvertible conv = value as IConvertible;
				if (conv != null)
				{
					switch (conv.GetTypeCode())
					{
						case TypeCode.Boolean:
							if (value is bool)
							{
								bool boolValue = (bool)value;
								for (int c = column; c <= column2; c++)
								{
									ColumnData columnData = GetColumn(c);
									columnData.SetValue(row, row2, boolValue);
								}
								return;
							}
							goto v;

						case TypeCode.Char:
							if (value is char)
							{
								char charValue = (char)value;
								for (int c = column; c <= column2; c++)
								{
									ColumnData columnData = GetColumn(c);
									columnData.SetValue(row, row2, charValue);
								}
								return;
							}
							goto v;

						case TypeCode.SByte:
							if (value is sbyte)
							{
								sbyte sbyteValue = (sbyte)value;
								for (int c = column; c <= column2; c++)
								{
									ColumnData columnData = GetColumn(c);
									columnData.SetValue(row, row2, sbyteValue);
								}
								return;
							}
							goto v;

						// CalcError is tested before byte, since both arrive under TypeCode.Byte
						// and they are stored as different kinds of data.
						case TypeCode.Byte:
							if (value is CalcError)
							{
								CalcError errorValue = (CalcError)value;
								for (int c = column; c <= column2; c++)
								{
									ColumnData columnData = GetColumn(c);
									columnData.SetValue(row, row2, errorValue);
								}
								return;
							}
							else if (value is byte)
							{
								byte byteValue = (byte)value;
								for (int c = column; c <= column2; c++)
								{
									ColumnData columnData = GetColumn(c);
									columnData.SetValue(row, row2, byteValue);
								}
								return;
							}
							goto v;

						case TypeCode.Int16:
							if (value is short)
							{
								short shortValue = (short)value;
								for (int c = column; c <= column2; c++)
								{
									ColumnData columnData = GetColumn(c);
									columnData.SetValue(row, row2, shortValue);
								}
								return;
							}
							goto v;

						case TypeCode.UInt16:
							if (value is ushort)
							{
								ushort ushortValue = (ushort)value;
								for (int c = column; c <= column2; c++)
								{
									ColumnData columnData = GetColumn(c);
									columnData.SetValue(row, row2, ushortValue);
								}
								return;
							}
							goto v;

						case TypeCode.Int32:
							if (value is int)
							{
								int intValue = (int)value;
								for (int c = column; c <= column2; c++)
								{
									ColumnData columnData = GetColumn(c);
									columnData.SetValue(row, row2, intValue);
								}
								return;
							}
							goto v;

						case TypeCode.UInt32:
							if (value is uint)
							{
								uint uintValue = (uint)value;
								for (int c = column; c <= column2; c++)
								{
									ColumnData columnData = GetColumn(c);
									columnData.SetValue(row, row2, uintValue);
								}
								return;
							}
							goto v;

						case TypeCode.Int64:
							if (value is long)
							{
								long longValue = (long)value;
								for (int c = column; c <= column2; c++)
								{
									ColumnData columnData = GetColumn(c);
									columnData.SetValue(row, row2, longValue);
								}
								return;
							}
							goto v;

						case TypeCode.UInt64:
							if (value is ulong)
							{
								ulong ulongValue = (ulong)value;
								for (int c = column; c <= column2; c++)
								{
									ColumnData columnData = GetColumn(c);
									columnData.SetValue(row, row2, ulongValue);
								}
								return;
							}
							goto v;

						case TypeCode.Single:
							if (value is float)
							{
								float floatValue = (float)value;
								for (int c = column; c <= column2; c++)
								{
									ColumnData columnData = GetColumn(c);
									columnData.SetValue(row, row2, floatValue);
								}
								return;
							}
							goto v;

						case TypeCode.Double:
							if (value is double)
							{
								var doubleValue = (double)value;
								for (int c = column; c <= column2; c++)
								{
									ColumnData columnData = GetColumn(c);
									columnData.SetValue(row, row2, doubleValue);
								}

								return;
							}
							goto v;

						case TypeCode.Decimal:
							if (value is decimal)
							{
								var decimalValue = (decimal)value;
								for (int c = column; c <= column2; c++)
								{
									ColumnData columnData = GetColumn(c);
									columnData.SetValue(row, row2, decimalValue);
								}

								return;
							}
							goto v;

						case TypeCode.DateTime:
							if (value is DateTime)
							{
								var dateTimeValue = (DateTime)value;
								for (int c = column; c <= column2; c++)
								{
									ColumnData columnData = GetColumn(c);
									columnData.SetValue(row, row2, dateTimeValue);
								}
								return;
							}
							goto v;

						// A non-null string is stored with the typed string fill.
						case TypeCode.String:
							{
								string stringValue = value as string;
								if (stringValue != null)
								{
									for (int c = column; c <= column2; c++)
									{
										ColumnData columnData = GetColumn(c);
										columnData.SetValue(row, row2, stringValue);
									}
								}
								else
									goto v;
							}
							return;

						// RichText arrives under TypeCode.Object and gets its own typed fill;
						// other objects fall through to the generic store.
						case TypeCode.Object:
							{
								var richTextValue = value as RichText;
								if (richTextValue != null)
								{
									for (int c = column; c <= column2; c++)
									{
										var columnData = GetColumn(c);
										columnData.SetValue(row, row2, richTextValue);
									}
								}
								else
									goto v;
							}
							return;

						default:
							goto v;
					}
				}
				else if (value is TimeSpan)
				{
					var timeSpan = (TimeSpan)value;
					for (int c = column; c <= column2; c++)
					{
						ColumnData columnData = GetColumn(c);
						columnData.SetValue(row, row2, timeSpan);
					}
					return;
				}
			// Generic store: each column records the object itself over the row span with
			// SetObject.
			v:
				for (int c = column; c <= column2; c++)
				{
					ColumnData columnData = GetColumn(c);
					columnData.SetObject(row, row2, value);
				}
			}
		}

		/// <summary>
		/// Defaults to the horizontal layout, values[row offset, column offset].
		/// </summary>
		internal void SetValue<T>(int row, int column, int row2, int column2, T[,] values)
		{
			SetValue(row, column, row2, column2, values, false);
		}

		/// <summary>
		/// Typed bulk write. Primitive, DateTime and string element types go to
		/// SetConvertibleValue, which writes straight into the column heaps; TimeSpan is packed
		/// into the double heap here; any other T is written cell by cell through the object
		/// SetValue.
		/// </summary>
		internal void SetValue<T>(int row, int column, int row2, int column2, T[,] values, bool vertical)
		{
			// An array with no rows or no columns writes nothing.
			if (values.GetLength(0) > 0 && values.GetLength(1) > 0)
			{
				int rowCount = row2 - row + 1;
				Type type = typeof(T);
                if (typeof(IConvertible).IsAssignableFrom(type))
                {
					switch (Type.GetTypeCode(type))
					{
						case TypeCode.Boolean:
							if (type == typeof(bool))
							{
								// Casting through object turns the generic T[,] into the concrete
								// array type; the cast succeeds because the type check just proved
								// T is that type.
								SetConvertibleValue(row, column, row2, column2, (object)values as bool[,], vertical);
								return;
							}
							break;
						case TypeCode.Char:
							if (type == typeof(char))
							{
								SetConvertibleValue(row, column, row2, column2, (object)values as char[,], vertical);
								return;
							}
							break;
						case TypeCode.SByte:
							if (type == typeof(sbyte))
							{
								SetConvertibleValue(row, column, row2, column2, (object)values as sbyte[,], vertical);
								return;
							}
							break;
						case TypeCode.Byte:
							if (type == typeof(byte))
							{
								SetConvertibleValue(row, column, row2, column2, (object)values as byte[,], vertical);
								return;
							}
							break;
						case TypeCode.Int16:
							if (type == typeof(short))
							{
								SetConvertibleValue(row, column, row2, column2, (object)values as short[,], vertical);
								return;
							}
							break;
						case TypeCode.UInt16:
							if (type == typeof(ushort))
							{
								SetConvertibleValue(row, column, row2, column2, (object)values as ushort[,], vertical);
								return;
							}
							break;
						case TypeCode.Int32:
							if (type == typeof(int))
							{
								SetConvertibleValue(row, column, row2, column2, (object)values as int[,], vertical);
								return;
							}
							break;
						case TypeCode.UInt32:
							if (type == typeof(uint))
							{
								SetConvertibleValue(row, column, row2, column2, (object)values as uint[,], vertical);
								return;
							}
							break;
						case TypeCode.Int64:
							if (type == typeof(long))
							{
								SetConvertibleValue(row, column, row2, column2, (object)values as long[,], vertical);
								return;
							}
							break;
						case TypeCode.UInt64:
							if (type == typeof(ulong))
							{
								SetConvertibleValue(row, column, row2, column2, (object)values as ulong[,], vertical);
								return;
							}
							break;
						case TypeCode.Single:
							if (type == typeof(float))
							{
								SetConvertibleValue(row, column, row2, column2, (object)values as float[,], vertical);
								return;
							}
							break;
						case TypeCode.Double:
							if (type == typeof(double))
							{
								SetConvertibleValue(row, column, row2, column2, (object)values as double[,], vertical);
								return;
							}
							break;
						case TypeCode.Decimal:
							if (type == typeof(decimal))
							{
								SetConvertibleValue(row, column, row2, column2, (object)values as decimal[,], vertical);
								return;
							}
							break;
						case TypeCode.DateTime:
							if (type == typeof(DateTime))
							{
								SetConvertibleValue(row, column, row2, column2, (object)values as DateTime[,], vertical);
								return;
							}
							break;
						case TypeCode.String:
							if (type == typeof(string))
							{
								SetConvertibleValue(row, column, row2, column2, (object)values as string[,], vertical);
								return;
							}
							if (type == typeof(RichText))
							{
								SetConvertibleValue(row, column, row2, column2, (object)values as RichText[,], vertical);
								return;
							}
							break;

					}
				}

				// TimeSpans are stored as their Ticks reinterpreted bit for bit as a double
				// (Int64BitsToDouble, not a numeric conversion) in slots reserved with the
				// TimeSpan data type.
				if(type == typeof(TimeSpan))
                {
					if (vertical)
					{
						for (int c = column; c <= column2; c++)
						{
							var columnData = GetColumn(c);
							var heap = columnData._doubleHeap;
							// Reserves rowCount consecutive slots for the rows starting at row and
							// returns the first slot; three rows fill heapIndex, heapIndex + 1 and
							// heapIndex + 2 in row order.
							int heapIndex = columnData.PrepareMemorySpaceToStorage(row, rowCount, ColumnData.DataType.TimeSpan, ref heap, true, true, true);
							for (int r = row; r <= row2; r++)
							{
								heap.Values[heapIndex++] = BitConverter.Int64BitsToDouble(((TimeSpan)(object)values[c - column, r - row]).Ticks);
							}

							// The heap is passed by reference and may have been reallocated, so it
							// is written back to the column.
							columnData._doubleHeap = heap;
						}
					}
					else
					{
						for (int c = column; c <= column2; c++)
						{
							var columnData = GetColumn(c);
							var heap = columnData._doubleHeap;
							int heapIndex = columnData.PrepareMemorySpaceToStorage(row, rowCount, ColumnData.DataType.TimeSpan, ref heap, true, true, true);
							for (int r = row; r <= row2; r++)
							{
								heap.Values[heapIndex++] = BitConverter.Int64BitsToDouble(((TimeSpan)(object)values[r - row, c - column]).Ticks);
							}

							columnData._doubleHeap = heap;
						}
					}
					return;
				}

				// Fallback for element types without a bulk path: each cell goes through the
				// object SetValue, which rents columns and collects emptied ones as needed.
				if (vertical)
				{
					for (int c = column; c <= column2; c++)
					{
						for (int r = row; r <= row2; r++)
						{
							SetValue(r, c, (object)values[c - column, r - row]);
						}
					}
				}
				else
				{
					for (int c = column; c <= column2; c++)
					{
						for (int r = row; r <= row2; r++)
						{
							SetValue(r, c, (object)values[r - row, c - column]);
						}
					}
				}
			}
		}

		/// <summary>
		/// Bulk-writes a typed array straight into column heaps. For each column it reserves
		/// rowCount slots of the matching data type starting at row, fills them in row order and
		/// stores the possibly reallocated heap back.
		/// </summary>
		private void SetConvertibleValue<T>(int row, int column, int row2, int column2, T[,] values, bool vertical)
			where T : IConvertible
		{
			// A null array, which the as-cast in the caller produces when the element type does
			// not match, writes nothing.
			if (values == null)
			{
				return;
			}

			int rowCount = row2 - row + 1;
			// The branch is chosen from the first element's TypeCode; since every element has the
			// same type T, this decides the storage for the whole block.
			var value = values[0, 0];

			if (vertical)
			{
				switch (value.GetTypeCode())
				{
					case TypeCode.Boolean:
						if (value is bool)
						{
							for (int c = column; c <= column2; c++)
							{
								var columnData = GetColumn(c);
								var heap = columnData._byteHeap;
								int heapIndex = columnData.PrepareMemorySpaceToStorage(row, rowCount, ColumnData.DataType.Boolean, ref heap, true, true, true);
								for (int r = row; r <= row2; r++)
								{
									// Booleans are stored as 0xFF for true and 0x00 for false in
									// the byte heap.
									heap.Values[heapIndex++] = values[c - column, r - row].ToBoolean(null) ? (byte)0xFF : (byte)0x00;
								}

								columnData._byteHeap = heap;
							}
						}
						break;
					case TypeCode.Char:
						if (value is char)
						{
							for (int c = column; c <= column2; c++)
							{
								var columnData = GetColumn(c);
								var heap = columnData._shortHeap;
								int heapIndex = columnData.PrepareMemorySpaceToStorage(row, rowCount, ColumnData.DataType.Boolean, ref heap, true, true, true);
								for (int r = row; r <= row2; r++)
								{
									heap.Values[heapIndex++] = (short)values[c - column, r - row].ToChar(null);
								}

								columnData._shortHeap = heap;
							}
						}
						break;
					case TypeCode.SByte:
						if (value is sbyte)
						{
							for (int c = column; c <= column2; c++)
							{
								var columnData = GetColumn(c);
								var heap = columnData._byteHeap;
								int heapIndex = columnData.PrepareMemorySpaceToStorage(row, rowCount, ColumnData.DataType.SByte, ref heap, true, true, true);
								for (int r = row; r <= row2; r++)
								{
									// Signed bytes share the byte heap, stored through ToByte.
									heap.Values[heapIndex++] = values[c - column, r - row].ToByte(null);
								}

								columnData._byteHeap = heap;
							}
						}
						break;
					case TypeCode.Byte:
						if (value is CalcError)
						{
							for (int c = column; c <= column2; c++)
							{
								var columnData = GetColumn(c);
								var heap = columnData._byteHeap;
								int heapIndex = columnData.PrepareMemorySpaceToStorage(row, rowCount, ColumnData.DataType.Error, ref heap, true, true, true);
								for (int r = row; r <= row2; r++)
								{
									// Errors are stored as their byte value in the byte heap with
									// the Error data type.
									heap.Values[heapIndex++] = (byte)(CalcError)(object)values[c - column, r - row];
								}

								columnData._byteHeap = heap;
							}
						}
						else if (value is byte)
						{
							for (int c = column; c <= column2; c++)
							{
								var columnData = GetColumn(c);
								var heap = columnData._byteHeap;
								int heapIndex = columnData.PrepareMemorySpaceToStorage(row, rowCount, ColumnData.DataType.Byte, ref heap, true, true, true);
								for (int r = row; r <= row2; r++)
								{
									heap.Values[heapIndex++] = values[c - column, r - row].ToByte(null);
								}

								columnData._byteHeap = heap;
							}
						}
						break;
					case TypeCode.Int16:
						if (value is short)
						{
							for (int c = column; c <= column2; c++)
							{
								var columnData = GetColumn(c);
								var heap = columnData._shortHeap;
								int heapIndex = columnData.PrepareMemorySpaceToStorage(row, rowCount, ColumnData.DataType.Int16, ref heap, true);
								for (int r = row; r <= row2; r++)
								{
									heap.Values[heapIndex++] = values[c - column, r - row].ToInt16(null);
								}

								columnData._shortHeap = heap;
							}
						}
						break;
					case TypeCode.UInt16:
						if (value is ushort)
						{
							for (int c = column; c <= column2; c++)
							{
								var columnData = GetColumn(c);
								var heap = columnData._shortHeap;
								int heapIndex = columnData.PrepareMemorySpaceToStorage(row, rowCount, ColumnData.DataType.UInt16, ref heap, true);
								for (int r = row; r <= row2; r++)
								{
									heap.Values[heapIndex++] = (short)values[c - column, r - row].ToUInt16(null);
								}

								columnData._shortHeap = heap;
							}
						}
						break;
					case TypeCode.Int32:
						if (value is int)
						{
							for (int c = column; c <= column2; c++)
							{
								var columnData = GetColumn(c);
								var heap = columnData._intHeap;
								int heapIndex = columnData.PrepareMemorySpaceToStorage(row, rowCount, ColumnData.DataType.Int32, ref heap, true);
								for (int r = row; r <= row2; r++)
								{
									// Int32 values occupy the int heap directly; UInt32 below is
									// cast to int and so keeps the same bits.
									heap.Values[heapIndex++] = values[c - column, r - row].ToInt32(null);
								}

								columnData._intHeap = heap;
							}
						}
						break;
					case TypeCode.UInt32:
						if (value is uint)
						{
							for (int c = column; c <= column2; c++)
							{
								var columnData = GetColumn(c);
								var heap = columnData._intHeap;
								int heapIndex = columnData.PrepareMemorySpaceToStorage(row, rowCount, ColumnData.DataType.UInt32, ref heap, true);
								for (int r = row; r <= row2; r++)
								{
									heap.Values[heapIndex++] = (int)values[c - column, r - row].ToUInt32(null);
								}

								columnData._intHeap = heap;
							}
						}
						break;
					case TypeCode.Int64:
						if (value is long)
						{
							for (int c = column; c <= column2; c++)
							{
								var columnData = GetColumn(c);
								var heap = columnData._doubleHeap;
								int heapIndex = columnData.PrepareMemorySpaceToStorage(row, rowCount, ColumnData.DataType.Int64, ref heap, true);
								for (int r = row; r <= row2; r++)
								{
									// 64-bit integers keep their exact bit pattern in the double
									// heap via Int64BitsToDouble; UInt64 is first cast to long.
									heap.Values[heapIndex++] = BitConverter.Int64BitsToDouble(values[c - column, r - row].ToInt64(null));
								}

								columnData._doubleHeap = heap;
							}
						}
						break;
					case TypeCode.UInt64:
						if (value is ulong)
						{
							for (int c = column; c <= column2; c++)
							{
								var columnData = GetColumn(c);
								var heap = columnData._doubleHeap;
								int heapIndex = columnData.PrepareMemorySpaceToStorage(row, rowCount, ColumnData.DataType.UInt64, ref heap, true);
								for (int r = row; r <= row2; r++)
								{
									heap.Values[heapIndex++] = BitConverter.Int64BitsToDouble((long)values[c - column, r - row].ToUInt64(null));
								}

								columnData._doubleHeap = heap;
							}
						}
						break;
					case TypeCode.Single:
						if (value is float)
						{
							for (int c = column; c <= column2; c++)
							{
								var columnData = GetColumn(c);
								var heap = columnData._intHeap;
								int heapIndex = columnData.PrepareMemorySpaceToStorage(row, rowCount, ColumnData.DataType.Single, ref heap, true, true, true);
								int[] ints = heap.Values;
								for (int r = row; r <= row2; r++)
								{
									// A float's four bytes are block-copied into the int slot at
									// byte offset heapIndex * 4, keeping the float's bits
									// unchanged in the int heap.
									byte[] floatBytes = BitConverter.GetBytes(values[c - column, r - row].ToSingle(null));
									Buffer.BlockCopy(floatBytes, 0, ints, (heapIndex++) *
										sizeof(float), sizeof(float));
								}

								columnData._intHeap = heap;
							}
						}
						break;
					case TypeCode.Double:
						if (value is double)
						{
							for (int c = column; c <= column2; c++)
							{
								var columnData = GetColumn(c);
								var heap = columnData._doubleHeap;
								int heapIndex = columnData.PrepareMemorySpaceToStorage(row, rowCount, ColumnData.DataType.Double, ref heap, true, true, true);
								for (int r = row; r <= row2; r++)
								{
									heap.Values[heapIndex++] = values[c - column, r - row].ToDouble(null);
								}

								columnData._doubleHeap = heap;
							}
						}
						break;
					case TypeCode.Decimal:
						if (value is decimal)
						{
							for (int c = column; c <= column2; c++)
							{
								var columnData = GetColumn(c);
								var heap = columnData._decimalHeap;
								int heapIndex = columnData.PrepareMemorySpaceToStorage(row, rowCount, ColumnData.DataType.Decimal, ref heap, true, true, true);
								for (int r = row; r <= row2; r++)
								{
									heap.Values[heapIndex++] = values[c - column, r - row].ToDecimal(null);
								}

								columnData._decimalHeap = heap;
							}
						}
						break;
					case TypeCode.DateTime:
						if (value is DateTime)
						{
							for (int c = column; c <= column2; c++)
							{
								var columnData = GetColumn(c);
								var heap = columnData._doubleHeap;
								int heapIndex = columnData.PrepareMemorySpaceToStorage(row, rowCount, ColumnData.DataType.DateTime, ref heap, true, true, true);
								for (int r = row; r <= row2; r++)
								{
									// DateTimes are stored as the bits of ToBinary, which keeps
									// the Kind along with the ticks.
									heap.Values[heapIndex++] = BitConverter.Int64BitsToDouble(values[c - column, r - row].ToDateTime(null).ToBinary());
								}

								columnData._doubleHeap = heap;
							}
						}
						break;
					case TypeCode.String:
						if (value is string)
						{
							for (int c = column; c <= column2; c++)
							{
								var columnData = GetColumn(c);
								var heap = columnData._intHeap;
								int heapIndex = columnData.PrepareMemorySpaceToStorage(row, rowCount, ColumnData.DataType.String, ref heap, true, true, true);
								for (int r = row; r <= row2; r++)
								{
									// Strings are interned in the workbook's shared string storage
									// with a count of 1, and the resulting non-negative ID is
									// stored.
									heap.Values[heapIndex++] = _worksheet._workbook._sharedStrings._stringStorage
										.Intern(values[c - column, r - row].ToString(), 1);
								}

								columnData._intHeap = heap;
							}
						}
						break;
					case TypeCode.Object:
						if (value is RichText)
						{
							for (int c = column; c <= column2; c++)
							{
								var columnData = GetColumn(c);
								var heap = columnData._intHeap;
								int heapIndex = columnData.PrepareMemorySpaceToStorage(row, rowCount, ColumnData.DataType.String, ref heap, true, true, true);
								for (int r = row; r <= row2; r++)
								{
									// Rich text is interned in the separate rich text storage and
									// its ID stored as a bitwise complement, so a negative entry
									// in a String block means rich text;
									// ConvertRichTextToPlainText relies on this.
									heap.Values[heapIndex++] = ~_worksheet._workbook._sharedStrings._richTextStorage
										.Intern((RichText)(object)values[c - column, r - row], 1);
								}

								columnData._intHeap = heap;
							}
						}
						break;
				}
			}
			else
            {
				// Mirror of the vertical branch reading values[row offset, column offset]; each
				// type is stored the same way.
				switch (value.GetTypeCode())
				{
					case TypeCode.Boolean:
						if (value is bool)
						{
							for (int c = column; c <= column2; c++)
							{
								var columnData = GetColumn(c);
								var heap = columnData._byteHeap;
								int heapIndex = columnData.PrepareMemorySpaceToStorage(row, rowCount, ColumnData.DataType.Boolean, ref heap, true, true, true);
								for (int r = row; r <= row2; r++)
								{
									heap.Values[heapIndex++] = values[r - row, c - column].ToBoolean(null) ? (byte)0xFF : (byte)0x00;
								}

								columnData._byteHeap = heap;
							}
						}
						break;
					case TypeCode.Char:
						if (value is char)
						{
							for (int c = column; c <= column2; c++)
							{
								var columnData = GetColumn(c);
								var heap = columnData._shortHeap;
								int heapIndex = columnData.PrepareMemorySpaceToStorage(row, rowCount, ColumnData.DataType.Boolean, ref heap, true, true, true);
								for (int r = row; r <= row2; r++)
								{
									heap.Values[heapIndex++] = (short)values[r - row, c - column].ToChar(null);
								}

								columnData._shortHeap = heap;
							}
						}
						break;
					case TypeCode.SByte:
						if (value is sbyte)
						{
							for (int c = column; c <= column2; c++)
							{
								var columnData = GetColumn(c);
								var heap = columnData._byteHeap;
								int heapIndex = columnData.PrepareMemorySpaceToStorage(row, rowCount, ColumnData.DataType.SByte, ref heap, true, true, true);
								for (int r = row; r <= row2; r++)
								{
									heap.Values[heapIndex++] = values[r - row, c - column].ToByte(null);
								}

								columnData._byteHeap = heap;
							}
						}
						break;
					case TypeCode.Byte:
						if (value is CalcError)
						{
							for (int c = column; c <= column2; c++)
							{
								var columnData = GetColumn(c);
								var heap = columnData._byteHeap;
								int heapIndex = columnData.PrepareMemorySpaceToStorage(row, rowCount, ColumnData.DataType.Error, ref heap, true, true, true);
								for (int r = row; r <= row2; r++)
								{
									heap.Values[heapIndex++] = (byte)(CalcError)(object)values[r - row, c - column];
								}

								columnData._byteHeap = heap;
							}
						}
						else if (value is byte)
						{
							for (int c = column; c <= column2; c++)
							{
								var columnData = GetColumn(c);
								var heap = columnData._byteHeap;
								int heapIndex = columnData.PrepareMemorySpaceToStorage(row, rowCount, ColumnData.DataType.Byte, ref heap, true, true, true);
								for (int r = row; r <= row2; r++)
								{
									heap.Values[heapIndex++] = values[r - row, c - column].ToByte(null);
								}

								columnData._byteHeap = heap;
							}
						}
						break;
					case TypeCode.Int16:
						if (value is short)
						{
							for (int c = column; c <= column2; c++)
							{
								var columnData = GetColumn(c);
								var heap = columnData._shortHeap;
								int heapIndex = columnData.PrepareMemorySpaceToStorage(row, rowCount, ColumnData.DataType.Int16, ref heap, true);
								for (int r = row; r <= row2; r++)
								{
									heap.Values[heapIndex++] = values[r - row, c - column].ToInt16(null);
								}

								columnData._shortHeap = heap;
							}
						}
						break;
					case TypeCode.UInt16:
						if (value is ushort)
						{
							for (int c = column; c <= column2; c++)
							{
								var columnData = GetColumn(c);
								var heap = columnData._shortHeap;
								int heapIndex = columnData.PrepareMemorySpaceToStorage(row, rowCount, ColumnData.DataType.UInt16, ref heap, true);
								for (int r = row; r <= row2; r++)
								{
									heap.Values[heapIndex++] = (short)values[r - row, c - column].ToUInt16(null);
								}

								columnData._shortHeap = heap;
							}
						}
						break;
					case TypeCode.Int32:
						if (value is int)
						{
							for (int c = column; c <= column2; c++)
							{
								var columnData = GetColumn(c);
								var heap = columnData._intHeap;
								int heapIndex = columnData.PrepareMemorySpaceToStorage(row, rowCount, ColumnData.DataType.Int32, ref heap, true);
								for (int r = row; r <= row2; r++)
								{
									heap.Values[heapIndex++] = values[r - row, c - column].ToInt32(null);
								}

								columnData._intHeap = heap;
							}
						}
						break;
					case TypeCode.UInt32:
						if (value is uint)
						{
							for (int c = column; c <= column2; c++)
							{
								var columnData = GetColumn(c);
								var heap = columnData._intHeap;
								int heapIndex = columnData.PrepareMemorySpaceToStorage(row, rowCount, ColumnData.DataType.UInt32, ref heap, true);
								for (int r = row; r <= row2; r++)
								{
									heap.Values[heapIndex++] = (int)values[r - row, c - column].ToUInt32(null);
								}

								columnData._intHeap = heap;
							}
						}
						break;
					case TypeCode.Int64:
						if (value is long)
						{
							for (int c = column; c <= column2; c++)
							{
								var columnData = GetColumn(c);
								var heap = columnData._doubleHeap;
								int heapIndex = columnData.PrepareMemorySpaceToStorage(row, rowCount, ColumnData.DataType.Int64, ref heap, true);
								for (int r = row; r <= row2; r++)
								{
									heap.Values[heapIndex++] = BitConverter.Int64BitsToDouble(values[r - row, c - column].ToInt64(null));
								}

								columnData._doubleHeap = heap;
							}
						}
						break;
					case TypeCode.UInt64:
						if (value is ulong)
						{
							for (int c = column; c <= column2; c++)
							{
								var columnData = GetColumn(c);
								var heap = columnData._doubleHeap;
								int heapIndex = columnData.PrepareMemorySpaceToStorage(row, rowCount, ColumnData.DataType.UInt64, ref heap, true);
								for (int r = row; r <= row2; r++)
								{
									heap.Values[heapIndex++] = BitConverter.Int64BitsToDouble((long)values[r - row, c - column].ToUInt64(null));
								}

								columnData._doubleHeap = heap;
							}
						}
						break;
					case TypeCode.Single:
						if (value is float)
						{
							for (int c = column; c <= column2; c++)
							{
								var columnData = GetColumn(c);
								var heap = columnData._intHeap;
								int heapIndex = columnData.PrepareMemorySpaceToStorage(row, rowCount, ColumnData.DataType.Single, ref heap, true, true, true);
								int[] ints = heap.Values;
								for (int r = row; r <= row2; r++)
								{
									byte[] floatBytes = BitConverter.GetBytes(values[r - row, c - column].ToSingle(null));
									Buffer.BlockCopy(floatBytes, 0, ints, (heapIndex++) *
										sizeof(float), sizeof(float));
								}

								columnData._intHeap = heap;
							}
						}
						break;
					case TypeCode.Double:
						if (value is double)
						{
							for (int c = column; c <= column2; c++)
							{
								var columnData = GetColumn(c);
								var heap = columnData._doubleHeap;
								int heapIndex = columnData.PrepareMemorySpaceToStorage(row, rowCount, ColumnData.DataType.Double, ref heap, true, true, true);
								for (int r = row; r <= row2; r++)
								{
									heap.Values[heapIndex++] = values[r - row, c - column].ToDouble(null);
								}

								columnData._doubleHeap = heap;
							}
						}
						break;
					case TypeCode.Decimal:
						if (value is decimal)
						{
							for (int c = column; c <= column2; c++)
							{
								var columnData = GetColumn(c);
								var heap = columnData._decimalHeap;
								int heapIndex = columnData.PrepareMemorySpaceToStorage(row, rowCount, ColumnData.DataType.Decimal, ref heap, true, true, true);
								for (int r = row; r <= row2; r++)
								{
									heap.Values[heapIndex++] = values[r - row, c - column].ToDecimal(null);
								}

								columnData._decimalHeap = heap;
							}
						}
						break;
					case TypeCode.DateTime:
						if (value is DateTime)
						{
							for (int c = column; c <= column2; c++)
							{
								var columnData = GetColumn(c);
								var heap = columnData._doubleHeap;
								int heapIndex = columnData.PrepareMemorySpaceToStorage(row, rowCount, ColumnData.DataType.DateTime, ref heap, true, true, true);
								for (int r = row; r <= row2; r++)
								{
									heap.Values[heapIndex++] = BitConverter.Int64BitsToDouble(values[r - row, c - column].ToDateTime(null).ToBinary());
								}

								columnData._doubleHeap = heap;
							}
						}
						break;
					case TypeCode.String:
						if (value is string)
						{
							for (int c = column; c <= column2; c++)
							{
								var columnData = GetColumn(c);
								var heap = columnData._intHeap;
								int heapIndex = columnData.PrepareMemorySpaceToStorage(row, rowCount, ColumnData.DataType.String, ref heap, true, true, true);
								for (int r = row; r <= row2; r++)
								{
									heap.Values[heapIndex++] = _worksheet._workbook._sharedStrings._stringStorage
										.Intern(values[r - row, c - column].ToString(), 1);
								}

								columnData._intHeap = heap;
							}
						}
						break;
					case TypeCode.Object:
						if (value is RichText)
						{
							for (int c = column; c <= column2; c++)
							{
								var columnData = GetColumn(c);
								var heap = columnData._intHeap;
								int heapIndex = columnData.PrepareMemorySpaceToStorage(row, rowCount, ColumnData.DataType.String, ref heap, true, true, true);
								for (int r = row; r <= row2; r++)
								{
									heap.Values[heapIndex++] = ~_worksheet._workbook._sharedStrings._richTextStorage
										.Intern((RichText)(object)values[r - row, c - column], 1);
								}

								columnData._intHeap = heap;
							}
						}
						break;
				}
			}
		}

		/// <summary>
		/// Copies a slice of column slots into columnDatas for export. With binding, every
		/// remaining null slot from startIndex to the end of the array is filled with a rented
		/// column whose index is its position relative to startIndex, so the exporter visits
		/// bound-only columns too.
		/// </summary>
		internal virtual ColumnData[] Export_GetColumnDatas(ColumnData[] columnDatas, int startIndex, int length, IO.OpenXml.ExportContext context)
		{
			_columns.CopyTo(columnDatas, startIndex, length);
			if (_isUsedDataBinding)
			{
				var workbook = _worksheet._workbook;
				for (int index = columnDatas.Length, i = startIndex; i < index; i++)
				{
					if (columnDatas[i] == null)
					{
						int relativeColumn = i - startIndex;
						columnDatas[i] = workbook.Rent(_worksheet, relativeColumn);
					}
				}
			}

			return columnDatas;
		}

		/// <summary>
		/// Single-cell write. Null clears the cell and, if the column then holds nothing worth
		/// keeping, returns it to the workbook before nulling the slot by key; null on an
		/// unallocated column does nothing.
		/// </summary>
		internal void SetValue(int row, int column, object value)
		{
			if (value == null)
			{
				long key = GetQuickAccessKey(column, out var columnData);
				if (key == -1) return;

				columnData.Clear(row, 1, true);
				if (columnData.IsCollectable())
				{
					_worksheet._workbook.Return(columnData);
					ResetColumn(key);
				}
			}
			else
			{
				ColumnData columnData = GetColumn(column);
				columnData.SetValue(row, value);
			}
		}

		/// <summary>
		/// Unpacks a calculation engine value into the matching typed field and stores it through
		/// the object path; any other value type clears the cell's values and formulas.
		/// </summary>
		internal void SetValue(int row, int column, PrimitiveValue value)
		{
			switch (value._valueType)
			{
				case ValueType.Error:
					SetValue(row, column, (object)value._error);
					break;
				case ValueType.Boolean:
					SetValue(row, column, (object)value._boolean);
					break;
				case ValueType.Text:
					SetValue(row, column, (object)value._text);
					break;
				case ValueType.Number:
					SetValue(row, column, (object)value._number);
					break;
				case ValueType.DateTime:
					SetValue(row, column, (object)value._date);
					break;
				case ValueType.TimeSpan:
					SetValue(row, column, (object)value._timeSpan);
                    break;
				default:
					Clear(row, column, 1, 1, true, true, false);
					break;
			}
		}

		/// <summary>
		/// Typed range fills: each column in the span is obtained with GetColumn and filled over
		/// row..row2 in one call.
		/// </summary>
		internal void SetValue(int row, int column, int row2, int column2, double value)
		{
			for (int c = column; c <= column2; c++)
			{
				ColumnData columnData = GetColumn(c);
				columnData.SetValue(row, row2, value);
			}
		}

		internal void SetValue(int row, int column, int row2, int column2, int value)
		{
			for (int c = column; c <= column2; c++)
			{
				ColumnData columnData = GetColumn(c);
				columnData.SetValue(row, row2, value);
			}
		}

		/// <summary>
		/// The string is interned once and the same shared ID is written into every column with
		/// SetText.
		/// </summary>
		internal void SetValue(int row, int column, int row2, int column2, string value)
		{
			int sharedStringIndex = _worksheet._workbook._sharedStrings._stringStorage.Intern(value);
			for (int c = column; c <= column2; c++)
			{
				ColumnData columnData = GetColumn(c);
				columnData.SetText(row, row2, sharedStringIndex);
			}
		}

		/// <summary>
		/// Rich text is likewise interned once; every column receives the same rich text ID through
		/// SetRichText.
		/// </summary>
		internal void SetValue(int row, int column, int row2, int column2, RichText value)
		{
			int sharedStringIndex = _worksheet._workbook._sharedStrings._richTextStorage.Intern(value);
			for (int c = column; c <= column2; c++)
			{
				ColumnData columnData = GetColumn(c);
				columnData.SetRichText(row, row2, sharedStringIndex);
			}
		}

		internal void SetValue(int row, int column, int row2, int column2, CalcError value)
		{
			for (int c = column; c <= column2; c++)
			{
				ColumnData columnData = GetColumn(c);
				columnData.SetValue(row, row2, value);
			}
		}

        internal void SetValue(int row, int column, int row2, int column2, bool value)
        {
			for (int c = column; c <= column2; c++)
			{
				ColumnData columnData = GetColumn(c);
				columnData.SetValue(row, row2, value);
			}
		}

		internal void SetValue(int row, int column, int row2, int column2, DateTime value)
		{
			for (int c = column; c <= column2; c++)
			{
				ColumnData columnData = GetColumn(c);
				columnData.SetValue(row, row2, value);
			}
		}

		/// <summary>
		/// Clears a spilled result but not its anchor: the cells below the anchor in its own
		/// column, then every row of the columns to its right. For anchor (2,3) spilling to (5,6)
		/// it clears rows 3-5 of column 3 and rows 2-5 of columns 4-6.
		/// </summary>
		internal void RemoveSpilledArray(int row, int column, int row2, int column2)
		{
			if (row != row2)
			{
				Clear(row + 1, column, row2 - row, 1, true, true, false);
			}

			if (column != column2)
			{
				Clear(row, column + 1, row2 - row + 1, column2 - column, true, true, false);
			}
		}

		/// <summary>
		/// Clears only cells belonging to the given expression range in the same two regions as
		/// RemoveSpilledArray; the anchor column region is included only when
		/// clearFirstSpilledColumn is set.
		/// </summary>
		internal void ClearSpilledArray(int row, int column, int row2, int column2, int exprRangeIndex, 
			bool clearFirstSpilledColumn, bool notifyDependencyTree, bool collectColumnData)
		{
			// When notifying, each cleared region is queued with RequestNotifyDependencyRange and
			// the dependency tree is notified once at the end, so dependents of the old spill
			// cells recalculate.
			if (notifyDependencyTree)
			{
				var worksheet = _worksheet;
				var calculationEngine = worksheet._workbookSet._calcEngine;
				if (clearFirstSpilledColumn && row != row2) 
				{
					ClearSpilledArrayValues(row + 1, column, row2, column, exprRangeIndex, collectColumnData);
					calculationEngine.RequestNotifyDependencyRange(worksheet, row + 1, column, row2, column, false, false);
				}
				if (column != column2)
				{
					ClearSpilledArrayValues(row, column + 1, row2, column2, exprRangeIndex, collectColumnData);
					calculationEngine.RequestNotifyDependencyRange(worksheet, row, column + 1, row2, column2, false, false);
				}
				calculationEngine.NotifyDependencyTree(true, true);
			}
			else
            {
				if (clearFirstSpilledColumn && row != row2)
				{
					ClearSpilledArrayValues(row + 1, column, row2, column, exprRangeIndex, collectColumnData);
				}
				if (column != column2)
				{
					ClearSpilledArrayValues(row, column + 1, row2, column2, exprRangeIndex, collectColumnData);
				}
			}
		}

		/// <summary>
		/// Unlike ClearSpilledArray, this method also clears a value at the anchor cell.
		/// </summary>
		internal bool ClearSpilledArray(int row, int column, int row2, int column2, int exprRangeIndex, bool clearAnchorCell)
		{
			// Returns whether any spilled cell changed. Both spill regions are cleared and emptied
			// columns are always collected here; with clearAnchorCell, the anchor's evaluated
			// value is reset only when the anchor actually holds formula data.
			bool changed = false;
			if (row != row2)
			{
				changed |= ClearSpilledArrayValues(row + 1, column, row2, column, exprRangeIndex, true);
			}

			if (column != column2)
			{
				changed |= ClearSpilledArrayValues(row, column + 1, row2, column2, exprRangeIndex, true);
			}

			if (clearAnchorCell)
			{
				var columnData = _columns[column];
				if (columnData != null)
				{
					ref var formulaData = ref columnData.TryGetFormulaDataRef(row, out bool b);
					if (b)
					{
						formulaData.ResetEvaluatedValue(FormulaData.FormulaDataFlags.None);
					}
				}
			}

			return changed;
		}

		/// <summary>
		/// Clears cells tied to exprRangeIndex across allocated columns of the rectangle and
		/// reports whether anything changed; returns false at once when no allocated column lies in
		/// the span.
		/// </summary>
		private bool ClearSpilledArrayValues(int row, int column, int row2, int column2, int exprRangeIndex, bool collectColumnData)
		{
			var columns = _columns;
			long columnKey = columns.NextNonEmptyQuickAccessKey(column - 1, out var columnData, out column);
			if (columnKey == -1 || column > column2) return false;

			bool changed = false;
			int rowCount = row2 - row + 1;
			do
			{
				changed |= columnData.ClearSpilledArrayValues(row, rowCount, exprRangeIndex);

				// Collection is optional so callers that still need the column objects can keep
				// them.
				if (collectColumnData && columnData.IsCollectable())
				{
					_worksheet._workbook.Return(columnData);
					columns.SetNullWithQuickAccessKey(columnKey);
					columnKey = columns.NextNonEmptyQuickAccessKey(column, out columnData, out column);
				}
				else
				{
					columnKey = columns.NextNonEmptyQuickAccessKey(columnKey, out columnData, out column);
				}
			} while (columnKey != -1 && column <= column2);

			return changed;
		}

		/// <summary>
		/// Returns every collectable allocated column in the span to the workbook except
		/// excludeColumn, which is left in place even if empty.
		/// </summary>
		internal void CollectColumnsExcept(int column, int column2, int excludeColumn)
		{
			var columns = _columns;
			long columnKey = columns.NextNonEmptyQuickAccessKey(column - 1, out var columnData, out column);
			if (columnKey == -1 || column > column2) return;

			var workbook = _worksheet._workbook;
			do
			{
				if (column != excludeColumn && columnData.IsCollectable())
				{
					workbook.Return(columnData);
					columns.SetNullWithQuickAccessKey(columnKey);
					columnKey = columns.NextNonEmptyQuickAccessKey(column, out columnData, out column);
				}
				else
				{
					columnKey = columns.NextNonEmptyQuickAccessKey(columnKey, out columnData, out column);
				}
			} while (columnKey != -1 && column <= column2);
		}

		/// <summary>
		/// Reserves formula slots for a spill region, tagging each with exprRangeIndex, and returns
		/// false if the area is too large or preparation fails.
		/// </summary>
		internal bool PrepareSpilledArray(int row, int column, int row2, int column2, int exprRangeIndex)
		{
			int rowCount = row2 - row + 1;
			// The product is taken in long so it cannot overflow; 100000 rows by 300 columns is
			// 30,000,000 cells, which is at or above 26 * 1024 * 1024 (27,262,976), so the spill
			// is refused.
			if ((long)rowCount * (column2 - column + 1) >= 26L * 1024 * 1024)
			{
				return false;
			}

			try
			{
				var worksheet = _worksheet;
				if (row != row2) 
				{
					var columnData = GetColumn(column);
					// Reserves rowCount - 1 slots starting one row below the anchor, which itself
					// is not touched.
					int formulaHeapIndex = columnData.PrepareMemorySpaceToStorage(row + 1, rowCount - 1, ColumnData.DataType.Formula, ref columnData._formulaDataHeap, false, false, true);
					var formulaHeap = columnData._formulaDataHeap.Values;

					// When data tables are available, each prepared cell inside a table that
					// shares its row or column with the table reference gets data table flags from
					// the table formula found one row and one column inside the reference origin.
					if (worksheet.IsTableFormulaAvailable())
					{
						for (int end = formulaHeapIndex + rowCount - 1, writeIndex = formulaHeapIndex, currentRow = row + 1; writeIndex < end; writeIndex++)
						{
							formulaHeap[writeIndex].PrepareSpilledArray(exprRangeIndex);
							var reference = worksheet.FindDataTable(currentRow, column, true);
							if (!reference.IsEmpty())
							{
								if (reference.Row == currentRow || reference.Column == column)
								{
									var tableFormulaExpression = (TableFormulaExpression)worksheet.GetExpression(reference.Row + 1, reference.Column + 1);
									columnData.MarkDataTableFormulaFlags(ref reference, currentRow, column, ref formulaHeap[writeIndex], tableFormulaExpression);
								}
							}

							++currentRow;
						}
					}
					else
					{
						for (int end = formulaHeapIndex + rowCount - 1, writeIndex = formulaHeapIndex; writeIndex < end; writeIndex++)
						{
							formulaHeap[writeIndex].PrepareSpilledArray(exprRangeIndex);
						}
					}
				}

				// Every column right of the anchor gets rowCount slots starting at the anchor row.
				if (column != column2)
				{
					for (int c = column + 1; c <= column2; c++)
					{
						var columnData = GetColumn(c);
						int formulaHeapIndex = columnData.PrepareMemorySpaceToStorage(row, rowCount, ColumnData.DataType.Formula, ref columnData._formulaDataHeap, false, false, true);
						var formulaHeap = columnData._formulaDataHeap.Values;

						if (worksheet.IsTableFormulaAvailable())
						{
							for (int end = formulaHeapIndex + rowCount, writeIndex = formulaHeapIndex, currentRow = row; writeIndex < end; writeIndex++)
							{
								formulaHeap[writeIndex].PrepareSpilledArray(exprRangeIndex);
								var reference = worksheet.FindDataTable(currentRow, c, true);
								if (!reference.IsEmpty())
								{
									if (reference.Row == currentRow || reference.Column == c)
									{
										var tableFormulaExpression = (TableFormulaExpression)worksheet.GetExpression(reference.Row + 1, reference.Column + 1);
										columnData.MarkDataTableFormulaFlags(ref reference, currentRow, c, ref formulaHeap[writeIndex], tableFormulaExpression);
									}
								}

								++currentRow;
							}
						}
						else
						{
							for (int end = formulaHeapIndex + rowCount, writeIndex = formulaHeapIndex; writeIndex < end; writeIndex++)
							{
								formulaHeap[writeIndex].PrepareSpilledArray(exprRangeIndex);
							}
						}
					}
				}

				return true;
			}
			catch
			{
				// Any exception undoes partial preparation by clearing both spill regions, and the
				// caller sees false.
				Clear(row + 1, column, rowCount - 1, 1, true, true, false);
				if (column != column2)
				{
					Clear(row, column + 1, rowCount, column2 - column, true, true, false);
				}

				return false;
			}
		}

		/// <summary>
		/// Marks formula cells in a rectangle dirty. When on-demand calculation is disabled and the
		/// owner is a Worksheet, the area is also recorded with TrackDirtyCell.
		/// </summary>
		internal void SetDirty(int row, int column, int row2, int column2, ref DependentCellsData dependentCellsData, bool movingUntouched = false, bool useDependentCellsData = true)
		{
			var calculationEngine = _worksheet._workbookSet._calcEngine;
			bool trackDirtyCell = calculationEngine.IsCalculationOnDemandDisabled();
			Worksheet worksheet = trackDirtyCell ? _worksheet as Worksheet : null;
			if (trackDirtyCell && worksheet != null) calculationEngine.TrackDirtyCell(worksheet, row, column, row2, column2);

			var columns = _columns;
			int row1 = row;
			for (long key = columns.NextNonEmptyQuickAccessKey(column - 1, out var columnData, out column); key != -1 && column <= column2; key = columns.NextNonEmptyQuickAccessKey(key, out columnData, out column))
			{
				var dataBlock = columnData._dataBlock.Values;
				int rawIndex = columnData.GetDataEntryRawIndex(row);
				ColumnData.DataEntry dataEntry = dataBlock[rawIndex];
				if (dataEntry.DataType == ColumnData.DataType.Formula)
				{
					// After a formula entry is processed, later entries are scanned while the
					// captured BottomRow lies within row2; the next formula entry restarts
					// processing from its first row, and non-formula entries are stepped over
					// until the array ends.
					processFormulaEntry:
					if (useDependentCellsData)
					{
						columnData.SetDirty(row, row2, ref dependentCellsData, movingUntouched);	
					}
					else
					{
						columnData.SetDirty(row, row2, false, movingUntouched);
					}

					int bottomRow = dataEntry.BottomRow;
					while (bottomRow <= row2)
					{
						rawIndex = columnData._dataBlock.GetNextRawIndex(rawIndex);
						if (rawIndex >= dataBlock.Length) break;
						if (dataBlock[rawIndex].DataType == ColumnData.DataType.Formula)
						{
							dataEntry = dataBlock[rawIndex];
							row = dataEntry.RowIndex;
							goto processFormulaEntry;
						}
					}
				}

				// The goto moved row to a later entry's start, so it is restored before the next
				// column.
				row = row1;
			}
		}

		/// <summary>
		/// Clears the Calculated, CircularReference and FullStackError flags of formula cells in
		/// the rectangle. exprRangeIndex 0 means every formula cell; any other value restricts the
		/// change to cells of that expression range.
		/// </summary>
		internal void SetDirty(int row, int column, int row2, int column2, int exprRangeIndex)
		{
			var calculationEngine = _worksheet._workbookSet._calcEngine;
			bool trackDirtyCell = calculationEngine.IsCalculationOnDemandDisabled();
			Worksheet worksheet = trackDirtyCell ? _worksheet as Worksheet : null;
			if (trackDirtyCell && worksheet != null) calculationEngine.TrackDirtyCell(worksheet, row, column, row2, column2);

			const FormulaData.FormulaDataFlags DirtyClearFlags = FormulaData.FormulaDataFlags.Calculated | FormulaData.FormulaDataFlags.CircularReference | FormulaData.FormulaDataFlags.FullStackError;
			var columns = _columns;
			int row1 = row;
			for (long key = columns.NextNonEmptyQuickAccessKey(column - 1, out var columnData, out column); key != -1 && column <= column2; key = columns.NextNonEmptyQuickAccessKey(key, out columnData, out column))
			{
				var heap = columnData._formulaDataHeap.Values;
				var dataBlock = columnData._dataBlock.Values;
				int rawIndex = columnData.GetDataEntryRawIndex(row);
				ColumnData.DataEntry dataEntry = dataBlock[rawIndex];
				if (dataEntry.DataType == ColumnData.DataType.Formula)
				{
					processFormulaEntry:
					int length = row2 - row + 1;
					int arrayIndex = dataEntry.ArrayIndex;
					if (exprRangeIndex == 0)
					{
						// Maps a row to its heap slot and clamps at the entry's end. For an entry
						// starting at row 10 with ArrayIndex 40 and Length 5, rows 12..20 give
						// slots 42 up to min(51, 45), so only rows 12-14 are touched.
						int fixedArrayIndex = row - dataEntry.RowIndex + arrayIndex;
						for (int end = System.Math.Min(fixedArrayIndex + length, arrayIndex + dataEntry.Length); fixedArrayIndex < end; ++fixedArrayIndex)
						{
							heap[fixedArrayIndex]._flags &= ~DirtyClearFlags;
						}
					}
                    else
                    {
						int fixedArrayIndex = row - dataEntry.RowIndex + arrayIndex;
						for (int end = System.Math.Min(fixedArrayIndex + length, arrayIndex + dataEntry.Length); fixedArrayIndex < end; ++fixedArrayIndex)
						{
							if (heap[fixedArrayIndex]._exprRangeIndex == exprRangeIndex)
							{
								heap[fixedArrayIndex]._flags &= ~DirtyClearFlags;
							}
						}
					}

					int bottomRow = dataEntry.BottomRow;
					while (bottomRow <= row2)
					{
						rawIndex = columnData._dataBlock.GetNextRawIndex(rawIndex);
						if (rawIndex >= dataBlock.Length) break;
						if (dataBlock[rawIndex].DataType == ColumnData.DataType.Formula)
						{
							dataEntry = dataBlock[rawIndex];
							row = dataEntry.RowIndex;
							goto processFormulaEntry;
						}
					}
				}

				row = row1;
			}
		}

		/// <summary>
		/// Applies clear-then-set flag changes to formula cells of one expression range in the
		/// rectangle, walking entries the same way as SetDirty.
		/// </summary>
		internal void SetFormulaDataFlags(int row, int column, int row2, int column2, int exprRangeIndex,
			FormulaData.FormulaDataFlags clearFlags, FormulaData.FormulaDataFlags setFlags)
		{
			// Complemented once here so each cell only needs an AND followed by an OR.
			clearFlags = (FormulaData.FormulaDataFlags)(~(short)clearFlags);
			var columns = _columns;
			int row1 = row;
			for (long key = columns.NextNonEmptyQuickAccessKey(column - 1, out var columnData, out column); key != -1 && column <= column2; key = columns.NextNonEmptyQuickAccessKey(key, out columnData, out column))
			{
				var heap = columnData._formulaDataHeap.Values;
				var dataBlock = columnData._dataBlock.Values;
				int rawIndex = columnData.GetDataEntryRawIndex(row);
				ColumnData.DataEntry dataEntry = dataBlock[rawIndex];
				if (dataEntry.DataType == ColumnData.DataType.Formula)
				{
					processFormulaEntry:
					int length = row2 - row + 1;
					int arrayIndex = dataEntry.ArrayIndex;
					int fixedArrayIndex = row - dataEntry.RowIndex + arrayIndex;
					for (int end = System.Math.Min(fixedArrayIndex + length, arrayIndex + dataEntry.Length); fixedArrayIndex < end; ++fixedArrayIndex)
					{
						if (heap[fixedArrayIndex]._exprRangeIndex == exprRangeIndex)
						{
							heap[fixedArrayIndex]._flags = (heap[fixedArrayIndex]._flags & clearFlags) | setFlags;
						}
					}

					int bottomRow = dataEntry.BottomRow;
					while (bottomRow <= row2)
					{
						rawIndex = columnData._dataBlock.GetNextRawIndex(rawIndex);
						if (rawIndex >= dataBlock.Length) break;
						if (dataBlock[rawIndex].DataType == ColumnData.DataType.Formula)
						{
							dataEntry = dataBlock[rawIndex];
							row = dataEntry.RowIndex;
							goto processFormulaEntry;
						}
					}
				}

				row = row1;
			}
		}

		/// <summary>
		/// Marks cells of one expression range as finished with a circular reference: Calculating
		/// is cleared and Calculated plus CircularReference are set.
		/// </summary>
		internal void SetCircular(int row, int column, int row2, int column2, int exprRangeIndex)
		{
			var columns = _columns;
			int r = row;
			for (long key = columns.NextNonEmptyQuickAccessKey(column - 1, out var columnData, out column); key != -1 && column <= column2; key = columns.NextNonEmptyQuickAccessKey(key, out columnData, out column))
			{
				var heap = columnData._formulaDataHeap.Values;
				var dataBlock = columnData._dataBlock.Values;
				int rawIndex = columnData.GetDataEntryRawIndex(row);
				ColumnData.DataEntry dataEntry = dataBlock[rawIndex];
				if (dataEntry.DataType == ColumnData.DataType.Formula)
				{
					processFormulaEntry:
					int length = row2 - row + 1;
					int arrayIndex = dataEntry.ArrayIndex;
					int fixedArrayIndex = row - dataEntry.RowIndex + arrayIndex;
					for (int end = System.Math.Min(fixedArrayIndex + length, arrayIndex + dataEntry.Length); fixedArrayIndex < end; ++fixedArrayIndex)
					{
						if (heap[fixedArrayIndex]._exprRangeIndex == exprRangeIndex)
						{
							heap[fixedArrayIndex]._flags = (heap[fixedArrayIndex]._flags & (~FormulaData.FormulaDataFlags.Calculating)) |
								FormulaData.FormulaDataFlags.Calculated | FormulaData.FormulaDataFlags.CircularReference;
						}
					}

					int bottomRow = dataEntry.BottomRow;
					while (bottomRow <= row2)
					{
						rawIndex = columnData._dataBlock.GetNextRawIndex(rawIndex);
						if (rawIndex >= dataBlock.Length) break;
						if (dataBlock[rawIndex].DataType == ColumnData.DataType.Formula)
						{
							dataEntry = dataBlock[rawIndex];
							row = dataEntry.RowIndex;
							goto processFormulaEntry;
						}
					}
				}

				row = r;
			}
		}

		/// <summary>
		/// Renames the expression range index of cells from exprRangeIndex to newExprRangeIndex.
		/// Only the entry containing row in each column is examined, and every column in the span
		/// must be allocated, since the column is used without a null check.
		/// </summary>
		internal void ChangeExpressionRangeIndexes(int row, int column, int row2, int column2, int exprRangeIndex, int newExprRangeIndex)
		{
			var columns = _columns;
			int row1 = row2 - row + 1;

			for (int c = column; c <= column2; c++)
			{
				var columnData = columns[c];
				var heap = columnData._formulaDataHeap.Values;
				int rawIndex = columnData.GetDataEntryRawIndex(row);
				ColumnData.DataEntry dataEntry = columnData._dataBlock.Values[rawIndex];
				if (dataEntry.DataType == ColumnData.DataType.Formula)
				{
					int arrayIndex = dataEntry.ArrayIndex;
					int fixedArrayIndex = row - dataEntry.RowIndex + arrayIndex;
					for (int end = System.Math.Min(fixedArrayIndex + row1, arrayIndex + dataEntry.Length); fixedArrayIndex < end; ++fixedArrayIndex)
					{
						if (heap[fixedArrayIndex]._exprRangeIndex == exprRangeIndex)
						{
							heap[fixedArrayIndex]._exprRangeIndex = newExprRangeIndex;
						}
					}
				}
			}
		}

		/// <summary>
		/// Writes a constant array result into the spill area: the anchor column below the anchor,
		/// then each column to the right with its offset from the anchor column. The anchor column
		/// must already be allocated, since it is read straight from the array.
		/// </summary>
		internal void SetSpilledArrayFromValues(SpreadEvaluationContext context, int row, int column, int row2, int column2,
			global::CellRange arrayReference, bool markEvaluated)
		{
			var constants = arrayReference.ArrayValues;
			if (row != row2)
			{
				_columns[column].SetSpilledArray(context, row + 1, row2, constants, constants._columnCount, markEvaluated);
			}

			// When empty cells evaluate to Null, an empty first value is turned into zero,
			// matching how empty spill cells are reported.
			if (context.EMPTY_CELL_EVALUATED_TYPE == FormulaData.ValueType.Null && arrayReference.FirstValue._valueType == ValueType.Null)
			{
				arrayReference.FirstValue.SetZero();
			}

			if (column != column2)
			{
				for (int c = column + 1; c <= column2; c++)
				{
					GetColumn(c).SetSpilledArray(context, row, row2, constants, c - column, markEvaluated);
				}
			}
		}

		/// <summary>
		/// Fills a spill area from a referenced range. Source rows map to destination rows by
		/// rowTranslate (row - FirstRow); empty source blocks write the context's empty-cell type,
		/// and other blocks copy values directly into the destination formula data.
		/// </summary>
		internal void SetSpilledArrayFromReference(SpreadEvaluationContext context, int row, int column, int row2, int column2, global::CellRange arrayReference, bool markEvaluated)
		{
			var columnData = _columns[column];
			var worksheet = _worksheet;
			var calculationEngine = worksheet._workbookSet._calcEngine;
			var emptyCellValueType = context.EMPTY_CELL_EVALUATED_TYPE;
			var referenceSheet = arrayReference.Worksheet;
			int startReferenceColumn = arrayReference.FirstColumn;
			int endReferenceColumn = arrayReference.LastColumn;
			int startReferenceRow = arrayReference.FirstRow;
			int endReferenceRow = arrayReference.LastRow;
			int rowTranslate = row - startReferenceRow;
			int copyColumnIndex = startReferenceColumn;

			ColumnDataJumper jumper = default;
			FormulaData.FormulaDataFlags clearFlags, setTableInputOutputFlags;
			// When marking as evaluated, cells get Calculated and SpilledArray, plus
			// CircularReference while circular detection has found a cycle; otherwise only
			// SpilledArray is set.
			if (markEvaluated)
			{
				setTableInputOutputFlags = context._circularDetected && context._detectingCircularReferences ? FormulaData.FormulaDataFlags.CircularReference : 0;
				clearFlags = FormulaData.FormulaDataFlags.Calculated | FormulaData.FormulaDataFlags.SpilledArray | setTableInputOutputFlags;
			}
			else
            {
				setTableInputOutputFlags = 0;
				clearFlags = FormulaData.FormulaDataFlags.SpilledArray;
			}

			if (startReferenceRow != endReferenceRow)
			{
				// The anchor column is filled first for source rows below the first row; the first
				// row itself is handled through FirstValue.
				var referenceColumnData = jumper.Init(referenceSheet, startReferenceColumn, startReferenceColumn, startReferenceRow + 1, endReferenceRow, false, true);
				if (referenceColumnData != null)
				{
					while (jumper.MoveNextBlock())
					{
						if (jumper.DataType == ColumnData.DataType.Empty)
						{
							for (int r1 = jumper.RowIndex + rowTranslate, r2 = jumper.RowIndex2 + rowTranslate; r1 <= r2; r1++)
							{
								ref var formulaData = ref columnData.GetFormulaDataRef(r1);
								formulaData._valueType = emptyCellValueType;
								formulaData._flags = clearFlags;
							}
						}
						else
						{
							for (int r1 = jumper.RowIndex, r2 = jumper.RowIndex2; r1 <= r2; r1++)
							{
								ref var formulaData = ref columnData.GetFormulaDataRef(r1 + rowTranslate);
								referenceColumnData.GetValue(r1, ref formulaData);
								formulaData._flags = clearFlags;
							}
						}
					}

					// The anchor value comes from the data manager when the referenced sheet is
					// bound; otherwise from the column, and an injected value is replaced by its
					// override when the anchor is a table input cell.
					if (jumper._isUsedDataBinding)
					{
						arrayReference.FirstValue.SetValue(referenceSheet._dataStorage.GetValue(startReferenceRow, startReferenceColumn));
					}
					else
					{
						referenceColumnData.GetValue(context, startReferenceRow, ref arrayReference.FirstValue);
						if (arrayReference.FirstValue._valueType == ValueType.Injected && (columnData.GetFormulaDataRef(row)._flags & FormulaData.FormulaDataFlags.TableInputValue) != 0 
							&& arrayReference.FirstValue._obj is InjectedValue injectedValue)
						{
							arrayReference.FirstValue = injectedValue._overrideValue;
						}
					}

					// A non-null first value skips the default below; a null one becomes zero or
					// empty according to the empty-cell type.
					if (arrayReference.FirstValue._valueType != ValueType.Null) goto finish;
				}
				else
				{
					for (int r1 = row + 1; r1 <= row2; r1++)
					{
						ref var formulaData = ref columnData.GetFormulaDataRef(r1);
						formulaData._valueType = emptyCellValueType;
						formulaData._flags = clearFlags;
					}
				}
			}
			else
			{
				if (referenceSheet._dataStorage._isUsedDataBinding)
				{
					arrayReference.FirstValue.SetValue(referenceSheet._dataStorage.GetValue(startReferenceRow, startReferenceColumn));
					if (arrayReference.FirstValue._valueType != ValueType.Null) goto finish;
				}
				else if (referenceSheet._dataStorage[startReferenceColumn] is ColumnData referenceColumnData)
				{
					referenceColumnData.GetValue(context, startReferenceRow, ref arrayReference.FirstValue);
					if (arrayReference.FirstValue._valueType != ValueType.Null) goto finish;
				}
			}

			if (emptyCellValueType == FormulaData.ValueType.Null)
			{
				arrayReference.FirstValue.SetZero();
			}
			else
			{
				arrayReference.FirstValue.Reset();
			}

		// Only the anchor receives the circular flag here; the other cells got it through
		// clearFlags.
		finish:
			if (setTableInputOutputFlags == FormulaData.FormulaDataFlags.CircularReference)
			{
				ref var formulaData = ref columnData.GetFormulaDataRef(row);
				formulaData._flags |= FormulaData.FormulaDataFlags.CircularReference;
			}

			// Remaining columns follow the non-empty referenced columns. Gaps are filled with
			// empty-type spill cells: for source columns 5..8 with data only in 6 and 8,
			// destination offset 2 (source 7) is filled empty between them.
			if (startReferenceColumn != endReferenceColumn)
			{
				var referenceColumnData = jumper.Init(referenceSheet, startReferenceColumn + 1, endReferenceColumn, startReferenceRow, endReferenceRow, false, true);
				while (referenceColumnData != null)
				{
					int referenceColumnIndex = referenceColumnData.ColumnIndex;

					while (++copyColumnIndex != referenceColumnIndex)
					{
						GetColumn(column + copyColumnIndex - startReferenceColumn).SetSpilledArray(row, row2, emptyCellValueType);
					}

					columnData = GetColumn(column + copyColumnIndex - startReferenceColumn);
					while (jumper.MoveNextBlock())
					{
						if (jumper.DataType == ColumnData.DataType.Empty)
						{
							for (int r1 = jumper.RowIndex + rowTranslate, r2 = jumper.RowIndex2 + rowTranslate; r1 <= r2; r1++)
							{
								ref var formulaData = ref columnData.GetFormulaDataRef(r1);
								formulaData._valueType = emptyCellValueType;
								// Cells right of the anchor column always get Calculated and
								// SpilledArray, whatever markEvaluated says.
								formulaData._flags = FormulaData.FormulaDataFlags.Calculated | FormulaData.FormulaDataFlags.SpilledArray;
							}
						}
						else
						{
							for (int r1 = jumper.RowIndex, r2 = jumper.RowIndex2; r1 <= r2; r1++)
							{
								ref var formulaData = ref columnData.GetFormulaDataRef(r1 + rowTranslate);
								referenceColumnData.GetValue(r1, ref formulaData);
								formulaData._flags = FormulaData.FormulaDataFlags.Calculated | FormulaData.FormulaDataFlags.SpilledArray;
							}
						}
					}

					referenceColumnData = jumper.MoveNextNonEmptyColumn();
				}

				// Referenced columns after the last non-empty one still need spill cells, so they
				// are filled with the empty type.
				while (++copyColumnIndex <= endReferenceColumn)
				{
					GetColumn(column + copyColumnIndex - startReferenceColumn).SetSpilledArray(row, row2, emptyCellValueType);
				}
			}
		}

		/// <summary>
		/// The calculation engine rewrites expressions before any data moves, since it needs the
		/// pre-insert layout; this is skipped when the sheet contains no cells. The data manager
		/// then inserts rows, and every allocated column shifts its own rows.
		/// </summary>
		internal void InsertRows(int index, int count, bool fromSetRowCount, ref AdjustExpressionData adjustData)
		{
			if (!_worksheet.ContainsNoCell())
			{
				var worksheet = (Worksheet)_worksheet;
				var calculationEngine = worksheet._workbookSet._calcEngine;

				InitializeInsertRows(ref adjustData, worksheet, index, count);
				calculationEngine.AdjustWorksheetScopeExpressionData(ref adjustData);
				calculationEngine.AdjustExpressions(ref adjustData);
			}

			if (fromSetRowCount)
			{
				// The extra arguments are used when the insert comes from changing the row count.
				_dataManager?.InsertRows(index, count, false, true);
			}
			else _dataManager?.InsertRows(index, count);

			var columns = _columns;
			for (long key = columns.NextNonEmptyQuickAccessKey(-1, out var columnData); key != -1; key = columns.NextNonEmptyQuickAccessKey(key, out columnData))
			{
				columnData.InsertRows(index, count);
			}
		}

		/// <summary>
		/// Copies the first count column slots into the caller's array.
		/// </summary>
		internal void CopyTo(ColumnData[] columnDatas, int count)
		{
			_columns.CopyTo(columnDatas, 0, count);
		}

		/// <summary>
		/// Advances an export cursor to the next data entry of a column. A RowIndex of int.MaxValue
		/// means no entry remains, and RowArrayTranslate (RowIndex - ArrayIndex) converts a row to
		/// its heap slot: an entry at row 10 with ArrayIndex 40 gives -30, so row 12 maps to slot
		/// 42.
		/// </summary>
		internal virtual void GetNextDataEntryIndex(int row, int column, ColumnData columnData, ref WorksheetExporter.ExportData exportData, ref WorksheetExporter.ExportIndexEntry exportDataEntryIndexes)
		{
			ColumnData columnData1 = null;
			if ((exportData.DataSourceColumnDatas != null) &&
				(exportData.DataSourceColumnDatas.Length != 0))
			{
				// The data source column at the same index is preferred; when the column lies past
				// that array, the sheet's own column is used instead.
				if (exportData.DataSourceColumnDatas.Length > column)
				{
					columnData1 = exportData.DataSourceColumnDatas[column];
				}
				else if (columnData != null)
				{
					columnData1 = columnData;
				}
			}

			bool hasDataSource = (null != columnData1);
			if (hasDataSource)
			{
				var entryRawIndex = columnData1._dataBlock.GetNextRawIndex(exportDataEntryIndexes.DorraViotryRawIndex);
				if (columnData1._dataBlock.Values.Length <= entryRawIndex)
				{
					exportDataEntryIndexes.RowIndex = int.MaxValue;
					return;
				}

				var entry = columnData1._dataBlock.Values[entryRawIndex];
				exportDataEntryIndexes.DorraViotryRawIndex = entryRawIndex;
				exportDataEntryIndexes.RowIndex = entry.RowIndex;
				exportDataEntryIndexes.EndRowIndex = entry.EndRowIndex;
				exportDataEntryIndexes.RowArrayTranslate = entry.RowIndex - entry.ArrayIndex;
				// Entries from data source columns are reported as Empty and tracked in their own
				// cursor field, separate from EntryRawIndex.
				exportDataEntryIndexes.DataType = ColumnData.DataType.Empty;
            }
            else
            {
				// A block array of length 1 or less is treated as holding no data to export.
				if (columnData == null || columnData._dataBlock.Length <= 1)
				{
					exportDataEntryIndexes.RowIndex = int.MaxValue;
					return;
				}

				var entryRawIndex = columnData._dataBlock.GetNextRawIndex(exportDataEntryIndexes.EntryRawIndex);
				if (columnData._dataBlock.Values.Length <= entryRawIndex)
				{
					exportDataEntryIndexes.RowIndex = int.MaxValue;
					return;
				}

				var entry = columnData._dataBlock.Values[entryRawIndex];
				exportDataEntryIndexes.EntryRawIndex = entryRawIndex;
				exportDataEntryIndexes.RowIndex = entry.RowIndex;
				exportDataEntryIndexes.EndRowIndex = entry.EndRowIndex;
				exportDataEntryIndexes.RowArrayTranslate = entry.RowIndex - entry.ArrayIndex;
				exportDataEntryIndexes.DataType = entry.DataType;
			}
		}

		/// <summary>
		/// Inserts columns: after the engine adjusts expressions and the data manager inserts,
		/// slots from index onward move right by count, the vacated slots are cleared, and every
		/// moved ColumnData has its ColumnIndex raised to match its new slot.
		/// </summary>
		internal void InsertColumns(int index, int count, ref AdjustExpressionData adjustData)
		{
			if (!_worksheet.ContainsNoCell())
			{
				var worksheet = (Worksheet)_worksheet;
				var calculationEngine = worksheet._workbookSet._calcEngine;
				if ((calculationEngine.CalcFeatures & CalcFeatures.DynamicArray) != 0)
				{
					//* clear the spilled range when inserting a column into the spilld range but not the anchor cell
					_columns[index]?.ClearIntersectedSpilledRange(0, int.MaxValue, true);
				}

				InitializeInsertColumns(ref adjustData, worksheet, index, count);
				calculationEngine.AdjustWorksheetScopeExpressionData(ref adjustData);
				calculationEngine.AdjustExpressions(ref adjustData);
			}

			_dataManager?.InsertColumns(index, count);

			int length = _columns.DataLength;
			if (index < length)
			{
				int moveRight = index + count;
				// For DataLength 10, index 3 and count 2, slots 3-9 move to 5-11, slots 3-4 are
				// cleared, and the columns now at 5-11 gain 2 in ColumnIndex.
				SparseArray<ColumnData>.Copy(_columns, index, _columns, moveRight, length - index);
				_columns.Clear(index, count);
				if ((moveRight = _columns.NextNonEmptyIndex(moveRight - 1, out var column)) != -1)
				{
					column.ColumnIndex += count;
					long key = _columns.GetQuickAccessKey(moveRight);
					while ((key = _columns.NextNonEmptyQuickAccessKey(key, out column)) != -1)
					{
						column.ColumnIndex += count;
					}
				}
			}
		}

		/// <summary>
		/// Removes rows: expressions are adjusted first, then the data manager and every allocated
		/// column delete the rows, and columns left collectable are returned to the workbook.
		/// </summary>
		internal void RemoveRows(int row, int count, bool fromSetRowCount, ref AdjustExpressionData adjustData)
		{
			var worksheet = (Worksheet)_worksheet;
			var calculationEngine = worksheet._workbookSet._calcEngine;
			InitializeRemoveRows(ref adjustData, worksheet, row, count);
			calculationEngine.AdjustWorksheetScopeExpressionData(ref adjustData);
			calculationEngine.AdjustExpressions(ref adjustData);

			if (fromSetRowCount)
			{
				_dataManager?.RemoveRows(row, count, false);
			}
			else
			{
				_dataManager?.RemoveRows(row, count);
			}

			var columns = _columns;
			long key = columns.NextNonEmptyQuickAccessKey(-1, out var columnData, out int columnIndex);
			while (key != -1)
			{
				columnData.DeleteRows(row, count);
				if (columnData._worksheet == null)
				{
					key = columns.NextNonEmptyQuickAccessKey(columnIndex, out columnData, out columnIndex);
				}
				else if (columnData.IsCollectable())
				{
					worksheet._workbook.Return(columnData);
					columns.SetNullWithQuickAccessKey(key);
					key = columns.NextNonEmptyQuickAccessKey(columnIndex, out columnData, out columnIndex);
				}
				else
				{
					key = columns.NextNonEmptyQuickAccessKey(key, out columnData, out columnIndex);
				}
			}
		}

		/// <summary>
		/// Clears any spill that passes through row in the column span. Only columns whose entry at
		/// row is a formula extending beyond that row are touched, and emptied columns are
		/// collected.
		/// </summary>
		internal void ClearIntersectedSpilledRange(int row, int column, int column2)
		{
			var columns = _columns;
			long key = columns.NextNonEmptyQuickAccessKey(column - 1, out var columnData, out column);
			while (key != -1 && column <= column2)
			{
				int rawIndex = columnData.GetDataEntryRawIndex(row);
				ref var entry = ref columnData._dataBlock.Values[rawIndex];
				if (entry.DataType == ColumnData.DataType.Formula && entry.BottomRow > row)
				{
					columnData.ClearIntersectedSpilledRange(row, ref rawIndex, ref entry);
				}

				if (columnData._worksheet == null)
				{
					key = columns.NextNonEmptyQuickAccessKey(column, out columnData, out column);
				}
				else if (columnData.IsCollectable())
				{
					_worksheet._workbook.Return(columnData);
					columns.SetNullWithQuickAccessKey(key);
					key = columns.NextNonEmptyQuickAccessKey(column, out columnData, out column);
				}
				else
				{
					key = columns.NextNonEmptyQuickAccessKey(key, out columnData, out column);
				}
			}
		}

		/// <summary>
		/// Rectangular variant: each allocated column clears spills intersecting rows row..row2,
		/// then is collected if empty.
		/// </summary>
		internal void ClearIntersectedSpilledRange(int row, int column, int row2, int column2)
		{
			var columns = _columns;
			long key = columns.NextNonEmptyQuickAccessKey(column - 1, out var columnData, out column);
			while (key != -1 && column <= column2)
			{
				columnData.ClearIntersectedSpilledRange(row, row2, true);
				if (columnData._worksheet == null)
				{
					key = columns.NextNonEmptyQuickAccessKey(column, out columnData, out column);
				}
				else if (columnData.IsCollectable())
				{
					_worksheet._workbook.Return(columnData);
					columns.SetNullWithQuickAccessKey(key);
					key = columns.NextNonEmptyQuickAccessKey(column, out columnData, out column);
				}
				else
				{
					key = columns.NextNonEmptyQuickAccessKey(key, out columnData, out column);
				}
			}
		}

		/// <summary>
		/// Disposes each allocated column and the data manager, then detaches the manager.
		/// </summary>
		internal void Dispose()
		{
			var columns = _columns;
			long key = columns.NextNonEmptyQuickAccessKey(-1, out var columnData);
			if (key != -1)
			{
				do
				{
					columnData.Dispose();
				} while ((key = columns.NextNonEmptyQuickAccessKey(key, out columnData)) != -1);
			}

			if (_dataManager != null)
			{
				_dataManager.Dispose();
				_dataManager = null;
			}
		}

		/// <summary>
		/// Removes columns: engine adjustment first, then slots to the right shift left by count,
		/// the freed tail is cleared, the data manager removes the columns, and shifted ColumnData
		/// objects lower their ColumnIndex by count.
		/// </summary>
		internal void RemoveColumns(int column, int count, ref AdjustExpressionData adjustData)
		{
			var worksheet = (Worksheet)_worksheet;
			var calculationEngine = worksheet._workbookSet._calcEngine;
			int length = _columns.DataLength;
			InitializeRemoveColumns(ref adjustData, worksheet, column, count);
			calculationEngine.AdjustWorksheetScopeExpressionData(ref adjustData);
			calculationEngine.AdjustExpressions(ref adjustData);

			int relativeColumn = column + count;
			// For DataLength 10, column 2 and count 3, slots 5-9 copy to 2-6 and slots 7-9 are
			// cleared; when the removal reaches past the data length the range is simply cleared.
			int gap = length - relativeColumn;
			if (gap >= 0)
			{
				if (gap > 0)
				{
					SparseArray<ColumnData>.Copy(_columns, relativeColumn, _columns, column, gap);
				}
				_columns.Clear(length - count, count);
			}
			else
			{
				_columns.Clear(column, count);
			}

			_dataManager?.RemoveColumns(column, count);

			// The new length is read after shifting so only columns still present are renumbered.
			length = _columns.DataLength;
			if (column < length)
			{
				ColumnData columnData = _columns[column];
				if (columnData == null)
				{
					column = _columns.NextNonEmptyIndex(column, out columnData);
				}

				while (column != -1 && column < length)
				{
					columnData.ColumnIndex -= count;
					column = _columns.NextNonEmptyIndex(column, out columnData);
				}
			}
		}

		/// <summary>
		/// Returns one past the rightmost column that is non-empty within rows row..row2, or 0.
		/// With columns 2 and 7 allocated and 7 empty in that span, the result is 3; row -1 means
		/// one past the last allocated column regardless of content.
		/// </summary>
		internal int GetColumnDataLength(int row, int row2)
		{
			if (row == -1) return _columns.PreviousNonEmptyIndex(-1) + 1;
			for (int max = _columns.PreviousNonEmptyIndex(int.MaxValue, out var column); max >= 0; max = _columns.PreviousNonEmptyIndex(max, out column))
			{
				if (!column.IsEmpty(row, row2)) return max + 1;
			}

			return 0;
		}

		/// <summary>
		/// Returns the largest DataLength among allocated columns in the span, or 0 when none is
		/// allocated.
		/// </summary>
		internal int GetDataLength(int column, int column2)
		{
			ColumnData columnData = _columns[column];
			if (columnData == null)
			{
				column = _columns.NextNonEmptyIndex(column, out columnData);
				if (column == -1 || column > column2) return 0;
			}

			int max = columnData.DataLength;
			while ((column = _columns.NextNonEmptyIndex(column, out columnData)) != -1 && column <= column2)
			{
				int dataLength = columnData.DataLength;
				if (dataLength > max) max = dataLength;
			}

			return max;
		}

		/// <summary>
		/// Returns the column just before the next non-empty cell after excludeColumn on row,
		/// capped at maxColumn, or maxColumn when none follows; excludeColumn 2, next data at 6 and
		/// maxColumn 10 give 5.
		/// </summary>
		internal int NextNonEmptyCell(int row, int excludeColumn, int maxColumn)
		{
			var columns = _columns;
			long key = columns.NextNonEmptyQuickAccessKey(excludeColumn, out var columnData, out var columnIndex);
			while (key != -1)
			{
				if (!columnData.IsEmpty(row)) return System.Math.Min(maxColumn, columnIndex - 1);
				key = columns.NextNonEmptyQuickAccessKey(key, out columnData, out columnIndex);
			}

			return maxColumn;
		}

		/// <summary>
		/// With binding, only the data manager's values are checked for each column on the row;
		/// without it, only allocated columns are tested.
		/// </summary>
		internal bool IsEmpty(int row, int column, int column2)
		{
			if (IsBindingData())
			{
				var dataManager = _dataManager;
				for (int c = column; c <= column2; c++)
				{
					if (((DataManagerBase)dataManager).GetValue(row, c, true) != null) return false;
				}
			}
			else
			{
				var columns = _columns;
				for (long key = columns.NextNonEmptyQuickAccessKey(column - 1, out var columnData, out column); key != -1 && column <= column2; key = columns.NextNonEmptyQuickAccessKey(key, out columnData, out column))
				{
					if (columnData.IsEmpty(row)) continue;

					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Rectangle variant of the same rule: with binding every cell is asked of the data
		/// manager; otherwise each allocated column tests rows row..row2.
		/// </summary>
		internal bool IsEmpty(int row, int column, int row2, int column2)
		{
			if (IsBindingData())
			{
				var dataManager = _dataManager;
				for (int r = row; r <= row2; r++)
				{
					for (int c = column; c <= column2; c++)
					{
						if (((DataManagerBase)dataManager).GetValue(r, c, true) != null) return false;
					}
				}
			}
			else
			{
				var columns = _columns;
				for (long key = columns.NextNonEmptyQuickAccessKey(column - 1, out var columnData, out column); key != -1 && column <= column2; key = columns.NextNonEmptyQuickAccessKey(key, out columnData, out column))
				{
					if (columnData.IsEmpty(row, row2)) continue;

					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// True only if every cell of the rectangle holds a value. Without binding the allocated
		/// columns must be contiguous from column: with columns 2-4 requested and columns 2, 3 and
		/// 5 allocated, the next key lands on 5 instead of 4 and the result is false.
		/// </summary>
		internal bool IsFilled(int row, int column, int row2, int column2)
		{
			if (IsBindingData())
			{
				var dataManager = _dataManager;
				for (int r = row; r <= row2; r++)
				{
					for (int c = column; c <= column2; c++)
					{
						if (((DataManagerBase)dataManager).GetValue(r, c, true) == null) return false;
					}
				}

				return true;
			}
			else
			{
				var columns = _columns;
				int c = column;
				for (long key = columns.NextNonEmptyQuickAccessKey(column - 1, out var columnData, out int columnIndex); key != -1 && columnIndex == c; key = columns.NextNonEmptyQuickAccessKey(key, out columnData, out columnIndex))
				{
					if (!columnData.IsFilled(row, row2)) break;
					if (++c > column2) return true;
				}
			}

			return false;
		}

		/// <summary>
		/// True when every allocated column in the span is empty or holds only spill cells of
		/// exprRangeIndex over the rows; unallocated columns pass. firstColumn is forwarded to the
		/// column check.
		/// </summary>
		internal bool IsEmptyOrSameSpilledArray(int row, int column, int row2, int column2, bool firstColumn, int exprRangeIndex)
		{
			var columns = _columns;
			long key = columns.NextNonEmptyQuickAccessKey(column - 1, out var columnData, out var columnIndex);
			if (key != -1 && columnIndex <= column2)
			do
			{
				if (!columnData.IsEmptyOrSameSpilledArray(row, row2, firstColumn, exprRangeIndex)) return false;
				key = columns.NextNonEmptyQuickAccessKey(key, out columnData, out columnIndex);
			} while (key != -1 && columnIndex <= column2);
			return true;
		}

		/// <summary>
		/// With binding, every bound value must be null and the area must contain no actual
		/// formula; without it, each allocated column must be empty or only spilled.
		/// </summary>
		internal bool IsEmptyOrSpilledArray(int row, int column, int row2, int column2)
		{
			if (IsBindingData())
			{
				var dataManager = _dataManager;
				
				for (int r = row; r <= row2; r++)
				{
					for (int c = column; c <= column2; c++)
					{
						if(((DataManagerBase)dataManager).GetValue(r, c, false) != null)
                        {
							return false;
                        }
					}
				}

				if (IsActualFormula(row, column, row2, column2)) return false;
			}
			else
			{
				var columns = _columns;
				long key = columns.NextNonEmptyQuickAccessKey(column - 1, out var columnData, out var columnIndex);
				if (key != -1 && columnIndex <= column2)
					do
					{
						if (!columnData.IsEmptyOrSpilledArray(row, row2)) return false;
						key = columns.NextNonEmptyQuickAccessKey(key, out columnData, out columnIndex);
					} while (key != -1 && columnIndex <= column2);
			}

			return true;
		}

		/// <summary>
		/// Single-cell form: a non-null bound value fails at once; otherwise an unallocated column
		/// counts as empty.
		/// </summary>
		internal bool IsEmptyOrSpilledArray(int row, int column)
		{
			if (_isUsedDataBinding && _dataManager.IsColumnBound(column) && _dataManager.IsRowBound(row) && _dataManager.GetValue(row, column) != null)
			{
				return false;
			}

			ColumnData columnData = _columns[column];
			return columnData == null || columnData.IsEmptyOrSpilledArray(row);
		}

		/// <summary>
		/// True when any cell in the rectangle holds an actual formula. For each formula entry
		/// visited, the cell at the current row is tested: the requested row for the first entry,
		/// the entry's start row for later ones.
		/// </summary>
		internal bool IsActualFormula(int row, int column, int row2, int column2)
		{
			var columns = _columns;
			long key = columns.NextNonEmptyQuickAccessKey(column - 1, out var columnData, out column);
			if (key == -1 || column > column2) return false;

			int row1 = row;
			do
			{
				int rawIndex = columnData.GetDataEntryRawIndex(row);
				var chimeraArray = columnData._dataBlock;
				var dataBlock = chimeraArray.Values;
				if (dataBlock[rawIndex].BottomRow <= row)
				{
					rawIndex = chimeraArray.GetNextRawIndex(rawIndex);
					if (rawIndex >= dataBlock.Length) goto connectingAllColumns;
					row = dataBlock[rawIndex].RowIndex;
				}

				while (row <= row2)
				{
					if (dataBlock[rawIndex].DataType == ColumnData.DataType.Formula)
					{
						ref var formulaData = ref dataBlock[rawIndex].TryGetFormulaDataRef(columnData, row, out bool b);
						if (b && formulaData.IsActualFormula()) return true;
					}

					rawIndex = chimeraArray.GetNextRawIndex(rawIndex);
					if (rawIndex >= dataBlock.Length) break;
					row = dataBlock[rawIndex].RowIndex;
				}

				// The row was advanced while walking this column, so it is reset before the next
				// one.
				connectingAllColumns:
				row = row1;
				key = _columns.NextNonEmptyQuickAccessKey(key, out columnData, out column);
			} while (key != -1 && column <= column2);

			return false;
		}

		/// <summary>
		/// True only when the cell has formula data and that data is an actual formula.
		/// </summary>
		internal bool IsActualFormula(int row, int column)
		{
			var columnData = _columns[column];

			if (columnData != null)
			{
				ref var formulaData = ref columnData.TryGetFormulaDataRef(row, out bool b);
				return b && formulaData.IsActualFormula();
			}

			return false;
		}

		/// <summary>
		/// Classifies a cell as FORMULA, SPILLED_FORMULA or 0 from its formula data.
		/// </summary>
		internal byte GetFormulaType(int row, int column)
		{
			var columnData = _columns[column];
			if (columnData != null)
			{
				ref var formulaData = ref columnData.TryGetFormulaDataRef(row, out bool b);
				if (b)
				{
					return formulaData.IsActualFormula() ? FORMULA : SPILLED_FORMULA;
				}
			}

			return 0;
		}

		/// <summary>
		/// A spill rectangle fits when it lies within the sheet and the cells other than the anchor
		/// are empty or already belong to the same spill; for anchor (0,0) to (2,1) it checks rows
		/// 0-2 of column 1 and rows 1-2 of column 0.
		/// </summary>
		internal bool IsSpillable(int row, int column, int row2, int column2, int exprRangeIndex)
		{
			var worksheet = _worksheet;
			if (row > row2 || row2 >= worksheet.RowCount || column > column2 || column2 >= worksheet.ColumnCount) return false;

			if (column != column2 && (!IsEmptyOrSameSpilledArray(row, column + 1, row2, column2, false, exprRangeIndex))) return false;
			if (row != row2 && (!IsEmptyOrSameSpilledArray(row + 1, column, row2, column, true, exprRangeIndex))) return false;

			return true;
		}

		/// <summary>
		/// Moves a block to a new position, possibly in another storage.
		/// </summary>
		internal void Move(int row, int column, int destRow, int destColumn, int rowCount, int columnCount,
			WorksheetDataStorage targetDataStorage, bool values, bool formulas,
			Table table, ref AdjustExpressionData adjustData, bool adjustBothSourceAndTargetRange = false)
		{
			// An empty size, or a move onto itself in the same storage, changes nothing.
			if (columnCount <= 0 || rowCount <= 0 || (row == destRow && column == destColumn && ((object)this == (object)targetDataStorage))) return;
			var worksheet = _worksheet;
			var calculationEngine = worksheet._workbookSet._calcEngine;
			var evaluationContext = calculationEngine._evaluationContext;
			bool enableSpilledArray = evaluationContext._enableSpilledArray;
			// A values-only move of non-table data calculates the source first so current results,
			// not stale ones, are carried.
			if (values && !formulas && table == null)
			{
				EnsureCalculatedCore(evaluationContext, row, column, row + rowCount - 1, column + columnCount - 1, enableSpilledArray);
			}

			// Spills intersecting the target are cleared and expressions rewritten before data
			// moves. With a table and both ranges adjusted, totals-row expressions that contain
			// references are re-read from the moved column data.
			if (formulas)
			{
				if (enableSpilledArray)
				{
					targetDataStorage.ClearIntersectedSpilledRange(destRow, destColumn, destRow + rowCount - 1, destColumn + columnCount - 1);
				}

				InitializeMove(ref adjustData, worksheet, row, column, targetDataStorage._worksheet, destRow, destColumn, rowCount, columnCount, values, table, adjustBothSourceAndTargetRange);
				calculationEngine.AdjustWorksheetScopeExpressionData(ref adjustData);
				calculationEngine.AdjustExpressions(ref adjustData);

				if (table != null && adjustBothSourceAndTargetRange)
				{
					for (int i = 0; i < table._tableColumns.Length; i++)
					{
						if (table._tableColumns[i]._totalsRowExpression != null && table._tableColumns[i]._totalsRowExpression.ContainsReference())
						{
							table._tableColumns[i]._totalsRowExpression = GetColumn(i + table._rangeRef.Column).GetExpression(table._rangeRef.Row2);
						}
					}
				}
			}

			// Untouched-range processing is suspended during the column loop so intermediate
			// states are not treated as edits; it resumes at finish.
			var suspendProcessingUntouchedExpressionRanges = calculationEngine.SuspendProcessingUntouchedExpressionRanges();
			bool isSelf = (object)this == targetDataStorage;
			// A scratch column is needed when a column is moved onto itself within the same
			// storage.
			var temporaryColumnData = isSelf && column == destColumn ? new ColumnData(_worksheet, -1) : null;
			int[] mapStringIDs = null, mapRichTextIDs = null;
			int sourceColumn = column;
			int sourceColumnTo = column + columnCount - 1;
			// Spill values are skipped unless values alone are moved.
			bool skipSpillValue = !(values && !formulas);
			// Columns are processed left to right when moving left and right to left when moving
			// right, so an overlapping source column is never overwritten before it is read.
			if (column >= destColumn)
			{
				int processedColumn = column - 1;
				var columnData = _columns[column];
				if (columnData == null)
				{
					column = _columns.NextNonEmptyIndex(column, out columnData);
					if (column == -1 || column > sourceColumnTo)
					{
						targetDataStorage.Clear(destRow, destColumn, rowCount, columnCount, values, formulas);
						goto finish;
					}
				}

				do
				{
					// relativeColumn counts unallocated source columns skipped since the last one
					// processed; if the next allocated column is column + 2 from the start, two
					// target columns are cleared before copying.
					int relativeColumn = column - processedColumn - 1;
					if (relativeColumn > 0)
					{
						targetDataStorage.Clear(destRow, destColumn, rowCount, relativeColumn, values, formulas);
						destColumn += relativeColumn;
					}

					CopyColumnValues(row, column, rowCount, destRow, destColumn, targetDataStorage, false, true,
						values, formulas, temporaryColumnData, ref mapStringIDs, ref mapRichTextIDs, true, false, false, skipSpillValue);

					processedColumn = column;
					++destColumn;
				} while ((column = _columns.NextNonEmptyIndex(column, out columnData)) != -1 && column <= sourceColumnTo);

				// Unallocated source columns after the last allocated one still clear their
				// targets.
				if (processedColumn < sourceColumnTo)
				{
					targetDataStorage.Clear(destRow, destColumn, rowCount, sourceColumnTo - processedColumn, values, formulas);
				}
			}
			else
			{
				int processedColumn = sourceColumnTo + 1;
				int relativeLastColumn = destColumn + columnCount - 1;
				ColumnData columnData = _columns[sourceColumnTo];
				if (columnData == null)
				{
					sourceColumnTo = _columns.PreviousNonEmptyIndex(sourceColumnTo, out columnData);
					if (sourceColumnTo == -1 || sourceColumnTo < column)
					{
						targetDataStorage.Clear(destRow, destColumn, rowCount, columnCount, values, formulas);
						goto finish;
					}
				}

				do
				{
					// Right-to-left mirror: gaps shrink relativeLastColumn and clear the target
					// columns just right of it.
					int relativeColumn = processedColumn - sourceColumnTo - 1;
					if (relativeColumn > 0)
					{
						relativeLastColumn -= relativeColumn;

						targetDataStorage.Clear(destRow, relativeLastColumn + 1, rowCount, relativeColumn, values, formulas);
					}

					CopyColumnValues(row, sourceColumnTo, rowCount, destRow, relativeLastColumn, targetDataStorage, false, true,
						values, formulas, temporaryColumnData, ref mapStringIDs, ref mapRichTextIDs, true, false, false, skipSpillValue);

					processedColumn = sourceColumnTo;
					--relativeLastColumn;
				} while ((sourceColumnTo = _columns.PreviousNonEmptyIndex(sourceColumnTo, out columnData)) != -1 && sourceColumnTo >= sourceColumn);

				if (processedColumn > sourceColumn)
				{
					targetDataStorage.Clear(destRow, destColumn, rowCount, processedColumn - sourceColumn, values, formulas);
				}
			}

		finish:
			calculationEngine.ResumeProcessingUntouchedExpressionRanges(suspendProcessingUntouchedExpressionRanges);
		}

		/// <summary>
		/// Copies a block to another position or storage; flags control values, formulas, blanks,
		/// paste operations and whether expressions are adjusted afterwards.
		/// </summary>
		internal void Copy(int row, int column, int destRow, int destColumn, int rowCount, int columnCount,
			WorksheetDataStorage targetDataStorage, bool cloneElements, bool values, bool formulas, 
			ref AdjustExpressionData adjustData, bool copyNullValues = true, bool adjustFormula = true, bool triggerDependencyTree = true, 
			bool skipSpillValue = false, Worksheet.CopyType copyType = Worksheet.CopyType.General, PasteSpecialOperation pasteOperation = PasteSpecialOperation.None)
		{
			var sourceWorksheet = _worksheet;
			var calculationEngine = sourceWorksheet._workbookSet._calcEngine;
			var evaluationContext = calculationEngine._evaluationContext;
			bool enableSpilledArray = targetDataStorage._worksheet._workbookSet._calcEngine._evaluationContext._enableSpilledArray;
			// Only the destination's first row, destRow, across the destination columns is checked
			// for intersecting spills here.
			if (enableSpilledArray && formulas)
			{
				targetDataStorage.ClearIntersectedSpilledRange(destRow, destColumn, destColumn + columnCount - 1);
			}

			bool isUsedDataBind = false;
			if (values)
			{
				// Bound values on either side are copied by the data manager. Values are then
				// switched off for the column loop, so it handles only formulas and never copies
				// nulls over the bound data.
				if (_isUsedDataBinding || targetDataStorage._isUsedDataBinding)
				{
					if (formulas) targetDataStorage.Clear(destRow, destColumn, rowCount, columnCount, false, true, false);
					var dataManager = _dataManager;
					if (dataManager != null)
					{
						dataManager.Copy(row, column, targetDataStorage, destRow, destColumn, rowCount, columnCount, triggerDependencyTree, copyType);
					}
					else
					{
						var srcWorksheet = (Worksheet)sourceWorksheet;
						dataManager = srcWorksheet.DataManager;
						dataManager.Copy(row, column, targetDataStorage, destRow, destColumn, rowCount, columnCount, true, copyType);	
						// After borrowing the worksheet's DataManager, the source's _dataManager
						// field is left null.
						_dataManager = null;
					}

					copyNullValues = false;
					values = false;
					isUsedDataBind = true;
				}

				// A values-only copy calculates the source area first without notifying the UI.
				if (!formulas)
				{
					EnsureCalculatedCore(evaluationContext, row, column, row + rowCount - 1, column + columnCount - 1, enableSpilledArray,
						false);
				}
			}

			var suspendProcessingUntouchedExpressionRanges = calculationEngine.SuspendProcessingUntouchedExpressionRanges();
			if ((pasteOperation & PasteSpecialOperation.SkipBlanks) != 0)
			{
				copyNullValues = false;
			}
			// Unused target cells are cleared only when nulls are copied and the paste operation
			// is None or just Transpose; SkipBlanks has already turned copyNullValues off.
			bool removeUnusedCells = copyNullValues && (pasteOperation & ~PasteSpecialOperation.Transpose) == 0;
			bool isSelf = (object)this == targetDataStorage;
			// A scratch column is needed when copying onto the same column of the same storage.
			var temporaryColumnData = isSelf && column == destColumn ? new ColumnData(sourceWorksheet, -1) : null;
			int[] mapStringIDs = null, mapRichTextIDs = null;
			int sourceColumnToPrevious = column;
			int destColumnToPrevious = destColumn;
			int sourceColumnTo = column + columnCount - 1;
			if (column >= destColumn)
			{
				int processedColumn = column - 1;
				if (_columns[column] == null)
                {
					column = _columns.NextNonEmptyIndex(column, out _);
					if (column == -1 || column > sourceColumnTo)
                    {
						if (removeUnusedCells)
						{
							targetDataStorage.Clear(destRow, destColumn, rowCount, columnCount, values, true);
						}

						goto finish;
                    }
                }

				do
				{
					int relativeColumn = column - processedColumn - 1;
					if (relativeColumn > 0)
					{
						// Target columns matching unallocated source columns are cleared only when
						// removeUnusedCells is set; otherwise existing target data stays.
						if (removeUnusedCells)
						{
							targetDataStorage.Clear(destRow, destColumn, rowCount, relativeColumn, values, formulas);
						}
						destColumn += relativeColumn;
					}

					CopyColumnValues(row, column, rowCount, destRow, destColumn, targetDataStorage, cloneElements, false,
						values, formulas, temporaryColumnData, ref mapStringIDs, ref mapRichTextIDs, copyNullValues, true, isUsedDataBind, skipSpillValue, copyType, pasteOperation);

					processedColumn = column;
					++destColumn;
				} while ((column = _columns.NextNonEmptyIndex(column)) != -1 && column <= sourceColumnTo);

				if (removeUnusedCells && processedColumn < sourceColumnTo)
				{
					targetDataStorage.Clear(destRow, destColumn, rowCount, sourceColumnTo - processedColumn, values, true);
				}
			}
			else
			{
				int processedColumn = sourceColumnTo + 1;
				int relativeLastColumn = destColumn + columnCount - 1;

				if (_columns[sourceColumnTo] == null)
                {
					sourceColumnTo = _columns.PreviousNonEmptyIndex(sourceColumnTo, out _);
					if (sourceColumnTo == -1 || sourceColumnTo < column)
                    {
						if (removeUnusedCells)
						{
							targetDataStorage.Clear(destRow, destColumn, rowCount, columnCount, values, true);
						}

						goto finish;
                    }
				}

				do
				{
					int relativeColumn = processedColumn - sourceColumnTo - 1;
					if (relativeColumn > 0)
					{
						relativeLastColumn -= relativeColumn;
						if (removeUnusedCells)
						{
							targetDataStorage.Clear(destRow, relativeLastColumn + 1, rowCount, relativeColumn, values, true);
						}
					}

					CopyColumnValues(row, sourceColumnTo, rowCount, destRow, relativeLastColumn, targetDataStorage, cloneElements, false,
						values, formulas, temporaryColumnData, ref mapStringIDs, ref mapRichTextIDs, copyNullValues, true, false, skipSpillValue, copyType, pasteOperation);

					processedColumn = sourceColumnTo;
					--relativeLastColumn;
				} while ((sourceColumnTo = _columns.PreviousNonEmptyIndex(sourceColumnTo)) != -1 && sourceColumnTo >= column);

				if (removeUnusedCells && processedColumn > column)
				{
					targetDataStorage.Clear(destRow, destColumn, rowCount, processedColumn - column, values, true);
				}
			}

		// Expressions are reformulated unless the copy is onto its own position in the same
		// storage; with adjustFormula the target engine runs AdjustCopyRange and the adjustment
		// type is then reset to None.
		finish:
			if (formulas)
			{
				if (!isSelf || (row != destRow || sourceColumnToPrevious != destColumnToPrevious))
				{
					var targetWorksheet = targetDataStorage._worksheet;
					InitializeCopy(ref adjustData, _worksheet, row, sourceColumnToPrevious, targetWorksheet, destRow, destColumnToPrevious,
						rowCount, columnCount, values);
					if (adjustFormula)
					{
						targetWorksheet._workbookSet._calcEngine.AdjustCopyRange(ref adjustData, false, true, copyType);
						adjustData.Type = AdjustType.None;
					}
				}
			}

			calculationEngine.ResumeProcessingUntouchedExpressionRanges(suspendProcessingUntouchedExpressionRanges);
		}

		/// <summary>
		/// Fills an adjustment record for a copy: the parser and ChangingSource come from the
		/// target sheet and ContextSource from the source.
		/// </summary>
		internal static void InitializeCopy(ref AdjustExpressionData adjustData,
			WorksheetBase worksheet, int row, int originalColumn, WorksheetBase targetWorksheet, int destRow, int originalDestColumn,
			int rowCount, int columnCount, bool values)
		{
			adjustData.SetParser(targetWorksheet._workbook._formulaEngine, targetWorksheet._workbookSet._calcEngine._evaluationContext);
			adjustData.ChangingSource = (ICalcWorksheet)targetWorksheet;
			adjustData.ContextSource = worksheet;
			adjustData.Row = row;
			adjustData.Column = originalColumn;
			adjustData.ToRow = destRow;
			adjustData.ToColumn = originalDestColumn;
			adjustData.RowCount = rowCount;
			adjustData.ColumnCount = columnCount;
			adjustData.IsCopyingToOtherWorkbookSet = worksheet._workbookSet != targetWorksheet._workbookSet;
			adjustData.Type = AdjustType.ReformulateAfterCopying;
			adjustData.AffectedExprFlags = ExpressionFlags.DataConsumer | ExpressionFlags.ForceSpilledReference;
			adjustData.values = values;
		}

		/// <summary>
		/// Fills an adjustment record for a move: the parser comes from the source sheet, which is
		/// the ChangingSource, while the destination is the TargetSource.
		/// </summary>
		internal static void InitializeMove(ref AdjustExpressionData adjustData,
			WorksheetBase worksheet, int row, int column, WorksheetBase targetWorksheet, int destRow, int destColumn,
			int rowCount, int columnCount, bool values, Table processingTable, bool adjustBothSourceAndTargetRange)
		{
			adjustData.SetParser(worksheet._workbook._formulaEngine, worksheet._workbookSet._calcEngine._evaluationContext);
			adjustData.ChangingSource = (ICalcWorksheet)worksheet;
			adjustData.TargetSource = (ICalcWorksheet)targetWorksheet;
			adjustData.Row = row;
			adjustData.Column = column;
			adjustData.ToRow = destRow;
			adjustData.ToColumn = destColumn;
			adjustData.RowCount = rowCount;
			adjustData.ColumnCount = columnCount;
			adjustData.values = values;
			adjustData.StructuredObject = processingTable;
			adjustData.Type = AdjustType.Move;
			adjustData.AdjustBothSourceAndTargetRange = adjustBothSourceAndTargetRange;
		}

		/// <summary>
		/// Insert and remove records name the same worksheet as changing and context source and set
		/// only the dimension being changed.
		/// </summary>
		internal static void InitializeInsertColumns(ref AdjustExpressionData adjustData,
			Worksheet worksheet, int column, int columnCount)
		{
			adjustData.SetParser(worksheet._workbook._formulaEngine, worksheet._workbookSet._calcEngine._evaluationContext);
			adjustData.ChangingSource = worksheet;
			adjustData.ContextSource = worksheet;
			adjustData.Column = column;
			adjustData.ColumnCount = columnCount;
			adjustData.Type = AdjustType.InsertColumns;
			adjustData.values = true;
		}

		internal static void InitializeInsertRows(ref AdjustExpressionData adjustData,
			Worksheet worksheet, int row, int rowCount)
		{
			adjustData.SetParser(worksheet._workbook._formulaEngine, worksheet._workbookSet._calcEngine._evaluationContext);
			adjustData.ChangingSource = worksheet;
			adjustData.ContextSource = worksheet;
			adjustData.Row = row;
			adjustData.RowCount = rowCount;
			adjustData.Type = AdjustType.InsertRows;
			adjustData.values = true;
		}

		internal static void InitializeRemoveColumns(ref AdjustExpressionData adjustData,
			Worksheet worksheet, int column, int columnCount)
		{
			adjustData.SetParser(worksheet._workbook._formulaEngine, worksheet._workbookSet._calcEngine._evaluationContext);
			adjustData.ChangingSource = worksheet;
			adjustData.ContextSource = worksheet;
			adjustData.Column = column;
			adjustData.ColumnCount = columnCount;
			adjustData.values = true;
			adjustData.Type = AdjustType.RemoveColumns;
		}

		internal static void InitializeRemoveRows(ref AdjustExpressionData adjustData,
			Worksheet worksheet, int row, int rowCount)
		{
			adjustData.SetParser(worksheet._workbook._formulaEngine, worksheet._workbookSet._calcEngine._evaluationContext);
			adjustData.ChangingSource = worksheet;
			adjustData.ContextSource = worksheet;
			adjustData.Row = row;
			adjustData.RowCount = rowCount;
			adjustData.values = true;
			adjustData.Type = AdjustType.RemoveRows;
		}

		/// <summary>
		/// Calculates every formula in the rectangle. Result 0 means finished, 1 a circular
		/// reference was met, and 2 a full-stack error aborted the scan. Value-change tracking
		/// wraps the call, and the dependency tree is notified only when no evaluation context is
		/// on the stack.
		/// </summary>
		internal byte EnsureCalculated(SpreadEvaluationContext context, int row, int column, int row2, int column2, bool enableDynamicArray, bool notifyUI = true, bool allowSpilling = true, bool returnIfCircular = false)
		{
			var workbookSet = _worksheet._workbookSet;
			bool cellValueChanged = workbookSet.IsCellValueChangedEventAvailable();
			if (cellValueChanged) workbookSet.StartTrackingValueChangedCells();

			byte r = EnsureCalculatedCore(context, row, column, row2, column2, enableDynamicArray, notifyUI, allowSpilling, returnIfCircular, allowTrackingCells: true);

			var calculationEngine = workbookSet._calcEngine;
			if (context._contextStackCount == 0) calculationEngine.NotifyDependencyTree(notifyUI, true);

			if (cellValueChanged) workbookSet.StopTrackingValueChangedCells(); return r;
		}

		/// <summary>
		/// Scans formula entries of allocated columns and calculates each cell that needs it. Array
		/// formulas outside the requested area are queued in children instead of being calculated
		/// in place, and each queued range is scanned afterwards as an area of its own.
		/// </summary>
		internal byte EnsureCalculatedCore(SpreadEvaluationContext context, int row, int column, int row2, int column2, bool enableDynamicArray, bool notifyUI = true, bool allowSpilling = true, bool returnIfCircular = false, bool allowTrackingCells = true)
		{
			byte result = 0;
			var worksheet = _worksheet;
			var workbookSet = worksheet._workbookSet;
			bool cellValueChanged = allowTrackingCells && workbookSet.IsCellValueChangedEventAvailable();
			if (cellValueChanged) workbookSet.StartTrackingValueChangedCells();

			var calculationEngine = workbookSet._calcEngine;
			bool isOptimalCopy = calculationEngine.IsOptimal;
			calculationEngine.StartGettingFormulaValues(notifyUI, allowSpilling, false);

			var children = new DynamicArray<Reference>(0);
			int childrenIndex = -1;
			bool onlyCheckingFormula = true;
			var columns = _columns;
			// One outer pass per area: the requested rectangle first, then each deferred child
			// range in sorted order.
			for (long key; ;)
			{
				key = columns.NextNonEmptyQuickAccessKey(column - 1, out var columnData, out column);
				if (key == -1 || column > column2) break;
				int startRow1 = row;
				int startColumn1 = column;
				for (; ; )
				{
					// Re-entered whenever calculation may have reshaped the column, so the block
					// and heap arrays are read again.
					scanColumn:
					var dataBlock = columnData._dataBlock.Values;
					var dataBlockHeap = columnData._dataBlock;
					int rawIndex = columnData.GetDataEntryRawIndex(row);
					if (dataBlock[rawIndex].BottomRow <= row)
					{
						rawIndex = dataBlockHeap.GetNextRawIndex(rawIndex);
						if (rawIndex >= dataBlock.Length) goto connectingAllColumns;
						row = dataBlock[rawIndex].RowIndex;
					}

					var heap = columnData._formulaDataHeap.Values;
					var positions = calculationEngine._expressionRanges;
					while (row <= row2)
					{
						if (dataBlock[rawIndex].DataType == ColumnData.DataType.Formula)
						{
							// The inner loop spans from the row's slot to the end of the entry or
							// of row2, whichever comes first, advancing row and slot together.
							int spill = row - dataBlock[rawIndex].RowIndex;
							int arrayIndex = dataBlock[rawIndex].ArrayIndex + spill;
							for (int end = System.Math.Min(dataBlock[rawIndex].ArrayIndex + dataBlock[rawIndex].Length,
								arrayIndex + row2 - row + 1); arrayIndex < end; ++arrayIndex, ++row)
							{
								// A cell already calculating, or calculated with a circular
								// reference, is not calculated again: a full-stack error ends the
								// scan with 2, otherwise the circularity is noted and the cell
								// skipped unless returnIfCircular asks to return 1.
								const FormulaData.FormulaDataFlags InCalculation = FormulaData.FormulaDataFlags.Calculating | FormulaData.FormulaDataFlags.Calculated | FormulaData.FormulaDataFlags.CircularReference;
								switch (heap[arrayIndex]._flags & InCalculation)
								{
									case FormulaData.FormulaDataFlags.Calculating:
									case FormulaData.FormulaDataFlags.CircularReference | FormulaData.FormulaDataFlags.Calculating:
									case FormulaData.FormulaDataFlags.Calculated | FormulaData.FormulaDataFlags.CircularReference:
										if ((heap[arrayIndex]._flags & FormulaData.FormulaDataFlags.FullStackError) != 0)
										{
											result = 2;
											goto dispose;
										}

										if (context._detectingCircularReferences) context._circularDetected = true;
										if (!returnIfCircular) continue;
										result = 1;
										goto dispose;

									default:
										int positionIndex = heap[arrayIndex]._exprRangeIndex;
										if (heap[arrayIndex].IsActualFormula())
										{
											var expression = positions[positionIndex].Expression;
											switch (expression._exprType)
											{
												case ExpressionTypes.ArrayFormulaExpression:
													// An array formula whose range does not overlap the
													// area is inserted once into the sorted children
													// list, and the scan jumps to its last row so the
													// next step lands just past it.
													if (onlyCheckingFormula)
                                                    {
														var expr = (ArrayFormulaExpression)expression;
														var referenceRange = expr.Range;
														if (!referenceRange.IsOverlapped(startRow1, startColumn1, row2, column2))
														{
															int i = children.BinarySearch(ref referenceRange);
															if (i < 0) children.Insert(~i, referenceRange);
															arrayIndex += referenceRange.Row2 - row;
															row = referenceRange.Row2;
															continue;
														}
													}
													break;

												case ExpressionTypes.RangeReferenceMultipleExpression:
													// Such a multi-cell range reference is calculated
													// when its value is undefined, skipped while
													// automatic calculation is off for the sheet, and
													// otherwise handled like an array formula.
													if ((heap[arrayIndex]._flags & FormulaData.FormulaDataFlags.UndefinedValue) != 0) goto case ExpressionTypes.ArrayFormulaExpression;
													if (!calculationEngine.IsAutoCalculation(worksheet)) continue;
													goto case ExpressionTypes.ArrayFormulaExpression;
											}

											// At the outermost level, a circular flag left over
											// from an earlier cell is cleared so it does not mark
											// this one.
											if (!returnIfCircular && context._circularDetected && context._contextStackCount == 0) context._circularDetected = false;
											byte calculated = heap[arrayIndex].EnsureCalculated(context, columnData, row);
											if (calculated == 1)
											{
												result = 1;
											}
											else if (calculated == 2)
											{
												result = 2;
												goto dispose;
											}

											// If calculation replaced the heap array, the column
											// is rescanned from the next row.
											if (heap != columnData._formulaDataHeap.Values)
											{
												++row;
												goto scanColumn;
											}

											// A result of 3 with dynamic arrays on means the cell
											// spilled; a SpilledArray value makes the scan skip
											// the spilled rows by the reference's row count.
											if (!enableDynamicArray || calculated != 3) continue;

											var valueType = heap[arrayIndex]._valueType;
											if (valueType == FormulaData.ValueType.SpilledArray)
											{
												var arrayReference = heap[arrayIndex].ArrayReference;
												int referenceRows = arrayReference.RowCount;
												row += referenceRows;
												goto scanColumn;
											}

											++row;
											goto scanColumn;
										}

										// A cell that is not an actual formula belongs to an
										// anchor elsewhere; that anchor's column data is found
										// through the expression range's container.
										ColumnData actualColumnData = positions[positionIndex].Container.ColumnData;
										int actualRow = actualColumnData.GetActualFormulaRowIndex(row);
										// With optimal copying and an already calculated anchor,
										// this cell is calculated directly and the loop moves on.
										if (isOptimalCopy && actualColumnData.IsCalculated(actualRow, actualRow))
										{
											byte calculated = heap[arrayIndex].EnsureCalculated(context, columnData, row);
											if (calculated == 1)
											{
												result = 1;
											}
											else if (calculated == 2)
											{
												result = 2;
												goto dispose;
											}
											++row;
											++arrayIndex;
											break;
										}

										int actualColumn = actualColumnData.ColumnIndex;
										// Otherwise the anchor cell is ensured first through
										// recursion without extra value tracking, then this column
										// is rescanned from the next row.
										EnsureCalculatedCore(context, actualRow, actualColumn, actualRow, actualColumn, enableDynamicArray, notifyUI, allowSpilling, returnIfCircular, false);
										++row;
										goto scanColumn;
								}
							}
						}

						rawIndex = dataBlockHeap.GetNextRawIndex(rawIndex);
						if (rawIndex >= dataBlock.Length) break;
						row = dataBlock[rawIndex].RowIndex;
					}

					connectingAllColumns:
					row = startRow1;
					key = columns.NextNonEmptyQuickAccessKey(key, out columnData, out column);
					if (key == -1 || column > column2) break;
				}

			// Reached after a normal scan or an early exit; if deferred ranges remain, the next
			// one becomes the area and deferral is turned off for it.
			dispose:
				if (++childrenIndex >= children._size) break;
				ref var reference = ref children._innerArray[childrenIndex];
				row = reference.Row;
				column = reference.Column;
				row2 = reference.Row2;
				column2 = reference.Column2;
				onlyCheckingFormula = false;
			}

			if (cellValueChanged) workbookSet.StopTrackingValueChangedCells(); return result;
		}

		/// <summary>
		/// Recalculates formula cells in the rectangle even if they are marked calculated, except
		/// array and range-reference formulas outside the area and spilled cells already
		/// calculated. Spilled results make the scan jump past the spill.
		/// </summary>
		internal void EnforceCalculated(SpreadEvaluationContext context, int row, int column, int row2, int column2)
		{
			var worksheet = (Worksheet)_worksheet;
			var workbookSet = worksheet._workbookSet;
			bool cellValueChanged = workbookSet.IsCellValueChangedEventAvailable();
			if (cellValueChanged) workbookSet.StartTrackingValueChangedCells();

			var calculationEngine = workbookSet._calcEngine;
			calculationEngine.StartGettingFormulaValues(notifyUI: true, allowSpilling: true, forceCalculation: false);

			var columns = _columns;
			long key = columns.NextNonEmptyQuickAccessKey(column - 1, out var columnData, out column);
			if (key != -1 && column <= column2)
			{
				int startRow1 = row;
				int startColumn1 = column;
				var calculationEntries = new DynamicArray<CalculationEntry>(0);
				for (; ; )
				{
					scanColumn:
					var dataBlock = columnData._dataBlock.Values;
					var dataBlockHeap = columnData._dataBlock;
					int rawIndex = columnData.GetDataEntryRawIndex(row);
					if (dataBlock[rawIndex].BottomRow <= row)
					{
						rawIndex = dataBlockHeap.GetNextRawIndex(rawIndex);
						if (rawIndex >= dataBlock.Length) goto next;
						row = dataBlock[rawIndex].RowIndex;
					}
					
					var heap = columnData._formulaDataHeap.Values;
					var positions = calculationEngine._expressionRanges;
					while (row <= row2)
					{
						if (dataBlock[rawIndex].DataType == ColumnData.DataType.Formula)
						{
							int spill = row - dataBlock[rawIndex].RowIndex;
							int arrayIndex = dataBlock[rawIndex].ArrayIndex + spill;
							for (int end = System.Math.Min(dataBlock[rawIndex].ArrayIndex + dataBlock[rawIndex].Length,
								arrayIndex + row2 - row + 1); arrayIndex < end; ++arrayIndex, ++row)
							{
								ref var formulaData = ref heap[arrayIndex];
								int positionIndex = formulaData._exprRangeIndex;
								var expression = positions[positionIndex].Expression;
								ArrayFormulaExpression expr;
								switch (expression._exprType)
								{
									case ExpressionTypes.ArrayFormulaExpression:
									case ExpressionTypes.RangeReferenceMultipleExpression:
										expr = (ArrayFormulaExpression)expression;
										if (!expr.Range.IsOverlapped(startRow1, startColumn1, row2, column2)) continue;
										break;
								}

								if ((formulaData._flags & FormulaData.FormulaDataFlags.Calculated) != 0 && formulaData.IsSpilledCell) continue;

								// 1 or 2 with a spilled dynamic array takes the spill path, and 2
								// may first trigger a full-stack calculation; 3 is a spill; any
								// other code either spills or records the single calculated cell.
								switch (formulaData.Calculate(calculationEngine, context, columnData, row, trackDependentRange: true))
								{
									case 0: break;
									case 1: if (context.SpilledDynamicArray) goto arrayFormula; break;
									case 2: if (context.IsFullStackCalculatable) { bool isCircular = false; context.CalculateFullStack(ref isCircular); } if (context.SpilledDynamicArray) goto arrayFormula; break;
									case 3:
										arrayFormula:
										columnData = this[column];
										int formulaRawIndex = columnData.GetArrayIndex(row);
										heap = columnData._formulaDataHeap.Values;
										heap[formulaRawIndex].GetSpilledDynamicArraySize(out int rowCount1, out int columnCount1);
										if (cellValueChanged) workbookSet.TrackCalculatedCell(worksheet, row, column, row + rowCount1 - 1, column + columnCount1 - 1);
										row += rowCount1;
										goto scanColumn;
									default:
										if (context.SpilledDynamicArray) goto arrayFormula;
										if (cellValueChanged) workbookSet.TrackCalculatedCell(worksheet, row, column);
										break;
								}
							}
						}

						rawIndex = dataBlockHeap.GetNextRawIndex(rawIndex);
						if (rawIndex >= dataBlock.Length) break;
						row = dataBlock[rawIndex].RowIndex;
					}

					row = startRow1;
					next:
					key = columns.NextNonEmptyQuickAccessKey(key, out columnData, out column);
					if (key == -1 || column > column2) break;
				}

				int count = calculationEntries._size;
				if (count != 0) context._calculationEntries.AppendArray(calculationEntries._innerArray, count);
			}

			if (cellValueChanged) workbookSet.StopTrackingValueChangedCells();
		}

		/// <summary>
		/// Copies one column's rows into a target column, renting the target when missing. When the
		/// source column is unallocated, the target rows are cleared instead.
		/// </summary>
		private void CopyColumnValues(int row, int column, int rowCount, int destRow, int destColumn,
			WorksheetDataStorage targetDataStorage, bool cloneElements, bool moving, bool values, bool formulas,
			ColumnData temporaryColumnData, ref int[] mapStringIDs, ref int[] mapRichTextIDs,
			bool copyNullValues, bool createIllusionArrayExpression = false, bool overrideData = false, bool skipSpillValue = false,
			Worksheet.CopyType copyType = Worksheet.CopyType.General, PasteSpecialOperation pasteOperation = PasteSpecialOperation.None)
		{
			var columnData = _columns[column];
			if (columnData == null)
			{
				if ((columnData = targetDataStorage._columns[destColumn]) != null)
				{
					columnData.Clear(destRow, rowCount, true);
					if (columnData.IsCollectable())
					{
						_worksheet._workbook.Return(columnData);
						targetDataStorage._columns.SetValue(destColumn, null, true);
					}
				}
			}
			else
			{
				// Get the destination column's data element. If there is not one, then allocate one then store it in targetDataStorage.
				var newColumnData = targetDataStorage._columns[destColumn];
				if (newColumnData == null)
				{
					newColumnData = targetDataStorage._worksheet._workbook.Rent(targetDataStorage._worksheet, destColumn);
					targetDataStorage._columns.SetValue(destColumn, newColumnData, false);
				}

				if (columnData.CopyTo(newColumnData, row, destRow, rowCount, cloneElements,
					ColumnData.CopyRefBehavior.UpdateReferences, values, formulas, copyNullValues, temporaryColumnData, ref mapStringIDs, ref mapRichTextIDs,
					createIllusionArrayExpression, overrideData, skipSpillValue, copyType, pasteOperation))
				{
					// When moving, only source rows the destination did not overwrite are cleared.
					// Row 5 to 8 with 6 rows clears rows 5-7; row 10 to 7 with 6 rows clears rows
					// 13-15.
					if (moving)
					{
						if (row < destRow)
						{
							rowCount = System.Math.Min(rowCount, destRow - row);
							columnData.Clear(row, rowCount, true);
							if (columnData.IsCollectable())
							{
								_worksheet._workbook.Return(columnData);
								_columns.SetValue(column, null, true);
							}
						}
						else if (row > destRow)
						{
							int rest = System.Math.Max(row, destRow + rowCount);
							columnData.Clear(rest, row + rowCount - rest, true);
							if (columnData.IsCollectable())
							{
								_worksheet._workbook.Return(columnData);
								_columns.SetValue(column, null, true);
							}
						}
					}
				}
				else if (moving)
				{
					columnData.Clear(row, rowCount, true);
					if (columnData.IsCollectable())
					{
						_worksheet._workbook.Return(columnData);
						_columns.SetValue(column, null, true);
					}
				}

				// When moving a column onto itself, don't deallocate the newColumnData.
				if (!moving || column != destColumn)
				{
					if (newColumnData.IsCollectable())
					{
						targetDataStorage._worksheet._workbook.Return(newColumnData);
						targetDataStorage._columns.SetValue(destColumn, null, true);
					}
				}
			}
		}

		/// <summary>
		/// Exchanges two equal-size blocks of this storage, including bound values through the data
		/// manager when binding is active.
		/// </summary>
		internal void Swap(int row, int column, int destRow, int destColumn, int rowCount, int columnCount, bool values, bool formulas)
		{
			int row1 = row;
			int destRow1 = destRow;
			int destColumn1 = destColumn;
			int column1 = column;
			int endRelativeColumn = column + columnCount - 1;
			int rowRowRange = row + rowCount - 1;
			int endDestRelativeColumn = destColumn + columnCount - 1;
			int destRowRowRange = destRow + rowCount - 1;
			var worksheet = _worksheet;
			var calculationEngine = worksheet._workbookSet._calcEngine;
			var evaluationContext = calculationEngine._evaluationContext;
			bool enableSpilledArray = evaluationContext._enableSpilledArray;

			// Remembers whether values were requested, because values is switched off once the
			// data manager takes over the bound part.
			var usedDataBinding = values;
			if (values)
			{
				if (_isUsedDataBinding)
				{
					_dataManager.StartSwap(row, column, destRow, destColumn, rowCount, columnCount);
					values = false;
				}

				// A values-only swap calculates both blocks first so their current results are
				// exchanged.
				if (!formulas)
				{
					EnsureCalculatedCore(evaluationContext, row, column, rowRowRange, endRelativeColumn, enableSpilledArray);
					EnsureCalculatedCore(evaluationContext, destRow, destColumn, destRowRowRange, endDestRelativeColumn, enableSpilledArray);
				}
			}

			if (formulas)
			{
				if (enableSpilledArray)
				{
					ClearIntersectedSpilledRange(row, column, row + rowCount - 1, column + columnCount - 1);
					ClearIntersectedSpilledRange(destRow, destColumn, destRow + rowCount - 1, destColumn + columnCount - 1);
				}

				AdjustExpressionData adjustData = default;
				adjustData.SetParser(_worksheet._workbook._formulaEngine, evaluationContext);
				adjustData.ChangingSource = (ICalcWorksheet)_worksheet;
				adjustData.Row = row;
				adjustData.Column = column;
				adjustData.ToRow = destRow;
				adjustData.ToColumn = destColumn;
				adjustData.RowCount = rowCount;
				adjustData.ColumnCount = columnCount;
				adjustData.values = values;
				adjustData.Type = AdjustType.Swap;
				calculationEngine.AdjustWorksheetScopeExpressionData(ref adjustData);
				calculationEngine.AdjustExpressions(ref adjustData);
			}

			var tempColumnData = new ColumnData(_worksheet, -1);
			int[] mapStringIDs = null, mapRichTextIDs = null;
			// When the blocks do not overlap, column pairs are swapped directly; otherwise the
			// source is buffered first.
			if (destColumn > endRelativeColumn || endDestRelativeColumn < column || destRow > rowRowRange || destRowRowRange < row)
			{
				var tempColumnData2 = column == destColumn ? new ColumnData(_worksheet, -1) : null;

				int end = column + columnCount;
				while (column < end)
				{
					SwapColumnValues(row, ref column, rowCount, destRow, ref destColumn, tempColumnData, tempColumnData2,
						values, formulas, ref mapStringIDs, ref mapRichTextIDs);
				}
			}
			else
            {
				int r = 0;
				int c1 = column;
				var bitmap = new IntervalBitmap();
				ColumnData columnData = _columns[c1];
				if (columnData == null)
				{
					c1 = _columns.NextNonEmptyIndex(c1, out columnData);
					if (c1 == -1 || c1 > endRelativeColumn)
					{
						// With no allocated source column, the swap reduces to copying the
						// destination block onto the source block with Copy, and the method
						// returns there.
						var adjustData1 = default(AdjustExpressionData);
						Copy(destRow, destColumn, row, column, rowCount, columnCount, this, false, values, formulas,
							ref adjustData1);
						return;
					}
				}

				// Buffered source columns are stacked in tempColumnData rowCount + 1 rows apart;
				// with rowCount 3 the first occupies rows 0-2 and the next rows 4-6.
				int preservedRight = rowCount + 1;
				do
				{
					int length = tempColumnData.DataLength;
					columnData.CopyTo(tempColumnData, row, r, rowCount, false, ColumnData.CopyRefBehavior.UpdateReferences, values, formulas, true, null, ref mapStringIDs, ref mapRichTextIDs);
					// The offset advances and the column is marked in the bitmap only if the copy
					// added data, so empty source columns take no buffer space.
					if (tempColumnData.DataLength != length)
                    {
						bitmap.Set(c1);
						r += preservedRight;
                    }
				} while ((c1 = _columns.NextNonEmptyIndex(c1, out columnData)) != -1 && c1 <= endRelativeColumn);

				int preserveColumn = column;
				// The destination block is copied onto the source position left to right when it
				// lies to the right, right to left otherwise, so overlapping columns are read
				// before being overwritten.
				if (destColumn >= column)
				{
					c1 = destColumn;
					int c1previous = c1 - 1;
					if ((columnData = _columns[c1]) == null)
					{
						c1 = _columns.NextNonEmptyIndex(c1, out columnData);
						if (c1 == -1 || c1 > endDestRelativeColumn)
						{
							Clear(row, column, rowCount, columnCount, values, formulas);
							goto refill;
						}
					}

					ColumnData copiedColumnData = destColumn == column ? new ColumnData(_worksheet, -1) : null;
					do
					{
						int relativeColumn = c1 - c1previous - 1;
						if (relativeColumn > 0)
						{
							Clear(row, column, rowCount, relativeColumn, values, formulas);
							column += relativeColumn;
						}

						columnData.CopyTo(GetColumn(column), destRow, row, rowCount, false, 
							ColumnData.CopyRefBehavior.UpdateReferences, values, formulas, true, copiedColumnData, ref mapStringIDs, ref mapRichTextIDs);

						columnData.Clear(destRow, rowCount, values, formulas, false);
						++column;
						c1previous = c1;
					} while ((c1 = _columns.NextNonEmptyIndex(c1, out columnData)) != -1 && c1 <= endDestRelativeColumn);

					if (c1previous < endDestRelativeColumn)
					{
						int clearingColumnCount = endDestRelativeColumn - c1previous;
						Clear(row, column, rowCount, clearingColumnCount, values, formulas);
					}
				}
				else
				{
					column = endRelativeColumn;
					c1 = endDestRelativeColumn;
					int c1previous = c1 + 1;
					if ((columnData = _columns[c1]) == null)
					{
						c1 = _columns.PreviousNonEmptyIndex(c1, out columnData);
						if (c1 == -1 || c1 < destColumn)
						{
							Clear(row, column, rowCount, columnCount, values, formulas);
							goto refill;
						}
					}

					do
					{
						if (c1previous - 1 > c1)
						{
							int refillingColumnCount = c1previous - c1 - 1;
							column -= refillingColumnCount;

							Clear(row, column + 1, rowCount, refillingColumnCount, values, formulas);
						}

						columnData.CopyTo(GetColumn(column), destRow, row, rowCount, false, 
							ColumnData.CopyRefBehavior.UpdateReferences, values, formulas, true, null, ref mapStringIDs, ref mapRichTextIDs);

						--column;
						c1previous = c1;
					} while ((c1 = _columns.PreviousNonEmptyIndex(c1, out columnData)) != -1 && c1 >= destColumn);

					if (c1previous - 1 > destColumn)
					{
						int refillingColumnCount = c1previous - destColumn - 1;
						Clear(row, column, rowCount, refillingColumnCount, values, formulas);
					}
				}

			// The buffered source columns are written into the destination in bitmap order;
			// unmarked source columns clear their target columns, and each copy uses
			// UpdateColumnData.
			refill:
				column = preserveColumn;
				int preserveDestColumn = destColumn;

				r = 0;
				int cPrevious = column - 1;
				for (int b = 0, bitmapElementCount = bitmap._elementCount; b < bitmapElementCount; b++)
				{
					c1 = bitmap._startIndexes[b];
					for (int end = bitmap._endIndexes[b]; c1 <= end; c1++)
					{
						if (cPrevious + 1 < c1)
						{
							int clearingColumnCount = c1 - cPrevious - 1;
							Clear(destRow, destColumn, rowCount, clearingColumnCount, values, formulas);
							destColumn += clearingColumnCount;
						}

						tempColumnData.CopyTo(GetColumn(destColumn), r, destRow, rowCount, false,
							ColumnData.CopyRefBehavior.UpdateColumnData, values, formulas, true, null, ref mapStringIDs, ref mapRichTextIDs);

						++destColumn;
						r += preservedRight;
						cPrevious = c1;
					}
				}

				if (cPrevious < endRelativeColumn)
				{
					int clearingColumnCount = endRelativeColumn - cPrevious;
					Clear(destRow, destColumn, rowCount, clearingColumnCount, values, formulas);
				}

				destColumn = preserveDestColumn;
			}

			// The data manager's swap runs last with the original coordinates, which the loops
			// above modified.
			if (usedDataBinding && _isUsedDataBinding)
			{
				_dataManager.Swap(row1, column1, destRow1, destColumn1, rowCount, columnCount);
			}
		}

		/// <summary>
		/// Swaps one column pair and advances both indexes through the ref parameters, sometimes by
		/// more than one when both columns are empty.
		/// </summary>
		private void SwapColumnValues(int row, ref int column, int rowCount, int destRow, ref int destColumn, 
			ColumnData tempColumnData, ColumnData tempColumnData2,
			bool values, bool formulas, ref int[] mapStringIDs, ref int[] mapRichTextIDs)
		{
			var columnData = _columns[column];
			var destColumnData = _columns[destColumn];
			if (columnData == null)
			{
				if (destColumnData != null)
				{
					// Only the destination has data: it moves into a newly rented source column,
					// which is stored only if non-empty, and the destination rows are cleared and
					// collected.
					var newColumnData = _worksheet._workbook.Rent(_worksheet, column);
					destColumnData.CopyTo(newColumnData, destRow, row, rowCount, false, ColumnData.CopyRefBehavior.UpdateReferences, values, formulas, true, null, ref mapStringIDs, ref mapRichTextIDs);
					if(!newColumnData.IsEmpty())
                    {
						_columns.SetValue(column, newColumnData, false);
                    }

					destColumnData.Clear(destRow, rowCount, true);
					if (destColumnData.IsCollectable())
					{
						_worksheet._workbook.Return(destColumnData);
						_columns.SetValue(destColumn, null, true);
					}
				}
				else
				{
					int nextColumn = _columns.NextNonEmptyIndex(column);
					// Neither column is allocated: with nothing further on the source side, both
					// indexes jump to the next allocated destination column, or to int.MaxValue to
					// end the caller's loop.
					if (nextColumn == -1)
					{
						int nextDestColumn = _columns.NextNonEmptyIndex(destColumn);
						if (nextDestColumn == -1)
						{
							column = int.MaxValue;
							destColumn = int.MaxValue;
							return;
						}

						int gap = nextDestColumn - destColumn + 1;
						column += gap;
						destColumn += gap;
						return;
					}
					else if (nextColumn > column + 1)
					{
						int gap;
						int nextDestColumn = _columns.NextNonEmptyIndex(destColumn);
						if (nextDestColumn == -1)
						{
							gap = nextColumn - column + 1;
						}
						else
						{
							// Both sides advance by the distance to the nearer allocated column;
							// for column 3 with the next at 7 and destColumn 10 with the next at
							// 12, both advance by 2.
							gap = System.Math.Min(nextColumn - column, nextDestColumn - destColumn);
						}

						column += gap;
						destColumn += gap;
						return;
					}
				}
			}
			else if (destColumnData == null)
			{
				var newColumnData = _worksheet._workbook.Rent(_worksheet, destColumn);
				columnData.CopyTo(newColumnData, row, destRow, rowCount, false, ColumnData.CopyRefBehavior.UpdateReferences, values, formulas, true, null, ref mapStringIDs, ref mapRichTextIDs);
				if (!newColumnData.IsEmpty())
				{
					_columns.SetValue(destColumn, newColumnData, false);
				}

				columnData.Clear(row, rowCount, true);
				if (columnData.IsCollectable())
				{
					_worksheet._workbook.Return(columnData);
					_columns.SetValue(column, null, true);
				}
			}
			else
			{
				// Both sides hold data, so the swap goes through tempColumnData; tempColumnData2
				// serves as scratch when both sides share a column. The temp column is then
				// reinitialised for the next pair.
				columnData.CopyTo(tempColumnData, row, destRow, rowCount, false, ColumnData.CopyRefBehavior.UpdateReferences, values, formulas, true, 
					null, ref mapStringIDs, ref mapRichTextIDs);
				destColumnData.CopyTo(columnData, destRow, row, rowCount, false, ColumnData.CopyRefBehavior.UpdateReferences, values, formulas, true, 
					tempColumnData2, ref mapStringIDs, ref mapRichTextIDs);
				tempColumnData.CopyTo(destColumnData, destRow, destRow, rowCount, false, 
					ColumnData.CopyRefBehavior.UpdateColumnData, values, formulas, true, null, ref mapStringIDs, ref mapRichTextIDs);
				tempColumnData.Initialize();

				if (columnData.IsCollectable())
				{
					_worksheet._workbook.Return(columnData);
					_columns.SetValue(column, null, true);
				}

				if (destColumnData.IsCollectable())
				{
					_worksheet._workbook.Return(destColumnData);
					_columns.SetValue(destColumn, null, true);
				}
			}

			++column;
			++destColumn;
		}

		/// <summary>
		/// Moves every formula block of every allocated column, across the sheet's full row range,
		/// to the untouched calculation node.
		/// </summary>
		internal void DirtyAllCells()
		{
			int max = _worksheet.RowCount - 1;

			ColumnDataJumper jumper = default;
			for (long key = _columns.NextNonEmptyQuickAccessKey(-1, out var columnData);
				key != -1;
				key = _columns.NextNonEmptyQuickAccessKey(key, out columnData))
			{
				jumper.Init(columnData, 0, max);
				while (jumper.MoveNextFormulaBlock())
				{
					columnData.MoveToUntouchedCalcNode(jumper.RowIndex, jumper.RowIndex2);
				}
			}
		}

		/// <summary>
		/// Walks each formula heap in storage order and clears the Circular flags; with
		/// circularReferences only cells flagged CircularReference are touched. Each expression
		/// range's rows in the column are queued for dependency notification.
		/// </summary>
		internal void DirtyAllCellsLite(bool circularReferences, bool compatibilityFunctionOnly = false)
		{
			long key = _columns.NextNonEmptyQuickAccessKey(-1, out var columnData);

			var worksheet = _worksheet;
			var calculationEngine = worksheet._workbookSet._calcEngine;
			var tracking = calculationEngine.IsTrackingDirtyCells();
			var positions = calculationEngine._expressionRanges;
			int findPosition = 0;
			while (key != -1)
			{
				if (columnData._formulaDataHeap._length != 0)
				{
					var heap0 = columnData._formulaDataHeap.Values;
					for (int i = 0, end = columnData._formulaDataHeap._length; i < end; ++i)
					{
						if (circularReferences && (heap0[i]._flags & FormulaData.FormulaDataFlags.CircularReference) == 0) continue;
						heap0[i]._flags &= ~FormulaData.FormulaDataFlags.Circular;
						var exprRangeIndex = heap0[i]._exprRangeIndex;
						// Consecutive cells of the same range are queued once; findPosition starts
						// at 0, so cells with index 0 are never queued.
						if (exprRangeIndex != findPosition)
						{
							ref var value = ref positions[exprRangeIndex];
							if (!compatibilityFunctionOnly || value.ContainsCompatibilityFunction())
							{
								var columnIndex = columnData.ColumnIndex;
								calculationEngine.RequestNotifyDependencyRange(worksheet, value._startRow, columnIndex, value._endRow, columnIndex, false, false);
								if (tracking) calculationEngine.TrackDirtyCell(exprRangeIndex);
							}

							findPosition = exprRangeIndex;
						}
					}
				}

				key = _columns.NextNonEmptyQuickAccessKey(key, out columnData);
			}

			calculationEngine.NotifyDependencyTree(false, false);
		}

		/// <summary>
		/// Calculates formula cells that are not yet calculated, have an undefined value and are
		/// not calculating, or are table formulas under Semiautomatic calculation. Returns whether
		/// any cell was calculated or spilled.
		/// </summary>
		internal bool CalculateAllCells(bool notifyDependencies4SpilledRange)
		{
			var worksheet = _worksheet;
			var workbookSet = worksheet._workbookSet;
			var calculationEngine = workbookSet._calcEngine;
			bool isCalculationManual = calculationEngine.Calculation == Calculation.Manual;
			var ranges = calculationEngine._expressionRanges;
			var evaluationContext = calculationEngine._evaluationContext;
			var cellValueChanged = workbookSet.IsTrackingCellValueChanges();
			bool isOptimalCopy = evaluationContext.CacheOptions != 0;
			var workSheet = (Worksheet)worksheet;
			calculationEngine.StartGettingFormulaValues(notifyUI: false, allowSpilling: true, forceCalculation: true);
			int maxRow = worksheet.RowCount - 1;
			ColumnDataJumper jumper = default;
			var columns = _columns;
			long key = columns.NextNonEmptyQuickAccessKey(-1, out var columnData);
			bool affectCell = false;
			var calculationEntries = new DynamicArray<CalculationEntry>(0);
			while (key != -1)
			{
				if (columnData._formulaDataHeap._length != 0)
				{
					int columnIndex = columnData.ColumnIndex;
					var heap = columnData._formulaDataHeap.Values;
					jumper.Init(columnData, 0, maxRow);
					while (jumper.MoveNextFormulaBlock())
					{
						int arrayIndex = jumper.ArrayIndex;
						int end = arrayIndex + jumper.Length;
						int rowIndex = jumper.RowIndex;
						while (arrayIndex < end)
						{
							var _flags = heap[arrayIndex]._flags;
							if ((_flags & (FormulaData.FormulaDataFlags.Calculating | FormulaData.FormulaDataFlags.Calculated)) == 0 || (_flags & (FormulaData.FormulaDataFlags.Calculating | FormulaData.FormulaDataFlags.UndefinedValue)) == FormulaData.FormulaDataFlags.UndefinedValue || (_flags & FormulaData.FormulaDataFlags.TableCalculationFormula) != 0 && calculationEngine._calculation == Calculation.Semiautomatic)
							{
								if (cellValueChanged)
								{
									workbookSet.TrackCalculatedCell(workSheet, rowIndex, columnIndex);
								}

								var calculated = heap[arrayIndex].Calculate(calculationEngine, evaluationContext, columnData, rowIndex, true, true, 
									isOptimalCopy && !ranges[heap[arrayIndex]._exprRangeIndex].IsSingleCell());

								if (calculated == 2 && evaluationContext.IsFullStackCalculatable)
								{
									bool isCircular = false;
									evaluationContext.CalculateFullStack(ref isCircular);
								}

								// After a spill the column may have changed, so its key and heap
								// are read again and the jumper restarts one row below.
								if (calculated == 3 || evaluationContext.SpilledDynamicArray)
								{
									if (notifyDependencies4SpilledRange)
									{
										calculationEngine.RequestNotifyDependencyRange(worksheet, rowIndex, columnIndex, rowIndex, columnIndex, false, false);
										calculationEngine.StartGettingFormulaValues(false, true, true);
									}

									affectCell = true;
									key = columns.GetQuickAccessKey(columnData.ColumnIndex);

									heap = columnData._formulaDataHeap.Values;
									jumper.Init(columnData, rowIndex + 1, maxRow);
									break;
								}

								// Under manual calculation each calculated cell is queued for
								// notification at once, and if that triggers further work the
								// column is re-read the same way.
								if (isCalculationManual)
								{
									calculationEngine.RequestNotifyDependencyRange(worksheet, rowIndex, columnIndex, rowIndex, columnIndex, false, false);
									if (calculationEngine.StartGettingFormulaValues(false, true, forceCalculation: true))
									{
										key = columns.GetQuickAccessKey(columnData.ColumnIndex);

										heap = columnData._formulaDataHeap.Values;
										jumper.Init(columnData, rowIndex + 1, maxRow);
										break;
									}
								}

								affectCell = true;
							}
							++arrayIndex;
							++rowIndex;
						}
					}
				}

				key = columns.NextNonEmptyQuickAccessKey(key, out columnData);
			}

			int count = calculationEntries._size;
			if (count != 0) evaluationContext._calculationEntries.AppendArray(calculationEntries._innerArray, count);

			calculationEngine.NotifyDependencyTree(true, true);
			return affectCell;
		}

		/// <summary>
		/// Clears the Circular flag on every formula cell and moves each expression range whose
		/// node type is below ExpressionRange back to the untouched node.
		/// </summary>
		internal void RebuildDependencyTree()
		{
			var calculationEngine = _worksheet._workbookSet._calcEngine;
			int maxRow = _worksheet.RowCount - 1;
			var jumper = default(ColumnDataJumper);
			var columns = _columns;
			var ranges = calculationEngine._expressionRanges;
			for (long key = columns.NextNonEmptyQuickAccessKey(-1, out var columnData);
				key != -1;
				key = columns.NextNonEmptyQuickAccessKey(key, out columnData))
			{
				if (columnData._formulaDataHeap._length != 0)
				{
					jumper.Init(columnData, 0, maxRow);
					while (jumper.MoveNextFormulaBlock())
					{
						var heap = columnData._formulaDataHeap.Values;
						int arrayIndex = jumper.ArrayIndex;
						int end = arrayIndex + jumper.Length;
						int rowIndex = jumper.RowIndex;
						while (arrayIndex < end)
						{
							heap[arrayIndex]._flags &= ~FormulaData.FormulaDataFlags.Circular;
							if (ranges[heap[arrayIndex]._exprRangeIndex].CalcNodeType < CalcNodeType.ExpressionRange)
							{
								calculationEngine.MoveToUntouchedCalcNode(heap[arrayIndex]._exprRangeIndex);
							}
							++arrayIndex;
							++rowIndex;
						}
					}
				}
			}
		}

		/// <summary>
		/// Clears values, formulas or both in a rectangle and returns whether any column reported a
		/// change. A negative column or row means the whole sheet in that direction.
		/// </summary>
		internal bool Clear(int row, int column, int rowCount, int columnCount, bool values, bool formulas,
			bool keepSpillCells = false, bool ensureCalculated = true)
		{
			if (column < 0)
			{
				column = 0;
				columnCount = int.MaxValue;
			}

			if (row < 0)
			{
				row = 0;
				rowCount = int.MaxValue;
			}

			var columns = _columns;
			// relativeColumn is the last column cleared; with column 0 and columnCount
			// int.MaxValue it is 2147483646.
			int relativeColumn = column - 1 + columnCount;
			bool removable = false;
			if (values && formulas)
			{
				long key = columns.NextNonEmptyQuickAccessKey(column - 1, out var columnData, out column);
				if (key == -1 || column > relativeColumn) return false;
				do
				{
					removable |= columnData.Clear(row, rowCount, true, true, keepSpillCells);
					if (columnData._worksheet == null)
					{
						key = columns.NextNonEmptyQuickAccessKey(column, out columnData, out column);
					}
					else if (columnData.IsCollectable())
					{
						_worksheet._workbook.Return(columnData);
						columns.SetNullWithQuickAccessKey(key);
						key = columns.NextNonEmptyQuickAccessKey(column, out columnData, out column);
					}
					else
					{
						key = columns.NextNonEmptyQuickAccessKey(key, out columnData, out column);
					}

					// The cursor has no column left to compare, so the loop must stop here.
					if (key == -1) break;
				} while (column <= relativeColumn);
			}
			else
			{
                if (formulas)
				{
					var evaluationContext = _worksheet._workbookSet._calcEngine._evaluationContext;
					// Clearing only formulas or only values first calculates the area unless
					// ensureCalculated is false.
					if (ensureCalculated)
					{
						EnsureCalculated(evaluationContext, row, column, row + rowCount - 1, column + columnCount - 1, false, false, false);
					}
					if (evaluationContext._enableSpilledArray && IsBindingData())
					{
						ClearIntersectedSpilledRange(row, column, row + rowCount - 1, column + columnCount - 1);
					}
				}

                long key = columns.NextNonEmptyQuickAccessKey(column - 1, out var columnData, out column);
				if (key == -1 || column > relativeColumn) return false;

				do
				{
					removable |= columnData.Clear(row, rowCount, values, formulas, keepSpillCells);
					if (columnData._worksheet == null)
					{
						key = columns.NextNonEmptyQuickAccessKey(column, out columnData, out column);
					}
					else if (columnData.IsCollectable())
					{
						_worksheet._workbook.Return(columnData);
						columns.SetNullWithQuickAccessKey(key);
						key = columns.NextNonEmptyQuickAccessKey(column, out columnData, out column);
					}
					else
					{
						key = columns.NextNonEmptyQuickAccessKey(key, out columnData, out column);
					}
                } while (key != -1 && column <= relativeColumn);
			}

			return removable;
		}
		
		internal void Clear(ref Reference rangeRef, bool values, bool formulas, bool keepSpillCells) => 
			Clear(rangeRef.Row, rangeRef.Column, rangeRef.RowCount, rangeRef.ColumnCount, values, formulas, keepSpillCells);

		/// <summary>
		/// Builds one ColumnData merging three sources for a bound column: stored constants, then
		/// bound values from the data manager, then formula blocks, later steps overwriting earlier
		/// ones at the same row. A given buffer is reused, and a column beyond the sheet returns
		/// null.
		/// </summary>
		internal ColumnData GetDataBindingColumnData(int column, int startRow, int endRow, bool formula = false, ColumnData dsColumnData = null, bool skipSpillValue = false)
		{
			var sheet = _worksheet;
			if (column >= sheet.ColumnCount) return null;

			endRow = System.Math.Min(endRow, sheet.RowCount);
			ColumnDataJumper jumper = default;
			var columnData = jumper.Init(sheet, column, column, startRow, endRow, true, true);

			#region export columndata
			if (columnData != null)
			{
				if (dsColumnData == null)
				{
					dsColumnData = new ColumnData(sheet, column);
				}
				else
				{
					dsColumnData.ColumnIndex = column;
				}

				int[] mapStringID = null;
				while (jumper.MoveNextBlock())
				{
					if (jumper.DataType != ColumnData.DataType.Empty && jumper.DataType != ColumnData.DataType.Formula)
					{
						columnData.CopyTo(dsColumnData, jumper.RowIndex, jumper.RowIndex, jumper.RowIndex2 - jumper.RowIndex + 1,
							false, ColumnData.CopyRefBehavior.UpdateReferences, true, false, true, null, ref mapStringID, ref mapStringID);
					}
				}
			}
            #endregion

            #region export datamanager
            // The data manager is dereferenced without a null check, so a manager must be
            // attached.
            if (_dataManager.IsColumnBound(column))
			{
				if (dsColumnData == null)
				{
					dsColumnData = new ColumnData(sheet, column);
				}
				else
				{
					dsColumnData.ColumnIndex = column;
				}
				for(int row = startRow; row <= endRow; row++)
                {
					if (_dataManager.IsRowBound(row))
					{
						dsColumnData.SetValue(row, _dataManager.GetValue(row, column));
					}
				}
			}
            #endregion

            #region export formula
            if (columnData != null)
			{
				if (dsColumnData == null)
				{
					dsColumnData = new ColumnData(sheet, column);
				}
				else
				{
					dsColumnData.ColumnIndex = column;
				}

				int[] mapStringID = null;
				jumper.Init(columnData, startRow, endRow);
				while (jumper.MoveNextFormulaBlock())
				{
					// Formulas are copied last so they take precedence over bound values in the
					// merged column; whether formulas themselves are kept depends on the formula
					// argument.
					columnData.CopyTo(dsColumnData, jumper.RowIndex, jumper.RowIndex, jumper.RowIndex2 - jumper.RowIndex + 1,
						false, ColumnData.CopyRefBehavior.UpdateReferences, true, formula, true, null, ref mapStringID, ref mapStringID, formula, false, skipSpillValue: skipSpillValue);
				}
			}
            #endregion
            return dsColumnData;
		}
        /// <summary>
        /// Replaces rich text in String blocks of the rectangle with its plain text. A negative ID
        /// such as -6 names rich text entry ~(-6) = 5; one reference to it is released and the text
        /// is interned in the string storage in its place.
        /// </summary>
        internal void ConvertRichTextToPlainText(int row, int column, int row2, int column2)
        {
			var worksheet = _worksheet;
			var richTextStorage = worksheet._workbook._sharedStrings._richTextStorage;
			var stringStorage = worksheet._workbook._sharedStrings._stringStorage;
			ColumnDataJumper jumper = default;
			for (var TextData = jumper.Init(worksheet, column, column2, row, row2, true, true); TextData != null; TextData = jumper.MoveNextNonEmptyColumn())
				for(;jumper.MoveNextBlock();)
					if(jumper.DataType == ColumnData.DataType.String)
                    {
						var stringIds = jumper.GetInt32Array();
						int start = jumper.ArrayIndex;
						int end = start + jumper.Length;
                        while(start < end)
                        {
							var stringId = stringIds[start];
							if(stringId < 0)
                            {
								stringId = ~stringId;
								var text = richTextStorage.Get(stringId).Text;
								richTextStorage.Remove(stringId, 1);
								stringId = stringStorage.Intern(text, 1);
								stringIds[start] = stringId;
                            }
							start++;

                        }
                    }
		}
	}
}
