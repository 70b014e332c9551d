namespace GrapeCity.Spreadsheet;

using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Storages;
using GrapeCity.Spreadsheet.UI;
using GrapeCity.Spreadsheet.PivotTables;

partial class Worksheet
{
	/// <summary>
	/// Copies and moves a specified range of sheet structure and contents
	/// to a range of the same dimensions within the <paramref name="targetWorksheet"/> of the same workbook.
	/// </summary>
	/// <param name="row">
	/// The zero-based index of the first row of the range to copy; if -1, the entire columns will be copied.
	/// </param>
	/// <param name="column">
	/// The zero-based index of the first column of the range to copy; if -1, the entire rows will be copied.
	/// </param>
	/// <param name="toRow">
	/// The zero-based index of the first row of the range to be pasted; if -1, the entire columns will be pasted.
	/// </param>
	/// <param name="toColumn">
	/// The zero-based index of the first column of the range to be pasted; if -1, the entire rows will be pasted.
	/// </param>
	/// <param name="rowCount">
	/// The number of rows in the specified range; if -1, sets to <see cref="RowCount"/>;
	/// if both -1, the <paramref name="row"/>, the <paramref name="column"/> must also be -1.
	/// </param>
	/// <param name="columnCount">
	/// The number of columns in the specified range; if -1, sets to <see cref="ColumnCount"/>; if both -1,
	/// the <paramref name="row"/>, the <paramref name="column"/> must also be -1.
	/// </param>
	/// <param name="options">
	/// The <see cref="ManipulationOptions"/> value that defines which items of the manipulation will be processed.
	/// </param>
	/// <param name="adjustData">
	/// The <see cref="AdjustExpressionData"/> object that contains information about the adjusting expression.
	/// </param>
	/// <param name="targetWorksheet">
	/// The reference to the worksheet where copying will be executed;
	/// if null, <paramref name="targetWorksheet"/> is <see langword="this"/> worksheet.
	/// </param>
	/// <param name="notifyUI">Indicates whether shows the progress bar and cancel button.</param>
	/// <param name="appendDataChange">
	/// Indicates whether the data change notification is appended.
	/// </param>
	/// <param name="copyType">The type of copy.</param>
	/// <param name="pasteType">The type of paste.</param>
	/// <param name="pasteOperation">The <see cref="PasteSpecialOperation"/> to execute.</param>
	/// <param name="triggerDependencyTree">The value of <see langword="true"/> means triggering dependecy tree.</param>
	internal ActionData CopyInternal(int row, int column, int toRow, int toColumn,
		int rowCount, int columnCount, ManipulationOptions options, ref AdjustExpressionData adjustData,
		Worksheet? targetWorksheet = null, bool notifyUI = true, bool appendDataChange = false, CopyType copyType = CopyType.General,
		Dictionary<SparklineGroup,SparklineGroup>? copiedSparklineGroups = null, Dictionary<ConditionalFormatting,ConditionalFormatting>? copiedConditionalFormat = null,
		List<ICommentThreaded>? copiedComments = null, PasteType pasteType = PasteType.All, PasteSpecialOperation pasteOperation = PasteSpecialOperation.None,
		bool triggerDependencyTree = true)
	{
		// --- This method will execute in several steps
		// To simplify the use of it, the method changes rowCount and columnCount values to temporary variables if they are -1.
		// There are special processing options to copy entire row or column:
		// (row == -1 && column != -1 && rowCount == 0 && columnCount != -1)
		// - Copy whole column specified by column parameter.
		// (row != -1 && column == -1 && rowCount != -1 && columnCount == 0)
		// - Copy whole row specified by row parameter.
		// (row == -1 && column == -1 && rowCount == 0 && columnCount == 0)
		// - Copy whole worksheet.
		// Then, these special options will treated as valid range copy.

		if (targetWorksheet == null)
		{
			targetWorksheet = this;
		}

		var wb = targetWorksheet._workbookSet;
		bool regCellValueChange = wb.IsCellValueChangedEventAvailable();
		if (regCellValueChange)
		{
			wb.StartTrackingValueChangedCells();
		}

		var lm = _layoutManager;

		// startRow and startColumn keep -1 only when a whole-column or whole-row copy goes to a
		// sheet of matching size. Later steps (axis styles, layout invalidation, notifications)
		// read -1 here as "entire axis", while row and column below are turned into real indexes.
		int startRow = row;
		int startColumn = column;
		// These untouched values feed CopyHeadersInternal at the end, which still needs the -1
		// markers and counts as given by the caller, not the clamped ones.
		int oldRowCount = rowCount;
		int oldColumnCount = columnCount;
		int oldToRow = toRow;
		int oldToColumn = toColumn;

		if (startRow == -1)
		{
			row = 0;
			oldRowCount = rowCount = RowCount;
			// With different row counts the copy can no longer cover whole columns on both sides,
			// so it falls back to an ordinary block that starts at row 0.
			if (rowCount != targetWorksheet._rowCount)
			{
				// start row 0 And different row count
				startRow = 0;
			}
		}

		if (toRow < 0)
		{
			toRow = 0;
		}

		if (startColumn == -1)
		{
			column = 0;
			oldColumnCount = columnCount = ColumnCount;
			// start column 0 And different column count
			if (columnCount != targetWorksheet._columnCount)
			{
				startColumn = 0;
			}
		}

		if (toColumn < 0)
		{
			toColumn = 0;
		}

		// These give the inclusive end of the target. For example, toRow 10 and rowCount 5 give
		// toRow2 14. A count of 0 gives an end one before the start; that case returns early
		// below.
		int toRow2 = toRow + rowCount - 1;
		int toColumn2 = toColumn + columnCount - 1;

		var baseOptions = (BaseManipulationOptions)options;
		// The options only count as "all" when every bit of this mask is set. A partial set fails
		// the equality test.
		var allOpts = (ManipulationOptions)2045; //all flags of ManipulationOptions
		bool isAll = (options & allOpts) == allOpts;
		var isEqual = (pasteOperation & PasteSpecialOperation.ValuesLinked) != 0;
		var isTranspose = (pasteOperation & PasteSpecialOperation.Transpose) != 0;
		ActionCategory actionCategory = ActionCategory.General;
		var actionData = _workbookSet._commandManager.CreateActionData(this, startRow, startColumn,
			row + rowCount - 1, column + columnCount - 1, toRow, toColumn, isTranspose, Actions.Worksheet, ActionData.WORKSHEET_ACTION_COPY, null, targetWorksheet);
		actionData._copyType = copyType;

		// An empty range does nothing, except between two chart sheets, which go on to the drawing
		// step so that split charts are still copied.
		if (rowCount == 0 || columnCount == 0)
		{
			if (worksheetKind != _WorksheetType.Chart || targetWorksheet.worksheetKind != _WorksheetType.Chart)
			{
				return FinishAction();
			}

			// support split charts
		}
		else
		{
			bool isClipboardPaste = copyType == CopyType.ClipboardPaste
				&& targetWorksheet.Workbook.Features.PastingExceededValues == PastingExceededValues.Enabled;

			if (!isClipboardPaste)
			{
				// Checks run before any data changes. On the same sheet the translated range must
				// be valid, and across sheets both ranges must fit inside their sheets. The target
				// size is swapped when transposing. Either failure returns Failed and leaves both
				// sheets untouched.
				bool moveWithinSameWSheet = ReferenceEquals(this, targetWorksheet) && !CanTranslateRange(row, column, toRow, toColumn, rowCount, columnCount, isTranspose);
				bool movePartially = !ReferenceEquals(this, targetWorksheet) && (!IsRangeWithinSheet(row, column, rowCount, columnCount) || !targetWorksheet.IsRangeWithinSheet(toRow, toColumn, isTranspose ? columnCount : rowCount, isTranspose ? rowCount : columnCount));
				if (moveWithinSameWSheet || movePartially)
				{
					if (regCellValueChange)
					{
						wb.StopTrackingValueChangedCells();
					}

					actionData.Result = ActionResult<object>.Failed;
					return actionData;
				}
			}

			// If no base option is selected, or a full untransformed copy is asked onto itself,
			// nothing would change. It returns success without doing any work.
			if ((baseOptions & BaseManipulationOptions.All) == 0 || (isAll && ReferenceEquals(this, targetWorksheet) && !isTranspose && row == toRow && column == toColumn && pasteOperation == PasteSpecialOperation.None))
			{
				actionData.Result = new ActionResult<object>(targetWorksheet);
				return actionData;
			}

			actionData._options = baseOptions;
			actionData._pasteOperation = pasteOperation;
			// Notifies UI to show progress
			// --- Returns true if the ProgressBarManager is displayed.
			if (targetWorksheet._actionManager.ShouldStopProcessing(ref actionData))
			{
				return actionData;
			}

			if (isClipboardPaste)
			{
				if (!IsTranslatedRangeValid(actionData, row, column, rowCount, columnCount, (baseOptions & BaseManipulationOptions.ConditionalFormatting) != 0, isAll))
				{
					if (regCellValueChange)
					{
						wb.StopTrackingValueChangedCells();
					}

					actionData.Result = new ActionResult<object>(targetWorksheet);
					return actionData;
				}

				// A clipboard paste with exceeded values enabled clips the counts to the target
				// sheet. For example, toColumn 16380 with columnCount 10 on a 16384-column sheet
				// keeps 4 columns. The end indexes are recomputed to match.
				if (toColumn + columnCount > targetWorksheet.ColumnCount)
				{
					columnCount = targetWorksheet.ColumnCount - toColumn;
					toColumn2 = toColumn + columnCount - 1;
				}
				if (toRow + rowCount > targetWorksheet.RowCount)
				{
					rowCount = targetWorksheet.RowCount - toRow;
					toRow2 = toRow + rowCount - 1;
				}
			}

			bool copyStyle = pasteType switch
			{
				PasteType.AllExceptBorders => false,
				PasteType.AllUsingSourceTheme or PasteType.ValuesAndSourceFormats => ReferenceEquals(_workbook, targetWorksheet._workbook),
				_ => true
			};
			// --- 1. Formatting, NumberFormats
			switch (baseOptions & (BaseManipulationOptions.Formatting | BaseManipulationOptions.NumberFormats))
			{
				case BaseManipulationOptions.Formatting:
				case BaseManipulationOptions.Formatting | BaseManipulationOptions.NumberFormats:
				{
					// Whole-axis styles are copied only when styles are not flattened. The -1
					// index tells the storage to copy the column or row style rather than cell
					// styles.
					if (!_workbook._styles.IsFlattenStyles)
					{
						if (startRow == -1)
						{
							// column format
							_styleStorage.Copy(-1, column, targetWorksheet._styleStorage, -1, toColumn, rowCount, columnCount, true, true, CopyType.General);
						}

						if (startColumn == -1)
						{
							// row format
							_styleStorage.Copy(row, -1, targetWorksheet._styleStorage, toRow, -1, rowCount, columnCount, true, true, CopyType.General);
						}
					}

					if (copyStyle)
					{
						if (isEqual)
						{
							CopyStyleBlocks(row, column, targetWorksheet._styleStorage, toRow, toColumn, rowCount, columnCount, copyType,
								null, true, notifyUI);
						}
						else
							_styleStorage.Copy(row, column, targetWorksheet._styleStorage, toRow, toColumn, rowCount, columnCount, true, true, copyType);
					}
					else
					{
						bool ignoreText = (baseOptions & BaseManipulationOptions.TextPasting) == 0;
						Func<int, int, int, int, int, WorkbookStyleStorage, Worksheet, bool, bool> modifyCopyStyleToUnlocked;
						if (!ignoreText)
						{
							modifyCopyStyleToUnlocked = WorksheetStyleStorage.CopyCustom_TextPasting;
						}
						else
						{
							switch (pasteType)
							{
								case PasteType.AllExceptBorders:
									modifyCopyStyleToUnlocked = (copyType == CopyType.ClipboardPaste &&
																 targetWorksheet.ProtectionMode != ProtectionMode.None)
										? WorksheetStyleStorage.CopyCustom_NoBorders_Unlocked
										: WorksheetStyleStorage.CopyCustom_NoBorders;
									break;
								case PasteType.AllUsingSourceTheme:
								case PasteType.ValuesAndSourceFormats:
									modifyCopyStyleToUnlocked = WorksheetStyleStorage.CopyCustom_SourceTheme;
									break;
								default:
									modifyCopyStyleToUnlocked = WorksheetStyleStorage.CopyCustom_NumberFormats;
									break;
							}
						}

						if (isEqual)
						{
							CopyStyleBlocks(row, column, targetWorksheet._styleStorage, toRow, toColumn, rowCount, columnCount, copyType,
								modifyCopyStyleToUnlocked, ignoreText, notifyUI);
						}
						else
							_styleStorage.CopyCustom(row, column, targetWorksheet._styleStorage, toRow, toColumn, rowCount, columnCount,
								modifyCopyStyleToUnlocked, ignoreText, false, notifyUI);
					}

					actionCategory |= ActionCategory.Layout | ActionCategory.NumberFormats
								   | ActionCategory.IME;

					// Only a plain All paste copies row heights across whole columns. For other
					// paste types the original startRow is passed.
					lm.CopyEntireAxis(pasteType == PasteType.All ? -1 : startRow, startColumn, targetWorksheet._layoutManager, toRow, toColumn, rowCount, columnCount);
					lm.CopyPinned(startRow, startColumn, targetWorksheet._layoutManager, toRow, toColumn, rowCount, columnCount, copyType);

					// Layout is invalidated from the lower of the source and target starts, and
					// visibility is refreshed across the span of both. This way rows vacated by
					// the copy and rows that received it are both redrawn.
					if (startColumn == -1)
					{
						if (row <= toRow)
						{
							targetWorksheet.InvalidateLayout(row, 0);
							targetWorksheet.NotifyRowVisibilityChange(row, toRow + rowCount - 1, false, false, true);
						}
						else
						{
							targetWorksheet.InvalidateLayout(toRow, 0);
							targetWorksheet.NotifyRowVisibilityChange(toRow, row + rowCount - 1, false, false, true);
						}
					}
					else if (startRow == -1)
					{
						if (column <= toColumn)
						{
							targetWorksheet.InvalidateLayout(0, column);
							targetWorksheet.NotifyColumnVisibilityChange(column, toColumn + columnCount - 1, false, true);
						}
						else
						{
							targetWorksheet.InvalidateLayout(0, toColumn);
							targetWorksheet.NotifyColumnVisibilityChange(toColumn, column + columnCount - 1, false, true);
						}
					}

					actionCategory |= ActionCategory.IME;
					break;
				}

				case BaseManipulationOptions.NumberFormats:
				{
					bool ignoreText = (baseOptions & BaseManipulationOptions.TextPasting) == 0;
					Func<int, int, int, int, int, WorkbookStyleStorage, Worksheet, bool, bool> modifyCopyStyle = ignoreText
						? WorksheetStyleStorage.CopyCustom_NumberFormats
						: WorksheetStyleStorage.CopyCustom_TextPasting;
					if (isEqual)
					{
						CopyStyleBlocks(row, column, targetWorksheet._styleStorage, toRow, toColumn, rowCount, columnCount, copyType,
							modifyCopyStyle, ignoreText, notifyUI);
					}
					else
					{
						var styleStorage = _styleStorage;
						var row2Src = row + rowCount - 1;
						var column2Src = column + columnCount - 1;
						// When the source and target ranges overlap on the same sheet, the source
						// styles are first copied into a detached storage. Reading straight from
						// the live storage while writing into it could pick up cells that this
						// same paste has already overwritten.
						if (ReferenceEquals(this, targetWorksheet) && toRow <= row2Src && row <= toRow2 && toColumn <= column2Src && column < toColumn2)
						{
							// clone style storage when copy and overlapped
							styleStorage = new WorksheetStyleStorage(this, _styleStorage._sheetStyleId);
							styleStorage._workbookStyleStorage = _styleStorage._workbookStyleStorage;
							_styleStorage.Copy(row, column, styleStorage, row, column, rowCount, columnCount, true, true, CopyType.General);
						}

						if (ignoreText)
						{
							//target clear: when copying number format only
							targetWorksheet.ClearInternal(toRow, toColumn, toRow2 - toRow + 1, toColumn2 - toColumn + 1, BaseManipulationOptions.NumberFormats, ref adjustData, false, notifyUI, out _);
						}
						styleStorage.CopyCustom(row, column, targetWorksheet._styleStorage, toRow, toColumn, rowCount, columnCount, modifyCopyStyle, ignoreText, false, notifyUI);
						if (!ReferenceEquals(styleStorage, _styleStorage))
						{
							// The detached storage is emptied once it is no longer needed, but
							// only when one was actually created for the overlap.
							styleStorage.Clear(row, column, rowCount, columnCount);
						}
					}

					actionCategory |= ActionCategory.NumberFormats;
					break;
				}
			}

			var copyData = (baseOptions & BaseManipulationOptions.Contents) != 0;
			if (copyData)
			{
				actionCategory |= ActionCategory.Data;
				var ce = targetWorksheet._workbookSet._calcEngine;
				// Untouched-range processing stays suspended while cells and tables are rewritten.
				// It is resumed after the copy range has been adjusted, using the saved state.
				bool backupState = ce.SuspendProcessingUntouchedExpressionRanges();
				// --- Copy data to targetWorksheet
				List<Table>? successfullyAddedTables = null;
				bool createDummyTables = false;
				if (actionData.ChangingTables != null)
				{
					actionCategory |= ActionCategory.Table;

					// Tables are linked for replacement only across sheets. On the same sheet the
					// existing tables are the ones being moved.
					if (!ReferenceEquals(this, targetWorksheet))
					{
						Tables.LinkReplacableTables(ref actionData);
					}

					var adjustExprData = adjustData;
					GrapeCity.Spreadsheet.Tables.RemoveTables(ref actionData, ref adjustExprData, true, false);
					if (actionData.ChangingTables.Count != 0)
					{
						// When removing existing tables, dummy objects which are copies of these tables are created and are added 
						// on the target worksheet instead of the actual tables. This is necessary to make the calculation engine 
						// recalculates but not to update the table styles and column calculation properties (ignoring this leads 
						// to a NullReferenceException or to wrong column calculation property values.) After recalculation dummy 
						// objects will be replaced by actual tables in the form of the ReplaceObject object in their associated action.
						targetWorksheet.Tables.CreateIllusion(ref actionData, copyType, false);
						createDummyTables = true;
					}

					// RemoveTables works on a copy of adjustData. Only the dependency lists are
					// carried back, so the adjust type and ranges the data copy relies on stay the
					// same.
					adjustData._dependentCells = adjustExprData._dependentCells;
					adjustData._dependentObjects = adjustExprData._dependentObjects;
					adjustData._dependentDefinedNames = adjustExprData._dependentDefinedNames;

					PivotCaches cacheDefinitions = targetWorksheet.Workbook.PivotCaches;
					if (cacheDefinitions.Count > 0)
					{
						// Pivot caches that still point to a removed table with the same name are
						// pointed at the table that now lives on the target sheet.
						for (int i = 0; i < targetWorksheet.Tables.Count; i++)
						{
							Table tbl = targetWorksheet.Tables[i];
							for (int j = 0; j < cacheDefinitions.Count; j++)
							{
								var cacheDefinition = cacheDefinitions[j];
								var cachedTable = cacheDefinition.Table;
								if (cachedTable != null && cachedTable.Name == tbl.Name && !ReferenceEquals(cachedTable, tbl))
								{
									cacheDefinition.Table = tbl;
								}
							}
						}
					}
				}

				// For other copy types, clipboard features are used only for a full copy,
				// autofill, filling, or when the source workbook is a clipboard workbook.
				var canUseClipboardFeatures = copyType switch
				{
					CopyType.SaveState or CopyType.SaveStateMoving or CopyType.ClipboardInsert => true,
					CopyType.ClipboardPaste => (baseOptions & BaseManipulationOptions.Formulas) != 0,
					_ => (baseOptions & BaseManipulationOptions.All) == BaseManipulationOptions.All
						|| (baseOptions & BaseManipulationOptions.AutoFill) != 0 || (baseOptions & BaseManipulationOptions.Filling) == BaseManipulationOptions.Filling
						|| _workbook._fileVersion.IsClipboardWorkbook(),
				};
				_dataStorage.Copy(row, column, toRow, toColumn, rowCount, columnCount,
					targetWorksheet._dataStorage, true, (baseOptions & BaseManipulationOptions.Values) != 0,
					(baseOptions & BaseManipulationOptions.Formulas) != 0, ref adjustData, true, false, false,
					canUseClipboardFeatures, copyType, pasteOperation);
				_tagStorage.Copy(targetWorksheet._tagStorage, row, column, toRow, toColumn, rowCount, columnCount);

				// The dummy tables are swapped for real ones only after the cells are in place.
				// The second RemoveTables call then drops the dummies and merges the dependencies
				// it found.
				if (createDummyTables)
				{
					AdjustExpressionData copiedAdjustData = adjustData;
					successfullyAddedTables = targetWorksheet.Tables.AdjustStructuredObjects(ref actionData, copyType);

					GrapeCity.Spreadsheet.Tables.RemoveTables(ref actionData, ref copiedAdjustData, false, notifyUI);

					adjustData._dependentCells = copiedAdjustData._dependentCells;
					adjustData._dependentObjects = copiedAdjustData._dependentObjects;
					adjustData._dependentDefinedNames = copiedAdjustData._dependentDefinedNames;
				}

				if (regCellValueChange && wb.ShouldNotifiedAllCellValueChanges())
				{
					wb.TrackCalculatedCell(targetWorksheet, toRow, toColumn, toRow + rowCount - 1, toColumn + columnCount - 1);
				}

				// Copied formulas are not run through copy-range adjustment during a transpose.
				if (adjustData.Type != AdjustType.None && (pasteOperation & PasteSpecialOperation.Transpose) == 0)
				{
					// Delegates adjustment process to base worksheet when copying.
					ce.AdjustCopyRange(ref adjustData, false, true, copyType);
				}

				ce.ResumeProcessingUntouchedExpressionRanges(backupState, notifyUI, false, false);
				// Each table's data manager is detached while the table pushes its data into
				// storage, so that the sync does not fire change events back into the table.
				if (successfullyAddedTables != null)
				{
					// Synchronize data between table and data storage after replacing illusions with actual tables only when they were added for table overlap processing.
					for (int i = 0, count = successfullyAddedTables.Count; i < count; i++)
					{
						TableDataManager dataManager = successfullyAddedTables[i]._dataManager;
						dataManager.DetachEvents();
						dataManager.UpdateDataSourceFromTable(-1, false);
						dataManager.AttachEvents(true);
					}
				}

				// Pivot tables are not rebuilt during undo. A pivot table inside the source that
				// also overlaps the target on the same sheet is moved by the offset. Other source
				// pivot tables are copied as new ones. Target-only pivot tables that overlap the
				// destination are removed.
				if (actionData.ChangingPivotTables != null && actionData._copyType != CopyType.Undoing)
				{
					var resultPivotTables = new List<PivotTable>();
					var replaceablePivotTables = new List<PivotTable>();
					for (int i = 0; i < actionData.ChangingPivotTables.Count; ++i)
					{
						var pivotTable = (SpreadsheetPivotTable)actionData.ChangingPivotTables[i];
						var pivotTableRange = pivotTable.GetTableRange();
						if (ReferenceEquals(pivotTable.Worksheet, this) && pivotTableRange.IsOverlapped(actionData._row, actionData._column, actionData._row2, actionData._column2))
						{
							if (ReferenceEquals(pivotTable.Worksheet, targetWorksheet)
								&& pivotTableRange.IsOverlapped(actionData._toRow, actionData._toColumn, actionData._toRow2, actionData._toColumn2))
							{
								targetWorksheet.ChangePivotTableLocation(pivotTable,
									actionData._toRow - actionData._row, actionData._toColumn - actionData._column);
								resultPivotTables.Add(pivotTable);
							}
							else
							{
								replaceablePivotTables.Add(pivotTable);
							}
						}
						else if (ReferenceEquals(pivotTable.Worksheet, targetWorksheet) &&
							pivotTableRange.IsOverlapped(actionData._toRow, actionData._toColumn, actionData._toRow2, actionData._toColumn2))
						{
							// move range must be kept intact so remove the pivot table if the destination range overlapped the pivot table.
							targetWorksheet.RemovePivotTable(pivotTable);
						}
					}
					// New pivot tables are made only for a plain paste without transpose. They get
					// fresh cache definitions, are shifted by the start offset (a -1 start counts
					// as 0), and are renamed if their name is already taken on the target.
					if (replaceablePivotTables.Count > 0 && pasteOperation == PasteSpecialOperation.None && !isTranspose)
					{
						var resultCacheDefinitions = CopyPivotTableCacheDefinitions(replaceablePivotTables, targetWorksheet);
						for (int i = 0; i < replaceablePivotTables.Count; i++)
						{
							var pt = (SpreadsheetPivotTable)(object)replaceablePivotTables[i];
							var ptResult = (SpreadsheetPivotTable)(object)resultCacheDefinitions[i];
							pt.CopyTo(ptResult);
							int rowOffset = Math.Max(actionData.ToRow, 0) - Math.Max(actionData.Row, 0);
							int colOffset = Math.Max(actionData.ToColumn, 0) - Math.Max(actionData.Column, 0);
							ptResult._location.Offset(rowOffset, colOffset);
							ptResult.PivotCache.AddPivotTable(ptResult);
							if (targetWorksheet.PivotTables.ContainsName(ptResult._name))
							{
								ptResult._name = Workbook.GeneratePivotTableName(targetWorksheet.PivotTables);
							}
							targetWorksheet.PivotTables.Add(ptResult);
							resultPivotTables.Add(ptResult);

							if (pasteType == PasteType.Formulas || pasteType == PasteType.FormulasAndNumberFormats)
							{
								//Remove table style if only formula pasted.
								ptResult.TableStyleInternal = null;
							}
						}
					}
					// From here on, ChangingPivotTables holds only the tables that exist after the
					// copy. FinishAction regenerates exactly these.
					actionData.ChangingPivotTables = resultPivotTables;
				}
			}

			// --- Copy Hyperlink
			if ((baseOptions & BaseManipulationOptions.Hyperlinks) != 0)
			{
				if (CopyHyperlink(row, column, targetWorksheet, toRow, toColumn, rowCount, columnCount, false, false))
				{
					actionCategory |= ActionCategory.Layout | ActionCategory.Hyperlink;
				}
			}

			// --- Copy Comments
			if ((baseOptions & BaseManipulationOptions.Comments) != 0)
			{
				bool changed = false;
				if (IsCommentStorageAvailable())
				{
					// Comments are skipped for copy types from Moving through CopySheet. The range
					// test depends on how the enum members are ordered.
					bool shouldSkipComments = copyType is >= CopyType.Moving and <= CopyType.CopySheet;
					comments.CopyInternal(row, column, targetWorksheet.CommentStorage, toRow, toColumn, rowCount,
						columnCount, false, notifyUI, shouldSkipComments, out changed, copiedComments, isEqual);
				}
				else if (!ReferenceEquals(targetWorksheet, this) && targetWorksheet.IsCommentStorageAvailable())
				{
					targetWorksheet.comments.ClearInternal(toRow, toColumn, rowCount, columnCount, out changed);
				}

				if (changed)
				{
					actionCategory |= ActionCategory.ThreadedComment;
				}
			}

			// --- Copy DataValidation
			if ((baseOptions & BaseManipulationOptions.DataValidation) != 0)
			{
				DataValidations? dataValidations = this._dataValidations;
				if (dataValidations != null)
				{
					if (dataValidations.Copy(row, column, targetWorksheet.DataValidations, toRow, toColumn, rowCount, columnCount,
							ReferenceEquals(this, targetWorksheet), false, isTranspose, null))
					{
						actionCategory |= ActionCategory.DataValidation;
					}
				}
				else if (!ReferenceEquals(this, targetWorksheet))
				{
					dataValidations = targetWorksheet._dataValidations;
					if (dataValidations != null && dataValidations.ClearInternal(toRow, toColumn, rowCount, columnCount,
							false, false))
					{
						actionCategory |= ActionCategory.DataValidation;
					}
				}
			}

			// --- Copy Sparklines
			if ((baseOptions & BaseManipulationOptions.Sparkline) != 0)
			{
				if (sparklines != null)
				{
					sparklines.CopyMove(row, column, targetWorksheet.Sparklines, toRow, toColumn, rowCount,
								columnCount, false, isTranspose, false,
								null, false, copyType, (options & ManipulationOptions.SkipHiddenRow) != 0, copiedSparklineGroups);
					actionCategory |= ActionCategory.Sparkline;
				}
				else if (!ReferenceEquals(targetWorksheet, this) && targetWorksheet.IsSparklineAvailable())
				{
					targetWorksheet.Sparklines.Clear(toRow, toColumn, rowCount, columnCount, true, true);
				}
			}

			// --- Copy cf
			if ((baseOptions & BaseManipulationOptions.ConditionalFormatting) != 0)
			{
				var fcs = _formatConditions;
				if (fcs != null)
				{
					// Formats are merged only for a pure autofill, without clipboard, or when the
					// paste type asks for merging.
					fcs.Copy(row, column, targetWorksheet.FormatConditions, toRow, toColumn, rowCount, columnCount,
						(baseOptions & (BaseManipulationOptions.AutoFill | BaseManipulationOptions.Clipboard)) == BaseManipulationOptions.AutoFill,
						pasteType == PasteType.AllMergingConditionalFormats, isTranspose, copiedConditionalFormat);
				}
				else if (!ReferenceEquals(this, targetWorksheet))
				{
					fcs = targetWorksheet._formatConditions;
					fcs?.ClearInternal(toRow, toColumn, rowCount, columnCount, false, false);
				}
			}

			// --- 5. SkipSpans, Formatting
			if (!isTranspose)
			{
				// Merged cells follow Formatting unless SkipSpans is set, and they are never
				// copied when transposing.
				if ((baseOptions & (BaseManipulationOptions.Formatting | BaseManipulationOptions.SkipSpans)) ==
					BaseManipulationOptions.Formatting)
				{
					if (lm.IsMergedCellAvailable())
					{
						bool skipIntersectedSpan = (baseOptions & BaseManipulationOptions.SkipIntersectedSpan) != 0;
						// A single-cell copy with SkipIntersectedSpan leaves the target merges
						// alone.
						if (!skipIntersectedSpan || (rowCount != 1 || columnCount != 1))
						{
							var mergedCells = targetWorksheet._layoutManager.MergedCells;
							// These counts are clipped again for a clipboard paste. The clipping
							// applied earlier changes the same variables only inside that branch,
							// so the merged-cell copy repeats it.
							int copiedRowCount = rowCount;
							int copiedColumnCount = columnCount;
							if (isClipboardPaste)
							{
								if (toRow + copiedRowCount > targetWorksheet.RowCount)
								{
									copiedRowCount = targetWorksheet.RowCount - toRow;
								}

								if (toColumn + copiedColumnCount > targetWorksheet.ColumnCount)
								{
									copiedColumnCount = targetWorksheet.ColumnCount - toColumn;
								}
							}
							if (lm.MergedCells.Copy(row, column, mergedCells, toRow, toColumn, copiedRowCount, copiedColumnCount, false))
							{
								actionCategory |= ActionCategory.MergedCells;

								if (targetWorksheet.IsCommentStorageAvailable())
								{
									var commentItems = targetWorksheet.comments.EnumerateNonEmptyItems(toRow, toColumn, toRow2, toColumn2);

									foreach (var item in commentItems.ToArray())
									{
										var rowIndex = item.Key.Row;
										var colIndex = item.Key.Column;
										// Notes inside newly merged cells are moved to sit just
										// right of the merge. The shape's current anchor is
										// measured against that spot, and the note moves only if
										// the distance is not zero.
										if (item.Value is Comment comment && lm.FindMergedCell(rowIndex, colIndex, out var mergedCell))
										{
											var ds = comment._cellNote;

											var newFrom = new AnchorPoint(mergedCell.Row, -10, mergedCell.Column2 + 1, 15);

											targetWorksheet._drawing.GetAnchorPoint(ds, out var from, out _);
											targetWorksheet._layoutManager.GetDistance(ref from, ref newFrom, out double dx, out double dy, targetWorksheet._view.DisplayFormulas ? 2 : 1, 1);

											if (dx != 0 || dy != 0)
											{
												targetWorksheet._drawing.MoveByInternal(ds, dx, dy, true, targetWorksheet.View.DisplayFormulas, 1);
											}
										}
									}
								}
							}
						}

						if (skipIntersectedSpan && (rowCount != 1 || columnCount != 1) && (startColumn == -1 || startRow == -1))
						{
							// Copying or moving entire rows, columns or worksheet.
							int count = 0;
							Reference[]? references = null;
							int row2 = row + rowCount - 1, column2 = column + columnCount - 1;
							Reference r = new Reference(row, column, row2, column2);
							// When whole rows or columns are copied, merges that only partly cross
							// the source are cut. Their overlapping part is cleared on the target,
							// shifted by the copy offset.
							if (lm.MergedCells.FindInternal(row, column, row2, column2, ref references, ref count))
							{
								int colDif = toColumn - column, rowDif = toRow - row;
								for (int i = 0; i < count; i++)
								{
									if (!references![i].IsOverlapped(ref r))
									{
										// Adjust merged cell to cross with target range and unmerge only overlapped part in target range.
										var mergedOverlap = references[i].IntersectWith(ref r);
										targetWorksheet.ClearInternal(mergedOverlap.Row + rowDif, mergedOverlap.Column + colDif,
											mergedOverlap.RowCount, mergedOverlap.ColumnCount,
											BaseManipulationOptions.All, ref adjustData, false, false, out _);
									}
								}
							}
						}
					}
					else if (!ReferenceEquals(this, targetWorksheet))
					{
						// target layoutManager should be checked
						if (targetWorksheet._layoutManager.UnMerge(toRow, toColumn, toRow2, toColumn2, true))
						{
							actionCategory |= ActionCategory.MergedCells;
						}
					}
				}
			}

			// -- sync table columns
			if (copyData && actionData.SyncRequiredColumnTables != null)
			{
				GrapeCity.Spreadsheet.Tables.SynchronizeTableColumns(ref actionData, true, true, notifyUI, false);
			}
		}

		// --- Copy drawing objects.
		if ((baseOptions & BaseManipulationOptions.Shape) != 0)
		{
			var drawingCollection = this._drawing;
			if (drawingCollection != null)
			{
				// A save-state move made without clipboard leaves free-floating drawings out of
				// the copy.
				if (copyType == CopyType.SaveStateMoving && (actionData.ManipulationOptions & BaseManipulationOptions.Clipboard) == 0)
				{
					actionData._excludeFreeFloating = true;
				}

				if (drawingCollection.OnCopied(row, column, toRow, toColumn, rowCount, columnCount, ref actionData))
				{
					actionCategory |= ActionCategory.DrawingObject;
				}
			}
		}

		// after inserted cells and copied cells, slicers should be synchronized.
		if ((baseOptions & BaseManipulationOptions.Clipboard) != 0)
		{
			CopyUncopiedLinkedSlicers(targetWorksheet, row, column, toRow, toColumn, ref actionData, copyType);
		}

		// --- Select and paste newly added objects in UI right after copy/paste action.
		var movedList = actionData._moveOrCopyDrawingObjects;
		if (movedList != null)
		{
			if (targetWorksheet.IsDrawingObjectAvailable())
			{
				_drawing?.UpdateFormControlsAfterMovedCopied(ref actionData);
			}

			// On undo, drawings go back to their earlier z-order. All of them are removed before
			// any is re-added, and the indexes are read beforehand, so that each insert lands at
			// its saved position.
			if (actionData._isUndoing)
			{
				movedList.Sort();
				int count = movedList.Count;
				int[] indexArray = new int[count];
				for (int i = 0; i < count; i++)
				{
					indexArray[i] = movedList[i]._arrayIndex;
				}

				// Move worksheetDrawing before moving drawingObject, to minimize events call.
				for (int i = 0; i < count; i++)
				{
					movedList[i].WorksheetDrawing.Remove(movedList[i], false);
				}

				for (int i = 0; i < count; i++)
				{
					movedList[i].WorksheetDrawing.Add(movedList[i], indexArray[i], false, true);
				}

				// Formula bindings load only after every shape is back in place, because bindings
				// can point to other shapes.
				for (int i = 0; i < count; i++)
				{
					if (movedList[i] is Shape shape)
					{
						shape.LoadFormulaBindings((actionData.ManipulationOptions & BaseManipulationOptions.Clipboard) == 0);
					}
				}

				// Update GroupBox or OptionButton after LoadFormulaBindings.
				if (count != 0)
				{
					movedList[0].WorksheetDrawing.OnGroupBoxOrOptionButtonChanged();
				}
			}
			else
			{
				if (copyType == CopyType.General || copyType == CopyType.CopySheet)
				{
					var sourceList = actionData._sourceDrawingObjects;
					if (sourceList != null)
					{
						targetWorksheet.Drawing.Reorder(movedList, sourceList);
					}
				}

				targetWorksheet.Drawing.TryRestoreConnectionData(actionData._relativeConnectorsStateData);
			}
		}

		if (worksheetKind == _WorksheetType.Worksheet)
		{
			GrapeCity.Spreadsheet.Tables.CleanTables(ref actionData);
			// Headers are copied with the caller's original -1 markers and counts.
			CopyHeadersInternal(startRow, startColumn, oldToRow, oldToColumn, oldRowCount, oldColumnCount, options, targetWorksheet, notifyUI);

			//side action must be executed before the notification:
			actionData.ExecuteFinalize();

			if (_dataStorage.IsBindingData())
			{
				_dataStorage._dataManager?.DoEvents();
			}
		}

		// --- Notification
		if (worksheetKind is _WorksheetType.Worksheet or _WorksheetType.FakeWorksheet or _WorksheetType.SubWorksheet)
		{
			if ((actionCategory & ActionCategory.Data) != 0)
			{
				// Whole-column and whole-row copies report -1 on the full axis. Other copies
				// report the clipped target block.
				if (startRow == -1)
				{
					targetWorksheet.NotifyDataChanged(-1, toColumn, -1, toColumn2, notifyUI, actionCategory, appendDataChange, triggerDependencyTree);
				}
				else if (startColumn == -1)
				{
					targetWorksheet.NotifyDataChanged(toRow, -1, toRow2, -1, notifyUI, actionCategory, appendDataChange, triggerDependencyTree);
				}
				else
				{
					targetWorksheet.NotifyDataChanged(toRow, toColumn, toRow2, toColumn2, notifyUI, actionCategory, appendDataChange, triggerDependencyTree);
				}
			}
			else if (notifyUI)
			{
				if (startRow == -1)
				{
					targetWorksheet.NotifyUIManager(-1, toColumn, -1, toColumn2, actionCategory, notifyUI, false);
				}
				else if (startColumn == -1)
				{
					targetWorksheet.NotifyUIManager(toRow, -1, toRow2, -1, actionCategory, notifyUI, false);
				}
				else
				{
					targetWorksheet.NotifyUIManager(toRow, toColumn, toRow2, toColumn2, actionCategory, notifyUI, false);
				}
			}
		}
		else
		{
			targetWorksheet.NotifyUIManager(ActionCategory.Layout | ActionCategory.FormulaBar | ActionCategory.View);
		}

		return FinishAction();

		// Every return that got past setup ends here, so that value-change tracking always stops.
		// Pivot tables regenerate only when the UI is being notified.
		ActionData FinishAction()
		{
			if (notifyUI && actionData.ChangingPivotTables != null)
			{
				//generate pivot over target range after copying, when undo/redo not performed.
				for (int i = 0; i < actionData.ChangingPivotTables.Count; i++)
				{
					actionData.ChangingPivotTables[i].Generate(null, false, out var _);
				}
			}

			if (regCellValueChange)
			{
				wb.StopTrackingValueChangedCells();
			}

			// The result names this sheet, the source, together with the categories that changed.
			actionData.Result = new ActionResult<object>(this, actionCategory);
			return actionData;
		}
	}

}
