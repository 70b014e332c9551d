/*
 * Indexes, for one worksheet, the cell rectangles that formulas read, mapping each rectangle in an
 * R-tree to the expression range and row that read it, and uses that index to pass changes on to
 * dependents. AddDependency and AddSolidDependency write both the tree entry and the reverse
 * precedent record on the expression range. The Process methods query the tree and queue the hits
 * in a DependentCellsData. ProcessCellRangeChangedInternal drains that queue level by level,
 * marking ranges dirty and appending them to the engine's untouched-waiting calc node, which is
 * emptied only once the shared _processingDependencyStep counter is back to zero.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.UI;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace GrapeCity.Spreadsheet.CalcEngine;

/// <summary>
/// Each instance serves one worksheet, while the CalculationEngine it reaches is the one held by
/// that sheet's workbook set. Cross-sheet propagation therefore goes through other sheets' own
/// DependencyTree instances, reached via `worksheet._dependencyTree`.
/// </summary>
internal sealed class DependencyTree
{
    /// <summary>
    /// The sheet whose cell coordinates the tree's rectangles use. It is also passed as the owner
    /// when a precedent is recorded on an expression range, and it decides which ranges
    /// DisposeCellRange disposes and which it only moves.
    /// </summary>
    private WorksheetBase _worksheet;

    /// <summary>
    /// Read once in the constructor through a null-conditional access, so it stays null when the
    /// sheet had no workbook set at that time. Most members here use it without a null check, so
    /// they require a sheet that had a workbook set on construction.
    /// </summary>
    internal CalculationEngine _calcEngine;

    // RTree that manages dependent ranges (CellBasedDependencyNode)
    private CellBasedDependencyRTree _dependencyTree;

    /// <summary>
    /// Creates an empty tree. Entries are added later by AddDependency or AddSolidDependency.
    /// </summary>
    public DependencyTree(WorksheetBase worksheet)
    {
        _worksheet = worksheet;
        _calcEngine = _worksheet._workbookSet?._calcEngine;
        _dependencyTree = new CellBasedDependencyRTree();
    }

    /// <summary>
    /// Only empties the R-tree. The precedent records that AddPrecedent stored on expression ranges
    /// are not touched here.
    /// </summary>
    public void Clear()
    {
        _dependencyTree.Clear();
    }

    /// <summary>
    /// Lists the formula cells that one row of an expression range reads, merged into
    /// `cellPrecedents[0..length)`. That span is kept sorted by CellPrecedent's comparison and free
    /// of duplicates, so repeated calls can merge several rows into the same array. The array grows
    /// by doubling and may be replaced, which is why it is passed by ref. Consecutive rows of one
    /// column that belong to the same expression range are merged into a single entry spanning
    /// Row..Row2.
    /// </summary>
    public void GetCellPrecedents(int exprRangeIndex, int row, ref CellPrecedent[] cellPrecedents, ref int length)
    {
        var calcEngine = _calcEngine;
        ExpressionRange[] exprRanges = calcEngine._expressionRanges;
        // The precedent list is walked as a linked list through NextIndex. The head node is
        // visited before any index is tested, and a NextIndex of 0 ends the walk.
        int precedentNodeIndex = exprRanges[exprRangeIndex]._precedentHeadIndex;
        CellBasedPrecedentNode[] precedentNodes = calcEngine._precedentPool.PrecedentNodes;
        do
        {
            // Table precedents are skipped, and only nodes recorded for exactly `row` count. Solid
            // precedents are stored with RowIndex -1 by AddSolidDependency, so they are matched
            // only when the caller passes -1.
            if ((precedentNodes[precedentNodeIndex].Flags & GrapeCity.CalcEngine.PrecedentFlags.Table) == 0 && precedentNodes[precedentNodeIndex].RowIndex == row)
            {
                int column1 = precedentNodes[precedentNodeIndex].Column;
                int column2 = precedentNodes[precedentNodeIndex].Column2;
                int row1 = precedentNodes[precedentNodeIndex].Row;
                int row2 = precedentNodes[precedentNodeIndex].Row2;

                var worksheet = precedentNodes[precedentNodeIndex].Worksheet;
                var storage = worksheet._dataStorage;

                ColumnData columnData;
                // The search key starts one before column1 so that column1 itself can be returned.
                // The loop stops at the first non-empty column past column2, or when the key is
                // -1, which ends the search.
                for (long quickAccessKey = storage.NextNonEmptyQuickAccessKey(column1 - 1, out columnData);
                    quickAccessKey != -1 && columnData.ColumnIndex <= column2; 
                    quickAccessKey = storage.NextNonEmptyQuickAccessKey(quickAccessKey, out columnData))
                {
                    ChimeraArray<ColumnData.DataEntry> dataBlock = columnData._dataBlock;
                    ColumnData.DataEntry[] entries = dataBlock.Values;

                    FormulaData[] formulaDataArray = columnData._formulaDataHeap.Values;

                    // An entry covers rows from RowIndex up to but not including BottomRow. If the
                    // entry found for row1 ends at or before row1, the scan starts from the
                    // following entry. If there is none, the whole column is skipped.
                    int blockRowIndex = columnData.GetDataEntryRawIndex(row1);
                    if (entries[blockRowIndex].BottomRow <= row1)
                    {
                        blockRowIndex = dataBlock.GetNextRawIndex(blockRowIndex);
                        if (blockRowIndex == entries.Length)
                            continue;
                    }

                    int sheetRow = Math.Max(entries[blockRowIndex].RowIndex, row1);

                    // The scan walks data entries top to bottom until it passes row2. Entries that
                    // hold no formulas are stepped over as a whole.
                    while (sheetRow <= row2 && entries[blockRowIndex].BottomRow > row1)
                    {
                        if (entries[blockRowIndex].DataType == ColumnData.DataType.Formula)
                        {
                            // These four values map sheet rows onto slots in the formula heap. For
                            // example, an entry at RowIndex 10 with Length 8 (rows 10–17) and
                            // ArrayIndex 100, read for rows 12–14, gives entryRow 2 and
                            // formulaDataIndex 102. lastEntryRow is min(8−2−1, 14−12) = 2, so
                            // slots 102–104 (rows 12–14) are visited.
                            int entryRow = sheetRow - entries[blockRowIndex].RowIndex;
                            int formulaDataIndex = entries[blockRowIndex].ArrayIndex + entryRow;
                            int lastEntryRow = Math.Min(entries[blockRowIndex].Length - entryRow - 1, row2 - Math.Max(entries[blockRowIndex].RowIndex, row1));
                            int lastFormulaDataIndex = formulaDataIndex + lastEntryRow;
                            while (formulaDataIndex <= lastFormulaDataIndex)
                            {
                                int exprRangeIndex2 = formulaDataArray[formulaDataIndex]._exprRangeIndex;
                                CellPrecedent cellPrecedent;
                                cellPrecedent.ColumnData = exprRanges[exprRangeIndex2].Container.ColumnData;
                                cellPrecedent.ArrayIndex = formulaDataIndex;
                                cellPrecedent.Row = sheetRow;

                                // Extend over the following rows that belong to the same expression range.
                                while (sheetRow < row2 && formulaDataIndex < lastFormulaDataIndex && formulaDataArray[formulaDataIndex + 1]._exprRangeIndex == exprRangeIndex2)
                                {
                                    formulaDataIndex++;
                                    sheetRow++;
                                }

                                // Closes the run on the current row, then moves both the row and
                                // the slot past it for the next run.
                                cellPrecedent.Row2 = sheetRow++;
                                formulaDataIndex++;

                                // Search insertion position.
                                int insertionIndex = Array.BinarySearch(cellPrecedents, 0, length, cellPrecedent);
                                if (insertionIndex < 0)
                                {
                                    // Ignore duplicate insertion.
                                    insertionIndex = ~insertionIndex;
                                    // When the array is full and the gap is in the middle, a new
                                    // array of twice the size is filled around the gap in one
                                    // pass, so no second shift is needed. For example, with length
                                    // 4 and an insertion at 1, the new array has 8 slots, [0] is
                                    // copied to 0 and [1..3] to 2..4. Appending at the end uses
                                    // Array.Resize instead, where Math.Max(1, …) turns an empty
                                    // array into one slot.
                                    if (cellPrecedents.Length == length)
                                    {
                                        // Double the capacity.
                                        if (insertionIndex < length)
                                        {
                                            CellPrecedent[] newCellPrecedents = new CellPrecedent[length << 1];
                                            Array.Copy(cellPrecedents, 0, newCellPrecedents, 0, insertionIndex);
                                            Array.Copy(cellPrecedents, insertionIndex, newCellPrecedents, insertionIndex + 1, length - insertionIndex);
                                            cellPrecedents = newCellPrecedents;
                                        }
                                        else
                                        {
                                            Array.Resize(ref cellPrecedents, Math.Max(1, length << 1));
                                        }
                                    }
                                    else if (insertionIndex < length)
                                    {
                                        // When there is spare room, the tail is shifted right by
                                        // one to open the slot.
                                        Array.Copy(cellPrecedents, insertionIndex, cellPrecedents, insertionIndex + 1, length - insertionIndex);
                                    }

                                    cellPrecedents[insertionIndex] = cellPrecedent;
                                    length++;
                                }
                            }
                        }

                        // After a formula entry, sheetRow already points past the rows used.
                        // Either way it is reset to the next entry's first row. Reaching the end
                        // of the block ends this column.
                        blockRowIndex = dataBlock.GetNextRawIndex(blockRowIndex);
                        if (blockRowIndex >= entries.Length)
                            break;
                        sheetRow = entries[blockRowIndex].RowIndex;
                    }
                }
            }

            // Moves on to the next precedent of the expression range. Nodes that did not match
            // still advance the walk.
            precedentNodeIndex = precedentNodes[precedentNodeIndex].NextIndex;
        }
        while (precedentNodeIndex != 0);
    }

    // Register dependency to precedent dictionary(reverse direction of dependency tree).
    public void AddDependency(int row, int column, int row2, int column2, GrapeCity.CalcEngine.PrecedentFlags flags, int exprRangeIndex, int rowIndex)
    {
        // The tree takes column first (x) and row second (y), so the arguments are reordered here.
        // The same rectangle, flags and rowIndex are also recorded on the expression range via
        // AddPrecedent, which gives GetCellPrecedents and RemoveDependencies the values they need
        // later.
        _dependencyTree.Insert(column, row, column2, row2, new CellBasedDependencyNode(exprRangeIndex, rowIndex, flags));
        _calcEngine._expressionRanges[exprRangeIndex].AddPrecedent(_worksheet, column, row, column2, row2, flags, rowIndex);
    }

    /// <summary>
    /// A precedent shared by every row of the expression range; rowIndex is stored as -1. For
    /// relative precedents the rectangle reaches down by the range's RowSpan, so that relative rows
    /// stay covered. Example: row2 = 5 and RowSpan = 3 store a bottom row of 8.
    /// </summary>
    public void AddSolidDependency(int row, int column, int row2, int column2, GrapeCity.CalcEngine.PrecedentFlags flags, int exprRangeIndex)
    {
        if ((flags & GrapeCity.CalcEngine.PrecedentFlags.RelativeReference) != 0)
        {
            int rowSpan = _calcEngine._expressionRanges[exprRangeIndex].RowSpan;
            row2 += rowSpan;
        }

        _dependencyTree.Insert(column, row, column2, row2, new CellBasedDependencyNode(exprRangeIndex, -1, flags));
        // The expression range receives the already enlarged row2 and RowIndex -1. This lets a
        // later RemoveDependencies, which is built from that precedent node, rebuild exactly the
        // rectangle and node stored in the tree.
        _calcEngine._expressionRanges[exprRangeIndex].AddPrecedent(_worksheet, column, row, column2, row2, flags, -1);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal void ProcessCellRangeChanged(Reference rangeRef, bool directProcess, bool movingUntouched, ref int nextExprRangeIndex)
    {
        // Both overloads only unpack the four coordinates and forward to the instance method that
        // seeds a queue. AggressiveInlining asks the JIT to inline the wrapper.
        ProcessCellRangeChanged(rangeRef.Row, rangeRef.Column, rangeRef.Row2, rangeRef.Column2, directProcess, movingUntouched, ref nextExprRangeIndex);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal void ProcessCellRangeChanged(ref Reference rangeRef, bool directProcess, bool movingUntouched, ref int nextExprRangeIndex)
    {
        ProcessCellRangeChanged(rangeRef.Row, rangeRef.Column, rangeRef.Row2, rangeRef.Column2, directProcess, movingUntouched, ref nextExprRangeIndex);
    }

    /// <summary>
    /// For each tree entry that intersects the rectangle, the callback is asked whether to queue
    /// its expression range, and the range is pushed when the callback says yes. Precedents flagged
    /// ValueReference or Indirect are pushed even when the callback declines. The callback is still
    /// called for them, since it is the left operand. One range can be pushed more than once if
    /// several of its rectangles intersect.
    /// </summary>
    internal void ProcessDependentCells(int row, int column, int row2, int column2,
        ref DependentCellsData dependentCellsData, Func<ExpressionRange[], int, bool> callback)
    {
        CalculationEngine calcEngine = _calcEngine;
        // Pending untouched-range processing is run before the tree is queried, so that its
        // results are in place before the hits are read.
        calcEngine.ProcessUntouchedExpressionRanges(true, true, false);
        if (_dependencyTree.IsAvailable())
        {
            ExpressionRange[] exprRanges = calcEngine._expressionRanges;
            RTree<CellBasedDependencyNode>.RTreeNode[] nodes = _dependencyTree._nodes;
            CellBasedDependencyNode[] values = _dependencyTree._values;
            int length;
            int[] nodeIndexes = _dependencyTree.QueryIndexes(column, row, column2, row2, out length, EmptyArray<int>.Instance);
            if (length > 0)
            {
                // Suspension is taken only when there is at least one hit. The flag it returns is
                // handed back to Resume, so an outer suspension stays in force.
                bool suspendedProcessingUntouchedRanges = calcEngine.SuspendProcessingUntouchedExpressionRanges();
                for (int nodeListIndex = 0; nodeListIndex < length; nodeListIndex++)
                {
                    int nodeIndex = nodeIndexes[nodeListIndex];
                    int valueIndex;
                    int exprRangeIndex; 
                    // Entries whose node Index is negative carry no value and are skipped. So are
                    // ranges flagged PreventDependentsProcessing, and for those the callback is
                    // not called.
                    if ((valueIndex = nodes[nodeIndex].Index) >= 0 && (exprRanges[exprRangeIndex = values[valueIndex].ExpressionRangeIndex].State & ExpressionRangeState.PreventDependentsProcessing) == 0)
                    {
                        if (callback(exprRanges, exprRangeIndex) || (values[valueIndex].PrecedentFlags & (GrapeCity.CalcEngine.PrecedentFlags.ValueReference | GrapeCity.CalcEngine.PrecedentFlags.Indirect)) != 0)
                        {
                            dependentCellsData.PushDependentRange(exprRangeIndex);
                        }
                    }
                }

                calcEngine.ResumeProcessingUntouchedExpressionRanges(suspendedProcessingUntouchedRanges, true, false, false);
            }
        }
    }

    /// <summary>
    /// Runs the pending untouched-range work first, then asks the tree whether any entry lies in
    /// the rectangle. The tree takes its coordinates in column, row order.
    /// </summary>
    public bool HasDependencies(int row, int column, int row2, int column2)
    {
        _calcEngine.ProcessUntouchedExpressionRanges(true, true, false);
        return _dependencyTree.ContainsEntry(column, row, column2, row2);
    }

    /// <summary>
    /// Drains a queue the caller has already filled. MovingUntouched and the engine's pending
    /// dynamic-array suspension are set for the duration of the drain and put back afterwards.
    /// Waiting ranges are moved to the untouched calc node only when no other step is in progress.
    /// </summary>
    public static void ProcessCellRangeChanged(CalculationEngine calcEngine,
        ref DependentCellsData dependentCellsData, bool directProcess, bool movingUntouched, ref int nextExprRangeIndex)
    {
        // Read once on entry. It both picks the early exit and decides whether this call suspends
        // untouched-range processing itself.
        bool suspendsUnCalcList = calcEngine.IsPreventChangingExpressionRangeStructure;
        if (!suspendsUnCalcList
            && calcEngine._processedCalcNode.HeadExpressionRangeIndex == 0
            && calcEngine._volatileAsyncCalcNode.HeadExpressionRangeIndex == 0
            && calcEngine._viewCalcNode.HeadExpressionRangeIndex == 0
            && calcEngine._circularCalcNode.HeadExpressionRangeIndex == 0
            && calcEngine._externalVariableCalcNode.HeadExpressionRangeIndex == 0
            && calcEngine._trackingCalcNode.HeadExpressionRangeIndex == 0)
        {
            // When structure changes are not blocked and none of the six calc nodes has a head
            // range, the queued ranges are dropped and nothing is processed.
            dependentCellsData.Reset();
            return;
        }

        if (!suspendsUnCalcList)
        {
            if (directProcess)
            {
                // With directProcess set, pending untouched ranges are flushed before the queue is
                // drained. Otherwise the drain starts straight away under suspension.
                calcEngine.ProcessUntouchedExpressionRanges(true, true, true);
            }

            calcEngine.SuspendProcessingUntouchedExpressionRanges();
        }

        var oldMovingUntouched = dependentCellsData.MovingUntouched;
        dependentCellsData.MovingUntouched = movingUntouched;
        var oldSuspendsProcessPendingDynamicArray = calcEngine._suspendsProcessPendingDynamicArray;
        // Pending dynamic-array processing is held off while dependencies are walked, and the
        // previous value is restored right after.
        calcEngine._suspendsProcessPendingDynamicArray = true;
        ProcessCellRangeChangedInternal(ref dependentCellsData, ref nextExprRangeIndex);
        calcEngine._suspendsProcessPendingDynamicArray = oldSuspendsProcessPendingDynamicArray;
        // The move happens only for the outermost step (the counter is back to zero after the
        // internal walk), when the untouched node is not being calculated, moving is not
        // suspended, and the waiting list is not empty.
        if (!calcEngine._isCalculatingUntouchedCalcNode && calcEngine._processingDependencyStep == 0 && !calcEngine._suspendMovingToUntouched && calcEngine._untouchedWaitingCalcNode.HeadExpressionRangeIndex != 0)
        {
            calcEngine.MoveWaitingRangesToUntouchedCalcNode();
        }

        // The value handed to Resume is the IsPreventChangingExpressionRangeStructure read on
        // entry, not a value returned by Suspend.
        calcEngine.ResumeProcessingUntouchedExpressionRanges(suspendsUnCalcList, true, true, false);
        dependentCellsData.MovingUntouched = oldMovingUntouched;
    }


    /// <summary>
    /// Seeds a new queue with this sheet's rectangle as a Data change and drains it. The engine is
    /// read from the worksheet's workbook set here, not from the cached _calcEngine.
    /// </summary>
    public void ProcessCellRangeChanged(int row, int column, int row2, int column2, bool directProcess, bool movingUntouched, ref int nextExprRangeIndex)
    {
        var calcEngine = _worksheet._workbookSet._calcEngine;
        var dependentCellsData = new DependentCellsData(calcEngine);
        dependentCellsData.PushDependentRange(_worksheet, row, column, row2, column2, false, DependentRangeTypes.Data, 0);
        ProcessCellRangeChanged(calcEngine, ref dependentCellsData, directProcess, movingUntouched, ref nextExprRangeIndex);
    }

    /// <summary>
    /// Drains the queue in levels. MoveNextLevel opens the next batch, and PopDependentRange yields
    /// its ranges. The dirtying calls receive the same DependentCellsData by ref and can add ranges
    /// that a later level picks up. For every tree entry hit by a popped range, the range's calc
    /// node type, the precedent flags and the change type decide whether to skip it, dirty the
    /// whole expression range, or dirty only the affected rows. The step counter is raised for the
    /// duration so that nested callers defer MoveWaitingRangesToUntouchedCalcNode.
    /// </summary>
    private static void ProcessCellRangeChangedInternal(ref DependentCellsData dependentCellsData, ref int nextExprRangeIndex)
    {
        // One index buffer is reused for every query. QueryIndexesRef takes it by ref, so it can
        // be replaced with a larger one.
        int[] tempIndexes = EmptyArray<int>.Instance;
        DependentRange dependentRange = new DependentRange();

        var calcEngine = dependentCellsData.CalcEngine;
        bool calcFeaturesOptimal = (calcEngine._CalcFeatures & _CalcFeatures.Optimal) != 0;
        ExpressionRange[] exprRanges = calcEngine._expressionRanges;
        CalcNode untouchedWaitingCalcNode = calcEngine._untouchedWaitingCalcNode;
        // The manual-calculation state is read once. While it is active, hits whose container lies
        // in the manually calculated worksheet, or in the manually calculated workbook when one is
        // set, are skipped below.
        bool manualCalculating = calcEngine._manualCalculating;
        Worksheet manCalcWorksheet = calcEngine._manualCalculationWorksheet;
        Workbook manCalcWorkbook = calcEngine._manualCalculationWorkbook;
        calcEngine._processingDependencyStep++;
        while (dependentCellsData.MoveNextLevel())
        {
            while (dependentCellsData.PopDependentRange(ref dependentRange))
            {
                int dependentRow = dependentRange.Row;
                if (dependentRow == int.MinValue)
                {
                    // Queried value from ExternalValue is changed.
                    dependentRange.ExternalVariable.SetDirtyToDependencies(exprRanges, untouchedWaitingCalcNode, ref dependentCellsData);
                    // Entries of this kind have no cell rectangle, so they are passed to the
                    // external variable instead of being looked up in a tree.
                    continue;
                }

                // Each popped range is looked up in the tree of its own worksheet, so a change on
                // one sheet reaches dependents registered on other sheets.
                var dependencyTree = dependentRange.Worksheet._dependencyTree._dependencyTree;
                if (!dependencyTree.IsAvailable())
                    continue;

                RTree<CellBasedDependencyNode>.RTreeNode[] nodes = dependencyTree._nodes;
                CellBasedDependencyNode[] values = dependencyTree._values;

                bool spilling;
                bool collapseSpilled;
                // collapseSpilled can only be true for a Spilling change. It later lets circular
                // ranges be moved and stops the spilled-border handling.
                if ((dependentRange.Flags & DependentRangeTypes.Spilling) != 0)
                {
                    spilling = true;
                    collapseSpilled = (dependentRange.Flags & DependentRangeTypes.CollapseSpilled) != 0;
                }
                else
                {
                    spilling = collapseSpilled = false;
                }

                int dependentColumn = dependentRange.Column;
                int dependentRow2 = dependentRange.Row2;
                int numEntries = 0;
                dependencyTree.QueryIndexesRef(dependentColumn, dependentRow, dependentRange.Column2, dependentRow2, ref numEntries, ref tempIndexes);
                // A range with no hits adds nothing to the queue.
                if (numEntries == 0)
                    continue;

                // The flag is raised once a query has hits, even if every hit is later skipped.
                calcEngine._dirtyCellsAvailable = true;
                // Holds the range of the previous hit that reached a prevExprRangeIndex
                // assignment. The spill-edge branch below runs only when the current hit belongs
                // to a different range. Hits that leave through the switch's continue do not
                // update it.
                int prevExprRangeIndex = 0;
                for (int nodeListIndex = 0; nodeListIndex < numEntries; ++nodeListIndex)
                {
                    int nodeIndex = tempIndexes[nodeListIndex];
                    CellBasedDependencyNode value = values[nodes[nodeIndex].Index];
                    int exprIndex = value.ExpressionRangeIndex;

                    CalcNodeType calcNodeType = exprRanges[exprIndex].CalcNodeType;
                    // Ranges with no calc node are skipped, and recorded as the previous range.
                    if (calcNodeType == CalcNodeType.None)
                    {
                        prevExprRangeIndex = exprIndex;
                        continue;
                    }

                    // Ranges already processed inside the untouched node react only to a change
                    // typed exactly Data|Spilling or exactly InjectionProcessing. Any other change
                    // type leaves them alone.
                    if (calcNodeType == CalcNodeType.ProcessedInsideUntouched)
                    {
                        var type = dependentRange.Flags;
                        if (type != (DependentRangeTypes.Data | DependentRangeTypes.Spilling) && type != DependentRangeTypes.InjectionProcessing)
                        {
                            prevExprRangeIndex = exprIndex;
                            continue;
                        }
                    }

                    if (manualCalculating)
                    {
                        IExpressionRangeContainer manualContainer = exprRanges[exprIndex].Container;
                        if (manCalcWorksheet == manualContainer.GetWorksheet() || manCalcWorkbook != null && manCalcWorkbook == manualContainer.GetWorkbook())
                        {
                            prevExprRangeIndex = exprIndex;
                            continue;
                        }
                    }

                    // Applying to a column that has number formats.
                    if (dependentRange.Flags == DependentRangeTypes.NumberFormats && (value.PrecedentFlags & GrapeCity.CalcEngine.PrecedentFlags.ConditionalFormat) == 0)
                    {
                        // A NumberFormats change matters only to precedents flagged
                        // ConditionalFormat. Every other hit is skipped here.
                        prevExprRangeIndex = exprIndex;
                        continue;
                    }

                    bool rebuild = false;
                    bool enqueue = false;
                    // During injection processing ValueReference is removed, so injected changes
                    // never take the whole-range value-reference path. The mask then keeps only
                    // the six bits the switch below selects on.
                    var vFlags = !dependentRange.IsInjectionProcessing ? value.PrecedentFlags : value.PrecedentFlags & ~GrapeCity.CalcEngine.PrecedentFlags.ValueReference;
                    var flags = vFlags & (GrapeCity.CalcEngine.PrecedentFlags.ValueReference | GrapeCity.CalcEngine.PrecedentFlags.TableProtection |
                                          GrapeCity.CalcEngine.PrecedentFlags.Table | GrapeCity.CalcEngine.PrecedentFlags.ElementReference |
                                          GrapeCity.CalcEngine.PrecedentFlags.ConditionalFormat | GrapeCity.CalcEngine.PrecedentFlags.DynamicArray);

                    // For rangeRef that contains spilling range, which requires updating the range.
                    var caseFlags = flags == GrapeCity.CalcEngine.PrecedentFlags.DynamicArray && (dependentRange.Flags & DependentRangeTypes.Replace) != 0
                        ? GrapeCity.CalcEngine.PrecedentFlags.ValueReference
                        : flags;
                    // A bare DynamicArray precedent hit by a Replace change is handled as a
                    // ValueReference. Flag combinations with no case label leave the switch with
                    // enqueue false and go to the calc-node-type handling further down. For
                    // example, ValueReference|ElementReference has no case of its own.
                    switch (caseFlags)
                    {
                        // Table-only precedents, and Table combined with ValueReference or
                        // TableProtection, are ignored here. The previous-range marker is not
                        // updated for them.
                        case GrapeCity.CalcEngine.PrecedentFlags.Table:
                        case GrapeCity.CalcEngine.PrecedentFlags.Table | GrapeCity.CalcEngine.PrecedentFlags.ValueReference:
                        case GrapeCity.CalcEngine.PrecedentFlags.Table | GrapeCity.CalcEngine.PrecedentFlags.TableProtection:
                            continue;

                        case GrapeCity.CalcEngine.PrecedentFlags.ValueReference:
                        case GrapeCity.CalcEngine.PrecedentFlags.ValueReference | GrapeCity.CalcEngine.PrecedentFlags.TableProtection:
                        case GrapeCity.CalcEngine.PrecedentFlags.ValueReference | GrapeCity.CalcEngine.PrecedentFlags.ConditionalFormat:
                        case GrapeCity.CalcEngine.PrecedentFlags.ValueReference | GrapeCity.CalcEngine.PrecedentFlags.TableProtection | GrapeCity.CalcEngine.PrecedentFlags.ConditionalFormat:
                            // For circular, the circular calc node is moved to untouched by checking all of expression ranges.
                            if (calcNodeType == CalcNodeType.Circular)
                                continue;

                            // This relies on the declared order of CalcNodeType: from Untouched
                            // upward, only Untouched itself is processed, and the later types are
                            // skipped.
                            if (calcNodeType >= CalcNodeType.Untouched)
                            {
                                if (calcNodeType != CalcNodeType.Untouched)
                                    continue;

                                // To avoid error and duplicate set dirty/enqueue, removes untouched flag.
                                exprRanges[exprIndex].State &= ~ExpressionRangeState.ProcessedInsideUntouched;
                            }

                            // A hit on data-table cells moves the whole table formula to the
                            // untouched-waiting node instead of dirtying this range alone.
                            if (exprRanges[exprIndex].IsDataTableCells())
                            {
                                // Implicitly add other rows of the data-tables.
                                calcEngine.MoveToUntouchedCalcNode(untouchedWaitingCalcNode,
                                    (ArrayFormulaExpression)(TableFormulaExpression)exprRanges[exprIndex].Expression,
                                    ref nextExprRangeIndex, ref dependentCellsData);
                                continue;
                            }

                            // With Optimal features, a row-specific or relative value reference is
                            // not dirtied as a whole. Instead it leaves the switch with rebuild
                            // set, and the row-based path below marks only the affected rows for
                            // rebuild.
                            if (calcFeaturesOptimal
                                && (flags == GrapeCity.CalcEngine.PrecedentFlags.ValueReference
                                    || flags == (GrapeCity.CalcEngine.PrecedentFlags.ValueReference | GrapeCity.CalcEngine.PrecedentFlags.ConditionalFormat))
                                && (value.RowIndex >= 0 || (vFlags & GrapeCity.CalcEngine.PrecedentFlags.RelativeReference) != 0))
                            {
                                rebuild = true;
                                enqueue = true;
                                break;
                            }

                            // Whole-range dirtying. During a Spilling change, while structure
                            // changes are blocked, the range is dirtied but not appended.
                            exprRanges[exprIndex].SetDirty(ref dependentCellsData, true, dependentRange.InjectionMode);

                            if ((dependentRange.Flags & DependentRangeTypes.Spilling) != 0 && calcEngine.IsPreventChangingExpressionRangeStructure)
                                continue;

                            // When the caller's cursor points at this range, it is first advanced
                            // to the range's current successor, so the caller's walk goes on from
                            // there after the range is appended to the waiting node.
                            if (exprIndex == nextExprRangeIndex)
                                nextExprRangeIndex = exprRanges[exprIndex]._nextIndex;

                            // Add Untouched
                            untouchedWaitingCalcNode.AppendExpressionRange(exprRanges, exprIndex);
                            continue;

                        // A table-protected value reference is acted on only while a structured
                        // object is changing, and only for non-circular ranges up to Untouched.
                        // After dirtying and appending, it still goes on to the row-based path
                        // below because enqueue is set.
                        case GrapeCity.CalcEngine.PrecedentFlags.ValueReference | GrapeCity.CalcEngine.PrecedentFlags.TableProtection | GrapeCity.CalcEngine.PrecedentFlags.Table:
                            if (calcNodeType == CalcNodeType.Circular || !calcEngine._isChangingStructuredObject || calcNodeType > CalcNodeType.Untouched)
                                continue;

                            exprRanges[exprIndex].SetDirty(ref dependentCellsData, true, InjectionMode.DataFlow);

                            if (exprIndex == nextExprRangeIndex)
                                nextExprRangeIndex = exprRanges[exprIndex]._nextIndex;

                            // Add Untouched
                            untouchedWaitingCalcNode.AppendExpressionRange(exprRanges, exprIndex);
                            enqueue = true;
                            break;

                        // Bare TableProtection dirties and appends the whole range only while a
                        // structured object is changing and the range is at or before Untouched.
                        // Otherwise it goes on to the row-based path.
                        case GrapeCity.CalcEngine.PrecedentFlags.TableProtection:
                            // For circular, the circular calc node is moved to untouched by checking all of expression ranges.
                            if (calcNodeType == CalcNodeType.Circular)
                                continue;

                            if (!calcEngine._isChangingStructuredObject || calcNodeType > CalcNodeType.Untouched)
                            {
                                enqueue = true;
                                break;
                            }

                            exprRanges[exprIndex].SetDirty(ref dependentCellsData, true, InjectionMode.DataFlow);

                            if (exprIndex == nextExprRangeIndex)
                                nextExprRangeIndex = exprRanges[exprIndex]._nextIndex;

                            // Add Untouched
                            untouchedWaitingCalcNode.AppendExpressionRange(exprRanges, exprIndex);
                            continue;

                        // Table precedents that also carry ConditionalFormat are handled only for
                        // NumberFormats changes, and then take the row-based path.
                        case GrapeCity.CalcEngine.PrecedentFlags.Table | GrapeCity.CalcEngine.PrecedentFlags.ConditionalFormat:
                        case GrapeCity.CalcEngine.PrecedentFlags.Table | GrapeCity.CalcEngine.PrecedentFlags.ConditionalFormat | GrapeCity.CalcEngine.PrecedentFlags.ValueReference:
                        case GrapeCity.CalcEngine.PrecedentFlags.Table | GrapeCity.CalcEngine.PrecedentFlags.ConditionalFormat | GrapeCity.CalcEngine.PrecedentFlags.TableProtection:
                            if (dependentRange.Flags != DependentRangeTypes.NumberFormats)
                                continue;

                            enqueue = true;
                            break;

                        // A bare ConditionalFormat precedent always takes the row-based path.
                        case GrapeCity.CalcEngine.PrecedentFlags.ConditionalFormat:
                            enqueue = true;
                            break;
                    }

                    // This point is reached by hits that the switch did not route, including
                    // unlisted flag combinations. Row or column visibility changes dirty and
                    // append the whole range when it is at or before Untouched. Other change types
                    // are then sorted by calc node type.
                    if (!enqueue)
                    {
                        if ((dependentRange.Flags & (DependentRangeTypes.RowVisibility | DependentRangeTypes.ColumnVisibility)) != 0)
                        {
                            if (calcNodeType <= CalcNodeType.Untouched)
                            {
                                exprRanges[exprIndex].SetDirty(ref dependentCellsData, true, InjectionMode.DataFlow);
                                if (exprIndex == nextExprRangeIndex)
                                    nextExprRangeIndex = exprRanges[exprIndex]._nextIndex;

                                // Add Untouched
                                untouchedWaitingCalcNode.AppendExpressionRange(exprRanges, exprIndex);
                            }

                            prevExprRangeIndex = exprIndex;
                            continue;
                        }

                        // ViewUntouched and UntouchedWaiting ranges are left alone. Circular ones
                        // are moved only when a spill collapses, and Untouched ones are handled
                        // only for Spilling or InjectionProcessing changes. All other types fall
                        // out of the switch to the row-based path.
                        switch (calcNodeType)
                        {
                            case CalcNodeType.ViewUntouched:
                            case CalcNodeType.UntouchedWaiting:
                                continue;

                            case CalcNodeType.Circular:
                                if (!collapseSpilled)
                                    continue;

                                // MovingCircularToUntouched is switched on only for this SetDirty
                                // call and then restored.
                                bool saveMovingCircularToUntouched = dependentCellsData.MovingCircularToUntouched;
                                dependentCellsData.MovingCircularToUntouched = true;
                                exprRanges[exprIndex].SetDirty(ref dependentCellsData, false, InjectionMode.DataFlow);
                                dependentCellsData.MovingCircularToUntouched = saveMovingCircularToUntouched;

                                if (exprIndex == nextExprRangeIndex)
                                    nextExprRangeIndex = exprRanges[exprIndex]._nextIndex;

                                // Add Untouched
                                untouchedWaitingCalcNode.AppendExpressionRange(exprRanges, exprIndex);
                                continue;

                            case CalcNodeType.Untouched:
                                if ((dependentRange.Flags & (DependentRangeTypes.Spilling | DependentRangeTypes.InjectionProcessing)) == 0)
                                    continue;

                                // Skip a range that does not contain the array formula itself.
                                if (value.RowIndex < 0 && (value.PrecedentFlags & GrapeCity.CalcEngine.PrecedentFlags.ArrayEdgeReference) == 0)
                                {
                                    // Finds which rows of a relative solid precedent read the
                                    // changed rows. For example, with node Top 2, Bottom 8,
                                    // RowSpan 3, range rows 20–23 and a change at row 7,
                                    // lowerOffset is 5, so startRow is 20 + (7 − 5) = 22.
                                    // upperOffset is 5 and 7 is not below it, so endRow stays 23.
                                    int exprArrayRowCount = exprRanges[exprIndex].RowSpan;
                                    int lowerOffset = nodes[nodeIndex].Bottom - exprArrayRowCount;
                                    int startRow = dependentRow > lowerOffset ? exprRanges[exprIndex]._startRow + (dependentRow - lowerOffset) : exprRanges[exprIndex]._startRow;
                                    int upperOffset = nodes[nodeIndex].Top + exprArrayRowCount;
                                    int endRow = dependentRow2 < upperOffset ? exprRanges[exprIndex]._endRow - (upperOffset - dependentRow2) : exprRanges[exprIndex]._endRow;

                                    if ((dependentRange.Flags & DependentRangeTypes.InjectionProcessing) != 0)
                                    {
                                        // If the queue's injection mode differs from the popped
                                        // range's mode, the range's mode is used for this one
                                        // SetDirty call and the queue's mode is then restored.
                                        var saveInjectionMode = dependentCellsData.InjectionMode;
                                        if (saveInjectionMode != dependentRange.InjectionMode)
                                        {
                                            // Change injection mode from DependentRange to ExprRange.
                                            dependentCellsData.InjectionMode = dependentRange.InjectionMode;
                                            exprRanges[exprIndex].Container.SetDirty(startRow, endRow, ref dependentCellsData, false);
                                            dependentCellsData.InjectionMode = saveInjectionMode;
                                            continue;
                                        }
                                    }

                                    exprRanges[exprIndex].Container.SetDirty(startRow, endRow, ref dependentCellsData, false);
                                    continue;
                                }

                                // Skip if this expr range contains the precedent (because precedent range will be overwriten by the expr range).
                                if ((value.PrecedentFlags & GrapeCity.CalcEngine.PrecedentFlags.ElementReference) != 0
                                    && (dependentRange.ExcludeExprRangeIndex == exprIndex || exprRanges[exprIndex].Contains(ref dependentRange)))
                                    continue;

                                // Untouched ranges with a row-specific or array-edge precedent are
                                // dirtied as a whole, with the change's injection mode.
                                exprRanges[exprIndex].SetDirty(ref dependentCellsData, false, dependentRange.InjectionMode);
                                continue;
                        }
                    }

                    // Any change type other than a bare SelfUpdate or Painting counts as
                    // refreshing, plain Data included (a recalculated dependent's own push). A
                    // number format change on a conditional format precedent counts as well.
                    bool refreshing = (dependentRange.Flags & ~(DependentRangeTypes.SelfUpdate | DependentRangeTypes.Painting)) != 0
                        || dependentRange.Flags == DependentRangeTypes.NumberFormats && (value.PrecedentFlags & GrapeCity.CalcEngine.PrecedentFlags.ConditionalFormat) != 0;

                    // A negative RowIndex marks a precedent shared by all rows. Its edge and
                    // element flags choose the handling. ArrayEdgeReference alone dirties the
                    // whole range. Edge together with Element goes through the spill checks. Any
                    // other combination takes the relative-row path.
                    if (value.RowIndex < 0)
                    {
                        var edgeFlags = value.PrecedentFlags & (GrapeCity.CalcEngine.PrecedentFlags.ArrayEdgeReference | GrapeCity.CalcEngine.PrecedentFlags.ElementReference);
                        if (edgeFlags == GrapeCity.CalcEngine.PrecedentFlags.ArrayEdgeReference)
                        {
                            if (refreshing)
                                exprRanges[exprIndex].SetDirty(ref dependentCellsData, false, dependentRange.InjectionMode);
                        }
                        else if (edgeFlags == (GrapeCity.CalcEngine.PrecedentFlags.ArrayEdgeReference | GrapeCity.CalcEngine.PrecedentFlags.ElementReference))
                        {
                            ColumnData columnData = exprRanges[exprIndex].Container.ColumnData;
                            if (columnData != null)
                            {
                                // The spill case applies when the change lies in the formula's own
                                // column, between its start and end rows.
                                if (spilling && dependentColumn == columnData.ColumnIndex && dependentRow >= exprRanges[exprIndex]._startRow && dependentRow <= exprRanges[exprIndex]._endRow)
                                {
                                    // Need to update header row if there is a spilling range in the middle of the expanding range, which will overlap the spilled area.
                                    if ((dependentRange.Flags & DependentRangeTypes.Data) != 0
                                        && (exprRanges[exprIndex].State & ExpressionRangeState.SpilledArray) == 0 // The ExprRange is not spilling yet.
                                        && calcNodeType < CalcNodeType.Untouched // The ExprRange is a target of calculation.
                                        && dependentCellsData.RequestExpandingDynamicArray(exprIndex))
                                    {
                                        exprRanges[exprIndex].SetDirty4SpillErrorCells(ref dependentCellsData, false, dependentRange.InjectionMode);
                                    }
                                }
                                else if (exprIndex != prevExprRangeIndex)
                                {
                                    // The formula data at the range's last row is read, and its
                                    // array reference tells whether and how far it has spilled.
                                    int startRow = exprRanges[exprIndex]._endRow;
                                    ref FormulaData formulaData = ref columnData.GetFormulaDataRef(startRow);
                                    var arrayReference = formulaData.ArrayReference;
                                    if (arrayReference == null)
                                    {
                                        // Expand the edge reference.
                                        if (refreshing)
                                            exprRanges[exprIndex].SetDirty(ref dependentCellsData, false, dependentRange.InjectionMode);
                                    }
                                    else if (formulaData._valueType == FormulaData.ValueType.SpilledArrayError)
                                    {
                                        // For expanding spill range.
                                        if ((formulaData._flags & FormulaData.FormulaDataFlags.Calculated) != 0
                                            && (dependentRange.Flags & DependentRangeTypes.Data) != 0)
                                        {
                                            // The target spill rectangle runs from the formula
                                            // cell by RowDelta rows and ColumnDelta columns. For
                                            // example, row 10 and column 3 with deltas 4 and 1
                                            // give rows 10–14 and columns 3–4. The expansion
                                            // request is made only if that rectangle can spill.
                                            int spilledColumnIndex = columnData.ColumnIndex;
                                            if (columnData._worksheet.IsSpillable(startRow, spilledColumnIndex, startRow + arrayReference.RowDelta, spilledColumnIndex + arrayReference.ColumnDelta, exprIndex, out bool overlap)
                                                && dependentCellsData.RequestExpandingDynamicArray(exprIndex))
                                            {
                                                exprRanges[exprIndex].SetDirty4SpillErrorCells(ref dependentCellsData, false, dependentRange.InjectionMode);
                                            }
                                        }
                                    }
                                    else if (!collapseSpilled)
                                    {
                                        // Add or remove the spilled virtual border cell in the same range or adjacent
                                        // to the spillable range that smaller than the existing spilled range.
                                        var dataFlags = dependentRange.Flags & (DependentRangeTypes.Data | DependentRangeTypes.SelfUpdate);
                                        // A plain Data change counts as expanding. A
                                        // Data|SelfUpdate change counts as expanding when it comes
                                        // from another sheet, or when it does not overlap the
                                        // current spilled rectangle. All other change types do
                                        // not.
                                        bool expanding;
                                        if (dataFlags == DependentRangeTypes.Data)
                                        {
                                            expanding = true;
                                        }
                                        else if (dataFlags == (DependentRangeTypes.Data | DependentRangeTypes.SelfUpdate))
                                        {
                                            if (columnData._worksheet != dependentRange.Worksheet)
                                            {
                                                expanding = true;
                                            }
                                            else
                                            {
                                                int spilledColumnIndex = columnData.ColumnIndex;
                                                expanding = !dependentRange.IsOverlapped(startRow, spilledColumnIndex, startRow + arrayReference.RowDelta, spilledColumnIndex + arrayReference.ColumnDelta);
                                            }
                                        }
                                        else
                                        {
                                            expanding = false;
                                        }

                                        // Expansion further needs the expression range not to
                                        // contain the changed range, and the engine to accept the
                                        // request.
                                        if (expanding && !exprRanges[exprIndex].Contains(ref dependentRange) && dependentCellsData.RequestExpandingDynamicArray(exprIndex))
                                            exprRanges[exprIndex].SetDirty4SpillErrorCells(ref dependentCellsData, false, dependentRange.InjectionMode);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Edge-Reference
                            int exprRowCount = exprRanges[exprIndex].RowSpan;
                            // This uses the same row mapping as the Untouched branch above: it
                            // narrows the dependent rows to those whose relative reference reaches
                            // the changed rows.
                            int bottom = nodes[nodeIndex].Bottom;
                            int lowerOffset_1 = bottom - exprRowCount;
                            int startRow_1 = dependentRow > lowerOffset_1 ? exprRanges[exprIndex]._startRow + (dependentRow - lowerOffset_1) : exprRanges[exprIndex]._startRow;
                            int top = nodes[nodeIndex].Top;
                            int upperOffset_1 = top + exprRowCount;
                            int endRow_1 = dependentRow2 < upperOffset_1 ? exprRanges[exprIndex]._endRow - (upperOffset_1 - dependentRow2) : exprRanges[exprIndex]._endRow;

                            bool callSetDirty = false;
                            CellRange arrayReference_1 = null;
                            // With Optimal features, a single dependent row whose change lies
                            // inside the node's rectangle, on a range that has spilled, may be the
                            // replacement of a spilled range and is checked below.
                            if (calcFeaturesOptimal && startRow_1 == endRow_1 && dependentRow >= top && dependentRow2 <= bottom && (exprRanges[exprIndex].State & ExpressionRangeState.SpilledArray) != 0)
                            {
                                // So, this is replacement of a spilled range.
                                ColumnData columnData = exprRanges[exprIndex].Container.ColumnData;
                                ref FormulaData formulaData = ref columnData.GetFormulaDataRef(startRow_1);
                                if (formulaData._valueType == FormulaData.ValueType.SpilledArray)
                                {
                                    arrayReference_1 = formulaData.ArrayReference;
                                    int arrayRefRowCount = arrayReference_1.RowDelta;
                                    // When the spilled height equals the node's height, the
                                    // changed rows are moved onto the spill. For example, with Top
                                    // 10, Bottom 14, RowDelta 4, formula row 30 and a change at
                                    // rows 11–12, the offset is 20 and rows 31–32 are dirtied.
                                    if (arrayRefRowCount != 0 && arrayRefRowCount == (bottom - top))
                                    {
                                        int formulaDataRowOffset = startRow_1 - top;
                                        endRow_1 = dependentRow2 + formulaDataRowOffset;
                                        startRow_1 = dependentRow + formulaDataRowOffset;
                                        callSetDirty = true;
                                    }
                                }
                            }

                            // Only refreshing changes dirty rows here. Injection skips the
                            // excluded range and data-table cells. rebuild is set only by the
                            // Optimal value-reference case in the switch above.
                            if (refreshing)
                            {
                                if (dependentRange.IsInjectionProcessing)
                                {
                                    if (dependentRange.ExcludeExprRangeIndex != exprIndex && !exprRanges[exprIndex].IsDataTableCells())
                                    {
                                        var saveInjectionMode = dependentCellsData.InjectionMode;
                                        dependentCellsData.InjectionMode = dependentRange.InjectionMode;
                                        exprRanges[exprIndex].Container.SetDirty(startRow_1, endRow_1, ref dependentCellsData, false);
                                        dependentCellsData.InjectionMode = saveInjectionMode;
                                    }
                                }
                                else if (rebuild)
                                {
                                    exprRanges[exprIndex].Container.SetDirtyRebuild(startRow_1, endRow_1, ref dependentCellsData);
                                }
                                else
                                {
                                    var saveInjectionMode_1 = dependentCellsData.InjectionMode;
                                    dependentCellsData.InjectionMode = dependentRange.InjectionMode;
                                    IExpressionRangeContainer expressionRangeContainer = exprRanges[exprIndex].Container;
                                    expressionRangeContainer.SetDirty(startRow_1, endRow_1, ref dependentCellsData, dependentCellsData.MovingUntouched);

                                    if (callSetDirty)
                                    {
                                        // The same rows are also dirtied in each of the
                                        // ColumnDelta columns to the right of the formula column.
                                        // For example, a formula in column 5 with ColumnDelta 2
                                        // also dirties columns 6 and 7. Columns with no data are
                                        // skipped.
                                        int additionalColumnCount = arrayReference_1.ColumnDelta;
                                        if (additionalColumnCount > 0)
                                        {
                                            var dataStorage = expressionRangeContainer.ColumnData._worksheet._dataStorage;
                                            int offset = expressionRangeContainer.GetColumnIndex() + 1;
                                            for (int offset2 = offset + additionalColumnCount; offset < offset2; offset++)
                                            {
                                                ColumnData columnData = dataStorage[offset];
                                                if (columnData != null)
                                                    columnData.SetDirty(startRow_1, endRow_1, ref dependentCellsData, dependentCellsData.MovingUntouched);
                                            }
                                        }
                                    }

                                    dependentCellsData.InjectionMode = saveInjectionMode_1;
                                }
                            }
                        }
                    }
                    else if (refreshing)
                    {
                        if (dependentRange.IsInjectionProcessing)
                        {
                            if (dependentRange.ExcludeExprRangeIndex != exprIndex && !exprRanges[exprIndex].IsDataTableCells())
                            {
                                var saveInjectionMode = dependentCellsData.InjectionMode;
                                dependentCellsData.InjectionMode = dependentRange.InjectionMode;
                                exprRanges[exprIndex].Container.SetDirty(value.RowIndex, ref dependentCellsData);
                                dependentCellsData.InjectionMode = saveInjectionMode;
                            }
                        }
                        else if (exprRanges[exprIndex].IsDataTableCells())
                        {
                            // Cannot update in this timing because necessary data is absent.
                            if ((dependentRange.Flags & DependentRangeTypes.TableHeaders) == 0 || !exprRanges[exprIndex].IsDataTableHeader(ref dependentRange))
                            {
                                var tableFormulaExpression = (TableFormulaExpression)exprRanges[exprIndex].Expression;
                                Reference sourceRef = tableFormulaExpression.Range;
                                var tableFuncExpr = tableFormulaExpression._tableFuncExpr;
                                if (tableFuncExpr.DataTableRow)
                                {
                                    ColumnData columnData = exprRanges[exprIndex].Container.GetWorksheet()._dataStorage[sourceRef.Column - 1];
                                    if (columnData != null)
                                    {
                                        var saveInjectionMode = dependentCellsData.InjectionMode;
                                        dependentCellsData.InjectionMode = dependentRange.InjectionMode;
                                        // The exclusion index and injection mode come from the
                                        // popped range for the duration of these calls, and both
                                        // are restored afterwards.
                                        int savedExcludeExprRangeIndex = dependentCellsData.ExcludeExprRangeIndex;
                                        dependentCellsData.ExcludeExprRangeIndex = dependentRange.ExcludeExprRangeIndex;
                                        if (tableFuncExpr.DataTableColumn)
                                            ((IExpressionRangeContainer)columnData).SetDirty(sourceRef.Row - 1, ref dependentCellsData);
                                        else
                                            columnData.SetDirty(sourceRef.Row, sourceRef.Row2, ref dependentCellsData);
                                        dependentCellsData.ExcludeExprRangeIndex = savedExcludeExprRangeIndex;
                                        dependentCellsData.InjectionMode = saveInjectionMode;
                                    }
                                }
                                else if (tableFuncExpr.DataTableColumn)
                                {
                                    // For a column-input-only table, the cell at row sourceRef.Row
                                    // − 1 is dirtied in the table's own container.
                                    exprRanges[exprIndex].Container.SetDirty(sourceRef.Row - 1, ref dependentCellsData);
                                }
                            }
                        }
                        else if ((value.PrecedentFlags & GrapeCity.CalcEngine.PrecedentFlags.ElementReference) == 0 || (dependentRange.ExcludeExprRangeIndex != exprIndex && !exprRanges[exprIndex].Contains(ref dependentRange)))
                        {
                            // Skip if this expr range contains the precedent (because precedent range will be overwriten by the expr range).
                            var saveInjectionMode = dependentCellsData.InjectionMode;
                            dependentCellsData.InjectionMode = dependentRange.InjectionMode;
                            // Area precedents dirty every row of the expression range. Other
                            // precedents dirty just their own row, and if SetDirty returns false,
                            // SpillArrayIfNeeded is given the range.
                            if ((value.PrecedentFlags & GrapeCity.CalcEngine.PrecedentFlags.Area) != 0)
                            {
                                ref var exprRange = ref exprRanges[exprIndex];
                                exprRange.Container.SetDirty(exprRange._startRow, exprRange._endRow, ref dependentCellsData, false);
                            }
                            else if (!exprRanges[exprIndex].Container.SetDirty(value.RowIndex, ref dependentCellsData))
                            {
                                dependentCellsData.SpillArrayIfNeeded(ref exprRanges[exprIndex], exprIndex);
                            }

                            dependentCellsData.InjectionMode = saveInjectionMode;
                        }
                    }
                    else if ((dependentRange.Flags & DependentRangeTypes.Painting) != 0 && (value.PrecedentFlags & GrapeCity.CalcEngine.PrecedentFlags.Formatting) != 0)
                    {
                        // A Painting change that is not refreshing still dirties the row of a
                        // precedent flagged Formatting.
                        exprRanges[exprIndex].Container.SetDirty(value.RowIndex, ref dependentCellsData);
                    }

                    // Only hits that reach the end of the loop body, or one of the explicit
                    // assignments, become the previous range for the next hit.
                    prevExprRangeIndex = exprIndex;
                }
            }
        }

        // Lowers the counter raised on entry. Callers compare it with zero before moving waiting
        // ranges.
        calcEngine._processingDependencyStep--;
    }

    /// <summary>
    /// Handles a changed rectangle directly, without a DependentCellsData queue. Each hit is
    /// dirtied through the `SetDirty(..., ref nextExprRangeIndex)` overloads, which keep the
    /// caller's cursor in step, instead of being pushed onto further levels. The step counter is
    /// raised while the hits are processed, and waiting ranges are moved on only when it returns to
    /// zero.
    /// </summary>
    public void ProcessCellRangeChanged(int row, int column, int row2, int column2, ref int nextExprRangeIndex)
    {
        CalculationEngine calcEngine = _calcEngine;
        bool suspendedProcessingUntouchedRanges = calcEngine.SuspendProcessingUntouchedExpressionRanges();
        if (_dependencyTree.IsAvailable())
        {
            ExpressionRange[] exprRanges = calcEngine._expressionRanges;
            RTree<CellBasedDependencyNode>.RTreeNode[] nodes = _dependencyTree._nodes;
            CellBasedDependencyNode[] values = _dependencyTree._values;
            int length;
            int[] nodeIndexes = _dependencyTree.QueryIndexes(column, row, column2, row2, out length, EmptyArray<int>.Instance);
            if (length != 0)
            {
                calcEngine._dirtyCellsAvailable = true;
                calcEngine._processingDependencyStep++;
                CalcNode untouchedWaitingCalcNode = calcEngine._untouchedWaitingCalcNode;
                for (int nodeListIndex = 0; nodeListIndex < length; nodeListIndex++)
                {
                    int nodeIndex = nodeIndexes[nodeListIndex];
                    CellBasedDependencyNode value = values[nodes[nodeIndex].Index];
                    int exprIndex = value.ExpressionRangeIndex;
                    // The three table and value bits choose the path. Value references dirty and
                    // append the whole range. Table-protected cases act only while a structured
                    // object is changing. Table-only cases are skipped. All others go through the
                    // default check to the row-based code below.
                    switch (value.PrecedentFlags & (GrapeCity.CalcEngine.PrecedentFlags.ValueReference | GrapeCity.CalcEngine.PrecedentFlags.TableProtection | GrapeCity.CalcEngine.PrecedentFlags.Table))
                    {
                        case GrapeCity.CalcEngine.PrecedentFlags.ValueReference:
                        case GrapeCity.CalcEngine.PrecedentFlags.ValueReference | GrapeCity.CalcEngine.PrecedentFlags.TableProtection:
                        {
                            switch (exprRanges[exprIndex].CalcNodeType)
                            {
                                case CalcNodeType.None:
                                case CalcNodeType.Circular:
                                    continue;
                            }
                            if (exprRanges[exprIndex].CalcNodeType > CalcNodeType.Untouched)
                            {
                                continue;
                            }

                            // The type is read again after SetDirty, and the range is appended
                            // only if it is still at or before Untouched.
                            exprRanges[exprIndex].SetDirty(false, false, ref nextExprRangeIndex);
                            if (exprRanges[exprIndex].CalcNodeType > CalcNodeType.Untouched)
                            {
                                continue;
                            }

                            if (exprIndex == nextExprRangeIndex)
                                nextExprRangeIndex = exprRanges[exprIndex]._nextIndex;
                            // Add Untouched
                            untouchedWaitingCalcNode.AppendExpressionRange(exprRanges, exprIndex);
                        }
                            continue;

                        case GrapeCity.CalcEngine.PrecedentFlags.ValueReference | GrapeCity.CalcEngine.PrecedentFlags.TableProtection | GrapeCity.CalcEngine.PrecedentFlags.Table:
                        {
                            switch (exprRanges[exprIndex].CalcNodeType)
                            {
                                case CalcNodeType.None:
                                case CalcNodeType.Circular:
                                    continue;
                            }

                            // A table-protected value reference counts only while a structured
                            // object is changing. After the whole range is dirtied, it still falls
                            // through to the row-based dirtying below.
                            if (!calcEngine._isChangingStructuredObject || exprRanges[exprIndex].CalcNodeType > CalcNodeType.Untouched)
                                continue;

                            exprRanges[exprIndex].SetDirty(false, false, ref nextExprRangeIndex);
                            if (exprRanges[exprIndex].CalcNodeType <= CalcNodeType.Untouched)
                            {
                                if (exprIndex == nextExprRangeIndex)
                                    nextExprRangeIndex = exprRanges[exprIndex]._nextIndex;

                                // Add Untouched
                                untouchedWaitingCalcNode.AppendExpressionRange(exprRanges, exprIndex);
                            }
                        }
                            break;

                        case GrapeCity.CalcEngine.PrecedentFlags.TableProtection:
                        {
                            switch (exprRanges[exprIndex].CalcNodeType)
                            {
                                case CalcNodeType.None:
                                case CalcNodeType.Circular:
                                    continue;
                            }

                            // A bare TableProtection hit dirties and appends the whole range only
                            // while a structured object is changing. Otherwise it falls through to
                            // the row-based code.
                            if (calcEngine._isChangingStructuredObject && exprRanges[exprIndex].CalcNodeType <= CalcNodeType.Untouched)
                            {
                                exprRanges[exprIndex].SetDirty(false, false, ref nextExprRangeIndex);

                                if (exprRanges[exprIndex].CalcNodeType > CalcNodeType.Untouched)
                                    continue;

                                if (exprIndex == nextExprRangeIndex)
                                    nextExprRangeIndex = exprRanges[exprIndex]._nextIndex;

                                // Add Untouched
                                untouchedWaitingCalcNode.AppendExpressionRange(exprRanges, exprIndex);
                                continue;
                            }
                        }
                            break;

                        default:
                        {
                            CalcNodeType calcNodeType = exprRanges[exprIndex].CalcNodeType;
                            // Ranges with no calc node, or in View, Untouched or UntouchedWaiting,
                            // are skipped. Any other type goes on to the row-based dirtying.
                            if (calcNodeType == CalcNodeType.None || calcNodeType == CalcNodeType.View || calcNodeType == CalcNodeType.Untouched
                                || calcNodeType == CalcNodeType.UntouchedWaiting)
                            {
                                continue;
                            }
                        }
                            break;

                        case GrapeCity.CalcEngine.PrecedentFlags.Table:
                        case GrapeCity.CalcEngine.PrecedentFlags.Table | GrapeCity.CalcEngine.PrecedentFlags.ValueReference:
                        case GrapeCity.CalcEngine.PrecedentFlags.Table | GrapeCity.CalcEngine.PrecedentFlags.TableProtection:
                            continue;
                    }

                    // Edge-referencing solid precedents and spilled arrays dirty the whole range.
                    // Relative solid precedents dirty the mapped rows. Row-specific precedents
                    // dirty just their own row.
                    if (value.RowIndex < 0)
                    {
                        if ((value.PrecedentFlags & GrapeCity.CalcEngine.PrecedentFlags.ArrayEdgeReference) != 0)
                        {
                            exprRanges[exprIndex].SetDirty(false, false, ref nextExprRangeIndex);
                        }
                        else
                        {
                            int rowSpan = exprRanges[exprIndex].RowSpan;
                            int lowerOffset = nodes[nodeIndex].Bottom - rowSpan;
                            // This is the same mapping as in the queued path with the comparison
                            // inverted. For example, with Bottom 8, Top 2, RowSpan 3, range rows
                            // 20–23 and a change at rows 7–7, num is 22 and num2 is 23.
                            int num = ((row <= lowerOffset) ? exprRanges[exprIndex]._startRow : (exprRanges[exprIndex]._startRow + row - lowerOffset));
                            int upperOffset = nodes[nodeIndex].Top + rowSpan;
                            int num2 = ((row2 >= upperOffset) ? exprRanges[exprIndex]._endRow : (exprRanges[exprIndex]._endRow - (upperOffset - row2)));
                            exprRanges[exprIndex].Container.SetDirty(num, num2, false, false, ref nextExprRangeIndex);
                        }
                    }
                    else if ((exprRanges[exprIndex].State & ExpressionRangeState.SpilledArray) != 0)
                    {
                        exprRanges[exprIndex].SetDirty(false, false, ref nextExprRangeIndex);
                    }
                    else
                    {
                        int row3 = value.RowIndex;
                        exprRanges[exprIndex].Container.SetDirty(row3, row3, false, false, ref nextExprRangeIndex);
                    }
                }

                // Only the outermost step moves waiting ranges to the untouched node, and only
                // when moving is not suspended.
                int processingDependencyStep = --calcEngine._processingDependencyStep;
                if (processingDependencyStep == 0 && !calcEngine._suspendMovingToUntouched)
                {
                    calcEngine.MoveWaitingRangesToUntouchedCalcNode();
                }
            }
        }

        calcEngine.ResumeProcessingUntouchedExpressionRanges(suspendedProcessingUntouchedRanges, true, false, false);
    }

    /// <summary>
    /// Queues the tree entries that depend on column visibility in this sheet and in every external
    /// worksheet that has dependents, then drains the queue. Waiting ranges are moved when no step
    /// is in progress. Pending finalization runs only when structure changes are not blocked.
    /// </summary>
    public void ProcessColumnVisibilityChanged(int column, int column2)
    {
        CalculationEngine calcEngine = _calcEngine;
        bool suspendedProcessingUntouchedRanges = calcEngine.SuspendProcessingUntouchedExpressionRanges();

        var dependentCellsData = new DependentCellsData(calcEngine);
        var worksheet = _worksheet;
        PushColumnVisibilityDependentRange(worksheet, column, column2, ref dependentCellsData);
        Worksheet sheet = worksheet as Worksheet;
        if (sheet != null)
        {
            int numerInSheets = sheet._externalWorksheets._size;
            ExternalWorksheet[] externalWorksheets = sheet._externalWorksheets._innerArray;
            for (int index = 0; index != numerInSheets; ++index)
            {
                if (externalWorksheets[index].ContainsDependents())
                    PushColumnVisibilityDependentRange(externalWorksheets[index], column, column2, ref dependentCellsData);
            }
        }

        if (dependentCellsData.Length != 0)
        {
            int nextExprRangeIndex = 0;
            ProcessCellRangeChangedInternal(ref dependentCellsData, ref nextExprRangeIndex);
        }

        if (calcEngine._processingDependencyStep == 0 && !calcEngine._suspendMovingToUntouched && calcEngine._untouchedWaitingCalcNode.HeadExpressionRangeIndex != 0)
        {
            calcEngine.MoveWaitingRangesToUntouchedCalcNode();
        }

        calcEngine.ResumeProcessingUntouchedExpressionRanges(suspendedProcessingUntouchedRanges, true, false, false);
        if (!calcEngine.IsPreventChangingExpressionRangeStructure)
            calcEngine.ExecutePendingFinalize(false, false);
    }

    /// <summary>
    /// Each matching entry's whole stored rectangle is queued as a ColumnVisibility change, not
    /// just the changed columns. Ranges that are Circular or Untouched are left out.
    /// </summary>
    private void PushColumnVisibilityDependentRange(WorksheetBase worksheet, int column, int column2, ref DependentCellsData dependentCellsData)
    {
        var dependencyTree = worksheet._dependencyTree._dependencyTree;
        if (!dependencyTree.IsAvailable())
            return;

        var calcEngine = worksheet._workbookSet._calcEngine;
        var exprRanges = calcEngine._expressionRanges;

        RTree<CellBasedDependencyNode>.RTreeNode[] nodes = dependencyTree._nodes;
        CellBasedDependencyNode[] values = dependencyTree._values;
        int length;
        // The query spans every row, from 0 to int.MaxValue, for the given columns.
        int[] nodeIndexes = dependencyTree.QueryColumnVisibilityDependentIndexes(column, 0, column2, int.MaxValue, out length);
        if (length == 0)
            return;

        calcEngine._dirtyCellsAvailable = true;
        for (int nodeListIndex = 0; nodeListIndex < length; nodeListIndex++)
        {
            int nodeIndex = nodeIndexes[nodeListIndex];
            if (nodes[nodeIndex].Index >= 0)
            {
                ref var node = ref nodes[nodeIndex];
                ref var value = ref values[node.Index];
                int exprRangeIndex;
                if (exprRanges[exprRangeIndex = value.ExpressionRangeIndex].CalcNodeType != CalcNodeType.Circular
                    && exprRanges[exprRangeIndex].CalcNodeType != CalcNodeType.Untouched)
                {
                    dependentCellsData.PushDependentRange(worksheet,
                        node.Top, node.Left, node.Bottom, node.Right, true, DependentRangeTypes.ColumnVisibility, 0);
                }
            }
        }
    }

    /// <summary>
    /// Same sequence as ProcessColumnVisibilityChanged but for rows. The entries are queued typed
    /// as Data, so ProcessCellRangeChangedInternal handles them as ordinary data changes and not
    /// through its visibility branch.
    /// </summary>
    public void ProcessRowVisibilityChanged(int row, int row2)
    {
        CalculationEngine calcEngine = _calcEngine;
        bool suspendedProcessingUntouchedRanges = calcEngine.SuspendProcessingUntouchedExpressionRanges();

        var dependentCellsData = new DependentCellsData(calcEngine);
        var worksheet = _worksheet;
        PushRowVisibilityDependentRange(worksheet, row, row2, ref dependentCellsData);
        Worksheet sheet = worksheet as Worksheet;
        if (sheet != null)
        {
            int numerInSheets = sheet._externalWorksheets._size;
            ExternalWorksheet[] externalWorksheets = sheet._externalWorksheets._innerArray;
            for (int index = 0; index != numerInSheets; ++index)
            {
                if (externalWorksheets[index].ContainsDependents())
                    PushRowVisibilityDependentRange(externalWorksheets[index], row, row2, ref dependentCellsData);
            }
        }

        if (dependentCellsData.Length != 0)
        {
            int nextExprRangeIndex = 0;
            ProcessCellRangeChangedInternal(ref dependentCellsData, ref nextExprRangeIndex);
        }

        if (calcEngine._processingDependencyStep == 0 && !calcEngine._suspendMovingToUntouched && calcEngine._untouchedWaitingCalcNode.HeadExpressionRangeIndex != 0)
        {
            calcEngine.MoveWaitingRangesToUntouchedCalcNode();
        }

        calcEngine.ResumeProcessingUntouchedExpressionRanges(suspendedProcessingUntouchedRanges, true, false, false);
        if (!calcEngine.IsPreventChangingExpressionRangeStructure)
            calcEngine.ExecutePendingFinalize(false, false);
    }

    private void PushRowVisibilityDependentRange(WorksheetBase worksheet, int row, int row2, ref DependentCellsData dependentCellsData)
    {
        var dependencyTree = worksheet._dependencyTree._dependencyTree;
        if (!dependencyTree.IsAvailable())
            return;

        var calcEngine = worksheet._workbookSet._calcEngine;
        var exprRanges = calcEngine._expressionRanges;

        RTree<CellBasedDependencyNode>.RTreeNode[] nodes = dependencyTree._nodes;
        CellBasedDependencyNode[] values = dependencyTree._values;
        int length;
        // The query spans every column, from 0 to int.MaxValue, for the given rows.
        int[] nodeIndexes = dependencyTree.QueryRowVisibilityDependentIndexes(0, row, int.MaxValue, row2, out length);
        if (length == 0)
            return;

        calcEngine._dirtyCellsAvailable = true;
        for (int nodeListIndex = 0; nodeListIndex < length; nodeListIndex++)
        {
            int nodeIndex = nodeIndexes[nodeListIndex];
            if (nodes[nodeIndex].Index >= 0)
            {
                ref var node = ref nodes[nodeIndex];
                ref var value = ref values[node.Index];
                int exprRangeIndex;
                if (exprRanges[exprRangeIndex = value.ExpressionRangeIndex].CalcNodeType != CalcNodeType.Circular
                    && exprRanges[exprRangeIndex].CalcNodeType != CalcNodeType.Untouched)
                {
                    dependentCellsData.PushDependentRange(worksheet,
                        node.Top, node.Left, node.Bottom, node.Right, true, DependentRangeTypes.Data, 0);
                }
            }
        }
    }

    /// <summary>
    /// Every reference is widened before the query. A Row of −1 becomes rows 0 to int.MaxValue, and
    /// a Column of −1 becomes columns 0 to int.MaxValue. For example, a reference with Row −1 and
    /// Column 4 to 4 queries the whole of column 4. The layout argument picks the change type that
    /// PushPaintingDependentRange queues.
    /// </summary>
    public void ProcessPaintingChanged(Reference[] references, bool layout)
    {
        var calcEngine = _calcEngine;
        bool suspendedProcessingUntouchedRanges = calcEngine.SuspendProcessingUntouchedExpressionRanges();

        var dependentCellsData = new DependentCellsData(calcEngine);
        var worksheet = _worksheet;
        Worksheet sheet = worksheet as Worksheet;
        for (int refIndex = 0; refIndex < references.Length; refIndex++)
        {
            Reference rangeRef = references[refIndex];
            int row = rangeRef.Row;
            int row2;
            if (row == -1)
            {
                row = 0;
                row2 = int.MaxValue;
            }
            else
            {
                row2 = rangeRef.Row2;
            }

            int column = rangeRef.Column;
            int column2;
            if (column == -1)
            {
                column = 0;
                column2 = int.MaxValue;
            }
            else
            {
                column2 = rangeRef.Column2;
            }

            PushPaintingDependentRange(worksheet, row, column, row2, column2, ref dependentCellsData, layout);
            if (sheet != null)
            {
                int numerInSheets = sheet._externalWorksheets._size;
                ExternalWorksheet[] externalWorksheets = sheet._externalWorksheets._innerArray;
                for (int index = 0; index != numerInSheets; ++index)
                {
                    if (externalWorksheets[index].ContainsDependents())
                        PushPaintingDependentRange(externalWorksheets[index], row, column, row2, column2, ref dependentCellsData, layout);
                }
            }
        }

        if (dependentCellsData.Length != 0)
        {
            int nextExprRangeIndex = 0;
            ProcessCellRangeChangedInternal(ref dependentCellsData, ref nextExprRangeIndex);
        }

        if (calcEngine._processingDependencyStep == 0 && !calcEngine._suspendMovingToUntouched && calcEngine._untouchedWaitingCalcNode.HeadExpressionRangeIndex != 0)
        {
            calcEngine.MoveWaitingRangesToUntouchedCalcNode();
        }

        calcEngine.ResumeProcessingUntouchedExpressionRanges(suspendedProcessingUntouchedRanges, true, false, false);
        if (!calcEngine.IsPreventChangingExpressionRangeStructure)
            calcEngine.ExecutePendingFinalize(false, false);
    }

    /// <summary>
    /// Unlike the array overload, this pushes from every external worksheet without checking
    /// ContainsDependents. Suspension, the drain and the move of waiting ranges are left to the
    /// static overload.
    /// </summary>
    public void ProcessPaintingChanged(int row, int column, int row2, int column2, bool layout)
    {
        var dependentCellsData = new DependentCellsData(_calcEngine);
        var worksheet = _worksheet;
        PushPaintingDependentRange(worksheet, row, column, row2, column2, ref dependentCellsData, layout);
        Worksheet sheet = worksheet as Worksheet;
        if (sheet != null)
        {
            int numerInSheets = sheet._externalWorksheets._size;
            ExternalWorksheet[] externalWorksheets = sheet._externalWorksheets._innerArray;
            for (int index = 0; index != numerInSheets; ++index)
            {
                PushPaintingDependentRange(externalWorksheets[index], row, column, row2, column2, ref dependentCellsData, layout);
            }
        }

        ProcessPaintingChanged(ref dependentCellsData);
    }

    /// <summary>
    /// Drains a queue that is already filled. The second and third Resume arguments are both true
    /// here, while the array overload passes true and false.
    /// </summary>
    public static void ProcessPaintingChanged(ref DependentCellsData dependentCellsData)
    {
        var calcEngine = dependentCellsData.CalcEngine;
        bool suspendedProcessingUntouchedRanges = calcEngine.SuspendProcessingUntouchedExpressionRanges();
        if (dependentCellsData.Length != 0)
        {
            int nextExprRangeIndex = 0;
            ProcessCellRangeChangedInternal(ref dependentCellsData, ref nextExprRangeIndex);
        }

        if (calcEngine._processingDependencyStep == 0 && !calcEngine._suspendMovingToUntouched && calcEngine._untouchedWaitingCalcNode.HeadExpressionRangeIndex != 0)
        {
            calcEngine.MoveWaitingRangesToUntouchedCalcNode();
        }

        calcEngine.ResumeProcessingUntouchedExpressionRanges(suspendedProcessingUntouchedRanges, true, true, false);
    }

    /// <summary>
    /// With layout set, entries are queued as Data|SelfUpdate. ProcessCellRangeChangedInternal then
    /// expands a spill on the same sheet only when the change does not overlap the spilled
    /// rectangle. Without layout they are queued as plain Data.
    /// </summary>
    internal static void PushPaintingDependentRange(WorksheetBase worksheet, int row, int column, int row2, int column2, ref DependentCellsData dependentCellsData, bool layout)
    {
        var dependencyTree = worksheet._dependencyTree._dependencyTree;
        if (!dependencyTree.IsAvailable())
            return;

        var calcEngine = worksheet._workbookSet._calcEngine;
        var exprRanges = calcEngine._expressionRanges;

        RTree<CellBasedDependencyNode>.RTreeNode[] nodes = dependencyTree._nodes;
        CellBasedDependencyNode[] values = dependencyTree._values;
        int length;
        int[] nodeIndexes = dependencyTree.QueryPaintingDependentIndexes(column, row, column2, row2, out length);
        if (length == 0)
            return;

        calcEngine._dirtyCellsAvailable = true;
        for (int nodeListIndex = 0; nodeListIndex < length; nodeListIndex++)
        {
            int nodeIndex = nodeIndexes[nodeListIndex];
            if (nodes[nodeIndex].Index >= 0)
            {
                ref var node = ref nodes[nodeIndex];
                ref var value = ref values[node.Index];
                int exprRangeIndex;
                if (exprRanges[exprRangeIndex = value.ExpressionRangeIndex].CalcNodeType != CalcNodeType.Circular
                    && exprRanges[exprRangeIndex].CalcNodeType != CalcNodeType.Untouched)
                {
                    dependentCellsData.PushDependentRange(worksheet,
                        node.Top, node.Left, node.Bottom, node.Right, true, layout ? (DependentRangeTypes.Data | DependentRangeTypes.SelfUpdate) : DependentRangeTypes.Data, 0);
                }
            }
        }
    }

    /// <summary>
    /// Moves every tree node that intersects the area from `column` rightward by `count` columns.
    /// TranslateBy takes rows first, as InsertRows shows.
    /// </summary>
    internal void InsertColumn(int column, int count)
    {
        RTree<CellBasedDependencyNode>.RTreeNode[] nodes = _dependencyTree._nodes;
        int length;
        int[] nodeIndexes = _dependencyTree.QueryIndexes(column, 0, int.MaxValue, int.MaxValue, out length, EmptyArray<int>.Instance);
        for (int loop = 0; loop < length; loop++)
        {
            int index = nodeIndexes[loop];
            nodes[index].TranslateBy(0, count);
        }
    }

    /// <summary>
    /// Moves every tree node that intersects the area from `row` downward by `count` rows.
    /// </summary>
    internal void InsertRows(int row, int count)
    {
        RTree<CellBasedDependencyNode>.RTreeNode[] nodes = _dependencyTree._nodes;
        int length;
        int[] nodeIndexes = _dependencyTree.QueryIndexes(0, row, int.MaxValue, int.MaxValue, out length, EmptyArray<int>.Instance);
        for (int loop = 0; loop < length; loop++)
        {
            int index = nodeIndexes[loop];
            nodes[index].TranslateBy(count, 0);
        }
    }

    /// <summary>
    /// Works in two passes. The first collects the expression ranges that are below Untouched and
    /// not flagged PreventMovingToUntouched. The second marks each one dirty and moves it. View
    /// ranges go to the untouched view node. Tracking ranges are only marked dirty. Other moved
    /// ranges are reported to an attached UI manager as a data change over their rows in their
    /// column.
    /// </summary>
    public void MoveDependenciesToUntouchedCalcNode(int row, int column, int row2, int column2)
    {
        var calcEngine = _calcEngine;
        ExpressionRange[] exprRanges = calcEngine._expressionRanges;
        RTree<CellBasedDependencyNode>.RTreeNode[] nodes = _dependencyTree._nodes;
        CellBasedDependencyNode[] values = _dependencyTree._values;
        int length;
        int[] nodeIndexes = _dependencyTree.QueryIndexes(column, row, column2, row2, out length, EmptyArray<int>.Instance);
        if (length > 0)
        {
            int numTempIndexes = 0;
            for (int nodeListIndex = 0; nodeListIndex < length; nodeListIndex++)
            {
                int nodeIndex = nodeIndexes[nodeListIndex];
                if (nodes[nodeIndex].Index >= 0)
                {
                    int exprIndex = values[nodes[nodeIndex].Index].ExpressionRangeIndex;
                    if (exprRanges[exprIndex].CalcNodeType < CalcNodeType.Untouched
                        && (exprRanges[exprIndex].State & ExpressionRangeState.PreventMovingToUntouched) == 0)
                    {
                        // The collected expression indexes overwrite the returned node-index array
                        // in place. This works because the write position never passes the read
                        // position.
                        nodeIndexes[numTempIndexes++] = exprIndex;
                    }
                }
            }

            for (int tempIndex = 0; tempIndex < numTempIndexes; tempIndex++)
            {
                int exprIndex = nodeIndexes[tempIndex];
                // The type is read again because one range can be collected more than once, and an
                // earlier pass may already have moved it.
                CalcNodeType calcNodeType = exprRanges[exprIndex].CalcNodeType;
                if (calcNodeType == CalcNodeType.None)
                    continue;

                if (calcNodeType == CalcNodeType.Tracking)
                {
                    exprRanges[exprIndex].SetDirtyOnly(true);
                }
                else
                {
                    exprRanges[exprIndex].SetDirtyOnly(true);
                    if (calcNodeType < CalcNodeType.Untouched)
                    {
                        if (calcNodeType == CalcNodeType.View)
                        {
                            calcEngine.MoveToUntouchedViewCalcNode(exprIndex);
                        }
                        else
                        {
                            calcEngine.MoveToUntouchedCalcNode(exprIndex);
                            WorkbookSet workbookSet = _worksheet._workbookSet;
                            if (workbookSet._isUIManagerAttached)
                            {
                                UIManager uiManager = workbookSet._uiManager;
                                var columnIndex = exprRanges[exprIndex].Container.GetColumnIndex();
                                uiManager.AppendDataChanged(_worksheet, exprRanges[exprIndex]._startRow, columnIndex, exprRanges[exprIndex]._endRow, columnIndex, ActionCategory.Data);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Collects the expression ranges hit by the rectangle that are not Untouched and not flagged
    /// PreventMovingToUntouched. Ranges held on this worksheet are disposed. Ranges whose container
    /// belongs to another sheet are only marked dirty and moved to the untouched node. Ranges with
    /// no container are skipped.
    /// </summary>
    public void DisposeCellRange(int row, int column, int row2, int column2)
    {
        var calcEngine = _calcEngine;
        ExpressionRange[] exprRanges = calcEngine._expressionRanges;
        RTree<CellBasedDependencyNode>.RTreeNode[] nodes = _dependencyTree._nodes;
        CellBasedDependencyNode[] values = _dependencyTree._values;
        int length;
        int[] nodeIndexes = _dependencyTree.QueryIndexes(column, row, column2, row2, out length, EmptyArray<int>.Instance);
        if (length > 0)
        {
            int numTempIndexes = 0;

            int nodeListIndex = 0;
            int exprIndex;
            for (; nodeListIndex < length; nodeListIndex++)
            {
                int nodeIndex = nodeIndexes[nodeListIndex];
                if (nodes[nodeIndex].Index >= 0
                    && (exprRanges[exprIndex = values[nodes[nodeIndex].Index].ExpressionRangeIndex].CalcNodeType != CalcNodeType.Untouched
                        && (exprRanges[exprIndex].State & ExpressionRangeState.PreventMovingToUntouched) == 0))
                {
                    nodeIndexes[numTempIndexes++] = exprIndex;
                }
            }

            // The do-while needs at least one collected index, which is why it is guarded by the
            // count.
            if (numTempIndexes != 0)
            {
                WorksheetBase worksheet = _worksheet;

                nodeListIndex = 0;
                do
                {
                    exprIndex = nodeIndexes[nodeListIndex];
                    var container = exprRanges[exprIndex].Container;
                    if (container != null)
                    {
                        if (container.GetWorksheet() != worksheet)
                        {
                            exprRanges[exprIndex].SetDirtyOnly(true);

                            if (exprRanges[exprIndex].CalcNodeType != CalcNodeType.Untouched)
                                calcEngine.MoveToUntouchedCalcNode(exprIndex);
                        }
                        else if (exprRanges[exprIndex].CalcNodeType != CalcNodeType.Untouched)
                        {
                            calcEngine.DisposeExpressionRange(exprIndex);
                        }
                    }
                } while (++nodeListIndex < numTempIndexes);                
            }
        }
    }

    /// <summary>
    /// Gives callers the raw tree arrays together with the hit indexes, so they can read node
    /// bounds and values without a copy. Only the first `length` indexes of the returned array are
    /// valid.
    /// </summary>
    internal int[] QueryRawData(int row, int column, int row2, int column2, out int length, out RTree<CellBasedDependencyNode>.RTreeNode[] rTreeNodes, out CellBasedDependencyNode[] dependencyNodes)
    {
        rTreeNodes = _dependencyTree._nodes;
        dependencyNodes = _dependencyTree._values;
        return _dependencyTree.QueryIndexes(column, row, column2, row2, out length, EmptyArray<int>.Instance);
    }

    /// <summary>
    /// Tells whether some formula in the rectangle reads from that same rectangle. Table and
    /// element precedents are ignored. For each other hit, the rows of the expression range that
    /// read the area are worked out in the same way as elsewhere. The first hit whose rows overlap
    /// and whose container is a Cells column on this sheet decides the result by whether that
    /// column lies in column..column2.
    /// </summary>
    internal bool HasCircularAfterSpilled(int row, int column, int row2, int column2)
    {
        int length;
        var worksheet = _worksheet;
        ExpressionRange[] exprRanges = worksheet._workbookSet._calcEngine._expressionRanges;
        RTree<CellBasedDependencyNode>.RTreeNode[] nodes = _dependencyTree._nodes;
        CellBasedDependencyNode[] values = _dependencyTree._values;
        int[] nodeIndexes = _dependencyTree.QueryIndexes(column, row, column2, row2, out length, EmptyArray<int>.Instance);
        for (int nodeListIndex = 0; nodeListIndex < length; nodeListIndex++)
        {
            int nodeIndex = nodeIndexes[nodeListIndex];
            ref CellBasedDependencyNode value = ref values[nodes[nodeIndex].Index];
            if ((value.PrecedentFlags & (GrapeCity.CalcEngine.PrecedentFlags.Table | GrapeCity.CalcEngine.PrecedentFlags.ElementReference)) == 0)
            {
                int exprRangeIndex = value.ExpressionRangeIndex;
                ref var exprRange = ref exprRanges[exprRangeIndex];

                int startRow;
                int endRow;
                if ((startRow = value.RowIndex) < 0)
                {
                    if ((value.PrecedentFlags & GrapeCity.CalcEngine.PrecedentFlags.ArrayEdgeReference) != 0)
                    {
                        startRow = exprRange._startRow;
                        endRow = exprRange._endRow;
                    }
                    else
                    {
                        int exprRowCount = exprRanges[exprRangeIndex].RowSpan;
                        int lowerOffset = nodes[nodeIndex].Bottom - exprRowCount;
                        startRow = row > lowerOffset ? exprRanges[exprRangeIndex]._startRow + (row - lowerOffset) : exprRanges[exprRangeIndex]._startRow;
                        int upperOffset = nodes[nodeIndex].Top + exprRowCount;
                        endRow = row2 < upperOffset ? exprRanges[exprRangeIndex]._endRow - (upperOffset - row2) : exprRanges[exprRangeIndex]._endRow;
                    }
                }
                else
                    endRow = startRow;

                if (row <= endRow && startRow <= row2)
                {
                    var exprRangeContainer = exprRange.Container;
                    // Only Cells containers on this worksheet are tested, and these are cast to
                    // ColumnData to read their column index.
                    if (exprRangeContainer.Type == ExpressionRangeType.Cells && ((ColumnData)exprRangeContainer)._worksheet == worksheet)
                    {
                        int columnIndex = ((ColumnData)exprRangeContainer).ColumnIndex;
                        return column <= columnIndex && columnIndex <= column2;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Conditional("VERIFY") removes calls to this method unless the VERIFY symbol is defined where
    /// they are compiled. It throws InvalidOperationException if a sheet with no rows or columns
    /// still has entries, or if an entry inside the sheet belongs to a range whose calc node type
    /// is None or Untouched. It does nothing while structure changes are blocked.
    /// </summary>
    [Conditional("VERIFY")]
    internal void Validate()
    {
        var calcEngine = _calcEngine;
        if (calcEngine.IsPreventChangingExpressionRangeStructure)
            return;

        ExpressionRange[] exprRanges = calcEngine._expressionRanges;
        RTree<CellBasedDependencyNode>.RTreeNode[] nodes = _dependencyTree._nodes;
        CellBasedDependencyNode[] values = _dependencyTree._values;
        int length;
        int[] nodeIndexes;

        // anything should not exist outside the worksheet.
        if (_worksheet.ColumnCount == 0 || _worksheet.RowCount == 0)
        {
            nodeIndexes = _dependencyTree.QueryIndexes(0, 0, int.MaxValue - 1, int.MaxValue - 1, out length, EmptyArray<int>.Instance);
            if (length != 0)
                throw new InvalidOperationException();

            return;
        }

        nodeIndexes = _dependencyTree.QueryIndexes(0, 0, _worksheet.ColumnCount - 1, _worksheet.RowCount - 1, out length, EmptyArray<int>.Instance);
        for (int index = 0; index < length; index++)
        {
            int nodeIndex = nodeIndexes[index];
            int valueIndex = nodes[nodeIndex].Index;
            CellBasedDependencyNode value = values[valueIndex];
            int exprRangeIndex = value.ExpressionRangeIndex;
            if (exprRanges[exprRangeIndex].CalcNodeType == CalcNodeType.None
                || exprRanges[exprRangeIndex].CalcNodeType == CalcNodeType.Untouched)
            {
                throw new InvalidOperationException();
            }
        }
    }

    /// <summary>
    /// The rectangle, row index and flags must equal those used at insertion, including the
    /// enlarged row2 for RelativeReference.
    /// </summary>
    public void RemoveDependencies(int exprRangeIndex, ref CellBasedPrecedentNode precedentNode)
    {
        // This only removes the entry from the tree. The precedent node on the expression range is
        // left for the caller. The node is rebuilt from the stored precedent so that it compares
        // equal to the one that was inserted.
        var dependencyNode = new CellBasedDependencyNode(exprRangeIndex, precedentNode.RowIndex, precedentNode.Flags);
        _dependencyTree.Remove(precedentNode.Column, precedentNode.Row, precedentNode.Column2, precedentNode.Row2, ref dependencyNode);
    }
}
