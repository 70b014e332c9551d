/*
 * Tracks the rectangular ranges of sheet objects in a per-worksheet R-tree, each tagged with an
 * ActionObserverType and an associated object, and decides whether a pending worksheet, cell or
 * sort action must be stopped. AddRange and RemoveRange keep the tree and the worksheet's
 * array-formula and table-formula counters in step, while the Query methods return the objects or
 * tree nodes whose rectangles meet a given area. ShouldStopProcessing runs a fixed chain:
 * registered general observers, then the built-in observer for each tree entry hit by the action's
 * source or destination area, then merged-cell and sparkline rules, then post observers and
 * finally UI lock checks, returning true at the first one that objects. Observers are held in
 * static arrays shared by every worksheet, with built-ins at fixed slots and Register appending to
 * the end. Suspend and Resume form a counter that turns the stop check off while it is non-zero.
 */
using System;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.CalcEngine;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Localization;
using static GrapeCity.Spreadsheet.PivotTables.PivotTable;
using GrapeCity.Spreadsheet.Storages;
using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet;

internal sealed class ActionManager
{
    /// <summary>
    /// Slots below this index hold the built-in observers set up in the static constructor;
    /// Register places general observers from here on, and both Unregister and the first loop of
    /// ShouldStopProcessingPrivate start scanning here, so built-ins are never unregistered or run
    /// by that loop.
    /// </summary>
    private const int GENERAL_OBSERVER_START_INDEX = 5;

    internal static ActionObserver ExtraDataFinalizer;

    /// <summary>
    /// Indexed by the integer value of ActionObserverType in ExecuteStopProcessing, so each
    /// built-in must sit at the slot equal to the type value its nodes carry. Shared by every
    /// ActionManager instance.
    /// </summary>
    private static ActionObserver[] _actionObservers;
    /// <summary>
    /// Observers run after all built-in and merged-cell checks in ShouldStopProcessingPrivate;
    /// starts as the shared empty array and grows on demand.
    /// </summary>
    private static ActionObserver[] _postBuiltInActionObservers;

    /// <summary>
    /// Count of used slots in _actionObservers, built-in slots included; the array can be longer
    /// than this after doubling.
    /// </summary>
    private static int _rangeObserverLength;
    /// <summary>
    /// Count of used slots in _postBuiltInActionObservers.
    /// </summary>
    private static int _postBuiltInObserverLength;

    private const int MAX_COUNT = int.MaxValue;

    /// <summary>
    /// Spatial index of object ranges with column as x and row as y; every insert and query passes
    /// column before row, the reverse of the row-first order used by this class's own methods.
    /// </summary>
    private RTree<ActionNode> _objectsRTree;
    private Worksheet _worksheet;
    /// <summary>
    /// Nesting depth of Suspend calls; ShouldStopProcessingPrivate returns false at once whenever
    /// it is non-zero.
    /// </summary>
    private int _suspendChecking;

    // Observers are allocated in static constructor
    static ActionManager()
    {
        // The assignment also sets the used length to 5, so the first Register call finds the
        // array full and doubles it to 10 before writing to slot 5.
        _actionObservers = new ActionObserver[_rangeObserverLength = 5];
        // Slot numbers must match the type values of the nodes, since ExecuteStopProcessing looks
        // observers up by (int)ActionNode.Type.
        _actionObservers[0] = new TableActionObserver();
        _actionObservers[1] = new AutoFilterActionObserver();
        _actionObservers[4] = new ArrayFormulaActionObserver();
        _actionObservers[3] = new PivotTableActionObserver(); // 3
        // Post observers start empty; Register grows this array from length 0 to 1 on its first
        // post call.
        _postBuiltInActionObservers = EmptyArray<ActionObserver>.Instance;
    }

    internal ActionManager(Worksheet worksheet)
    {
        _objectsRTree = new RTree<ActionNode>(16);
        _worksheet = worksheet;
    }

    /// <summary>
    /// Calls nest: each Suspend must be balanced by one Resume, or checking stays off for this
    /// worksheet.
    /// </summary>
    public void Suspend()
    {
        _suspendChecking++;
    }

    public void Resume()
    {
        // Undoes one Suspend; checking resumes only once every Suspend has been matched.
        _suspendChecking--;
    }

    /// <summary>
    /// Appends an observer to the general list or, with postObserver, to the post list. Both arrays
    /// double when full, so with five built-ins the general array grows 5 → 10 → 20 and the post
    /// array 0 → 1 → 2 → 4. Because the arrays are static, the observer applies to every worksheet.
    /// </summary>
    public static void Register(ActionObserver observer, bool postObserver = false)
    {
        if (postObserver)
        {
            if (_postBuiltInActionObservers.Length == _postBuiltInObserverLength)
            {
                // The post array can be empty, where doubling zero would leave no room, so the
                // first growth is to length 1.
                Array.Resize(ref _postBuiltInActionObservers, _postBuiltInObserverLength == 0 ? 1 : _postBuiltInObserverLength << 1);
            }

            _postBuiltInActionObservers[_postBuiltInObserverLength++] = observer;
        }
        else
        {
            if (_actionObservers.Length == _rangeObserverLength)
            {
                // The general array always holds at least the five built-in slots, so doubling
                // never yields zero here.
                Array.Resize(ref _actionObservers, _rangeObserverLength << 1);
            }

            _actionObservers[_rangeObserverLength++] = observer;
        }
    }

    /// <summary>
    /// Removes the observer by shifting the following entries left one place and clearing the freed
    /// last slot, keeping the used prefix free of gaps.
    /// </summary>
    public static void Unregister(ActionObserver observer, bool postObserver = false)
    {
        if (postObserver)
        {
            for (int i = 0; i < _postBuiltInObserverLength; i++)
            {
                if (_postBuiltInActionObservers[i] == observer)
                {
                    int num = i + 1;
                    // Entries after the match are moved down only when any exist; removing the
                    // last used entry just clears its slot.
                    if (num < _postBuiltInObserverLength)
                    {
                        Array.Copy(_postBuiltInActionObservers, num, _postBuiltInActionObservers, i, _postBuiltInObserverLength - num);
                    }

                    // Clearing the slot drops the array's reference to the observer and shrinks
                    // the used length by one.
                    _postBuiltInActionObservers[--_postBuiltInObserverLength] = null;
                }
            }
        }
        else
        {
            // The search starts past the built-in slots, so a built-in observer passed here is
            // never removed.
            for (int j = GENERAL_OBSERVER_START_INDEX; j < _rangeObserverLength; j++)
            {
                if (_actionObservers[j] == observer)
                {
                    int num2 = j + 1;
                    if (num2 < _rangeObserverLength)
                    {
                        Array.Copy(_actionObservers, num2, _actionObservers, j, _rangeObserverLength - num2);
                    }

                    _actionObservers[--_rangeObserverLength] = null;
                }
            }
        }
    }

    /// <summary>
    /// Passes its by-value parameter on to the ref overload.
    /// </summary>
    internal void AddRange(Reference rangeRef, ActionNode node)
    {
        AddRange(ref rangeRef, node);
    }

    /// <summary>
    /// Inserts the rectangle with its node; for array-formula nodes it also raises the worksheet's
    /// array-formula count, and its table-formula count when the expression type is FormulaTable.
    /// RemoveRange by type lowers the same counters when it removes such an entry.
    /// </summary>
    internal void AddRange(ref Reference rangeRef, ActionNode node)
    {
        _objectsRTree.Insert(rangeRef.Column, rangeRef.Row, rangeRef.Column2, rangeRef.Row2, node);
        if (node.Type == ActionObserverType.ArrayFormula)
        {
            _worksheet._arrayFormulaCount++;
            // The associated object of an array-formula node is cast to ArrayFormulaExpression, so
            // any other object type there throws InvalidCastException.
            if (((ArrayFormulaExpression)node.AssociatedObject)._exprType == ExpressionTypes.FormulaTable)
            {
                _worksheet._tableFormulaCount++;
            }
        }
    }

    /// <summary>
    /// Same bookkeeping as the Reference overload, for a RangeReference.
    /// </summary>
    internal void AddRange(ref RangeReference rangeRef, ActionNode node)
    {
        _objectsRTree.Insert(rangeRef.Column, rangeRef.Row, rangeRef.Column2, rangeRef.Row2, node);
        if (node.Type == ActionObserverType.ArrayFormula)
        {
            _worksheet._arrayFormulaCount++;
            if (((ArrayFormulaExpression)node.AssociatedObject)._exprType == ExpressionTypes.FormulaTable)
            {
                _worksheet._tableFormulaCount++;
            }
        }
    }

    /// <summary>
    /// These overloads forward the rectangle with row-first argument order.
    /// </summary>
    internal void RemoveRange(ref Reference rangeRef, ActionObserverType type)
    {
        RemoveRange(rangeRef.Row, rangeRef.Column, rangeRef.Row2, rangeRef.Column2, type);
    }

    internal void RemoveRange(ref RangeReference rangeRef, ActionObserverType type)
    {
        RemoveRange(rangeRef.Row, rangeRef.Column, rangeRef.Row2, rangeRef.Column2, type);
    }

    /// <summary>
    /// Removes every entry of the given type whose tree rectangle meets the query area, not only
    /// ones matching it exactly. QueryIndexesRef fills a node-index buffer and its count; each
    /// node's Index then selects the value slot holding the ActionNode.
    /// </summary>
    internal void RemoveRange(int row, int column, int row2, int column2, ActionObserverType type)
    {
        RTree<ActionNode> objectsRTree = _objectsRTree;
        int arrayLength = 0;
        int[] indexes = null;
        objectsRTree.QueryIndexesRef(column, row, column2, row2, ref arrayLength, ref indexes);
        if (arrayLength != 0)
        {
            // Node indexes from the query address _nodes, and each node's Index addresses _values.
            ActionNode[] values = objectsRTree._values;
            RTree<ActionNode>.RTreeNode[] nodes = objectsRTree._nodes;
            for (int i = 0; i < arrayLength; i++)
            {
                int num = indexes[i];
                int index = nodes[num].Index;
                if (values[index].Type == type)
                {
                    // Counters are lowered before the entry leaves the tree, while its associated
                    // object can still be read.
                    if (type == ActionObserverType.ArrayFormula)
                    {
                        _worksheet._arrayFormulaCount--;
                        if (((ArrayFormulaExpression)values[index].AssociatedObject)._exprType == ExpressionTypes.FormulaTable)
                        {
                            _worksheet._tableFormulaCount--;
                        }
                    }

                    objectsRTree.RemoveEntry(num);
                }
            }
        }
    }

    internal void RemoveRange(Reference rangeRef, object associatedObject)
    {
        RemoveRange(rangeRef.Row, rangeRef.Column, rangeRef.Row2, rangeRef.Column2, associatedObject);
    }

    internal void RemoveRange(ref Reference rangeRef, object associatedObject)
    {
        RemoveRange(rangeRef.Row, rangeRef.Column, rangeRef.Row2, rangeRef.Column2, associatedObject);
    }

    internal void RemoveRange(ref RangeReference rangeRef, object associatedObject)
    {
        RemoveRange(rangeRef.Row, rangeRef.Column, rangeRef.Row2, rangeRef.Column2, associatedObject);
    }

    /// <summary>
    /// Removes entries in the area whose associated object is the same instance, compared by
    /// reference with ==, whatever their type.
    /// </summary>
    internal void RemoveRange(int row, int column, int row2, int column2, object associatedObject)
    {
        RTree<ActionNode> objectsRTree = _objectsRTree;
        int arrayLength = 0;
        int[] indexes = null;
        objectsRTree.QueryIndexesRef(column, row, column2, row2, ref arrayLength, ref indexes);
        if (arrayLength != 0)
        {
            ActionNode[] values = objectsRTree._values;
            RTree<ActionNode>.RTreeNode[] nodes = objectsRTree._nodes;
            for (int i = 0; i < arrayLength; i++)
            {
                int num = indexes[i];
                int index = nodes[num].Index;
                if (values[index].AssociatedObject == associatedObject)
                {
                    objectsRTree.RemoveEntry(num);
                }
            }
        }
    }

    /// <summary>
    /// Collects the associated objects, cast to T, of entries of the given type that pass
    /// IsIntersectOrOverlaps, where intersecting picks the test. The result grows by doubling from
    /// empty, so it can be longer than the match count: callers must read only arrayLength items.
    /// With no hits the shared empty array is returned and arrayLength is 0.
    /// </summary>
    internal T[] QueryObjects<T>(int row, int column, int row2, int column2, bool intersecting, ActionObserverType type, out int arrayLength)
    {
        int[] indexes = _objectsRTree.QueryIndexes(column, row, column2, row2, out var count, EmptyArray<int>.Instance);
        arrayLength = 0;
        if (count == 0)
        {
            return EmptyArray<T>.Instance;
        }

        T[] array = EmptyArray<T>.Instance;
        RTree<ActionNode>.RTreeNode[] nodes = _objectsRTree._nodes;
        ActionNode[] values = _objectsRTree._values;
        for (int i = 0; i < count; i++)
        {
            int num = indexes[i];
            ActionNode actionNode = values[nodes[num].Index];
            if (actionNode.Type == type && actionNode.IsIntersectOrOverlaps(nodes[num], intersecting, row, column, row2, column2))
            {
                if (arrayLength == array.Length)
                {
                    // Math.Max covers the first growth from length 0; later growths double, e.g. 1
                    // → 2 → 4.
                    Array.Resize(ref array, Math.Max(1, arrayLength << 1));
                }

                array[arrayLength++] = (T)values[nodes[num].Index].AssociatedObject;
            }
        }

        return array;
    }

    /// <summary>
    /// The index addresses the tree's value array, as RTreeNode.Index does, not a node index
    /// returned by a query.
    /// </summary>
    internal ActionNode GetActionNode(int index)
    {
        return _objectsRTree._values[index];
    }

    /// <summary>
    /// Finds the first entry of the given type whose rectangle covers the single cell, in the order
    /// the tree reports hits, and returns its object cast to T; default(T) when none matches.
    /// </summary>
    internal T QueryObject<T>(int row, int column, ActionObserverType type)
    {
        int[] indexes = _objectsRTree.QueryIndexes(column, row, column, row, out var arrayLength, EmptyArray<int>.Instance);
        if (arrayLength != 0)
        {
            RTree<ActionNode>.RTreeNode[] nodes = _objectsRTree._nodes;
            ActionNode[] values = _objectsRTree._values;
            for (int i = 0; i < arrayLength; i++)
            {
                int num = indexes[i];
                if (values[nodes[num].Index].Type == type)
                {
                    return (T)values[nodes[num].Index].AssociatedObject;
                }
            }
        }

        return default(T);
    }

    /// <summary>
    /// Rectangle form of QueryObject: returns the first entry of the type the tree reports for the
    /// area, with no extra overlap or intersect test.
    /// </summary>
    internal T QueryObject<T>(int row, int column, int row2, int column2, ActionObserverType type)
    {
        int[] indexes = _objectsRTree.QueryIndexes(column, row, column2, row2, out var arrayLength, EmptyArray<int>.Instance);
        if (arrayLength != 0)
        {
            RTree<ActionNode>.RTreeNode[] nodes = _objectsRTree._nodes;
            ActionNode[] values = _objectsRTree._values;
            for (int i = 0; i < arrayLength; i++)
            {
                int num = indexes[i];
                if (values[nodes[num].Index].Type == type)
                {
                    return (T)values[nodes[num].Index].AssociatedObject;
                }
            }
        }

        return default(T);
    }

    /// <summary>
    /// Reports whether any entry of the type meets the area. A negative row or column means this
    /// sheet's whole extent on that axis: with row -1 and 100 rows, the query covers rows 0 to 99
    /// and the given row2 is ignored.
    /// </summary>
    internal bool IsAvailable(int row, int column, int row2, int column2, ActionObserverType type)
    {
        if (row < 0)
        {
            row2 = _worksheet._rowCount - 1;
            // A sheet with no rows has no cells to hold an entry, so the answer is false without
            // querying.
            if (row2 < 0)
            {
                return false;
            }

            row = 0;
        }

        if (column < 0)
        {
            column2 = _worksheet._columnCount - 1;
            if (column2 < 0)
            {
                return false;
            }

            column = 0;
        }

        int[] indexes = _objectsRTree.QueryIndexes(column, row, column2, row2, out var arrayLength, EmptyArray<int>.Instance);
        if (arrayLength != 0)
        {
            RTree<ActionNode>.RTreeNode[] nodes = _objectsRTree._nodes;
            ActionNode[] values = _objectsRTree._values;
            for (int i = 0; i < arrayLength; i++)
            {
                int num = indexes[i];
                if (values[nodes[num].Index].Type == type)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Returns tree nodes rather than objects, so callers get each entry's stored rectangle.
    /// ActionObserverType.Any accepts every type; when intersecting is false a node must also pass
    /// IsOverlapped, otherwise any hit reported by the tree counts. As with QueryObjects, only the
    /// first arrayLength items are valid.
    /// </summary>
    internal RTree<ActionNode>.RTreeNode[] QueryObjectRanges(int row, int column, int row2, int column2, bool intersecting, ActionObserverType type, out int arrayLength)
    {
        int[] indexes = _objectsRTree.QueryIndexes(column, row, column2, row2, out var count, EmptyArray<int>.Instance);
        arrayLength = 0;
        if (count == 0)
        {
            return EmptyArray<RTree<ActionNode>.RTreeNode>.Instance;
        }

        RTree<ActionNode>.RTreeNode[] array = EmptyArray<RTree<ActionNode>.RTreeNode>.Instance;
        bool flag = type == ActionObserverType.Any;
        RTree<ActionNode>.RTreeNode[] nodes = _objectsRTree._nodes;
        ActionNode[] values = _objectsRTree._values;
        for (int i = 0; i < count; i++)
        {
            int num = indexes[i];
            if ((flag || values[nodes[num].Index].Type == type) && (intersecting || nodes[num].IsOverlapped(row, column, row2, column2)))
            {
                if (arrayLength == array.Length)
                {
                    Array.Resize(ref array, Math.Max(1, arrayLength << 1));
                }

                array[arrayLength++] = nodes[num];
            }
        }

        return array;
    }

    /// <summary>
    /// The prevented-processing tables in actionData are cleaned with the final decision, whichever
    /// check produced it, the suspended case included.
    /// </summary>
    internal bool ShouldStopProcessing(ref ActionData actionData)
    {
        bool result = ShouldStopProcessingPrivate(ref actionData);
        actionData.CleanPreventedProcessingTables(result);
        return result;
    }

    /// <summary>
    /// Runs the stop checks in order and returns true as soon as one fires; some checks set
    /// actionData.Result to carry the reason, but several return true without setting it.
    /// </summary>
    private bool ShouldStopProcessingPrivate(ref ActionData actionData)
    {
        // While suspended nothing is checked, not even the post observers or UI checks.
        if (_suspendChecking != 0)
        {
            return false;
        }

        Worksheet worksheet = _worksheet;
        // General observers registered from slot 5 on see the action first, before any range
        // lookup.
        for (int i = GENERAL_OBSERVER_START_INDEX; i < _rangeObserverLength; i++)
        {
            if (_actionObservers[i].ShouldStopProcessing(worksheet, ref actionData))
            {
                return true;
            }
        }

        Worksheet targetWorksheet = actionData._targetWorksheet;
        int rowCount = targetWorksheet._rowCount;
        int columnCount = targetWorksheet._columnCount;
        // A target sheet with no rows or no columns skips all range and merged-cell checks and
        // goes straight to the post observers.
        if (rowCount != 0 && columnCount != 0)
        {
            int arrayLength = 0;
            RTree<ActionNode>.RTreeNode[] nodes = _objectsRTree._nodes;
            ActionNode[] values = _objectsRTree._values;
            int[] indexes = null;
            Worksheet worksheet2 = actionData._worksheet;
            int column = actionData._column;
            int row = actionData._row;
            int column2 = actionData._column2;
            int row2 = actionData._row2;
            // num and num2 hold the destination column and row; toColumn2 and toRow, set below,
            // hold the destination's far edges.
            int num = actionData._toColumn;
            int num2 = actionData._toRow;
            int toRow;
            int toColumn2;
            // A column of -1 marks whole rows: source and destination both become columns 0 to
            // columnCount - 1 of the target sheet. With 16384 columns, column = num = 0 and
            // column2 = toColumn2 = 16383.
            if (column == -1)
            {
                column = num = 0;
                column2 = columnCount - 1;
                toColumn2 = num + column2 - column;
            }
            else
            {
                toColumn2 = actionData.ToColumn2;
            }

            // Same normalization for whole columns, using the target sheet's row count.
            if (row == -1)
            {
                row = num2 = 0;
                row2 = rowCount - 1;
                toRow = num2 + row2 - row;
            }
            else
            {
                toRow = actionData.ToRow2;
            }

            // Each case chooses which tree query feeds the built-in observers after the switch, or
            // rejects the action outright.
            switch (actionData._action)
            {
                case Actions.Worksheet:
                    {
                        switch (actionData._actionDetails)
                        {
                            // For these two codes the source sheet's own manager first checks its
                            // entries in the source area, flagged as source, and this manager then
                            // queries the destination area of its own tree.
                            case 65541:
                            case 65552:
                                {
                                    ActionManager actionManager = worksheet2._actionManager;
                                    RTree<ActionNode> objectsRTree = actionManager._objectsRTree;
                                    indexes = objectsRTree.QueryIndexes(column, row, column2, row2, out arrayLength, EmptyArray<int>.Instance);
                                    if (arrayLength != 0)
                                    {
                                        actionData._isSource = true;
                                        PasteSpecialOperation pasteOperation = actionData._pasteOperation;
                                        // Code 65552 adds ShapePaste to the paste operation only
                                        // for the source check; the saved value is put back
                                        // afterwards either way.
                                        if (actionData._actionDetails == 65552)
                                        {
                                            actionData._pasteOperation |= PasteSpecialOperation.ShapePaste;
                                        }

                                        bool result = actionManager.ExecuteStopProcessing(ref actionData, indexes, objectsRTree._nodes, objectsRTree._values, arrayLength);
                                        actionData._isSource = false;
                                        actionData._pasteOperation = pasteOperation;
                                        if (result)
                                        {
                                            return result;
                                        }
                                    }

                                    // The previous index array is handed back as a buffer for the
                                    // destination query, whose hits are later dispatched against
                                    // this tree's nodes and values.
                                    indexes = _objectsRTree.QueryIndexes(num, num2, toColumn2, toRow, out arrayLength, indexes);
                                    break;
                                }
                            case 65542:
                            case 65543:
                            case 65548:
                            case 65549:
                            case 65550:
                            case 65551:
                                {
                                    // Codes 65548 and 65549 refuse when the last TranslatedRows
                                    // rows, or the last TranslatedColumns columns, of the affected
                                    // band are neither empty nor spilled array cells. For 65548
                                    // with RowCount 1000 and TranslatedRows 3, rows 997 to 999 in
                                    // the source columns are tested.
                                    if ((actionData._actionDetails == 65548 && !worksheet2.IsEmptyOrSpilledArray(worksheet2.RowCount - actionData.TranslatedRows, actionData.Column, worksheet2.RowCount - 1, actionData.Column2))
                                        || (actionData._actionDetails == 65549 && !worksheet2.IsEmptyOrSpilledArray(actionData.ToRow, worksheet2.ColumnCount - actionData.TranslatedColumns, actionData.ToRow2, worksheet2.ColumnCount - 1)))
                                    {
                                        actionData.Result = new ActionResult<object>(Localizer.Exceptions.GetLocalizedText("Insert.CannotPushNonEmptyCell"));
                                        return true;
                                    }

                                    int[] existingIndexes = EmptyArray<int>.Instance;
                                    // The source area is checked here only when this manager
                                    // belongs to the source sheet; _intersectedTable is cleared
                                    // before the destination query.
                                    if (worksheet == worksheet2)
                                    {
                                        ActionManager actionManager = worksheet2._actionManager;
                                        indexes = _objectsRTree.QueryIndexes(column, row, column2, row2, out arrayLength, existingIndexes);
                                        if (arrayLength != 0)
                                        {
                                            actionData._isSource = true;
                                            bool result = actionManager.ExecuteStopProcessing(ref actionData, indexes, _objectsRTree._nodes, _objectsRTree._values, arrayLength);
                                            actionData._intersectedTable = null;
                                            actionData._isSource = false;
                                            if (result)
                                            {
                                                return result;
                                            }
                                        }
                                    }

                                    // Destination entries are looked up only when this manager's
                                    // sheet is the target; otherwise nothing is dispatched for
                                    // this case.
                                    if (worksheet == targetWorksheet)
                                    {
                                        indexes = _objectsRTree.QueryIndexes(num, num2, toColumn2, toRow, out arrayLength, existingIndexes);
                                        break;
                                    }

                                    arrayLength = 0;
                                    indexes = null;
                                    break;
                                }
                            // Code 65540 first asks CanRemoveRowColumn about the column span; a
                            // refusal stops the action without setting Result.
                            case 65540:
                                if (!CanRemoveRowColumn(worksheet2, column, column2, false, true))
                                {
                                    return true;
                                }

                                // A sheet with no cells returns false here, which also skips the
                                // post observers, the ChangingTables sort and the UI checks that
                                // follow.
                                if (actionData._worksheet.ContainsNoCell())
                                {
                                    return false;
                                }

                                // The query covers every column from the action's first column to
                                // the right edge, over all rows.
                                indexes = _objectsRTree.QueryIndexes(actionData._column, 0, actionData._worksheet.ColumnCount - 1, actionData._worksheet.RowCount - 1, out arrayLength, EmptyArray<int>.Instance);
                                break;
                            // Like 65540 without the CanRemoveRowColumn check.
                            case 65538:
                                if (actionData._worksheet.ContainsNoCell())
                                {
                                    return false;
                                }

                                indexes = _objectsRTree.QueryIndexes(actionData._column, 0, actionData._worksheet.ColumnCount - 1, actionData._worksheet.RowCount - 1, out arrayLength, EmptyArray<int>.Instance);
                                break;
                            // Row counterpart of 65540: rows from the action's first row to the
                            // bottom edge, across all columns.
                            case 65539:
                                if (!CanRemoveRowColumn(worksheet2, row, row2, true, true))
                                {
                                    return true;
                                }

                                if (actionData._worksheet.ContainsNoCell())
                                {
                                    return false;
                                }

                                indexes = _objectsRTree.QueryIndexes(0, actionData._row, actionData._worksheet.ColumnCount - 1, actionData._worksheet.RowCount - 1, out arrayLength, EmptyArray<int>.Instance);
                                break;
                            // Like 65539 without the CanRemoveRowColumn check.
                            case 65537:
                                if (actionData._worksheet.ContainsNoCell())
                                {
                                    return false;
                                }

                                indexes = _objectsRTree.QueryIndexes(0, actionData._row, actionData._worksheet.ColumnCount - 1, actionData._worksheet.RowCount - 1, out arrayLength, EmptyArray<int>.Instance);
                                break;
                            case 65544:
                                indexes = _objectsRTree.QueryIndexes(column, row, column2, row2, out arrayLength, EmptyArray<int>.Instance);
                                break;
                            case 65545:
                            case 65547:
                                // Locked cells in the area block these codes only when the
                                // Clipboard compatible feature is off and the target sheet is
                                // protected; the normal style's Locked flag is passed to the
                                // locked-cell search.
                                if (!targetWorksheet.Workbook.CompatibleFeatures.Clipboard && targetWorksheet._protection._enabled && targetWorksheet._styleStorage.ContainsLockedCell(row, column, row2, column2, targetWorksheet._workbook._styles.GetNormalStyleRef()._protection.Locked))
                                {
                                    actionData.Result = new ActionResult<object>(Localizer.Exceptions.GetLocalizedText("Worksheet.CellLocked"));
                                    return true;
                                }

                                indexes = _objectsRTree.QueryIndexes(column, row, column2, row2, out arrayLength, EmptyArray<int>.Instance);
                                break;
                            default:
                                // Code 65546 stops with no Result when the area holds pinned
                                // cells.
                                if (actionData._actionDetails == 65546 && worksheet2.ContainsPinned(row, column, row2, column2))
                                {
                                    return true;
                                }

                                indexes = _objectsRTree.QueryIndexes(column, row, column2, row2, out arrayLength, EmptyArray<int>.Instance);
                                break;
                        }

                        break;
                    }
                case Actions.Cell:
                    // Code 131075 stops when the area has locked cells or the cell at row, column
                    // is part of a dynamic array range.
                    if (actionData._actionDetails == 131075 && (worksheet2.ContainsLockedCell(row, column, row2, column2) || !worksheet2.GetDynamicArrayRange(row, column, false, false).IsEmpty()))
                    {
                        return true;
                    }

                    // With KeepFormulaOnSetValue set and formulas in the area, a Result is
                    // prepared, but the action stops only if an attached UI manager reports the
                    // error and returns true; otherwise processing continues with that Result
                    // still set.
                    if ((actionData._actionDetails == 131072 || actionData._actionDetails == 131075) && (worksheet2.Behaviors & Behaviors.KeepFormulaOnSetValue) != 0 && worksheet2._dataStorage.IsActualFormula(row, column, row2, column2))
                    {
                        actionData.Result = new ActionResult<object>(worksheet2, Localizer.Exceptions.GetLocalizedText("Worksheet.SetValueOverrideFormula"), ActionCategory.Data);
                        actionData.Result._range = new Reference(row, column, row2, column2);
                        WorkbookSet workbookSet = worksheet2._workbookSet;
                        if (workbookSet._isUIManagerAttached && workbookSet._uiManager.ReportError(ref actionData.Result))
                        {
                            return true;
                        }
                    }

                    break;
                case Actions.Sort:
                    {
                        WorkbookSet workbookSet2 = worksheet2._workbookSet;
                        ColumnDataJumper columnDataJumper = default(ColumnDataJumper);
                        CalculationEngine calcEngine = workbookSet2._calcEngine;
                        // Formula values are needed to read spilled array references while walking
                        // the sorted area.
                        calcEngine.StartGettingFormulaValues(true, true, false);
                        ColumnData columnData = columnDataJumper.Init(worksheet2, column, column2, row, row2, true, true);
                        if (columnData != null)
                        {
                            ExpressionRange[] expressionRanges = calcEngine._expressionRanges;
                            // Walks each formula block in the sorted columns; within a block num3
                            // indexes the formula data heap and rowIndex tracks the sheet row in
                            // step.
                            while (columnDataJumper.MoveNextFormulaBlock())
                            {
                                FormulaData[] values3 = columnData._formulaDataHeap.Values;
                                int rowIndex = columnDataJumper.RowIndex;
                                int num3 = columnDataJumper.ArrayIndex;
                                int num4 = num3 + columnDataJumper.Length;
                                while (num3 < num4)
                                {
                                    // A spilled cell is judged by the array it belongs to; spill
                                    // errors carry no array and are passed over.
                                    if ((values3[num3]._flags & FormulaData.FormulaDataFlags.SpilledArray) != 0)
                                    {
                                        FormulaData.ValueType valueType = values3[num3]._valueType;
                                        if (valueType != FormulaData.ValueType.SpilledArrayError)
                                        {
                                            global::CellRange arrayReference;
                                            if (valueType == FormulaData.ValueType.SpilledArray)
                                            {
                                                arrayReference = values3[num3].ArrayReference;
                                            }
                                            else
                                            {
                                                // Cells that are not the array's own SpilledArray
                                                // entry read the array reference from the expression
                                                // range's column data, at rowIndex capped to the
                                                // range's last row.
                                                ref ExpressionRange reference = ref calcEngine._expressionRanges[values3[num3]._exprRangeIndex];
                                                arrayReference = reference.Container.ColumnData.GetFormulaDataRef(Math.Min(reference._endRow, rowIndex)).ArrayReference;
                                            }

                                            Sort sort = actionData._contextData as Sort;
                                            SortOrientation sortOrientation = sort?.Orientation ?? SortOrientation.Rows;
                                            // With the zero orientation value, which is also the
                                            // result when no Sort is supplied, a nonzero RowDelta
                                            // blocks the sort; with any other orientation a
                                            // nonzero ColumnDelta does.
                                            bool changesPart = sortOrientation != 0 ? arrayReference.ColumnDelta != 0 : arrayReference.RowDelta != 0;
                                            if (changesPart)
                                            {
                                                actionData.Result = new ActionResult<object>(worksheet2, Localizer.Exceptions.GetLocalizedText("AF.ChangePart"), ActionCategory.Data);
                                                return true;
                                            }
                                        }

                                        num3++;
                                        rowIndex++;
                                        continue;
                                    }

                                    // A non-spilled formula cell skips the rest of its expression
                                    // range in one step: with _endRow 20 at rowIndex 15, num5 is
                                    // 6, moving past rows 15 to 20.
                                    int num5 = expressionRanges[values3[num3]._exprRangeIndex]._endRow - rowIndex + 1;
                                    num3 += num5;
                                    rowIndex += num5;
                                }
                            }
                        }

                        break;
                    }
            }

            // Every action kind other than Worksheet dispatches the entries found in the source
            // area; Worksheet actions chose their query above.
            if (actionData._action != Actions.Worksheet)
            {
                indexes = _objectsRTree.QueryIndexes(column, row, column2, row2, out arrayLength, EmptyArray<int>.Instance);
            }

            // The arrayLength guard matters: ExecuteStopProcessing reads its first index before
            // testing the length.
            if (arrayLength > 0 && ExecuteStopProcessing(ref actionData, indexes, nodes, values, arrayLength))
            {
                return true;
            }

            bool checkMergedCells = true;
            // With flattened styles, some detail codes can turn off the merged-cell check or stop
            // on sparklines.
            bool isFlattenStyles = worksheet2._workbook._styles.IsFlattenStyles;
            if (isFlattenStyles)
            {
                switch (actionData._actionDetails)
                {
                    case 65541:
                    case 65545:
                        // For 65545, or 65541 across sheets, an area spanning all rows or all
                        // columns skips merged-cell checks; the raw actionData fields are tested
                        // here, and they keep -1 after the local normalization above.
                        if ((actionData._actionDetails == 65545 || worksheet2 != targetWorksheet) && (actionData._row == -1 || actionData._row2 - actionData._row + 1 == worksheet2._rowCount || actionData._column == -1 || actionData._column2 - actionData._column + 1 == worksheet2._columnCount))
                        {
                            checkMergedCells = false;
                        }

                        break;
                    case 65552:
                        // Code 65552 stops when the source sheet has sparklines in the area.
                        if (!worksheet2.IsSparklineAvailable() || !worksheet2.Sparklines.IsAvailable(row, column, row2, column2))
                        {
                            break;
                        }

                        return true;
                }
            }

            // Merged cells are checked only for formatting actions that do not skip spans and are
            // not shape pastes, undo steps or source-side checks.
            if (checkMergedCells && (actionData._options & (BaseManipulationOptions.Formatting | BaseManipulationOptions.SkipSpans)) == BaseManipulationOptions.Formatting && (actionData._pasteOperation & PasteSpecialOperation.ShapePaste) == 0 && !actionData._isUndoing && !actionData._isSource)
            {
                // Skipped entirely unless the source sheet, or a different target sheet, has
                // merged cells.
                if (worksheet2._layoutManager.IsMergedCellAvailable() || (worksheet2 != targetWorksheet && targetWorksheet._layoutManager.IsMergedCellAvailable()))
                {
                    // A single-cell 65541: if the destination cell is inside a merge, the action
                    // stops only under PreventCopyOneCellToMergedCell; otherwise, if the source
                    // cell is merged, it stops when the merge reaches past toColumn2 or toRow, or
                    // when a same-sized block at the destination already holds merged cells.
                    if (row == row2 && column == column2 && actionData._actionDetails == 65541)
                    {
                        MergedCellStorage targetMergedCellStorage = targetWorksheet._layoutManager.MergedCells;
                        if (targetMergedCellStorage.Find(num2, num, out var mergedCell))
                        {
                            if ((actionData._options & BaseManipulationOptions.PreventCopyOneCellToMergedCell) != 0)
                            {
                                return true;
                            }
                        }
                        else if (worksheet2._layoutManager.MergedCells.Find(row, column, out mergedCell) && (mergedCell.Column2 > toColumn2 || mergedCell.Row2 > toRow || targetMergedCellStorage.ContainsMergedCell(num2, num, num2 + mergedCell.RowCount - 1, num + mergedCell.ColumnCount - 1)))
                        {
                            return true;
                        }
                    }
                    else
                    {
                        // For wider areas the source merges in the area are collected; target
                        // merges are collected only for move actions, code 65543, or an action
                        // with a destination and no ProcessingTable, and otherwise stay null with
                        // count 0.
                        int sourceMergedCount = 0;
                        int targetMergedCount = 0;
                        Reference[] sourceMergedCells = null;
                        Reference[] targetMergedCells = null;
                        worksheet2._layoutManager.MergedCells.FindInternal(row, column, row2, column2, ref sourceMergedCells, ref sourceMergedCount);
                        bool isSingleMergedCellMove = false;
                        if (ActionData.IsMoveAction(actionData._actionDetails) || actionData._actionDetails == 65543 || (actionData._toRow != -1 && actionData._toColumn != -1 && actionData.ProcessingTable == null))
                        {
                            targetWorksheet._layoutManager.MergedCells.FindInternal(num2, num, toRow, toColumn2, ref targetMergedCells, ref targetMergedCount);
                            Reference sourceRange = new Reference(row, column, row2, column2);
                            // Exactly one merged cell moving onto exactly one merged cell bypasses
                            // the merged-cell observer, provided source and destination do not
                            // overlap on the same sheet and each merge meets its own area.
                            isSingleMergedCellMove = targetMergedCount == 1 && sourceMergedCount == 1 && (targetWorksheet != worksheet2 || !sourceRange.Overlaps(num2, num, toRow, toColumn2)) && targetMergedCells[0].Overlaps(num2, num, toRow, toColumn2) && sourceMergedCells[0].Overlaps(row, column, row2, column2);
                        }

                        if (!isSingleMergedCellMove && MergedCellActionObserver.ShouldStopProcessingInternal(worksheet2, sourceMergedCells, sourceMergedCount, targetMergedCells, targetMergedCount, ref actionData))
                        {
                            return true;
                        }
                    }
                }
            }
        }

        // Post observers run last among the observers, after every built-in and merged-cell rule
        // has passed.
        for (int j = 0; j < _postBuiltInObserverLength; j++)
        {
            if (_postBuiltInActionObservers[j].ShouldStopProcessing(worksheet, ref actionData))
            {
                return true;
            }
        }

        if (actionData.ChangingTables != null)
        {
            // Tables gathered during the checks are left in ascending _id order.
            actionData.ChangingTables.Sort((Table tbl1, Table tbl2) => tbl1._id.CompareTo(tbl2._id));
        }

        // UI lock checks run only for actions flagged as UI actions.
        if ((actionData._options & BaseManipulationOptions.UIAction) != 0 && ShouldStopUIAction(ref actionData))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns false when removing rows or columns index1 to index2 would need a cell note moved
    /// that the drawing layer cannot move. Returns true at once when the ShapeEngine compatible
    /// feature is on or the sheet has no drawing layer.
    /// </summary>
    internal static bool CanRemoveRowColumn(Worksheet worksheet, int index1, int index2, bool isRow, bool keepCellNoteRelativeDistance)
    {
        if (worksheet.Workbook.CompatibleFeatures.ShapeEngine || worksheet._drawing == null)
        {
            return true;
        }

        DynamicArray<CellNote> cellNotes = worksheet._drawing._cellNotes;
        int count = cellNotes.Length;
        if (count > 0)
        {
            // Notes anchored inside the removed span are not tested.
            Reference reference = (isRow ? new Reference(index1, 0, index2, worksheet._columnCount - 1) : new Reference(0, index1, worksheet._rowCount - 1, index2));
            double deltaX = (isRow ? worksheet.LayoutManager.GetDistance(index1, index2, 1.0, true) : 0.0);
            double deltaY = (isRow ? 0.0 : worksheet.LayoutManager.GetDistance(index1, index2, 1.0, false));
            for (int i = 0; i < count; i++)
            {
                CellNote cellNote = cellNotes._innerArray[i];
                int row = cellNote.Comment.Row;
                int column = cellNote.Comment.Column;
                // With keepCellNoteRelativeDistance set, only notes lying before index1 on the
                // removed axis are tested: removing rows 10 to 12 tests a note at row 5 but not
                // one at row 20. Without it, every note outside the span is tested.
                if (!reference.Contains(row, column) && (!keepCellNoteRelativeDistance || ((!isRow || index1 > row) && (isRow || index1 > column))) && !worksheet._drawing.CanMove(new DrawingObject[1] { cellNote }, ref deltaY, ref deltaX, isRightToLeft: false, worksheet.View.DisplayFormulas, 1.0, false))
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Blocks UI actions that change contents when the accessible source or destination areas hold
    /// locked cells, by detail code; actions without the Contents option pass.
    /// </summary>
    private bool ShouldStopUIAction(ref ActionData actionData)
    {
        if ((actionData.ManipulationOptions & BaseManipulationOptions.Contents) == 0)
        {
            return false;
        }

        switch (actionData._action)
        {
            case Actions.Worksheet:
                switch (actionData._actionDetails)
                {
                    case 65541:
                    case 65545:
                        {
                            actionData.GetAccessibleReference(out var row, out var column, out var row2, out var column2, out var targetRow, out var targetColumn, out var targetRow2, out var targetColumn2);
                            if (actionData._targetWorksheet.ContainsLockedCell(targetRow, targetColumn, targetRow2, targetColumn2))
                            {
                                return true;
                            }

                            // A single-cell 65541 into a merged cell also stops unless the
                            // destination is the merge's top-left cell.
                            if (row == row2 && column == column2 && actionData._actionDetails == 65541 && actionData._targetWorksheet._layoutManager.MergedCells.Find(targetRow, targetColumn, out var cellRef) && (cellRef.Row != targetRow || cellRef.Column != targetColumn))
                            {
                                return true;
                            }

                            break;
                        }
                    case 65544:
                        {
                            // Code 65544 checks only the source area on the source sheet.
                            actionData.GetAccessibleReference(out var row, out var column, out var row2, out var column2, out var _, out var _, out var _, out var _);
                            if (actionData._worksheet.ContainsLockedCell(row, column, row2, column2))
                            {
                                return true;
                            }

                            break;
                        }
                    case 65542:
                    case 65543:
                    case 65548:
                    case 65549:
                    case 65550:
                    case 65551:
                        {
                            // These codes check both the source area and the destination area,
                            // each on its own sheet.
                            actionData.GetAccessibleReference(out var row3, out var column3, out var row4, out var column4, out var targetRow3, out var targetColumn3, out var targetRow4, out var targetColumn4);
                            if (actionData._worksheet.ContainsLockedCell(row3, column3, row4, column4) || actionData._targetWorksheet.ContainsLockedCell(targetRow3, targetColumn3, targetRow4, targetColumn4))
                            {
                                return true;
                            }

                            break;
                        }
                }

                break;
        }

        return false;
    }

    /// <summary>
    /// Dispatches each hit to the observer at the slot equal to its node's type value and stops at
    /// the first one returning true. With a specific type, hits of other types are passed over. The
    /// do-while reads indexes[0] before testing length, so callers pass a length of at least 1.
    /// </summary>
    private bool ExecuteStopProcessing(ref ActionData actionData, int[] indexes, RTree<ActionNode>.RTreeNode[] rtreeNodes, ActionNode[] actionNodeValues, int length, ActionObserverType specifiedObserverType = ActionObserverType.Any)
    {
        int i = 0;
        int num;
        ActionObserver[] actionObservers = _actionObservers;
        if (specifiedObserverType == ActionObserverType.Any)
        {
            do
            {
                num = indexes[i];
                // Only positive node indexes are dispatched.
                if (num > 0)
                {
                    ActionNode actionNode = actionNodeValues[rtreeNodes[num].Index];
                    int type = (int)actionNode.Type;
                    // The node is passed by ref into the tree's own array, so an observer can
                    // change the stored node in place.
                    if (actionObservers[type].ShouldStopProcessingInternal(_worksheet, ref rtreeNodes[num], ref actionNode, ref actionData))
                    {
                        return true;
                    }
                }
            }
            while (++i < length);
        }
        else
        {
            do
            {
                num = indexes[i];
                if (num <= 0)
                {
                    continue;
                }

                ActionNode actionNode2 = actionNodeValues[rtreeNodes[num].Index];
                if (specifiedObserverType != actionNode2.Type)
                {
                    continue;
                }

                int type2 = (int)actionNode2.Type;
                if (actionObservers[type2].ShouldStopProcessingInternal(_worksheet, ref rtreeNodes[num], ref actionNode2, ref actionData))
                {
                    return true;
                }
            }
            while (++i < length);
        }

        return false;
    }
}
