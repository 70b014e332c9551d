/*
 * Reads cell values for the calc engine from per-column storage, or from the data manager when the
 * sheet is bound to data. It also checks and widens ranges, finds neighbouring non-empty columns
 * and the used row extent, and sends change notices to the calc engine and the UI manager. Most
 * notifiers open a value-change or dirty-cell tracking scope, notify the dependency tree, run
 * pending finalization, then close the scope in reverse order. Each UI call is gated by
 * `_workbookSet._isUIManagerAttached`. The string-id read path shares a one-column cache that is
 * valid only between paired start and stop calls.
 */
using System;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.UI;
using GrapeCity.Spreadsheet.CalcEngine;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.IO.Exchangeable;

namespace GrapeCity.Spreadsheet {
	/// <summary>
	/// Represents a worksheet.
	/// </summary>
	public partial class Worksheet : WorksheetBase, Charts.IChart, ISheet, IOutline, IProtection, NamedObjectCollection<Worksheet, Workbook>.IItem, IAutoFilterOwner, ISortOwner, ICalcWorksheet, IReferenceSource, IComparable, IStructuredObject, IEquatable<IStructuredObject>, IWorksheet, IExtensibleObject<Worksheet>, IExtension<Worksheet>, IComments, ICommentsThreaded, IHyperlinks, IPanes {

		int IWorksheet.ColumnCount {
			get { return _columnCount; }
			set {
				// `shrink` must be computed before the assignment, because afterwards
				// `ColumnCount` already holds the new value and the comparison would always be
				// false.
				var shrink = (value < ColumnCount);
				ColumnCount = value;
				// Panes are clamped only when columns are removed, since a pane can then point
				// past the new last column; growing the sheet needs no clamping.
				if (shrink) {
					ClampColumnPanes();
				}
				NotifyUIManager(ActionCategory.View);
			}
		}

		IDataManager IWorksheet.DataManager => DataManager;

		Workbook NamedObjectCollection<Worksheet, Workbook>.IItem.Container {
			get { return _workbook; }
			set {
				// A non-null `_columnHeader` is taken to mean that `_rowHeader` and
				// `_columnFooter` also exist, because they are used here without their own null
				// checks.
				if (_columnHeader != null) {
					if (value != null) {
						// When attaching to a workbook, each of the three sub-worksheets gets a
						// fresh name from the new workbook's collection and a fresh sheet id from
						// the workbook.
						var worksheets = value._worksheets;
						_columnHeader.SetName(worksheets.GenerateSubWorksheetName());
						_columnHeader._sheetId = value.GenerateSubWorksheetId();
						_rowHeader.SetName(worksheets.GenerateSubWorksheetName());
						_rowHeader._sheetId = value.GenerateSubWorksheetId();
						_columnFooter.SetName(worksheets.GenerateSubWorksheetName());
						_columnFooter._sheetId = value.GenerateSubWorksheetId();
					} else {
						// When detaching, the sub-worksheet names are released from the current
						// `_workbook` collection before `Workbook` is reassigned, so the old
						// workbook is still reachable here.
						var workbook = _workbook;
						if (workbook != null) {
							var worksheets = workbook._worksheets;
							worksheets.RemoveSubWorksheetName(_columnHeader.Name);
							worksheets.RemoveSubWorksheetName(_rowHeader.Name);
							worksheets.RemoveSubWorksheetName(_columnFooter.Name);
						}
					}
					Workbook = value;
					_columnHeader.Workbook = value;
					_rowHeader.Workbook = value;
					_columnFooter.Workbook = value;
					return;
				}
				Workbook = value;
			}
		}

		/// <summary>
		/// Gets an expression view that wraps a formula string.
		/// </summary>
		/// <param name="formulaText">Formula string to be converted to Expression.</param>
		/// <param name="row">Target row, relative to the origin of Worksheet.</param>
		/// <param name="column">Target column, relative to the origin of Worksheet.</param>
		/// <param name="row2">Target row span.</param>
		/// <param name="column2">Target column span.</param>
		/// <param name="visual">True if this expression is used only for viewing purpose(e.g. calculation is not required).</param>
		/// <returns>An ExpressionView object created from formula text. Or null if formula string cannot be compiled to expression.</returns>
		public ExpressionView CreateExpressionView(int row, int column, int row2, int column2, string formulaText, bool visual = false) {
			// The calc engine parses the text relative to this sheet at (`row`, `column`); on a
			// parse failure no view is created and null is returned.
			if (_workbookSet._calcEngine.TryParseExpression(formulaText, this, row, column, out var expression))
				return new ExpressionView(this, row, column, row2, column2, expression, false, visual);
			return null;
		}

		private bool CanTranslateRange(int srcRow, int srcColumn, int dstRow, int dstColumn,
			int rowCount, int columnCount, bool vertical) {
			// Of source and destination, the smaller row must be non-negative, and the column
			// checks below do the same; for example, srcRow 5 with dstRow -1 fails.
			if (srcRow < dstRow) {
				if (srcRow < 0) {
					return false;
				}
			} else if (dstRow < 0) {
				return false;
			}
			if (srcColumn < dstColumn) {
				if (srcColumn < 0) {
					return false;
				}
			} else if (dstColumn < 0) {
				return false;
			}
			// The source block must lie wholly inside the sheet; `rowCount` and `columnCount` are
			// sizes, so the end bounds are exclusive.
			if (srcRow < 0 || srcColumn < 0 || srcRow + rowCount > _rowCount || srcColumn + columnCount > _columnCount) {
				return false;
			}
			// When `vertical` is set, the destination is checked with rows and columns swapped.
			// For example, with 10 rows, a 3x2 source placed at dstRow 9 needs 9 + 2 = 11 > 10
			// rows and fails.
			return vertical ? dstRow + columnCount <= _rowCount && !(dstColumn + rowCount > _columnCount)
				: dstRow + rowCount <= _rowCount && !(dstColumn + columnCount > _columnCount);
		}

		/// <summary>
		/// `row2` and `column2` are counts here: row 3 with row2 2 gives a destination bottom of 4.
		/// A branch only answers when its collection is non-null and non-empty; otherwise, and when
		/// neither flag is set, the range is valid.
		/// </summary>
		private bool IsTranslatedRangeValid(ActionData action, int row, int column, int row2, int column2,
			bool autoFilter, bool simpleCondition) {
			var worksheet = action.TargetWorksheet;
			if (autoFilter) {
				var destTop = row;
				var destLeft = column;
				var destBottom = row + row2 - 1;
				var destRight = column + column2 - 1;
				// The `autoFilter` branch works on `_formatConditions`. Its tree shrinks the box,
				// the box is moved by the action's row and column offsets, and the result must end
				// before the target worksheet's last row and column.
				var autoFilter1 = _formatConditions;
				if (autoFilter1 != null && autoFilter1._objLength != 0) {
					autoFilter1._rTree.ShrinkBoundary(ref destLeft, ref destTop, ref destRight, ref destBottom);
					var dest = new Reference(destTop, destLeft, destBottom, destRight);
					var translate = dest.Translate(action.TranslatedRows, action.TranslatedColumns);
					return translate.Row2 < worksheet.RowCount && translate.Column2 < worksheet.ColumnCount;
				}
			}
			// This branch is reached only if the `autoFilter` branch did not return. It applies
			// the same shrink, translate and bounds test, using the data validations' tree.
			if (simpleCondition) {
				var destTop = row;
				var destLeft = column;
				var destBottom = row + row2 - 1;
				var destRight = column + column2 - 1;
				var dataValidations = _dataValidations;
				if (dataValidations != null && dataValidations._objLength != 0) {
					dataValidations._rTree.ShrinkBoundary(ref destLeft, ref destTop, ref destRight, ref destBottom);
					var dest = new Reference(destTop, destLeft, destBottom, destRight);
					var translate = dest.Translate(action.TranslatedRows, action.TranslatedColumns);
					return translate.Row2 < worksheet.RowCount && translate.Column2 < worksheet.ColumnCount;
				}
			}
			return true;
		}

		private bool IsRangeWithinSheet(int row, int column, int rowCount, int columnCount) {
			return row >= 0 && column >= 0 && row + rowCount <= _rowCount && column + columnCount <= _columnCount;
		}

		/// <summary>
		/// Determines whether the specified range is valid.
		/// </summary>
		/// <param name="reference">A reference range to compare.</param>
		/// <returns>True if the specified range is valid.</returns>
		public bool IsValid(Reference reference) {
			return IsRangeWithinSheet(reference.Row, reference.Column, reference.RowCount, reference.ColumnCount);
		}

		/// <summary>
		/// Half-open bounds: with 100 rows, row 99 is valid and row 100 is not.
		/// </summary>
		internal bool IsValid(int row, int column) {
			return row >= 0 && column >= 0 && row < _rowCount && column < _columnCount;
		}

		internal sealed override void GetValue(SpreadEvaluationContext context, int row, int column, PrimitiveValue result, bool directValue = false) {
			// A cell is served from the data manager only when the sheet is bound and both its row
			// and its column are bound; otherwise the column storage answers.
			if (_dataStorage.IsBindingData() && _dataStorage._dataManager.IsColumnBound(column) && _dataStorage._dataManager.IsRowBound(row)) {
				var colData = _dataStorage[column];
				if (colData == null) {
					_dataStorage.DataManager.GetValue(row, column, result, false);
					return;
				}
				// Finds the stored entry whose run may cover `row`; `relativeRow` is the offset
				// inside that run, and an offset at or past the run's `Length` means the entry
				// does not hold this row.
				var dataEntry = colData._dataBlock.Values[colData.GetDataEntryRawIndex(row)];
				var relativeRow = row - dataEntry.RowIndex;
				if (relativeRow >= dataEntry.Length) {
					DataManager.GetValue(row, column, result, directValue);
					return;
				}
				// In a bound cell, only two kinds of local content override the data manager: an
				// `InjectedValue` held in an Object entry, and a Formula entry, which is
				// evaluated. Every other entry type falls through to the data manager.
				switch (dataEntry.DataType) {
					case ColumnData.DataType.Object:
						if (colData._objectHeap.Values[dataEntry.ArrayIndex + relativeRow] is InjectedValue iv) {
							result.SetValue(iv);
							return;
						}
						break;
					case ColumnData.DataType.Formula:
						dataEntry.GetValue(context, colData, row, result, directValue);
						return;
				}
				_dataStorage.DataManager.GetValue(row, column, result, directValue);
				return;
				}

			// Unbound path: a column with no `ColumnData` has no stored cells, so the result is
			// reset to empty.
			var colData2 = _dataStorage[column];
			if (colData2 != null) {
				colData2.GetValue(context, row, result, directValue);
				return;
			}
			result.Reset();
			}

		internal void GetValueWithStringId(SpreadEvaluationContext context, int row, int column, PrimitiveValue result, bool directValue = false) {
			ColumnData colData;
			// While caching is active, consecutive reads from the same column reuse the
			// `ColumnData` looked up last time, skipping the storage lookup.
			if (cachingDepth != 0) {
				if (cachedColumnIndex == column) {
					colData = cachedColumnData;
				} else {
					cachedColumnData = colData = _dataStorage[cachedColumnIndex = column];
				}
			} else {
				colData = _dataStorage[column];
			}
			if (_dataStorage.IsBindingData() && _dataStorage._dataManager.IsColumnBound(column) && _dataStorage._dataManager.IsRowBound(row)) {
				if (colData == null) {
					_dataStorage.DataManager.GetValue(row, column, result, false);
					return;
				}
				// Uses the cached raw-index lookup, which pairs with the `ResetCache` call made
				// when caching stops. Unlike `GetValue`, only Formula entries override bound data
				// here, and there is no `InjectedValue` check.
				var dataEntry = colData._dataBlock.Values[colData.GetDataEntryRawIndexCached(row)];
				var relativeRow = row - dataEntry.RowIndex;
				if (relativeRow >= dataEntry.Length) {
					DataManager.GetValue(row, column, result, directValue);
					return;
				}
				if (dataEntry.DataType == ColumnData.DataType.Formula) {
					dataEntry.GetValueWithStringId(context, colData, row, result, directValue);
				} else {
					_dataStorage.DataManager.GetValue(row, column, result, directValue);
				}
				return;
			}
			if (colData != null) {
				colData.GetValueWithStringId(context, row, result, directValue);
				} else {
				result.Reset();
				}
			}

		internal void StartCachingGetStringIds() {
			// Calls nest. Only the outermost start clears `cachedColumnIndex` to -1, so the first
			// read after it always performs a fresh lookup.
			if (cachingDepth++ == 0) cachedColumnIndex = -1;
		}

		internal void StopCachingGetStringIds() {
			// Only the call that brings the depth back to zero resets the cached column's internal
			// cache and drops it. Each start must therefore be matched by exactly one stop.
			if (--cachingDepth == 0 && cachedColumnData != null) {
				cachedColumnData.ResetCache();
				cachedColumnData = null;
			}
		}

		internal sealed override void GetValue(SpreadEvaluationContext context, int row, int column, ref CellValue result) {
			if (_dataStorage.IsBindingData() && _dataStorage._dataManager.IsColumnBound(column) && _dataStorage._dataManager.IsRowBound(row)) {
				var colData = _dataStorage[column];
				if (colData == null) {
					_dataStorage.DataManager.GetValue(row, column, ref result);
					return;
				}
				var dataEntry = colData._dataBlock.Values[colData.GetDataEntryRawIndex(row)];
				var relativeRow = row - dataEntry.RowIndex;
				if (relativeRow >= dataEntry.Length) {
					DataManager.GetValue(row, column, ref result);
					return;
				}
				// For `CellValue` results, every bound cell not held by a Formula entry comes from
				// the data manager; no `InjectedValue` branch exists on this path.
				if (dataEntry.DataType != ColumnData.DataType.Formula) {
					_dataStorage.DataManager.GetValue(row, column, ref result);
					return;
				}
				dataEntry.GetValue(context, colData, row, ref result);
				return;
			}
			var colData2 = _dataStorage[column];
			if (colData2 != null) {
				colData2.GetValue(context, row, ref result);
				return;
			}
			result.Reset();
		}

		
		internal void RefineAccessibleRangeReference(RangeReference[] rangeRefs) {
			int i;
			for (i = 0; i < rangeRefs.Length; i++) {
				// A -1 index marks a whole axis. Row -1 means whole columns and is widened to
				// 0..`_rowCount`-1; column -1 means whole rows; both mean the whole sheet. For
				// example, with 100 rows, a range at row -1, column 2 becomes rows 0..99.
				if (rangeRefs[i]._topLeft._row == -1) {
					if (rangeRefs[i]._topLeft._column == -1) {
						// whole area
						rangeRefs[i]._topLeft._row = 0;
						rangeRefs[i]._topLeft._column = 0;
						rangeRefs[i]._bottomRight._row = _rowCount - 1;
						rangeRefs[i]._bottomRight._column = _columnCount - 1;
					} else {
						// whole columns
						rangeRefs[i]._topLeft._row = 0;
						rangeRefs[i]._bottomRight._row = _rowCount - 1;
					}
				} else if (rangeRefs[i]._topLeft._column == -1) {
					// whole rows
					rangeRefs[i]._topLeft._column = 0;
					rangeRefs[i]._bottomRight._column = _columnCount - 1;
				}
			}
		}

		internal void RefineAccessibleRangeReference(Reference[] rangeRefs) {
			int i;
			var maxRowIndex = _rowCount;
			var maxColumnIndex = _columnCount;
			// An axis with a zero count keeps its -1 marker, because no valid last index exists.
			// For example, with `_rowCount` 0, `Row` stays -1 and only columns are widened.
			if (maxRowIndex != 0) {
				maxRowIndex--;
				if (maxColumnIndex != 0) {
					maxColumnIndex--;
					for (i = 0; i < rangeRefs.Length; i++) {
						if (rangeRefs[i].Row == -1) {
							rangeRefs[i].Row = 0;
							rangeRefs[i].Row2 = maxRowIndex;
						}
						if (rangeRefs[i].Column == -1) {
							rangeRefs[i].Column = 0;
							rangeRefs[i].Column2 = maxColumnIndex;
						}
					}
				} else {
					for (i = 0; i < rangeRefs.Length; i++) {
						if (rangeRefs[i].Row == -1) {
							rangeRefs[i].Row = 0;
							rangeRefs[i].Row2 = maxRowIndex;
						}
					}
				}
			} else if (maxColumnIndex != 0) {
				maxColumnIndex--;
				for (i = 0; i < rangeRefs.Length; i++) {
					if (rangeRefs[i].Column == -1) {
						rangeRefs[i].Column = 0;
						rangeRefs[i].Column2 = maxColumnIndex;
					}
				}
				}
			for (i = 0; i < rangeRefs.Length; i++) {
				if (rangeRefs[i].Row == -1 && _rowCount != 0) {
					rangeRefs[i].Row = 0;
					rangeRefs[i].Row2 = _rowCount - 1;
			}
				if (rangeRefs[i].Column == -1 && _columnCount != 0) {
					rangeRefs[i].Column = 0;
					rangeRefs[i].Column2 = _columnCount - 1;
				}
			}
		}
		/// <summary>
		/// Refreshes all views of this worksheet if the specified range is visible.
		/// </summary>
		/// <param name="ranges">The reference range to refresh.</param>
		/// <param name="invalidateCategory">Category of change that made the operation</param>
		internal void RefreshUI(Reference[] ranges, ActionCategory invalidateCategory = ActionCategory.General) {
			var wbSet = _workbookSet;
			if (wbSet._isUIManagerAttached) {
				// The calc engine is told about painted ranges only when it has external painting
				// variables registered.
				if (wbSet._calcEngine._paintingExternalVariableCount > 0) {
					for (var i = 0; i < ranges.Length; i++) {
						NotifyPaintingChange2CalcEngine(ref ranges[i], false);
					}
				}
				// Views are invalidated only for the active sheet, so edits to background sheets
				// do not repaint.
				if (_workbook.ActiveSheet == this) {
					for (var i = 0; i < ranges.Length; i++) {
						// A `ref` local reads the array element in place, without copying the
						// struct.
						ref Reference range = ref ranges[i];
						wbSet._uiManager.Invalidate(this, range.Row, range.Column, range.Row2, range.Column2, invalidateCategory);
					}
				}
			}
		}

		/// <summary>
		/// Refreshes all views of this worksheet if the specified range is visible.
		/// Whole rows or columns are expanded to the used extent of the worksheet.
		/// </summary>
		/// <param name="range">The reference range to refresh.</param>
		/// <param name="category">Category of change that made the operation</param>
		/// <param name="context">Additional context passed to the invalidation.</param>
		internal void RefreshUI(ref Reference range, ActionCategory category = ActionCategory.General, object context = null) {
			var workbookSet = _workbookSet;
			if (workbookSet._isUIManagerAttached) {
				// Unlike the array overload, this always informs the calc engine, with no check on
				// the painting-variable count.
				NotifyPaintingChange2CalcEngine(ref range, false);
				if (_workbook.ActiveSheet == this) {
					int row = range.Row, row2;
					// Negative indexes mean a whole axis. Row -1 on a 50-row sheet invalidates
					// rows 0..49, and column -1 does the same for columns.
					if (row < 0) {
						row = 0;
						row2 = _rowCount - 1;
					} else {
						row2 = range.Row2;
					}
					int column = range.Column, column2;
					if (column < 0) {
						column = 0;
						column2 = _columnCount - 1;
					} else {
						column2 = range.Column2;
					}
					workbookSet._uiManager.Invalidate(this, row, column, row2, column2, category, context);
				}
			}
		}

		/// <summary>
		/// Refreshes all views of this worksheet if the specified range is visible.
		/// </summary>
		/// <param name="row">The row index to refresh.</param>
		/// <param name="column">The column index to refresh.</param>
		/// <param name="row2">The last row index to refresh.</param>
		/// <param name="column2">The last column index to refresh.</param>
		/// <param name="category">Category of change that made the operation</param>
		internal void RefreshUI(int row, int column, int row2, int column2, ActionCategory category = ActionCategory.General) {
			var workbookSet = _workbookSet;
			if (workbookSet._isUIManagerAttached) {
				// The last argument tells the calc engine whether the change includes the Layout
				// category.
				NotifyPaintingChange2CalcEngine(row, column, row2, column2, (category & ActionCategory.Layout) != 0);
				if (_workbook.ActiveSheet == this) {
					workbookSet._uiManager.Invalidate(this, row, column, row2, column2, category);
				}
			}
		}

		/// <summary>
		/// Refreshes all of the views of this worksheet.
		/// </summary>
		/// <param name="category">Category of change that made the operation</param>
		internal void RefreshUI(ActionCategory category = ActionCategory.General) {
			var workbookSet = _workbookSet;
			if (workbookSet._isUIManagerAttached) {
				// The calc engine receives -1 markers for the whole sheet, while the UI manager
				// gets the explicit extent 0..count-1.
				NotifyPaintingChange2CalcEngine(-1, -1, -1, -1, (category & ActionCategory.Layout) != 0);
				if (_workbook.ActiveSheet == this) {
					workbookSet._uiManager.Invalidate(this, 0, 0, _rowCount - 1, _columnCount - 1, category);
				}
			}
		}

		protected sealed override int Get3DReferenceIndex() {
			return _workbook._worksheets.IndexOf(this);
		}

		private protected sealed override Expression GetReferenceExpression(FormulaEngine formulaEngine) {
			var destWb = ((SpreadsheetFormulaEngine)formulaEngine).ContextWorkbook;
			var srcWb = _workbook;
			// If the reference is evaluated in this sheet's own workbook, it points straight at
			// this sheet.
			if (destWb == srcWb) return new ReferenceSourceExpression(this);
			// Workbook of this worksheet is different from that of current evaluation context.
			if (srcWb._workbookSet != destWb._workbookSet) {
				// Across workbook sets, the sheet is resolved by name in the context workbook. If
				// no sheet has that name, an undefined-reference expression keeps the name.
				var contextWb = destWb._worksheets[Name];
				if (contextWb != null) return new ReferenceSourceExpression(contextWb);
				return new UndefinedReferenceSourceExpression(Name);
			}
			// Within the same workbook set but a different workbook, the destination workbook
			// builds an external reference.
			return destWb.GetExternalReferenceExpression(this);
			}

		internal int LastTableUnMovableColumnIndex(int row, int row2) {
			// The starting candidate is the last column holding data within rows `row`..`row2`,
			// which is the length minus one.
			int lastNonemptyColIndex = _dataStorage.GetColumnDataLength(row, row2) - 1;
			// column border/fill is also considered as unmovable
			WorksheetStyleStorage ss = _styleStorage;
			StyleDataStorage styleDataStorage = ss._workbookStyleStorage._styleDatas;
			StyleData s;
			IntervalArray<int> columnStyles = ss._columnStyles;
			var values = columnStyles._values;
			// Column styles are scanned from the last interval backwards. The first interval with
			// a fill or border moves the candidate to that interval's end if that is further
			// right. For example, data ending at column 4 and a bordered interval ending at 7
			// gives 7.
			for (int j = columnStyles._elementCount - 1; j >= 0; j--) {
				s = styleDataStorage.Get(values[j]);
				if (s._fillID > 0 || s._borderID > 0) {
					lastNonemptyColIndex = Math.Max(lastNonemptyColIndex, columnStyles._endIndexes[j]);
					break;
				}
			}
			SparseArray<IntervalArray<int>> cellStyles = ss._cellStyles;
			// Cell styles are visited from the highest key downwards while the key is at or right
			// of the candidate. In each column, style blocks are walked from the one found for
			// `row` until a block starts after `row2`; the first fill or border returns that
			// column.
			for (long l = cellStyles.PreviousNonEmptyQuickAccessKey(Int32.MaxValue, out var ia, out var pIndex); pIndex >= lastNonemptyColIndex && l != -1; l = cellStyles.PreviousNonEmptyQuickAccessKey(l, out ia, out pIndex)) {
				int k, tBegin, tEnd, value;
				k = ia.NextNonEmptyBlockByIndex(row, out tBegin, out tEnd, out value);
				while (k >= 0 && tBegin <= row2) {
					s = styleDataStorage.Get(value);
					if (s._fillID > 0 || s._borderID > 0) {
						return pIndex;
					}
					k = ia.NextNonEmptyBlock(k, out tBegin, out tEnd, out value);
				}
			}
			return lastNonemptyColIndex;
		}

		internal int LastNonEmptyRowIndex(int column, int column2) {
			// A bound sheet counts every row as used.
			if (IsBindingData()) {
				return _rowCount - 1;
			}
			int r;
			int r2;
			// Column -1 means the whole sheet: the result is the largest of the data's last row,
			// the last row style and the cell styles' last row.
			if (column == -1) {
				r = _dataStorage.LastNonEmptyRow();
				r2 = _styleStorage._rowStyles.LastNonEmptyIndex();
				if (r2 > r) r = r2;
				r2 = _styleStorage.LastNonEmptyRow();
				if (r2 > r) r = r2;
			} else {
				// Here lengths are counts, so the row-style index is turned into a count with +1
				// and the final count into an index with -1. For example, data length 10, row
				// style at 14 and style length 12 give 15, which returns 14.
				var r3 = _dataStorage.GetDataLength(column, column2);
				r2 = _styleStorage._rowStyles.LastNonEmptyIndex();
				if (r2 >= r3) r3 = r2 + 1;
				r2 = _styleStorage.GetDataLength(column, column2);
				if (r2 > r3) r3 = r2;
				r = r3 - 1;
			}
			return r;
		}
		/// <summary>
		/// Returns the first row index at which a cell is either not empty or has style
		/// </summary>
		internal int FirstNonEmptyRowIndex() {
			if (IsBindingData()) {
				return 0;
			}
			var r = _dataStorage.FirstNonEmptyRow();
			var s = _styleStorage.FirstNonEmptyRow();
			// The smaller first row wins, and -1 counts as none. For example, r=-1, s=3 gives 3;
			// r=5, s=2 gives 2; r=2, s=-1 keeps 2.
			if (r == -1 || (s >= 0 && r > s)) r = s;
			return r;
		}

		/// <summary>
		/// Determines whether a cell is empty.
		/// </summary>
		public bool IsEmpty(int row, int column) {
			if (IsBindingData()) {
				// On a bound sheet, a cell counts as empty when its value is null or
				// `DBNull.Value`.
				var value = GetValue(row, column);
				return value == null || value == DBNull.Value;
			} else {
				var colData = _dataStorage[column];
				return colData == null || colData.IsEmpty(row);
			}
		}

		/// <summary>
		/// Determines whether cells of the specified range are all empty.
		/// </summary>
		public bool IsEmpty(int row, int column, int row2, int column2) {
			return _dataStorage.IsEmpty(row, column, row2, column2);
		}

		/// <summary>
		/// Determines whether cells of the specified range are all not empty.
		/// </summary>
		public bool IsFilled(int row, int column, int row2, int column2) {
			return _dataStorage.IsFilled(row, column, row2, column2);
		}

		internal bool IsEmptyOrSpilledArray(int row, int column, int row2, int column2) {
			return _dataStorage.IsEmptyOrSpilledArray(row, column, row2, column2);
		}

		internal bool IsEmptyOrSpilledArray(int row, int column) {
			return _dataStorage.IsEmptyOrSpilledArray(row, column);
		}

		public int PreviousNonEmptyColumnInRow(int row, int excludeColumn, bool skipInsideItems = false, bool unspilledValue = false, bool includeHidden = true) {
			if (IsBindingData()) {
				// Bound path: scans left from `excludeColumn`-1 by reading values. With
				// `skipInsideItems`, if the start cell and its left neighbour are both filled, the
				// scan runs to the start of that filled run. For example, values in columns 2..5
				// with a start at 5 return 2.
				var columnCount = excludeColumn;
				while (--excludeColumn >= 0) {
					if ((unspilledValue ? GetUnspilledValue(row, excludeColumn) : GetValue(row, excludeColumn)) != null) {
						if (skipInsideItems && excludeColumn + 1 == columnCount && (unspilledValue ? GetUnspilledValue(row, columnCount) : GetValue(row, columnCount)) != null) {
							while (--excludeColumn >= 0 && (unspilledValue ? GetUnspilledValue(row, excludeColumn) : GetValue(row, excludeColumn)) != null) { }
							return excludeColumn + 1;
						} else return excludeColumn;
					}

				}
			} else {
				var dataStorage = _dataStorage;
				var columnData = dataStorage[excludeColumn];
				var prevExcludedColumn = excludeColumn;
				var resultColumn = excludeColumn;
				IndexBitmap offBmp = null;
				while (true) {
					// `excludeColumn` is replaced by the key found, so each pass moves one stored
					// column left; columns with no `ColumnData` are never visited.
					dataStorage.PreviousNonEmptyQuickAccessKey(excludeColumn, out var cd, out excludeColumn);
					if (cd == null) {
						if (skipInsideItems && prevExcludedColumn != resultColumn) return prevExcludedColumn;
						return -1;
					}
					if (unspilledValue) {
						if (cd.IsEmptyOrSpilledArray(row, row)) continue;
					} else {
						if (cd.IsEmpty(row)) continue;
					}
					if (!includeHidden) {
						// The column visibility bitmap is fetched at most once per call, and only
						// when hidden columns must be skipped.
						if (offBmp == null) offBmp = _layoutManager.GetColumnAxisVisibility();
						if (offBmp.Get(excludeColumn)) continue;
					}
					if (!skipInsideItems) break;
					// A gap from the previous hit, or an empty start cell, ends the run. If the
					// scan has not moved yet the hit itself is returned; otherwise the leftmost
					// column of the run is returned. For example, filled columns 2..4, a start at
					// 4 and column 0 filled return 2.
					if (excludeColumn < prevExcludedColumn - 1 || columnData == null || columnData.IsEmpty(row)) {
						return prevExcludedColumn == resultColumn ? excludeColumn : prevExcludedColumn;
					}
					prevExcludedColumn = excludeColumn;
				}
				return excludeColumn;
				}
			return -1;
			}

		public int NextNonEmptyColumnInRow(int row, int column, bool skipInsideItems = false, bool includeHidden = true) {
			if (IsBindingData()) {
				var columnCount = _columnCount;
				var excludedColumn = column;
				// Bound path: mirrors the leftward scan. With `skipInsideItems`, a filled start
				// cell whose right neighbour is filled returns the last column of that run.
				while (++column < columnCount) {
					if (GetValue(row, column) != null) {
						if (skipInsideItems && column - 1 == excludedColumn && GetValue(row, excludedColumn) != null) {
							while (++column < columnCount && GetValue(row, column) != null) { }
							return column - 1;
						} else return column;
					}
				}
				} else {
				var dataStorage = _dataStorage;
				int prevExcludedColumn = column,
					resultColumn = column;
				IndexBitmap offBmp = null;
				while (true) {
					// `column` is replaced by the next stored column key; a null column means
					// nothing more lies to the right.
					dataStorage.NextNonEmptyQuickAccessKey(column, out var cd, out column);
					if (cd == null) {
						if (skipInsideItems && prevExcludedColumn != resultColumn) return prevExcludedColumn;
						return -1;
					}
					if (cd.IsEmpty(row)) continue;
					if (!includeHidden) {
						if (offBmp == null) offBmp = _layoutManager.GetColumnAxisVisibility();
						if (offBmp.Get(column)) continue;
					}
					if (!skipInsideItems) break;
					// A gap to the right of the last hit ends the run. If the scan has not moved
					// yet the hit is returned; otherwise the last column of the run is returned.
					if (column > prevExcludedColumn + 1) {
						return prevExcludedColumn == resultColumn ? column : prevExcludedColumn;
					}
					// On the first hit only, an empty start cell means there is no run to skip, so
					// the adjacent hit is returned.
					if (prevExcludedColumn == resultColumn && IsEmpty(row, resultColumn)) {
						return column;
					}
					prevExcludedColumn = column;
				}
				return column;
			}
			return -1;
		}

		private void NotifyCellsChanged(int row, int column, bool invalidateUI, bool dataManager = false, bool notifyDependencyTree = true) {
			if (!IsDisposed) {
				var workbookSet = _workbookSet;
				var calcEngine = workbookSet._calcEngine;
				byte tracking;
				// Tracking mode: 0 when no cell-value-changed event is available, 2 when
				// calculation on demand is disabled (the calc engine tracks dirty cells), and 1
				// otherwise (the workbook set tracks changed cells). The matching stop call closes
				// the scope at the end.
				if (workbookSet.IsCellValueChangedEventAvailable()) tracking = calcEngine.IsCalculationOnDemandDisabled() ? (byte)2 : (byte)1;
				else tracking = (byte)0;
				switch (tracking) {
					case 1:
						workbookSet.StartTrackingValueChangedCells();
						break;
					case 2:
						calcEngine.StartTrackingDirtyCells();
						break;
				}
				if (notifyDependencyTree && (calcEngine.IsDependentAvailable())) {
					// While expression range structure must not change, the single-cell dependency
					// notice is only requested, not applied to the tree at once.
					if (calcEngine.IsPreventChangingExpressionRangeStructure) {
						calcEngine.RequestNotifyDependencyRange(this, row, column, row, column, true, storedDataChanged: true);
					} else {
						calcEngine.NotifyDependencyTree(this, row, column, row, column, true, storedDataChanged: true);
					}
				}

				if (workbookSet._isUIManagerAttached) {
					// Only an immediate UI refresh of a sheet edit uses `DataChangedInternal`;
					// data-manager changes and non-refreshing calls are appended for a later
					// flush.
					if (invalidateUI) {
						if (dataManager) {
							workbookSet._uiManager.AppendDataChanged(this, row, column);
						} else {
							workbookSet._uiManager.DataChangedInternal(this, row, column);
						}
					} else {
						workbookSet._uiManager.AppendDataChanged(this, row, column);
					}
				}
				switch (tracking) {
					case 1:
						workbookSet.StopTrackingValueChangedCells();
						break;
					case 2:
						calcEngine.StopTrackingDirtyCells();
						break;
				}
			}
		}
		private void ResumeDataChangedNotification(bool undo = true) {
			if (!IsDisposed) {
				var workbookSet = _workbookSet;
				if (workbookSet._isUIManagerAttached) {
					workbookSet._uiManager.ResumeDataChanged(false, undo);
				}
				}
			}

		protected internal void NotifyUIManager(int row, int column, int row2, int column2, ActionCategory invalidateCategory = ActionCategory.General, bool notifyUI = true, bool appendDataChanged = false) {
			if (IsDisposed) return;
			var wbSet = _workbookSet;
			var calcEngine = wbSet._calcEngine;
			// Format-only changes, where NumberFormats is set without Data, notify dependents of
			// this sheet and of each linked external worksheet. For example, NumberFormats alone
			// qualifies, while Data|NumberFormats does not.
			if ((invalidateCategory & (ActionCategory.Data | ActionCategory.NumberFormats)) == ActionCategory.NumberFormats) {
				calcEngine.NotifyDependencyTreeFormatsChanged(this, row, column, row2, column2);
				var count = _externalWorksheets._size;
				if (count > 0) {
					var array = _externalWorksheets._innerArray;
					for (var i = 0; i < count; i++) {
						calcEngine.NotifyDependencyTreeFormatsChanged(array[i], row, column, row2, column2, false);
					}
				}
			}
			if (notifyUI) {
				// Pending finalization runs now unless the change is being appended or range
				// structure changes are prevented.
				if (!(appendDataChanged || calcEngine.IsPreventChangingExpressionRangeStructure)) {
					calcEngine.ExecutePendingFinalize();
				}
				if (wbSet._isUIManagerAttached) {
					if ((invalidateCategory & ActionCategory.Data) != 0) {
						if (appendDataChanged) {
							wbSet._uiManager.AppendDataChanged(this, row, column, row2, column2, invalidateCategory);
						} else {
							wbSet._uiManager.DataChangedInternal(this, row, column, row2, column2, invalidateCategory);
						}
					} else {
						// A non-data change is queued only when the sheet is visible and the
						// active sheet contains it. Visibility is read from `Owner` when it is
						// set, otherwise from this sheet.
						if ((Owner ?? this as IWorksheet).Visible == SheetVisibility.Visible && _workbook.ActiveSheet != null && _workbook.ActiveSheet.Contains(this)) {
							wbSet._uiManager.QueueInvalidate(this, row, column, row2, column2, invalidateCategory);
							if (!appendDataChanged) {
								wbSet._uiManager.DataChangedInternal(true);
							}
						}
					}
				}
			}
		}

		internal void NotifyUIManager(ActionCategory invalidateCategory) {
			if (IsDisposed) return;
			var wbSet = _workbookSet;
			// The whole sheet is invalidated when the category has any flag besides Data, or when
			// this is the active sheet. For example, a Data-only change on an inactive sheet does
			// nothing here.
			if (wbSet._isUIManagerAttached && ((invalidateCategory & ~ActionCategory.Data) != 0 || this == _workbook.ActiveSheet)) {
				wbSet._uiManager.QueueInvalidate(this, -1, -1, -1, -1, invalidateCategory);
				wbSet._uiManager.DataChangedInternal(true);
			}
		}

		/// <summary>
		/// Row visibility, column visibility and auto-filter notices are dropped for a disposed
		/// sheet or when no UI manager is attached.
		/// </summary>
		private void NotifyRowVisibilityChanged(int row, int count, bool invalidateCell = false) {
			if (IsDisposed) return;
			var wbSet = _workbookSet;
			if (wbSet._isUIManagerAttached) {
				wbSet._uiManager.OnRowVisibilityChanged(this, row, count, invalidateCell);
			}
		}

		private void NotifyColumnVisibilityChanged(int column, int count) {
			if (IsDisposed) return;
			var wbSet = _workbookSet;
			if (wbSet._isUIManagerAttached) {
				wbSet._uiManager.OnColumnVisibilityChanged(this, column, count);
			}
		}
		private void NotifyRangeAutoFiltered(int top, int left, int bottom, int right) {
			if (IsDisposed) return;
			var wbSet = _workbookSet;
			if (wbSet._isUIManagerAttached) {
				wbSet._uiManager.OnRangeAutoFiltered(this, top, left, bottom, right);
			}
		}

		public void NotifyDataChanged(int row, int column, int row2, int column2) {
			// The public entry always refreshes the UI immediately, with the Data category and
			// dependency notification enabled.
			NotifyDataChanged(row, column, row2, column2, true, ActionCategory.Data, false);
		}

		internal void NotifyDataChanged(int row, int column, int row2, int column2, bool notifyUI, ActionCategory actionCategory = ActionCategory.Data, bool appendDataChange = false, bool notifyCalcEngine = true) {
			if (IsDisposed) return;
			var wbSet = _workbookSet;
			var calcEngine = wbSet._calcEngine;
			byte tracking;
			// Uses the same 0/1/2 tracking-mode choice as single-cell notifications, opened here
			// and closed after the UI and finalization steps.
			if (wbSet.IsCellValueChangedEventAvailable()) tracking = calcEngine.IsCalculationOnDemandDisabled() ? (byte)2 : (byte)1;
			else tracking = (byte)0;
			switch (tracking) {
				case 1: wbSet.StartTrackingValueChangedCells(); break;
				case 2: calcEngine.StartTrackingDirtyCells(); break;
			}
			if (notifyCalcEngine && calcEngine.IsDependentAvailable()) {
				calcEngine.NotifyDependencyTreeAutoCorrect(this, row, column, row2, column2);
			}
			if (wbSet._isUIManagerAttached) {
				if (appendDataChange) {
					// The Data flag is always ORed in, so callers that pass other categories still
					// register as a data change.
					wbSet._uiManager.AppendDataChanged(this, row, column, row2, column2, actionCategory | ActionCategory.Data);
				} else {
					if (!calcEngine.IsPreventChangingExpressionRangeStructure) {
						calcEngine.ExecutePendingFinalize(notifyUI);
					}
					if (notifyUI) {
						wbSet._uiManager.DataChangedInternal(this, row, column, row2, column2, actionCategory | ActionCategory.Data);
					}
				}
			} else if (!(appendDataChange || calcEngine.IsPreventChangingExpressionRangeStructure))
				calcEngine.ExecutePendingFinalize(notifyUI);
			switch (tracking) {
				case 1:
					wbSet.StopTrackingValueChangedCells();
					break;
				case 2:
					calcEngine.StopTrackingDirtyCells();
					break;
			}
		}
		/// <summary>
		/// Notify that the data specified by row, column, row2, and column2
		/// has been changed by itself, excluding (1) the formulas that uses only a single
		/// cell (if that cell is changed), and (2) the cells that contains formulas and
		/// are changed by itself.
		/// </summary>
		internal void NotifyDataSelfUpdate(int row, int column, int row2, int column2) {
			if (IsDisposed) return;
			var wbSet = _workbookSet;
			var calcEngine = wbSet._calcEngine;
			byte tracking;
			if (wbSet.IsCellValueChangedEventAvailable())
				tracking = calcEngine.IsCalculationOnDemandDisabled() ? (byte)2 : (byte)1;
			else tracking = 0;
			switch (tracking) {
				case 1:
					wbSet.StartTrackingValueChangedCells();
					break;
				case 2:
					calcEngine.StartTrackingDirtyCells();
					break;
			}
			// Processing of untouched expression ranges is suspended only for the self-update
			// notice, and the previous state is restored afterwards so an enclosing suspension is
			// kept.
			var oldDirect = calcEngine.SuspendProcessingUntouchedExpressionRanges();
			calcEngine.NotifyDependencyTree(this, row, column, row2, column2, true, DependentRangeTypes.Data | DependentRangeTypes.SelfUpdate);
			calcEngine.ResumeProcessingUntouchedExpressionRanges(oldDirect);
			// Finalization runs without UI notification; a self-update sends nothing to the UI
			// manager.
			if (!calcEngine.IsPreventChangingExpressionRangeStructure) {
				calcEngine.ExecutePendingFinalize(false);
			}
			switch (tracking) {
				case 1: wbSet.StopTrackingValueChangedCells(); break;
				case 2: calcEngine.StopTrackingDirtyCells(); break;
			}
		}

		/// <summary>
		/// Empty hook with no base behaviour; derived classes may override it to react when an
		/// auto-filter column filter is created.
		/// </summary>
		protected internal virtual void OnColumnFilterCreated(AutoFilter autoFiter, bool initColumns) { }

	}
}
