/*
 * A single undoable command that changes the row and column layout of a worksheet: resizing,
 * hiding and unhiding, auto-fitting, outline grouping, page breaks, default column width and
 * pinned rows or columns. Constructors and static factories choose one action and store its
 * targets, either as a plain range array or as a list of range arrays paired with a size.
 * ExecuteCoreInternal dispatches on the action, then sends visibility notifications for the
 * affected axes, returns a Scroll result on redo and raises a state-changed event when the UI
 * manager asks for one. Undo reads only what SaveUndoStateCore stored: an old page break, an old
 * default width, or a detached LayoutManager holding copies of the affected axis data plus the
 * pane start indexes. SaveUndoStateCore must therefore have run before Undo is called. A null axis
 * flag means both rows and columns.
 */
using GrapeCity.Spreadsheet.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.Spreadsheet.Localization;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.API;

namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>
    /// Each instance holds exactly one action, so most fields are used by only one or two actions
    /// and stay at their defaults otherwise. The attribute hides the type from editor member lists
    /// but does not limit who can call it.
    /// </summary>
    [EditorBrowsable( EditorBrowsableState.Never )]
    public class RowColumnActionsCommand : Command
    {
        #region Execute

        #region Fields

        /// <summary>
        /// True targets columns, false targets rows, and null targets both axes. This flag drives
        /// the notification flags in ExecuteCoreInternal, the axes handled by DoHide, and the data
        /// that undo saves and restores.
        /// </summary>
        private bool? _isColumn = null;
        /// <summary>
        /// Every constructor overwrites this value, so the PageBreak default never survives
        /// construction.
        /// </summary>
        private Actions _what = Actions.PageBreak;
        /// <summary>
        /// Target ranges for page break, hide, unhide and auto-fit, and the ranges snapshotted for
        /// undo when _data is null. Page-break code reads only the first element.
        /// </summary>
        private Reference[] _ranges;
        /// <summary>
        /// Each tuple pairs ranges with the size DoResize applies to them. The outline constructors
        /// store a single tuple with size 0, which only tells SaveUndoStateCore and Undo which span
        /// to snapshot and restore.
        /// </summary>
        private List<Tuple<Reference[], int>> _data;
        /// <summary>
        /// Detached layout that receives copies of the affected axis data before execution. Undo
        /// copies it back.
        /// </summary>
        private LayoutManager _oldLayout;
        /// <summary>
        /// Pane start columns, or pane start rows, captured before execution. Undo restores them
        /// only when _isColumn has a value.
        /// </summary>
        private int[] _oldPaneIndexes;
        /// <summary>
        /// Inclusive span on one axis used by Group, Ungroup and an axis-specific ClearOutline.
        /// </summary>
        private int _startIndex = 0;
        private int _endIndex = 0;
        /// <summary>
        /// Outline level for ShowLevel. A value of -1 makes ExecuteCoreInternal skip the ShowLevels
        /// call.
        /// </summary>
        private int _level = 0;
        /// <summary>
        /// Selection corners used by ShowDetail and HideDetail. A row of -1 means whole columns
        /// were chosen, and a column of -1 means whole rows were chosen.
        /// </summary>
        private int _sheetRow = 0;
        private int _sheetRow2 = 0;
        private int _sheetColumn = 0;
        private int _sheetColumn2 = 0;
        /// <summary>
        /// Pane whose start index and offset DoResize adjusts after each batch.
        /// </summary>
        private int _paneIndex;
        private GroupActions _groupaction = 0;
        /// <summary>
        /// Break to apply. PageBreak.None removes breaks; any other value inserts them.
        /// </summary>
        private PageBreak _pageBreak;
        /// <summary>
        /// Break read from the same range before execution, so Undo can put it back.
        /// </summary>
        private PageBreak _oldPageBreak;
        private int _oldColumnWidth;
        private int _columnWidth;
        /// <summary>
        /// Row or column indexes passed straight to the worksheet's pinned toggles.
        /// </summary>
        private int[] _indexes;
        #endregion

        #region Resize
        /// <summary>
        /// Page-break command. With a null axis flag GetRange treats the first reference as a cell
        /// block rather than a whole row or column.
        /// </summary>
        public RowColumnActionsCommand( bool? isColumn, Worksheet worksheet, Reference[] ranges, PageBreak pageBreak )
            : base( worksheet )
        {
            _pageBreak = pageBreak;
            _ranges = ranges;
            _isColumn = isColumn;
            _what = Actions.PageBreak;
        }
        /// <summary>
        /// Resize command. Every range in a tuple receives that tuple's size, in pixels or whatever
        /// unit SetColumnWidth and SetRowHeight take.
        /// </summary>
        public RowColumnActionsCommand( bool isColumn, Worksheet worksheet, int paneIndex, List<Tuple<Reference[], int>> data )
            : base( worksheet )
        {
            _isColumn = isColumn;
            _what = Actions.Resize;
            _data = data;
            _paneIndex = paneIndex;
        }
        #endregion

        #region Common
        /// <summary>
        /// Shared constructor for hide, unhide, auto-fit and default column width. It leaves _data
        /// null, so undo snapshots _ranges instead.
        /// </summary>
        private RowColumnActionsCommand( Actions action, bool? isColumn, IWorksheet worksheet, int paneIndex, Reference[] ranges )
            : base( worksheet )
        {
            _paneIndex = paneIndex;
            _what = action;
            _isColumn = isColumn;
            _ranges = ranges;
        }
        /// <summary>
        /// Pinned toggles leave _isColumn null, so ExecuteCoreInternal sends notifications for both
        /// axes.
        /// </summary>
        private RowColumnActionsCommand( Actions action, IWorksheet worksheet, params int[] indexes )
            : base( worksheet )
        {
            _what = action;
            _indexes = indexes;
        }
        /// <summary>
        /// Public entry for actions such as AutoFit that have no dedicated factory. The pane index
        /// is always 0.
        /// </summary>
        public RowColumnActionsCommand( Actions action, bool isColumn, IWorksheet worksheet, Reference[] ranges )
            : this( action, isColumn, worksheet, 0, ranges )
        { }
        /// <summary>
        /// The cast throws InvalidCastException if the IWorksheet passed in is not a Worksheet. The
        /// targets are the view's current selections.
        /// </summary>
        public static RowColumnActionsCommand HideRows( IWorksheet worksheet )
        {
            Worksheet w = (Worksheet)worksheet;
            return new RowColumnActionsCommand( Actions.Hide, false, w, 0,
                w._view.GetSelections( true ) );
        }
        public static RowColumnActionsCommand HideColumns( IWorksheet worksheet )
        {
            Worksheet w = (Worksheet)worksheet;
            return new RowColumnActionsCommand( Actions.Hide, true, w, 0,
                w._view.GetSelections( true ) );
        }
        /// <summary>
        /// The same index list serves both execution and undo, because toggling twice restores the
        /// original state.
        /// </summary>
        public static RowColumnActionsCommand TogglePinnedRows( IWorksheet worksheet, params int[] indexes )
        {
            Worksheet w = (Worksheet)worksheet;
            return new RowColumnActionsCommand( Actions.TogglePinnedRows, w, indexes );
        }
        public static RowColumnActionsCommand TogglePinnedColumns( IWorksheet worksheet, params int[] indexes )
        {
            Worksheet w = (Worksheet)worksheet;
            return new RowColumnActionsCommand( Actions.TogglePinnedColumns, w, indexes );
        }
        public static RowColumnActionsCommand UnhideRows( IWorksheet worksheet )
        {
            Worksheet w = (Worksheet)worksheet;
            return new RowColumnActionsCommand( Actions.Unhide, false, w, 0, w._view.GetSelections( true ) );
        }
        public static RowColumnActionsCommand UnhideColumns( IWorksheet worksheet )
        {
            Worksheet w = (Worksheet)worksheet;
            return new RowColumnActionsCommand( Actions.Unhide, true, w, 0, w._view.GetSelections( true ) );
        }
        /// <summary>
        /// A null axis flag makes DoHide unhide the selection on both axes.
        /// </summary>
        public static RowColumnActionsCommand Unhide( IWorksheet worksheet )
        {
            Worksheet w = (Worksheet)worksheet;
            return new RowColumnActionsCommand( Actions.Unhide, null, w, 0, w._view.GetSelections( true ) );
        }
        #endregion

        #region Group
        /// <summary>
        /// ShowLevel command. The span from the first group start to the last group end is stored
        /// in _data only so that undo restores that part of the axis.
        /// </summary>
        public RowColumnActionsCommand( bool isColumn, Worksheet worksheet, int level )
            : base( worksheet )
        {
            _isColumn = isColumn;
            _what = Actions.Group;
            _level = level;
            _groupaction = GroupActions.ShowLevel;
            var ol = isColumn ? targetWorksheet.LayoutManager.ColumnOutline : targetWorksheet.LayoutManager.RowOutline;

            // With no groups the span comes back as int.MaxValue to int.MinValue, so start is
            // greater than end.
            GetEffectiveIndex( ol._groups._startIndexes, ol._groups._endIndexes, ol._groups._elementCount, out var start, out var end );
            Reference[] ranges;
            if ( isColumn )
            {
                // A row index of -1 in both positions marks a whole-column reference, matching the
                // (row, column, row2, column2) order used throughout.
                ranges = new Reference[] { new Reference( -1, start, -1, end ) };
                _data = new List<Tuple<Reference[], int>>();
                _data.Add( new Tuple<Reference[], int>( ranges, 0 ) );
            }
            else
            {
                ranges = new Reference[] { new Reference( start, -1, end, -1 ) };
                _data = new List<Tuple<Reference[], int>>();
                _data.Add( new Tuple<Reference[], int>( ranges, 0 ) );
            }
        }
        /// <summary>
        /// Group or Ungroup over startIndex..endIndex. Setting _level to -1 keeps ShowLevel logic
        /// inert.
        /// </summary>
        public RowColumnActionsCommand( bool isColumn, Worksheet worksheet, int startIndex, int endIndex, bool isGroup )
            : base( worksheet )
        {
            _isColumn = isColumn;
            _what = Actions.Group;
            _startIndex = startIndex;
            _endIndex = endIndex;
            _groupaction = isGroup ? GroupActions.Group : GroupActions.Ungroup;
            _level = -1;
            int start = startIndex;
            int end = endIndex;

            Reference[] ranges;
            if ( isColumn )
            {
                ranges = new Reference[] { new Reference( -1, start, -1, end ) };
                _data = new List<Tuple<Reference[], int>>();
                _data.Add( new Tuple<Reference[], int>( ranges, 0 ) );
            }
            else
            {
                ranges = new Reference[] { new Reference( start, -1, end, -1 ) };
                _data = new List<Tuple<Reference[], int>>();
                _data.Add( new Tuple<Reference[], int>( ranges, 0 ) );
            }
        }
        /// <summary>
        /// ClearOutline command built from the first current selection. GetRowColum may set the
        /// axis flag from that selection; otherwise it stays null and both outlines are cleared
        /// entirely.
        /// </summary>
        private RowColumnActionsCommand( Worksheet worksheet )
            : base( worksheet )
        {
            _what = Actions.Group;
            _level = -1;
            var ranges = worksheet._view.GetSelections( false );
            // A selection of whole rows yields _isColumn false, and a selection of whole columns
            // yields true. A cell block or the whole sheet leaves it null.
            if ( ranges.Length > 0 )
            {
                var sel = ranges[0];
                GetRowColum( worksheet, sel.Row, sel.Column, sel.Row2, sel.Column2 );
                if ( _isColumn != null )
                {
                    if ( _isColumn.Value )
                    {
                        _startIndex = sel.Column;
                        _endIndex = sel.Column2;
                    }
                    else
                    {
                        _startIndex = sel.Row;
                        _endIndex = sel.Row2;
                    }
                }
                _groupaction = GroupActions.ClearOutline;
            }
            else
            {
                // With no selection, the whole sheet is snapshotted for undo and both outlines are
                // cleared, because _isColumn stays null.
                var range1 = new Reference( 0, 0, worksheet.RowCount - 1, worksheet.ColumnCount - 1 );
                _groupaction = GroupActions.ClearOutline;
                _data = new List<Tuple<Reference[], int>>();
                _data.Add( new Tuple<Reference[], int>( new Reference[] { range1 }, 0 ) );
            }
        }
        /// <summary>
        /// Show or hide outline detail for a selection. The corners are stored first because
        /// GetRowColum reads them for the cell-block case.
        /// </summary>
        public RowColumnActionsCommand( Worksheet worksheet, int row, int column, int row2, int column2, bool collapsed )
            : base( worksheet )
        {
            _what = Actions.Group;
            _sheetRow = row;
            _sheetRow2 = row2;
            _sheetColumn = column;
            _sheetColumn2 = column2;
            _groupaction = collapsed ? GroupActions.HideDetail : GroupActions.ShowDetail;
            GetRowColum( worksheet, row, column, row2, column2 );
        }
        /// <summary>
        /// Builds the one undo range stored in _data and sets the axis flag for whole-row or
        /// whole-column selections. The parameters only choose the branch; for a cell block the
        /// stored _sheetRow.. fields give the fallback corners.
        /// </summary>
        private void GetRowColum( Worksheet worksheet, int row, int column, int row2, int column2 )
        {
            Reference[] ranges = null;
            var layoutMgr = worksheet.LayoutManager;
            if ( column == -1 )
            {
                if ( row == -1 )
                {
                    // Whole-sheet selection: every index is -1 and the axis flag is left
                    // unchanged.
                    ranges = new Reference[] { new Reference( -1, -1, -1, -1 ) };
                }
                else
                {
                    // Whole rows: the undo range covers the row outline's span, from the first
                    // group start to the last group end.
                    var ol = layoutMgr.RowOutline;
                    GetEffectiveIndex( ol._groups._startIndexes, ol._groups._endIndexes, ol._groups._elementCount, out var start, out var end );
                    ranges = new Reference[] { new Reference( start, -1, end, -1 ) };
                    _isColumn = false;
                }
            }
            else
            {
                if ( row == -1 )
                {
                    var ol = layoutMgr.ColumnOutline;
                    GetEffectiveIndex( ol._groups._startIndexes, ol._groups._endIndexes, ol._groups._elementCount, out var start, out var end );
                    ranges = new Reference[] { new Reference( -1, start, -1, end ) };
                    _isColumn = true;
                }
                else
                {
                    Outline rol = layoutMgr.RowOutline, col = layoutMgr.ColumnOutline;
                    // Each axis keeps the selection corners unless its outline has groups with a
                    // valid span. For example, row groups 3..5 and 9..12 replace the rows with
                    // 3..12.
                    int startRow = _sheetRow, endRow = _sheetRow2, startCol = _sheetColumn, endCol = _sheetColumn2;
                    if ( rol._groups._elementCount != 0 )
                    {
                        GetEffectiveIndex( rol._groups._startIndexes, rol._groups._endIndexes, rol._groups._elementCount, out var start, out var end );
                        if ( start <= end )
                        {
                            startRow = start;
                            endRow = end;
                        }
                    }
                    if ( col._groups._elementCount != 0 )
                    {
                        GetEffectiveIndex( col._groups._startIndexes, col._groups._endIndexes, col._groups._elementCount, out var start, out var end );
                        if ( start <= end )
                        {
                            startCol = start;
                            endCol = end;
                        }
                    }

                    ranges = new Reference[] { new Reference( startRow, startCol, endRow, endCol ) };
                }
            }
            // Replaces any earlier _data, so each command keeps only the range built by the last
            // call.
            _data = new List<Tuple<Reference[], int>>();
            _data.Add( new Tuple<Reference[], int>( ranges, 0 ) );
        }
        /// <summary>
        /// Sets _isColumn to true, so only column visibility is notified. Undo uses _oldColumnWidth
        /// rather than a range snapshot, which is why no ranges are passed.
        /// </summary>
        public static RowColumnActionsCommand ChangeDefaultColumnWidth( IWorksheet worksheet, int columnWidth )
        {
            var command = new RowColumnActionsCommand( Actions.DefaultColumnWidth, true, worksheet, 0, null );
            command._columnWidth = columnWidth;
            return command;
        }
        #endregion
        #endregion

        /// <summary>
        /// Returns this instance rather than a copy, so a "clone" shares every field, including
        /// saved undo state.
        /// </summary>
        public override Command Clone()
        {
            return this;
        }
        /// <summary>
        /// Takes the first group's start and the last group's end as the outline span; with groups
        /// 2..5 and 8..10 the result is 2..10. An empty outline yields MaxValue and MinValue so
        /// that callers can test start &lt;= end.
        /// </summary>
        private void GetEffectiveIndex( int[] ss, int[] ee, int elementCount, out int startIndex, out int endIndex )
        {
            if ( elementCount == 0 )
            {
                startIndex = int.MaxValue;
                endIndex = int.MinValue;
            }
            else
            {
                startIndex = ss[0];
                endIndex = ee[elementCount - 1];
            }
        }
        /// <summary>
        /// Top-level action kinds. ExecuteCoreInternal, SaveUndoStateCore and Undo each switch on
        /// this value.
        /// </summary>
        public enum Actions
        {
            Resize,
            Hide,
            Unhide,
            AutoFit,
            Group,
            PageBreak,
            DefaultColumnWidth,
            TogglePinnedRows,
            TogglePinnedColumns,
        }
        /// <summary>
        /// Sub-actions used only when the action is Group.
        /// </summary>
        public enum GroupActions
        {
            Group,
            Ungroup,
            ShowLevel,
            ShowDetail,
            HideDetail,
            ClearOutline
        }
        /// <summary>
        /// Returns the action.
        /// </summary>
        public Actions Action { get { return this._what; } }

        /// <summary>
        /// Returns string for log.
        /// </summary>
        /// <returns>String for log.</returns>
        public override string ToString()
        {
            // Only Group and PageBreak have their own descriptions here; every other action falls
            // through to the base text.
            var action = this._what;
            switch ( action )
            {
                case Actions.Group:
                    switch ( this._groupaction )
                    {
                        case GroupActions.Group:
                            return Localizer.ResourceStrings.GetLocalizedText( "Action.Description.Data.Outline.Group", null );
                        case GroupActions.Ungroup:
                            return Localizer.ResourceStrings.GetLocalizedText( "Action.Description.Data.Outline.Ungroup", null );
                        case GroupActions.ClearOutline:
                            return Localizer.ResourceStrings.GetLocalizedText( "Action.Description.Data.Outline.ClearOutline", null );
                        case GroupActions.ShowDetail:
                        case GroupActions.HideDetail:
                            return Localizer.ResourceStrings.GetLocalizedText( "Action.Description.Data.Outline.ShowHideDetail", null );
                    }
                    // ShowLevel has no case in the inner switch, so it ends up at the base text.
                    break;
                case Actions.PageBreak:
                    if ( this._pageBreak == PageBreak.None )
                    {
                        // When both row and column of the first reference are -1, the reference
                        // covers the whole sheet, so removing breaks there is described as a
                        // reset.
                        if ( _ranges[0].Row == -1 && _ranges[0].Column == -1 )
                        {
                            return Localizer.ResourceStrings.GetLocalizedText( "Action.Description.PageLayout.PageSetup.ResetAllPageBreaks", null );
                        }
                        return Localizer.ResourceStrings.GetLocalizedText( "Action.Description.PageLayout.PageSetup.RemovePageBreak", null );
                    }
                    else
                    {
                        return Localizer.ResourceStrings.GetLocalizedText( "Action.Description.PageLayout.PageSetup.InsertPageBreak", null );
                    }
            }
            return base.ToString();
        }
        /// <summary>
        /// Runs the chosen action, then notifies visibility for the affected axes over their full
        /// extent, then sets the result and raises the state event, in that order.
        /// </summary>
        internal override void ExecuteCoreInternal( ref CommandResult commandResult, bool redo )
        {
            // A null axis flag sets both flags, so for pinned toggles and whole-sheet outline
            // clears both axes get notified.
            bool notifyRow = !_isColumn.HasValue || !_isColumn.Value;
            bool notifyColumn = !_isColumn.HasValue || _isColumn.Value;

            var sheet = targetWorksheet;
            var uiMgr = sheet._workbookSet._uiManager;
            // Event arguments are built only when a UI manager exists and wants state events.
            // Hide, unhide, auto-fit and page break never build any.
            bool fireStatechanged = uiMgr != null && uiMgr.ShouldFireStateChanged();
            StateEventArgs stateChangedargs = null;

            switch ( _what )
            {
                case Actions.Resize:
                    DoResize();
                    if ( fireStatechanged )
                    {
                        stateChangedargs = new CellStateEventArgs() { Axis = true };
                    }
                    break;
                case Actions.Hide:
                    DoHide( true );
                    break;
                case Actions.Unhide:
                    DoHide( false );
                    break;
                case Actions.TogglePinnedRows:
                case Actions.TogglePinnedColumns:
                    DoTogglePinned();
                    if ( fireStatechanged )
                    {
                        stateChangedargs = new WorksheetStateEventArgs() { Viewport = true };
                    }
                    break;
                case Actions.AutoFit:
                    DoAutoFit();
                    break;
                case Actions.Group:
                    // A null flag selects the row outline, which the ClearOutline branch below
                    // replaces when it needs both outlines.
                    var outline = _isColumn != null && _isColumn.Value ? sheet.LayoutManager.ColumnOutline : sheet.LayoutManager.RowOutline;
                    switch ( _groupaction )
                    {
                        case GroupActions.ClearOutline:
                            // With a known axis, only _startIndex.._endIndex is cleared; with no
                            // axis, both outlines are cleared across the whole sheet.
                            if ( _isColumn != null )
                            {
                                outline.Clear( _startIndex, _endIndex );
                            }
                            else
                            {
                                outline.Clear( 0, Worksheet.RowCount - 1 );
                                outline = sheet.LayoutManager.ColumnOutline;
                                outline.Clear( 0, Worksheet.ColumnCount - 1 );
                            }
                            break;
                        case GroupActions.Group:
                            outline.Group( _startIndex, _endIndex );
                            break;
                        case GroupActions.Ungroup:
                            outline.Ungroup( _startIndex, _endIndex );
                            break;
                        case GroupActions.ShowLevel:
                            var level = _level;
                            // Level -1 comes from constructors that do not show a level, so
                            // nothing is shown.
                            if ( level != -1 )
                            {
                                outline.ShowLevels( level, false );
                            }
                            break;
                        case GroupActions.HideDetail:
                            // A row of -1 with a column of -1 means the whole sheet, so all column
                            // detail and then all row detail are hidden. A row of -1 with a real
                            // column hides only the selected columns.
                            if ( _sheetRow == -1 )
                            {
                                sheet.LayoutManager.ColumnOutline.HideDetail(
                                    _sheetColumn == -1 ? 0 : _sheetColumn, _sheetColumn == -1 ? sheet.ColumnCount - 1 : _sheetColumn2 );
                                if ( _sheetColumn == -1 )
                                    sheet.LayoutManager.RowOutline.HideDetail( 0, sheet.RowCount - 1 );
                            }
                            else if ( _sheetColumn == -1 ) sheet.LayoutManager.RowOutline.HideDetail( _sheetRow, _sheetRow2 );
                            else
                            {
                                sheet.LayoutManager.ColumnOutline.HideDetail( _sheetColumn, _sheetColumn2 );
                                sheet.LayoutManager.RowOutline.HideDetail( _sheetRow, _sheetRow2 );
                            }
                            break;
                        case GroupActions.ShowDetail:
                            // ShowDetail mirrors HideDetail: the whole sheet expands both axes,
                            // whole columns expand only columns, whole rows expand only rows, and
                            // a cell block expands both over the selection.
                            if ( _sheetRow == -1 )
                            {
                                if ( _sheetColumn == -1 )
                                {
                                    sheet.LayoutManager.ColumnOutline.ShowDetail( 0, sheet._columnCount - 1 );
                                    sheet.LayoutManager.RowOutline.ShowDetail( 0, sheet._rowCount - 1 );
                                }
                                else
                                {
                                    sheet.LayoutManager.ColumnOutline.ShowDetail( _sheetColumn, _sheetColumn2 );
                                }
                            }
                            else if ( _sheetColumn == -1 ) sheet.LayoutManager.RowOutline.ShowDetail( _sheetRow, _sheetRow2 );
                            else
                            {
                                sheet.LayoutManager.ColumnOutline.ShowDetail( _sheetColumn, _sheetColumn2 );
                                sheet.LayoutManager.RowOutline.ShowDetail( _sheetRow, _sheetRow2 );
                            }
                            break;
                    }
                    if ( fireStatechanged )
                    {
                        stateChangedargs = new CellStateEventArgs { Outline = true };
                    }
                    break;
                case Actions.PageBreak:
                    DoPageBreak();
                    break;
                case Actions.DefaultColumnWidth:
                    // Only the layout default changes; columns with their own width keep it.
                    sheet._layoutManager.DefaultColumnWidth = _columnWidth;
                    if ( fireStatechanged )
                    {
                        stateChangedargs = new CellStateEventArgs() { Axis = true };
                    }
                    break;
            }
            // The notifications always cover the whole axis, not just the changed span. For a
            // column resize only columns 0..ColumnCount-1 are notified.
            if ( notifyColumn )
            {
                sheet.NotifyColumnVisibilityChange( 0, sheet.ColumnCount - 1, true, true );
            }
            if ( notifyRow )
            {
                sheet.NotifyRowVisibilityChange( 0, sheet.RowCount - 1, true, false, true );
            }
            // On the first execution the caller's result is left as passed in; a redo always asks
            // the view to scroll or refresh.
            if ( redo )
            {
                // always update view
                commandResult = new CommandResult( true, CommandActions.Scroll, sheet, null );
            }
            // The event is raised last so that listeners see the layout after the notifications
            // above.
            if ( fireStatechanged && stateChangedargs != null )
            {
                uiMgr.OnStateChanged( stateChangedargs );
            }
        }
        /// <summary>
        /// Applies or removes breaks for the first reference. If GetRange returns null, nothing
        /// changes.
        /// </summary>
        private void DoPageBreak()
        {
            var range = GetRange( _ranges );
            if ( range != null )
            {
                var refer = _ranges[0];
                // For a whole row or whole column, the break is set through the range object
                // itself.
                if ( refer.Row == -1 || refer.Column == -1 )
                {
                    range.PageBreak = _pageBreak;
                    return;
                }
                var sheet = targetWorksheet;
                if ( _pageBreak == PageBreak.None )
                {
                    // For a cell block, removal clears the column breaks over the block's columns
                    // and the row breaks over its rows.
                    targetWorksheet._layoutManager.ColumnBreaks.Clear( range.Column, range.ColumnCount );
                    targetWorksheet._layoutManager.RowBreaks.Clear( range.Row, range.RowCount );
                }
                else
                {
                    // Insertion places manual breaks only at the block's first column and first
                    // row, i.e. before its top-left cell.
                    targetWorksheet._layoutManager.ColumnBreaks.SetBreak( range.Column, PageBreak.Manual );
                    targetWorksheet._layoutManager.RowBreaks.SetBreak( range.Row, PageBreak.Manual );
                }
            }
        }
        /// <summary>
        /// Resolves the first reference to a range on the workbook's active sheet. It returns null
        /// for column 0 or row 0 on a single axis, so no break applies there and undo skips it as
        /// well.
        /// </summary>
        private IRange GetRange( Reference[] ranges )
        {
            var sheet = targetWorksheet;
            var reff = ranges[0];
            IRange pageBreakRange = null;
            // Both indexes -1 selects every cell of the sheet.
            if ( reff.Row == -1 && reff.Column == -1 )
            {
                pageBreakRange = sheet.Workbook.ActiveSheet.Cells[-1, -1, -1, -1];
            }
            else
            {
                if ( _isColumn != null )
                {
                    if ( _isColumn.Value )
                    {
                        if ( reff.Column > 0 )
                        {
                            pageBreakRange = sheet.Workbook.ActiveSheet.Columns[reff.Column];
                        }
                    }
                    else
                    {
                        if ( reff.Row > 0 )
                        {
                            pageBreakRange = sheet.Workbook.ActiveSheet.Rows[reff.Row];
                        }
                    }
                }
                else
                {
                    // A null axis flag keeps the full cell block of the first reference.
                    pageBreakRange = sheet.Workbook.ActiveSheet.Cells[
                        reff.Row, reff.Column, reff.Row2, reff.Column2];
                }
            }
            return pageBreakRange;
        }
        /// <summary>
        /// Hides when isSet is true and unhides when it is false, on the axes chosen by _isColumn.
        /// </summary>
        private void DoHide( bool isSet )
        {
            Worksheet sheet = targetWorksheet;
            LayoutManager layoutManager = sheet._layoutManager;
            bool notifyColumn = _isColumn == null || _isColumn.Value == true;
            bool notifyRow = _isColumn == null || _isColumn.Value == false;
            var ranges = this._ranges;
            // The stored array is passed in directly, before the distinct spans are computed from
            // it.
            sheet.RefineAccessibleRangeReference( ranges );
            int distinctedCount;
            if ( notifyColumn && sheet.ColumnCount > 0 )
            {
                {
                    // Overlapping selections are merged into distinct spans first, so each index
                    // is hidden at most once per call. Here false requests column spans and true
                    // requests row spans.
                    distinctedCount = SpreadsheetHelper.GetDistinctRange(
                        ranges, false, out var rowStart, out var rowEnd );
                    for ( int i = 0; i < distinctedCount; i++ )
                    {
                        layoutManager.SetColumnHidden( rowStart[i], rowEnd[i], isSet, true );
                    }
                }
            }
            // Sheets with zero rows or zero columns skip that axis entirely.
            if ( notifyRow && sheet.RowCount > 0 )
            {
                {
                    distinctedCount = SpreadsheetHelper.GetDistinctRange(
                        ranges, true, out var rowStart, out var rowEnd );
                    for ( int i = 0; i < distinctedCount; i++ )
                    {
                        layoutManager.SetRowHidden( rowStart[i], rowEnd[i], isSet, true );
                    }
                }
            }
        }
        /// <summary>
        /// Used by both ExecuteCoreInternal and Undo, because a second toggle of the same indexes
        /// reverses the first.
        /// </summary>
        private void DoTogglePinned()
        {
            switch ( _what )
            {
                case Actions.TogglePinnedRows:
                    this.Worksheet.TogglePinnedRows( _indexes );
                    break;
                case Actions.TogglePinnedColumns:
                    this.Worksheet.TogglePinnedColumns( _indexes );
                    break;
            }
        }

        /// <summary>
        /// Auto-fits the selected rows or columns, skipping indexes whose size cannot be changed.
        /// It then adjusts the pane start and offset so that a previously hidden block just before
        /// the pane comes back into view.
        /// </summary>
        private void DoAutoFit()
        {
            Worksheet sheet = targetWorksheet;
            WorksheetView view = sheet._view;
            // Split indexes count only when panes are frozen; otherwise 0 means no frozen area.
            var splitRow = view.FreezePanes ? view.SplitRow : 0;
            var splitCol = view.FreezePanes ? view.SplitColumn : 0;
            LayoutManager layoutManager = sheet._layoutManager;
            Reference[] ranges = this._ranges;
            sheet.RefineAccessibleRangeReference( ranges );
            int num = -1;
            // Without an explicit axis, a first range with a real column index means columns.
            var isColumn = _isColumn != null ? _isColumn.Value : ranges[0].Column >= 0;

            int distinctedCount;
            // The candidate pane start, num, is computed from the index just before the pane's
            // first row or column; -1 means the pane start is left alone.
            if ( ranges[0].Column < 0 )
            {
                // Pane 1 is the part below the frozen rows; a selection starting at or after the
                // split row belongs there.
                var rowFrozen = splitRow > 0 && ranges[0].Row >= splitRow ? 1 : 0;
                int rowIndex = layoutManager.GetPaneRow( rowFrozen );
                IntervalBitmap visibility = layoutManager.GetRowAxisVisibilityAsIntervalBitmap(
                    0, sheet.RowCount - 1, false );
                if ( rowIndex > 0 && visibility.Get( rowIndex - 1 ) )
                {
                    // A negative key is the bitwise complement of the interval position, so ~
                    // turns it back into an index into _startIndexes.
                    var quickKey = visibility.GetQuickAccessKey( rowIndex - 1 );
                    if ( quickKey < 0 )
                    {
                        quickKey = ~quickKey;
                    }
                    num = visibility._startIndexes[quickKey];
                    // A selected range that covers the row before the pane narrows the candidate
                    // to that range's start. For example, with pane row 10, row 9 in an interval
                    // starting at 6 and a selection of rows 8..12, num = max(8, 6) = 8.
                    for ( int i = 0; i < ranges.Length; i++ )
                    {
                        var start = ranges[i].Row;
                        var end = ranges[i].Row2;
                        if ( start <= rowIndex - 1 && end >= rowIndex - 1 )
                        {
                            num = System.Math.Max( start, num );
                        }
                    }
                }
            }
            else
            {
                var colFrozen = splitCol > 0 && ranges[0].Column >= splitCol ? 1 : 0;
                var columnIndex = layoutManager.GetPaneColumn( colFrozen );
                IntervalBitmap visibility = layoutManager.GetColumnAxisVisibilityAsIntervalBitmap( 0, sheet.ColumnCount - 1 );
                if ( columnIndex > 0 && visibility.Get( columnIndex - 1 ) )
                {
                    var quickKey = visibility.GetQuickAccessKey( columnIndex - 1 );
                    if ( quickKey < 0 )
                    {
                        quickKey = ~quickKey;
                    }
                    num = visibility._startIndexes[quickKey];
                    for ( int i = 0; i < ranges.Length; i++ )
                    {
                        var start = ranges[i].Column;
                        var end = ranges[i].Column2;
                        if ( start <= columnIndex - 1 && end >= columnIndex - 1 )
                        {
                            num = System.Math.Max( start, num );
                        }
                    }
                }
            }

            // Merged spans on the fitting axis. !isColumn asks for row spans when fitting rows.
            distinctedCount = SpreadsheetHelper.GetDistinctRange(
                ranges, !isColumn, out var rowStart, out var rowEnd );
            if ( isColumn )
            {
                for ( int i = 0; i < distinctedCount; i++ )
                {
                    // Each span is split into runs of resizable indexes, and each run is
                    // auto-fitted separately.
                    GetEffectiveIndex( rowStart[i], rowEnd[i],
                        targetWorksheet._layoutManager._columnAxis, out var effectiveStart, out var effectiveEnd );
                    for ( int k = 0; k < effectiveStart.Length; k++ )
                    {
                        sheet.Range( new Reference[] { new Reference( -1, effectiveStart[k], -1, effectiveEnd[k] ) } )
                            .AutoFit( true, true );
                    }
                }
            }
            else
            {
                for ( int i = 0; i < distinctedCount; i++ )
                {
                    GetEffectiveIndex( rowStart[i], rowEnd[i],
                        targetWorksheet._layoutManager._rowAxis, out var effectiveStart, out var effectiveEnd );
                    for ( int k = 0; k < effectiveStart.Length; k++ )
                    {
                        sheet.Range( new Reference[] { new Reference( effectiveStart[k], -1, effectiveEnd[k], -1 ) } )
                            .AutoFit( true, true );
                    }
                }
            }

            // After fitting rows, the pane's first row gets the same treatment as a resize.
            if ( !isColumn )
            {
                var rowFrozen = splitRow > 0 && ranges[0].Row >= splitRow ? 1 : 0;
                var rowIndex = layoutManager.GetPaneRow( rowFrozen );
                for ( int i = 0; i < ranges.Length; i++ )
                {
                    var start = ranges[i].Row;
                    var end = ranges[i].Row2;
                    if ( start <= rowIndex && end >= rowIndex )
                    {
                        int rowHeight = layoutManager.GetRowHeight( rowIndex );
                        // If the pane is scrolled further into its first row than that row is now
                        // tall, the offset is clamped to the new height.
                        if ( layoutManager.GetPaneOffsetY( rowFrozen ) > rowHeight )
                        {
                            layoutManager.SetPaneOffsetY( rowFrozen, rowHeight );
                        }
                    }
                }
                if ( num >= 0 )
                {
                    // In the lower frozen pane, the start must not move above the split row.
                    if ( rowFrozen > 0 && sheet.View.FreezePanes )
                    {
                        num = System.Math.Max( sheet.View.SplitRow, num );
                    }
                    layoutManager.SetPaneRow( rowFrozen, num );
                }
            }
            else
            {
                var colFrozen = splitCol > 0 && ranges[0].Column >= splitCol ? 1 : 0;
                var columnIndex = layoutManager.GetPaneColumn( colFrozen );
                for ( int i = 0; i < ranges.Length; i++ )
                {
                    var start = ranges[i].Column;
                    var end = ranges[i].Column2;
                    if ( start <= columnIndex && end >= columnIndex )
                    {
                        int columnWidth = layoutManager.GetColumnWidth( columnIndex );
                        if ( layoutManager.GetPaneOffsetX( colFrozen ) > columnWidth )
                        {
                            layoutManager.SetPaneOffsetX( colFrozen, columnWidth );
                        }
                    }
                }
                // Same clamp and move for columns, using the split column.
                if ( num >= 0 )
                {
                    if ( colFrozen > 0 && sheet.View.FreezePanes )
                    {
                        num = System.Math.Max( sheet.View.SplitColumn, num );
                    }
                    layoutManager.SetPaneColumn( colFrozen, num );
                }
            }
        }
        /// <summary>
        /// Splits start..end into runs of resizable indexes. For 2..6 with only 4 not resizable,
        /// the result is [2..3] and [5..6]. If no index is resizable the arrays are empty, and when
        /// start &gt; end the single pair [start..end] is returned unchanged.
        /// </summary>
        private void GetEffectiveIndex( int start, int end, WorksheetAxisStorage colAxis,
            out int[] starts, out int[] ends )
        {
            List<int> list = new List<int>();
            List<int> list2 = new List<int>();
            int index = 0;
            list.Add( start );
            list2.Add( end );
            while ( start <= end )
            {
                if ( !colAxis.GetResizable( start ) )
                {
                    // A non-resizable index at the front of the current run pushes that run's
                    // start forward. If the run becomes empty, it is removed.
                    if ( start == list[index] )
                    {
                        list[index]++;
                        if ( list[index] > end )
                        {
                            list.RemoveAt( index );
                            list2.RemoveAt( index );
                        }
                    }
                    else
                    {
                        // A non-resizable index in the middle closes the current run just before
                        // it and opens a new run after it, unless it was the last index.
                        list2[index] = start - 1;
                        start++;
                        if ( start > end )
                        {
                            break;
                        }
                        list.Add( start );
                        list2.Add( end );
                        index++;
                        continue;
                    }
                }
                start++;
            }
            // starts[k] and ends[k] form the k-th run, both inclusive.
            starts = list.ToArray();
            ends = list2.ToArray();
        }

        /// <summary>
        /// Applies each tuple's size to its ranges, one axis only, and keeps the resized index
        /// visible in its pane. After each tuple it also adjusts the pane given by _paneIndex.
        /// </summary>
        private void DoResize()
        {
            Worksheet sheet = targetWorksheet;
            WorksheetView view = sheet.View;
            LayoutManager layoutManager = sheet._layoutManager;
            int horizontalPaneCount = layoutManager.GetHorizontalPaneCount();
            int verticalPaneCount = layoutManager.GetVerticalPaneCount();
            var data = _data;
            // Smallest range start seen so far. It is not reset between tuples, so later tuples
            // compare against earlier starts too.
            int minIndex = int.MaxValue;
            bool isColumn = _isColumn != null && _isColumn.Value;
            for ( int j = 0, cc = data.Count; j < cc; j++ )
            {
                Reference[] ranges = data[j].Item1;
                int size = data[j].Item2;
                for ( int i = 0; i < ranges.Length; i++ )
                {
                    Reference r = ranges[i];
                    if ( isColumn )
                    {
                        int column = r.Column;
                        if ( minIndex > column )
                        {
                            minIndex = column;
                        }
                        // Only growing to a positive size can bring an index into view, so the
                        // pane-start logic runs only then.
                        if ( size > 0 )
                        {
                            if ( view.FreezePanes )
                            {
                                int splitColumn = view.SplitColumn;
                                if ( splitColumn > 0 )
                                {
                                    int visibleIndex;
                                    // Prefer the range's own first column. If that one is hidden
                                    // and the range crosses the split, use the split column if it
                                    // is visible.
                                    IndexBitmap visibility = layoutManager.GetColumnAxisVisibility();
                                    if ( visibility.Get( column ) )
                                    {
                                        visibleIndex = column;
                                    }
                                    else if ( column < splitColumn && splitColumn <= r.Column2 && visibility.Get( splitColumn ) )
                                    {
                                        visibleIndex = splitColumn;
                                    }
                                    else
                                    {
                                        visibleIndex = -1;
                                    }
                                    if ( visibleIndex >= 0 )
                                    {
                                        // The frozen area is pane 0 and the scrollable part is
                                        // pane 1. A visible index before the pane's current start
                                        // becomes the new start.
                                        int pane = visibleIndex >= splitColumn ? 1 : 0;
                                        int paneColumn = layoutManager.GetPaneColumn( pane );
                                        if ( visibleIndex < paneColumn )
                                        {
                                            layoutManager.SetPaneColumn( pane, visibleIndex );
                                        }
                                    }
                                }
                            }
                            else if ( layoutManager.GetColumnAxisVisibility().Get( column ) )
                            {
                                for ( int k = 0; k < horizontalPaneCount; k++ )
                                {
                                    // Without frozen panes, a pane that starts right after the
                                    // resized column is moved back by one to show it. For example,
                                    // a pane starting at 5 with column 4 resized moves to start at
                                    // 4.
                                    if ( layoutManager.GetPaneColumn( k ) - 1 == column )
                                    {
                                        layoutManager.SetPaneColumn( k, column );
                                    }
                                }
                            }
                        }
                        // Size is set only on resizable runs, so locked columns inside the range
                        // keep their width.
                        GetEffectiveIndex( column, r.Column2,
                            targetWorksheet._layoutManager._columnAxis, out var effectiveStart, out var effectiveEnd );
                        for ( int k = 0; k < effectiveStart.Length; k++ )
                        {
                            GrapeCity.Spreadsheet.API.Range.SetColumnWidth( targetWorksheet, effectiveStart[k], effectiveEnd[k], size, false );
                        }
                    }
                    else
                    {
                        int row = r.Row;
                        if ( minIndex > row )
                        {
                            minIndex = row;
                        }
                        if ( size > 0 )
                        {
                            if ( view.FreezePanes )
                            {
                                int splitRow = view.SplitRow;
                                if ( splitRow > 0 )
                                {
                                    int visibleIndex;
                                    IndexBitmap visibility = layoutManager.GetRowAxisVisibility();
                                    if ( visibility.Get( row ) )
                                    {
                                        visibleIndex = row;
                                    }
                                    else if ( row < splitRow && splitRow <= r.Row2 && visibility.Get( splitRow ) )
                                    {
                                        visibleIndex = splitRow;
                                    }
                                    else
                                    {
                                        visibleIndex = -1;
                                    }
                                    if ( visibleIndex >= 0 )
                                    {
                                        int pane = visibleIndex >= splitRow ? 1 : 0;
                                        int paneRow = layoutManager.GetPaneRow( pane );
                                        if ( visibleIndex < paneRow )
                                        {
                                            layoutManager.SetPaneRow( pane, visibleIndex );
                                        }
                                    }
                                }
                            }
                            else if ( layoutManager.GetRowAxisVisibility().Get( row ) )
                            {
                                for ( int k = 0; k < verticalPaneCount; k++ )
                                {
                                    if ( layoutManager.GetPaneRow( k ) - 1 == row )
                                    {
                                        layoutManager.SetPaneRow( k, row );
                                    }
                                }
                            }
                        }
                        GetEffectiveIndex( row, r.Row2,
                            targetWorksheet._layoutManager._rowAxis, out var effectiveStart, out var effectiveEnd );
                        for ( int k = 0; k < effectiveStart.Length; k++ )
                        {
                            GrapeCity.Spreadsheet.API.Range.SetRowHeight( targetWorksheet, effectiveStart[k], effectiveEnd[k], size, false );
                        }
                    }
                }
                // Checked after each tuple, using the size of the tuple just processed.
                int paneStart = isColumn ? layoutManager.GetPaneColumn( _paneIndex ) : layoutManager.GetPaneRow( _paneIndex );
                if ( minIndex < paneStart )
                {
                    if ( isColumn )
                    {
                        // A pane start equal to ColumnCount means the pane begins past the last
                        // column. It is pulled back to the smallest resized index.
                        if ( paneStart == sheet.ColumnCount )
                        {
                            layoutManager.SetPaneColumn( _paneIndex, minIndex );
                        }
                    }
                    else if ( paneStart == sheet.RowCount )
                    {
                        layoutManager.SetPaneRow( _paneIndex, minIndex );
                    }
                }
                else if ( size == 0 && paneStart == minIndex )
                {
                    // Resizing to 0 the column or row the pane starts on resets the pane's scroll
                    // offset to 0.
                    if ( isColumn )
                    {
                        layoutManager.SetPaneOffsetX( _paneIndex, 0 );
                    }
                    else
                    {
                        layoutManager.SetPaneOffsetY( _paneIndex, 0 );
                    }
                }
            }
        }
        /// <summary>
        /// Captures only what Undo will need for the current action. It must run before execution
        /// for Undo to restore anything.
        /// </summary>
        protected internal override void SaveUndoStateCore()
        {
            switch ( this._what )
            {
                case Actions.PageBreak:
                    var range = GetRange( _ranges );
                    if ( range != null )
                    {
                        _oldPageBreak = range.PageBreak;
                    }
                    break;
                case Actions.DefaultColumnWidth:
                    _oldColumnWidth = targetWorksheet._layoutManager.DefaultColumnWidth;
                    break;
                // Nothing to save; Undo toggles the same indexes again.
                case Actions.TogglePinnedRows:
                case Actions.TogglePinnedColumns:
                    {
                        break;
                    }
                // Resize, hide, unhide, auto-fit and outline actions snapshot sizes and visibility
                // per range into a fresh layout that is not attached to any sheet.
                default:
                    {
                        LayoutManager lm = new LayoutManager( null, targetWorksheet._workbookSet._factory );
                        // _data takes priority; _ranges is used only when no tuple list was built.
                        if ( _data != null )
                        {
                            for ( int j = 0, cc = _data.Count; j < cc; j++ )
                            {
                                var data = _data[j];
                                var ranges = data.Item1;
                                CopyInitialSizesInRange( lm, targetWorksheet, ranges );
                            }
                        }
                        else
                        {
                            CopyInitialSizesInRange( lm, targetWorksheet, _ranges );
                        }
                        _oldLayout = lm;
                        // Pane starts are saved for columns when the flag is true and for rows
                        // otherwise, including when the flag is null.
                        bool isColumn = _isColumn != null && _isColumn.Value;
                        LayoutManager oldLayout = targetWorksheet._layoutManager;
                        if ( isColumn )
                        {
                            var frozenPaneCount = oldLayout.GetHorizontalPaneCount();
                            var x = new int[frozenPaneCount];
                            for ( int i = 0; i < frozenPaneCount; i++ )
                            {
                                x[i] = oldLayout.GetPaneColumn( i );
                            }
                            this._oldPaneIndexes = x;
                        }
                        else
                        {
                            var frozenPaneCount = oldLayout.GetVerticalPaneCount();
                            var x = new int[frozenPaneCount];
                            for ( int i = 0; i < frozenPaneCount; i++ )
                            {
                                x[i] = oldLayout.GetPaneRow( i );
                            }
                            this._oldPaneIndexes = x;
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// The first parameter is the destination snapshot; data is copied from the sheet's current
        /// layout into it.
        /// </summary>
        private void CopyInitialSizesInRange( LayoutManager oldLayout, Worksheet sheet, Reference[] ranges )
        {
            bool notifyRow = _isColumn == null || _isColumn.Value == false;
            bool notifyColumn = _isColumn == null || _isColumn.Value == true;
            LayoutManager curLayout = sheet._layoutManager;
            for ( int i = 0; i < ranges.Length; i++ )
            {
                Reference r = ranges[i];
                // Each reference is refined before copying; the caller's array element is not
                // replaced.
                sheet.RefineAccessibleRangeReference( ref r );

                if ( notifyColumn )
                {
                    // The entire range in this LayoutManager is set when the command executes, so we
                    // may as well set the entire range in the LayoutManager we copy it to (OldLayout). Otherwise,
                    // we are likely to have to merge the ranges in which the pane columns are different in some of the ranges.
                    curLayout.CopyEntireAxis( -1, r.Column, oldLayout, -1, r.Column, 0, r.ColumnCount );
                    // The axis default is carried over so that Undo can restore it alongside the
                    // per-index data.
                    oldLayout._columnAxis._defaultAxisData = curLayout._columnAxis._defaultAxisData;
                }
                if ( notifyRow )
                {
                    // The entire range in this LayoutManager is set when the command executes, so we
                    // may as well set the entire range in the LayoutManager we copy it to (OldLayout). Otherwise,
                    // we are likely to have to merge the ranges in which the pane columns are different in some of the ranges.
                    curLayout.CopyEntireAxis( r.Row, -1, oldLayout, r.Row, -1, r.RowCount, 0 );
                    oldLayout._rowAxis._defaultAxisData = curLayout._rowAxis._defaultAxisData;
                }
            }
        }
        /// <summary>
        /// Reverses the action from the saved state, then redraws and notifies the UI. It always
        /// returns a Scroll result.
        /// </summary>
        public override CommandResult Undo( bool fireEvent )
        {
            var action = this._what;
            switch ( action )
            {
                // A second toggle undoes the first.
                case Actions.TogglePinnedRows:
                case Actions.TogglePinnedColumns:
                    DoTogglePinned();
                    break;
                case Actions.PageBreak:
                    var range = GetRange( _ranges );
                    if ( range != null )
                    {
                        range.PageBreak = _oldPageBreak;
                    }
                    break;
                case Actions.DefaultColumnWidth:
                    targetWorksheet._layoutManager.DefaultColumnWidth = _oldColumnWidth;
                    break;
                // Restores the axis defaults first, then the per-range data, then the pane starts,
                // mirroring what SaveUndoStateCore saved.
                default:
                    var oldLayout = _oldLayout;
                    var curLayout = targetWorksheet._layoutManager;

                    if ( _isColumn != null && _isColumn.Value == true )
                    {
                        curLayout._columnAxis._defaultAxisData = oldLayout._columnAxis._defaultAxisData;
                    }
                    else if ( _isColumn != null && _isColumn.Value == false )
                    {
                        curLayout._rowAxis._defaultAxisData = oldLayout._rowAxis._defaultAxisData;
                    }
                    else
                    {
                        curLayout._rowAxis._defaultAxisData = oldLayout._rowAxis._defaultAxisData;
                        curLayout._columnAxis._defaultAxisData = oldLayout._columnAxis._defaultAxisData;
                    }

                    // Uses the same source as SaveUndoStateCore, _data before _ranges, so the
                    // restored spans match the saved ones.
                    if ( _data != null )
                    {
                        for ( int j = 0, cc = _data.Count; j < cc; j++ )
                        {
                            var data = _data[j];
                            var ranges = data.Item1;
                            CopyFromInitialSizesInRange( oldLayout, curLayout, ranges );
                        }
                    }
                    else
                    {
                        CopyFromInitialSizesInRange( oldLayout, curLayout, _ranges );
                    }
                    var paneIndexes = _oldPaneIndexes;
                    for ( int i = 0; i < paneIndexes.Length; i++ )
                    {
                        // With a null axis flag neither branch matches, so pane positions are not
                        // restored.
                        if ( _isColumn != null && _isColumn == true )
                        {
                            curLayout.SetPaneColumn( i, paneIndexes[i] );
                        }
                        if ( _isColumn != null && _isColumn == false )
                        {
                            curLayout.SetPaneRow( i, paneIndexes[i] );
                        }
                    }
                    break;
            }

            // The whole drawing area is invalidated because the restored sizes can move every
            // later row and column.
            targetWorksheet.Drawing.InvalidateLayout( 0, 0, int.MaxValue, int.MaxValue );

            targetWorksheet.NotifyUIManager( ActionCategory.Layout );

            var wbSet = targetWorksheet._workbookSet;
            if ( wbSet._isUIManagerAttached )
            {
                var ui = wbSet._uiManager;
                // Data-changed notifications are resumed only when a UI manager is attached.
                ui.ResumeDataChanged( false, true, false );

                // Only outline and pinned actions raise a state event on undo; other actions rely
                // on the layout notifications above.
                if ( ui.ShouldFireStateChanged() )
                {
                    switch ( action )
                    {
                        case Actions.Group:
                            StateEventArgs eArgs = new CellStateEventArgs() { Outline = true };
                            ui.OnStateChanged( eArgs );
                            break;
                        case Actions.TogglePinnedColumns:
                        case Actions.TogglePinnedRows:
                            StateEventArgs eArgs1 = new WorksheetStateEventArgs() { Viewport = true };
                            ui.OnStateChanged( eArgs1 );
                            break;
                    }
                }
            }
            // always update view
            return new CommandResult( true, CommandActions.Scroll, targetWorksheet, null );
        }
        /// <summary>
        /// Copies the snapshot back for each range and notifies visibility over just that range,
        /// for one axis or for both.
        /// </summary>
        private void CopyFromInitialSizesInRange( LayoutManager oldLayout, LayoutManager layoutManager,
            Reference[] ranges )
        {
            // We notify the sheet.
            for ( int i = 0; i < ranges.Length; i++ )
            {
                Reference r = ranges[i];
                if ( _isColumn != null && _isColumn.Value == true )
                {
                    int index = r.Column;
                    oldLayout.CopyEntireAxis( -1, index, layoutManager, -1, index, 0, r.ColumnCount );
                    targetWorksheet.NotifyColumnVisibilityChange( index, r.Column2, false, true );
                }
                else if ( _isColumn != null && _isColumn.Value == false )
                {
                    int index = r.Row;
                    oldLayout.CopyEntireAxis( index, -1, layoutManager, index, -1, r.RowCount, 0 );
                    targetWorksheet.NotifyRowVisibilityChange( index, r.Row2, false, false, true );
                }
                else
                {
                    // The null-axis case refines the reference the same way saving did, so both
                    // axes are restored over matching spans.
                    targetWorksheet.RefineAccessibleRangeReference( ref r );
                    int index = r.Column;
                    oldLayout.CopyEntireAxis( -1, index, layoutManager, -1, index, 0, r.ColumnCount );
                    targetWorksheet.NotifyColumnVisibilityChange( index, r.Column2, false, true );
                    index = r.Row;
                    oldLayout.CopyEntireAxis( index, -1, layoutManager, index, -1, r.RowCount, 0 );
                    targetWorksheet.NotifyRowVisibilityChange( index, r.Row2, false, false, true );
                }
            }
        }
        /// <summary>
        /// Builds a ClearOutline command from the worksheet's current first selection, or from the
        /// whole sheet when nothing is selected.
        /// </summary>
        public static RowColumnActionsCommand ClearOutline( Worksheet worksheet )
        {
            return new RowColumnActionsCommand( worksheet );
        }
    }
}
