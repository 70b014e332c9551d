/*
 * Coordinates formula recalculation for a workbook set. Expression ranges live in one pooled array
 * and are chained by `_nextIndex`, either into a free list or into the list of the calc node named
 * by their `CalcNodeType`. Edits push dependent ranges into `_pendingNotifyDependencyTree`, and
 * other work goes into the `_pendingFinalize` queues: dirtied external variables, tracking data to
 * stop and changed circular cells. `NotifyDependencyTree` and `ExecutePendingFinalize` later drain
 * these. While untouched ranges are being processed, structure changes, notification and
 * finalizing are skipped or deferred. Creating or changing a defined name walks the node lists to
 * refresh expressions and sends affected ranges back for recalculation.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.CalcEngine;

namespace GrapeCity.Spreadsheet
{
    public sealed partial class CalculationEngine : IAsyncFunctionManager, CalculationEngine.ICalculationEngineHost
    {
        /// <summary>
        /// Backing field for `SuspendCalculation`. `StartGettingFormulaValues` honours it only when
        /// called with `forceCalculation` false.
        /// </summary>
        private bool suspendCalculationState;

        internal const int MIN_ROW_COUNT_TO_CACHE = 16;

        internal const int MIN_VERSION_SUPPORT_DYNAMIC_ARRAY = 190000;

        internal const int VERSION_SUPPORT_LET = 191029;

        internal const PrecedentFlags SUPPORTED_OPTIMAL_PRECEDENT_FLAGS = (PrecedentFlags)262;

        /// <summary>
        /// Shared one-slot array that each new engine starts with. Slot 0 is never handed out,
        /// because index 0 means "none" both for the free list and for node links. The first
        /// `CreateExpressionRange` therefore finds an empty free list and grows.
        /// </summary>
        private static ExpressionRange[] emptyExpressionRanges;

        private InternPool internPool;

        internal SpreadEvaluationContext _evaluationContext;

        /// <summary>
        /// Slot array of expression ranges, addressed by index. Each slot's `_nextIndex` links it
        /// either into the free list headed by `expressionCounter` or into its calc node's list,
        /// and 0 ends a chain.
        /// </summary>
        internal ExpressionRange[] _expressionRanges;

        /// <summary>
        /// Head of the free list of expression range slots. 0 means no free slot is left.
        /// </summary>
        private int expressionCounter;

        /// <summary>
        /// `NotifyVisualChangedInternal` only re-dirties painting external variables or repaints
        /// dependents when this count is above zero.
        /// </summary>
        internal int _paintingExternalVariableCount;

        /// <summary>
        /// Dependent ranges queued by the `RequestNotify*` methods.
        /// `DependencyTree.ProcessCellRangeChanged` drains them in `NotifyDependencyTreeCore` and
        /// `NotifyDependencyTreeFormatsChanged`.
        /// </summary>
        internal DependentCellsData _pendingNotifyDependencyTree;

        internal CellBasedPrecedentPool _precedentPool;

        internal WorkbookSet _workbookSet;

        internal UntouchedCalcNode _untouchedCalcNode;

        internal CalcNode _untouchedWaitingCalcNode;

        internal CalcNode _processedCalcNode;

        internal TwinCalcNode _viewCalcNode;

        internal CalcNode _viewUntouchedCalcNode;

        internal TwinCalcNode _volatileAsyncCalcNode;

        internal CircularCalcNode _circularCalcNode;

        internal ExternalVariableCalcNode _externalVariableCalcNode;

        internal TrackingCalcNode _trackingCalcNode;

        private CalcNode _fullStackCalcNode;

        private CalcNode _spilledArrayCalcNode;

        /// <summary>
        /// Calc nodes indexed by `(int)CalcNodeType`: `RemoveExpressionRange` picks a range's node
        /// this way. The order set in the constructor must therefore match the enum's numeric
        /// values, with position 0 left null.
        /// </summary>
        internal CalcNode[] _calculationNodes;

        /// <summary>
        /// Lists walked by `OnDefinedNameCreated`. Position 0 must stay the untouched node, because
        /// that loop skips dependency and UI notification when its index is 0.
        /// </summary>
        private CalcNode[] nonViewCalcNodes;

        private CalcNode[] allViewCalcNodes;

        private CalcNode[] modifiedCalcNodes;

        private CalcNode[] linkedCalcNodes;

        private IntervalBitmap dirtyRanges;

        /// <summary>
        /// Queues drained by `ProcessFinalizeQueues` and `NotifyCircularCells`, plus the
        /// circular-cell detection flag and its re-entrancy guard.
        /// </summary>
        internal PendingFinalizeData _pendingFinalize;

        /// <summary>
        /// When set, `StartGettingFormulaValues` processes untouched ranges and triggers volatile
        /// cells instead of finalizing the pending queue.
        /// </summary>
        internal volatile bool _volatileCellsRecalculateRequired;

        internal double _dateTime_Now;

        internal double _dateTime_Today;

        private bool _isTriggeringVolatileCells;

        internal bool _isCalculatingUntouchedCalcNode;

        private bool _isProcessingUntouched;

        internal bool _suspendsProcessPendingDynamicArray;

        internal bool _isChangingStructuredObject;

        internal bool _suspendMovingToUntouched;

        internal int _processingDependencyStep;

        private ReferenceStyle _referenceStyle;

        private bool _backgroundCalculation;

        internal bool _calculateBeforeSave;

        internal bool _multithreadingEnabled;

        internal bool _dirtyCellsAvailable;

        internal bool _calculatingWithoutOnDemand;

        private bool _calculationAutomatic;

        internal bool _manualCalculating;

        internal Worksheet _manualCalculationWorksheet;

        internal Workbook _manualCalculationWorkbook;

        private CalculationOnDemandMode _calculationOnDemandMode;

        internal int _trackingDirtyCellsLevel;

        private DynamicArray<WorksheetReference> _dirtyCellReferences;

        internal Calculation _calculation;

        private int _maximumIterations;

        internal double _maximumChange;

        private MultithreadedMode _multithreadedMode;

        private int _calculationThreads;

        private _CalcFeatures _calcFeatures;

        private Thread _lockOwner;

        private int _lockCount;

        private int _lockWaiters;

        private static WaitCallback _backgroundCalculationCallback;

        internal int _calcId;

        private bool _iterative;

        internal bool IsBackgroundCalculationEnabled;

        /// <summary>
        /// Writes are ignored while untouched ranges are being processed, so the suspension state
        /// cannot flip in the middle of such a pass.
        /// </summary>
        public bool SuspendCalculation
        {
            get
            {
                return suspendCalculationState;
            }
            set
            {
                if (!IsPreventChangingExpressionRangeStructure)
                {
                    suspendCalculationState = value;
                }
            }
        }

        /// <summary>
        /// True exactly while `_isProcessingUntouched` is set. Public notification entry points
        /// check it and skip or defer work that would reshape the expression range lists.
        /// </summary>
        internal bool IsPreventChangingExpressionRangeStructure
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get
            {
                return _isProcessingUntouched;
            }
        }

        /// <summary>
        /// Creates the shared empty slot array and caches the delegate for background calculation
        /// once for all engines.
        /// </summary>
        static CalculationEngine()
        {
            emptyExpressionRanges = new ExpressionRange[1];
            _backgroundCalculationCallback = RunBackgroundCalculation;
        }

        /// <summary>
        /// `ResetDefaults` must run first because it stores `_calcFeatures`, which the
        /// dynamic-array check below reads. `UpdateCalculationEngineBehaviors` needs `_workbookSet`
        /// already assigned.
        /// </summary>
        internal CalculationEngine(WorkbookSet workbookSet, _CalcFeatures calcFeatures)
        {
            ResetDefaults(calcFeatures);
            _workbookSet = workbookSet;
            _expressionRanges = emptyExpressionRanges;
            _precedentPool = new CellBasedPrecedentPool();
            internPool = new InternPool(128);
            _pendingNotifyDependencyTree = new DependentCellsData(this);
            SpreadEvaluationContext spreadEvaluationContext = new SpreadEvaluationContext(_workbookSet, this, true);
            spreadEvaluationContext._enableSpilledArray = (_calcFeatures & _CalcFeatures.DynamicArray) != 0;
            _evaluationContext = spreadEvaluationContext;
            _dirtyCellReferences = new DynamicArray<WorksheetReference>(0);
            _pendingFinalize.DirtyingExternalVariables = new DynamicArray<ExternalVariable>(0);
            _pendingFinalize.StopTrackingCellData = new DynamicArray<ITrackingCellData>(0);
            _pendingFinalize.ChangedCircularCells = new DynamicArray<TupleCore<WorksheetReference, bool>>(0);
            UpdateCalculationEngineBehaviors();
            // Each node is stored at the position equal to its `CalcNodeType` value and is also
            // kept in its own field. Index 0 holds no node.
            _calculationNodes = new CalcNode[12]
            {
                null,
                _externalVariableCalcNode = new ExternalVariableCalcNode(this),
                _trackingCalcNode = new TrackingCalcNode(this),
                _viewCalcNode = new TwinCalcNode(this, CalcNodeType.View),
                _volatileAsyncCalcNode = new TwinCalcNode(this, CalcNodeType.Volatile),
                _processedCalcNode = new CalcNode(this, CalcNodeType.Processed),
                _circularCalcNode = new CircularCalcNode(this),
                _untouchedCalcNode = new UntouchedCalcNode(this),
                _viewUntouchedCalcNode = new CalcNode(this, CalcNodeType.ViewUntouched),
                _untouchedWaitingCalcNode = new CalcNode(this, CalcNodeType.UntouchedWaiting),
                _fullStackCalcNode = new CalcNode(this, CalcNodeType.FullStack),
                _spilledArrayCalcNode = new CalcNode(this, CalcNodeType.ProcessedInsideUntouched)
            };
            // The untouched node is placed first. `OnDefinedNameCreated` uses `i != 0` to decide
            // whether a refreshed range also needs dependency and UI notification.
            nonViewCalcNodes = new CalcNode[5]
            {
                _untouchedCalcNode,
                _processedCalcNode,
                _volatileAsyncCalcNode,
                _circularCalcNode,
                _externalVariableCalcNode
            };
            modifiedCalcNodes = new CalcNode[6]
            {
                _untouchedCalcNode,
                _processedCalcNode,
                _volatileAsyncCalcNode,
                _circularCalcNode,
                _viewCalcNode,
                _externalVariableCalcNode
            };
            allViewCalcNodes = new CalcNode[7]
            {
                _untouchedCalcNode,
                _viewUntouchedCalcNode,
                _processedCalcNode,
                _volatileAsyncCalcNode,
                _circularCalcNode,
                _viewCalcNode,
                _externalVariableCalcNode
            };
            linkedCalcNodes = new CalcNode[5]
            {
                _externalVariableCalcNode,
                _circularCalcNode,
                _volatileAsyncCalcNode,
                _processedCalcNode,
                _untouchedCalcNode
            };
            // Both flags start true, and calculation on demand starts switched on.
            _isTriggeringVolatileCells = (_calculateBeforeSave = true);
            _calculationOnDemandMode = CalculationOnDemandMode.On;
        }

        /// <summary>
        /// Reports whether any range sits in the processed, volatile, view, external variable or
        /// circular node, and finally checks the tracking node. The untouched nodes are not
        /// checked. `RequestNotifyDependencyRange` and `NotifyDependencyTreeFormatsChanged` push
        /// nothing when this is false.
        /// </summary>
        internal bool IsDependentAvailable()
        {
            if (_processedCalcNode.HeadExpressionRangeIndex == 0 && _volatileAsyncCalcNode.HeadExpressionRangeIndex == 0 && _viewCalcNode.HeadExpressionRangeIndex == 0 && _externalVariableCalcNode.HeadExpressionRangeIndex == 0 && _circularCalcNode.HeadExpressionRangeIndex == 0)
            {
                return _trackingCalcNode.HeadExpressionRangeIndex != 0;
            }
            return true;
        }

        /// <summary>
        /// Runs only when circular detection is on and no notification pass is already running. The
        /// `_notifyingCircularCells` guard stops event handlers from re-entering.
        /// </summary>
        internal void NotifyCircularCells()
        {
            if (_pendingFinalize.DetectCircularCells && !_pendingFinalize._notifyingCircularCells)
            {
                int size = _pendingFinalize.ChangedCircularCells._size;
                if (size > 0)
                {
                    _pendingFinalize._notifyingCircularCells = true;
                    // Each pass reads the backing array and count, then clears the queue. The size
                    // is read again at the end, so entries queued by event handlers during a pass
                    // are reported in a further pass.
                    do
                    {
                        TupleCore<WorksheetReference, bool>[] innerArray = _pendingFinalize.ChangedCircularCells._innerArray;
                        _pendingFinalize.ChangedCircularCells.Clear();
                        UI.UIManager uIManager = _workbookSet._uiManager;
                        // In combined mode, valid references are split by their flag into two
                        // lists, and a list that ends up empty is passed as null. For example, (A,
                        // true), (B, false) and an invalid (C, true) raise one event with [A] and
                        // [B]. No event is raised if both lists are empty.
                        if (_workbookSet.CombineCircularCellChangedEvents)
                        {
                            List<WorksheetReference> list = new List<WorksheetReference>();
                            List<WorksheetReference> list2 = new List<WorksheetReference>();
                            for (int i = 0; i < size; i++)
                            {
                                if (innerArray[i].Item1.IsValid(false))
                                {
                                    if (innerArray[i].Item2)
                                    {
                                        list.Add(innerArray[i].Item1);
                                    }
                                    else
                                    {
                                        list2.Add(innerArray[i].Item1);
                                    }
                                }
                            }
                            int count = list.Count;
                            int count2 = list2.Count;
                            if (count > 0 || count2 > 0)
                            {
                                uIManager.OnCircularCellChanged((count == 0) ? null : list.ToArray(), (count2 == 0) ? null : list2.ToArray());
                            }
                        }
                        else
                        {
                            // In the other mode, one event is raised per valid entry, carrying its
                            // flag.
                            for (int j = 0; j < size; j++)
                            {
                                if (innerArray[j].Item1.IsValid(false))
                                {
                                    uIManager.OnCircularCellChanged(ref innerArray[j].Item1, innerArray[j].Item2);
                                }
                            }
                        }
                        size = _pendingFinalize.ChangedCircularCells._size;
                    }
                    while (size > 0);
                    _pendingFinalize._notifyingCircularCells = false;
                }
            }
        }

        /// <summary>
        /// With `update`, queued entries flagged true that fall on the same worksheet and column
        /// and overlap the range's rows are dropped before the range re-adds its cells. For a range
        /// on rows 5–10 of column 2, an entry for rows 8–12 of column 2 is removed, since 8 ≤ 10
        /// and 12 ≥ 5.
        /// </summary>
        internal void AddDetectedCircularCells(int exprRangeIndex, bool update = false)
        {
            if (_pendingFinalize.DetectCircularCells)
            {
                if (update)
                {
                    ref ExpressionRange reference = ref _expressionRanges[exprRangeIndex];
                    IExpressionRangeContainer container = reference.Container;
                    Worksheet worksheet = container.GetWorksheet();
                    int columnIndex = container.GetColumnIndex();
                    int startRow = reference._startRow;
                    int endRow = reference._endRow;
                    ref DynamicArray<TupleCore<WorksheetReference, bool>> changedCircularCells = ref _pendingFinalize.ChangedCircularCells;
                    TupleCore<WorksheetReference, bool>[] innerArray = changedCircularCells._innerArray;
                    // Walks backwards so that `RemoveAt` only shifts entries that have already
                    // been visited.
                    for (int num = changedCircularCells._size - 1; num >= 0; num--)
                    {
                        if (innerArray[num].Item2)
                        {
                            WorksheetReference item = innerArray[num].Item1;
                            Reference range = item.Range;
                            if (range.Column == columnIndex && range.Row <= endRow && range.Row2 >= startRow && item.WorksheetInternal == worksheet)
                            {
                                changedCircularCells.RemoveAt(num);
                            }
                        }
                    }
                }
                _expressionRanges[exprRangeIndex].AddDetectedCircularCells(_expressionRanges[exprRangeIndex].Container.ColumnData, ref _pendingFinalize.ChangedCircularCells);
            }
        }

        /// <summary>
        /// Refreshes the circular-cell detection flag from the workbook set. The constructor calls
        /// it after `_workbookSet` is assigned.
        /// </summary>
        internal void UpdateCalculationEngineBehaviors()
        {
            _pendingFinalize.DetectCircularCells = _workbookSet.IsDetectCircularCellsSupported();
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void QueueStopTrackingCellData(ITrackingCellData obj)
        {
            _pendingFinalize.StopTrackingCellData.Add(obj);
        }

        /// <summary>
        /// Sets the in-queue flag. `DispatchDirtyingExternalVariables` clears it when it calls
        /// `OnDirtied` for a variable with a workbook.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void QueueDirtyingExternalVariable(ExternalVariable externalVariable)
        {
            externalVariable._isInDirtyingQueue = true;
            _pendingFinalize.DirtyingExternalVariables.Add(externalVariable);
        }

        /// <summary>
        /// Restores automatic, non-iterative, single-threaded calculation with a maximum change of
        /// 0.001 and 100 iterations, and stores the feature set.
        /// </summary>
        internal void ResetDefaults(_CalcFeatures calcFeatures)
        {
            _calculation = Calculation.Automatic;
            _calculationAutomatic = true;
            _maximumChange = 0.001;
            _maximumIterations = 100;
            Iterative = false;
            _multithreadedMode = MultithreadedMode.Disabled;
            _multithreadingEnabled = false;
            _calcFeatures = calcFeatures;
        }

        /// <summary>
        /// Forces automatic calculation and returns the previous setting. The caller passes that
        /// value to `RestoreCalculation(bool)` to put it back.
        /// </summary>
        internal bool EnforceCalculation()
        {
            bool autoCalculation = _calculationAutomatic;
            _calculationAutomatic = true;
            return autoCalculation;
        }

        /// <summary>
        /// In manual mode, only the first call records its worksheet. Later calls are ignored until
        /// `RestoreCalculation()` clears `_manualCalculating` and both recorded targets.
        /// </summary>
        internal void EnforceCalculation(Worksheet worksheet)
        {
            if (!AutoCalculation && !_manualCalculating)
            {
                _manualCalculating = true;
                _manualCalculationWorksheet = worksheet;
            }
        }

        /// <summary>
        /// Same as the worksheet overload, but records a workbook as the manual calculation target.
        /// </summary>
        internal void EnforceCalculation(Workbook workbook)
        {
            if (!AutoCalculation && !_manualCalculating)
            {
                _manualCalculating = true;
                _manualCalculationWorkbook = workbook;
            }
        }

        internal void RestoreCalculation()
        {
            _manualCalculating = false;
            _manualCalculationWorksheet = null;
            _manualCalculationWorkbook = null;
        }

        internal void RestoreCalculation(bool autoCalculation)
        {
            _calculationAutomatic = autoCalculation;
        }

        /// <summary>
        /// Returns false without work while untouched ranges are being processed, or when
        /// calculation is suspended and not forced. When volatile cells need recalculation,
        /// untouched ranges are processed first, if any exist, and then volatile cells are
        /// triggered. Otherwise the pending queue is finalized.
        /// </summary>
        internal bool StartGettingFormulaValues(bool notifyUI = true, bool allowSpilling = true, bool forceCalculation = true)
        {
            if (IsPreventChangingExpressionRangeStructure || (!forceCalculation && SuspendCalculation))
            {
                return false;
            }
            if (_volatileCellsRecalculateRequired)
            {
                bool processed = _untouchedCalcNode.HeadExpressionRangeIndex != 0 && ProcessUntouchedExpressionRanges(true, notifyUI, forceCalculation: true);
                return TriggerCalculatingVolatileCells(notifyUI) | processed;
            }
            return FinalizePendingQueue(notifyUI, allowSpilling);
        }

        /// <summary>
        /// When volatile cells need recalculation, their dirty-all trigger runs. Otherwise
        /// untouched ranges are processed directly, with UI notification and forced calculation.
        /// </summary>
        internal void StartGettingFormulaValuesWhenDirtyAll()
        {
            if (_volatileCellsRecalculateRequired)
            {
                TriggerCalculatingVolatileCellsWhenDirtyAll();
            }
            else
            {
                ProcessUntouchedExpressionRanges(true, notifyUI: true, forceCalculation: true);
            }
        }

        /// <summary>
        /// Pops the head of the free list and grows the slot array when the list is empty. For a
        /// free list 7 → 3 → 0, it returns 7 and leaves 3 as the head. The slot's link is reset to
        /// 0, so the new range belongs to no node yet.
        /// </summary>
        internal int CreateExpressionRange()
        {
            int num = expressionCounter;
            if (num == 0)
            {
                GrowExpressionRanges();
                num = expressionCounter;
            }
            expressionCounter = _expressionRanges[num]._nextIndex;
            _expressionRanges[num]._nextIndex = 0;
            return num;
        }

        /// <summary>
        /// First unlinks the range from the node chosen by its stored `CalcNodeType`, which must
        /// happen while the slot still holds its data. It then resets the slot and pushes it onto
        /// the front of the free list, so the next `CreateExpressionRange` reuses it.
        /// </summary>
        internal void RemoveExpressionRange(int exprRangeIndex)
        {
            _calculationNodes[(int)_expressionRanges[exprRangeIndex].CalcNodeType].Remove(exprRangeIndex);
            _expressionRanges[exprRangeIndex] = default(ExpressionRange);
            _expressionRanges[exprRangeIndex]._nextIndex = expressionCounter;
            expressionCounter = exprRangeIndex;
        }

        /// <summary>
        /// Reports pending dynamic-array expansions, but always false while their processing is
        /// suspended.
        /// </summary>
        internal bool IsExpandingDynamicArrayAvailable()
        {
            if (!_suspendsProcessPendingDynamicArray)
            {
                return _pendingNotifyDependencyTree.ExpandingDynamicArray._size != 0;
            }
            return false;
        }

        /// <summary>
        /// Dependency notification runs before the finalize queues, so work it queues is drained in
        /// the same call.
        /// </summary>
        internal void ExecutePendingFinalize(bool notifyUI = false, bool notifyCircularCells = false)
        {
            NotifyDependencyTree(notifyUI, notifyCircularCells);
            ProcessFinalizeQueues();
        }

        /// <summary>
        /// Drains in a fixed order: dynamic-array expansions (unless suspended), then dirtied
        /// external variables, then stop-tracking requests.
        /// </summary>
        private void ProcessFinalizeQueues()
        {
            if (!_suspendsProcessPendingDynamicArray)
            {
                _pendingNotifyDependencyTree.ProcessExpandingDynamicArrays();
            }
            DispatchDirtyingExternalVariables();
            int size = _pendingFinalize.StopTrackingCellData._size;
            if (size != 0)
            {
                ITrackingCellData[] innerArray = _pendingFinalize.StopTrackingCellData._innerArray;
                for (int i = 0; i != size; i++)
                {
                    innerArray[i].StopTracking();
                }
                _pendingFinalize.StopTrackingCellData.ClearIfNeeded(256);
            }
        }

        /// <summary>
        /// Repeats until the queue stays empty, because `OnDirtied` may queue more variables. The
        /// queue is cleared before dispatch so that those new entries form the next batch.
        /// Variables whose `_workbook` is null are skipped.
        /// </summary>
        private void DispatchDirtyingExternalVariables()
        {
            while (true)
            {
                int size = _pendingFinalize.DirtyingExternalVariables._size;
                if (size == 0)
                {
                    break;
                }
                ExternalVariable[] innerArray = _pendingFinalize.DirtyingExternalVariables._innerArray;
                _pendingFinalize.DirtyingExternalVariables.Clear();
                for (int i = 0; i != size; i++)
                {
                    if (innerArray[i]._workbook != null)
                    {
                        innerArray[i]._isInDirtyingQueue = false;
                        innerArray[i].OnDirtied();
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void RequestNotifyDependencySpilledArray(WorksheetBase worksheet, int row, int column, int row2, int column2, bool clear, bool isCalculatingDataTableCell, FormulaData.FormulaDataFlags flags, int exprRangeIndex)
        {
            // Only the two flag bits in mask 0x4200 are carried over from the formula flags. A
            // spill always counts as a change of cell content and a spill (as PushDependencySpilledArray).
            DependentRangeTypes flags2 = (DependentRangeTypes)((uint)flags & 0x4200u) | DependentRangeTypes.Data | DependentRangeTypes.Spilling;
            // When the spill comes from a data table cell, `InjectionProcessing` is added. When
            // the spill is being removed, `CollapseSpilled` is added. The range is always pushed
            // with duplicate checking.
            if (isCalculatingDataTableCell)
            {
                flags2 |= DependentRangeTypes.InjectionProcessing;
            }
            if (clear)
            {
                flags2 |= DependentRangeTypes.CollapseSpilled;
            }
            // Unlike `RequestNotifyDependencyRange`, this push does not check
            // `IsDependentAvailable` or whether the worksheet is disposed.
            _pendingNotifyDependencyTree.PushDependentRange(worksheet, row, column, row2, column2, checkDuplicate: true, flags2, exprRangeIndex);
        }

        /// <summary>
        /// Shorthand overload: a plain data change, plus `StoredDataChanged` when that flag is set.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void RequestNotifyDependencyRange(WorksheetBase worksheet, int row, int column, int row2, int column2, bool checkDuplicate = false, bool storedDataChanged = false)
        {
            DependentRangeTypes dependentFlags = storedDataChanged ? (DependentRangeTypes.Data | DependentRangeTypes.StoredDataChanged) : DependentRangeTypes.Data;
            RequestNotifyDependencyRange(worksheet, row, column, row2, column2, checkDuplicate, dependentFlags);
        }

        /// <summary>
        /// Queues nothing when no node holds dependents. Otherwise the range is pushed for the
        /// worksheet unless it is disposed. For a regular worksheet, it is also pushed for each
        /// `ExternalWorksheet` that the workbook's external workbooks return for it, so formulas
        /// reaching it through those objects are notified as well.
        /// </summary>
        internal void RequestNotifyDependencyRange(WorksheetBase worksheet, int row, int column, int row2, int column2, bool checkDuplicate, DependentRangeTypes dependentFlags)
        {
            if (IsDependentAvailable())
            {
                if (!worksheet.IsDisposed)
                {
                    _pendingNotifyDependencyTree.PushDependentRange(worksheet, row, column, row2, column2, checkDuplicate, dependentFlags);
                }
                if (worksheet.IsExternalWorksheet())
                {
                    return;
                }
                Worksheet worksheet2 = (Worksheet)worksheet;
                Workbook workbook = worksheet2._workbook;
                int size = workbook._externalWorkbooks._size;
                if (size <= 0)
                {
                    return;
                }
                ExternalWorkbook[] innerArray = workbook._externalWorkbooks._innerArray;
                int num = 0;
                // Runs as a do-while over the external workbooks. The loop is only entered after
                // the `size` check above has confirmed at least one exists.
                while (true)
                {
                    ExternalWorksheet externalWorksheet = innerArray[num].GetExternalWorksheet(worksheet2);
                    if (externalWorksheet != null)
                    {
                        _pendingNotifyDependencyTree.PushDependentRange(externalWorksheet, row, column, row2, column2, checkDuplicate, dependentFlags);
                    }
                    int num2;
                    num = (num2 = num + 1);
                    if (num2 >= size)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The default bounds cover the whole sheet. The painting change is always recorded, but
        /// finalizing is skipped while untouched ranges are being processed.
        /// </summary>
        public void NotifyVisualChanged(IWorksheet worksheet, int row = 0, int column = 0, int row2 = int.MaxValue, int column2 = int.MaxValue)
        {
            ((Worksheet)worksheet).NotifyPaintingChange2CalcEngine(row, column, row2, column2);
            if (!IsPreventChangingExpressionRangeStructure)
            {
                ExecutePendingFinalize(notifyUI: true);
            }
        }

        /// <summary>
        /// Records a painting change for each given range, then finalizes once, under the same
        /// condition as the single-range overload.
        /// </summary>
        public void NotifyVisualChanged(IWorksheet worksheet, Reference[] ranges)
        {
            Worksheet obj = (Worksheet)worksheet;
            foreach (Reference reference in ranges)
            {
                obj.NotifyPaintingChange2CalcEngine(reference.Row, reference.Column, reference.Row2, reference.Column2);
            }
            if (!IsPreventChangingExpressionRangeStructure)
            {
                ExecutePendingFinalize(notifyUI: true);
            }
        }

        public void NotifyVisualChanged(IWorkbook workbook)
        {
            NotifyVisualChangedInternal(workbook, notifyUI: true);
        }

        /// <summary>
        /// Does painting work only when painting external variables exist. With a single workbook,
        /// external variable ranges are re-dirtied directly. With several workbooks, painting
        /// dependents are recomputed for every live sheet of the given workbook and its external
        /// worksheets. `ExecutePendingFinalize` runs in either case.
        /// </summary>
        internal void NotifyVisualChangedInternal(IWorkbook workbook, bool notifyUI)
        {
            if (_paintingExternalVariableCount > 0)
            {
                if (_workbookSet._workbooks.Count == 1)
                {
                    ExpressionRange[] expressionRanges = _expressionRanges;
                    ExternalVariableCalcNode externalVariableCalcNode = _externalVariableCalcNode;
                    // Walks the external-variable node's list and marks each painting variable
                    // dirty. The next link is saved before `SetDirty` is called.
                    int num = externalVariableCalcNode.HeadExpressionRangeIndex;
                    while (num != 0)
                    {
                        int nextIndex = expressionRanges[num]._nextIndex;
                        ExternalVariable externalVariable = (ExternalVariable)expressionRanges[num].Container;
                        if (externalVariable.IsPaintingExternalVariable)
                        {
                            externalVariable.SetDirty(true, false);
                        }
                        if (nextIndex == 0)
                        {
                            break;
                        }
                        // If the saved next slot is no longer typed as an external variable, the
                        // walk restarts from the node's head instead of following that link.
                        num = ((expressionRanges[nextIndex].CalcNodeType == CalcNodeType.ExternalVariable) ? nextIndex : externalVariableCalcNode.HeadExpressionRangeIndex);
                    }
                }
                else
                {
                    // Uses a local `DependentCellsData` rather than the shared queue, so these
                    // whole-sheet painting ranges are processed on their own.
                    DependentCellsData dependentCellsData = new DependentCellsData(this);
                    foreach (Worksheet worksheet in ((Workbook)workbook)._worksheets)
                    {
                        if (!worksheet.IsDisposed)
                        {
                            DependencyTree.PushPaintingDependentRange(worksheet, 0, 0, int.MaxValue, int.MaxValue, ref dependentCellsData, false);
                            int size = worksheet._externalWorksheets._size;
                            ExternalWorksheet[] innerArray = worksheet._externalWorksheets._innerArray;
                            for (int i = 0; i != size; i++)
                            {
                                DependencyTree.PushPaintingDependentRange(innerArray[i], 0, 0, int.MaxValue, int.MaxValue, ref dependentCellsData, false);
                            }
                        }
                    }
                    DependencyTree.ProcessPaintingChanged(ref dependentCellsData);
                }
            }
            ExecutePendingFinalize(notifyUI);
        }

        /// <summary>
        /// Skipped entirely while untouched ranges are being processed, so queued ranges wait for a
        /// later call.
        /// </summary>
        internal void NotifyDependencyTree(bool notifyUI = true, bool notifyCircularCells = true)
        {
            if (!IsPreventChangingExpressionRangeStructure)
            {
                NotifyDependencyTreeCore(notifyUI, notifyCircularCells);
            }
        }

        /// <summary>
        /// When ranges are queued, they are processed first. With `notifyUI` and a UI manager
        /// attached, the UI's data-changed handler is called and the method returns, so the local
        /// circular-cell notification does not run. With nothing queued, only the finalize queues
        /// run. Either way, it stops early if processing entered untouched mode.
        /// </summary>
        internal void NotifyDependencyTreeCore(bool notifyUI = true, bool notifyCircularCells = true)
        {
            if (_pendingNotifyDependencyTree.IsAvailable())
            {
                int num = 0;
                DependencyTree.ProcessCellRangeChanged(this, ref _pendingNotifyDependencyTree, false, false, ref num);
                if (IsPreventChangingExpressionRangeStructure)
                {
                    return;
                }
                if (notifyUI)
                {
                    WorkbookSet workbookSet = _workbookSet;
                    if (workbookSet._isUIManagerAttached)
                    {
                        workbookSet._uiManager.DataChangedInternal(notifyCircularCells);
                        return;
                    }
                }
            }
            else
            {
                if (IsPreventChangingExpressionRangeStructure)
                {
                    return;
                }
                ProcessFinalizeQueues();
            }
            // Circular cells are reported only when requested and a UI manager is attached.
            if (!notifyCircularCells)
            {
                return;
            }
            WorkbookSet workbookSet2 = _workbookSet;
            if (workbookSet2._isUIManagerAttached)
            {
                NotifyCircularCells();
            }
        }

        /// <summary>
        /// A negative row or column widens the range to the full sheet extent on that axis. For
        /// example, row −1 and column 3 on a 100-row sheet becomes rows 0–99 of column 3, since
        /// `column2` is left as given. The range is then notified as a stored-data change with
        /// duplicate checking.
        /// </summary>
        internal void NotifyDependencyTreeAutoCorrect(WorksheetBase worksheet, int row, int column, int row2, int column2)
        {
            if (row < 0)
            {
                row = 0;
                row2 = worksheet.RowCount - 1;
            }
            if (column < 0)
            {
                column = 0;
                column2 = worksheet.ColumnCount - 1;
            }
            NotifyDependencyTree(worksheet, row, column, row2, column2, checkDuplicate: true, storedDataChanged: true);
        }

        /// <summary>
        /// Queues the range and processes it at once, without UI or circular-cell notification.
        /// </summary>
        internal void NotifyDependencyTree(WorksheetBase worksheet, int row, int column, int row2, int column2, bool checkDuplicate = false, bool storedDataChanged = false)
        {
            RequestNotifyDependencyRange(worksheet, row, column, row2, column2, checkDuplicate, storedDataChanged);
            NotifyDependencyTree(notifyUI: false, notifyCircularCells: false);
        }

        internal void NotifyDependencyTree(WorksheetBase worksheet, int row, int column, int row2, int column2, bool checkDuplicate, DependentRangeTypes dependentFlags)
        {
            RequestNotifyDependencyRange(worksheet, row, column, row2, column2, checkDuplicate, dependentFlags);
            NotifyDependencyTree(notifyUI: false, notifyCircularCells: false);
        }

        /// <summary>
        /// Applies the same negative-index widening as `NotifyDependencyTreeAutoCorrect`, pushes
        /// the range as a number-format change and processes it immediately. It does not check
        /// whether untouched ranges are being processed. Nothing happens when no dependents exist.
        /// </summary>
        internal void NotifyDependencyTreeFormatsChanged(WorksheetBase worksheet, int row, int column, int row2, int column2, bool checkDuplicate = false)
        {
            if (IsDependentAvailable())
            {
                if (row < 0)
                {
                    row = 0;
                    row2 = worksheet.RowCount - 1;
                }
                if (column < 0)
                {
                    column = 0;
                    column2 = worksheet.ColumnCount - 1;
                }
                _pendingNotifyDependencyTree.PushDependentRange(worksheet, row, column, row2, column2, checkDuplicate, DependentRangeTypes.NumberFormats);
                int num = 0;
                DependencyTree.ProcessCellRangeChanged(this, ref _pendingNotifyDependencyTree, false, false, ref num);
            }
        }

        /// <summary>
        /// Names in the workbook are adjusted first. If the untouched, processed, volatile,
        /// external variable and circular nodes are all empty, the adjustment is finished (when a
        /// name changed) and nothing else runs. Otherwise processing of untouched ranges is
        /// suspended while every non-view node is scanned, and resumed with the saved state at the
        /// end.
        /// </summary>
        internal void OnDefinedNameCreated(DefinedName createdDefinedName, bool notifyUI = false)
        {
            AdjustExpressionData adjustExpressionData = default(AdjustExpressionData);
            adjustExpressionData.Type = (AdjustType)11;
            adjustExpressionData.ReplacedDefinedName = createdDefinedName;
            WorkbookBase workbook = createdDefinedName._workbook;
            FormulaEngine formulaEngine = workbook._formulaEngine;
            adjustExpressionData.SetParser(formulaEngine, workbook._workbookSet._calcEngine._evaluationContext);
            StartAdjustNamesInWorkbook(workbook, ref adjustExpressionData);
            if (_untouchedCalcNode.HeadExpressionRangeIndex == 0 && _processedCalcNode.HeadExpressionRangeIndex == 0 && _volatileAsyncCalcNode.HeadExpressionRangeIndex == 0 && _externalVariableCalcNode.HeadExpressionRangeIndex == 0 && _circularCalcNode.HeadExpressionRangeIndex == 0)
            {
                if (adjustExpressionData._definedNameAdjusted)
                {
                    FinishAdjustNamesInWorkbook(workbook);
                }
                return;
            }
            bool flag = adjustExpressionData._definedNameAdjusted;
            bool num = SuspendProcessingUntouchedExpressionRanges();
            bool flag2 = _workbookSet._isUIManagerAttached;
            UI.UIManager uIManager = _workbookSet._uiManager;
            ExpressionRange[] expressionRanges = _expressionRanges;
            CalcNode[] processedReferences = nonViewCalcNodes;
            for (int i = 0; i < processedReferences.Length; i++)
            {
                CalcNode calcNode = processedReferences[i];
                if (calcNode.HeadExpressionRangeIndex == 0)
                {
                    continue;
                }
                // The tail is captured before the walk, and the walk stops at it. `nextIndex` is
                // taken before the range is handled, and `ReplaceArrayFormulaExpression` may
                // update it by ref.
                int tailExpressionRangeIndex = calcNode.TailExpressionRangeIndex;
                int headExpressionRangeIndex = calcNode.HeadExpressionRangeIndex;
                while (true)
                {
                    int nextIndex = expressionRanges[headExpressionRangeIndex]._nextIndex;
                    Expression expression = expressionRanges[headExpressionRangeIndex].Expression;
                    // Only expressions with flag bit 128 set are refreshed against the new name.
                    if (expression != null && ((long)expression._exprFlags & 128L) != 0L)
                    {
                        IExpressionRangeContainer expressionRangeContainer = expressionRanges[headExpressionRangeIndex].Container;
                        Worksheet worksheet = expressionRangeContainer.GetWorksheet();
                        Expression expr = expressionRanges[headExpressionRangeIndex].Expression;
                        bool exprMayBeChanged = false;
                        Expression expression2 = expr.RefreshDefinedName(createdDefinedName, worksheet, formulaEngine, true, ref exprMayBeChanged, false);
                        // If refreshing returned a new expression, the change is applied by kind:
                        // external variables are told about the new expression, array formulas are
                        // replaced, and other ranges get the new interned expression over their
                        // rows without their values changing. Ranges outside the untouched node,
                        // where `i != 0`, also request dependency and UI notification.
                        if (expression2 != expr)
                        {
                            flag = true;
                            if (expressionRanges[headExpressionRangeIndex].CalcNodeType == CalcNodeType.ExternalVariable)
                            {
                                expressionRangeContainer.OnDefinedNameUpdated(expression2);
                            }
                            else if (expr.IsArrayFormula())
                            {
                                ArrayFormulaExpression arrayFormulaExpression = (ArrayFormulaExpression)expr;
                                if (flag2 && i != 0)
                                {
                                    Reference range = arrayFormulaExpression.Range;
                                    uIManager.AppendDataChanged(arrayFormulaExpression._worksheet, range.Row, range.Column, range.Row2, range.Column2, UI.ActionCategory.Data);
                                }
                                ReplaceArrayFormulaExpression(worksheet, arrayFormulaExpression, (ArrayFormulaExpression)expression2, headExpressionRangeIndex, ref nextIndex, tailExpressionRangeIndex);
                            }
                            else
                            {
                                int startRow = expressionRanges[headExpressionRangeIndex]._startRow;
                                int endRow = expressionRanges[headExpressionRangeIndex]._endRow;
                                ColumnData columnData = expressionRangeContainer.ColumnData;
                                int columnIndex = columnData.ColumnIndex;
                                columnData.SetExpressionWithoutChangingValue(startRow, endRow, Intern(expression2));
                                if (i != 0)
                                {
                                    WorksheetBase worksheet2 = columnData._worksheet;
                                    worksheet2._workbookSet._calcEngine.RequestNotifyDependencyRange(worksheet2, startRow, columnIndex, endRow, columnIndex, checkDuplicate: true);
                                    if (flag2)
                                    {
                                        uIManager.AppendDataChanged(worksheet2, startRow, columnIndex, endRow, columnIndex, UI.ActionCategory.Data);
                                    }
                                }
                                // The local array is re-read after the column update, in case that
                                // update replaced `_expressionRanges`.
                                expressionRanges = _expressionRanges;
                            }
                        }
                        else if (exprMayBeChanged)
                        {
                            // The expression instance was kept, but it may now evaluate
                            // differently, so the range is sent back to the untouched node for
                            // recalculation and the UI is told about its rows.
                            MoveToUntouchedCalcNode(headExpressionRangeIndex);
                            if (flag2)
                            {
                                ColumnData columnData2 = expressionRangeContainer.ColumnData;
                                int columnIndex2 = columnData2.ColumnIndex;
                                uIManager.AppendDataChanged(columnData2._worksheet, expressionRanges[headExpressionRangeIndex]._startRow, columnIndex2, expressionRanges[headExpressionRangeIndex]._endRow, columnIndex2, UI.ActionCategory.Data);
                            }
                        }
                    }
                    // The walk ends at the captured tail, or earlier if a link is 0.
                    if (headExpressionRangeIndex == tailExpressionRangeIndex)
                    {
                        break;
                    }
                    int num2;
                    headExpressionRangeIndex = (num2 = nextIndex);
                    if (num2 == 0)
                    {
                        break;
                    }
                }
            }
            if (flag)
            {
                FinishAdjustNamesInWorkbook(workbook);
            }
            // Resumes untouched processing with the state saved before the scan, and passes on the
            // caller's `notifyUI`.
            ResumeProcessingUntouchedExpressionRanges(num, notifyUI, true, true);
        }

        /// <summary>
        /// Around the change, dirty cells are tracked when on-demand calculation is disabled.
        /// Otherwise value-changed cells are tracked if that event is available. The matching stop
        /// call runs at the end. The new expression is interned and its reference count raised
        /// before the old expression is removed.
        /// </summary>
        internal void ModifyDefinedNameExpression(DefinedName definedName, Expression newExpr, bool notifyUI = false)
        {
            bool flag = IsCalculationOnDemandDisabled();
            WorkbookSet workbookSet = _workbookSet;
            bool flag2 = workbookSet.IsCellValueChangedEventAvailable();
            if (flag)
            {
                StartTrackingDirtyCells();
            }
            else if (flag2)
            {
                workbookSet.StartTrackingValueChangedCells();
            }
            Expression expression = definedName._expression;
            // Records whether the old or new expression has any flag in mask 0x507018.
            // `OnDefinedNameModified` receives the result.
            bool flag3 = expression != null && ((long)(expression._exprFlags | newExpr._exprFlags) & 0x507018L) != 0L;
            newExpr = Intern(newExpr);
            newExpr.IncreaseRefCount();
            if (expression != null && expression._refCount > 0)
            {
                Remove(expression);
            }
            definedName._refersTo = null;
            definedName.ChangeExpression(newExpr);
            // External variables, including form-control ones, are marked dirty and sent back for
            // recalculation. A control variable also notifies its owning control.
            if (definedName is FormControls.Control.ControlExternalVariable controlExternalVariable)
            {
                MarkExternalVariableDirty(controlExternalVariable);
                controlExternalVariable._controlOwner.OnControlExternalVariableAdjusted(controlExternalVariable);
            }
            else if (definedName is ExternalVariable externalVariable)
            {
                MarkExternalVariableDirty(externalVariable);
            }
            OnDefinedNameModified(definedName, flag3, notifyUI);
            if (flag)
            {
                StopTrackingDirtyCells();
            }
            else if (flag2)
            {
                workbookSet.StopTrackingValueChangedCells();
            }
        }

        /// <summary>
        /// Marks the variable dirty and moves its range to the untouched node, unless it has no
        /// range (index 0) or the range is already untouched.
        /// </summary>
        private void MarkExternalVariableDirty(ExternalVariable externalVariable)
        {
            externalVariable.SetDirty(true, true);
            int exprRangeIndex = externalVariable._exprRangeIndex;
            if (exprRangeIndex != 0 && _expressionRanges[exprRangeIndex].CalcNodeType != CalcNodeType.Untouched)
            {
                MoveToUntouchedCalcNode(exprRangeIndex);
            }
        }
    }
}
