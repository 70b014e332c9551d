/*
 * Computes the CORREL spreadsheet function, the Pearson correlation of two equally sized ranges.
 * Both arguments are evaluated and classified as invalid, scalar or range, and unusable inputs
 * give #VALUE!, #REF!, #N/A or #DIV/0!. For two ranges, SpreadsheetBufferLoader streams the values
 * in chunks of up to 8192, twice. The first pass gathers sums, sums of squares and the count, and
 * the second gathers the cross-products about the means. A temporary Value from the context holds
 * the second argument; it is released, and the single-cell flag restored, on every path at LEND.
 */
using GrapeCity.CalcEngine;
using System;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    /// <summary>
    /// Returns the correlation coefficient of the array1 and array2 cell ranges. Use the correlation coefficient to determine the relationship between two properties.
    /// </summary>
    /// <filterpriority>1</filterpriority>
    /// <param name="array1">A range of cells with values.</param>
    /// <param name="array2">A second range of cells with values.</param>
    internal sealed class CorrelFunctionExpression : TwoArgumentsFunctionExpression
    {
        public CorrelFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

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
            // The previous single-cell flag is kept and restored at LEND on every path.
            bool oldSingleCell = context.RequestSingleCellEvaluating();

            // tempValue holds the second argument. result holds the first and, on success, the
            // coefficient; DeallocValue at LEND pairs with this allocation.
            Value tempValue = context.AllocValue();
            if (rebuild)
            {
                FirstArgument.EvaluateRebuild(context, result);
                SecondArgument.EvaluateRebuild(context, tempValue);
            }
            else
            {
                FirstArgument.EvaluateCore(context, result, true);
                SecondArgument.EvaluateCore(context, tempValue, true);
            }

            // type and type2 are 1 for a scalar number, date or time, and 0 for anything else that
            // passes the checks, such as references and arrays.
            int type = 0;
            int type2 = 0;

            switch (((PrimitiveValue)result)._valueType)
            {
                // Text, logical, null and data-column arguments give #VALUE!, a 3D reference gives
                // #REF!, and an error value propagates.
                case ValueType.Null:
                case ValueType.Logical:
                case ValueType.String:
                case ValueType.DataColumn:
                    context.Error = CalcError.Value;
                    goto LEND;
                case ValueType.Reference3D:
                    context.Error = CalcError.Ref;
                    goto LEND;
                case ValueType.Time:
                case ValueType.Number:
                case ValueType.Date:
                    type = 1;
                    break;
                case ValueType.Error:
                    context.Error = ((PrimitiveValue)result)._error;
                    goto LEND;
                default:
                    type = 0;
                    break;
            }
            switch (((PrimitiveValue)tempValue)._valueType)
            {
                case ValueType.Null:
                case ValueType.Logical:
                case ValueType.String:
                case ValueType.DataColumn:
                    context.Error = CalcError.Value;
                    goto LEND;
                case ValueType.Reference3D:
                    context.Error = CalcError.Ref;
                    goto LEND;
                case ValueType.Time:
                case ValueType.Number:
                case ValueType.Date:
                    type2 = 1;
                    break;
                case ValueType.Error:
                    context.Error = ((PrimitiveValue)tempValue)._error;
                    goto LEND;
                default:
                    type2 = 0;
                    break;
            }

            // Two scalars give #DIV/0!. A scalar paired with a range gives #DIV/0! when the range
            // loads exactly one value and #N/A otherwise; a range loading three values gives #N/A.
            if (type == 1)
            {
                if (type2 == 1)
                {
                    context.Error = CalcError.Div0;
                }
                else
                {
                    SpreadsheetBufferLoader tempLoader = new SpreadsheetBufferLoader(tempValue, context, false);
                    if (tempLoader._remainCount == 1)
                        context.Error = CalcError.Div0;
                    else
                        context.Error = CalcError.NA;
                    tempLoader.Dispose();
                }
            }
            else if (type2 == 1)
            {
                SpreadsheetBufferLoader resultLoader = new SpreadsheetBufferLoader(result, context, false);
                if (resultLoader._remainCount == 1)
                    context.Error = CalcError.Div0;
                else
                    context.Error = CalcError.NA;
                resultLoader.Dispose();
            }
            else
            {
                SpreadsheetBufferLoader resultLoader = new SpreadsheetBufferLoader(result, context, false);
                SpreadsheetBufferLoader tempLoader = new SpreadsheetBufferLoader(tempValue, context, false);

                int resultCount = resultLoader._remainCount;
                int tempCount = tempLoader._remainCount;
                // Both ranges must load the same, nonzero number of values, so 3 against 4 gives
                // #N/A.
                if (resultCount != tempCount || resultCount == 0 || tempCount == 0)
                {
                    context.Error = CalcError.NA;
                    resultLoader.Dispose();
                    tempLoader.Dispose();
                }
                else
                {

                    // val and tempVal are the sums of x and y, and sumSqrx and sumSqry are their
                    // sums of squares. firstX, firstY, sameX and sameY record whether a series is
                    // constant.
                    double val = 0;
                    double tempVal = 0;
                    double sumSqrx = 0;
                    double sumSqry = 0;
                    double covQDouble = 0;
                    double realCount = 0;
                    double firstX = 0;
                    double firstY = 0;
                    bool sameX = true;
                    bool sameY = true;
                    do
                    {
                        //Fetch 1 array of double values.
                        resultLoader.FetchValues(result, context);
                        tempLoader.FetchValues(tempValue, context);
                        // A fetch error stops the calculation after both loaders are disposed.
                        if (context.Error != CalcError.None)
                        {
                            resultLoader.Dispose();
                            tempLoader.Dispose();
                            goto LEND;
                        }
                        // The chunk size is FetchCount modulo 8192, with 0 read as a full chunk:
                        // 8192 gives 8192 and 1808 gives 1808.
                        int loadCount = resultLoader.FetchCount % 8192;
                        loadCount = loadCount == 0 ? 8192 : loadCount;
                        //Iterate the double values and accumulate the sums.
                        for (int i = 0; i < loadCount; i++)
                        {
                            // A pair is dropped when either value is infinite. It adds to no sum
                            // and not to realCount, so both series stay aligned by position.
                            if (!double.IsInfinity(resultLoader.NumberBufferArray[i]) &&
                                !double.IsInfinity(tempLoader.NumberBufferArray[i]))
                            {
                                double tempres = resultLoader.NumberBufferArray[i];
                                double temptem = tempLoader.NumberBufferArray[i];
                                val += tempres;
                                tempVal += temptem;
                                sumSqrx += tempres * tempres;
                                sumSqry += temptem * temptem;
                                if (realCount == 0)
                                {
                                    firstX = tempres;
                                    firstY = temptem;
                                }
                                else
                                {
                                    if (tempres != firstX)
                                        sameX = false;
                                    if (temptem != firstY)
                                        sameY = false;
                                }
                                realCount++;
                            }
                        }
                    } while (resultLoader._remainCount > 0);
                    // At least two used pairs are needed, because the n-1 divisor below would
                    // otherwise be zero.
                    if (realCount <= 1)
                    {
                        context.Error = CalcError.Div0;
                        resultLoader.Dispose();
                        tempLoader.Dispose();
                    }
                    else
                    {
                        var meanVal = val / realCount;
                        var meanTempVal = tempVal / realCount;
                        // sigmaX and sigmaY are sample standard deviations from the sums,
                        // sqrt((n*Σx² - (Σx)²) / (n(n-1))). For x = 1,2,3 this is (3*14 - 36)/6 =
                        // 1, so sigmaX = 1.
                        var covQ = realCount * (realCount - 1);
                        var sigmaX = Math.Sqrt((realCount * sumSqrx - val * val) / covQ);
                        var sigmaY = Math.Sqrt((realCount * sumSqry - tempVal * tempVal) / covQ);

                        // sameX and sameY detect a constant series by exact comparison,
                        // independent of rounding in the sigma formula; any of these cases makes
                        // the coefficient undefined.
                        if (sameX || sameY || sigmaX == 0.0 || sigmaY == 0.0)
                        {
                            context.Error = CalcError.Div0;
                            resultLoader.Dispose();
                            tempLoader.Dispose();
                        }
                        else
                        {
                            resultLoader.Dispose();
                            tempLoader.Dispose();

                            // The first pass drained the loaders, so fresh ones stream the same
                            // values again for the second pass.
                            resultLoader = new SpreadsheetBufferLoader(result, context, false);
                            tempLoader = new SpreadsheetBufferLoader(tempValue, context, false);
                            do
                            {
                                resultLoader.FetchValues(result, context);
                                tempLoader.FetchValues(tempValue, context);
                                int loadCount = resultLoader.FetchCount % 8192;
                                loadCount = loadCount == 0 ? 8192 : loadCount;
                                for (int j = 0; j < loadCount; j++)
                                {
                                    if (!double.IsInfinity(resultLoader.NumberBufferArray[j]) &&
                                        !double.IsInfinity(tempLoader.NumberBufferArray[j]))
                                    {
                                        double num7 = resultLoader.NumberBufferArray[j];
                                        double num8 = tempLoader.NumberBufferArray[j];
                                        // Accumulates Σ(x - mean x)(y - mean y) over the same
                                        // pairs the first pass used. For x = 1,2,3 and y = 2,4,6
                                        // this is 2 + 0 + 2 = 4.
                                        covQDouble += (num7 - meanVal) * (num8 - meanTempVal);
                                    }
                                }
                            } while (resultLoader._remainCount > 0);
                            // Fetch errors in this pass are only noticed here. The coefficient is
                            // cov / ((n-1)*sigmaX*sigmaY), which gives 4 / (2*1*2) = 1 for the
                            // series above.
                            if (context.Error == CalcError.None)
                            {
                                ((PrimitiveValue)result).SetValue(context, covQDouble / ((realCount - 1) * sigmaX * sigmaY));
                            }
                            resultLoader.Dispose();
                            tempLoader.Dispose();
                        }
                    }

                }
            }
        // Every path joins here to release the temporary value and restore the single-cell flag.
        LEND:
            context.DeallocValue();
            context._isCalculatingSingleCellFormula = oldSingleCell;
        }

        /// <summary>
        /// Both hooks answer false for every argument index, so neither argument is wrapped by a
        /// single function or implicitly intersected as far as these hooks decide.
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
