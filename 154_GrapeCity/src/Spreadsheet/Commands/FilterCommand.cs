/*
 * Applies, toggles, replaces, re-applies or clears an auto filter on a worksheet or table, or
 * filters by a cell's value, colour or icon, and can undo the change. The constructor records the
 * filter's owner by name (a sheet name, or a table name plus its sheet), so GetAutoFilter can look
 * the filter up again on each later call. BeforeExecute works out which cell ranges the action can
 * touch and stores them in _backupRange. SaveUndoStateCore copies only when that array is set,
 * placing cells, rows and the filter into a backup sheet in a separate workbook set. Undo rebuilds
 * the filter from that copy, restores formatting and rows, then repaints and raises the filter
 * state event.
 */
using System;
using System.Linq;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.UI;
using I18N = GrapeCity.Spreadsheet.Localization.Localizer;

namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>
    /// Apply filter to AutoFilter
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class FilterCommand : Command
    {

        /// <summary>
        /// Target range of the command. Replace can overwrite it with the existing filter's or
        /// table's range during execution, and the widened range stays for later runs.
        /// </summary>
        private Reference _range;
        /// <summary>
        /// Column offset inside the filter range. A negative value makes Clear reset every column
        /// instead of one.
        /// </summary>
        private int _column;
        private object _criteria1;
        private object _criteria2;
        private AutoFilterOperator _operator;
        /// <summary>
        /// Chooses the branch taken by BeforeExecute, ExecuteCoreInternal, ToString and Undo.
        /// </summary>
        private AutoFilterActions _actions;
        /// <summary>
        /// Holds the sheet name for a sheet filter but the table name for a table filter; in that
        /// case _ownerName holds the table's sheet. It stays null until an owner is known, and
        /// GetAutoFilter then returns null.
        /// </summary>
        private string _sheetName;
		private string _ownerName;
		private ActionObserverType _type;
		/// <summary>
		/// Copy of a table's filter taken for undo. Sheet-level filters are copied onto
		/// _backupSheet instead.
		/// </summary>
		private AutoFilter _backup;
        private Worksheet _backupSheet;
        private AutoFilter _autoFilter;
        /// <summary>
        /// True only when the target range lies in a table whose headers are hidden and which has
        /// no filter yet. FilterByCell then shows the headers, and Undo hides them again.
        /// </summary>
        private bool _headerVisible;
        /// <summary>
        /// Ranges saved before execution and restored by Undo, each with inclusive end coordinates.
        /// </summary>
        private Reference[] _backupRange;
        /// <summary>
        /// Whether the sheet itself had a filter when undo state was saved. When false, Undo
        /// deletes any sheet filter it finds.
        /// </summary>
        private bool _hasAutofilter;

        public FilterCommand(IAutoFilter autoFilter, int columnIndex, AutoFilterActions action, object criteria1 = null, AutoFilterOperator filterOperator = AutoFilterOperator.And, object criteria2 = null,
            IWorksheet worksheet = null, Reference range = default)
            : base(autoFilter != null ? (IWorksheet)((AutoFilter)autoFilter).Worksheet : worksheet)
        {
            _autoFilter = (AutoFilter)autoFilter;
            _column = columnIndex;
            _criteria1 = criteria1;
            _operator = filterOperator;
            _criteria2 = criteria2;
            SetContainerName(autoFilter);
            _actions = action;
            _range = range;
            // Undo is only offered when the workbook's styles are flattened; otherwise UndoSupport
            // is None.
            UndoSupport = this.targetWorksheet._workbook._styles.IsFlattenStyles ? UndoSupport.Full : UndoSupport.None;

            // Looks up without creating (false), so the check reflects the sheet before the
            // command runs.
            AutoFilter filter = targetWorksheet.GetAutoFilter(_range.Row, _range.Column, _range.Row2, _range.Column2, false, out IAutoFilterOwner container);
            _headerVisible = container != null && filter == null && container is Table t && !t.ShowHeaders;
        }

        /// <summary>
        /// Does nothing for a null filter or for an owner that is neither sheet nor table, leaving
        /// the previous name and type in place.
        /// </summary>
        private void SetContainerName(IAutoFilter a)
        {
            if (a != null)
            {
                var filter = (AutoFilter)a;
                IAutoFilterOwner container = filter._container;
                if (container is Worksheet sheet)
				{
					_type = ActionObserverType.AutoFilter;
					_sheetName = sheet.Name;
				}
				else if (container is Table table)
				{
					_type = ActionObserverType.Table;
					_sheetName = table.Name;
					_ownerName = table.Worksheet.Name;
				}
            }
        }

        public override Command Clone()
        {
            // Returns this same instance rather than a copy, so a clone shares all saved undo
            // state.
            return this;
        }

        /// <summary>
        /// Resolves the filter from the stored names on every call instead of keeping the object,
        /// so it returns whatever filter the owner has at that moment.
        /// </summary>
        private AutoFilter GetAutoFilter()
		{
			if (_sheetName != null)
			{
				switch (_type)
				{
					case ActionObserverType.Table:
						return this._workbook._worksheets[_ownerName].Tables[_sheetName].AutoFilter;
					case ActionObserverType.AutoFilter:
						return this._workbook._worksheets[_sheetName].AutoFilter;
				}
			}
			return null;
		}

        public override string ToString()
        {
            switch (_actions)
            {
                case AutoFilterActions.ChangeCriteria:
                case AutoFilterActions.Toggle:
                case AutoFilterActions.Replace:
                case AutoFilterActions.FilterByCell:
                    // On or Off depends on whether a filter exists over the range when the
                    // description is asked for, not when the command ran.
                    Worksheet sheet = targetWorksheet;
                    AutoFilter f = sheet.GetAutoFilter(_range.Row, _range.Column, _range.Row2, _range.Column2, false, out IAutoFilterOwner _);
                    if (f != null)
                        return  I18N.ResourceStrings.GetLocalizedText("Action.Description.Home.Editing.AutoFilter.On", null);
                    else
                        return I18N.ResourceStrings.GetLocalizedText("Action.Description.Home.Editing.AutoFilter.Off", null);
                case AutoFilterActions.ReApply:
                    return I18N.ResourceStrings.GetLocalizedText("Action.Description.Data.Editing.Reapply", null);
                case AutoFilterActions.Clear:
                    return I18N.ResourceStrings.GetLocalizedText("Action.Description.Data.Editing.ShowAll", null);
                default:
                    return base.ToString();
            }
        }

        internal override void ExecuteCoreInternal(ref CommandResult commandResult, bool redo)
        {
            Worksheet sheet = targetWorksheet;
            AutoFilter f;

            AdjustExpressionData data = default;
            data.IsTrackingDependentCells = true;

            UIManager manager = sheet._workbookSet._uiManager;
            // State-change args are only built when the UI manager wants the event. Each branch
            // sets the flags that apply, and a single event is raised after the switch.
            bool isFireFilter = manager != null && manager.ShouldFireStateChanged();

            WorksheetStateEventArgs st = isFireFilter ? new WorksheetStateEventArgs() : null;
            switch (_actions)
            {
                case AutoFilterActions.ReApply:
                    f = GetAutoFilter();
                    if (f != null)
                    {
                        // Re-filters first, then re-applies the sort only if it has at least one
                        // entry.
                        f.ApplyFilter();
                        if (f.Sort != null && f.Sort.Count > 0)
                            ((ISort)f.Sort).Apply();
                    }
                    break;
                case AutoFilterActions.Clear:
                    f = GetAutoFilter();
                    if (f != null)
                    {
                        ClearFilter(f);
                    }

                    if (isFireFilter)
                    {
                        st.Filter = true;
                        st.Sort = true;
                    }

                    break;
                case AutoFilterActions.Toggle:
                    // AutoFilterCommand may show hidden table headers. The range filter is toggled
                    // only when that step succeeded without changing the workbook; a failed header
                    // toggle skips both.
                    if (AutoFilterCommand(ref commandResult, out bool redo2) && !redo2)
                    {
                        sheet.Range(new Reference[] { _range }).AutoFilter(false, true);
                    }
                    if (isFireFilter)
                    {
                        st.Filter = true;
                        st.Sort = true;
                    }
                    break;
                case AutoFilterActions.Replace:
                    f = GetAutoFilter();
                    if (f != null)
                    {
                        // If the target overlaps the existing filter (the table's range for table
                        // filters), _range is widened to that whole range. Otherwise the new
                        // range's AutoFilter(false, true) runs first. The criteria are then
                        // applied to _range.
                        Reference range;
                        if (f._container is Table table)
                        {
                            range = table.Range;
                        }
                        else
                        {
                            range = f._rangeRef;
                        }

                        if (range.Overlaps(_range.Row, _range.Column, _range.Row2, _range.Column2))
                        {
                            _range = range;
                        }
                        else
                        {
                            sheet.Range(new Reference[] { _range }).AutoFilter(false, true);
                        }
                    }
                    else
                    {
                        // Without a filter, a failure to show hidden table headers ends the
                        // action, with the failure already written into commandResult.
                        if (!AutoFilterCommand(ref commandResult, out _))
                            break;
                    }

                    sheet.Range(new Reference[] { _range }).AutoFilter(_column, _criteria1, _operator, _criteria2);
                    break;
                case AutoFilterActions.FilterByCell:
                    if (isFireFilter)
                    {
                        st.Filter = true;
                    }

                    // Local copy, so a shift for a moved filter does not alter _column for a later
                    // redo.
                    int column = _column;
                    f = GetAutoFilter();
                    if (f == null)
                        sheet.Range(new Reference[] { _range }).AutoFilter(column, _criteria1, _operator, _criteria2);
                    else
                    {
                        // Existing filter state is cleared before the single by-cell criterion is
                        // applied.
                        f.ClearInternal(true, true);
                        // When the filter does not cover the target, the column is shifted by the
                        // gap between their first columns and the filter is moved onto the target.
                        // For example, a filter at column 3, a target at column 1 and _column 2
                        // give 4.
                        if (!f.Range.Overlaps(_range.Row, _range.Column, _range.Row2, _range.Column2))
                        {
                            column += f.Range.Column - _range.Column;
                            f.Range = _range;
                        }

                        // Shows the table headers that were hidden when the command was built;
                        // Undo hides them again.
                        if (_headerVisible)
                        {
                            Table t = (Table)f.Container;
                            t.ShowHeaders = true;
                        }

                        API.Range.AutoFilter(f, column, _criteria1, _operator, _criteria2);
                    }

                    break;
                default:
                    // Any other action applies the stored criteria to the current filter's column.
                    f = GetAutoFilter();
                    API.Range.AutoFilter(f, _column, _criteria1, _operator, _criteria2);
                    break;
            }

            if (isFireFilter)
            {
                manager.OnStateChanged(st);
            }
        }

        /// <summary>
        /// A negative _column clears all columns: it shows all rows, empties the table's or
        /// filter's sort and repaints. Otherwise only that column's criteria are reset, by applying
        /// null criteria.
        /// </summary>
        private void ClearFilter(AutoFilter autoFilter)
		{
			if (_column < 0)
			{
				autoFilter.ShowAllData(true);
				if (autoFilter._container is Table table)
				{
					table.Sort.Clear();
				}
				else
				{
					autoFilter.Sort.Clear();
				}

				WorkbookSet workbookSet = autoFilter.Worksheet.WorkbookSet;
				if (workbookSet._isUIManagerAttached)
				{
					// Invalidates a single row, the filter's first row, across all of the filter's
					// columns.
					workbookSet._uiManager.Invalidate(targetWorksheet, autoFilter._rangeRef.Row, autoFilter._rangeRef.Column, autoFilter._rangeRef.Row, autoFilter._rangeRef.Column2, ActionCategory.AutoFilter, autoFilter);
				}
            }
			else
			{
				API.Range.AutoFilter(autoFilter, _column, null, AutoFilterOperator.And, null);
			}
		}

		/// <summary>
		/// Returns false only when hidden table headers had to be shown and that failed; the
		/// failure's category and details are then copied into the result. hasWorkbookChanged2
		/// reports whether headers were shown.
		/// </summary>
		private bool AutoFilterCommand(ref CommandResult commandResult2, out bool hasWorkbookChanged2)
		{
			hasWorkbookChanged2 = false;
			var filter3 = targetWorksheet.GetAutoFilter(_range.Row, _range.Column, _range.Row2, _range.Column2, false, out var container);

			if (container != null && filter3 == null)
			{
				if (container is Table table && !table.ShowHeaders)
				{
					var result = table.ToggleHeaders();
					if (!result.Success)
					{
						commandResult2.Success = false;
						commandResult2.ActionCategory = result.Category;
						commandResult2._customData = result.Details;
						return false;
					}
					hasWorkbookChanged2 = true;
				}
			}

            return true;
		}

		#region Undo

		/// <summary>
		/// Copies each backup range from the working sheet to the same place on the backup sheet,
		/// then saves the filter and the row data. When findBackupRange is true, each range is
		/// first widened with FindBackupRange and the widened bounds are written back into
		/// _backupRange.
		/// </summary>
		private void CopyAutoFilterUndoState(AutoFilter autoFilter = null, bool findBackupRange = true)
        {
            Worksheet workingSheet = this.targetWorksheet;
            Worksheet backup = _backupSheet;
            Reference[] backupRange = _backupRange;
            // Sparkline groups and tables are left out of the cell copy.
            ManipulationOptions options = ManipulationOptions.All & ~ManipulationOptions.SparklineGroups &
                                          ~ManipulationOptions.Tables;
            if (backupRange != null)
            {
                for (int i = 0, count = backupRange.Length; i < count; i++)
                {
                    int row = backupRange[i].Row;
                    int column = backupRange[i].Column;
                    int rowCount = backupRange[i].RowCount;
                    int columnCount = backupRange[i].ColumnCount;
                    if (findBackupRange)
                    {
                        workingSheet.FindBackupRange(ref row, ref column, ref rowCount, ref columnCount, false, false, false);
                        // Row2 = row + rowCount - 1 keeps the end inclusive; for example, row 4
                        // with 10 rows ends at 13.
                        backupRange[i] = new Reference(row, column, row + rowCount - 1, column + columnCount - 1);
                    }

                    workingSheet.CopyInternal(row, column, row, column, rowCount, columnCount,
                        options, backup, false, GrapeCity.Spreadsheet.Worksheet.CopyType.ActualValues, PasteType.All);
                }
            }

            if (autoFilter != null)
            {
                // A sheet filter is rebuilt on the backup sheet over the same range, so Undo can
                // read it back as backupSheet.AutoFilter. A table filter is kept in _backup
                // instead, built against the backup sheet's hidden-row bitmap.
                if (autoFilter._container is Worksheet)
                {
                    AutoFilter filter = backup.CreateAutoFilter(autoFilter._rangeRef.Row, autoFilter._rangeRef.Column, autoFilter._rangeRef.Row2, autoFilter._rangeRef.Column2);
                    autoFilter.CopyTo(filter);
                }
                else if (autoFilter._container is Table)
                {
                    _backup = backup.WorkbookSet._factory.GetAutoFilter(autoFilter._container, autoFilter._rangeRef, backup._layoutManager._rowAxis._axisHiddenBitmap);

                    // Gives the copy an empty Sort to receive the source's sort during CopyTo.
                    if (autoFilter._sort != null)
                        _backup._sort = new Sort();
                    autoFilter.CopyTo(_backup);
                }
            }

            StyleUndoStates(workingSheet, backup);
        }

        /// <summary>
        /// Copies the rows of every backup range through CopyRows and expects _backupRange to be
        /// set. Undo calls it with the two sheets swapped.
        /// </summary>
        private void StyleUndoStates(Worksheet sheet, Worksheet backup)
        {
            Reference[] references = _backupRange;
            for (int i = 0, count = references.Length; i < count; i++)
            {
                CopyRows(sheet, references[i].Row, references[i].RowCount, backup, false);
            }
        }

        /// <summary>
        /// Pastes formatting only from the backup sheet back onto each range, then refreshes
        /// formulas that depend on the restored cells. The result reports success only if every
        /// copy succeeded.
        /// </summary>
        private CommandResult UndoStyleCommand(out ActionCategory[] a)
        {
            ManipulationOptions options = ManipulationOptions.All & ~ManipulationOptions.SparklineGroups &
                                          ~ManipulationOptions.Tables;
            Reference[] references = _backupRange;
            Worksheet backup = _backupSheet;
            Worksheet workingSheet = this.targetWorksheet;
            bool success = true;
            a = new ActionCategory[references.Length];
            ActionResult<object> result;
            for (int i = 0, count = references.Length; i < count; i++)
            {
                AdjustExpressionData data = default;
                data.IsTrackingDependentCells = true;
                result = backup.CopyInternal(references[i].Row, references[i].Column,
                        references[i].Row, references[i].Column, references[i].RowCount, references[i].ColumnCount,
                        options, ref data, workingSheet,
                        false, false, GrapeCity.Spreadsheet.Worksheet.CopyType.MergeFormattingOnly, null, null, null, PasteType.All, PasteSpecialOperation.None, true).Result;

                success &= result.Success;
                // Every backup range is passed, not just the current one, when updating
                // dependents.
                var listAtRange = new System.Collections.Generic.List<Reference[]>();
                listAtRange.Add(_backupRange.ToArray());
                data.RemoveDependentCells(references[i].Row, references[i].Column, references[i].RowCount,
                    references[i].ColumnCount);

                Command.UpdateDependentFormulas(null, this.targetWorksheet, null, listAtRange, ref data._dependentCells,
                    ref data._dependentObjects, ref data._dependentDefinedNames, data._dependentIdefinedNames);
                // Because success accumulates, once one copy fails every later category also stays
                // at its default.
                if (success)
                    a[i] = result.Category | ActionCategory.AutoFilter;
            }

            return success ? new CommandResult { Success = true, ActionCategory = ActionCategory.AutoFilter } : CommandResult.Failed;
        }

        protected internal override void SaveUndoStateCore()
        {
            Worksheet sheet = targetWorksheet;
            // A fresh workbook set with the same culture holds the backup. Its workbook and sheet
            // names match, and it has the same row and column counts, so copies land at identical
            // coordinates.
            WorkbookSet backupWorkbookSet = sheet._workbookSet._factory.GetWorkbookSet(sheet._workbookSet.Culture);
            _backupSheet = backupWorkbookSet._workbooks.Add(sheet._workbook.Name)._worksheets.Add(sheet.Name, -1, WorksheetType.Worksheet);
            _backupSheet.ColumnCount = sheet.ColumnCount;
            _backupSheet.RowCount = sheet.RowCount;
            _hasAutofilter = sheet.AutoFilter != null;

            if (_backupRange != null)
                CopyAutoFilterUndoState(_actions == AutoFilterActions.ReApply ? null : GetAutoFilter(), false);
        }

        protected internal override CommandResult BeforeExecute(bool redo)
        {
            AutoFilter backupFilter = GetAutoFilter();
            AutoFilterActions action = _actions;
            // For filter-by-cell with no filter given, the filter is looked up with the flag set
            // to true, and its owner's names are recorded so later lookups find it.
            if (_autoFilter == null && action == AutoFilterActions.FilterByCell)
            {
                backupFilter = ResolveTargetRanges(true);
                SetContainerName(backupFilter);
            }

            bool hasTableHeader = false;
            // When hasTableHeader is true, the ranges are not widened by FindBackupRange below.
            // ReApply never widens; Toggle, Replace and Clear always widen a set range; the
            // remaining actions widen only when a filter was found.
            if (action == AutoFilterActions.ReApply)
            {
                hasTableHeader = true;
            }

            // Every action except Clear drops the first row of an existing filter's range from the
            // backup in the last branch below.
            bool applyDataValid = action != AutoFilterActions.Clear;
            if (action == AutoFilterActions.Toggle)
            {
                if (backupFilter != null)
                {
                    // Toggle with a filter saves the filter's range; without one,
                    // ResolveTargetRanges saves the target range.
                    _backupRange = new Reference[] {
                    new Reference(backupFilter._rangeRef.Row, backupFilter._rangeRef.Column, backupFilter._rangeRef.Row2, backupFilter._rangeRef.Column2) };
                }
                else
                {
                    ResolveTargetRanges(false);
                }
            }
            else if (action == AutoFilterActions.Replace)
            {
                if (backupFilter != null)
                {
                    // Replace saves the table's or filter's range, plus the target range when the
                    // two do not overlap.
                    if (backupFilter._rangeRef.Overlaps(_range.Row, _range.Column, _range.Row2, _range.Column2))
                    {
                        _backupRange = new Reference[] { backupFilter._container is Table t ? t._rangeRef : backupFilter._rangeRef };
                    }
                    else
                    {
                        _backupRange = new Reference[] { backupFilter._container is Table t ? t._rangeRef : backupFilter._rangeRef, _range };
                    }
                }
                else
                {
                    int rng0Row = _range.Row;
                    int rng0Column = _range.Column;
                    int rng0RowCount = _range.RowCount;
                    int rng0ColumnCount = _range.ColumnCount;
                    AutoFilter filter3 = targetWorksheet.GetAutoFilter(_range.Row, _range.Column, _range.Row2, _range.Column2, false, out IAutoFilterOwner container3);
                    if (container3 != null && filter3 == null)
                    {
                        if (container3 is Table table && !table.ShowHeaders)
                        {
                            // For a target in a table with hidden headers and no filter, the saved
                            // range starts one row higher (unless it is already at row 0) and runs
                            // to the sheet's last row. For example, target row 10 on a 1000-row
                            // sheet saves rows 9 to 999.
                            rng0Row = _range.Row > 0 ? _range.Row - 1 : _range.Row;
                            rng0Column = _range.Column;
                            rng0RowCount = targetWorksheet.RowCount - rng0Row;
                        }
                    }

                    _backupRange = new Reference[] { new Reference(rng0Row, rng0Column, rng0Row + rng0RowCount - 1, rng0Column + rng0ColumnCount - 1) };
                }
            }
            else
            {
                if (action != AutoFilterActions.ReApply && action != AutoFilterActions.Clear)
                    hasTableHeader = backupFilter == null;

                if (backupFilter != null)
                {
                    Reference range = backupFilter._container is Table t ? t._rangeRef : backupFilter._rangeRef;
                    if (applyDataValid && range.Row >= 0)
                        range.Row++;
                    _backupRange = new Reference[] { range };
                }
            }

            Reference[] references = _backupRange;
            if (!hasTableHeader && references != null)
            {
                for (int i = 0, count = references.Length; i < count; i++)
                {
                    int row = references[i].Row;
                    int column = references[i].Column;
                    int rowCount = references[i].RowCount;
                    int columnCount = references[i].ColumnCount;
                    targetWorksheet.FindBackupRange(ref row, ref column, ref rowCount, ref columnCount, false, false, false);
                    _backupRange[i] = new Reference(row, column, row + rowCount - 1, column + columnCount - 1);
                }
            }

            return base.BeforeExecute(redo);
        }

        /// <summary>
        /// Applies the same range rule as the Replace branch, stores the result in _backupRange and
        /// returns the filter found, which may be null. setAutoFilter is passed straight to the
        /// sheet lookup.
        /// </summary>
        private protected AutoFilter ResolveTargetRanges(bool setAutoFilter = false)
        {
            int rng0Row = _range.Row;
            int rng0Column = _range.Column;
            int rng0RowCount = _range.RowCount;
            int rng0ColumnCount = _range.ColumnCount;
            AutoFilter filter3 = targetWorksheet.GetAutoFilter(_range.Row, _range.Column, _range.Row2, _range.Column2, setAutoFilter, out IAutoFilterOwner container3);
            if (container3 != null && filter3 == null)
            {
                if (container3 is Table table && !table.ShowHeaders)
                {
                    rng0Row = _range.Row > 0 ? _range.Row - 1 : _range.Row;
                    rng0Column = _range.Column;
                    rng0RowCount = targetWorksheet.RowCount - rng0Row;
                }
            }

            _backupRange = new Reference[] { new Reference(rng0Row, rng0Column, rng0Row + rng0RowCount - 1, rng0Column + rng0ColumnCount - 1) };
            return filter3;
        }

        /// <summary>
        /// Restores the sheet filter, cells, table filter and rows from the backup. It then removes
        /// a filter that filter-by-cell created, repaints each saved range and raises the filter
        /// event.
        /// </summary>
        public override CommandResult Undo(bool fireEvent)
        {
            Worksheet sheet = targetWorksheet;
            Worksheet backupSheet = _backupSheet;
            WorkbookSet workbookSet = sheet.WorkbookSet;
            AutoFilter oldAutoFilter = backupSheet.AutoFilter;
            AutoFilter currentAutoFilter = sheet.AutoFilter;
            UIManager manager = workbookSet._uiManager;
            // A filter copied to the backup sheet replaces whatever filter the sheet now has. With
            // no copy and no sheet filter before the command, any current filter is deleted,
            // except for ReApply.
            if (oldAutoFilter != null)
            {
                if (currentAutoFilter != null)
                    currentAutoFilter.Delete(false);

                AutoFilter autFilter = sheet.CreateAutoFilter(oldAutoFilter._rangeRef.Row, oldAutoFilter._rangeRef.Column, oldAutoFilter._rangeRef.Row2, oldAutoFilter._rangeRef.Column2);
                oldAutoFilter.CopyTo(autFilter);
                manager?.QueueInvalidate(sheet, oldAutoFilter._rangeRef.Row, oldAutoFilter._rangeRef.Column, oldAutoFilter._rangeRef.Row, oldAutoFilter._rangeRef.Column2, ActionCategory.AutoFilter | ActionCategory.Layout, null);
            }
            else if (!_hasAutofilter && _actions != AutoFilterActions.ReApply)
            {
                if (currentAutoFilter != null)
                {
                    currentAutoFilter.Delete(false);
                    manager?.QueueInvalidate(sheet, currentAutoFilter._rangeRef.Row, currentAutoFilter._rangeRef.Column, currentAutoFilter._rangeRef.Row, currentAutoFilter._rangeRef.Column2, ActionCategory.AutoFilter, null);
                }
            }

            ActionCategory[] cats;
            var result = UndoStyleCommand(out cats);
            // For table filters, the saved copy is written into the table's filter, which is
            // created if missing and otherwise cleared first. With no saved copy, the table's
            // filter is removed.
            if (_actions != AutoFilterActions.ReApply && _sheetName != null && _type == ActionObserverType.Table)
            {
                Table t = sheet.Tables[_sheetName];
                AutoFilter tableAutoFilter = t.AutoFilter;
                if (_backup != null)
                {
                    if (tableAutoFilter == null)
                    {
                        tableAutoFilter = t.CreateAutoFilter(sheet);
                    }
                    else
                    {
                        tableAutoFilter.ClearInternal(true, false);
                    }

                    _backup.CopyTo(tableAutoFilter);
                }
                else
                {
                    if (tableAutoFilter != null)
                        tableAutoFilter.Delete();
                }
            }

            StyleUndoStates(backupSheet, sheet);
            // Filter-by-cell that started without a filter removes the one it made and hides the
            // headers it showed.
            if (_autoFilter == null && _actions == AutoFilterActions.FilterByCell)
            {
                AutoFilter filter = GetAutoFilter();
                ClearFilter(filter);
                filter.Delete();
                if (_headerVisible)
                {
                    Table t = (Table)filter.Container;
                    t.ShowHeaders = false;
                }
            }

            Reference[] references = _backupRange;
            // Each saved range is repainted with the category UndoStyleCommand recorded at the
            // same index.
            for (int i = 0, count = references.Length; i < count; i++)
            {
                manager?.QueueInvalidate(sheet, references[i].Row, references[i].Column,
                    references[i].Row2, references[i].Column2, cats[i], null);
            }
            manager?.ResumeDataChanged(false, true, false);
            if (manager != null)
                FireFilterEvent(manager);

            return result;
        }

        private void FireFilterEvent(UIManager manager)
        {
            if (manager.ShouldFireStateChanged())
            {
                var st = new WorksheetStateEventArgs
                {
                    Filter = true
                };
                manager.OnStateChanged(st);
            }
        }

        #endregion
        #region shortcut methods - FilterBy

        public static FilterCommand FilterBy(AutoFilter autoFilter, Worksheet worksheet, Reference range, Fill fill)
        {
            // Column is the active cell's offset from the filter's first column, or from the
            // range's first column when there is no filter. For example, active column 7 and first
            // column 4 give 3.
            int column = autoFilter != null ? worksheet.ActiveCell.Column - autoFilter.Range.Column : worksheet.ActiveCell.Column - range.Column;
            return new FilterCommand(autoFilter, column, AutoFilterActions.FilterByCell, fill, AutoFilterOperator.FilterCellColor, null, worksheet, range);
        }

        public static FilterCommand FilterBy(AutoFilter autoFilter, Worksheet worksheet, Reference range, Color fontColor)
        {
            int column = autoFilter != null ? worksheet.ActiveCell.Column - autoFilter.Range.Column : worksheet.ActiveCell.Column - range.Column;
            return new FilterCommand(autoFilter, column, AutoFilterActions.FilterByCell, fontColor, AutoFilterOperator.FilterFontColor, null, worksheet, range);
        }

        public static FilterCommand FilterBy(AutoFilter autoFilter, Worksheet worksheet, Reference range, CfIcon icon)
        {
            int column = autoFilter != null ? worksheet.ActiveCell.Column - autoFilter.Range.Column : worksheet.ActiveCell.Column - range.Column;
            return new FilterCommand(autoFilter, column, AutoFilterActions.FilterByCell, icon, AutoFilterOperator.FilterIcon, null, worksheet, range);
        }

        public static FilterCommand FilterBy(AutoFilter autoFilter, Worksheet worksheet, Reference range, string value)
        {
            int column = autoFilter != null ? worksheet.ActiveCell.Column - autoFilter.Range.Column : worksheet.ActiveCell.Column - range.Column;
            // A single text value becomes a one-item value list for FilterValues.
            return new FilterCommand(autoFilter, column, AutoFilterActions.FilterByCell, new[] { value }, AutoFilterOperator.FilterValues, null, worksheet, range);
        }

        #endregion
    }
}
