/*
 * Evaluates conditional aggregate functions: each cell of one or more criteria ranges is tested
 * against a parsed criterion, and the data cells that match are passed to a subclass.
 * EvaluateAsMultiCellsCore reads arguments that were already evaluated onto the context's value
 * stack. It checks the argument layout chosen by GetDataRange, trims the ranges when some
 * criterion rejects empty cells, and consults a small result cache kept per function. Subclasses
 * gather their result through StartProcessing, then one ProcessValue per matching cell, then
 * StopProcessing, which writes the result. Inputs that lie only on worksheets and cover at least
 * 16 cells go to EvaluteWorksheetOptimized, which remembers criterion outcomes by shared-string
 * id.
 */
using System;
using System.Collections.Generic;
using GrapeCity.CalcEngine;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions;

#region BaseIfFunctionExpression
/// <summary>
/// Abstract base for criteria-driven functions. A subclass picks where the data argument sits
/// through GetDataRange, marks criteria arguments through IsCriteria, and combines matching values
/// through the processing hooks.
/// </summary>
internal abstract class BaseIfFunctionExpression : MultiArgumentsFunctionExpression
{
    /// <summary>
    /// Runs before any ProcessValue of an evaluation. EvaluateAsMultiCellsCore saves
    /// context._sharedData just before this call and restores it after StopProcessing.
    /// </summary>
    protected abstract void StartProcessing(EvaluationContext context);
    /// <summary>
    /// Must write the aggregate into result. It runs on every path that reached StartProcessing,
    /// including scans cut short by an error data cell or a full stack. Validation failures and
    /// cache hits skip both hooks.
    /// </summary>
    protected abstract void StopProcessing(EvaluationContext context, ref CellValue result);

    public BaseIfFunctionExpression(Function function, Expression[] args) : base(function, args)
    {
        this.RemoveFlags(ExpressionFlags.ExactReferenceMask);
    }

    /// <summary>
    /// Receives each matching data cell; the default does nothing. The scan passes the same scratch
    /// value every time and overwrites it on the next cell read, so an override must copy out
    /// anything it keeps.
    /// </summary>
    protected internal virtual void ProcessValue(EvaluationContext context, Value value) { }

    /// <summary>
    /// Only criteria arguments may be reduced to a single cell; range and data arguments keep their
    /// whole area.
    /// </summary>
    internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
    {
        return IsCriteria(expressionIndex);
    }

    /// <summary>
    /// Likewise, only criteria arguments are wrapped for single-cell evaluation.
    /// </summary>
    internal override bool ShouldWrapBySingleFunction(int expressionIndex)
    {
        return IsCriteria(expressionIndex);
    }

    internal override bool IsAppliedImplicitIntersection(int expressionIndex)
    {
        // For a criteria argument this defers to the static check on its expression; range
        // arguments report false.
        return IsCriteria(expressionIndex) ? Expression.IsAppliedImplicitIntersection(GetExpression(expressionIndex)) : false;
    }

    /// <summary>
    /// Returns true as soon as one criteria argument contains a reference. Criteria built only from
    /// constants give false, and so do references that appear only in range or data arguments.
    /// </summary>
    internal override bool ShouldReevaluateInSingleCell(EvaluationContext context)
    {
        for (int i = 0, c = _arguments.Length; i < c; i++)
        {
            if (IsCriteria(i) && _arguments[i].ContainsReference())
                return true;
        }
        return false;
    }
    
    /// <summary>
    /// Returns false; EvaluateAsMultiCellsCore keeps its own 16-entry result cache through
    /// AcquireFunctionCacheData.
    /// </summary>
    internal override bool IsPreferredCaching(EvaluationContext context)
    {
        return false;
    }

    /// <summary>
    /// Position of the data argument. 0 means it comes first, followed by range/criteria pairs. -1
    /// means there is no data argument, and the first criteria range supplies the values. A
    /// positive even index places it right after the pair ending there, e.g. 2 for range, criteria,
    /// data.
    /// </summary>
    protected virtual int GetDataRange()
    {
        return 0;
    }

    /// <summary>
    /// The default marks no argument as criteria, so the single-cell hooks above return false
    /// unless a subclass overrides this.
    /// </summary>
    protected virtual bool IsCriteria(int index)
    {
        return false;
    }

    /// <summary>
    /// When true, every criteria range must have exactly the data range's row and column counts,
    /// and the data range sets the scan size. Otherwise the first criteria range sets it.
    /// </summary>
    protected virtual bool IsCriteriaRangeFixed() => false;
    /// <summary>
    /// Sealed as a no-op, so subclasses receive values only through the Value overload.
    /// </summary>
    protected internal sealed override void ProcessValue(EvaluationContext context, Double value) { }
    /// <summary>
    /// When true, error data cells go to ProcessValue instead of ending the scan with that error.
    /// In the general scan, any error that ProcessValue leaves in the context is also cleared.
    /// </summary>
    protected virtual bool AllowAnyDataValue() => false;

    /// <summary>
    /// Expects the arguments already evaluated into context values from startIndex on. A validation
    /// failure sets context.Error and returns with result untouched.
    /// </summary>
    protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
    {
        // Clears any leftover error, so later checks of context.Error see only failures from this
        // evaluation.
        context.SetErrorDirect(CalcError.None);

        int dataRange = this.GetDataRange();
        int argCount = this.ExpressionCount;
        // All arguments other than the data argument must form range/criteria pairs, so argCount -
        // dataRange - 1 must be even. With dataRange 0 and 5 arguments it is 4; with -1 and 4
        // arguments it is 4; with 2 and 3 arguments it is 0. An odd value gives InvalidValue.
        if (((argCount - dataRange - 1) & 1) != 0)
        {
            context.Error = CalcError.InvalidValue;
            return;
        }

        // The shift drops the single data argument, so this is the pair count in every layout: 5
        // >> 1 = 2, 4 >> 1 = 2, 3 >> 1 = 1.
        int minArgCount = argCount >> 1;
        // Both arrays are allocated fresh on each evaluation, which lets CacheData.Push keep them
        // without copying.
        Criteria[] criterias = new Criteria[minArgCount];
        RangeReferenceWithSource[] criteriaRefs = new RangeReferenceWithSource[minArgCount];
        RangeReferenceWithSource dataRef = new RangeReferenceWithSource();
        int index;

        Value valueDataRange = null;
        // A leading data argument must resolve to a range reference or a reference array. An error
        // value is passed on unchanged; anything else gives InvalidValue.
        if (dataRange == 0)
        {
            valueDataRange = context.GetValue(startIndex);
            if (((PrimitiveValue)valueDataRange)._valueType == ValueType.Error)
            {
                context.Error = ((PrimitiveValue)valueDataRange)._error;
                return;
            }
            if (((PrimitiveValue)valueDataRange)._valueType != ValueType.RangeReference && ((PrimitiveValue)valueDataRange)._valueType != ValueType.ReferenceArray || context.Error != CalcError.None)
            {
                context.Error = CalcError.InvalidValue;
                return;
            }
            dataRef = new RangeReferenceWithSource(valueDataRange.ReferenceSource, valueDataRange.GetAccessibleReference(context));
            
            // Pairs start right after the data argument.
            index = 1;
        }
        else
        {
            // Without a leading data argument the first pair starts at argument 0.
            index = 0;
        }

        // Stays true only if every criteria range lies on a Worksheet, which is the type
        // EvaluteWorksheetOptimized casts each source to.
        bool sameRange = true;
        bool anyDataValue = this.AllowAnyDataValue();
        Value value = null;
        // Each pass consumes one range/criteria pair, plus the data argument when it directly
        // follows that pair.
        for (; index < argCount;)
        {
            Value refData = context.GetValue(index + startIndex);
            if (((PrimitiveValue)refData)._valueType == ValueType.Error)
            {
                context.Error = ((PrimitiveValue)refData)._error;
                return;
            }
            if ((((PrimitiveValue)refData)._valueType != ValueType.RangeReference && ((PrimitiveValue)refData)._valueType != ValueType.ReferenceArray) || context.Error != CalcError.None)
            {
                context.Error = CalcError.InvalidValue;
                return;
            }
            // Maps the range's argument index to its pair. With a leading data argument, indices 1
            // and 3 give pairs 0 and 1; without one, indices 0 and 2 do.
            int refIndex = index >> 1;
            criteriaRefs[refIndex].Ref = refData.GetAccessibleReference(context);
            sameRange &= (criteriaRefs[refIndex].Source = refData.ReferenceSource) is Worksheet;
            
            index++;
            // The criteria argument is still parsed if its evaluation failed. The error is stored
            // into the value itself, so ParseCriteria sees an error criterion, and the context
            // error is cleared.
            value = context.GetValue(index + startIndex);
            if (context.Error > 0)
            {
                ((PrimitiveValue)value).SetValue(context.Error);
                context.SetErrorDirect(CalcError.None);
            }
            // A criteria value that is still a range or an array is replaced with InvalidValue
            // before parsing.
            if (((PrimitiveValue)value)._valueType >= ValueType.Range)
            {
                ((PrimitiveValue)value).SetValue(CalcError.InvalidValue);
            }
            context.ParseCriteria(value, ref criterias[refIndex]);
            // Only a failure inside ParseCriteria ends the evaluation at this point.
            if (context.Error > 0)
                return;

            // The data argument is read only when the index, after a pair, equals dataRange
            // exactly. With dataRange 0 or -1 the index is at least 2 here, so this branch never
            // runs.
            if (++index == dataRange)
            {
                value = context.GetValue(index + startIndex);
                if (((PrimitiveValue)value)._valueType == ValueType.Error)
                {
                    context.Error = ((PrimitiveValue)value)._error;
                    return;
                }
                if ((((PrimitiveValue)value)._valueType != ValueType.RangeReference && ((PrimitiveValue)value)._valueType != ValueType.ReferenceArray) || context.Error != CalcError.None)
                {
                    context.Error = CalcError.InvalidValue;
                    return;
                }
                dataRef = new RangeReferenceWithSource(value.ReferenceSource, value.GetAccessibleReference(context));
                index++;
            }
        }

        // With no data argument, the data cells and the first criteria range's cells are the same,
        // so the scans can skip a second read.
        bool dataRefAsFunction = dataRange == -1;
        if (dataRefAsFunction)
        {
            // this function hasn't data range explicitly, use the first criteria range as is
            dataRef = new RangeReferenceWithSource(criteriaRefs[0].Source, criteriaRefs[0].Ref);
        }

        int rowCount, columnCount;
        bool criteriaRangeFixed = this.IsCriteriaRangeFixed();
        if (criteriaRangeFixed)
        {
            // This size check runs on the untrimmed ranges; the size is taken again after
            // trimming.
            rowCount = dataRef.Ref.RowCount;
            columnCount = dataRef.Ref.ColumnCount;
            for (int i = 0; i < minArgCount; i++)
            {
                if (criteriaRefs[i].Ref.RowCount != rowCount || criteriaRefs[i].Ref.ColumnCount != columnCount)
                {
                    context.Error = CalcError.InvalidValue;
                    return;
                }
            }
        }

        CacheData cacheData = null;
        FunctionCacheData cacheStore = null;
        SharedData sharedData;

        // Check non empty matched criteria
        bool isEmptyMatchedCriteria = false;
        // The flag becomes true when at least one criterion returns false from IsEmptyMatched. It
        // then enables trimming below and the skipping of empty criteria cells in the scans.
        for (int i = 0; i < minArgCount; i++)
        {
            if (!criterias[i].IsEmptyMatched())
            {
                isEmptyMatchedCriteria = true;
                break;
            }
        }

        if (isEmptyMatchedCriteria)
        {
            Reference trimmedRange = new Reference(0, 0, 0, 0);
            for (int i = 0; i < minArgCount; i++)
            {
                if (criteriaRefs[i].Source is WorksheetBase worksheet)
                {
                    // If any worksheet criteria range trims to nothing, the scan is skipped:
                    // StartProcessing and StopProcessing run with no values. cacheStore is still
                    // null at that point, so nothing is cached.
                    var range = worksheet.TrimDataRange(context, criteriaRefs[i].Ref);
                    if (range.IsEmpty())
                    {
                        sharedData = context._sharedData;
                        StartProcessing(context);
                        goto STOP;
                    }
                    else if (i == 0)
                    {
                        trimmedRange = range;
                    }
                    else
                    {
                        // The trimmed results are used as amounts to cut from each side, not as
                        // coordinates. For each side, the largest cut over all criteria ranges is
                        // kept; a range not on a WorksheetBase adds no cut.
                        trimmedRange = new Reference(Math.Max(range.Row, trimmedRange.Row),
                                                     Math.Max(range.Column, trimmedRange.Column),
                                                     Math.Max(range.Row2, trimmedRange.Row2),
                                                     Math.Max(range.Column2, trimmedRange.Column2));
                    }
                }
            }
            // The same cuts go to every criteria range and to the data range, which keeps them
            // aligned cell by cell. Start cuts are added to Row and Column, end cuts subtracted
            // from Row2 and Column2; rows 0..99 with cuts of 2 and 10 become rows 2..89.
            for (int i = 0; i < minArgCount; i++)
            {
                var rangeRef = criteriaRefs[i].Ref;
                criteriaRefs[i].Ref = new RangeReference(rangeRef.Row + trimmedRange.Row,
                                                         rangeRef.Column + trimmedRange.Column,
                                                         rangeRef.Row2 - trimmedRange.Row2,
                                                         rangeRef.Column2 - trimmedRange.Column2);
            }
            dataRef.Ref = new RangeReference(dataRef.Ref.Row + trimmedRange.Row,
                                             dataRef.Ref.Column + trimmedRange.Column,
                                             dataRef.Ref.Row2 - trimmedRange.Row2,
                                             dataRef.Ref.Column2 - trimmedRange.Column2);
        }
        int row = dataRef.Ref.Row;
        int column = dataRef.Ref.Column;
        if (criteriaRangeFixed)
        {
            rowCount = dataRef.Ref.RowCount;
            columnCount = dataRef.Ref.ColumnCount;
        }
        else
        {
            // Without the fixed-size rule, the first criteria range decides how many cells are
            // scanned, even if the data range is larger.
            rowCount = criteriaRefs[0].Ref.RowCount;
            columnCount = criteriaRefs[0].Ref.ColumnCount;
        }
        // A data reference without a source refers to the sheet of the formula being evaluated.
        if ((object)dataRef.Source == null)
        {
            dataRef.Source = context._contextRefSource;
        }

        // The lookup runs after trimming, so cache keys hold the trimmed references.
        cacheStore = context.AcquireFunctionCacheData(_function._functionId);
        cacheData = (CacheData)cacheStore.Data;
        if (cacheData != null)
        {
            int i = cacheData.GetIndex(ref dataRef, criteriaRefs, criterias);
            if (i >= 0)
            {
                // On a hit the stored result is returned without calling StartProcessing or
                // StopProcessing.
                cacheData.GetResult(i, ref result);
                return;
            }
        }

        sharedData = context._sharedData;
        StartProcessing(context);

        // Below 16 cells, no memo dictionaries are built and every criteria cell is tested
        // directly: 4x4 = 16 qualifies, 3x5 = 15 does not.
        bool worksheetOptimizable = rowCount * columnCount >= 16 ? true : false;
        // One scratch value receives every cell read. It is the slot of the data argument or of
        // the last criteria argument, whose contents were already turned into dataRef or a parsed
        // Criteria.
        Value targetValue = dataRange == 0 ? valueDataRange : value;
        if (sameRange && worksheetOptimizable)
        {
            // The callee's sameRange parameter means the data cells are the criteria cells, which
            // is exactly the case with no data argument.
            this.EvaluteWorksheetOptimized(context, criterias, criteriaRefs, dataRef.Source, row, column, rowCount, columnCount, sameRange: dataRefAsFunction, excludeEmpty: isEmptyMatchedCriteria, targetValue);
        }
        else
        {
            if (minArgCount == 1)
            {
                // optimize single IFS
                string lastText = null;
                bool lastMatched = false;

                // Text outcomes are remembered only when worksheetOptimizable.
                // lastText/lastMatched short-circuit runs of the same string; the dictionary
                // covers repeats elsewhere.
                Dictionary<string, bool> cachedResults = worksheetOptimizable ? new Dictionary<string, bool>() : null;

                IReferenceSource criteriaRefSource = criteriaRefs[0].Source;
                int criteriaRow = criteriaRefs[0].Ref.Row;
                int criteriaColumn = criteriaRefs[0].Ref.Column;
                Criteria criteria = criterias[0];
                for (int i = 0; i < rowCount; i++)
                {
                    for (int j = 0; j < columnCount; j++)
                    {
                        context.GetValue(criteriaRefSource, criteriaRow + i, criteriaColumn + j, targetValue, false);
                        // On a full stack the scan stops at once. StopProcessing still runs, but
                        // the result is not cached.
                        if (context.FullStack)
                            goto STOP;

                        // Clears any error left by the read, so a cell error is seen only through
                        // the value's own type.
                        context.SetErrorDirect(CalcError.None);

                        switch (((PrimitiveValue)targetValue)._valueType)
                        {
                            case ValueType.Text:
                                if (worksheetOptimizable)
                                {
                                    string text = ((PrimitiveValue)targetValue)._text;
                                    bool matched;
                                    if (text == lastText)
                                    {
                                        matched = lastMatched;
                                    }
                                    else if (!cachedResults.TryGetValue(text, out matched))
                                    {
                                        matched = criteria.IsMatched(text, context);
                                        cachedResults.Add(text, matched);
                                    }
                                    lastText = text;
                                    lastMatched = matched;

                                    if (!matched)
                                        continue;
                                }
                                else if (!criteria.IsMatched((PrimitiveValue)targetValue, context))
                                    continue;
                                break;
                            // An empty criteria cell is not tested. It is skipped when the
                            // criterion rejects empty cells; otherwise it counts as a match.
                            case ValueType.Empty:
                                if (isEmptyMatchedCriteria)
                                    continue;
                                break;
                            case ValueType.Error:
                                if (!criteria.IsMatched((PrimitiveValue)targetValue, context))
                                    continue;
                                break;
                            default:
                                if (!criteria.IsMatched((PrimitiveValue)targetValue, context))
                                    continue;
                                break;
                        }

                        // With no data argument, targetValue already holds the criteria cell,
                        // which is also the data cell.
                        if (!dataRefAsFunction)
                        {
                            context.GetValue(dataRef.Source, row + i, column + j, targetValue, false);
                            if (context.FullStack)
                                goto STOP;
                        }
                        switch (((PrimitiveValue)targetValue)._valueType)
                        {
                            case ValueType.Error:
                                if (anyDataValue)
                                    goto default;
                                // An error in a matching data cell ends the whole scan with that
                                // error. IntersectionFailure is reported as InvalidValue.
                                context.Error = (((PrimitiveValue)targetValue)._error == CalcError.IntersectionFailure) ? CalcError.InvalidValue : ((PrimitiveValue)targetValue)._error;
                                goto STOP;
                            default:
                                this.ProcessValue(context, targetValue);
                                if (anyDataValue && context._calcError != CalcError.None)
                                    context.SetErrorDirect(CalcError.None);
                                // Inside the switch, continue advances the column loop.
                                continue;
                        }
                    }
                }
            }
            else
            {
                // Per-criterion memos, indexed like criterias.
                string[] lastTexts = new string[minArgCount];
                bool[] lastMatcheds = new bool[minArgCount];

                Dictionary<string, bool>[] cachedResults;
                if (worksheetOptimizable)
                {
                    cachedResults = new Dictionary<string, bool>[minArgCount];
                    for (int i = 0; i < minArgCount; i++)
                    {
                        cachedResults[i] = new Dictionary<string, bool>();
                    }
                }
                else
                    cachedResults = null;
                
                for (int r = 0; r < rowCount; r++)
                {
                    for (int c = 0; c < columnCount; c++)
                    {
                        // Criteria are tested in order. A match continues to the next criterion; a
                        // miss leaves the switch and jumps to CONTINUE, so the data cell is read
                        // only when all criteria match.
                        for (int i = 0; i < minArgCount; i++)
                        {
                            int rowIndex = criteriaRefs[i].Ref.Row + r;
                            int columnIndex = criteriaRefs[i].Ref.Column + c;
                            context.GetValue(criteriaRefs[i].Source, rowIndex, columnIndex, targetValue, false);
                            if (context.FullStack)
                                goto STOP;

                            context.SetErrorDirect(CalcError.None);

                            switch (((PrimitiveValue)targetValue)._valueType)
                            {
                                case ValueType.Text:
                                    if (worksheetOptimizable)
                                    {
                                        string criteriaText = ((PrimitiveValue)targetValue)._text;
                                        bool matched;
                                        if (criteriaText == lastTexts[i])
                                        {
                                            matched = lastMatcheds[i];
                                        }
                                        else if (!cachedResults[i].TryGetValue(criteriaText, out matched))
                                        {
                                            matched = criterias[i].IsMatched(criteriaText, context);
                                            cachedResults[i].Add(criteriaText, matched);
                                        }
                                        lastTexts[i] = criteriaText;
                                        lastMatcheds[i] = matched;

                                        if (matched)
                                            continue;
                                    }
                                    else if (criterias[i].IsMatched((PrimitiveValue)targetValue, context))
                                        continue;
                                    break;
                                // An empty criteria cell counts as a match when no criterion
                                // rejects empty cells, and as a miss otherwise.
                                case ValueType.Empty:
                                    if (!isEmptyMatchedCriteria)
                                        continue;
                                    break;
                                default:
                                    if (criterias[i].IsMatched((PrimitiveValue)targetValue, context))
                                        continue;
                                    break;
                            }
                            goto CONTINUE;
                        }

                        // The data cell is read even with no data argument; then dataRef is the
                        // first criteria range.
                        context.GetValue(dataRef.Source, row + r, column + c, targetValue, false);
                        if (context.FullStack)
                            goto STOP;
                        switch (((PrimitiveValue)targetValue)._valueType)
                        {
                            case ValueType.Error:
                                if (anyDataValue)
                                    goto default;
                                context.Error = (((PrimitiveValue)targetValue)._error == CalcError.IntersectionFailure) ? CalcError.InvalidValue : ((PrimitiveValue)targetValue)._error;
                                goto STOP;
                            default:
                                this.ProcessValue(context, targetValue);
                                if (anyDataValue && context._calcError != CalcError.None)
                                    context.SetErrorDirect(CalcError.None);
                                break;
                        }

                        CONTINUE:;
                    }
                }
            }
        }

        // Every path that called StartProcessing ends here, including full-stack stops, error data
        // cells and the empty-trim jump.
        STOP:
        this.StopProcessing(context, ref result);
        // An IntersectionFailure still in the context becomes an InvalidValue result and is
        // cleared from the context.
        if(context._calcError == CalcError.IntersectionFailure) {
            context._calcError = CalcError.None;
            result.SetValue(CalcError.InvalidValue);
        }

        // Undoes any change to the shared data made since StartProcessing.
        context._sharedData = sharedData;

        // The result is stored unless the scan stopped early on a full stack.
        if (cacheStore != null && !context.FullStack)
        {
            // The cache object is created on the first store and kept in the per-function store
            // for later evaluations. A scan ended by an error data cell is still cached, since
            // only a full stack prevents storing.
            if (cacheData is null)
            {
                cacheData = new CacheData();
                cacheStore.Data = cacheData;
            }
            cacheData.Push(ref dataRef, criteriaRefs, criterias, ref result);
        }
    }

    /// <summary>
    /// Ring buffer of the last 16 evaluations, keyed by data reference, criteria references and
    /// parsed criteria; when full, the oldest entry is overwritten.
    /// </summary>
    private sealed class CacheData
    {
        const int MAX_CACHE = 16;

        private RangeReferenceWithSource[] _dataRanges;
        private RangeReferenceWithSource[][] _criteriaRefsArray;
        private Criteria[][] _criteriasArray;
        private CellValue[] _results;

        /// <summary>
        /// Next slot to write; it wraps from 15 back to 0.
        /// </summary>
        private int _head;

        public CacheData()
        {
            this._dataRanges = new RangeReferenceWithSource[MAX_CACHE];
            this._criteriaRefsArray = new RangeReferenceWithSource[MAX_CACHE][];
            this._criteriasArray = new Criteria[MAX_CACHE][];
            this._results = new CellValue[MAX_CACHE];
        }

        /// <summary>
        /// Scans all 16 slots. A slot matches only if its data range, criteria count, every
        /// criteria reference and every criterion compare equal pairwise. Returns the slot index,
        /// or -1.
        /// </summary>
        public int GetIndex(ref RangeReferenceWithSource dataRange, RangeReferenceWithSource[] criteriaRefs, Criteria[] criterias)
        {
            var dataRanges = this._dataRanges;
            for (int i = 0; i < MAX_CACHE; i++)
            {
                if (dataRanges[i].Equals(ref dataRange))
                {
                    var criteriaRefsArray = this._criteriaRefsArray[i];
                    int length = criteriaRefsArray.Length;
                    if (length == criteriaRefs.Length)
                    {
                        for (int c = 0; c < length; c++)
                        {
                            if (!(criteriaRefsArray[c].Equals(ref criteriaRefs[c])))
                                goto CONTINUE;
                        }
                        var criteriasArray = this._criteriasArray[i];
                        for (int c = 0; c < length; c++)
                        {
                            if (!(criteriasArray[c].Equals(ref criterias[c])))
                                goto CONTINUE;
                        }
                        return i;
                    }
                }
            CONTINUE:;
            }
            return -1;
        }

        public void GetResult(int index, ref CellValue result)
        {
            result = this._results[index];
        }

        /// <summary>
        /// Stores the caller's arrays themselves, not copies. After slot 15 the head returns to 0,
        /// so the 17th push replaces the first entry.
        /// </summary>
        public void Push(ref RangeReferenceWithSource dataRange, RangeReferenceWithSource[] criteriaRefs, Criteria[] criterias, ref CellValue result)
        {
            int head = this._head;
            this._dataRanges[head] = dataRange;
            this._criteriaRefsArray[head] = criteriaRefs;
            this._criteriasArray[head] = criterias;
            this._results[head] = result;

            head++;
            this._head = (head == MAX_CACHE) ? 0 : head;
        }
    }

    /// <summary>
    /// Fast scan for criteria ranges that all lie on worksheets. Cells are read with
    /// GetValueWithStringId so that text arrives as a shared-string id, and each distinct id is
    /// tested at most once per criterion. Here sameRange means the data cells are the criteria
    /// cells, and excludeEmpty makes empty criteria cells fail.
    /// </summary>
    private void EvaluteWorksheetOptimized(EvaluationContext baseContext, Criteria[] criterias, RangeReferenceWithSource[] criteriaRefs, IReferenceSource dataRefSource, int row, int column, int rowCount, int columnCount, bool sameRange, bool excludeEmpty, Value cellValue)
    {
        SpreadEvaluationContext context = (SpreadEvaluationContext)baseContext;
        bool anyDataValue = this.AllowAnyDataValue();
        // The worksheet's string-id caching is switched on only for scans of two or more rows.
        // Every exit below passes a STOP label that switches it off again.
        bool sharedStringIdCaching = rowCount >= 2;
        // A cell read with this value type carries a shared-string id in _integer instead of text.
        const int SharedStringIdValueType = 254;

        if (criterias.Length == 1)
        {
            // Marks that no id has been seen yet.
            const int NoneString = int.MinValue;

            int lastText = NoneString;
            bool lastMatched = false;
            Dictionary<int, bool> matchedValues = new Dictionary<int, bool>();

            // This cast relies on the sameRange check in the caller.
            Worksheet criteriaRange = (Worksheet)criteriaRefs[0].Source;
            Workbook book = criteriaRange._workbook;
            int criteriaRow = criteriaRefs[0].Ref.Row;
            int criteriaColumn = criteriaRefs[0].Ref.Column;
            Criteria criteria = criterias[0];

            if (sharedStringIdCaching)
                criteriaRange.StartCachingGetStringIds();
            for (int r = 0; r < rowCount; r++)
            {
                for (int c = 0; c < columnCount; c++)
                {
                    criteriaRange.GetValueWithStringId(context, criteriaRow + r, criteriaColumn + c, cellValue, false);
                    if (context.FullStack)
                        goto STOP;

                    context.SetErrorDirect(CalcError.None);
                    switch (((PrimitiveValue)cellValue)._valueType)
                    {
                        // An empty cell is skipped under excludeEmpty, and otherwise passed on
                        // without a criterion test.
                        case ValueType.Empty:
                            if (excludeEmpty)
                                continue;
                            break;
                        case ValueType.Error:
                            if (!criteria.IsMatched((PrimitiveValue)cellValue, context))
                                continue;
                            break;
                        default:
                            if ((int)((PrimitiveValue)cellValue)._valueType == SharedStringIdValueType)
                            {
                                int id = ((PrimitiveValue)cellValue)._integer;
                                bool matched;
                                if (id == lastText)
                                {
                                    matched = lastMatched;
                                }
                                else if (!matchedValues.TryGetValue(id, out matched))
                                {
                                    // The text is fetched from the workbook's shared-string table
                                    // only on the first occurrence of an id.
                                    matched = criteria.IsMatched(book._sharedStrings.GetText(id), context);
                                    matchedValues.Add(id, matched);
                                }
                                lastText = id;
                                lastMatched = matched;
                                
                                if (!matched)
                                    continue;
                            }
                            else if (!criteria.IsMatched((PrimitiveValue)cellValue, context))
                                continue;
                            break;
                    }

                    // When the data cells are not the criteria cells, the data cell is read into
                    // the same scratch value.
                    if (!sameRange)
                    {
                        context.GetValue(dataRefSource, row + r, column + c, cellValue, false);
                        if (context.FullStack)
                            goto STOP;
                    }

                    // An error data cell ends the scan unless anyDataValue. IntersectionFailure is
                    // reported as InvalidValue.
                    switch (((PrimitiveValue)cellValue)._valueType)
                    {
                        case ValueType.Error:
                            if (!anyDataValue)
                            {
                                context.Error = (((PrimitiveValue)cellValue)._error == CalcError.IntersectionFailure) ? CalcError.InvalidValue : ((PrimitiveValue)cellValue)._error;
                                goto STOP;
                            }
                            goto default;
                        default:
                            this.ProcessValue(context, cellValue);
                            break;
                    }
                }
            }

            STOP:;
            if (sharedStringIdCaching)
                criteriaRange.StopCachingGetStringIds();
        }
        else
        {
            // Same formula that sized criterias, so it equals criterias.Length.
            int minArgCount = this.ExpressionCount >> 1;
            int[] lastTexts = new int[minArgCount];
            // int.MinValue marks that no id has been seen for a criterion.
            ArrayHelper.Fill(lastTexts, int.MinValue, 0, minArgCount);
            bool[] lastMatcheds = new bool[minArgCount];

            var matchedValues = new Dictionary<int, bool>[minArgCount];
            for (int i = 0; i < minArgCount; i++)
            {
                matchedValues[i] = new Dictionary<int, bool>();
            }

            // The source of each criteria range is cast once and kept, for reads and for switching
            // its caching on and off.
            Worksheet[] criteriaRanges = new Worksheet[minArgCount];
            for (int i = 0; i < minArgCount; i++)
            {
                var criteriaRange = (Worksheet)criteriaRefs[i].Source;
                criteriaRanges[i] = criteriaRange;
                if (sharedStringIdCaching)
                    criteriaRange.StartCachingGetStringIds();
            }

            // Columns are the outer loop here, so matching cells reach ProcessValue column by
            // column, whereas the other scans go row by row.
            for (int c = 0; c < columnCount; c++)
            {
                for (int r = 0; r < rowCount; r++)
                {
                    for (int i = 0; i < minArgCount; i++)
                    {
                        int rowIndex = criteriaRefs[i].Ref.Row + r;
                        int columnIndex = criteriaRefs[i].Ref.Column + c;
                        criteriaRanges[i].GetValueWithStringId(context, rowIndex, columnIndex, cellValue, false);
                        if (context.FullStack)
                            goto STOP;

                        context.SetErrorDirect(CalcError.None);
                        switch (((PrimitiveValue)cellValue)._valueType)
                        {
                            // An empty criteria cell counts as a match unless excludeEmpty.
                            case ValueType.Empty:
                                if (!excludeEmpty)
                                    continue;
                                break;
                            default:
                                if ((int)((PrimitiveValue)cellValue)._valueType == SharedStringIdValueType)
                                {
                                    int id = ((PrimitiveValue)cellValue)._integer;
                                    bool matched;
                                    if (id == lastTexts[i])
                                    {
                                        matched = lastMatcheds[i];
                                    }
                                    else if (!matchedValues[i].TryGetValue(id, out matched))
                                    {
                                        matched = criterias[i].IsMatched(criteriaRanges[i]._workbook._sharedStrings.GetText(id), context);
                                        matchedValues[i].Add(id, matched);
                                    }
                                    lastTexts[i] = id;
                                    lastMatcheds[i] = matched;
                                
                                    if (matched)
                                        continue;
                                }
                                else if (criterias[i].IsMatched((PrimitiveValue)cellValue, context))
                                    continue;
                                break;
                        }
                        // Reached only when a criterion misses, which skips this cell's data.
                        goto CONTINUE;
                    }

                    // The data cell is read for each fully matching position.
                    context.GetValue(dataRefSource, row + r, column + c, cellValue, false);
                    if (context.FullStack)
                        goto STOP;
                    switch (((PrimitiveValue)cellValue)._valueType)
                    {
                        case ValueType.Error:
                            if (!anyDataValue)
                            {
                                context.Error = (((PrimitiveValue)cellValue)._error == CalcError.IntersectionFailure) ? CalcError.InvalidValue : ((PrimitiveValue)cellValue)._error;
                                goto STOP;
                            }
                            goto default;
                        default:
                            this.ProcessValue(context, cellValue);
                            break;
                    }

                    CONTINUE:;
                }
            }

            STOP:;
            // Switches caching off on each criteria worksheet, also after an early stop.
            if (sharedStringIdCaching)
            {
                for (int i = 0; i < minArgCount; i++)
                {
                    criteriaRanges[i].StopCachingGetStringIds();
                }
            }
        }
    }

    /// <summary>
    /// Maps a filter value type to the FormulaData storage types it accepts. Number also accepts
    /// Date and the enum's zero value; unlisted filter types return false.
    /// </summary>
    public static bool IsMatchType(GrapeCity.CalcEngine.ValueType filterValueType, FormulaData.ValueType dataType)
    {
        switch (filterValueType)
        {
            case GrapeCity.CalcEngine.ValueType.Empty:
                return dataType == FormulaData.ValueType.EmptyText;
            case GrapeCity.CalcEngine.ValueType.Error:
                return dataType == FormulaData.ValueType.Error;
            case GrapeCity.CalcEngine.ValueType.Logical:
                return dataType == FormulaData.ValueType.Logical;
            case GrapeCity.CalcEngine.ValueType.Text:
                return dataType == FormulaData.ValueType.Text;
            case GrapeCity.CalcEngine.ValueType.Number:
                return (dataType == FormulaData.ValueType.Number || dataType == 0 || dataType == FormulaData.ValueType.Date);
            default:
                return false;
        }
    }

    /// <summary>
    /// For column storage, a Formula column is accepted for error, logical, text and number
    /// filters. Number also accepts every type from Double to TimeSpan inclusive.
    /// </summary>
    public static bool IsMatchType(GrapeCity.CalcEngine.ValueType filterValueType, ColumnData.DataType dataType)
    {
        switch (filterValueType)
        {
            case GrapeCity.CalcEngine.ValueType.Empty:
                return dataType == ColumnData.DataType.Empty;
            case GrapeCity.CalcEngine.ValueType.Error:
                return dataType == ColumnData.DataType.Error || dataType == ColumnData.DataType.Formula;
            case GrapeCity.CalcEngine.ValueType.Logical:
                return dataType == ColumnData.DataType.Boolean || dataType == ColumnData.DataType.Formula;
            case GrapeCity.CalcEngine.ValueType.Text:
                return dataType == ColumnData.DataType.String || dataType == ColumnData.DataType.Formula;
            case GrapeCity.CalcEngine.ValueType.Number:
                return (dataType >= ColumnData.DataType.Double && dataType <= ColumnData.DataType.TimeSpan || dataType == ColumnData.DataType.TimeSpan || dataType == ColumnData.DataType.Formula);
            default:
                return false;
        }
    }
}
#endregion
