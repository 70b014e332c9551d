/*
 * Clears, swaps and moves rectangular cell ranges of a worksheet, together with the tables, auto
 * filter, hyperlinks, comments, styles, merged cells, validations, sparklines and pivot tables
 * that sit on them. A row or column of -1 marks whole columns or whole rows, and each method turns
 * it into index 0 with the full sheet count before working on cells. ClearRangeInternal ORs a
 * UI.ActionCategory flag for each kind of item it changes and returns the set. Swap builds an
 * ActionData, lets the action manager veto it, swaps each storage, adjusts the other sheets, asks
 * the calc engine to recalculate both ranges and notifies both. IsValidMove checks bounds and
 * vetoes for the target and source sheets and recurses into header sub-sheets. The header helpers
 * repeat an operation on the header and footer sub-sheets only when IncludeHeadersInternal is set.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.API;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Core;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.PivotTables;
using GrapeCity.Spreadsheet.Storages;
using GrapeCity.Spreadsheet.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

using Range = GrapeCity.Spreadsheet.API.Range;
using System.Runtime.CompilerServices;
using System.IO;

namespace GrapeCity.Spreadsheet
{
	using DataValidationProvider = System.Collections.Generic.IEnumerator<DataValidation>;
	partial class Worksheet : WorksheetBase
	{
		/// <summary>
		/// Clears the parts of a range chosen by the option bits and returns the OR of the UI
		/// categories touched, so callers repaint only what changed. ActionData must already hold
		/// the tables, pivot tables and filter post-action to process. If a binding-data clear
		/// reports failure, it returns early, before hyperlinks, comments, styles and headers are
		/// cleared.
		/// </summary>
		UI.ActionCategory ClearRangeInternal(
			int row,
			int column,
			int rowCount,
			int columnCount,
			BaseManipulationOptions options,
			ref ActionData actionData,
			ref AdjustExpressionData adjustData,
			bool notifyDependency,
			bool notifyDataChanged = false,
			bool forceCellAreaProcessing = false)
		{
			UI.ActionCategory uiNotificationActionCategory = UI.ActionCategory.General;

			// The original -1 arguments are kept so ClearHeadersInternal can tell whole-row or
			// whole-column clears apart after normalisation.
			int _row = row, _column = column;

			if (row == -1 || column == -1)
			{
				// For a whole-axis clear, style records stored at index -1 are cleared with a
				// count of 1. When both are -1, the -1 row band across all columns and the -1
				// column band across all rows are cleared too.
				if ((options & (BaseManipulationOptions.Formatting | BaseManipulationOptions.NumberFormats)) != 0)
				{
					_styleStorage.Clear(row, column, (row == -1) ? 1 : rowCount, (column == -1) ? 1 : columnCount);
					if (row == -1 && column == -1)
					{
						_styleStorage.Clear(-1, 0, 1, int.MaxValue);
						_styleStorage.Clear(0, -1, int.MaxValue, 1);
					}
					uiNotificationActionCategory |= UI.ActionCategory.Border | UI.ActionCategory.NumberFormats;
				}

				// Normalise -1 to the full axis: row -1, column 3, columnCount 2 becomes row 0 and
				// rowCount RowCount, so row2 is RowCount - 1.
				if (row == -1)
				{
					row = 0;
					rowCount = RowCount;
				}
				if (column == -1)
				{
					column = 0;
					columnCount = ColumnCount;
				}
			}

			// Inclusive end coordinates: row 5 with rowCount 3 gives row2 = 7.
			int row2 = row + rowCount - 1;
			int column2 = column + columnCount - 1;

			// Table
			if (actionData.ChangingTables != null)
			{
				// Clearing contents deletes each affected table outright. Clearing only formats
				// keeps the table and sets its style to none. Both tests need every bit of the
				// mask.
				if ((options & BaseManipulationOptions.Contents) == BaseManipulationOptions.Contents)
				{
					foreach (var table in actionData.ChangingTables)
					{
						table.DeleteInternal(notifyDependency, true, ref adjustData);
						uiNotificationActionCategory |= ActionCategory.Table;
					}
				}
				else if ((options & BaseManipulationOptions.Formats) == BaseManipulationOptions.Formats)
				{
					foreach (var table in actionData.ChangingTables)
						table.ApplyTableStyle((string)null);
				}
			}

			// auto filter
			if (actionData._worksheetFilterPostAction == ActionData.FilterPostActions.Remove)
			{
				// Whether the filter is removed was decided when the ActionData was prepared, not
				// here.
				_layoutManager._autoFilter.Delete();
				uiNotificationActionCategory |= UI.ActionCategory.AutoFilter;
			}

			if ((options & BaseManipulationOptions.Contents) != 0)
			{
				// Dynamic array cells are invalidated before their data is cleared from storage.
				if (notifyDependency)
					this.InvalidateDynamicArrayCell(row, column, rowCount, columnCount);

				// Clear returns true only when something was removed, so the Data category is
				// added only then. Values and formulas are cleared independently by their own
				// bits.
				if (_dataStorage.Clear(row, column, rowCount, columnCount,
					  (options & BaseManipulationOptions.Values) != 0,
					  (options & BaseManipulationOptions.Formulas) != 0,
					  false,
					  !adjustData._ignoreEnsureCalculated))
					uiNotificationActionCategory |= UI.ActionCategory.Data;

				// Apply to Binding data.
				if (_dataStorage.IsBindingData())
				{
					// Bound data is cleared through the data manager only for plain clear actions
					// that include values. Its result is stored in actionData.Result.
					if ((options & BaseManipulationOptions.Values) != 0
						&& actionData._actionDetails == ActionData.WORKSHEET_ACTION_CLEAR)
					{
						_dataStorage._dataManager.Clear(row, column, rowCount, columnCount, ref actionData,
							true, true);

						uiNotificationActionCategory |= UI.ActionCategory.Data;

						// A failed binding clear stops here and returns the categories gathered so
						// far.
						if (!(bool)actionData.Result)
							return uiNotificationActionCategory;
					}
				}

				if (actionData.SyncRequiredColumnTables != null)
				{
					Tables.SynchronizeTableColumns(ref actionData, false, false, notifyDependency, false);
				}

				// Tags follow cell contents, so they are cleared only with the Contents bits.
				_tagStorage.Clear(row, column, rowCount, columnCount);
			}

			if ((options & BaseManipulationOptions.Hyperlinks) != 0)
			{
				// RemoveHyperlinks takes inclusive end coordinates, unlike the count-based calls
				// around it.
				if (RemoveHyperlinks(row, column,
					row2, column2, false, false))
					uiNotificationActionCategory |= UI.ActionCategory.Layout | UI.ActionCategory.Hyperlink;
			}

			if ((options & BaseManipulationOptions.Comments) != 0)
			{
				if (this.comments != null)
				{
					this.comments.ClearInternal(row, column, rowCount, columnCount, out bool removed);

					if (removed)
						uiNotificationActionCategory |= UI.ActionCategory.ThreadedComment;
				}
			}

			// Switches on the two style bits together. NumberFormats alone strips only number
			// formats. Formatting, with or without NumberFormats, clears whole styles. With
			// neither bit set, styles are untouched.
			switch (options & (BaseManipulationOptions.Formatting | BaseManipulationOptions.NumberFormats))
			{
				case BaseManipulationOptions.NumberFormats:
					new ClearStyleModifier(_styleStorage,
						ManipulationOptions.NumberFormats).Apply(row, column, row2, column2);
					uiNotificationActionCategory |= UI.ActionCategory.NumberFormats;
					break;

				case BaseManipulationOptions.Formatting:
				case BaseManipulationOptions.Formatting | BaseManipulationOptions.NumberFormats:
					if ((options & BaseManipulationOptions.Resetting) == 0
							&& _workbook._styles.IsFlattenStyles)
					{
						// Outside clipboard work, both row and column style changes are notified.
						// A clipboard clear notifies row styles only when the range spans every
						// column, and column styles only when it spans every row.
						bool notifyColumnStyle = ((options & BaseManipulationOptions.Clipboard) == 0);
						bool notifyRowStyle = notifyColumnStyle || (columnCount == _columnCount);

						if (rowCount == _rowCount)
							notifyColumnStyle = true;

						_styleStorage.ClearInFlattenMode(row, column, rowCount, columnCount,
							notifyColumnStyle, notifyRowStyle, true, forceCellAreaProcessing);
					}
					else
					{
						_styleStorage.Clear(row, column, rowCount, columnCount);
					}
					// On a protected sheet, a clipboard clear leaves the cleared cells unlocked.
					// Flattened styles set this on the range's cell style; otherwise a range
					// protection helper applies it.
					if (rowCount > 0 && columnCount > 0
						&& ((options & BaseManipulationOptions.Clipboard) != 0)
						&& ProtectionMode != ProtectionMode.None)
					{
						Range range = Range(row, column, row2, column2, true);

						if (_workbook._styles.IsFlattenStyles)
							range.CellStyle.SetLocked(false, false);
						else
							ApplyRangeLockedProtection(row, column, row + rowCount - 1, column + columnCount - 1);
					}

					uiNotificationActionCategory |= UI.ActionCategory.Border | UI.ActionCategory.NumberFormats
						| UI.ActionCategory.IME;
					break;
			}

			// apply to data
			if ((options & BaseManipulationOptions.All) == BaseManipulationOptions.All)
			{
				// Data validations and sparklines are cleared only when every bit of All is set,
				// not for partial clears.
				if (_dataValidations != null && _dataValidations.ClearInternal(
					row, column, rowCount, columnCount, false, false))
					uiNotificationActionCategory |= UI.ActionCategory.DataValidation;

				// Sparkline
				sparklines?.Clear(row, column, rowCount, columnCount, true, true);
			}

			if (_formatConditions != null
				&& (options & BaseManipulationOptions.ConditionalFormatting) != 0)
				_formatConditions.ClearInternal(row, column, rowCount, columnCount,
					notifyDependency, notifyDataChanged);

			// Merged cells are split only when the Formatting bits are included.
			if ((options & BaseManipulationOptions.Formatting) == BaseManipulationOptions.Formatting
				&& _layoutManager.UnMerge(row, column, row2, column2, true))
				uiNotificationActionCategory |= UI.ActionCategory.MergedCells;

			// When formulas are cleared outside a structured-object action, calculated-column
			// expressions of tables whose data rows lie fully inside the cleared rows are dropped
			// for the covered columns.
			if ((options & BaseManipulationOptions.Formulas) == BaseManipulationOptions.Formulas
				&& adjustData.StructuredObjectAction == StructuredObjectAction.None)
			{
				// Delete fragment string at least once in wildcards used for expression in tables.
				var tables = Tables.Query(row, column, row2, column2, true);
				var intersected = new Reference(row, column, row2, column2);
				for (int i = 0; i < tables.Length; i++)
				{
					var table = tables[i];
					// Skips tables whose data rows extend above or below the cleared rows.
					if (table.DataRow < row || table.DataRow2 > row2)
						continue;
					Reference r = table.Range.IntersectWith(ref intersected);
					// j indexes table columns relative to the table start: if the table starts at
					// column 2 and the intersection spans columns 4 to 5, j runs from 2 to 3.
					for (int j = r.Column - table.Range.Column, j2 = r.Column2 - table.Range.Column; j <= j2; ++j)
					{
						if (table._tableColumns[j]._expression != null)
							table._tableColumns[j]._expression = null;
					}
				}
			}

			if (actionData.Result.Success)
			{
				// Headers are cleared with the original, possibly -1, row and column, and only if
				// the action still reports success.
				ClearHeadersInternal(_row, _column, rowCount, columnCount, (ManipulationOptions)options, notifyDependency);
			}

			// Pivot Table
			if (actionData.ChangingPivotTables != null)
			{
				// Contents clears remove each affected pivot table. Format-only clears drop its
				// style and repaint it.
				if ((options & BaseManipulationOptions.Contents) == BaseManipulationOptions.Contents)
				{
					for (int i = 0; i < actionData.ChangingPivotTables.Count; i++)
					{
						SpreadsheetPivotTable target = (SpreadsheetPivotTable)actionData.ChangingPivotTables[i];
						RemovePivotTable(target);
					}
				}
				else if ((options & BaseManipulationOptions.Formats) == BaseManipulationOptions.Formats)
				{
					for (int i = 0; i < actionData.ChangingPivotTables.Count; i++)
					{
						SpreadsheetPivotTable target = (SpreadsheetPivotTable)actionData.ChangingPivotTables[i];
						target.TableStyleInternal = null;
						target.NotifyUI(false);
					}
				}
			}

			return uiNotificationActionCategory;
		}

		/// <summary>
		/// Swaps two ranges of the worksheet.
		/// </summary>
		public ActionResult<object> Swap(int row, int column, int toRow, int toColumn, int rowCount, int columnCount, ManipulationOptions options)
		{
			var baseOptions = (BaseManipulationOptions)options;
			// Horizontal means exactly one of row and column is -1, so whole columns or whole rows
			// are swapped.
			bool isHorizontal = ((row == -1 && column != -1) || (row != -1 && column == -1));

			LayoutManager layoutManager = _layoutManager;

			bool notifyVisiblityOnSwap = true;
			int _row = row, _column = column;
			// The caller's original arguments are kept for axis-level style swaps, visibility
			// notices and the ActionData origin.
			int _toRow = toRow, _toColumn = toColumn, _rowCountArg = rowCount, _columnCountArg = columnCount;

			if (isHorizontal)
			{
				if (row == -1)
				{
					row = toRow = 0;
					rowCount = RowCount;
				}
				else
				{
					column = toColumn = 0;
					columnCount = ColumnCount;
				}
			}

			// Fails before any storage is touched if either range cannot be placed in the sheet.
			if (!CanTranslateRange(row, column, toRow, toColumn, rowCount, columnCount, false))
				return ActionResult<object>.Failed;

			var uiNotificationActionCategory = UI.ActionCategory.General;

			// An empty option set, or a full swap of a range with itself, succeeds without doing
			// anything. A partial swap with itself still runs.
			if ((baseOptions & BaseManipulationOptions.All) == 0
				|| ((baseOptions & BaseManipulationOptions.All) == BaseManipulationOptions.All
					&& row == toRow && column == toColumn))
				return new ActionResult<object>(this);

			int row2 = row + rowCount - 1;
			int column2 = column + columnCount - 1;

			// The ActionData records the original start (possibly -1) with the normalised
			// inclusive end.
			ActionData actionData = _workbookSet._commandManager.CreateActionData(
				this,
				_row, _column,
				row2, column2,
				toRow, toColumn,
				false,
				Actions.Worksheet, ActionData.WORKSHEET_ACTION_SWAP);

			actionData._options = (BaseManipulationOptions)options;

			// The action manager is asked for a veto only when values, formulas or hyperlinks are
			// involved.
			if ((baseOptions & (BaseManipulationOptions.Values | BaseManipulationOptions.Formulas | BaseManipulationOptions.Hyperlinks)) != 0
				&& _actionManager.ShouldStopProcessing(ref actionData))
			{
				return actionData.Result;
			}

			// Whole-axis styles and layout are swapped with the -1 arguments. For whole rows,
			// visibility is notified once over the span covering both blocks: rows 2 and 10 with
			// count 3 notify rows 2 to 12.
			if (isHorizontal
				&& (baseOptions & (BaseManipulationOptions.Formatting | BaseManipulationOptions.NumberFormats)) != 0)
			{
				_styleStorage.Swap(_row, _column, _toRow, _toColumn, _rowCountArg, _columnCountArg);
				layoutManager.SwapEntireAxis(_row, _column, _toRow, _toColumn, _rowCountArg, _columnCountArg);

				if (_column == -1)
				{
					if (_row <= _toRow)
						NotifyRowVisibilityChange(_row, _toRow + _rowCountArg - 1, true, false, true);
					else
						NotifyRowVisibilityChange(_toRow, _row + _rowCountArg - 1, true, false, true);
				}

				// Visibility is already notified, so table moves below are told not to notify it
				// again.
				notifyVisiblityOnSwap = false;
			}

			bool considerCFInInvolvedSheets = (baseOptions & BaseManipulationOptions.ConditionalFormatting) != 0;
			bool considerAllData = (baseOptions & BaseManipulationOptions.All) != 0;

			// Conditional formats and splitting in other sheets are prepared before any storage
			// changes, then applied by PerformActionInAllSheets.
			PrepareCfInOtherSheets(considerCFInInvolvedSheets, considerAllData);
			PrepareSplittingInAllSheets(ref actionData, considerCFInInvolvedSheets, considerAllData);

			// Sparkline
			sparklines?.Swap(row, column, toRow, toColumn, rowCount, columnCount, (baseOptions & BaseManipulationOptions.Values) != 0);

			// data
			if ((baseOptions & (BaseManipulationOptions.Formatting | BaseManipulationOptions.NumberFormats)) != 0)
			{
				// Swaps cell-level styles; the axis-level swap above covered only the -1 records.
				_styleStorage.Swap(row, column, toRow, toColumn, rowCount, columnCount);
			}

			if ((baseOptions & BaseManipulationOptions.Contents) != 0)
			{
				// Should update first because changingTables manager is handled after swap action.
				// If not updated, then intersect range between source range and target pivot table's body range always assumed true while swap.
				uiNotificationActionCategory |= UI.ActionCategory.Data;

				// swap first before moving tables (a tables manager uses a hash partitioned based on cell attributes)
				_dataStorage.Swap(row, column, toRow, toColumn, rowCount, columnCount,
					(baseOptions & BaseManipulationOptions.Values) != 0,
					(baseOptions & BaseManipulationOptions.Formulas) != 0);

				if (actionData.ChangingTables != null)
					uiNotificationActionCategory |= Tables.MoveRange(ref actionData,
						toRow - row, toColumn - column, notifyVisiblityOnSwap);

				if (actionData.SyncRequiredColumnTables != null)
				{
					Tables.SynchronizeTableColumns(ref actionData, false, false, true, false);
				}

				_tagStorage.Swap(row, column, toRow, toColumn, rowCount, columnCount);
			}

			if ((baseOptions & BaseManipulationOptions.Formatting) != 0
				&& layoutManager.IsMergedCellAvailable()
				&& layoutManager.MergedCells.Swap(row, column, toRow, toColumn, rowCount, columnCount))
				uiNotificationActionCategory |= UI.ActionCategory.MergedCells;

			// References are adjusted as a clipboard paste in which this sheet is both source and
			// target.
			AdjustExpressionData adjustData = AdjustExpressionData.Create(AdjustType.ClipboardPaste, this, this);

			PerformActionInAllSheets(ref actionData, ref adjustData, ref uiNotificationActionCategory,
				considerCFInInvolvedSheets, considerAllData);

			// The auto filter post-action runs only for a full swap: it is either deleted or moved
			// by the same offset as the tables.
			if ((baseOptions & BaseManipulationOptions.All) == BaseManipulationOptions.All)
			{
				switch (actionData._worksheetFilterPostAction)
				{
					case ActionData.FilterPostActions.Remove:
						actionData._targetWorksheet.AutoFilter.Delete();
						break;
					case ActionData.FilterPostActions.Move:
						actionData._targetWorksheet.AutoFilter.MoveRange(ref actionData,
							toRow - row, toColumn - column);
						break;
					default:
						break;
				}
			}

			Tables.CleanTables(ref actionData);

			int toRow2 = toRow + rowCount - 1;
			int toColumn2 = toColumn + columnCount - 1;
			CalculationEngine calcEngine = _workbookSet._calcEngine;

			if ((baseOptions & BaseManipulationOptions.Contents) != 0)
			{
				// Pending processing is suspended so that both dependency ranges are queued
				// together. The returned flag lets Resume restore the earlier state.
				bool isProcessingEnableChanged = calcEngine.SuspendProcessingUntouchedExpressionRanges();

				calcEngine.RequestNotifyDependencyRange(this,
					row, column, row2, column2);
				calcEngine.RequestNotifyDependencyRange(this,
					toRow, toColumn, toRow2, toColumn2);

				calcEngine.ResumeProcessingUntouchedExpressionRanges(isProcessingEnableChanged);
			}

			// Finalises the action before bound-data events are pumped and the UI is notified.
			actionData.ExecuteFinalize();
			_dataStorage._dataManager?.DoEvents();

			// Both ranges are notified, using -1 forms so whole-column or whole-row swaps repaint
			// entire axes.
			if (_row == -1)
			{
				NotifyDataChanged(-1, column, -1, column2, true, uiNotificationActionCategory);
				NotifyDataChanged(-1, toColumn, -1, toColumn2, true, uiNotificationActionCategory);
			}
			else if (_column == -1)
			{
				NotifyDataChanged(row, -1, row2, -1, true, uiNotificationActionCategory);
				NotifyDataChanged(toRow, -1, toRow2, -1, true, uiNotificationActionCategory);
			}
			else
			{
				NotifyDataChanged(row, column, row2, column2, true, uiNotificationActionCategory);
				NotifyDataChanged(toRow, toColumn, toRow2, toColumn2, true, uiNotificationActionCategory);
			}

			return new ActionResult<object>(this);
		}

		/// <summary>
		/// Repeats a whole-column move on the column header sub-sheet and a whole-row move on the
		/// row header sub-sheet, each into the target sheet's matching sub-sheet. Returns true in
		/// every case.
		/// </summary>
		internal virtual bool MoveExtra(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount,
			ManipulationOptions options, ref AdjustExpressionData adjustData, Worksheet targetWorksheet, ref ActionData actionData)
		{
			if ((options & ManipulationOptions.IncludeHeadersInternal) != 0)
			{
				if (fromRow == -1)
					_columnHeader?.MoveInternal(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount, options, ref adjustData,
						targetWorksheet._columnHeader, false, true);
				if (fromColumn == -1)
					_rowHeader?.MoveInternal(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount, options, ref adjustData,
						targetWorksheet._rowHeader, false, true);
			}
			return true;
		}

		/// <summary>
		/// Copies header content with the range: whole-column copies go to the column header and
		/// footer, and whole-row copies go to the row header of the target sheet.
		/// </summary>
		void CopyHeadersInternal(int row, int column, int toRow, int toColumn, int rowCount, int columnCount,
			ManipulationOptions options, Worksheet targetWorksheet, bool notifyDependency)
		{
			if ((options & ManipulationOptions.IncludeHeadersInternal) != 0)
			{
				if (row == -1)
				{
					_columnHeader?.CopyInternal(row, column, toRow, toColumn, rowCount, columnCount,
					options, targetWorksheet._columnHeader, notifyDependency);
					_columnFooter?.CopyInternal(row, column, toRow, toColumn, rowCount, columnCount,
						options, targetWorksheet._columnFooter, notifyDependency);
				}
				if (column == -1)
				{
					_rowHeader?.CopyInternal(row, column, toRow, toColumn, rowCount, columnCount,
						options, targetWorksheet._rowHeader, notifyDependency);
				}
			}
		}

		void ClearHeadersInternal(int row, int column, int rowCount, int columnCount, ManipulationOptions options, bool notifyDependency)
		{
			if ((options & ManipulationOptions.IncludeHeadersInternal) != 0)
			{
				if (row == -1)
				{
					// Each header clear gets a fresh default AdjustExpressionData, so no
					// adjustments carry over from the cell clear.
					AdjustExpressionData adjustData = default(AdjustExpressionData);
					_columnHeader?.Clear(-1, column, -1, columnCount,
						options, ref adjustData, notifyDependency);
					_columnFooter?.Clear(-1, column, -1, columnCount,
						options, ref adjustData, notifyDependency);
				}
				if (column == -1)
				{
					AdjustExpressionData adjustData = default(AdjustExpressionData);
					_rowHeader?.Clear(row, -1, rowCount, -1,
						options, ref adjustData, notifyDependency);
				}
			}
		}

		/// <summary>
		/// Runs IsValidMove, then clears the changing-tables state it gathered, whatever the
		/// result.
		/// </summary>
		internal bool IsValidMoveInternal(ref ActionData actionData)
		{
			bool valid = IsValidMove(ref actionData);

			actionData.ClearChangingTablesProcessingAction();

			return valid;
		}

		/// <summary>
		/// Validates a move or copy described by actionData. It checks that the ranges fit, asks
		/// the target's action manager and, for cross-sheet moves, the source's. Pastes beyond the
		/// sheet are allowed only if the translated range passes, and header sub-sheets must
		/// validate too.
		/// </summary>
		internal bool IsValidMove(ref ActionData actionData)
		{
			Worksheet _sourceWorksheet = actionData._worksheet;
			Worksheet _targetWorksheet = actionData._targetWorksheet;
			int _row = actionData._row, _column = actionData._column;
			int _toColumn = actionData._toColumn, _toRow = actionData._toRow;
			// Counts come from inclusive ends: _row 3 and _row2 7 give _rowCount 5.
			int _rowCount = actionData._row2 - _row + 1;
			int _columnCount = actionData._column2 - _column + 1;

			if (_row == -1)
			{
				// column headers
				_row = 0;
				_rowCount = _sourceWorksheet._rowCount;
			}

			// A -1 destination only moves the start to 0; the count still comes from the source
			// range.
			if (_toRow == -1)
			{
				// column footers
				_toRow = 0;
			}
			if (_toColumn == -1)
			{
				// row headers
				_toColumn = 0;
			}

			if (_column == -1)
			{
				// row headers
				_column = 0;
				_columnCount = _sourceWorksheet._columnCount;
			}

			// Clipboard pastes on a workbook that allows exceeding values skip the bounds checks
			// and are checked later by IsTranslatedRangeValid.
			bool ignoreRangeValidation = actionData._copyType == CopyType.ClipboardPaste
				&& _targetWorksheet.Workbook.Features.PastingExceededValues == PastingExceededValues.Enabled;

			// Same-sheet moves must be translatable within the sheet. Cross-sheet moves need the
			// source range inside this sheet and the destination inside the target.
			if (!ignoreRangeValidation &&
				((ReferenceEquals(this, _targetWorksheet) && !CanTranslateRange(_row, _column, _toRow, _toColumn, _rowCount, _columnCount, false))
				|| (!ReferenceEquals(this, _targetWorksheet) && (!IsRangeWithinSheet(_row, _column, _rowCount, _columnCount)
					|| !_targetWorksheet.IsRangeWithinSheet(_toRow, _toColumn, _rowCount, _columnCount)))))
				return false;

			if (_targetWorksheet._actionManager.ShouldStopProcessing(ref actionData))
				return false;

			if (!ReferenceEquals(_sourceWorksheet, _targetWorksheet))
			{
				// The source sheet is asked with _isSource set and no intersected table, then
				// _isSource is reset.
				actionData._isSource = true;
				actionData._intersectedTable = null;
				if (_sourceWorksheet._actionManager.ShouldStopProcessing(ref actionData))
					return false;
				actionData._isSource = false;
			}

			// The last argument is true only when every listed kind, from values to sparklines, is
			// selected.
			if (ignoreRangeValidation && !IsTranslatedRangeValid(actionData, _row, _column, _rowCount, _columnCount,
				   (actionData._options & BaseManipulationOptions.ConditionalFormatting) != 0,
				   (actionData._options & (
					   BaseManipulationOptions.Values | BaseManipulationOptions.Comments | BaseManipulationOptions.Hyperlinks
					   | BaseManipulationOptions.Formatting | BaseManipulationOptions.NumberFormats
					   | BaseManipulationOptions.ConditionalFormatting | BaseManipulationOptions.CellType
					   | BaseManipulationOptions.Shape | BaseManipulationOptions.DataValidation | BaseManipulationOptions.Sparkline))
					   == (BaseManipulationOptions.Values | BaseManipulationOptions.Comments | BaseManipulationOptions.Hyperlinks
					   | BaseManipulationOptions.Formatting | BaseManipulationOptions.NumberFormats
					   | BaseManipulationOptions.ConditionalFormatting | BaseManipulationOptions.CellType
					   | BaseManipulationOptions.Shape | BaseManipulationOptions.DataValidation | BaseManipulationOptions.Sparkline)))
				return false;

			if ((actionData._options & BaseManipulationOptions.IncludeHeaders) != 0)
			{
				if (actionData._row == -1)
				{
					SubWorksheet subSheet = _columnHeader;
					if (subSheet != null)
					{
						// Builds a copy action for the column header sub-sheet over the same
						// columns and validates it recursively.
						ActionData actionData2 = _workbookSet._commandManager.CreateActionData(
						subSheet,
							-1, actionData._column,
							-1, actionData._column + _columnCount - 1,
							_toRow, _toColumn, false,
							Actions.Worksheet, ActionData.WORKSHEET_ACTION_COPY,
							targetWorksheet: _targetWorksheet._columnHeader);
						actionData2._copyType = actionData._copyType;

						if (!subSheet.IsValidMove(ref actionData2))
						{
							actionData2.ClearChangingTablesProcessingAction();
							return false;
						}
					}
				}
				else if (actionData._column == -1)
				{
					SubWorksheet subSheet = _rowHeader;
					if (subSheet != null)
					{
						ActionData actionData2 = _workbookSet._commandManager.CreateActionData(
							subSheet,
							actionData._row, -1,
							actionData._row + _rowCount - 1, -1,
							_toRow, _toColumn, false,
							Actions.Worksheet, ActionData.WORKSHEET_ACTION_COPY,
							targetWorksheet: _targetWorksheet._rowHeader);

						if (!subSheet.IsValidMove(ref actionData2))
						{
							actionData2.ClearChangingTablesProcessingAction();
							return false;
						}
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Converts a range to the reference to repaint. -1 means the full axis, and
		/// FindBackupRange may widen the range first. The result collapses to -1 forms: rows 0 to
		/// RowCount-1, columns 2 to 4 become (-1, 2, -1, 4).
		/// </summary>
		internal Reference GetRepaintRange(int row, int column, int rowCount, int columnCount)
		{
			if (row < 0)
			{
				row = 0;
				rowCount = _rowCount;
			}
			if (column < 0)
			{
				column = 0;
				columnCount = _columnCount;
			}

			FindBackupRange(ref row, ref column, ref rowCount, ref columnCount, false, false, false);

			bool entireColumns = row == 0 && rowCount == RowCount;
			bool entireRows = column == 0 && columnCount == ColumnCount;

			if (entireColumns)
			{
				if (entireRows)
					return new Reference(-1, -1, -1, -1);
				return new Reference(-1, column, -1, column + (columnCount - 1));
			}

			if (entireRows)
				return new Reference(row, -1, row + (rowCount - 1), -1);

			return new Reference(row, column, row + (rowCount - 1), column + (columnCount - 1));
		}

		/// <summary>
		/// Public move entry: notifies the UI, uses the general copy type and returns only the
		/// action's result.
		/// </summary>
		public ActionResult<object> Move(int row, int column, int toRow, int toColumn, int rowCount, int columnCount,
			ManipulationOptions options, Worksheet targetWorksheet = null)
		{
			return MoveInternal(row, column, toRow, toColumn, rowCount, columnCount,
				options, targetWorksheet, true, CopyType.General).Result;
		}

		internal ActionData MoveInternal(
			int row,
			int column,
			int toRow,
			int toColumn,
			int rowCount,
			int columnCount,
			ManipulationOptions options,
			Worksheet targetWorksheet = null,
			bool notifyUI = true,
			CopyType copyType = CopyType.General)
		{
			// Reference adjustment is a Move from this sheet to targetWorksheet, which may be
			// null.
			var adjustData = AdjustExpressionData.Create(AdjustType.Move, this, targetWorksheet);

			return MoveInternal(row, column, toRow, toColumn, rowCount, columnCount,
				options, ref adjustData, targetWorksheet, notifyUI, false, copyType);
		}
	}
}
