/*
 * Describes one spreadsheet action and its outcome. ActionData records the action group and code,
 * a source rectangle and a target rectangle, and the worksheets involved. While the action runs,
 * callers test ranges against it with the overlap and intersect helpers. They also collect the
 * affected tables, pivot tables, drawing objects, form-control backups, expressions and merged
 * cells. ExecuteFinalize then synchronizes queued table columns and runs every registered
 * ActionObserver, in order, on the same ActionData. ActionNode is the payload stored in an
 * RTree<ActionNode>, tagging a region with an observer type and an optional object, and
 * ActionResult<T> carries success or failure with details, a value and an invalidation category.
 */
using System;
using System.Collections.Generic;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Auto layout lets the runtime order the two fields as it likes, since the struct is never
    /// marshalled by layout.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
    internal struct ActionNode : System.IEquatable<ActionNode>
    {
        /// <summary>
        /// Holds the Table, PivotTable, ArrayFormulaExpression or AutoFilter matching Type, or null
        /// when built from a bare type.
        /// </summary>
        internal object AssociatedObject;
        internal ActionObserverType Type;

        public ActionNode(ActionObserverType type)
        {
            this.AssociatedObject = null;
            this.Type = type;
        }

        public ActionNode(Table table)
        {
            this.AssociatedObject = table;
            this.Type = ActionObserverType.Table;
        }

        internal ActionNode(Spreadsheet.PivotTables.PivotTable pivotTable)
        {
            this.AssociatedObject = pivotTable;
            this.Type = ActionObserverType.PivotTable;
        }

        public ActionNode(Spreadsheet.CalcEngine.ArrayFormulaExpression arrayFormulaExpr)
        {
            this.AssociatedObject = arrayFormulaExpr;
            this.Type = ActionObserverType.ArrayFormula;
        }

        public ActionNode(AutoFilter autoFilter)
        {
            AssociatedObject = autoFilter;
            Type = ActionObserverType.AutoFilter;
        }

        public override int GetHashCode()
        {
            return (int)Type;
        }

        public bool Equals(ActionNode other)
        {
            return Type == other.Type;
        }

        /// <summary>
        /// In intersect mode it asks whether the query rectangle touches the node's object;
        /// otherwise it asks whether the rectangle covers it. Only pivot tables with a layout get a
        /// finer test. Every other case falls to default, which answers true for intersecting and
        /// otherwise defers to the RTree node's own bounds.
        /// </summary>
        internal bool IsIntersectOrOverlaps(RTree<ActionNode>.RTreeNode rTreeNode, bool intersecting, int row, int column, int row2, int column2)
        {
            switch (Type)
            {
                case ActionObserverType.PivotTable:
                    // Without a Layout there is no computed range to test, so the pivot table is
                    // handled like any other node.
                    if (AssociatedObject is Spreadsheet.PivotTables.PivotTable pivotTable
                        && pivotTable.Layout != null)
                    {
                        if (intersecting)
                        {
                            // A pivot table counts as hit if either its body range or a non-empty
                            // filter range touches the rectangle.
                            if (pivotTable.Layout.Range.IsIntersected(row, column, row2, column2))
                                return true;

                            return !pivotTable.Layout.FilterRange.IsEmpty() && pivotTable.Layout.FilterRange.IsIntersected(row, column, row2, column2);
                        }

                        // To be covered, the body must be overlapped and so must the filter range,
                        // unless the pivot table has no filter range.
                        if (pivotTable.Layout.Range.IsOverlapped(row, column, row2, column2))
                        {
                            return pivotTable.Layout.FilterRange.IsEmpty() || pivotTable.Layout.FilterRange.IsOverlapped(row, column, row2, column2);
                        }
                        return false;
                    }
                    // Pivot tables without a layout jump here and use the node's rectangle instead
                    // of their own ranges.
                    goto default;
                default:
                    return intersecting || rTreeNode.IsOverlapped(row, column, row2, column2);
            }
        }
    }

    /// <summary>
    /// Hook registered on an ActionData through RegisterFinalizer. Process runs once per
    /// registration when ExecuteFinalize is called, and both methods receive the ActionData by
    /// reference so an observer can change it.
    /// </summary>
    internal abstract class ActionObserver
    {
        protected internal abstract bool ShouldStopProcessing(Worksheet worksheet, ref ActionData actionData);

        /// <summary>
        /// The default never asks to stop, so subclasses that don't override it let processing of
        /// the node continue.
        /// </summary>
        internal virtual bool ShouldStopProcessingInternal(Worksheet worksheet, ref RTree<ActionNode>.RTreeNode rTreeNode, ref ActionNode dataNode, ref ActionData rangeActionData)
        {
            return false;
        }

        /// <summary>
        /// Empty by default. It receives the live ActionData by ref, so changes made here are seen
        /// by later observers and by the caller of ExecuteFinalize.
        /// </summary>
        protected internal virtual void Process(ref ActionData actionData)
        {
        }
    }

    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
    public struct ActionResult<T>
    {
        /// <summary>
        /// Never assigned here, so it holds the default struct: Success is false and Value is
        /// default(T).
        /// </summary>
        internal static ActionResult<T> Failed;

        internal string _details;
        T _result;
        internal Reference _range;
        bool _success;
        System.Type _exceptionType;
        ActionCategory _invalidateCategory;

        /// <summary>
        /// Builds a failure that still carries a value, with an empty range and the General
        /// category.
        /// </summary>
        internal static ActionResult<T> Fail(T value, string details)
        {
            return new ActionResult<T>
            {
                _details = details,
                _result = value,
                _range = Reference.Empty,
                _success = false,
                _exceptionType = null,
                _invalidateCategory = ActionCategory.General,
            };
        }

        internal void SetInvalidateCategory(ActionCategory invalidateCategory)
        {
            _invalidateCategory = invalidateCategory;
        }

        /// <summary>
        /// Same as the two-argument Fail, but it also records an exception type for callers that
        /// raise one for this failure.
        /// </summary>
        internal static ActionResult<T> Fail(T value, string details, System.Type exceptionType)
        {
            return new ActionResult<T>
            {
                _details = details,
                _result = value,
                _range = Reference.Empty,
                _success = false,
                _exceptionType = exceptionType,
                _invalidateCategory = ActionCategory.General,
            };
        }

        public ActionResult(string details)
        {
            this._details = details;
            this._result = default(T);
            this._success = false;
            this._exceptionType = null;
            this._invalidateCategory = ActionCategory.General;
            this._range = Reference.Empty;
        }

        public ActionResult(string details, System.Type exceptionType)
        {
            this._details = details;
            this._result = default(T);
            this._success = false;
            this._exceptionType = exceptionType;
            this._invalidateCategory = ActionCategory.General;
            this._range = Reference.Empty;
        }

        /// <summary>
        /// This constructor still yields Success false despite taking a value. It is the failure
        /// form that also sets the invalidation category.
        /// </summary>
        public ActionResult(T value, string details, ActionCategory category)
        {
            this._details = details;
            this._result = value;
            this._success = false;
            this._exceptionType = null;
            this._invalidateCategory = category;
            this._range = Reference.Empty;
        }

        /// <summary>
        /// Only the two constructors that take a value without details mark the result successful.
        /// </summary>
        public ActionResult(T value)
        {
            this._details = null;
            this._result = value;
            this._success = true;
            this._exceptionType = null;
            this._invalidateCategory = ActionCategory.General;
            this._range = Reference.Empty;
        }

        public ActionResult(T value, ActionCategory invalidateCategory)
        {
            this._details = null;
            this._result = value;
            this._success = true;
            this._exceptionType = null;
            this._invalidateCategory = invalidateCategory;
            this._range = Reference.Empty;
        }


        public bool Success => _success;
        public string Details => _details;
        public T Value => _result;
        internal System.Type ExceptionType => _exceptionType;
        public ActionCategory Category => _invalidateCategory;
        public Reference Range => _range;
        /// <summary>
        /// Lets a result be tested directly in if statements. It is false for every Fail and for
        /// the constructors that take details.
        /// </summary>
        public static implicit operator bool(ActionResult<T> result)
        {
            return result._success;
        }
        /// <summary>
        /// Unwraps the value even on failure, where it is whatever was passed in or default(T).
        /// </summary>
        public static implicit operator T(ActionResult<T> result)
        {
            return result._result;
        }
    }

    /// <summary>
    /// Mutable struct that code is expected to pass by ref. A copy shares any lists already
    /// created, but lists created lazily on a copy, and any flags set on it, never reach the
    /// original.
    /// </summary>
    internal struct ActionData
    {
        /// <summary>
        /// Action codes are packed into an int. Bits 16 to 18 give the group, and a small index in
        /// the low bits picks the action within the group. Masking with 7 &lt;&lt; 16 recovers the
        /// group: TABLE_ACTION_RESIZE, 196608 | 2 = 196610, masks back to ACTION_GROUP_TABLE,
        /// 196608.
        /// </summary>
        internal const int ACTION_GENERAL = 0;
        internal const int ACTION_GROUP_WORKSHEET = 1 << 16;
        internal const int ACTION_GROUP_CELL = 1 << 17;
        internal const int ACTION_GROUP_TABLE = 1 << 17 | 1 << 16;
        internal const int ACTION_GROUP_FILTER = 1 << 18;
        internal const int ACTION_GROUP_SORT = 1 << 18 | 1 << 16;
        internal const int ACTION_GROUP_PIVOTTABLE = 1 << 18 | 1 << 17;

        // Filter Actions
        internal const int FILTER_ACTION_RESIZE = (1 << 18) | 1;
        /// <summary>
        /// Filter actions share their group bits with ACTION_GROUP_FILTER (1 &lt;&lt; 18 = 262144),
        /// so FILTER_ACTION_CREATE is 262146.
        /// </summary>
        internal const int FILTER_ACTION_CREATE = (1 << 18) | 2;

        // Sort Actions
        internal const int SORT_ACTION_APPLY = (1 << 18) | (1 << 16) | 12;

        // Table Actions
        internal const int TABLE_ACTION_NONE = 1 << 17 | 1 << 16;
        /// <summary>
        /// The group value itself doubles as TABLE_ACTION_NONE, the index-0 action, and the same
        /// holds for WORKSHEET_ACTION_REMOVE and CELL_ACTION_SET_VALUE in their groups.
        /// </summary>
        internal const int TABLE_ACTION_CREATE = (1 << 17) | (1 << 16) | 1;
        internal const int TABLE_ACTION_RESIZE = (1 << 17) | (1 << 16) | 2;
        internal const int TABLE_ACTION_SHOW_HEADERS = (1 << 17) | (1 << 16) | 3;
        internal const int TABLE_ACTION_INSERT_COLUMN = (1 << 17) | (1 << 16) | 4;
        internal const int TABLE_ACTION_REMOVE_COLUMN = (1 << 17) | (1 << 16) | 5;
        internal const int TABLE_ACTION_INSERT_ROW = (1 << 17) | (1 << 16) | 6;
        internal const int TABLE_ACTION_REMOVE_ROW = (1 << 17) | (1 << 16) | 7;

        // Worksheet Actions
        internal const int WORKSHEET_ACTION_REMOVE = 1 << 16;
        /// <summary>
        /// Indices 12 through 15 are the shift actions. IsMoveAction relies on them being
        /// contiguous, so new worksheet codes must not be placed between SHIFT_DOWN and SHIFT_UP.
        /// </summary>
        internal const int WORKSHEET_ACTION_INSERT_ROW = 1 << 16 | 1;
        internal const int WORKSHEET_ACTION_INSERT_COLUMN = 1 << 16 | 2;
        internal const int WORKSHEET_ACTION_REMOVE_ROW = 1 << 16 | 3;
        internal const int WORKSHEET_ACTION_REMOVE_COLUMN = 1 << 16 | 4;
        internal const int WORKSHEET_ACTION_COPY = 1 << 16 | 5;
        internal const int WORKSHEET_ACTION_MOVE = 1 << 16 | 6;
        internal const int WORKSHEET_ACTION_SWAP = 1 << 16 | 7;
        internal const int WORKSHEET_ACTION_CLEAR = 1 << 16 | 8;
        internal const int WORKSHEET_ACTION_CLIPBOARD_PASTE = 1 << 16 | 9;
        internal const int WORKSHEET_ACTION_MERGE_CELL = 1 << 16 | 10;
        internal const int WORKSHEET_ACTION_CLIPBOARD_CUT = 1 << 16 | 11;
        internal const int WORKSHEET_ACTION_SHIFT_DOWN = 1 << 16 | 12;
        internal const int WORKSHEET_ACTION_SHIFT_TORIGHT = 1 << 16 | 13;
        internal const int WORKSHEET_ACTION_SHIFT_TOLEFT = 1 << 16 | 14;
        internal const int WORKSHEET_ACTION_SHIFT_UP = 1 << 16 | 15;
        internal const int WORKSHEET_ACTION_TRANSPOSE = 1 << 16 | 16;

        // Cell Action
        internal const int CELL_ACTION_SET_VALUE = 1 << 17;
        /// <summary>
        /// Cell codes sit under group 1 &lt;&lt; 17 (131072), so CELL_ACTION_SET_FORMULA is 131073.
        /// </summary>
        internal const int CELL_ACTION_SET_FORMULA = (1 << 17) | 1;
        internal const int CELL_ACTION_CLEAR_FORMULA = (1 << 17) | 2;
        internal const int CELL_ACTION_SET_VALUE_FORMCONTROL = (1 << 17) | 3;

        // Pivot Table Action
        internal const int PIVOT_TABLE_ADD_PAGE_FIELD = (1 << 18) | (1 << 17) | 1;

        /// <summary>
        /// For the source rectangle (_row.._row2, _column.._column2) and the target (_toRow..,
        /// _toColumn..), -1 in the first coordinate means the whole axis. The range helpers treat
        /// it as matching everything, and GetAccessibleReference turns it into concrete bounds.
        /// </summary>
        internal Command _command;
        internal List<Reference> _mergedCells;
        internal List<Expression> _expressions;
        internal int _row;
        internal int _row2;
        internal int _column;
        internal int _column2;
        internal int _toRow;
        internal int _toColumn;
        internal int _toRow2;
        internal int _toColumn2;
        internal Actions _action;
        /// <summary>
        /// Outcome of the action as ActionResult&lt;object&gt;, kept here so observers and later
        /// steps can read or replace it.
        /// </summary>
        internal ActionResult<object> Result;
        /// <summary>
        /// Holds one of the packed action codes above. It is compared by exact value, and it is
        /// returned as ContextData for cell and table actions.
        /// </summary>
        internal int _actionDetails;
        internal object _contextData;

        internal bool IsRequiredChangeValue;
        internal bool ContainsTableBoundCells;

        internal bool _isSource;

        internal PrimitiveValue OriginalValue;

        internal List<Table> ChangingTables;
        internal List<PivotTables.PivotTable> ChangingPivotTables;
        internal List<Table.SyncRequiredTableColumnSegment> SyncRequiredColumnTables;

        /// <summary>
        /// Set by QueueSynchronizeTableColumns and read only when SynchronizeTableColumns runs.
        /// They stay false unless queued beforehand.
        /// </summary>
        bool _syncTableColsSuffixIncreasing;
        bool _syncTableColsRemoveIfOverlap;

        /// <summary>
        /// Records only the options. No sync happens until SynchronizeTableColumns or
        /// ExecuteFinalize runs, and then only if SyncRequiredColumnTables is non-null.
        /// </summary>
        internal void QueueSynchronizeTableColumns(bool suffixIncreasing, bool removeIfOverlap)
        {
            _syncTableColsSuffixIncreasing = suffixIncreasing;
            _syncTableColsRemoveIfOverlap = removeIfOverlap;
        }

        internal Table ProcessingTable;
        /// <summary>
        /// Table the action's range intersects. AddRemovedTable clears it when that table is being
        /// removed, so later steps no longer treat it as intersected.
        /// </summary>
        internal Table _intersectedTable;
        internal bool _intersectedTableIsOverlapped;

        /// <summary>
        /// Tells what should happen to the filter on the source and target worksheets after the
        /// action: nothing, removal or a move.
        /// </summary>
        internal FilterPostActions _worksheetFilterPostAction;
        internal FilterPostActions _targetWorksheetFilterPostAction;

        public enum FilterPostActions : byte
        {
            None,
            Remove,
            Move
        }

        /// <summary>
        /// Undo is signalled through the copy type rather than a flag of its own.
        /// </summary>
        internal bool _isUndoing => _copyType == Worksheet.CopyType.Undoing;

        internal bool ToggleTableTotalsRowWithoutMoving;

        internal Worksheet _worksheet;
        internal Worksheet _targetWorksheet;
        internal BaseManipulationOptions _options;

        /// <summary>
        /// Created on first RegisterFinalizer. Order of registration is the order in which
        /// ExecuteFinalize calls Process.
        /// </summary>
        List<ActionObserver> _actionObservers;

        internal List<Drawing.DrawingObject> UncopiedLinkedDrawingObjects;
        internal List<Drawing.DrawingObject> _moveOrCopyDrawingObjects;
        internal List<Drawing.DrawingObject> _sourceDrawingObjects;
        internal Dictionary<string, Drawing.ConnectionShape.ConnectionStateData> _relativeConnectorsStateData;

        internal bool _ignoreFireEvents;
        internal Dictionary<uint, Drawing.Shape.StateData> _shapeDatas;
        internal bool _excludeFreeFloating;

        internal Worksheet.CopyType _copyType;
        internal PasteSpecialOperation _pasteOperation;

        public Actions Action => _action;

        public BaseManipulationOptions ManipulationOptions => _options;

        /// <summary>
        /// Resets only the processing action. The prevent flags stay set;
        /// CleanPreventedProcessingTables resets those.
        /// </summary>
        internal void ClearChangingTablesProcessingAction()
        {
            if (ChangingTables != null)
            {
                foreach (var table in ChangingTables)
                {
                    table._processingAction = StructuredObjectAction.None;
                }
            }
        }

        public int Row => this._row;

        public int Row2 => this._row2;

        /// <summary>
        /// Count is inclusive, so rows 3..7 give 5. With _row at -1 it does not give the sheet's
        /// row count.
        /// </summary>
        public int RowCount => this._row2 - this._row + 1;

        public int ColumnCount => this._column2 - this._column + 1;

        public int Column => this._column;

        public int Column2 => this._column2;

        public int ToRow => this._toRow;

        public int ToColumn => this._toColumn;

        public int ToRow2 => this._toRow2;

        public int ToColumn2 => this._toColumn2;

        /// <summary>
        /// True while a worksheet move is being run by a table that is removing and inserting rows.
        /// That tells callers the move has already been arranged by the table itself.
        /// </summary>
        internal bool IsAlreadyValidAction
        {
            get
            {
                return _action == Actions.Worksheet &&
                    _actionDetails == WORKSHEET_ACTION_MOVE &&
                    ProcessingTable != null && ProcessingTable._processingAction == StructuredObjectAction.RemovingAndInsertingRow;
            }
        }

        internal int TranslatedRows;
        internal int TranslatedColumns;

        /// <summary>
        /// Cell and Table actions return the boxed packed code from _actionDetails. All other
        /// actions return _contextData, which may be null.
        /// </summary>
        public object ContextData
        {
            get
            {
                switch (_action)
                {
                    case Actions.Cell:
                    case Actions.Table:
                        return _actionDetails;

                    default:
                        return _contextData;
                }
            }
        }

        public Worksheet Worksheet => this._worksheet;


        public Worksheet TargetWorksheet => this._targetWorksheet;


        /// <summary>
        /// Counts MOVE and the four shift codes as moves. For example SHIFT_TORIGHT (65536 | 13)
        /// lies in 65548..65551 and matches, while TRANSPOSE (65536 | 16) does not.
        /// </summary>
        internal static bool IsMoveAction(int actionDetails)
        {
            if (actionDetails == WORKSHEET_ACTION_MOVE || (WORKSHEET_ACTION_SHIFT_DOWN <= actionDetails && actionDetails <= WORKSHEET_ACTION_SHIFT_UP))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Despite the name, this checks containment: true when rangeRef lies fully inside the
        /// source rectangle, where a -1 source axis accepts any range. The UI extra case accepts a
        /// whole-column rangeRef (Row -1) when the source spans every row explicitly. For example,
        /// with a source of rows 0..RowCount-1, columns 2..5, and a rangeRef of row -1, columns
        /// 3..4, the plain test fails because 0 &lt;= -1 is false, but this branch returns true.
        /// </summary>
        internal bool IsSourceOverlap(ref Reference rangeRef, bool isUi = false)
        {
            bool IsOverlap =
                           (_row == -1 || _row <= rangeRef.Row && _row2 >= rangeRef.Row2) &&
                           (_column == -1 || _column <= rangeRef.Column && _column2 >= rangeRef.Column2);

            if (!IsOverlap && isUi && rangeRef.Row == -1 && (((_row2 - _row + 1) == _worksheet.RowCount)) &&
                           (_column <= rangeRef.Column && _column2 >= rangeRef.Column2))
            {
                return true;
            }

            return IsOverlap;
        }

        /// <summary>
        /// Same containment test on raw coordinates. The argument rectangle must lie within the
        /// source bounds on each axis that is not -1.
        /// </summary>
        internal bool IsSourceOverlap(int row, int column, int row2, int column2)
        {
            return (_row == -1 || _row <= row && _row2 >= row2) &&
                               (_column == -1 || _column <= column && _column2 >= column2);
        }

        /// <summary>
        /// A single column is in the source when it lies between _column and _column2 inclusive, or
        /// when the source covers all columns.
        /// </summary>
        internal bool IsSourceIntersectColumn(int column)
        {
            return _column <= column && column <= _column2 || _column == -1;

        }

        internal bool IsSourceIntersectRow(int row)
        {
            return _row <= row && row <= _row2 || _row == -1;
        }

        /// <summary>
        /// Uses ToColumn2, which reads _toColumn2, so it matches the other target helpers.
        /// </summary>
        internal bool IsTargetIntersectColumn(int column)
        {
            return _toColumn <= column && column <= ToColumn2 || _toColumn == -1;
        }

        internal bool IsTargetIntersectRow(int row)
        {
            return _toRow <= row && row <= ToRow2 || _toRow == -1;
        }

        internal bool IsSourceOverlap(ref RangeReference rangeRef)
        {
            return (_row == -1 || _row <= rangeRef._topLeft._row && _row2 >= rangeRef._bottomRight._row) &&
                               (_column == -1 || _column <= rangeRef._topLeft._column && _column2 >= rangeRef._bottomRight._column);
        }

        /// <summary>
        /// Containment against an RTree node's Top, Bottom, Left and Right, used when walking the
        /// tree for nodes wholly inside the source.
        /// </summary>
        internal bool IsSourceOverlap(ref RTree<ActionNode>.RTreeNode node)
        {
            return (_row == -1 || _row <= node.Top && _row2 >= node.Bottom) &&
                               (_column == -1 || _column <= node.Left && _column2 >= node.Right);
        }

        internal bool IsTargetOverlap(ref RTree<ActionNode>.RTreeNode node)
        {
            return (_toRow == -1 || _toRow <= node.Top && ToRow2 >= node.Bottom) &&
                               (_toColumn == -1 || _toColumn <= node.Left && ToColumn2 >= node.Right);
        }

        internal bool IsTargetOverlap(ref Reference rangeRef)
        {
            return (_toRow == -1 || _toRow <= rangeRef.Row && ToRow2 >= rangeRef.Row2) && (_toColumn == -1 || _toColumn <= rangeRef.Column && ToColumn2 >= rangeRef.Column2);
        }

        internal bool IsTargetOverlap(ref RangeReference rangeRef)
        {
            return (_toRow == -1 || _toRow <= rangeRef._topLeft._row && ToRow2 >= rangeRef._bottomRight._row) && (_toColumn == -1 || _toColumn <= rangeRef._topLeft._column && ToColumn2 >= rangeRef._bottomRight._column);
        }

        /// <summary>
        /// True overlap test: the rectangles share at least one cell, since each start is not past
        /// the other's end. For example, a target of rows 2..4 intersects a range of rows 4..9.
        /// </summary>
        internal bool IsTargetIntersect(ref Reference rangeRef)
        {
            return (_toRow == -1 || _toRow <= rangeRef.Row2 && ToRow2 >= rangeRef.Row) && (_toColumn == -1 || _toColumn <= rangeRef.Column2 && ToColumn2 >= rangeRef.Column);
        }

        internal bool IsTargetIntersect(ref RangeReference rangeRef)
        {
            return (_toRow == -1 || _toRow <= rangeRef._bottomRight._row && ToRow2 >= rangeRef._topLeft._row) && (_toColumn == -1 || _toColumn <= rangeRef._bottomRight._column && ToColumn2 >= rangeRef._topLeft._column);
        }

        /// <summary>
        /// Registering the same observer twice has no effect because Contains is checked first.
        /// This must be called on the same ActionData storage that later runs ExecuteFinalize,
        /// because the list is created lazily.
        /// </summary>
        public void RegisterFinalizer(ActionObserver observer)
        {
            var list = _actionObservers;
            if (list == null)
            {
                list = new List<ActionObserver>();
                list.Add(observer);
                _actionObservers = list;
                return;
            }
            if (!list.Contains(observer))
            {
                list.Add(observer);
            }
        }

        /// <summary>
        /// Table columns are synchronized before any observer runs, so observers see the
        /// synchronized tables. The count is read once, so observers registered during this loop
        /// are not run in this pass.
        /// </summary>
        internal void ExecuteFinalize()
        {
            SynchronizeTableColumns();

            var list = _actionObservers;
            if (list != null)
            {
                for (int i = 0, n = list.Count; i < n; i++)
                {
                    list[i].Process(ref this);
                }
            }
        }

        /// <summary>
        /// Does nothing unless some table segment was added through AddSyncRequiredTable. The true
        /// argument is passed unconditionally, and the other two come from the queued flags.
        /// </summary>
        internal void SynchronizeTableColumns(bool notifyDependency = false)
        {
            if (SyncRequiredColumnTables != null)
            {
                Tables.SynchronizeTableColumns(ref this, _syncTableColsSuffixIncreasing, _syncTableColsRemoveIfOverlap, true, notifyDependency);
            }
        }

        /// <summary>
        /// _preventSetAsProcessingTable doubles as a membership mark. A table already flagged is
        /// skipped, so each table is added at most once until CleanPreventedProcessingTables clears
        /// the flags.
        /// </summary>
        internal void AddChangingTable(Table table)
        {
            if (table._preventSetAsProcessingTable)
                return;

            if (ChangingTables == null)
            {
                ChangingTables = new List<Table>();
            }
            ChangingTables.Add(table);
            table._preventSetAsProcessingTable = true;
        }

        /// <summary>
        /// Unlike AddChangingTable, there is no guard here, so a pivot table added twice appears
        /// twice.
        /// </summary>
        internal void AddChangingPivotTable(Spreadsheet.PivotTables.PivotTable table)
        {
            if (ChangingPivotTables == null)
            {
                ChangingPivotTables = new List<PivotTables.PivotTable>();
            }
            ChangingPivotTables.Add(table);
        }

        internal void AddSyncRequiredTable(Table.SyncRequiredTableColumnSegment table)
        {
            if (SyncRequiredColumnTables == null)
            {
                SyncRequiredColumnTables = new List<Table.SyncRequiredTableColumnSegment>();
            }
            SyncRequiredColumnTables.Add(table);
        }

        /// <summary>
        /// Does nothing when the options exclude tables and filters. Otherwise it adds the table to
        /// ChangingTables once, marks it as being removed, either by copying or by inserting cells,
        /// and sets its prevent flag.
        /// </summary>
        internal void AddRemovedTable(Table table, bool copy = false)
        {
            if ((_options & BaseManipulationOptions.ExcludeTable_Filter) != 0) return;
            if (ChangingTables == null)
            {
                // The first table goes straight into a new list. The prevent flag is set at the
                // end of the method instead of through AddChangingTable.
                ChangingTables = new List<Table>(1) { table };
            }
            else if (!ChangingTables.Contains(table))
            {
                this.AddChangingTable(table);
            }

            if (copy)
            {
                table._processingAction = StructuredObjectAction.RemovingAndCopyingCell;
            }
            else
            {
                table._processingAction = StructuredObjectAction.RemovingAndInsertingCell;
                // A table removed by shifting is no longer the intersected table, so the reference
                // is dropped. A copy leaves the source table in place, so the reference is kept.
                if (object.ReferenceEquals(_intersectedTable, table))
                {
                    _intersectedTable = null;
                }
            }
            table._preventSetAsProcessingTable = true;
        }

        /// <summary>
        /// Reverses the marks set by AddChangingTable and AddRemovedTable, letting these tables be
        /// added again by a later action.
        /// </summary>
        internal void CleanPreventedProcessingTables(bool clearProcessingAction)
        {
            var tableList = ChangingTables;

            if (tableList != null)
            {
                for (int i = 0, n = tableList.Count; i < n; i++)
                {
                    tableList[i]._preventSetAsProcessingTable = false;
                    
                    if (clearProcessingAction)
                    {
                        tableList[i]._processingAction = StructuredObjectAction.None;
                    }
                }
            }
        }

        /// <summary>
        /// Keeps linked drawing objects that were not copied, creating the list with the first one.
        /// </summary>
        internal void AddUncopiedLinkedDrawingObject(Drawing.DrawingObject drawingObject)
        {
            var list = this.UncopiedLinkedDrawingObjects;
            if (list == null)
            {
                list = this.UncopiedLinkedDrawingObjects = new List<Drawing.DrawingObject>(1) { drawingObject };
                return;
            }
            list.Add(drawingObject);
        }

        /// <summary>
        /// 취소를 위한 Formula Action의 Expression들을 보관
        /// </summary>
        internal void AddExpression(Expression expression)
        {
            if (_expressions == null)
            {
                _expressions = new List<Expression>();
            }
            _expressions.Add(expression);
        }

        /// <summary>
        /// 취소를 위한 Merged Cell들을 보관
        /// </summary>
        internal void AddMergedCell(Reference mergedCell)
        {
            if (_mergedCells == null)
            {
                _mergedCells = new List<Reference>();
            }
            _mergedCells.Add(mergedCell);
        }

        /// <summary>
        /// Backs up the value of a form control's linked cell into shapeDatas, keyed by the shape's
        /// id. It returns silently when there is no linked cell, the text does not parse, or it
        /// resolves to no reference. The reference is resolved relative to the control's worksheet,
        /// but it may name another sheet, and then that sheet's cell is read.
        /// </summary>
        internal static void CreateControlData(FormControls.ControlShape controlShape, Dictionary<uint, Drawing.Shape.StateData> shapeDatas)
        {
            string linkedCell = controlShape.Control.LinkedCell;
            if (String.IsNullOrEmpty(linkedCell))
            {
                return;
            }

            FormControls.Control control = controlShape.Control;
            Worksheet worksheet = control.WorksheetDrawing.Worksheet;
            Workbook workbook = worksheet._workbook;
            FormulaEngine _formulaEngine = workbook._formulaEngine;
            if (_formulaEngine.Parse(linkedCell, out var e, false))
            {
                var res = WorksheetReference.Empty;
                if (WorksheetReference.TryGetSourceReference(e, ref res, worksheet, false))
                {
                    if (!res.IsEmpty)
                    {
                        FormControls.ControlData data = new FormControls.ControlData();
                        worksheet = res.WorksheetInternal ?? control.WorksheetDrawing.Worksheet;
                        int r = res.Row, c = res.Column;
                        CellEditCommand.GetBackupValue(worksheet, r, c, out data._backupValue, out data._isBackupFormula);
                        // A StateData is created only if the shape has none yet. An existing entry
                        // keeps its other data and just gets its control backup replaced.
                        if (!shapeDatas.ContainsKey(controlShape._cNvPr._id))
                            shapeDatas[controlShape._cNvPr._id] = new Drawing.Shape.StateData(controlShape, false, false, false);
                        shapeDatas[controlShape._cNvPr._id]._control = data;
                    }
                }
            }
        }

        /// <summary>
        /// Creates the dictionary on first use so CreateControlData always gets a non-null map.
        /// </summary>
        internal void AddControlData(FormControls.ControlShape controlShape)
        {
            if (_shapeDatas == null)
                _shapeDatas = new Dictionary<uint, Drawing.Shape.StateData>();

            CreateControlData(controlShape, _shapeDatas);
        }

        /// <summary>
        /// Appends to the moved or copied list and, only when a source is given, to the source
        /// list. Null sources are skipped, so the two lists can differ in length and their indexes
        /// need not line up.
        /// </summary>
        internal void AddMoveOrCopyDrawingObject(Drawing.DrawingObject drawingObject, Drawing.DrawingObject sourceDrawingObject)
        {
            var list = this._moveOrCopyDrawingObjects;
            if (list == null)
            {
                this._moveOrCopyDrawingObjects = new List<Drawing.DrawingObject>() { drawingObject };
                if (sourceDrawingObject != null)
                {
                    this._sourceDrawingObjects = new List<Drawing.DrawingObject>() { sourceDrawingObject };
                }
                return;
            }

            list.Add(drawingObject);
            if (sourceDrawingObject != null)
            {
                (this._sourceDrawingObjects ?? (this._sourceDrawingObjects = new List<Drawing.DrawingObject>())).Add(sourceDrawingObject);
            }
        }

        /// <summary>
        /// Replaces -1 markers with concrete bounds. A whole-axis source becomes 0 to count-1,
        /// using the worksheet's row or column count. A whole-axis target starts at 0, and its end
        /// is the resolved source extent computed as row2 - row + 1. For example, a source of rows
        /// 2..5 with target row -1 yields toRow 0 and toRow2 4.
        /// </summary>
        internal void GetAccessibleReference(
            out int row, out int column, out int row2, out int column2, 
            out int toRow, out int toColumn, out int toRow2, out int toColumn2)
        {
            var worksheet = this._worksheet;
            row = _row;
            column = _column;
            toRow = _toRow;
            toColumn = _toColumn;

            if (row == -1)
            {
                row = 0;
                row2 = worksheet._rowCount - 1;
            }
            else
            {
                row2 = this._row2;
            }

            // The source rows must be resolved first, because the target end is derived from them.
            if (toRow == -1)
            {
                toRow = 0;
                toRow2 = row2 - row + 1;
            }
            else
            {
                toRow2 = this.ToRow2;
            }

            if (column == -1)
            {
                column = 0;
                column2 = worksheet._columnCount - 1;
            }
            else
            {
                column2 = this._column2;
            }

            if (toColumn == -1)
            {
                toColumn = 0;
                toColumn2 = column2 - column + 1;
            }
            else
            {
                toColumn2 = this.ToColumn2;
            }
        }

        /// <summary>
        /// Lists the action codes that change cells in the source range. Move, swap and cut also
        /// change the target, while clear, the cell actions and sort change the source only.
        /// </summary>
        internal bool IsModifiedSource()
        {
            switch (_actionDetails)
            {
                case WORKSHEET_ACTION_MOVE:
                case WORKSHEET_ACTION_SWAP:
                case WORKSHEET_ACTION_CLEAR:
                case WORKSHEET_ACTION_CLIPBOARD_CUT:
                case CELL_ACTION_SET_VALUE:
                case CELL_ACTION_SET_FORMULA:
                case CELL_ACTION_CLEAR_FORMULA:
                case CELL_ACTION_SET_VALUE_FORMCONTROL:
                case SORT_ACTION_APPLY:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Copy and paste change only the target. Move, swap and cut appear in both lists because
        /// they change both ranges.
        /// </summary>
        internal bool IsModifiedTarget()
        {
            switch (_actionDetails)
            {
                case WORKSHEET_ACTION_COPY:
                case WORKSHEET_ACTION_MOVE:
                case WORKSHEET_ACTION_SWAP:
                case WORKSHEET_ACTION_CLIPBOARD_PASTE:
                case WORKSHEET_ACTION_CLIPBOARD_CUT:
                    return true;
                default:
                    return false;
            }
        }
    }
}
