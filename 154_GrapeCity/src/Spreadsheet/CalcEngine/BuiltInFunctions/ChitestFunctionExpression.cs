/*
 * Implements the chi-squared test over an actual range and an expected range. Both arguments are
 * evaluated whole, with spilling allowed and no implicit intersection, and then streamed in
 * numeric chunks through SpreadsheetBufferLoader. The code sums (actual − expected)² / expected
 * over the entries. Degrees of freedom come from the shape of the first argument. The result is
 * context.Chidist of the sum and that count. The per-cell multi-cell path instead treats each
 * operand pair as a statistic and a degrees-of-freedom value.
 */
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    internal sealed class ChitestFunctionExpression : TwoArgumentsFunctionExpression
    {
        #region ctor
        public ChitestFunctionExpression(Function function, Expression[] args)
            : base(function, args)
        {
        }

        #endregion ctor

        /// <summary>
        /// Normal evaluation and rebuild share one body; the flag only chooses between EvaluateCore
        /// and EvaluateRebuild for the two arguments.
        /// </summary>
        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            EvaluateCoreInternal(context, result, false);
        }

        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            EvaluateCoreInternal(context, result, true);
        }

        private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
        {
            // Single-cell evaluation is requested for the duration and the previous flag is
            // restored at the end. The scratch value from AllocValue is returned by the matching
            // DeallocValue, so the two calls must stay paired on this path.
            bool wasSingleEvaluation = context.RequestSingleCellEvaluating();
            Value value2 = context.AllocValue();
            if (rebuild)
            {
                FirstArgument.EvaluateRebuild(context, result);
                SecondArgument.EvaluateRebuild(context, value2);
            }
            else
            {
                FirstArgument.EvaluateCore(context, result, true);
                SecondArgument.EvaluateCore(context, value2, true);
            }

            // The first argument is evaluated into result itself, so result holds the actual data
            // until CalculateChiTest overwrites it with the probability.
            CalculateChiTest(context, result, value2);

            context.DeallocValue();
            context._isCalculatingSingleCellFormula = wasSingleEvaluation;
        }

        private void CalculateChiTest(EvaluationContext context, Value result, Value value2)
        {
            // A flag becomes 1 when that argument is a lone number or date, which later yields
            // #N/A. Text, Empty, Logical and MultiReference operands give #VALUE!, an out-of-range
            // reference gives #REF!, and an error passes through.
            int isNumberOrLogicalOrText1 = 0;
            int isNumberOrLogicalOrText2 = 0;

            switch (((PrimitiveValue)result)._valueType)
            {
                case ValueType.Number:
                case ValueType.DateTime:
                    isNumberOrLogicalOrText1 = 1;
                    break;
                case ValueType.Text:
                case ValueType.Empty:
                case ValueType.Logical:
                case ValueType.MultiReference:
                    context.Error = CalcError.Value;
                    return;
                case ValueType.ReferenceOutOfRange:
                    context.Error = CalcError.Reference;
                    return;
                case ValueType.Error:
                    context.Error = ((PrimitiveValue)result)._error;
                    return;
                default:
                    isNumberOrLogicalOrText1 = 0;
                    break;
            }

            switch(((PrimitiveValue)value2)._valueType)
            {
                case ValueType.Number:
                case ValueType.DateTime:
                    isNumberOrLogicalOrText2 = 1;
                    break;
                case ValueType.Text:
                case ValueType.Empty:
                case ValueType.Logical:
                case ValueType.MultiReference:
                    context.Error = CalcError.Value;
                    return;
                case ValueType.ReferenceOutOfRange:
                    context.Error = CalcError.Reference;
                    return;
                case ValueType.Error:
                    context.Error = ((PrimitiveValue)value2)._error;
                    return;
                default:
                    isNumberOrLogicalOrText2 = 0;
                    break;
            }

            // The range shape is taken from the first argument only. Kinds other than arrays and
            // references count as 1×1, which later gives #N/A.
            int rowCount_result;
            int columnCount_result;
            switch (((PrimitiveValue)result)._valueType)
            {
                case ValueType.ValuesArray:
                case ValueType.Reference:
                case ValueType.ReferenceWithOffset:
                    rowCount_result = result.GetRowCount(context, false);
                    columnCount_result = result.GetColumnCount(context);
                    break;

                default:
                    rowCount_result = 1;
                    columnCount_result = 1;
                    break;
            }

            if (isNumberOrLogicalOrText1 == 1 || isNumberOrLogicalOrText2 == 1)
            {
                context.Error = CalcError.NotApplicable;
            }
            else
            {
                SpreadsheetBufferLoader spreadsheetLoader1 = new SpreadsheetBufferLoader(result, context, false);
                SpreadsheetBufferLoader spreadsheetLoader2 = new SpreadsheetBufferLoader(value2, context, false);

                // Both loaders must have the same nonzero number of values, so 6 actual against 4
                // expected gives #N/A. This branch disposes the loaders; the other exits only
                // release interned strings when a data source is in use.
                int loaderRemainCount1 = spreadsheetLoader1._remainCount;
                int loaderRemainCount2 = spreadsheetLoader2._remainCount;
                if (loaderRemainCount1 != loaderRemainCount2 || loaderRemainCount1 == 0 || loaderRemainCount2 == 0)
                {
                    context.Error = CalcError.NotApplicable;
                    spreadsheetLoader1.Dispose();
                    spreadsheetLoader2.Dispose();
                }
                else
                {
                    bool flag1 = false;
                    double num1 = 0.0;
                    do
                    {
                        // Each pass fetches the next chunk from both loaders in step, and any
                        // error raised while fetching ends the calculation.
                        spreadsheetLoader1.FetchValues(result, context);
                        spreadsheetLoader2.FetchValues(value2, context);
                        if (context.Error != 0)
                        {
                            if (spreadsheetLoader1._isUsingDataSource)
                            {
                                spreadsheetLoader1.ReleaseInternedStrings();
                                spreadsheetLoader2.ReleaseInternedStrings();
                            }
                            return;
                        }
                        else
                        {
                            int fetchValue = spreadsheetLoader1.FetchCount;
                            if (fetchValue != 0)
                            {
                                // Reduces FetchCount to the size of the current chunk, from 1 to
                                // 8192. For example, 10000 gives 1808 and 8192 stays 8192, while 0
                                // is left as 0.
                                fetchValue = fetchValue % 8192;
                                if (fetchValue == 0)
                                    fetchValue = 8192;
                            }

                            double[] internedDoubleBufferArray1 = spreadsheetLoader1.NumberBufferArray;
                            double[] internedDoubleBufferArray2 = spreadsheetLoader2.NumberBufferArray;
                            // A chunk holding a single pair cannot form a test: it gives #VALUE!
                            // if either value is infinite and #N/A otherwise.
                            if (fetchValue == 1)
                            {
                                if (double.IsInfinity(internedDoubleBufferArray1[0]) ||
                                    double.IsInfinity(internedDoubleBufferArray2[0]))
                                    context.Error = CalcError.Value;
                                else
                                    context.Error = CalcError.NotApplicable;
                                if (spreadsheetLoader1._isUsingDataSource)
                                {
                                    spreadsheetLoader1.ReleaseInternedStrings();
                                    spreadsheetLoader2.ReleaseInternedStrings();
                                }
                                return;
                            }
                            else
                            {
                                for (int index = 0; index < fetchValue; ++index)
                                {
                                    // Pairs where either side is infinite are skipped. An expected
                                    // value of zero among the kept pairs stops everything with
                                    // #DIV/0!.
                                    if (!double.IsInfinity(internedDoubleBufferArray1[index]) &&
                                        !double.IsInfinity(internedDoubleBufferArray2[index]))
                                    {
                                        double num2 = spreadsheetLoader1.NumberBufferArray[index];
                                        double num3 = spreadsheetLoader2.NumberBufferArray[index];
                                        if (num3 == 0.0)
                                        {
                                            context.Error = CalcError.DivideByZero;
                                            if (spreadsheetLoader1._isUsingDataSource)
                                            {
                                                spreadsheetLoader1.ReleaseInternedStrings();
                                                spreadsheetLoader2.ReleaseInternedStrings();
                                            }
                                            return;
                                        }
                                        else
                                        {
                                            // Adds one term to the chi-squared statistic, for
                                            // example actual 12 and expected 10 add (2 × 2) / 10 =
                                            // 0.4. flag1 records that at least one pair counted.
                                            num1 += (num2 - num3) * (num2 - num3) / num3;
                                            flag1 = true;
                                        }
                                    }
                                }

                                // Once the last chunk is consumed, a statistic with no counted
                                // pairs gives #DIV/0!. Otherwise the degrees of freedom are
                                // derived and the probability is written.
                                if (spreadsheetLoader1._remainCount <= 0)
                                {
                                    if (!flag1)
                                    {
                                        context.Error = CalcError.DivideByZero;
                                        if (spreadsheetLoader1._isUsingDataSource)
                                        {
                                            spreadsheetLoader1.ReleaseInternedStrings();
                                            spreadsheetLoader2.ReleaseInternedStrings();
                                        }
                                    }
                                    else
                                    {
                                        int num2;
                                        // Degrees of freedom: 3×2 gives (3−1)(2−1) = 2, a 5×1
                                        // column gives 4, and a 1×4 row gives 3. A 1×1 shape has
                                        // none and gives #N/A.
                                        if (rowCount_result > 1 && columnCount_result > 1)
                                            num2 = (rowCount_result - 1) * (columnCount_result - 1);
                                        else if (rowCount_result > 1 && columnCount_result == 1)
                                            num2 = rowCount_result - 1;
                                        else if (rowCount_result == 1 && columnCount_result > 1)
                                            num2 = columnCount_result - 1;
                                        else
                                        {
                                            context.Error = CalcError.NotApplicable;
                                            if (spreadsheetLoader1._isUsingDataSource)
                                            {
                                                spreadsheetLoader1.ReleaseInternedStrings();
                                                spreadsheetLoader2.ReleaseInternedStrings();
                                            }
                                            return;
                                        }

                                        // The probability is written only if no error was set
                                        // while the chunks were processed; the degrees of freedom
                                        // go through CastToLong.
                                        if (context.Error == 0)
                                            ((PrimitiveValue)result).SetValue(context.Chidist(num1, context.CastToLong(num2)));
                                        if (spreadsheetLoader1._isUsingDataSource)
                                        {
                                            spreadsheetLoader1.ReleaseInternedStrings();
                                            spreadsheetLoader2.ReleaseInternedStrings();
                                        }
                                        return;
                                    }
                                }
                            }
                        }
                    } while (spreadsheetLoader1._remainCount > 0);
                }
            }
        }

        /// <summary>
        /// The per-cell path reads each operand as a number, converting as allowed, and passes them
        /// as statistic and degrees of freedom straight to Chidist without any range handling.
        /// </summary>
        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
        {
            double x = ((PrimitiveValue)operand1).GetNumber(context, true);
            double y = ((PrimitiveValue)operand2).GetNumber(context, true);

            result.SetValue(context.Chidist(x, context.CastToLong(y)));
        }

        /// <summary>
        /// Returning false here and for implicit intersection keeps both arguments as full ranges
        /// or arrays, which the chunked summation needs.
        /// </summary>
        internal override bool ShouldWrapBySingleFunction(int expressionIndex)
        {
            return false;
        }

        internal override bool IsAppliedImplicitIntersection(int expressionIndex)
        {
            return false;
        }
    }
}
