/*
 * Tests spreadsheet cells against conditional rules. MatchData is a per-cell context: it carries
 * either a value injected by the caller or one read lazily from the worksheet, plus indexes that
 * name which range, item and value of a ConditionalObject is being tested. ConditionalObject holds
 * the rule's target ranges and a jagged cache of expression views, indexed by range, then item,
 * then value. GetExpressionView fills that cache on demand by asking the matching ConditionalItem
 * to attach its formulas. When defined names are created or removed, or referenced sources move,
 * the object rewrites affected item expressions and invalidates the UI over its target ranges.
 * Date and time cell values are turned into numbers before matching.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.CalcEngine;
using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet.Conditional
{
    using CalcEngine = GrapeCity.CalcEngine;

    /// <summary>
    /// A mutable value type. GetLightweightValue passes it by ref, so the callee sees and updates
    /// the same indexes and lazily refreshed values as the caller.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public struct MatchData
    {
        /// <summary>
        /// Lets a caller supply the value to test and its own match decision, instead of having
        /// MatchData read the worksheet.
        /// </summary>
        internal interface IContextData
        {
            object CellValue
            {
                get;
            }

            bool IsMatched(ConditionalObject conditionalObject);
        }

        /// <summary>
        /// Set by SetContextCell, and by SetCellValue only for date and time values. GetCellValue
        /// and Match read it for the date system settings.
        /// </summary>
        internal SpreadEvaluationContext _evaluationContext;
        internal PrimitiveValue _cellValue;
        internal PrimitiveValue _cachedValue;
        internal object _cellRawValue;
        IContextData _contextData;
        internal ConditionalObject _splitableObj;
        Worksheet _worksheet;
        internal int _itemIndex;
        internal int _iconItemIndex;
        internal int _databarItemIndex;
        internal int _rangeIndex;
        internal int _contextRow;
        internal int _contextColumn;
        internal Criteria _criteria;
        /// <summary>
        /// While true, CellValueInternal rereads the value from the worksheet at (_contextRow,
        /// _contextColumn). Once a value has been read or injected, this is false.
        /// </summary>
        internal bool _refreshCellValue;
        internal bool _refreshCellRawValue;
        /// <summary>
        /// Set when SetCellValue has injected a non-null value rather than leaving it to be read
        /// from the sheet.
        /// </summary>
        internal bool _injectingEvaluation;
        internal int _filteringMask;
        /// <summary>
        /// The value type before date and time conversion. Match switches on it because _cellValue
        /// then holds a plain number.
        /// </summary>
        internal CalcEngine.ValueType _originalValueType;

        internal int ExtraDataInt32;

        /// <summary>
        /// When contextData is null, the refresh flags set by Create stay true, so values are read
        /// from the worksheet once SetContextCell has chosen a cell.
        /// </summary>
        internal static MatchData Create(Worksheet worksheet, object contextData = null)
        {
            MatchData result = Create();
            result.SetCellValue(worksheet, contextData);
            return result;
        }

        internal void SetCellValue(Worksheet worksheet, object contextData)
        {
            if (contextData != null)
            {
                // An IContextData is remembered and unwrapped to its CellValue. A null CellValue
                // returns early and leaves the refresh flags set, so the cell is still read from
                // the sheet.
                if (contextData is IContextData cd)
                {
                    _contextData = cd;
                    contextData = cd.CellValue;
                    if (contextData == null)
                        return;
                }

                // This is a reference comparison with the shared EMPTY instance. That instance is
                // stored as is, and _cellRawValue is not touched.
                if (contextData == PrimitiveValue.EMPTY)
                {
                    _cellValue = PrimitiveValue.EMPTY;
                }
                else
                {
                    // An existing PrimitiveValue is reused and its raw value extracted. Any other
                    // object is wrapped in a new PrimitiveValue and also kept as the raw value.
                    PrimitiveValue pv = contextData as PrimitiveValue;
                    if (pv is not null)
                    {
                        _cellRawValue = pv.GetValue();
                    }
                    else
                    {
                        pv = new PrimitiveValue();
                        _cellRawValue = contextData;
                        pv.SetValue(contextData, false);
                    }

                    _cellValue = pv;
                    _originalValueType = pv._valueType;

                    // Dates and time spans are converted in place to numbers using the calc
                    // engine's 1904 and compatibility settings. If pv came from the caller, the
                    // caller's own object is changed. Only this branch captures the worksheet and
                    // evaluation context.
                    switch (_originalValueType = _cellValue._valueType)
                    {
                        case CalcEngine.ValueType.DateTime:
                        case CalcEngine.ValueType.TimeSpan:
                            var evaluationContext = _evaluationContext = ((_worksheet = worksheet)._workbookSet._calcEngine)._evaluationContext;
                            _cellValue.SetDateTimeValueAsNumber(evaluationContext.Date1904, evaluationContext.ExcelDateTimeCompatible);
                            break;
                    }
                }

                // Clearing both flags keeps the getters from overwriting the injected value with a
                // worksheet read.
                _refreshCellRawValue = _refreshCellValue = false;
                _injectingEvaluation = true;
            }
        }

        /// <summary>
        /// Both refresh flags start true, so the first read of CellValue or CellRawValue pulls from
        /// the worksheet. The criteria gets its own PrimitiveValue to write into.
        /// </summary>
        internal static MatchData Create()
        {
            MatchData filteringData = new MatchData();
            filteringData._criteria.Value = new PrimitiveValue();
            filteringData._refreshCellRawValue = true;
            filteringData._refreshCellValue = true;
            return filteringData;
        }

        internal IContextData ContextData
        {
            get
            {
                return _contextData;
            }
        }

        public Worksheet Worksheet
        {
            get
            {
                return _worksheet;
            }
        }

        public IEvaluationContext EvaluationContext
        {
            get
            {
                return _evaluationContext;
            }
        }

        public IPrimitiveValue CellValue
        {
            get
            {
                return CellValueInternal;
            }
        }

        /// <summary>
        /// Refreshes first if the value is stale. Otherwise it returns whatever was last injected
        /// or read.
        /// </summary>
        internal PrimitiveValue CellValueInternal
        {
            get
            {
                RefreshCellValue();
                return _cellValue;
            }
        }

        public object CellRawValue
        {
            get
            {
                RefreshCellRawValue();
                return _cellRawValue;
            }
        }

        /// <summary>
        /// The target ranges of the object being matched. _rangeIndex indexes into this array.
        /// </summary>
        internal Reference[] References
        {
            get
            {
                return _splitableObj._refs;
            }
        }

        public IPrimitiveValue GetLightweightValue(int valueIndex)
        {
            return _splitableObj.GetValueInternal(ref this, valueIndex);
        }

        /// <summary>
        /// Fetches the expression view for the current range, item and value, creating it if
        /// needed, and reads it at the context cell's offset from the range's top-left corner. For
        /// example, context cell (12, 3) in a range starting at (10, 1) reads view position (2, 2).
        /// </summary>
        internal Value GetLightweightExprValue(int valueIndex)
        {
            var exprView = _splitableObj.GetExpressionView(_rangeIndex, _itemIndex, valueIndex);

            var references = _splitableObj._refs;
            return exprView.GetLightweightCellInternal(_contextRow - references[_rangeIndex].Row, _contextColumn - references[_rangeIndex].Column, false).Value;
        }

        /// <summary>
        /// Allocates a PrimitiveValue on first use only, then fills that instance in place on each
        /// refresh.
        /// </summary>
        internal void RefreshCellValue()
        {
            if (_refreshCellValue)
            {
                if (_cellValue is null)
                    _cellValue = new PrimitiveValue();
                GetCellValue(_contextRow, _contextColumn, _cellValue);
                _refreshCellValue = false;
            }
        }

        /// <summary>
        /// Goes through data binding only when the sheet is bound and both row r and column c are
        /// bound; otherwise it reads the stored cell value. _worksheet and _evaluationContext must
        /// already be set, as SetContextCell does.
        /// </summary>
        internal void GetCellValue(int r, int c, PrimitiveValue cellValue)
        {
            var worksheet = _worksheet;
            var workbookSet = worksheet._workbookSet;
            if (worksheet._dataStorage.IsBindingData() && worksheet._dataStorage._dataManager.IsColumnBound(c) && worksheet._dataStorage._dataManager.IsRowBound(r))
            {
                worksheet.GetDataBindingPrimitiveValue(_evaluationContext, r, c, cellValue);
            }
            else
            {
                worksheet.GetPrimitiveValue(_evaluationContext, r, c, cellValue);
            }

            // Records the type before the date and time conversion, since the conversion leaves
            // cellValue holding a number.
            switch (_originalValueType = cellValue._valueType)
            {
                case CalcEngine.ValueType.DateTime:
                case CalcEngine.ValueType.TimeSpan:
                    cellValue.SetDateTimeValueAsNumber(_evaluationContext.Date1904, _evaluationContext.ExcelDateTimeCompatible);
                    break;
            }
        }

        /// <summary>
        /// Reads the unconverted stored value at the context cell, only while the raw-value flag is
        /// set.
        /// </summary>
        internal void RefreshCellRawValue()
        {
            if (_refreshCellRawValue)
            {
                _cellRawValue = _worksheet.GetValue(_contextRow, _contextColumn);
                _refreshCellRawValue = false;
            }
        }

        /// <summary>
        /// Points the context at a cell and takes the calc engine's evaluation context. It does not
        /// touch the refresh flags, so a value cached earlier stays until a flag is set.
        /// </summary>
        internal void SetContextCell(Worksheet worksheet, int row, int column)
        {
            _evaluationContext = ((_worksheet = worksheet)._workbookSet._calcEngine)._evaluationContext;
            _contextRow = row;
            _contextColumn = column;
        }

        /// <summary>
        /// Sets only _refreshCellValue, so CellRawValue is not reread by this call.
        /// </summary>
        internal void ChangeContextRow(int row)
        {
            _contextRow = row;
            _refreshCellValue = true;
        }

        /// <summary>
        /// Compares by the original type. Empty, error, boolean and string values need the same
        /// type and an equal payload. Numeric-like values compare as numbers against list numbers,
        /// dates and time spans, converting the list entry on the fly. For example, cell number
        /// 45000 matches a list DateTime whose serial number is 45000. Every other combination
        /// returns false.
        /// </summary>
        internal bool Match(PrimitiveValue listCellValue)
        {
            switch (_originalValueType)
            {
                case CalcEngine.ValueType.Empty:
                    return listCellValue._valueType == CalcEngine.ValueType.Empty;
                case CalcEngine.ValueType.Error:
                    return listCellValue._valueType == CalcEngine.ValueType.Error && _cellValue._error == listCellValue._error;
                case CalcEngine.ValueType.Boolean:
                    return listCellValue._valueType == CalcEngine.ValueType.Boolean && _cellValue._boolean == listCellValue._boolean;
                case CalcEngine.ValueType.String:
                    return listCellValue._valueType == CalcEngine.ValueType.String && _cellValue._text == listCellValue._text;
                case CalcEngine.ValueType.Number:
                case CalcEngine.ValueType.DateTime:
                case CalcEngine.ValueType.TimeSpan:
                    switch (listCellValue._valueType)
                    {
                        case CalcEngine.ValueType.Number:
                            return _cellValue._number == listCellValue._number;
                        case CalcEngine.ValueType.DateTime:
                            return _cellValue._number == CalcHelper.ToNumber(listCellValue._date, _evaluationContext.Date1904, _evaluationContext.ExcelDateTimeCompatible);
                        case CalcEngine.ValueType.TimeSpan:
                            return _cellValue._number == CalcHelper.ToNumber(listCellValue._timeSpan);
                    }
                    break;
            }

            return false;
        }
    }

    /// <summary>
    /// One item's slot in ConditionalObject's view cache. It holds that range's and item's views by
    /// value index, and remembers its owner, range and item so CreateExpressionView can delegate.
    /// </summary>
    [StructLayout(LayoutKind.Auto)]
    internal struct ConditionalExpressionViewArray
    {
        /// <summary>
        /// Shared instance whose view array is the engine's empty array, set by the static
        /// constructor.
        /// </summary>
        internal static ConditionalExpressionViewArray Empty;

        ConditionalObject _splitableObj;

        static ConditionalExpressionViewArray()
        {
            Empty._expressionViews = CalcEngine.EmptyArray<ConditionalExpressionView>.Instance;
        }

        internal ConditionalExpressionView[] _expressionViews;
        int _rangeIndex;
        int _itemIndex;

        /// <summary>
        /// Grows the array to fit valueIndex. A null array gets exactly valueIndex + 1 slots. An
        /// existing one at least doubles: length 2 with valueIndex 3 gives 4, and with valueIndex 6
        /// gives 7. Assign must have run first, because _splitableObj builds the view.
        /// </summary>
        internal void CreateExpressionView(int valueIndex, Expression expression, bool allValueIsDuplicated = false)
        {
            if (_expressionViews == null)
            {
                Array.Resize(ref _expressionViews, valueIndex + 1);
            }
            else if (valueIndex >= _expressionViews.Length)
            {
                Array.Resize(ref _expressionViews, System.Math.Max(valueIndex + 1, _expressionViews.Length << 1));
            }

            _expressionViews[valueIndex] = _splitableObj.CreateExpressionView(_rangeIndex, _itemIndex, valueIndex, expression, allValueIsDuplicated);
        }

        internal void Assign(ConditionalObject SplitableObj, int rangeIndex, int itemIndex)
        {
            _splitableObj = SplitableObj;
            _rangeIndex = rangeIndex;
            _itemIndex = itemIndex;
        }

        /// <summary>
        /// Deletes every non-null view, then swaps in the shared empty array. _expressionViews must
        /// not be null here.
        /// </summary>
        internal void Delete()
        {
            for (int i = 0; i < _expressionViews.Length; i++)
            {
                if (_expressionViews[i] != null)
                {
                    _expressionViews[i].Delete();
                }
            }

            _expressionViews = EmptyArray<ConditionalExpressionView>.Instance;
        }

        /// <summary>
        /// An index past the end or an empty slot is ignored. Otherwise the view is deleted and its
        /// slot cleared, so GetExpressionView will rebuild it.
        /// </summary>
        internal void Remove(int index)
        {
            if (_expressionViews.Length > index && _expressionViews[index] != null)
            {
                this._expressionViews[index].Delete();
                this._expressionViews[index] = null;
            }
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class ConditionalObject
    {
        internal Reference[] _refs;
        /// <summary>
        /// The view cache, indexed [rangeIndex][itemIndex], then by value index inside each slot.
        /// </summary>
        internal ConditionalExpressionViewArray[][] _expressionViewArrays;
        internal int _itemLength;

        internal ConditionalObject()
        {
        }

        /// <summary>
        /// The category passed to the UI manager when this object's ranges are repainted.
        /// </summary>
        internal abstract ActionCategory InvalidateCategory
        {
            get;
        }

        internal abstract PrimitiveValue GetValueInternal(ref MatchData SplitableObjectMatchData, int valueIndex);

        internal abstract Worksheet GetWorksheet();

        internal virtual int GetItemLength()
        {
            return _itemLength;
        }

        /// <summary>
        /// Factory hook used by ConditionalExpressionViewArray.CreateExpressionView.
        /// </summary>
        internal virtual ConditionalExpressionView CreateExpressionView(int rangeIndex, int itemIndex, int valueIndex, Expression expression, bool allValueIsDuplicated)
        {
            return new ConditionalExpressionView(this, rangeIndex, itemIndex, valueIndex, expression, allValueIsDuplicated);
        }

        internal virtual ConditionalExpressionView GetExpressionView(int rangeIndex, int itemIndex, int valueIndex)
        {
            var refCount = _refs.Length;
            var viewArrays = _expressionViewArrays;
            // When the outer array has fewer slots than there are ranges, it is replaced by a
            // fresh array with one slot per range.
            if (viewArrays.Length < refCount)
            {
                _expressionViewArrays = viewArrays = new ConditionalExpressionViewArray[refCount][];
            }

            var viewArray = viewArrays[rangeIndex];
            int viewCount = viewArray == null ? 0 : viewArray.Length;
            // Grows the range's item array to GetItemLength. New slots get the shared empty view
            // array, so the later length checks see zero length instead of null.
            if (viewCount <= itemIndex)
            {
                var worksheet = GetWorksheet();

                var splitableCount = GetItemLength();

                Array.Resize(ref viewArray, splitableCount);

                var empty = EmptyArray<ConditionalExpressionView>.Instance;
                for (int i = viewCount; i < splitableCount; i++)
                {
                    viewArray[i]._expressionViews = empty;
                }

                viewArrays[rangeIndex] = viewArray;
            }

            var views = viewArray[itemIndex]._expressionViews;
            // A missing view makes the item attach its formulas to the slot, passed by ref. The
            // result is then read back from that slot, so AttachFormulas must create the view for
            // valueIndex.
            if (views == null || views.Length <= valueIndex || views[valueIndex] == null)
            {
                viewArray[itemIndex].Assign(this, rangeIndex, itemIndex);
                GetSplitableItem(itemIndex).AttachFormulas(ref viewArray[itemIndex]);
                return viewArray[itemIndex]._expressionViews[valueIndex];
            }

            return views[valueIndex];
        }

        /// <summary>
        /// Reads the cache without creating anything, returning null when any level is missing or
        /// too short.
        /// </summary>
        internal virtual ConditionalExpressionView GetExpressionViewDirect(int rangeIndex, int itemIndex, int valueIndex)
        {
            var viewArrays = _expressionViewArrays;
            if (viewArrays.Length <= rangeIndex) return null;

            var viewArray = viewArrays[rangeIndex];
            if (viewArray == null || viewArray.Length <= itemIndex) return null;

            var views = viewArray[itemIndex]._expressionViews;
            if (views == null || views.Length <= valueIndex) return null;

            return views[valueIndex];
        }

        /// <summary>
        /// Clears one slot without deleting its view. Callers delete it first, and the indexes must
        /// exist.
        /// </summary>
        internal virtual void ClearExpressionViewDirect(int rangeIndex, int itemIndex, int valueIndex)
        {
            _expressionViewArrays[rangeIndex][itemIndex]._expressionViews[valueIndex] = null;
        }

        internal abstract void RequiresSplitting();
        internal abstract ConditionalItem GetSplitableItem(int itemIndex);

        /// <summary>
        /// Refreshes only expressions flagged as containing a defined name. A refresh that returns
        /// a different instance is stored back on the item. If anything changed, the target ranges
        /// are invalidated once at the end.
        /// </summary>
        internal void OnDefinedNameCreated(Spreadsheet.DefinedName createdDefinedName)
        {
            var owner = GetWorksheet();

            var fe = owner._workbook._formulaEngine;

            bool invalidated = false, autoSplitted = false;

            for (int i = 0, count = GetItemLength(); i < count; i++)
            {
                var item = GetSplitableItem(i);

                for (int j = 0, count2 = item.GetValuesCount(); j < count2; j++)
                {
                    var expression = item.GetExpression(j);
                    if (expression is not null && (expression._exprFlags & ExpressionFlags.ContainsDefinedName) != 0)
                    {
                        var exprRefreshed = expression.RefreshDefinedName(createdDefinedName, owner, fe, true, ref autoSplitted, false);
                        if (!ReferenceEquals(exprRefreshed, expression))
                        {
                            item.SetExpression(j, exprRefreshed);
                            invalidated = true;
                        }
                    }
                }
            }

            if (invalidated)
            {
                InvalidateInternal(owner);
            }
        }

        /// <summary>
        /// Does nothing unless a UI manager is attached. Otherwise it invalidates each target
        /// range, either queued or at once.
        /// </summary>
        void InvalidateInternal(Worksheet owner, bool queueInvalidateUI = false)
        {
            var workbookSet = owner._workbookSet;
            if (workbookSet._isUIManagerAttached)
            {
                var uiManager = workbookSet._uiManager;
                var category = InvalidateCategory;
                foreach (var r in _refs)
                {
                    if (queueInvalidateUI)
                    {
                        uiManager.QueueInvalidate(owner, r.Row, r.Column, r.Row2, r.Column2, category, this);
                    }
                    else
                    {
                        uiManager.Invalidate(owner, r.Row, r.Column, r.Row2, r.Column2, category, this);
                    }
                }
            }
        }

        /// <summary>
        /// Adjusts only expressions with absolute references. A changed instance replaces the
        /// item's expression. For an unchanged one, when adjustData asks for it, every existing
        /// view of it in any range is moved to the untouched calc node. Either path leads to one
        /// invalidation at the end.
        /// </summary>
        internal void OnReferenceSourcePositionChanged(ref AdjustExpressionData adjustData)
        {
            var owner = GetWorksheet();
            var fe = owner._workbook._formulaEngine;

            bool invalidated = false;
            for (int i = 0, count = GetItemLength(); i < count; i++)
            {
                var item = GetSplitableItem(i);
                for (int j = 0, count2 = item.GetValuesCount(); j < count2; j++)
                {
                    var expression = item.GetExpression(j);
                    if (expression is not null && (expression._exprFlags & ExpressionFlags.ContainsAbsoluteRef) != 0)
                    {
                        var exprChanged = expression.OnReferenceSourcePositionChanged(ref adjustData);
                        if (ReferenceEquals(exprChanged, expression))
                        {
                            if (adjustData.NeedAddToUntouchCalNode)
                            {
                                for (int rangeIndex = 0; rangeIndex < _refs.Length; rangeIndex++)
                                {
                                    var view = GetExpressionViewDirect(rangeIndex, i, j);
                                    if (view != null)
                                    {
                                        int index = 0;
                                        view.MoveToUntouchedCalcNode(ref index);
                                        invalidated = true;
                                    }
                                }
                            }
                        }
                        else
                        {
                            item.SetExpression(j, exprChanged);
                            invalidated = true;
                        }
                    }
                }
            }

            if (invalidated)
            {
                InvalidateInternal(owner);
            }
        }

        internal void OnDefinedNameRemoved(Workbook workbook, Spreadsheet.DefinedName removedDefinedName, Spreadsheet.DefinedName replacedDefinedName)
        {
            var owner = GetWorksheet();

            var fe = owner._workbook._formulaEngine;

            bool invalidated = false;

            for (int i = 0, count = GetItemLength(); i < count; i++)
            {
                var item = GetSplitableItem(i);

                for (int j = 0, count2 = item.GetValuesCount(); j < count2; j++)
                {
                    var expression = item.GetExpression(j);

                    if (expression is not null && (expression._exprFlags & ExpressionFlags.ContainsDefinedName) != 0)
                    {
                        // The formula engine's ReferenceSource points at the owning sheet only for
                        // this call and is restored afterwards.
                        var r = fe.ReferenceSource;
                        fe.ReferenceSource = owner;
                        var exprRefreshed = expression.OnRemovedDefinedName(removedDefinedName, replacedDefinedName, fe);
                        fe.ReferenceSource = r;

                        // A null result deletes and clears that expression's views in every range.
                        // The item's expression itself is left unchanged.
                        if (exprRefreshed is null)
                        {
                            for (int s = 0, c = _refs.Length; s != c; s++)
                            {
                                ExpressionView exprView = GetExpressionViewDirect(s, i, j);
                                if (exprView != null)
                                {
                                    exprView.Delete();
                                    ClearExpressionViewDirect(s, i, j);
                                }
                            }

                            invalidated = true;
                        }
                        else if (!ReferenceEquals(exprRefreshed, expression))
                        {
                            item.SetExpression(j, exprRefreshed);
                            invalidated = true;
                        }
                    }
                }
            }

            if (invalidated)
            {
                InvalidateInternal(owner);
            }
        }

        /// <summary>
        /// True only when every target range overlaps the reference. With no ranges it is true.
        /// </summary>
        internal bool Isoverlapped(ref Reference reference)
        {
            foreach (var rf in _refs)
            {
                if (!rf.IsOverlapped(ref reference))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Repaints at once rather than queuing.
        /// </summary>
        public void InvalidateUI()
        {
            InvalidateUI(false);
        }

        /// <summary>
        /// Skips invalidation when there is no owning worksheet.
        /// </summary>
        internal void InvalidateUI(bool queueInvalidateUI = false)
        {
            var owner = GetWorksheet();
            if (owner != null)
            {
                InvalidateInternal(owner, queueInvalidateUI);
            }
        }

        public int ReferenceCount
        {
            get
            {
                return _refs.Length;
            }
        }

        public Reference GetReference(int index)
        {
            return _refs[index];
        }
    }

    /// <summary>
    /// One rule of a ConditionalObject. GetExpression and SetExpression expose its formulas by
    /// value index for rewriting, and AttachFormulas builds their views into a cache slot.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class ConditionalItem
    {
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int Priority { get { return _priority; } }

        internal int _priority;

        internal ConditionalItem()
        {
        }

        internal abstract void AttachFormulas(ref ConditionalExpressionViewArray expressionViewArray);

        internal abstract bool RequiresUsingCalcEngine(int valueIndex);

        internal abstract int GetValuesCount();

        internal abstract bool RequiresUsingCalcEngine();

        internal abstract bool ContainFormula(int valueIndex);

        /// <summary>
        /// Takes the current counter, then advances it, so items copied in turn from 1 get 1, 2, 3.
        /// </summary>
        internal virtual void SetPriorityFromCopy(ref int priority)
        {
            _priority = priority++;
        }

        internal abstract Expression GetExpression(int valueIndex);
        internal abstract void SetExpression(int valueIndex, Expression expression);

        internal abstract bool IsMatchedInternal(ref MatchData matchingData);
    }
}
