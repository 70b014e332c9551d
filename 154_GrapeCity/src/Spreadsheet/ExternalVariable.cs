/*
 * ExternalVariable is a defined name whose value the calc engine computes outside any cell. It is
 * computed either from an expression evaluated at a context worksheet, row and column, or, when it
 * has no expression, by the overridable EvaluateCore. On evaluation it calls AttachToCalcEngine,
 * which adds it to the engine's external-variable calc node while _exprRangeIndex is 0; it then
 * caches its result and tracks its progress in _calculateStatus. A rebuilding evaluation registers
 * its precedents with the engine, while the ranges that depend on it are kept by index in
 * _dependents, which the SetDirty methods walk to dirty them and move them into untouched calc
 * nodes. Subclasses adjust behaviour through virtual hooks such as OnDirtying, OnCalculated,
 * ContextWorksheet, Row and Column.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.CalcEngine;
using System.Buffers;
using System.Runtime.CompilerServices;

namespace GrapeCity.Spreadsheet
{
    public class ExternalVariable : DefinedName, IExpressionRangeContainer
    {
        /// <summary>
        /// REBUILD means the next evaluation must also re-register precedents. NONE means the value
        /// is stale but its dependencies are kept. CALCULATING marks an evaluation or dirtying in
        /// progress. CALCULATED means _cachedResult is current.
        /// </summary>
        private protected const int STATUS_CALCULATE_REBUILD = -1;
        private protected const int STATUS_CALCULATE_NONE = 0;
        private protected const int STATUS_CALCULATING = 1;
        private protected const int STATUS_CALCULATED = 2;

        /// <summary>
        /// Reused across evaluations. It is null until the first one and is dropped on moving to an
        /// untouched node, on deletion, or when precedents are removed.
        /// </summary>
        Value _cachedResult;
        /// <summary>
        /// Index into the engine's _expressionRanges; 0 means not attached, as
        /// IsAttachedToCalcEngine and AttachToCalcEngine test.
        /// </summary>
        internal int _exprRangeIndex;
        /// <summary>
        /// AddDependency appends without checking, so the same index can appear more than once.
        /// </summary>
        DynamicArray<int> _dependents;
        private protected int _calculateStatus;
        internal bool _containsDependency;
        /// <summary>
        /// While this flag is set, evaluation first tries to run pending finalization and otherwise
        /// reports a circular reference.
        /// </summary>
        internal bool _isInDirtyingQueue;
        bool _volatile;

        public ExternalVariable()
            : this(false)
        { }

        protected ExternalVariable(bool fixedVariable)
        {
            // Starting at REBUILD ensures the first evaluation registers precedents.
            _containsDependency = !fixedVariable;
            _calculateStatus = STATUS_CALCULATE_REBUILD;
            _definedNameType = DefinedNameType.ExternalCell;
            _dependents = new DynamicArray<int>(0);
        }

        public sealed override string Name
        {
            get { return base.Name; }
            internal set { base.Name = value; }
        }

        Workbook OwnerWorkbook
        {
            get { return (Workbook)_workbook; }
        }

        internal virtual int GetContextRow()
        {
            return 0;
        }

        internal virtual bool UseOriginContextCell
        {
            get { return false; }
        }

        internal virtual bool SkipContextCellAdjust
        {
            get { return false; }
        }

        internal override void RaiseDefinedNameChanged(WorkbookBase workbookBase)
        {
        }

        /// <summary>
        /// Forces the next evaluation to recompute from scratch and re-register its precedents.
        /// </summary>
        internal void OnAfterMovedToUntouchedCalcNode()
        {
            _cachedResult = null;
            _calculateStatus = STATUS_CALCULATE_REBUILD;
        }

        public bool IsUndefined()
        {
            return _workbook == null;
        }

        protected internal virtual bool IsRequiredNumberFormat()
        {
            return false;
        }

        /// <summary>
        /// A variable that requires a number format is reported to the engine as a volatile
        /// formula.
        /// </summary>
        internal virtual PrecedentFlags GetPrecedentFlags()
        {
            if (!IsRequiredNumberFormat())
                return PrecedentFlags.None;
            return PrecedentFlags.VolatileFormula;
        }

        public sealed override int GetHashCode()
        {
            // The hash depends only on the name.
            return (base.Name).GetHashCode();
        }

        internal void AddDependency(int exprRangeIndex)
        {
            _dependents.Add(exprRangeIndex);
        }

        protected virtual bool OnDirtying()
        {
            return false;
        }

        protected internal virtual void OnDirtied()
        {
        }

        protected virtual void DeleteCore()
        {
        }

        internal virtual void DeleteCore2(bool notifyUI = true)
        {
            DeleteCore();
        }

        protected IEvaluationContext EvaluationContext
        {
            // Null when the variable is not owned by a workbook.
            get { return _workbook?._workbookSet._calcEngine._evaluationContext; }
        }

        public IValue Value
        {
            get
            {
                // Returns null for an undefined variable; otherwise it may return the cached
                // result without recomputing.
                var wb = _workbook;
                if (wb != null)
                    return EvaluateCoreInternal(wb._workbookSet._calcEngine._evaluationContext, false);
                else
                    return null;
            }
        }

        ColumnData IExpressionRangeContainer.ColumnData
        {
            get { return null; }
        }

        internal void EnsureEvaluated()
        {
            var wb = _workbook;
            // No evaluation happens while the formula engine is importing.
            if (wb != null && !wb._formulaEngine.IsImporting)
                EvaluateCoreInternal(wb._workbookSet._calcEngine._evaluationContext, false);
        }

        protected internal override void ChangeExpression(Expression newExpression)
        {
            base.ChangeExpression(newExpression);
            // Keeps the engine's copy of the expression in step when attached.
            if (_exprRangeIndex != 0)
                _workbook._workbookSet._calcEngine._expressionRanges[_exprRangeIndex].Expression = newExpression;
        }

        internal virtual bool IsCellDependent
        {
            get { return false; }
        }

        internal virtual bool IsPaintingExternalVariable
        {
            get { return false; }
        }

        public bool IsVolatile
        {
            get
            {
                return _volatile;
            }
            private set
            {
                _volatile = value;
            }
        }

        /// <summary>
        /// Only a change of the flag does anything. When attached, the range is taken out of the
        /// external-variable node and its node type is reset to None. It is then put back, either
        /// in the first part for volatile variables or appended as new for the rest.
        /// </summary>
        public void Volatile(bool @volatile)
        {
            if (IsVolatile != @volatile)
            {
                IsVolatile = @volatile;
                var exprRangeIndex = _exprRangeIndex;
                if (exprRangeIndex != 0)
                {
                    var calcEngine = _workbook._workbookSet._calcEngine;
                    var externalCalcNode = calcEngine._externalVariableCalcNode;
                    externalCalcNode.Remove(exprRangeIndex);
                    calcEngine._expressionRanges[exprRangeIndex].CalcNodeType = CalcNodeType.None;
                    if (@volatile)
                        externalCalcNode.AppendExpressionRangeInFirstPart(calcEngine._expressionRanges, exprRangeIndex);
                    else
                        externalCalcNode.AppendNewExpressionRange(calcEngine._expressionRanges, exprRangeIndex);
                }
            }
        }

        protected virtual IWorksheet ContextWorksheet
        {
            get { return OwnerWorkbook.ActiveSheet; }
        }

        private protected virtual Worksheet ConcreteContextWorksheet
        {
            get { return (Worksheet)ContextWorksheet; }
        }

        protected virtual int Row
        {
            get { return 0; }
        }

        protected virtual int Column
        {
            get { return 0; }
        }

        internal bool IsAttachedToCalcEngine()
        {
            return _exprRangeIndex != 0;
        }

        internal bool AttachToCalcEngine()
        {
            // Returns true only when the variable was newly added, so the caller forces a rebuild
            // and records precedents for it.
            if (_exprRangeIndex == 0)
            {
                _calculateStatus = STATUS_CALCULATE_REBUILD;
                _workbook._workbookSet._calcEngine._externalVariableCalcNode.Add(this);
                return true;
            }
            return false;
        }

        internal sealed override Value EvaluateCoreInternal(EvaluationContext context, bool rebuild)
        {
            // At the top level (context stack empty), and when the engine allows structural
            // changes, pending finalization may take the variable out of the dirtying queue. If it
            // is still queued afterward, CircularReference is returned.
            if (_isInDirtyingQueue)
            {
                if (context._contextStackCount == 0)
                {
                    var calcEngine = _workbook._workbookSet._calcEngine;
                    if (!calcEngine.IsPreventChangingExpressionRangeStructure)
                        calcEngine.ExecutePendingFinalize(false, false);
                }
                if (_isInDirtyingQueue)
                {
                    var err = new Value();
                    err.SetValue(CalcError.CircularReference);
                    return err;
                }
            }
            // Re-entering while this variable is being evaluated, including a self-reference,
            // yields NotAvailable. No state has changed at that point.
            if (_calculateStatus == STATUS_CALCULATING)
            {
                var err = new Value();
                err.SetValue(CalcError.NotAvailable);
                return err;
            }

            var expression = _expression;
            if (AttachToCalcEngine())
                rebuild = true;

            var cachedResult = _cachedResult ?? (_cachedResult = new Value());

            // REBUILD forces a rebuild, NONE recomputes with the caller's rebuild flag, and
            // CALCULATED returns the cache.
            if (_calculateStatus == STATUS_CALCULATE_REBUILD)
                rebuild = true;
            else if (_calculateStatus != STATUS_CALCULATE_NONE)
                return cachedResult;
            // The status is set before evaluating so that any recursive reference to this variable
            // hits the guard above.
            _calculateStatus = STATUS_CALCULATING;

            if (expression != null)
            {
                // The expression is evaluated as if in cell (Row, Column) of ContextWorksheet; the
                // base class uses the active sheet at 0, 0.
                var rangeRef = (IReferenceSource)ContextWorksheet;
                context.EnterContext(rangeRef, Row, Column, true);

                DefinedNameExpression<ExternalVariable>.DoEvaluate(context, this, cachedResult, rebuild);
                // An evaluation error replaces whatever result was produced.
                if (context.Error != 0)
                {
                    cachedResult.SetValue(context.Error);
                }
                else
                {
                    // Strings and list-like values are kept as they are. An array gets mode 1. A
                    // reference with no source is tied to the context sheet. Every other type
                    // releases its array constants.
                    switch (cachedResult._valueType)
                    {
                        case ValueType.String:
                        case ValueType.EvalArgList:
                        case ValueType.ArrayList:
                        case ValueType.ReferenceOperator:
                            break;
                        case ValueType.Array:
                            cachedResult.GetValuesArray()._mode = 1;
                            break;
                        case ValueType.Reference:
                        case ValueType.RangeRef3D:
                        case ValueType.RangeRefArray3D:
                            if (cachedResult._refSource == null)
                                cachedResult._refSource = rangeRef;
                            break;
                        default:
                            cachedResult.ReleaseArrayConstants();
                            break;
                    }
                }
                // Precedents collected during evaluation are registered only on a rebuild; the
                // context is exited on both paths.
                if (rebuild)
                {
                    var len = context.PrecedentNodeLength;
                    if (len != 0)
                        OwnerWorkbook.WorkbookSet.CalculationEngine.AddDependencies(this, context.PrecedentNodes, len);
                    context.ExitContext(true);
                }
                else
                    context.ExitContext(true);
                OnCalculated(cachedResult);
            }
            else
                EvaluateCore(context, cachedResult);

            // This also runs for the EvaluateCore path: a 3D reference is narrowed to Reference,
            // and a missing source defaults to the context sheet.
            switch (cachedResult._valueType)
            {
                case ValueType.Reference:
                case ValueType.RangeRef3D:
                case ValueType.RangeRefArray3D:
                    {
                        if (cachedResult._valueType == ValueType.RangeRef3D)
                            cachedResult._valueType = ValueType.Reference;
                        if (cachedResult._refSource == null)
                            cachedResult._refSource = (IReferenceSource)ContextWorksheet;
                    }
                    break;
            }

            // Error results are cached as CALCULATED too, so they are returned until the variable
            // is dirtied.
            _calculateStatus = STATUS_CALCULATED;

            return cachedResult;
        }

        Worksheet IExpressionRangeContainer.GetWorksheet()
        {
            return null;
        }
        private protected virtual void OnCalculated(Value value)
        {
        }

        protected virtual void EvaluateCore(IEvaluationContext context, IValue result)
        {
            result.SetValue(CalcError.InvalidLinkForm);
        }

        /// <summary>
        /// Applies only to expressionless variables. It marks them and their dependents dirty, runs
        /// pending finalization unless the engine prevents structural changes, and resumes
        /// data-changed notification when a UI manager is attached.
        /// </summary>
        protected void Dirty()
        {
            if (_expression == null)
            {
                SetDirty(true, false);
                var workbookSet = _workbook._workbookSet;
                var calcEngine = workbookSet._calcEngine;
                if (!calcEngine.IsPreventChangingExpressionRangeStructure)
                    calcEngine.ExecutePendingFinalize(false, false);
                if (workbookSet._isUIManagerAttached)
                {
                    var uiManager = workbookSet._uiManager;
                    uiManager.ResumeDataChanged(false, true, false);
                }
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal bool IsEvaluatable()
        {
            return _expression != null;
        }

        internal bool IsEvaluated()
        {
            return _calculateStatus == STATUS_CALCULATED;
        }

        protected virtual bool IsAbsoluteReferencePreferred()
        {
            return true;
        }

        /// <summary>
        /// Only when IsAutoCorrectPreferred is true: relative references are made absolute (the
        /// default preference), and Data item specifiers are stripped from structured references.
        /// </summary>
        internal override Expression AutoCorrectExpression(IReferenceSource activeSheet, WorksheetBase ownerWorksheet,
            FormulaEngine formulaEngine, Expression expr)
        {
            if (IsAutoCorrectPreferred())
            {
                expr = base.AutoCorrectExpression(activeSheet, ownerWorksheet, formulaEngine, expr);
                if (IsAbsoluteReferencePreferred() && expr.ContainsRelativeReference())
                    expr = expr.ToAbsoluteExpression(formulaEngine);
                if ((expr._exprFlags & ExpressionFlags.ContainsStructuredItemSpecifier) != 0)
                    expr = RemoveRootItemSpecifier(expr, formulaEngine);
            }
            return expr;
        }
    
        /// <summary>
        /// A structured reference with the Data specifier is rebuilt with that flag removed and the
        /// other specifiers and columns kept. For other expressions, only children flagged
        /// ContainsStructuredItemSpecifier are visited recursively. Untouched trees are returned by
        /// the same reference.
        /// </summary>
        static Expression RemoveRootItemSpecifier(Expression expr, FormulaEngine formulaEngine)
        {
            if (expr._exprType == ExpressionTypes.StructuredReference)
            {
                var structExpr = (StructuredReferenceExpression)expr;
                if ((structExpr.ItemSpecifiers & StructuredItemSpecifiers.Data) != 0)
                    return new StructuredReferenceExpression(structExpr.StructuredObject,
                       structExpr.ItemSpecifiers & ~StructuredItemSpecifiers.Data, structExpr.ColumnId, structExpr.ColumnId2);
                return expr;
            }

            // Skips leading children without the flag; if none has it, the original expression is
            // returned unchanged.
            int index = 0, count = expr.ExpressionCount;
            while (index < count && (expr.GetExpression(index)._exprFlags & ExpressionFlags.ContainsStructuredItemSpecifier) == 0)
                index++;
            if (index == count)
                return expr;

            // The local named cloned is true until the copy is made. The parent is cloned lazily,
            // once, on the first child that actually changed.
            var cloned = true;
            var newExpr = expr;
            do
            {
                Expression subExpr = expr.GetExpression(index);
                if ((subExpr._exprFlags & ExpressionFlags.ContainsStructuredItemSpecifier) != 0)
                {
                    var newSubExpr = RemoveRootItemSpecifier(subExpr, formulaEngine);
                    if (!ReferenceEquals(subExpr, newSubExpr))
                    {
                        if (cloned)
                        {
                            newExpr = expr.Clone(formulaEngine);
                            cloned = false;
                        }
                        newExpr.SetExpression(index, newSubExpr);
                    }
                }
            } while (++index < count);
            return newExpr;
        }

        /// <summary>
        /// This override always removes the name from the collection as well.
        /// </summary>
        internal override void DeleteInternal(bool notifyUI = false)
        {
            DeleteInternal(notifyUI, true);
        }

        /// <summary>
        /// Only runs while owned by a workbook; unnamed variables are not in the name collection,
        /// so removal is skipped for them, and so it is when deleteFromDefinedNameCollection is
        /// false (a control detaching its named linked-cell variable keeps the name).
        /// </summary>
        internal void DeleteInternal(bool notifyUI = false, bool deleteFromDefinedNameCollection = true)
        {
            var wb = OwnerWorkbook;
            if (wb != null)
            {
                DeleteCore2(notifyUI);
                if (deleteFromDefinedNameCollection && !string.IsNullOrEmpty(Name))
                    wb._names.RemoveExternalVariable(this, notifyUI);
                // Cleared after DeleteCore2, so IsUndefined then returns true and Value returns
                // null.
                _expression = null;
                _workbook = null;
                _cachedResult = null;
            }
        }

        /// <summary>
        /// With an expression, the status is NONE so that the next evaluation computes, and
        /// _refersTo is cleared. Without one, the status is CALCULATED; attaching on evaluation
        /// resets it to REBUILD, after which the cache is returned until Dirty runs.
        /// </summary>
        internal void SetData(Workbook workbook, Expression expression, string name)
        {
            _workbook = workbook;
            Name = name;
            _expression = expression;
            if (expression != null)
            {
                _calculateStatus = STATUS_CALCULATE_NONE;
                _refersTo = null;
            }
            else
            {
                _calculateStatus = STATUS_CALCULATED;
            }
        }

        /// <summary>
        /// Only a calculated, evaluatable variable is dirtied. The status is CALCULATING during
        /// OnDirtying, so evaluating it there gives NotAvailable. It ends at NONE and is pushed
        /// into the dependent-cells data. A false result means it was already stale, which stops
        /// duplicate propagation.
        /// </summary>
        private protected virtual bool SetDirty(ref DependentCellsData a)
        {
            if (_calculateStatus == STATUS_CALCULATED && IsEvaluatable())
            {
                _calculateStatus = STATUS_CALCULATING;
                if (OnDirtying())
                    _workbook._workbookSet._calcEngine.QueueDirtyingExternalVariable(this);
                _calculateStatus = STATUS_CALCULATE_NONE;
                a.PushDependentRange(this);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns whether the variable was calculated and does nothing when undefined. With
        /// moveToUntouch, the status becomes REBUILD, the dependents list is cleared, and the cache
        /// and precedents are dropped.
        /// </summary>
        internal bool SetDirty(bool notifySuperClass, bool moveToUntouch)
        {
            if (_workbook == null)
                return false;
            var calcEngine = _workbook._workbookSet._calcEngine;
            bool isCalculated = _calculateStatus == STATUS_CALCULATED; 
            if (isCalculated)
            {
                _calculateStatus = STATUS_CALCULATING;
                if (notifySuperClass && OnDirtying())
                    calcEngine.QueueDirtyingExternalVariable(this);
                _calculateStatus = moveToUntouch ? STATUS_CALCULATE_REBUILD : STATUS_CALCULATE_NONE;

                int length = _dependents._size;
                if (length != 0)
                {
                    bool isCalculationOnDemandDisabled = calcEngine.IsCalculationOnDemandDisabled();
                    var expressionRanges = calcEngine._expressionRanges;
                    int[] dependents = _dependents._innerArray;
                    for (int i = 0; i != length; i++)
                    {
                        int ri = dependents[i];
                        // Dependents already in None or an untouched state are skipped.
                        // External-variable dependents are dirtied recursively, and because only
                        // CALCULATED variables proceed, cycles stop. OnDirtying is notified only
                        // if that dependent is evaluatable.
                        switch (expressionRanges[ri].CalcNodeType)
                        {
                            case CalcNodeType.None:
                            case CalcNodeType.Untouched:
                            case CalcNodeType.UntouchedWaiting:
                                continue;
                            case CalcNodeType.ExternalVariable:
                                var ev = (ExternalVariable)expressionRanges[ri].Container;
                                ev.SetDirty(ev.IsEvaluatable(), moveToUntouch);
                                continue;
                        }
                        var dependentCells = new GrapeCity.Spreadsheet.CalcEngine.DependentCellsData(calcEngine);
                        // A spilled-array range is dirtied only if the pending dependency tree
                        // accepts expanding it; tracking and propagation below still run either
                        // way.
                        if ((expressionRanges[ri].State & ExpressionRangeState.SpilledArray) == 0 || 
                            calcEngine._pendingNotifyDependencyTree.RequestExpandingDynamicArray(ri))
                        {
                            expressionRanges[ri].SetDirty(ref dependentCells, false, InjectionMode.None);
                            calcEngine._dirtyCellsAvailable = true;
                        }
                        if (isCalculationOnDemandDisabled)
                        {
                            if (calcEngine.IsTrackingDirtyCells())
                                calcEngine.TrackDirtyCell(ri);
                        }

                        var dataKey = 0;
                        // Propagates the change to cells that depend on this dependent range.
                        DependencyTree.ProcessCellRangeChanged(calcEngine, ref dependentCells, false, true, ref dataKey);

                        // A range still before the untouched states is moved to the untouched view
                        // node when its state is View or later, and otherwise to the plain
                        // untouched node.
                        if (expressionRanges[ri].CalcNodeType < CalcNodeType.UntouchedWaiting)
                        {
                            if (expressionRanges[ri].State >= ExpressionRangeState.View)
                                calcEngine.MoveToUntouchedViewCalcNode(ri);
                            else
                                calcEngine.MoveToUntouchedCalcNode(ri);
                        }
                    }
                    // Cleared because every listed range has been handled.
                    if (moveToUntouch)
                        _dependents.Clear();
                }
            }
            // Runs even when the variable was not calculated, but it removes precedents and drops
            // the cache only when attached.
            if (moveToUntouch && _cachedResult != null)
            {
                var exprRangeIndex = _exprRangeIndex;
                if (exprRangeIndex != 0)
                {
                    calcEngine.RemovePrecedentsPrivate(exprRangeIndex);
                    _cachedResult = null;
                }
            }
            return isCalculated;
        }

        /// <summary>
        /// Only dependents in an untouched state other than None are dirtied. Each is appended to
        /// the given untouched-waiting node if it is still at or below UntouchedWaiting. This
        /// relies on the ordering of the CalcNodeType values. The list is always cleared afterward.
        /// </summary>
        internal void SetDirtyToDependencies(ExpressionRange[] expressionRanges, CalcNode untouchedWaitingCalcNode, ref DependentCellsData dependentCellsData)
        {
            int length = _dependents._size;
            if (length != 0)
            {
                int[] dependents = _dependents._innerArray;
                for (int i = 0; i != length; i++)
                {
                    int ri = dependents[i];
                    CalcNodeType calcNodeType = expressionRanges[ri].CalcNodeType;
                    if (calcNodeType <= CalcNodeType.UntouchedWaiting && calcNodeType != CalcNodeType.None)
                    {
                        expressionRanges[ri].SetDirty(ref dependentCellsData, false, InjectionMode.None);

                        if (expressionRanges[ri].CalcNodeType <= CalcNodeType.UntouchedWaiting)
                            untouchedWaitingCalcNode.AppendExpressionRange(expressionRanges, ri);
                    }
                }
                _dependents.Clear();
            }
        }

        /// <summary>
        /// Dirties each dependent not already Untouched or None and moves it to the untouched node;
        /// unlike the method above, it leaves _dependents in place.
        /// </summary>
        internal void MoveDependenciesToUntouchedCalcNode(ExpressionRange[] expressionRanges)
        {
            var calcEngine = OwnerWorkbook.WorkbookSet.CalculationEngine;
            int[] dependents = _dependents._innerArray;
            int length = _dependents._size;
            for (int i = 0; i < length; ++i)
            {
                var ri = dependents[i];
                var calcNode = expressionRanges[ri];
                if (calcNode.CalcNodeType != CalcNodeType.Untouched && calcNode.CalcNodeType != CalcNodeType.None)
                {
                    calcNode.SetDirty(false, false);
                    if (calcNode.CalcNodeType != CalcNodeType.Untouched)
                        calcEngine.MoveToUntouchedCalcNode(ri);
                }
            }
        }

        /// <summary>
        /// The result is computed once and cached; with the expression gone, IsEvaluatable is false
        /// and the ref-based SetDirty no longer dirties it.
        /// </summary>
        internal void ConvertToValues()
        {
            EvaluateCoreInternal(_workbook._workbookSet._calcEngine._evaluationContext, false);
            _expression = null;
        }

        /// <summary>
        /// A different non-null expression is interned, has its reference count increased, and
        /// replaces the old one, which is removed from the engine first. In every case, the range
        /// is moved to the untouched node so that it is re-evaluated.
        /// </summary>
        void IExpressionRangeContainer.OnDefinedNameUpdated(Expression expression)
        {
            var calcEngine = OwnerWorkbook.WorkbookSet.CalculationEngine;
            if (expression != null && !ReferenceEquals(expression, _expression))
            {
                expression = calcEngine.Intern(expression);
                expression.IncreaseRefCount();

                calcEngine.Remove(_expression);
                ChangeExpression(expression);
            }
            calcEngine.MoveToUntouchedCalcNode(_exprRangeIndex);
        }

        Workbook IExpressionRangeContainer.GetWorkbook()
        {
            return (Workbook)_workbook;
        }

        /// <summary>
        /// -1: the variable belongs to no column.
        /// </summary>
        int IExpressionRangeContainer.GetColumnIndex()
        {
            return -1;
        }

        ExpressionRangeType IExpressionRangeContainer.Type
        {
            get { return ExpressionRangeType.ExternalVariable; }
        }

        /// <summary>
        /// All these interface overloads ignore row, column and rebuild. Those taking
        /// DependentCellsData use the ref-based SetDirty, and the rest use the notifying one.
        /// </summary>
        void IExpressionRangeContainer.SetDirty(int row, int column, bool rebuild, bool moveToUntouch)
        {
            SetDirty(true, moveToUntouch);
        }

        void IExpressionRangeContainer.SetDirty(int row, int column, bool rebuild, bool moveToUntouch,
            ref int startPrecedentNodeIndex)
        {
            SetDirty(true, moveToUntouch);
        }

        void IExpressionRangeContainer.SetDirty(int row, int column, ref DependentCellsData a, bool rebuild)
        {
            SetDirty(ref a);
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        void IExpressionRangeContainer.SetDirtyRebuild(int row, int column, ref DependentCellsData a)
        {
            SetDirty(ref a);
        }
        
        void IExpressionRangeContainer.SetDirty4SpillErrorCells(int row, int column, ref DependentCellsData a, bool rebuild)
        {
            SetDirty(ref a);
        }

        void IExpressionRangeContainer.SetDirtyOnly(int row, int column, bool rebuild)
        {
            SetDirty(true, false);
        }

        void IExpressionRangeContainer.SetDirty(int exprIndex, bool moveToUntouch) 
        {
            SetDirty(true, moveToUntouch);
        }

        bool IExpressionRangeContainer.SetDirty(int exprIndex, ref DependentCellsData dependentCells) 
        {
            return SetDirty(ref dependentCells);
        }

        internal virtual string AutoGenerateNamePrefix
        {
            get { return null; }
        }

        /// <summary>
        /// Adjustment is refused once the expression has been changed while adjusting.
        /// </summary>
        internal virtual bool CanAdjust(ref AdjustExpressionData adjustData)
        {
            return !_changedWhenAdjusting;
        }
    }
}
