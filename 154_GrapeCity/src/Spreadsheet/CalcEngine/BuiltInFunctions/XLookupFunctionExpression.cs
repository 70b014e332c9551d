/*
 * Evaluates XLOOKUP through the Lookup routine inherited from the XMatch expression. Validation
 * rejects a two-dimensional lookup array, or a return array whose length along the lookup
 * direction differs. Result dimensions come from the lookup value and the optional arguments, not
 * from the two arrays. Evaluation reads the optional arguments by position and runs Lookup. For
 * multi-cell results, a reference whose row or column is -1 gets concrete bounds before being
 * copied into the cell value.
 */
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    internal sealed class XLookupFunctionExpression : XMatchFunctionExpression
    {
        public XLookupFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        private protected override bool IsValidArguments(EvaluationContext context, int startIndex)
        {
            // A lookup argument that is not an array, reference or range counts as 1x1. One with
            // more than one row and more than one column fails with CalcError.Value.
            int rowCount = 1, columnCount = 1;
            var lookupArrayValue = context.GetValue(startIndex + 1);
            switch (lookupArrayValue._valueType)
            {
                case ValueType.XArray:
                case ValueType.Reference:
                case ValueType.Range:
                    {
                        columnCount = lookupArrayValue.GetColumnCount(context);
                        rowCount = lookupArrayValue.GetRowCount(context, false);
                        if (columnCount > 1 && rowCount > 1)
                        {
                            context.Error = CalcError.Value;
                            return false;
                        }
                        break;
                    }
            }

            // A 1x1 lookup array skips the return check. Otherwise a row lookup needs equal column
            // counts and a column lookup needs equal row counts. For a 10x1 lookup, a 10x2 return
            // passes and a 9x1 return fails with CalcError.Value.
            if (rowCount != 1 || columnCount != 1)
            {
                var returnArray = context.GetValue(startIndex + 2);
                int rowCount2, columnCount2;
                switch (returnArray._valueType)
                {
                    case ValueType.XArray:
                    case ValueType.Reference:
                    case ValueType.Range:
                        rowCount2 = returnArray.GetRowCount(context, false);
                        columnCount2 = returnArray.GetColumnCount(context);
                        break;
                    default:
                        rowCount2 = 1;
                        columnCount2 = 1;
                        break;
                }

                if (rowCount == 1)
                {
                    if (columnCount2 != columnCount)
                    {
                        context.Error = CalcError.Value;
                        return false;
                    }
                }
                else if (rowCount2 != rowCount)
                {
                    context.Error = CalcError.Value;
                    return false;
                }
            }

            return true;
        }

        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
        {
            // The lookup and return arrays (indices 1 and 2) are never reduced to a single cell.
            return expressionIndex != 1 && expressionIndex != 2;
        }

        private protected override void UpdateArrayDimensions(EvaluationContext context, Arguments arguments, Value[] contextValues, int startIndex, int expressionCount, ref int rowCount, ref int columnCount)
        {
            // The cases fall through, so six arguments fold in indices 5, 4 and 3. Fewer than four
            // leave only index 0, and indices 1 and 2 never change the size.
            _arguments[0].UpdateArrayDimensions(context, ref rowCount, ref columnCount, contextValues[startIndex]);
            switch (expressionCount)
            {
                case 6:
                    _arguments[5].UpdateArrayDimensions(context, ref rowCount, ref columnCount, contextValues[startIndex + 5]);
                    goto case 5;
                case 5:
                    _arguments[4].UpdateArrayDimensions(context, ref rowCount, ref columnCount, contextValues[startIndex + 4]);
                    goto case 4;
                case 4:
                    _arguments[3].UpdateArrayDimensions(context, ref rowCount, ref columnCount, contextValues[startIndex + 3]);
                    break;
            }
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            var item = context.AllocValue();
            EvaluateAsMultiCells(context, startIndex, item, rebuild);
            switch (item._valueType)
            {
                case ValueType.Reference:
                case ValueType.Range:
                    // A row of -1 becomes rows 0 to the source's RowCount, and a column of -1 is
                    // handled the same way.
                    if (item._row == -1)
                    {
                        item._row = 0;
                        item._row2 = item.GetReferenceSource(context, 0).RowCount;
                    }

                    if (item._column == -1)
                    {
                        item._column = 0;
                        item._column2 = item.GetReferenceSource(context, 0).ColumnCount;
                    }

                    break;
            }

            item.AssignValue(context, ref result, true, true);
            context.DeallocValue();
        }

        protected override void EvaluateAsMultiCells(EvaluationContext context, int startIndex, Value result, bool rebuild)
        {
            var count = ExpressionCount;
            int nextIfNotFound;
            int matchMode;
            Value returnArray;
            // The fourth argument is passed as returnArray, or null when absent. The fifth is cast
            // to int as nextIfNotFound, default 0. The sixth becomes matchMode, defaulting to 1
            // when absent or Missing.
            if (count >= 4) // XLOOKUP(lookupValue,lookupArray,returnArray,[if_not_found],[match_mode],[search_mode])
            {
                returnArray = context.GetValue(startIndex + 3);
                if (count >= 5)
                {
                    var number = context.GetValue(startIndex + 4).GetNumber(context, true);
                    nextIfNotFound = context.CastToInt(number);
                    if (count >= 6)
                    {
                        var item = context.GetValue(startIndex + 5);
                        matchMode = item._valueType != ValueType.Missing ? context.CastToInt(item.GetNumber(context, true)) : 1;
                    }
                    else
                        matchMode = 1;
                }
                else
                {
                    nextIfNotFound = 0;
                    matchMode = 1;
                }
            }
            else
            {
                returnArray = null;
                nextIfNotFound = 0;
                matchMode = 1;
            }

            Lookup(context, context.GetValue(startIndex), context.GetValue(startIndex + 1), context.GetValue(startIndex + 2), returnArray, nextIfNotFound, matchMode, result);
        }
    }
}
