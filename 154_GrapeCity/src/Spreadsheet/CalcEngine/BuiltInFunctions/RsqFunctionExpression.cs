/*
 * Computes the square of the Pearson correlation between two equal-sized sets of numbers. Both
 * arguments are evaluated and checked by type, then streamed in chunks through
 * SpreadsheetBufferLoader to build sums. The result is written back into the first argument's
 * value. The value borrowed with AllocValue and the single-cell evaluation flag are both restored
 * at l1 on every path.
 */
using System;
using GrapeCity.CalcEngine;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    internal sealed class RsqFunctionExpression : TwoArgumentsFunctionExpression
    {
        public RsqFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        /// <summary>
        /// Normal and rebuild evaluation share one body and differ only in how the arguments are
        /// evaluated.
        /// </summary>
        internal override void EvaluateCore(EvaluationContext context, 
            Value result, bool allowSpilling)
        {
            EvaluateCoreInternal(context, result, false);
        }

        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            EvaluateCoreInternal(context, result, true);
        }

        private void EvaluateCoreInternal(EvaluationContext context,
            Value result, bool rebuild)
        {
            // The previous single-cell flag is kept here and put back at l1.
            bool isCalculatingSingleCellFormula = context.RequestSingleCellEvaluating();
            // sndArg holds the second argument and is released by DeallocValue at l1, so every
            // path must reach that label.
            var sndArg = context.AllocValue();
            if (rebuild)
            {
                FirstArgument.EvaluateRebuild(context, result);
                SecondArgument.EvaluateRebuild(context, sndArg);
            }
            else
            {
                FirstArgument.EvaluateCore(context, result, true);
                SecondArgument.EvaluateCore(context, sndArg, true);
            }

            int firstemp = 0;
            int secondemp = 0;
            // firstemp is 1 for a single number, date or time span, and 0 for the remaining types,
            // which are read through a buffer.
            switch (((PrimitiveValue)result)._valueType)
            {
                case ValueType.Empty:
                case ValueType.Boolean:
                case ValueType.Text:
                case ValueType.ReferenceMulti:
                    context.Error = CalcError.Value;
                    goto l1;
                case ValueType.ArrayReferenceMulti:
                    context.Error = CalcError.Reference;
                    goto l1;
                case ValueType.Number:
                case ValueType.DateTime:
                case ValueType.TimeSpan:
                    firstemp = 1;
                    break;
                case ValueType.Error:
                    context.Error = ((PrimitiveValue)result)._error;
                    goto l1;
                default:
                    firstemp = 0;
                    break;
            }

            switch (((PrimitiveValue)sndArg)._valueType)
            {
                case ValueType.Empty:
                case ValueType.Boolean:
                case ValueType.Text:
                case ValueType.ReferenceMulti:
                    context.Error = CalcError.Value;
                    goto l1;
                case ValueType.ArrayReferenceMulti:
                    context.Error = CalcError.Reference;
                    goto l1;
                case ValueType.Number:
                case ValueType.DateTime:
                case ValueType.TimeSpan:
                    secondemp = 1;
                    break;
                case ValueType.Error:
                    context.Error = ((PrimitiveValue)sndArg)._error;
                    goto l1;
                default:
                    secondemp = 0;
                    break;
            }

            // Two scalars form one pair with no spread, which gives divide-by-zero. A scalar
            // against a range gives divide-by-zero when the range holds one value, and
            // not-available otherwise because the counts differ.
            if (firstemp == 1)
            {
                if (secondemp == 1)
                {
                    context.Error = CalcError.DivideByZero;
                }
                else
                {
                    var buffer2 = new SpreadsheetBufferLoader(sndArg, context, false);
                    if (buffer2._remainCount == 1)
                    {
                        context.Error = CalcError.DivideByZero;
                    }
                    else
                    {
                        context.Error = CalcError.NotAvailable;
                    }
                    buffer2.Dispose();
                    
                }
            }
            else if (secondemp == 1)
            {
                var buffer1 = new SpreadsheetBufferLoader(result, context, false);
                if (buffer1._remainCount == 1)
                {
                    context.Error = CalcError.DivideByZero;
                }
                else
                {
                    context.Error = CalcError.NotAvailable;
                }
                buffer1.Dispose();
            }
            else
            {
                var buffer1 = new SpreadsheetBufferLoader(result, context, false);
                var buffer2 = new SpreadsheetBufferLoader(sndArg, context, false);
                int firstCount = buffer1._remainCount;
                int secondCount = buffer2._remainCount;

                // Both ranges must be non-empty and of equal length; for example, 3 values against
                // 4 gives not-available.
                if (firstCount != secondCount || firstCount == 0 || secondCount == 0)
                {
                    context.Error = CalcError.NotAvailable;
                    buffer1.Dispose();
                    buffer2.Dispose();
                    goto l1;
                }

                // Despite their names these are plain sums. The X sums come from the second
                // argument and the Y sums from the first.
                double meanXTotal = 0.0;
                double meanYTotal = 0.0;
                double xSquaredTotal = 0.0;
                double ySquaredTotal = 0.0;
                double productTotal = 0.0;
                int n = 0;

                do
                {
                    buffer1.FetchValues(result, context);
                    buffer2.FetchValues(sndArg, context);
                    if (context.Error != CalcError.None)
                    {
                        buffer1.Dispose();
                        buffer2.Dispose();
                        goto l1;
                    }

                    // The chunk size is FetchCount modulo 8192, with a zero remainder read as a
                    // full chunk of 8192; for example, 10000 gives 1808.
                    int count = buffer1.FetchCount % 8192;
                    count = (count == 0) ? 8192 : count;

                    for (int i = 0; i < count; i++)
                    {
                        // Pairs where either value is infinite are left out of every sum and of n.
                        if ((!double.IsInfinity(buffer1.NumberBufferArray[i]))
                            && (!double.IsInfinity(buffer2.NumberBufferArray[i])))
                        {
                            double arg1 = buffer1.NumberBufferArray[i];
                            double arg2 = buffer2.NumberBufferArray[i];
                            meanXTotal += arg2;
                            meanYTotal += arg1;
                            xSquaredTotal += arg2 * arg2;
                            ySquaredTotal += arg1 * arg1;
                            productTotal += arg2 * arg1;
                            n++;
                        }
                    }
                } while (buffer1._remainCount > 0);

                // Pearson r is (nΣxy − ΣxΣy) / sqrt((nΣx² − (Σx)²)(nΣy² − (Σy)²)). For x = 1, 2, 3
                // and y = 2, 4, 6, the root is sqrt(6 × 24) = 12 and the numerator is 84 − 72 =
                // 12. That gives r = 1, so the result is 1.
                double den = Math.Sqrt((n * xSquaredTotal - meanXTotal * meanXTotal) * (n * ySquaredTotal - meanYTotal * meanYTotal));
                // A zero denominator, from constant x or y values or from no remaining pairs,
                // gives divide-by-zero.
                if (den == 0.0)
                {
                    context.Error = CalcError.DivideByZero;
                    buffer1.Dispose();
                    buffer2.Dispose();
                }
                else
                {
                    var tmp = (n * productTotal - meanXTotal * meanYTotal) / den;
                    if (context.Error == CalcError.None)
                    {
                        ((PrimitiveValue)result).SetValue(context, tmp * tmp);
                    }
                    buffer1.Dispose();
                    buffer2.Dispose();
                }
            }
        l1:
            context.DeallocValue();
            context._isCalculatingSingleCellFormula = isCalculatingSingleCellFormula;
        }

        /// <summary>
        /// Neither argument is wrapped or intersected, because both are read as whole ranges.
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
