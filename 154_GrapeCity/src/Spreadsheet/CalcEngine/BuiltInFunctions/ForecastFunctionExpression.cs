/*
 * Implements a linear-forecast function: it fits a least-squares line through paired numbers from
 * arguments 1 and 2, then evaluates that line at argument 0. EvaluateCore and EvaluateRebuild both
 * go through EvaluateCoreInternal. That method reserves three value slots and calls
 * EvaluateForecast, which checks the argument types, streams both series in chunks through
 * SpreadsheetBufferLoader, and builds the result. When argument 0 is evaluated cell by cell, it
 * produces an array of the same shape.
 */
using GrapeCity.CalcEngine;
using System;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    internal sealed class ForecastFunctionExpression : ThreeArgumentsFunctionExpression
    {
        public ForecastFunctionExpression(Function function, Expression[] args)
            : base(function, args)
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
            // EvaluateForecast sets the single-cell flag to true for the later arguments, so this
            // flag is captured before that happens and restored afterwards.
            bool sourceSingleCellsEvaluating = context.IsCalculatingArrayFormula && context.RequestSingleCellEvaluating();
            const int evalValueCount = 3;
            // The three slots hold arguments 0, 1 and 2 at valuesIndex, +1 and +2. Releasing them
            // after the call means that every early return inside EvaluateForecast still frees
            // them.
            int valuesIndex = context.AllocValue(evalValueCount);

            EvaluateForecast(context, result, rebuild, valuesIndex);

            context.DeallocValue(3);
            context._isCalculatingSingleCellFormula = sourceSingleCellsEvaluating;
        }

        /// <summary>
        /// In rebuild mode, every early-exit path still rebuilds the second and third arguments, so
        /// all sub-expressions are visited even when the result is already an error.
        /// </summary>
        private void EvaluateForecast(EvaluationContext context, Value result, bool rebuild, int valuesIndex)
        {
            var arg1 = context.GetValue(valuesIndex);
            if (rebuild)
            {
                FirstArgument.EvaluateRebuild(context, arg1);
            }
            else
            {
                FirstArgument.EvaluateCore(context, arg1, true);
            }

            switch (arg1._valueType)
            {
                case ValueType.Error:
                    context.Error = ((PrimitiveValue)arg1)._error;
                    if (rebuild)
                    {
                        SecondArgument.EvaluateRebuild(context, arg1);
                        ThirdArgument.EvaluateRebuild(context, arg1);
                    }
                    return;

                case ValueType.Text:
                    // Text in argument 0 is coerced to a number here; if that fails, the
                    // coercion's error stands and evaluation stops.
                    double y = arg1.GetNumber(context, true);
                    if (context.Error != CalcError.None)
                    {
                        if (rebuild)
                        {
                            SecondArgument.EvaluateRebuild(context, arg1);
                            ThirdArgument.EvaluateRebuild(context, arg1);
                        }
                        return;
                    }
                    arg1.SetValue(y);
                    break;

                default:
                    // Multi-area and 3D references cannot act as the point to forecast, so they
                    // fail with InvalidOperation.
                    if (arg1._valueType == ValueType.MultiReference || arg1._valueType == ValueType.Reference3D)
                    {
                        context.Error = CalcError.InvalidOperation;
                        if (rebuild)
                        {
                            SecondArgument.EvaluateRebuild(context, arg1);
                            ThirdArgument.EvaluateRebuild(context, arg1);
                        }
                        return;
                    }

                    break;
            }
            this.IsRequiredSingleCell(context, this.FirstArgument, 0, valuesIndex);
            context._isCalculatingSingleCellFormula = true;

            var arg2 = context.GetValue(valuesIndex + 1);
            var arg3 = context.GetValue(valuesIndex + 2);
            if (rebuild)
            {
                SecondArgument.EvaluateRebuild(context, arg2);
                ThirdArgument.EvaluateRebuild(context, arg3);
            }
            else
            {
                SecondArgument.EvaluateCore(context, arg2, true);
                ThirdArgument.EvaluateCore(context, arg3, true);
            }

            // These flags mark a scalar number as opposed to an array or range. In the
            // range-and-range branch, arg2Flg then starts at 0 and is reused as the count of
            // accepted pairs.
            int arg2Flg = 0, arg3Flg = 0;
            switch (arg2._valueType)
            {
                // Arguments 1 and 2 must be arrays or ranges; blanks, logicals, text and
                // multi-area references fail with InvalidOperation, and 3D references give #NAME?.
                case ValueType.Empty:
                case ValueType.Logical:
                case ValueType.Text:
                case ValueType.MultiReference:
                    context.Error = CalcError.InvalidOperation;
                    return;

                case ValueType.Reference3D:
                    context.Error = CalcError.Name; // #NAME?
                    return;

                case ValueType.Number:
                    arg2Flg = 1;
                    break;

                case ValueType.Error:
                    context.Error = ((PrimitiveValue)arg2)._error;
                    return;

                default:
                    // array and range
                    arg2Flg = 0;
                    break;
            }

            switch (((PrimitiveValue)arg3)._valueType)
            {
                case ValueType.Empty:
                case ValueType.Logical:
                case ValueType.Text:
                case ValueType.MultiReference:
                    context.Error = CalcError.InvalidOperation;
                    return;

                case ValueType.Reference3D:
                    context.Error = CalcError.Name; // #NAME?
                    return;

                case ValueType.Number:
                    arg3Flg = 1;
                    break;

                case ValueType.Error:
                    context.Error = ((PrimitiveValue)arg3)._error;
                    return;

                default:
                    arg3Flg = 0;
                    break;

            }

            // If either series is a plain number, no regression is attempted. Two numbers, or a
            // number in argument 2 only, give CalcError.NA; a number in argument 1 only gives
            // CalcError.NotAvailable.
            if (arg2Flg == 1)
            {
                if (arg3Flg == 1)
                {
                    context.Error = CalcError.NA;
                }
                else
                {
                    context.Error = CalcError.NotAvailable;
                }
            }
            else if (arg3Flg == 1)
            {
                context.Error = CalcError.NA;
            }
            else
            {
                var buffer1 = new SpreadsheetBufferLoader(arg2, context, false);
                var buffer2 = new SpreadsheetBufferLoader(arg3, context, false);
                int len1 = buffer1._remainCount;
                int len2 = buffer2._remainCount;
                // The two series must have the same nonzero number of items. Otherwise, a one-cell
                // reference that does not read as a number gives InvalidOperation, and any other
                // case gives NotAvailable.
                if (len1 != len2 || len1 == 0 || len2 == 0)
                {
                    if (arg2.IsReferredOneCell())
                    {
                        // conversion may occur.
                        arg2.ReadValueFromNonPrimitive(context, false);
                        if (arg2._valueType != ValueType.Number)
                        {
                            context.Error = CalcError.InvalidOperation;
                            return;
                        }
                    }

                    if (arg3.IsReferredOneCell())
                    {
                        // conversion may occur.
                        arg3.ReadValueFromNonPrimitive(context, false);
                        if (arg3._valueType != ValueType.Number)
                        {
                            context.Error = CalcError.InvalidOperation;
                            return;
                        }
                    }
                    context.Error = CalcError.NotAvailable;
                }
                else
                {
                    double sumX = 0, sumY = 0, sumYDot = 0, sumXY = 0, resInt, resSlope;
                    do
                    {
                        buffer1.FetchValues(arg2, context);
                        buffer2.FetchValues(arg3, context);
                        if (context.Error != 0)
                        {
                            buffer1.Dispose();
                            buffer2.Dispose();
                            return;
                        }
                        // Items arrive in chunks of 8192, so the items in this chunk are
                        // FetchCount modulo 8192, with a zero remainder meaning a full chunk. A
                        // FetchCount of 10000, for example, gives 1808.
                        int count = buffer1.FetchCount % 8192;
                        count = count == 0 ? 8192 : count;
                        for (int i = 0; i < count; i++)
                        {
                            // A pair is skipped, and not counted, when either of its entries is
                            // infinite.
                            if (!double.IsInfinity(buffer1.NumberBufferArray[i]) && !double.IsInfinity(buffer2.NumberBufferArray[i]))
                            {
                                // Despite the names, x holds argument 1's values and y holds
                                // argument 2's; the line fitted below predicts argument 1 from
                                // argument 2.
                                var x = buffer1.NumberBufferArray[i];
                                var y = buffer2.NumberBufferArray[i];

                                sumX += x;
                                sumY += y;
                                sumYDot += y * y;
                                sumXY += x * y;
                                arg2Flg++;
                            }
                        }
                    } while (buffer1._remainCount > 0);

                    // With no accepted pairs, or with all of argument 2's accepted values equal (a
                    // zero denominator), the slope is undefined and the result is NA.
                    if (arg2Flg == 0)
                    {
                        context.Error = CalcError.NA;
                        buffer1.Dispose();
                        buffer2.Dispose();
                    }
                    else if (arg2Flg * sumYDot - sumY * sumY == 0)
                    {
                        context.Error = CalcError.NA;
                        buffer1.Dispose();
                        buffer2.Dispose();
                    }
                    else
                    {
                        // Least-squares slope and intercept. For argument 1 = {2,4,6} and argument
                        // 2 = {1,2,3}: n = 3, sums 12, 6, 14 and 28, so the slope is (84 − 72) /
                        // (42 − 36) = 2 and the intercept is 4 − 2 × 2 = 0. A point of 4 then
                        // gives 8.
                        resSlope = (arg2Flg * sumXY - sumY * sumX) / (arg2Flg * sumYDot - sumY * sumY);
                        resInt = sumX / arg2Flg - resSlope * (sumY / arg2Flg);
                        if (context.Error == CalcError.None)
                        {
                            // When argument 0 is evaluated cell by cell, each element is read by
                            // setting the context's array offsets to its row and column. The line
                            // is applied to each one, building an array of argument 0's shape, and
                            // the offsets are restored afterwards.
                            if (arg1.IsSingleCellsEvaluating)
                            {
                                int oldOffsetC = context._arrayRowOffset;
                                int oldOffsetR = context._arrayColumnOffset;
                                int columnCount = arg1.GetColumnCount(context);
                                int rowCount = arg1.GetRowCount(context, false);
                                var valuesArray = result.CreateValuesArray(rowCount, columnCount);
                                var values = valuesArray.GetArrayItems();
                                int pos = 0;

                                for (int r = 0; r < rowCount; r++)
                                {
                                    context._arrayRowOffset = r;
                                    for (int c = 0; c < columnCount; c++)
                                    {
                                        context._arrayColumnOffset = c;
                                        result.SetValue(context, arg1);
                                        result.IsSingleCellsEvaluating = true;
                                        values[pos++].SetValue(context, resInt + resSlope * result.GetNumber(context, true));
                                    }
                                }
                                result.SetValue(valuesArray);
                                context._arrayRowOffset = oldOffsetC;
                                context._arrayColumnOffset = oldOffsetR;
                            }
                            else
                            {
                                result.SetValue(context, resInt + resSlope * arg1.GetNumber(context, true));
                            }
                        }
                        buffer1.Dispose();
                        buffer2.Dispose();
                    }
                }
            }
        }

        internal override bool IsAlwaysEvaluatedAsArrayFormula(int expressionIndex)
        {
            // Both series, at indices 1 and 2, are always evaluated as array formulas so that
            // whole ranges arrive; the forecast point is not.
            return expressionIndex != 0; //IntervalRange required to be ArrayFormula
        }
    }
}
