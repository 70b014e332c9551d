/*
 * Computes the standard error of the predicted y values in a linear regression, taking the first
 * argument as the y values and the second as the x values. Both arguments are evaluated and
 * classified by value type, and scalar or invalid arguments become errors before any data is read.
 * When both are ranges or arrays, two SpreadsheetBufferLoader instances stream their numbers in
 * matching chunks. The running sums are gathered pair by pair, and the closed-form formula gives
 * the result. The first argument borrows a context value slot and the second reuses the result
 * value, so the shared exit label releases the slot and restores the single-cell flag.
 */
using System;
using GrapeCity.CalcEngine;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    internal class StEyxFunctionExpression : TwoArgumentsFunctionExpression
    {
        /// <summary>
        /// Size of one fetched chunk; the number of valid entries in the current chunk is derived
        /// modulo this value.
        /// </summary>
        private const int BufferSize = 8192;

        public StEyxFunctionExpression(Function function, Expression[] args) : base(function, args) { }

        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            // Normal evaluation and rebuild share one body; only the way the two arguments are
            // evaluated differs.
            EvaluateCoreInternal(context, result, false);
        }

        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            EvaluateCoreInternal(context, result, true);
        }

        private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
        {
            // The value returned here is kept so the flag can be restored at early_termination on
            // every exit path.
            var isCalculatingSingleCellFormula = context.RequestSingleCellEvaluating();
            Value firstArgValue = context.AllocValue();
            // The result value doubles as storage for the second argument, so only one extra slot
            // is taken; it receives a number only when a numeric result is produced.
            Value secondArgValue = result;
            if (rebuild)
            {
                FirstArgument.EvaluateRebuild(context, firstArgValue);
                SecondArgument.EvaluateRebuild(context, secondArgValue);
            }
            else
            {
                FirstArgument.EvaluateCore(context, firstArgValue, true);
                SecondArgument.EvaluateCore(context, secondArgValue, true);
            }
            // 1 marks a single numeric argument, 0 a range or array whose values will be streamed.
            int firstArrayValue = 0;
            int secondArrayValue = 0;
            // Nulls, logicals, text and multi-area ranges give #VALUE!, optimizable ranges give
            // #REF!, and an error argument propagates its own error.
            switch (((PrimitiveValue)firstArgValue)._valueType)
            {
                case ValueType.Null:
                case ValueType.Logical:
                case ValueType.StringConstant:
                case ValueType.MultiRange:
                    context.Error = CalcError.Value;
                    goto early_termination;
                case ValueType.OptimizableRange:
                    context.Error = CalcError.Ref;
                    goto early_termination;
                case ValueType.Number:
                case ValueType.DateTime:
                case ValueType.TimeSpan:
                    firstArrayValue = 1;
                    break;
                case ValueType.Error:
                    context.Error = ((PrimitiveValue)firstArgValue)._error;
                    goto early_termination;
                // Any other type, such as a reference or array, is treated as a set of values.
                default:
                    firstArrayValue = 0;
                    break;
            }
            switch (((PrimitiveValue)secondArgValue)._valueType)
            {
                case ValueType.Null:
                case ValueType.Logical:
                case ValueType.StringConstant:
                case ValueType.MultiRange:
                    context.Error = CalcError.Value;
                    goto early_termination;
                case ValueType.OptimizableRange:
                    context.Error = CalcError.Ref;
                    goto early_termination;
                case ValueType.Number:
                case ValueType.DateTime:
                case ValueType.TimeSpan:
                    secondArrayValue = 1;
                    break;
                case ValueType.Error:
                    context.Error = ((PrimitiveValue)secondArgValue)._error;
                    goto early_termination;
                default:
                    secondArrayValue = 0;
                    break;
            }

            // A single number on either side never gives a usable regression: the result is
            // #DIV/0! when the other side is also one value (a number or a 1x1 range), and #N/A
            // when the other side holds more cells.
            if (secondArrayValue == 1)
            {
                if (firstArrayValue == 1)
                {
                    context.Error = CalcError.Div0;
                }
                else if (firstArgValue.GetRowCount(context, false) != 1 ||
                        firstArgValue.GetColumnCount(context) != 1)
                {
                    context.Error = CalcError.NA;
                }
                else
                {
                    context.Error = CalcError.Div0;
                }
            }
            else if (firstArrayValue == 1)
            {
                if (secondArgValue.GetRowCount(context, false) != 1 ||
                        secondArgValue.GetColumnCount(context) != 1)
                {
                    context.Error = CalcError.NA;
                }
                else
                {
                    context.Error = CalcError.Div0;
                }
            }
            else
            {
                // normal values
                var firstArgLoader = new SpreadsheetBufferLoader(firstArgValue, context, false);
                var secondArgLoader = new SpreadsheetBufferLoader(secondArgValue, context, false);

                int firstRemainCount = firstArgLoader._remainCount;
                int secondRemainCount = secondArgLoader._remainCount;
                // Both sets must hold the same nonzero number of cells; for example, a 3-cell y
                // range against a 4-cell x range gives #N/A.
                if ((firstRemainCount != secondRemainCount) ||
                    firstRemainCount == 0 || secondRemainCount == 0)
                {
                    context.Error = CalcError.NA;
                    firstArgLoader.Dispose();
                    secondArgLoader.Dispose();
                }
                else
                {
                    double firstResult, secondResult;
                    double firstResultSum = 0, firstResultSquareSum = 0,
                        secondResultSum = 0, secondResultSquareSum = 0, productSum = 0;
                    int n = 0;
                    // Each pass fetches one chunk from both loaders in step, so index i refers to
                    // the same position in both ranges.
                    while (true)
                    {
                        firstArgLoader.FetchValues(firstArgValue, context);
                        secondArgLoader.FetchValues(secondArgValue, context);

                        // An error raised while fetching ends the evaluation after both loaders
                        // are released.
                        if (context.Error != CalcError.None)
                        {
                            firstArgLoader.Dispose();
                            secondArgLoader.Dispose();
                            goto early_termination;
                        }
                        // do calculating...
                        int fetchCount = firstArgLoader.FetchCount % BufferSize;
                        fetchCount = fetchCount == 0 ? BufferSize : fetchCount;
                        for (int i = 0; i < fetchCount; i++)
                        {
                            // Despite the names, secondResult holds the y value from the first
                            // argument and firstResult the x value from the second; a pair is
                            // skipped when either value is infinite, so both sets drop the same
                            // positions and n counts only complete pairs.
                            secondResult = firstArgLoader.NumberBufferArray[i];

                            if (Double.IsInfinity(secondResult))
                                continue;

                            firstResult = secondArgLoader.NumberBufferArray[i];
                            if (Double.IsInfinity(firstResult))
                                continue;

                            // firstResultSum and secondResultSquareSum accumulate the y values and
                            // their squares; secondResultSum and firstResultSquareSum accumulate
                            // the x values and their squares.
                            firstResultSum += secondResult;
                            secondResultSquareSum += secondResult * secondResult;
                           
                            secondResultSum += firstResult;
                            firstResultSquareSum += firstResult * firstResult;

                            productSum += (firstResult * secondResult);

                            n++;
                        }
                        // The loop ends once the first loader has nothing left; the equal counts
                        // checked above keep the second loader in step.
                        if (firstArgLoader._remainCount <= 0)
                            break;
                    }

                    // #DIV/0! when n is 0 or 2 or the x values have no spread (n = 1 gives x*x -
                    // x*x = 0). Otherwise the result is sqrt((nΣy² − (Σy)² − (nΣxy − ΣxΣy)²/(nΣx²
                    // − (Σx)²)) / (n(n−2))). For y = 1,2,4 and x = 1,2,3, the terms are 63 − 49 =
                    // 14, 51 − 42 = 9 and 42 − 36 = 6. That gives 81/6 = 13.5 and sqrt(0.5/3) ≈
                    // 0.408.
                    if (((n * (n - 2)) == 0) || ((n * firstResultSquareSum - secondResultSum * secondResultSum) == 0))
                    {
                        context.Error = CalcError.Div0;
                        firstArgLoader.Dispose();
                        secondArgLoader.Dispose();
                    }
                    else
                    {
                        ((PrimitiveValue)result).SetValue(context, Math.Sqrt(
                            (n * secondResultSquareSum - firstResultSum * firstResultSum -
                            (n * productSum - secondResultSum * firstResultSum) * (n * productSum - secondResultSum * firstResultSum) /
                            (n * firstResultSquareSum - secondResultSum * secondResultSum))
                            / ((double)n * (n - 2))));
                        firstArgLoader.Dispose();
                        secondArgLoader.Dispose();
                    }
                }

            }

        // Every path, including the error paths, arrives here to free the slot taken for the first
        // argument and restore the single-cell flag.
        early_termination:
            context.DeallocValue();
            context._isCalculatingSingleCellFormula = isCalculatingSingleCellFormula;
        }

        /// <summary>
        /// Neither argument is wrapped by a single-value function or reduced by implicit
        /// intersection, so whole ranges reach the evaluation.
        /// </summary>
        internal override bool ShouldWrapBySingleFunction(int expressionIndex) => false;

        internal override bool IsAppliedImplicitIntersection(int expressionIndex) => false;
    }
}
