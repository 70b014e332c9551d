/*
 * Implements MATCH. The lookup value is reduced to one primitive, and the lookup range must be a
 * single row or a single column. The match type defaults to 1: a nonzero type selects a bisection
 * search and 0 selects a sequential scan. Both searches return a zero-based index or -1, which
 * becomes a 1-based position or #N/A. FindVertical fixes the orientation. When bisection meets
 * items it cannot compare, it moves past them with find_bound_walk, whose position state lives in
 * static fields set by a reset call and advanced by later calls.
 */
using System;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    class MatchFunctionExpression: MultiArgumentsFunctionExpression
    {
        #region ctor
        public MatchFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }
        #endregion

        #region Helper class

        #region overrides

        /// <summary>
        /// Only argument 0, the lookup value, may be taken from a single cell.
        /// </summary>
        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
        {
            return expressionIndex == 0;
        }

        /// <summary>
        /// Argument 1 is always evaluated as an array formula, so the whole range reaches the
        /// search.
        /// </summary>
        internal override bool IsAlwaysEvaluatedAsArrayFormula(int expressionIndex)
        {
            return expressionIndex == 1;
        }

        internal override bool ShouldWrapBySingleFunction(int expressionIndex)
        {
            // Argument 0 is wrapped only when its own expression is subject to implicit
            // intersection.
            return expressionIndex == 0 && Expression.IsAppliedImplicitIntersection(GetExpression(expressionIndex));
        }

        internal override bool IsAppliedImplicitIntersection(int expressionIndex)
        {
            return expressionIndex == 0;
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            // Stack layout is: lookup value at startIndex, the range next, and the match type
            // third when it is given.
            var lookupValueVal = context.GetValue(startIndex);

            // GetFindKey may rewrite the lookup value in place, and it has already set the error
            // when it returns false.
            if (!GetFindKey(context, lookupValueVal))
            {
                return;
            }

            var lookupArrayVal = context.GetValue(startIndex + 1);

            // Value kinds not listed below, such as references and value arrays, fall to the
            // default branch.
            switch (lookupArrayVal._valueType)
            {
                case ValueType.Text:
                    context.Error = CalcError.Value;
                    return;

                case ValueType.Empty:
                case ValueType.Error:
                case ValueType.Logical:
                case ValueType.Number:
                case ValueType.MultiReference:
                    context.Error = CalcError.NotAvailable;
                    return;

                case ValueType.Reference3D:
                    context.Error = CalcError.Value;
                    return;

                default:
                    var found_rows = lookupArrayVal.GetRowCount(context, true);
                    var found_cols = lookupArrayVal.GetColumnCount(context);
                    // A two-dimensional range such as 3×2 gives #N/A. Shapes of 1×N, N×1 and 1×1
                    // pass.
                    if (found_rows > 1 && found_cols > 1)
                    {
                        context.Error = CalcError.NotAvailable;
                        return;
                    }
                    // With two arguments the match type is 1. A third argument is read as a number
                    // and converted by CastToInt.
                    var findTypeVal = 1;

                    if (_arguments.Length == 3)
                    {
                        var findTypeDouble = context.GetValue(startIndex + 2).GetNumber(context, true);
                        findTypeVal = context.CastToInt(findTypeDouble);
                    }

                    // The search runs only when reading the match type set no error.
                    if (context.Error == CalcError.None)
                    {
                        /*
                         *  Executes different find depending on the find_type
                         *  Find_type=0 sequential search, -1,1 binary search
                         */
                        int index;
                        // A positive type treats the data as ascending and a negative type as
                        // descending, both searched by bisection. Type 0 scans for an equal or
                        // wildcard-matching item.
                        if (findTypeVal != 0)
                            index = find_index_bisection(lookupValueVal, lookupArrayVal, context, findTypeVal);
                        else
                            index = find_index_linear(lookupValueVal, lookupArrayVal, context, findTypeVal);

                        // -1 means no match. Otherwise the zero-based index becomes the 1-based
                        // position, so index 2 gives 3.
                        if (index == -1)
                            context.Error = CalcError.NotAvailable;

                        result.SetValue((double)(index + 1));
                    }
                    break;
            }
        }

        /// <summary>
        /// Two values can be compared when their types are equal or both are number-like (number,
        /// date-time or time span). So text is never compared with a number.
        /// </summary>
        protected static bool find_compare_type_valid(PrimitiveValue find, PrimitiveValue val)
        {
            return find._valueType == val._valueType || IsNumberType(find._valueType) && IsNumberType(val._valueType);
        }

        private static bool IsNumberType(ValueType type)
        {
            return type == ValueType.DateTime || type == ValueType.Number || type == ValueType.TimeSpan;
        }

        /// <summary>
        /// Steps outward from start through [l, h]. A reset call stores the bounds and returns
        /// start. Each later call moves one place in the current direction. On passing the far end
        /// in the first direction, the walk jumps to the other side of start and reverses. Passing
        /// the end again returns -1. Example: l=0, h=3, start=2 going up yields 2, 3, 1, 0, then
        /// -1.
        /// </summary>
        protected static int find_bound_walk(int l, int h, int start, bool up, bool reset)
        {
            // Bad bounds, or a start outside them, give -1. Stepping calls pass (0, 0, 0), which
            // clears these checks while the stored bounds stay in use.
            if (l < 0)
                return -1;
            if (h < 0)
                return -1;
            if (h < l)
                return -1;
            if (start < l)
                return -1;
            if (start > h)
                return -1;

            if (reset == true)
            {
                mlow = l;
                mhigh = h;
                mcurrent = start;
                morig = start;

                bsup = up;
                bstarted = up;
                return mcurrent;
            }

            // bstarted keeps the first direction, so comparing it with bsup tells whether the walk
            // has already reversed.
            if (bsup == true)
            {
                mcurrent++;
                if (mcurrent > mhigh && bsup == bstarted)
                {
                    mcurrent = morig - 1;
                    bsup = false;
                }

                else if (mcurrent > mhigh && bsup != bstarted)
                    return -1;
            }

            else
            {
                mcurrent--;
                if (mcurrent < mlow && bsup == bstarted)
                {
                    mcurrent = morig + 1;
                    bsup = true;
                }

                else if (mcurrent < mlow && bsup != bstarted)
                    return -1;
            }

            return mcurrent;
        }

        /// <summary>
        /// Binary search of one row or column. For findType ≥ 1 on ascending data it finds the last
        /// item not above the key. For a negative findType on descending data it finds the last
        /// item not below the key.
        /// </summary>
        protected int find_index_bisection(Value findKey, Value data, EvaluationContext context, int findType)
        {
            // Used to store the last comparison result
            // 0 corresponds to a tie occurrence
            int t = -2;
            int high, low = 0;

            // old_min keeps the latest midpoint whose item was on the accepted side of the key.
            // Starting t at -2 leaves old_min at -1, the no-match result, after the first pass.
            int old_min = -1;
            int avg = -1;

            int rows = data.GetRowCount(context, true);
            int cols = data.GetColumnCount(context);

            var isVertical = FindVertical(rows, cols);

            if (isVertical == true)
                high = rows;
            else
                high = cols;

            // high becomes the last valid index. An empty range leaves it below 0.
            high--;

            if (high < low)
                // If the impact of the array is empty, returns -1
                return -1;

            // One scratch value holds each fetched item. Every return below releases it with
            // DeallocValue.
            var indexData = context.AllocValue();

            while (low <= high)
            {
                //compute the average of the two boundaries
                if ((findType >= 1) != (t == -1))
                    old_min = avg;
                avg = (low + high) / 2;

                // The reset returns the midpoint unchanged and sets the walk to go up for
                // ascending searches and down for descending ones.
                avg = find_bound_walk(low, high, avg, (findType >= 0), true);

                /*If the bounds are exceeded (continuum of unsorted potential position), the average is the average of the lower bound and the old mean values or an average of the high bound and old mean values.
                 */
                int saveavg = avg;
                if (isVertical == true)
                {
                    data.GetArrayItem(context, avg, 0, indexData, false);
                }
                else
                {
                    data.GetArrayItem(context, 0, avg, indexData, false);
                }

                // An item that cannot be compared with the key, such as text in a numeric lookup,
                // sends the walk outward to the nearest comparable item. In an ascending search,
                // reaching a spot below the first midpoint pulls high down to it. In a descending
                // search, reaching a spot above it raises low.
                while (find_compare_type_valid(findKey, indexData) == false && avg != -1)
                {
                    bool bnd = false;

                    if (isVertical == true)
                    {
                        data.GetArrayItem(context, avg, 0, indexData, false);
                    }
                    else
                    {
                        data.GetArrayItem(context, 0, avg, indexData, false);
                    }

                    if (find_compare_type_valid(findKey, indexData)) break;

                    /*
                     * Critical thread: the interval of unsorted values (greater than low, lower than high )
                     * tries to stop
                     */
                    avg = find_bound_walk(0, 0, 0, false, false);

                    if (bnd == false && findType >= 0 && avg < saveavg)
                    {
                        //up
                        high = avg;
                        bnd = true;
                    }
                    else if (bnd == false && findType < 0 && avg > saveavg)
                    {
                        //down
                        low = avg;
                        bnd = true;
                    }
                }

                // No comparable item was left, so the same rule as the final return picks old_min
                // or -1.
                if (avg == -1 && (findType >= 1) != (t == -1))
                {
                    context.DeallocValue();
                    return old_min;
                }

                if (avg == -1)
                {
                    context.DeallocValue();
                    return -1;
                }

                // The branches read t as 1 when the key is above the item, -1 when it is below and
                // 0 when equal.
                t = findKey.CompareTo(context, (PrimitiveValue)(indexData));

                //find the next item to one bisection
                //find next highest value
                if (findType >= 1 && t == 1)
                {
                    // Ascending data: a key above the item moves the search right.
                    low = avg + 1;
                }

                //find next lowest value
                else if (findType >= 1 && t == -1)
                {
                    high = avg - 1;
                }

                else if (findType <= -1 && t == 1)
                {
                    // Descending data reverses both moves.
                    high = avg - 1;
                }

                //else find lowest value whose higher or equal to find

                else if (findType <= -1 && t == -1)
                {
                    low = avg + 1;
                }

                //value found, find the next smallest value in array
                else if (t == 0)
                {
                    // On an exact hit the index slides across neighbouring equal items: upward for
                    // findType ≥ 0, downward for negative types. It stops at an incomparable or
                    // different item.
                    while ((findType <= -1 && avg > low) || (findType >= 0 && avg < high))
                    {
                        //find next item in array
                        int ctr = 0;
                        if (findType >= 0)
                            ctr = avg + 1;
                        else
                            ctr = avg - 1;

                        if (isVertical == true)
                        {
                            data.GetArrayItem(context, ctr, 0, indexData, false);
                        }
                        else
                        {
                            data.GetArrayItem(context, 0, ctr, indexData, false);
                        }

                        if (find_compare_type_valid(findKey, indexData) == false) break;
                        t = findKey.CompareTo(context, (PrimitiveValue)(indexData));
                        if (t != 0) break;
                        avg = ctr;
                    }

                    context.DeallocValue();
                    return avg;
                }
            }

            // Example: ascending [10, 20, 30] with key 25. At avg 1, t = 1 and low becomes 2. At
            // avg 2, t = -1 and high becomes 1. The loop ends with t = -1, so old_min 1 is
            // returned and MATCH shows 2.
            if ((findType >= 1) != (t == -1))
            {
                context.DeallocValue();
                return avg;
            }

            context.DeallocValue();
            return old_min;
        }

        /// <summary>
        /// Sequential search that returns the first equal or wildcard-matching item. When no such
        /// item is found, findType ≥ 1 keeps the largest item below the key and findType ≤ -1 keeps
        /// the smallest item above it. The result is -1 if nothing qualifies.
        /// </summary>
        protected int find_index_linear(PrimitiveValue find, Value dataValue, EvaluationContext context, int findType)
        {
            var rowCount = dataValue.GetRowCount(context, true);
            var columnCount = dataValue.GetColumnCount(context);

            var isVertical = FindVertical(rowCount, columnCount);
            var searchLength = isVertical ? rowCount : columnCount;

            // The key's text alone decides whether it is a wildcard pattern, even when the key is
            // a number.
            string findStr = find.GetText(context, true);
            bool isWildcardString = Wildcard.IsWildcardPattern(findStr);

            // Exact, non-wildcard searches over a reference may be answered from a range cache
            // when caching is enabled. Without a cache the code falls through to the scan.
            if (!isWildcardString && findType == 0 && context.CacheOptions != CacheOptions.None)
            {
                var cacheValueType = dataValue._valueType;
                if(cacheValueType == ValueType.Reference || cacheValueType == ValueType.AdjustableReference)
                {
                    IReferenceSource refSource = dataValue._refSource ?? context._contextRefSource;
                    var accRange = dataValue.GetAccessibleReference(context);
                    int row = accRange.Row, row2 = accRange.Row2;

                    // The range is capped at rowCount rows. For example, a 100-row reference with
                    // 10 counted rows ends at row + 9.
                    if(row2 - row >= rowCount)
                    {
                        row2 = (row + rowCount - 1);
                    }
                    int col = accRange.Column;
                    int col2 = accRange.Column2;

                    // A vertical search caches only the first column; a horizontal search caches
                    // only the first row.
                    var rangeCache = isVertical ? context.GetRangeCache(refSource, row, col, row2, col)
                                                : context.GetRangeCache(refSource, row, col, row, col2);

                    if (rangeCache != null)
                    {
                        var key = new CellValue();
                        key.SetPrimitiveValue(find);
                        var keyRef = rangeCache.FindEquals(ref key, false, context);

                        if (keyRef.IsEmpty())
                            return -1;
                        else
                        {
                            // Cache hits are in sheet coordinates, so the range start is
                            // subtracted to give the zero-based index.
                            return isVertical ? (keyRef._row - row) : (keyRef._column - col);
                        }
                    }
                }
            }

            /* Pass one in primitive value and reuse it, this reduces code readability
                * but is MUCH faster
                */
            int ls = -1;
            int high = searchLength;
            Value valueTemp;
            // Two stack values are reserved here and released together by DeallocValue(2) before
            // the return.
            int tempStart = context.AllocValue(2);
            valueTemp = context.GetValue(tempStart);

            IReferenceSource refSource2;
            ICalcWorksheet refWorksheet;
            int aux, rowStart = 0, rowEnd;

            var dataValueType = dataValue._valueType;
            // For worksheet references the scan is narrowed with TrimDataRange, and rowStart and
            // high are derived from the trimmed range.
            if (dataValueType == ValueType.Reference || dataValueType == ValueType.AdjustableReference)
            {
                refSource2 = dataValue._refSource ?? context._contextRefSource;
                refWorksheet = refSource2 as ICalcWorksheet;
                if (refWorksheet != null)
                {
                    var rr = dataValue.GetAccessibleReference(context);
                    // The range is held to rowCount rows and to its first column or first row,
                    // matching the orientation.
                    if (rr.RowCount > rowCount) rr._bottomRight._row = rr.Row + rowCount - 1;

                    if (isVertical) rr._bottomRight._column = rr.Column;
                    else rr._bottomRight._row = rr.Row;

                    var trimmedDataRange = refWorksheet.TrimDataRange(context, rr);
                    if (trimmedDataRange.IsEmpty())
                    {
                        // 空データであれば、削らない
                        rowStart = isVertical ? rr.RowCount : rr.ColumnCount;
                        rowEnd = 0;
                    }
                    else
                    {
                        // 周りの空白セルを削った範囲にセット
                        if (isVertical)
                        {
                            rowStart = trimmedDataRange.Row;
                            rowEnd = trimmedDataRange.Row2;
                        }
                        else
                        {
                            rowStart = trimmedDataRange.Column;
                            rowEnd = trimmedDataRange.Column2;
                        }
                    }

                    if (rowEnd > 1)
                    {
                        high -= (rowEnd - 1);
                    }
                }
            }

            Value currentVal = null;
            int loc = -1;
            for (aux = (rowStart > 1 ? rowStart - 1 : 0); aux < high; aux++)
            {
                if (isVertical == true)
                {
                    dataValue.GetArrayItem(context, aux, 0, valueTemp, false);
                }
                else
                {
                    dataValue.GetArrayItem(context, 0, aux, valueTemp, false);
                }

                // Items of an incomparable type are skipped; they do not end the scan.
                if (find_compare_type_valid(find, valueTemp) == false) continue;

                WildcardToken[] tokens = isWildcardString ? Wildcard.ParseTokens(findStr, false) : null;

                if (tokens == null)
                {
                    ls = find.CompareTo(context, (PrimitiveValue)(valueTemp));
                }
                else
                {
                    // A wildcard hit counts as equality and is matched case-insensitively under
                    // the current culture. Otherwise the ordinary comparison decides.
                    ls = Wildcard.IsMatch(tokens, valueTemp.GetText(context, true), false, 0, StringComparison.CurrentCultureIgnoreCase)
                         ? 0
                         : find.CompareTo(context, (PrimitiveValue)(valueTemp));
                }

                // ls = 1 means the item is below the key. The first such item, or one above the
                // best so far, becomes the candidate.
                if (findType >= 1 && ls == 1)
                {
                    /* Following out of range is -2, this is because it is lower/higher than
                     * everything in the array
                     */
                    ls = -2;
                    if (loc >= 0)
                        ls = valueTemp.CompareTo(context, (PrimitiveValue)(currentVal));

                    if (loc < 0 || (loc >= 0 && ls == 1))
                    {
                        loc = aux;
                        // Swap puts the candidate's value in currentVal, so later items are
                        // compared against it.
                        Utils.Swap(ref currentVal, ref valueTemp);
                    }
                }
                else if (findType <= -1 && ls == -1)
                {
                    // The mirror case for descending searches: items above the key compete and the
                    // smallest one wins.
                    ls = -2;
                    if (loc >= 0)
                        ls = valueTemp.CompareTo(context, (PrimitiveValue)(currentVal));

                    if (loc < 0 || (loc >= 0 && ls == -1))
                    {
                        loc = aux;
                        Utils.Swap(ref currentVal, ref valueTemp);
                    }
                }
                else if (ls == 0)
                {
                    // An exact or wildcard match ends the scan at once, even after an approximate
                    // candidate was recorded.
                    loc = aux;

                    break;
                }
            }

            context.DeallocValue(2);

            return loc;
        }

        /// <summary>
        /// Ranges with at least as many rows as columns are searched down the first column, so 1×1
        /// and square ranges count as vertical.
        /// </summary>
        protected virtual bool FindVertical(int rowCount, int columnCount)
        {
            return rowCount >= columnCount;
        }
        #endregion

        /// <summary>
        /// Walk state for find_bound_walk. Being static, it is shared by all instances and calls.
        /// It is meaningful only between a reset call and the stepping calls after it.
        /// </summary>
        static int mlow, mhigh, mcurrent, morig;
        static bool bsup, bstarted;

        /*
         * Evaluates a Lookup_value argument (this is the value that is to be searched for within the given
         * array). If it is an array, it requires that it contain only 1 value (cell). It also needs to convert
         * an cell reference into its corresponding value
         */

        protected bool GetFindKey(EvaluationContext context, Value findKey)
        {
            // Reference and array keys are reduced to a single value and then classified again. So
            // a reference to an error cell reports that error, and a reference to an empty cell
            // becomes 0.
            while (true)
            {
                switch (findKey._valueType)
                {
                    case ValueType.Error:
                        context.Error = findKey._error;
                        return false;

                    case ValueType.Reference3D:
                        context.Error = CalcError.Reference;
                        return false;

                    case ValueType.Empty: // Empty value treated as Zero value
                        findKey.SetValue(0d);
                        return true;

                    case ValueType.Reference:
                    case ValueType.AdjustableReference:
                    case ValueType.ValuesArray:
                        findKey.ReadValueFromNonPrimitive(context, false);
                        continue;

                    case ValueType.MultiReference:
                        context.Error = CalcError.Value;
                        return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Caching is preferred only when the first argument is a spilled-array anchor or a range
        /// reference.
        /// </summary>
        internal override bool IsPreferredCaching(EvaluationContext context)
        {
            var lookupArray = _arguments[0];
            var type = lookupArray._exprType;
            if (type == ExpressionTypes.SpilledAnchor || type == ExpressionTypes.RangeReference) return true;
            else return false;
        }
        #endregion
    }
}
