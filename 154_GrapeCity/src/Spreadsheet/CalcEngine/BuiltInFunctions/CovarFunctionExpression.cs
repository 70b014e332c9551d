/*
 * Computes the covariance of two paired data sets by dividing the sum of products of deviations by
 * the number of pairs. Both arguments are evaluated, single-cell references are resolved to their
 * values, and the kinds found decide the path. Two numbers give 0, a number paired with a range
 * needs the range to hold exactly one value, and two ranges are read through
 * SpreadsheetBufferLoader in two passes, first for the means and then for the deviation products.
 * Only pairs where both entries are numeric take part.
 */
using System;
using GrapeCity.CalcEngine;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    internal sealed class CovarFunctionExpression : TwoArgumentsFunctionExpression
    {
        /// <summary>
        /// Number of entries one buffer fetch holds. It is also used to work out how many entries
        /// the last fetch filled.
        /// </summary>
        private const int BufferCapacity = 8192;

        public CovarFunctionExpression(Function function, Expression[] args)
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
            // The single-cell request is made unconditionally here, and its flag is restored at
            // the exit label.
            bool isSingleCell = context.RequestSingleCellEvaluating();
            // arg2 comes from the context's value pool and is released by DeallocValue at the exit
            // label, which every path reaches.
            Value arg2 = context.AllocValue();

            if (rebuild)
            {
                FirstArgument.EvaluateRebuild(context, result);
                SecondArgument.EvaluateRebuild(context, arg2);
            }
            else
            {
                FirstArgument.EvaluateCore(context, result, true);
                SecondArgument.EvaluateCore(context, arg2, true);
            }
            // count0 or count1 becomes -1 when the matching argument is a plain number; 0 means it
            // is a range still to be loaded.
            int count0 = 0, count1 = 0;

            // Classify the first argument, resolving a single-cell reference into the cell's value
            // and checking it again. Errors exit at once, empty, logical, text and multi-area
            // values give #VALUE!, and 3D references give #REF!.
            while (true)
            {
                switch (result._valueType)
                {
                    case GrapeCity.CalcEngine.ValueType.Double:
                    case ValueType.DateTime:
                    case ValueType.TimeSpan:
                        count0 = -1;
                        break;
                    case GrapeCity.CalcEngine.ValueType.Error:
                        context.Error = result._error;
                        goto ExitEvaluateCoreInternal;
                    case GrapeCity.CalcEngine.ValueType.Empty:
                    case GrapeCity.CalcEngine.ValueType.Boolean:
                    case GrapeCity.CalcEngine.ValueType.Text:
                    case GrapeCity.CalcEngine.ValueType.MultiRef:
                        context.Error = CalcError.Value;
                        goto ExitEvaluateCoreInternal;
                    case GrapeCity.CalcEngine.ValueType.Refs3D:
                        context.Error = CalcError.Reference;
                        goto ExitEvaluateCoreInternal;
                    case ValueType.Ref:
                    case ValueType.SingleRef:
                        if (!result.IsReferredOneCell())
                            break; // Processing this reference whilein the next loop.
                        context.GetValue(result.ReferenceSource, result._row,result._column, result, false);
                        continue;
                }
                break;
            }

            // Same classification for the second argument, held in the pooled arg2.
            while (true)
            {
                switch (arg2._valueType)
                {
                    case ValueType.Double:
                    case ValueType.DateTime:
                    case ValueType.TimeSpan:
                        count1 = -1;
                        break;
                    case ValueType.Error:
                        context.Error = arg2._error;
                        goto ExitEvaluateCoreInternal;
                    case ValueType.Empty:
                    case ValueType.Boolean:
                    case ValueType.Text:
                    case ValueType.MultiRef:
                        context.Error = CalcError.Value;
                        goto ExitEvaluateCoreInternal;
                    case ValueType.Refs3D:
                        context.Error = CalcError.Reference;
                        goto ExitEvaluateCoreInternal;
                    case ValueType.Ref:
                    case ValueType.SingleRef:
                        if (!arg2.IsReferredOneCell())
                            break; // Processing this reference whilein the next loop.
                        context.GetValue(arg2.ReferenceSource, arg2._row, arg2._column, arg2, false);
                        continue;
                }
                break;
            }

            if (context.Error == CalcError.None)
            {
                // Two plain numbers form one pair equal to their own means, so the covariance is
                // 0.
                if (count0 == -1 && count1 == -1)
                    result.SetValue(0);
                else if (count0 == -1)
                {
                    // Arg1 is number, but Arg2 is not number, we need check Arg1 is number only, non-number values in Arg2 will be treated as empty cell.
                    SpreadsheetBufferLoader loader = new SpreadsheetBufferLoader(arg2, context, false);
                    // The other argument must supply exactly one value. If that value is numeric
                    // (an entry equal to infinity is treated as non-numeric) the result is 0,
                    // otherwise #VALUE!, and any other size gives #N/A.
                    if (loader._remainCount == 1)
                    {
                        loader.FetchValues(result, context);
                        if (!Double.IsInfinity(loader.NumberBufferArray[0]))
                        {
                            result.SetValue(0); // averageX==numberX, return zero directly.
                        }
                        else
                            context.Error = CalcError.Value;
                    }
                    else
                        context.Error = CalcError.NA;
                    loader.Dispose();
                }
                else if (count1 == -1)
                {
                    // Arg2 is number, but Arg1 is not number, we need check Arf2 is number only, non-number values in Arg1 will be treated as empty cell.
                    SpreadsheetBufferLoader loader = new SpreadsheetBufferLoader(result, context, false);
                    // Same check as the branch above with the roles of the two arguments swapped.
                    if (loader._remainCount == 1)
                    {
                        loader.FetchValues(result, context);
                        if (!Double.IsInfinity(loader.NumberBufferArray[0]))
                        {
                            result.SetValue(0); // averageX==numberX, return zero directly.
                        }
                        else
                            context.Error = CalcError.Value;
                    }
                    else
                        context.Error = CalcError.NA;
                    loader.Dispose();
                }
                else
                {
                    SpreadsheetBufferLoader loader = new SpreadsheetBufferLoader(result, context, false),
                        loader1 = new SpreadsheetBufferLoader(arg2, context, false);
                    int referenceCount = loader._remainCount, referenceCount1 = loader1._remainCount;
                    // Both ranges must report the same nonzero number of entries. Different sizes,
                    // or an empty side, give #N/A.
                    if (referenceCount != referenceCount1 || referenceCount == 0 || referenceCount1 == 0)
                    {
                        context.Error = CalcError.NA;
                        loader.Dispose();
                        loader1.Dispose();
                        goto ExitEvaluateCoreInternal;
                    }
                    else
                    {
                        // First pass: sum each side over pairs where both entries are numeric and
                        // count those pairs. An entry equal to infinity marks a non-numeric value
                        // and drops its whole pair.
                        double validCount = 0, sumOfData = 0, sumOfData1 = 0;
                        do
                        {
                            loader.FetchValues(result, context);
                            loader1.FetchValues(arg2, context);
                            if (context.Error != CalcError.None)
                            {
                                if (loader._isUsingDataSource)
                                {
                                    loader.ReleaseInternedStrings();
                                    loader1.ReleaseInternedStrings();
                                }
                                goto ExitEvaluateCoreInternal;
                            }
                            // The entries filled by this fetch are FetchCount modulo the buffer
                            // size, with a zero remainder meaning a full buffer; for example,
                            // 10000 gives 1808 and 8192 gives 8192.
                            int validCountInBuffer = loader.FetchCount % BufferCapacity;
                            validCountInBuffer = validCountInBuffer == 0 ? BufferCapacity : validCountInBuffer;
                            for (int valueIndex = 0; valueIndex < validCountInBuffer; valueIndex++)
                            {
                                double value = loader.NumberBufferArray[valueIndex];
                                if (!Double.IsInfinity(value))
                                {
                                    double value1 = loader1.NumberBufferArray[valueIndex];
                                    if (!Double.IsInfinity(value1))
                                    {
                                        sumOfData += value;
                                        sumOfData1 += value1;
                                        validCount++;
                                    }
                                }
                            }
                        } while (loader._remainCount > 0);
                        // No numeric pair at all gives #DIV/0!.
                        if (validCount == 0)
                        {
                            context.Error = CalcError.DivByZero;
                            if (loader._isUsingDataSource)
                            {
                                loader.ReleaseInternedStrings();
                                loader1.ReleaseInternedStrings();
                            }
                        }
                        else
                        {
                            // Means come from the first pass. The loaders are then rebuilt so the
                            // second pass rereads the same entries in the same order and pairs
                            // them identically.
                            double averageOfData = sumOfData / validCount, averageOfData1 = sumOfData1 / validCount;
                            if (loader._isUsingDataSource)
                            {
                                loader.ReleaseInternedStrings();
                                loader1.ReleaseInternedStrings();
                            }
                            // sumOfData1 is reused as the running sum of (x - mean x) * (y - mean
                            // y).
                            sumOfData1 = 0;
                            loader = new SpreadsheetBufferLoader(result, context, false); // Reset the loader ...
                            loader1 = new SpreadsheetBufferLoader(arg2, context, false); // ... and loader1
                            do
                            {
                                loader.FetchValues(result, context);
                                loader1.FetchValues(arg2, context);
                                if (context.Error != CalcError.None)
                                {
                                    loader.Dispose();
                                    loader1.Dispose();
                                    goto ExitEvaluateCoreInternal;
                                }
                                int validCountInBuffer = loader.FetchCount % BufferCapacity;
                                validCountInBuffer = validCountInBuffer == 0 ? BufferCapacity : validCountInBuffer;
                                for (int valueIndex = 0; valueIndex < validCountInBuffer; valueIndex++)
                                {
                                    double value = loader.NumberBufferArray[valueIndex];
                                    if (!Double.IsInfinity(value))
                                    {
                                        double value1 = loader1.NumberBufferArray[valueIndex];
                                        if (!Double.IsInfinity(value1))
                                        {
                                            sumOfData1 += (value - averageOfData) * (value1 - averageOfData1);
                                        }
                                    }
                                }
                            } while (loader._remainCount > 0);
                            if (context.Error == CalcError.None)
                                result.SetValue(context, sumOfData1 / validCount);
                            loader.Dispose();
                            loader1.Dispose();
                        }
                    }
                }
            }
        // Every path ends here, returning the pooled second Value and restoring the single-cell
        // flag.
        ExitEvaluateCoreInternal:
            context.DeallocValue();
            context._isCalculatingSingleCellFormula = isSingleCell;
        }

        /// <summary>
        /// Neither argument is wrapped by a single-value function nor implicitly intersected.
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
