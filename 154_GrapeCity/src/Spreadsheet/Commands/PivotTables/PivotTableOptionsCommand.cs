using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Printing;
using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet.Commands.PivotTables
{
    using GrapeCity.Spreadsheet.PivotTables;
    /// <summary>
    /// Represents pivot table options property changes.
    /// </summary>
    public class PivotTableOptionsCommand : PivotTableCommand
    {
        string _text;

        bool? _mergeLabels;
        string _name;
        int? _compactRowIndent;
        Order? _pageFieldOrder;
        int? _pageFieldWrapCount;
        bool? _displayErrorString;
        string _errorString;
        bool? _displayNullString;

        string _nullString;
        bool? _hasAutoFormat;
        bool? _colGrand;
        bool? _rowGrand;
        bool? _rowsColumnsGrand;
        bool? _allowMultipleFilters;
        bool? _showDrillIndicators;
        bool? _displayFieldCaptions;
        bool? _fieldListSortAscending;
        bool? _printDrillIndicators;
        bool? _refreshOnFileOpen;
        string _summary;
        string _alternativeText;
        bool? _hideSubtotals;
        bool? _showSubtotalsAtTop;
        bool? _insertBlankLine;
        bool? _showValuesRow;
        LayoutRowType? _rowAxisLayout;
        bool? _repeatAllLabels;

        /// <summary>
        /// Detached copy of the table-level settings taken before execution, restored by Undo
        /// through CopyTable.
        /// </summary>
        SpreadsheetPivotTable _oldTable; //old table for undo

        PivotField[] _oldFields;
        /// <summary>
        /// Set only when the command turns AllowMultipleFilters off, and null otherwise.
        /// </summary>
        DynamicArray<PivotFilter> _oldFilters; //old filters for undo

        /// <summary>
        /// Set only by the static factory methods. Any non-null value means "invert the current
        /// style flag".
        /// </summary>
        bool? _toggleRowHeaders;
        bool? _toggleColumnHeaders;
        bool? _toggleRowStripes;
        bool? _toggleColumnStripes;

        /// <summary>
        /// Gets or sets whether to merge item labels.
        /// </summary>
        public bool? MergeLabels
        {
            get { return _mergeLabels; }
            set { _mergeLabels = value; }
        }

        /// <summary>
        /// Gets or sets the name of pivot table.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Gets or sets the number of characters that represents each level of indentation for the outline-style layout.
        /// </summary>
        public int? CompactRowIndent
        {
            get { return _compactRowIndent; }
            set { _compactRowIndent = value; }
        }

        /// <summary>
        /// Gets or sets the page field order.
        /// </summary>
        public Order? PageFieldOrder
        {
            get { return _pageFieldOrder; }
            set { _pageFieldOrder = value; }
        }

        /// <summary>
        /// Gets or sets the number of page fields before wrapping.
        /// </summary>
        public int? PageFieldWrapCount
        {
            get { return _pageFieldWrapCount; }
            set { _pageFieldWrapCount = value; }
        }

        /// <summary>
        /// Gets or sets whether to display error string.
        /// </summary>
        public bool? DisplayErrorString
        {
            get { return _displayErrorString; }
            set { _displayErrorString = value; }
        }

        /// <summary>
        /// Gets or sets the string to display for errors.
        /// </summary>
        public string ErrorString
        {
            get { return _errorString; }
            set { _errorString = value; }
        }

        /// <summary>
        /// Gets or sets whether to display null string.
        /// </summary>
        public bool? DisplayNullString
        {
            get { return _displayNullString; }
            set { _displayNullString = value; }
        }

        /// <summary>
        /// Gets or sets the string to display for null values.
        /// </summary>
        public string NullString
        {
            get { return _nullString; }
            set { _nullString = value; }
        }

        /// <summary>
        /// Gets or sets whether to has auto formatting.
        /// </summary>
        public bool? HasAutoFormat
        {
            get { return _hasAutoFormat; }
            set { _hasAutoFormat = value; }
        }

        /// <summary>
        /// Gets or sets whether to show column grand totals.
        /// </summary>
        public bool? ColGrand
        {
            get { return _colGrand; }
            set { _colGrand = value; }
        }

        /// <summary>
        /// Gets or sets whether to show row grand totals.
        /// </summary>
        public bool? RowGrand
        {
            get { return _rowGrand; }
            set { _rowGrand = value; }
        }

        /// <summary>
        /// Gets or sets whether to show row and column grand totals.
        /// </summary>
        public bool? RowsColumnsGrand
        {
            get { return _rowsColumnsGrand; }
            set { _rowsColumnsGrand = value; }
        }

        /// <summary>
        /// Gets or sets whether to allow multiple filters per field.
        /// </summary>
        public bool? AllowMultipleFilters
        {
            get { return _allowMultipleFilters; }
            set { _allowMultipleFilters = value; }
        }

        /// <summary>
        /// Gets or sets whether to show drill indicators on a compact or outline layout.
        /// </summary>
        public bool? ShowDrillIndicators
        {
            get { return _showDrillIndicators; }
            set { _showDrillIndicators = value; }
        }

        /// <summary>
        /// Gets or sets whether to display header row or column.
        /// </summary>
        public bool? DisplayFieldCaptions
        {
            get { return _displayFieldCaptions; }
            set { _displayFieldCaptions = value; }
        }

        /// <summary>
        /// Gets or sets whether to sort a field list ascending.
        /// </summary>
        public bool? FieldListSortAscending
        {
            get { return _fieldListSortAscending; }
            set { _fieldListSortAscending = value; }
        }

        /// <summary>
        /// Gets or sets whether to print expand and collapse buttons.
        /// </summary>
        public bool? PrintDrillIndicators
        {
            get { return _printDrillIndicators; }
            set { _printDrillIndicators = value; }
        }

        /// <summary>
        /// Gets or sets whether to refresh data when opening the file.
        /// </summary>
        public bool? RefreshOnFileOpen
        {
            get { return _refreshOnFileOpen; }
            set { _refreshOnFileOpen = value; }
        }

        /// <summary>
        /// Gets or sets a summary description of the pivot table for use in alt text.
        /// </summary>
        public string Summary
        {
            get { return _summary; }
            set { _summary = value; }
        }

        /// <summary>
        /// Gets or sets alt text of the pivot table.
        /// </summary>
        public string AlternativeText
        {
            get { return _alternativeText; }
            set { _alternativeText = value; }
        }

        /// <summary>
        /// Gets or sets whether to hide subtotals.
        /// </summary>
        public bool? HideSubtotals
        {
            get { return _hideSubtotals; }
            set { _hideSubtotals = value; }
        }

        /// <summary>
        /// Gets or sets whether to show subtotals at the top of each group or at the bottom.
        /// </summary>
        /// <remarks>Use this property and HideSubtotals property with false value to commit this property.</remarks>
        public bool? ShowSubtotalsAtTop
        {
            get { return _showSubtotalsAtTop; }
            set { _showSubtotalsAtTop = value; }
        }

        /// <summary>
        /// Gets or sets whether to insert blank line after Items in field.
        /// </summary>
        public bool? InsertBlankLine
        {
            get { return _insertBlankLine; }
            set { _insertBlankLine = value; }
        }

        /// <summary>
        /// Gets or sets whether to display values row when the pivot table contains multiple values fields.
        /// </summary>
        public bool? ShowValuesRow
        {
            get { return _showValuesRow; }
            set { _showValuesRow = value; }
        }

        /// <summary>
        /// Gets or sets 'Show in Tabular Form' flag.
        /// </summary>
        public LayoutRowType? RowAxisLayout
        {
            get { return _rowAxisLayout; }
            set { _rowAxisLayout = value; }
        }

        /// <summary>
        /// Gets or sets whether repeat item labels.
        /// </summary>
        public bool? RepeatAllLabels
        {
            get { return _repeatAllLabels; }
            set { _repeatAllLabels = value; }
        }

        /// <summary>
        /// Internal, so instances come from within the library or from the style-toggle factory
        /// methods.
        /// </summary>
        internal PivotTableOptionsCommand(IPivotTable pivotTable)
            : base(pivotTable)
        {
        }

        /// <summary>
        /// Display the formatting for the first row in the style.
        /// </summary>
        /// <param name="pivotTable">The pivot table.</param>
        /// <returns>Command instance.</returns>
        public static PivotTableOptionsCommand ToggleTableStyleRowHeaders(IPivotTable pivotTable)
            => new PivotTableOptionsCommand(pivotTable) { _toggleRowHeaders = true };

        /// <summary>
        /// Display the formatting for the first column in the style.
        /// </summary>
        /// <param name="pivotTable">The pivot table.</param>
        /// <returns>Command instance.</returns>
        public static PivotTableOptionsCommand ToggleTableStyleColumnHeaders(IPivotTable pivotTable)
            => new PivotTableOptionsCommand(pivotTable) { _toggleColumnHeaders = true };

        /// <summary>
        /// Display the banded formatting for the rows in the style. 
        /// </summary>
        /// <param name="pivotTable">The pivot table.</param>
        /// <returns>Command instance.</returns>
        public static PivotTableOptionsCommand ToggleTableStyleBannedRow(IPivotTable pivotTable)
            => new PivotTableOptionsCommand(pivotTable) { _toggleRowStripes = true };

        /// <summary>
        /// Display the banded formatting for the columns in the style.
        /// </summary>
        /// <param name="pivotTable">The pivot table.</param>
        /// <returns>Command instance.</returns>
        public static PivotTableOptionsCommand ToggleTableStyleBannedColumn(IPivotTable pivotTable)
            => new PivotTableOptionsCommand(pivotTable) { _toggleColumnStripes = true };

        /// <summary>
        /// Rejects the command before any undo state is saved when a new name is given and the
        /// worksheet's pivot table collection refuses it. The collection's message travels back in
        /// the failed result's custom data.
        /// </summary>
        protected internal override CommandResult BeforeExecute(bool redo)
        {
            var p = PivotTable as SpreadsheetPivotTable;
            string message;
            // A null Name means "leave the name unchanged", so no validation is done.
            if (Name != null && !p.Worksheet.PivotTables.IsValid(p._name, Name, out message))
            {
                var commandResult = CommandResult.Failed;
                commandResult._customData = message;
                return commandResult;
            }       
            return base.BeforeExecute(redo);
        }

        /// <summary>
        /// Snapshots everything Undo needs before ExecuteCore mutates the table. The snapshot goes
        /// into a detached SpreadsheetPivotTable on the same worksheet, plus a clone of each field
        /// against its own cache field.
        /// </summary>
        protected internal override void SaveUndoStateCore()
        {
            var p = PivotTable as SpreadsheetPivotTable;
            _oldTable = new SpreadsheetPivotTable(p.Worksheet);
            CopyTable(p, _oldTable);

            // Filters are snapshotted only when this command disables multiple filters. Turning
            // them off can drop filters, and Undo re-adds exactly this set.
            if (AllowMultipleFilters.HasValue)
            {
                if (!AllowMultipleFilters.Value)
                    _oldFilters = p.Filters.Clone();
            }

            // The field snapshot is taken on every execution, since subtotal, blank-line, layout
            // and repeat-label changes act on fields rather than on table options.
            var fieldCount = p.FieldCount;
            _oldFields = new PivotField[fieldCount];
            for (var i = 0; i < fieldCount; i++)
            {
                var pivotField = p.PivotFields[i];
                _oldFields[i] = pivotField.CloneInternal(pivotField.CacheField);
            }
        }

        /// <summary>
        /// Every nullable option means "apply only if set". A null or unset value leaves that
        /// setting untouched, so one command can carry any subset of options.
        /// </summary>
        protected internal override void ExecuteCore(ref CommandResult commandResult, bool redo)
        {
            SpreadsheetPivotTable p = (SpreadsheetPivotTable)PivotTable;
            
            // Content-affecting changes need a full notify. Style-only toggles need just a repaint
            // of the table range. The flags choose between the two at the end.
            bool needRefreshCalcOrder = false;
            bool needRefreshStyle = false;

            // Name was already validated in BeforeExecute. The rename goes through the collection
            // so its lookup by name stays consistent with _name.
            if (Name != null)
                p.Worksheet.PivotTables.UpdatePivotTableName(p._name, Name, out _);

            // The category stays General unless a style toggle adds Border, and it is used only
            // for the style-only repaint.
            var category = ActionCategory.General;
            if (MergeLabels.HasValue)
            {
                needRefreshCalcOrder = true;
                p.SetOptionsInternal(PivotTableOptions.MergeItem, MergeLabels.Value);
            }
            if (CompactRowIndent.HasValue)
            {
                needRefreshCalcOrder = true;
                p.IndentCharacters = CompactRowIndent.Value;
            }
            if (PageFieldOrder.HasValue)
            {
                needRefreshCalcOrder = true;
                p.SetOptionsInternal(PivotTableOptions.PageOverThenDown, PageFieldOrder.Value == Printing.Order.OverThenDown);
            }
            if (PageFieldWrapCount.HasValue)
            {
                needRefreshCalcOrder = true;
                p.PageFieldWrapCount = PageFieldWrapCount.Value;
            }
            if (DisplayErrorString.HasValue)
            {
                needRefreshCalcOrder = true;
                p.SetOptionsInternal(PivotTableOptions.ShowError, DisplayErrorString.Value);
            }
            if (ErrorString != null)
            {
                needRefreshCalcOrder = true;
                p.ErrorCaption = ErrorString;
            }
            if (DisplayNullString.HasValue)
            {
                needRefreshCalcOrder = true;
                p.SetOptionsInternal(PivotTableOptions.ShowMissing, DisplayNullString.Value);
            }
            if (NullString != null)
            {
                needRefreshCalcOrder = true;
                p.MissingCaption = NullString;
            }
            if (HasAutoFormat.HasValue)
            {
                needRefreshCalcOrder = true;
                p.SetOptionsInternal(PivotTableOptions.UseAutoFormatting, HasAutoFormat.Value);
            }
            if (ColGrand.HasValue)
            {
                needRefreshCalcOrder = true;
                p.SetOptionsInternal(PivotTableOptions.RowGrandTotals, ColGrand.Value);
            }
            if (RowGrand.HasValue)
            {
                needRefreshCalcOrder = true;
                p.SetOptionsInternal(PivotTableOptions.ColGrandTotals, RowGrand.Value);
            }
            // Sets both grand-total flags together and is applied after ColGrand and RowGrand, so
            // it wins when combined with them.
            if (RowsColumnsGrand.HasValue)
            {
                needRefreshCalcOrder = true;
                p.SetOptionsInternal(PivotTableOptions.ColGrandTotals, RowsColumnsGrand.Value);
                p.SetOptionsInternal(PivotTableOptions.RowGrandTotals, RowsColumnsGrand.Value);
            }
            // The cast reaches the interface implementation of AllowMultipleFilters rather than
            // any member on the concrete type.
            if (AllowMultipleFilters.HasValue)
            {
                needRefreshCalcOrder = true;
                ((IPivotTable)p).AllowMultipleFilters = AllowMultipleFilters.Value;
            }
            if (ShowDrillIndicators.HasValue)
            {
                needRefreshCalcOrder = true;
                p.SetOptionsInternal(PivotTableOptions.ShowDrill, ShowDrillIndicators.Value);
            }
            if (DisplayFieldCaptions.HasValue)
            {
                needRefreshCalcOrder = true;
                p.ShowHeaders = DisplayFieldCaptions.Value;
            }
            // The stored option is inverted: showing the values row clears HideValuesRow.
            if (ShowValuesRow.HasValue)
            {
                needRefreshCalcOrder = true;
                p.SetOptionsInternal(PivotTableOptions.HideValuesRow, !ShowValuesRow.Value);
            }
            if (FieldListSortAscending.HasValue)
            {
                needRefreshCalcOrder = true;
                p.SetOptionsInternal(PivotTableOptions.FieldListSortAscending, FieldListSortAscending.Value);
            }
            // Print drill and refresh-on-open do not affect the laid-out cells, so they do not
            // request a recalculation refresh.
            if (PrintDrillIndicators.HasValue)
            {
                p.SetOptionsInternal(PivotTableOptions.PrintDrill, PrintDrillIndicators.Value);
            }
            // This flag is stored on the shared pivot cache, not on the table, so CopyTable does
            // not cover it.
            if (RefreshOnFileOpen.HasValue)
            {
                p.PivotCache.SetOptions(PivotCacheDefinitionOptions.RefreshOnLoad, RefreshOnFileOpen.Value);
            }
            if (Summary != null)
            {
                p._altTextSummary = Summary;
            }
            if (AlternativeText != null)
            {
                p._altText = AlternativeText;
            }
            // Hiding subtotals also clears the default that would enable subtotals for fields
            // added later, then hides them on existing fields.
            if (HideSubtotals.HasValue)
            {
                needRefreshCalcOrder = true;
                p.Options &= ~PivotTableOptions.EnabledSubtotalsDefault;
                p.HideSubtotals();
            }
            // Setting a location turns subtotals back on by default, and the top/bottom default
            // follows the same value. Example: false sets EnabledSubtotalsDefault, clears
            // SubtotalsOnTopDefault and sets location Bottom.
            if (ShowSubtotalsAtTop.HasValue)
            {
                p.Options |= PivotTableOptions.EnabledSubtotalsDefault;
                if (ShowSubtotalsAtTop.Value)
                    p.Options |= PivotTableOptions.SubtotalsOnTopDefault;
                else
                    p.Options &= ~PivotTableOptions.SubtotalsOnTopDefault;

                needRefreshCalcOrder = true;
                p.SubtotalLocation = ShowSubtotalsAtTop.Value ? SubtotalLocationType.Top : SubtotalLocationType.Bottom;
            }

            // The default flag keeps fields added later in line with the blank-line choice, while
            // InsertBlankLine applies it to current fields.
            if (InsertBlankLine.HasValue)
            {
                if (InsertBlankLine.Value)
                    p.Options |= PivotTableOptions.InsertBlankRowDefault;
                else
                    p.Options &= ~PivotTableOptions.InsertBlankRowDefault;
                needRefreshCalcOrder = true;
                p.InsertBlankLine(InsertBlankLine.Value);
            }
            if (RowAxisLayout.HasValue)
            {
                needRefreshCalcOrder = true;
                p.SetRowAxisLayout(RowAxisLayout.Value);
            }
            if (RepeatAllLabels.HasValue)
            {
                needRefreshCalcOrder = true;
                p.SetRepeatLabels(RepeatAllLabels.Value);
            }
            // Toggle fields are only ever set to true by the factory methods. Presence means "flip
            // the current style flag", so running the command twice restores the original look.
            if (_toggleRowHeaders != null)
            {
                needRefreshStyle = true;
                p._pivotTableStyle.ShowRowHeaders = !p._pivotTableStyle.ShowRowHeaders;
                category |= ActionCategory.Border;
            }
            if (_toggleColumnHeaders != null)
            {
                needRefreshStyle = true;
                p._pivotTableStyle.ShowColumnHeaders = !p._pivotTableStyle.ShowColumnHeaders;
                category |= ActionCategory.Border;
            }
            if (_toggleRowStripes != null)
            {
                needRefreshStyle = true;
                p._pivotTableStyle.ShowRowStripes = !p._pivotTableStyle.ShowRowStripes;
                category |= ActionCategory.Border;
            }
            if (_toggleColumnStripes != null)
            {
                needRefreshStyle = true;
                p._pivotTableStyle.ShowColumnStripes = !p._pivotTableStyle.ShowColumnStripes;
                category |= ActionCategory.Border;
            }

            // A content refresh takes priority. The range-only repaint is used only when the
            // command changed nothing but style toggles.
            if (needRefreshCalcOrder)
                p.NotifyUI(false);
            else if (needRefreshStyle)
            {
                var range = p.GetTableRange();
                p.Worksheet.RefreshUI(ref range, category, this);
            }

            OnStateChanged();
        }

        /// <summary>
        /// History text is picked by the first matching group, in this order. A command setting
        /// both subtotal and grand-total options is described as a field change.
        /// </summary>
        public override string ToString()
        {
            if (HideSubtotals != null || ShowSubtotalsAtTop != null || InsertBlankLine != null)
                return Localization.Localizer.ResourceStrings.GetLocalizedText("Action.Description.PivotTable.PivotTableField", null);
            if (ColGrand != null || RowGrand != null || RowsColumnsGrand != null)
                return Localization.Localizer.ResourceStrings.GetLocalizedText("Action.Description.PivotTable.PivotTableOptions", null);
            if (RowAxisLayout != null)
                return Localization.Localizer.ResourceStrings.GetLocalizedText("Action.Description.PivotTable.Rowlayout", null);
            // The description depends on the direction of the change, not just on whether it was
            // set.
            if (RepeatAllLabels != null)
            {
                if ((bool)RepeatAllLabels)
                    return Localization.Localizer.ResourceStrings.GetLocalizedText("Action.Description.PivotTable.PivotTableRepeatAllLabels", null);
                else
                    return Localization.Localizer.ResourceStrings.GetLocalizedText("Action.Description.PivotTable.PivotTableDoNotRepeatLabels", null);
            }

            if (_toggleRowHeaders != null || _toggleColumnHeaders != null || _toggleRowStripes != null || _toggleColumnStripes != null)
                return Localization.Localizer.ResourceStrings.GetLocalizedText("Action.Description.PivotTable.ModifyTableStyleLayout", null);
            // Fallback for every other option, including rename and alt text.
            return Localization.Localizer.ResourceStrings.GetLocalizedText("Action.Description.PivotTable.PivotTableOptions", null);
        }

        /// <summary>
        /// Restores the settings captured by SaveUndoStateCore, then the per-field state, then any
        /// filters. The table-level copy runs first so that the fields and filters are reapplied
        /// onto the restored options.
        /// </summary>
        public override CommandResult Undo(bool fireEvent = true)
        {
            var pivotTable = PivotTable as SpreadsheetPivotTable;
            if (Name != null)
                pivotTable.Worksheet.PivotTables.UpdatePivotTableName(pivotTable._name, _oldTable._name, out _);
            CopyTable(_oldTable, pivotTable);

            if (RefreshOnFileOpen.HasValue)
            {
                pivotTable.PivotCache.SetOptions(PivotCacheDefinitionOptions.RefreshOnLoad, !RefreshOnFileOpen.Value);
            }

            // _oldFields is null only if SaveUndoStateCore never ran. The loop indexes PivotFields
            // by position, so it expects the table to have at least as many fields as when the
            // snapshot was taken.
            if (_oldFields != null)
            {
                for (var i = 0; i < _oldFields.Length; i++)
                {
                    var pivotField = pivotTable.PivotFields[i];
                    _oldFields[i].CopyTo(pivotField);
                }
            }

            // Filters are put back only when this command turned AllowMultipleFilters off, because
            // that is the only case in which SaveUndoStateCore cloned them. An empty snapshot adds
            // nothing.
            if (AllowMultipleFilters.HasValue)
            {
                if (!AllowMultipleFilters.Value && _oldFilters._size > 0)
                {
                    // Only the first _size entries of the inner array hold filters. Each one is
                    // re-added with index -1.
                    for (var i = 0; i < _oldFilters._size; i++)
                    {
                        var item = _oldFilters._innerArray[i];
                        pivotTable.AddFilterCore(ref item, -1);
                    }
                }
            }

            // A single UI refresh after all restores, whichever options were changed.
            pivotTable.NotifyUI(false);
            OnStateChanged();
            // The base undo runs last, after the table is back in its previous state.
            return base.Undo(fireEvent);
        }

        /// <summary>
        /// Notifies the UI only when a UI manager exists and allows the event. The event marks the
        /// pivot table part as changed only for style toggles, while the field part is always
        /// marked.
        /// </summary>
        internal override void OnStateChanged()
        {
            UI.UIManager uiManager = targetWorksheet.WorkbookSet._uiManager;
            bool flag = uiManager != null && uiManager.ShouldFireStateChanged();
            if (flag)
            {
                UI.PivotTableStateEventArgs e = new UI.PivotTableStateEventArgs();
                e.PivotField = true;
                e.PivotTable = (this._toggleColumnHeaders != null || this._toggleRowHeaders != null || this._toggleColumnStripes != null || this._toggleRowStripes != null);
                base._workbook.WorkbookSet.UIManager.OnStateChanged(e);
            }
        }

        /// <summary>
        /// Shared by snapshot and undo, so any table-level setting that ExecuteCore changes must
        /// also be copied here or Undo will not restore it. The refresh-on-open flag lives on the
        /// pivot cache and is handled separately in Undo.
        /// </summary>
        private void CopyTable(SpreadsheetPivotTable from, SpreadsheetPivotTable to)
        {
            to.Options = from.Options;
            to.PageFieldWrapCount = from.PageFieldWrapCount;
            to.IndentCharacters = from.IndentCharacters;
            to.ErrorCaption = from.ErrorCaption;
            to.MissingCaption = from.MissingCaption;
            to._altText = from._altText;
            to._altTextSummary = from._altTextSummary;
            to._name = from._name;
            to.ShowHeaders = from.ShowHeaders;
            to._pivotTableStyle = from._pivotTableStyle;
            // Layout goes through SetRowAxisLayout rather than a field assignment, and it comes
            // after Options are copied.
            to.SetRowAxisLayout(from.RowAxisLayout);
        }
    }
}
