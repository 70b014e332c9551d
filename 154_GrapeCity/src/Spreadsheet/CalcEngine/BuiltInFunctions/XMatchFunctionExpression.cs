using System;
using GrapeCity.CalcEngine;
using GrapeCity.CalcEngine.BuiltInFunctions;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    /// <summary>
    /// XMATCH(lookup_value, lookup_array, [match_mode], [search_mode]): the 1-based position of the
    /// lookup value in a one-row or one-column array. XLOOKUP derives from it and returns the
    /// matching row or column of its return array (<see cref="Lookup"/>).
    /// match_mode: 0 exact (default), -1 exact or next smaller, 1 exact or next larger, 2 wildcard;
    /// search_mode: 1 first to last (default), -1 last to first, 2 binary search of ascending data,
    /// -2 binary search of descending data. Values of other kinds than the lookup value's are
    /// skipped (numbers, dates and times are one kind).
    /// </summary>
    internal class XMatchFunctionExpression : MatchFunctionExpression
    {
        public XMatchFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            var item = context.AllocValue();
            EvaluateAsMultiCells(context, startIndex, item, rebuild);
            item.AssignValue(context, ref result, true, true);
            context.DeallocValue();
        }

        protected override void EvaluateAsMultiCells(EvaluationContext context, int startIndex, Value result, bool rebuild)
        {
            var count = ExpressionCount;
            int matchMode = 0;
            int searchMode = 1;
            if (count >= 3)
            {
                var item = context.GetValue(startIndex + 2);
                if (item._valueType != ValueType.Missing)
                    matchMode = context.CastToInt(item.GetNumber(context, true));
                if (count >= 4)
                {
                    item = context.GetValue(startIndex + 3);
                    if (item._valueType != ValueType.Missing)
                        searchMode = context.CastToInt(item.GetNumber(context, true));
                }
            }
            if (context.Error != CalcError.None)
                return;
            Lookup(context, context.GetValue(startIndex), context.GetValue(startIndex + 1), null, null, matchMode, searchMode, result);
        }

        /// <summary>
        /// Finds lookupValue in lookupArray. Without a return array the result is the position;
        /// with one, its row (a vertical lookup array) or column at that position, as a reference
        /// when it is one. Not found: ifNotFound when given (not Missing), else #N/A.
        /// </summary>
        private protected void Lookup(EvaluationContext context, Value lookupValue, Value lookupArray, Value returnArray, Value ifNotFound, int matchMode, int searchMode, Value result)
        {
            if (matchMode < -1 || matchMode > 2 || searchMode == 0 || searchMode < -2 || searchMode > 2)
            {
                context.Error = CalcError.Value;
                return;
            }
            if (!GetFindKey(context, lookupValue))
                return;
            switch (lookupArray._valueType)
            {
                case ValueType.Error:
                    context.Error = lookupArray._error;
                    return;
                case ValueType.MultiReference:
                case ValueType.Reference3D:
                    context.Error = CalcError.Value;
                    return;
            }
            int rowCount = lookupArray.GetRowCount(context, true);
            int columnCount = lookupArray.GetColumnCount(context);
            if (rowCount > 1 && columnCount > 1)
            {
                context.Error = CalcError.Value;
                return;
            }
            bool vertical = FindVertical(rowCount, columnCount);
            int length = vertical ? rowCount : columnCount;

            int index = Math.Abs(searchMode) == 2
                ? FindBinary(context, lookupValue, lookupArray, vertical, length, matchMode, searchMode > 0)
                : FindLinear(context, lookupValue, lookupArray, vertical, length, matchMode, searchMode > 0);
            if (context.Error != CalcError.None)
                return;

            if (index < 0)
            {
                if (ifNotFound != null && ifNotFound._valueType != ValueType.Missing)
                    ifNotFound.AssignValue(context, result);
                else
                    context.Error = CalcError.NotAvailable;
                return;
            }
            if (returnArray == null)
            {
                result.SetValue((double)(index + 1));
                return;
            }
            SetReturnItem(context, returnArray, vertical, index, result);
        }

        /// <summary>Row (vertical) or column index of returnArray into result.</summary>
        private static void SetReturnItem(EvaluationContext context, Value returnArray, bool vertical, int index, Value result)
        {
            switch (returnArray._valueType)
            {
                case ValueType.Reference:
                case ValueType.AdjustableReference:
                    if (vertical)
                    {
                        int row = (returnArray._row == -1 ? 0 : returnArray._row) + index;
                        result.SetReference(row, returnArray._column, row, returnArray._column2, returnArray._refSource);
                    }
                    else
                    {
                        int column = (returnArray._column == -1 ? 0 : returnArray._column) + index;
                        result.SetReference(returnArray._row, column, returnArray._row2, column, returnArray._refSource);
                    }
                    return;
                case ValueType.ValuesArray:
                    {
                        int count = vertical ? returnArray.GetColumnCount(context) : returnArray.GetRowCount(context, false);
                        if (count == 1)
                        {
                            returnArray.GetArrayItem(context, vertical ? index : 0, vertical ? 0 : index, result);
                            return;
                        }
                        var source = returnArray._valuesArray;
                        var array = new ArrayConstants(vertical ? 1 : count, vertical ? count : 1);
                        var items = array.GetArrayItems();
                        for (int i = 0; i < count; i++)
                            items[i] = vertical ? source.GetArrayItemRef(index, i) : source.GetArrayItemRef(i, index);
                        result.SetValue(array);
                        return;
                    }
                default:
                    returnArray.AssignValue(context, result);
                    return;
            }
        }

        /// <summary>
        /// The sign of lookup value against item (0 equal); false when they are of different kinds
        /// and so never match.
        /// </summary>
        private static bool TryCompare(EvaluationContext context, Value find, Value item, out int order)
        {
            if (!find_compare_type_valid(find, item))
            {
                order = 0;
                return false;
            }
            order = find.CompareTo(context, (PrimitiveValue)item);
            return true;
        }

        private int FindLinear(EvaluationContext context, Value find, Value data, bool vertical, int length, int matchMode, bool forward)
        {
            WildcardToken[] tokens = null;
            if (matchMode == 2 && find._valueType == ValueType.Text)
            {
                var pattern = find.GetText(context, true);
                if (Wildcard.IsWildcardPattern(pattern))
                    tokens = Wildcard.ParseTokens(pattern, false);
            }
            int start = context.AllocValue(2);
            var item = context.GetValue(start);
            var best = context.GetValue(start + 1);
            int found = -1;
            for (int step = 0; step < length; step++)
            {
                int i = forward ? step : length - 1 - step;
                data.GetArrayItem(context, vertical ? i : 0, vertical ? 0 : i, item, false);
                if (tokens != null)
                {
                    if (item._valueType == ValueType.Text &&
                        Wildcard.IsMatch(tokens, item.GetText(context, true), false, 0, StringComparison.CurrentCultureIgnoreCase))
                    {
                        found = i;
                        break;
                    }
                    continue;
                }
                if (!TryCompare(context, find, item, out int order))
                    continue;
                if (order == 0)
                {
                    found = i;
                    break;
                }
                // -1: the largest item below the key; 1: the smallest item above it.
                if (matchMode == -1 && order > 0 || matchMode == 1 && order < 0)
                {
                    if (found < 0 || item.CompareTo(context, (PrimitiveValue)best) == (matchMode == -1 ? 1 : -1))
                    {
                        found = i;
                        GrapeCity.CalcEngine.Utils.Swap(ref item, ref best);
                    }
                }
            }
            context.DeallocValue(2);
            return found;
        }

        private int FindBinary(EvaluationContext context, Value find, Value data, bool vertical, int length, int matchMode, bool ascending)
        {
            var item = context.AllocValue();
            int low = 0, high = length - 1;
            int smaller = -1, larger = -1, found = -1;
            while (low <= high)
            {
                int middle = (low + high) >> 1;
                data.GetArrayItem(context, vertical ? middle : 0, vertical ? 0 : middle, item, false);
                // An item of another kind is passed over as if it were larger (ascending data).
                if (!TryCompare(context, find, item, out int order))
                    order = -1;
                if (order == 0)
                {
                    found = middle;
                    break;
                }
                if (order > 0)
                {
                    smaller = middle;
                    if (ascending) low = middle + 1; else high = middle - 1;
                }
                else
                {
                    larger = middle;
                    if (ascending) high = middle - 1; else low = middle + 1;
                }
            }
            context.DeallocValue();
            if (found >= 0)
                return found;
            return matchMode == -1 ? smaller : matchMode == 1 ? larger : -1;
        }
    }
}
