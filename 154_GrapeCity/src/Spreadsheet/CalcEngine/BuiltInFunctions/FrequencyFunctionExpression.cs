/*
 * Counts how many numbers of the first argument fall into each bin of the second argument, and
 * returns a one-column array with one more row than there are bins. The last row counts the values
 * above the highest bin. Both arguments are gathered into consecutive segments of the context's
 * shared double array, and both are sorted. A single merge walk over the sorted data then fills
 * the counts. The array state taken at the start is restored at the end, and so is the single-cell
 * flag, on the error paths too.
 */
#nullable disable
using GrapeCity.CalcEngine;
using System;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    internal sealed class FrequencyFunctionExpression : TwoArgumentsFunctionExpression
    {
        public FrequencyFunctionExpression(Function function, Expression[] args)
          : base(function, args)
        {
        }

        internal override bool IsSingleCellAllowable(
          EvaluationContext context,
          int expressionIndex,
          int firstArgResultIndex)
        {
            // Neither argument may be cut down to one cell; both are read as full ranges or
            // arrays.
            return false;
        }

        internal override bool ShouldWrapBySingleFunction(int expressionIndex) => false;

        internal override bool IsAppliedImplicitIntersection(int expressionIndex) => false;

        internal override void EvaluateCore(
          EvaluationContext context,
          Value result,
          bool allowSpilling)
        {
            this.EvaluateCoreInternal(context, result, false);
        }

        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            this.EvaluateCoreInternal(context, result, true);
        }

        private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
        {
            // The earlier flag is kept and written back as the last step.
            bool isCalculatingSingleCellFormula = context.RequestSingleCellEvaluating();
            // This state marks where this call's numbers start; restoring it at the end drops both
            // segments.
            DoubleArray.State state = context._doubleArray.StartNewSegment();
            if (rebuild)
            {
                FirstArgument.EvaluateRebuild(context, result);
            }
            else
            {
                FirstArgument.EvaluateCore(context, result, true);
            }
            context.AddNumbers(result, ref GettingNumberOptions.Default);
            // On an error in the data, no array is built. In rebuild mode the bins are still
            // rebuilt.
            if (context.Error != CalcError.None)
            {
                if (rebuild)
                {
                    SecondArgument.EvaluateRebuild(context, result);
                }
            }
            else
            {
                // The returned state spans the data numbers just added; from here on the current
                // segment collects the bins.
                DoubleArray.State newSegmentData = context._doubleArray.StartNewSegment();
                if (rebuild)
                {
                    SecondArgument.EvaluateRebuild(context, result);
                }
                else
                {
                    SecondArgument.EvaluateCore(context, result, true);
                }
                context.AddNumbers(result, ref GettingNumberOptions.Default);
                if (context.Error == CalcError.None)
                {
                    int length = context._doubleArray.SegmentLength;
                    // With no bins, a single bin of 0 is used, so the result has two rows: values
                    // ≤ 0 and values > 0.
                    if (length == 0)
                    {
                        length = 1;
                        context._doubleArray.AddValue(0.0);
                    }
                    // The extra row holds the count of values above the highest bin.
                    ArrayConstants array = result.CreateValuesArray(length + 1, 1);
                    CellValue[] values = array.GetArrayItems();
                    // Both sorts are needed: the walk below assumes ascending data and ascending
                    // bins.
                    context._doubleArray.Sort(ref newSegmentData);
                    context._doubleArray.Sort();
                    double[] list = context._doubleArray.Values;
                    int startIndex = context._doubleArray.StartIndex;
                    int itemIndex = 0;
                    int newSegmentCount = 0;
                    // Data values are read in order, startIndex points at the current bin and
                    // itemIndex at its output row. Data {1,2,3,5} with bins {2,4}: 1 and 2 count
                    // toward bin 2. 3 writes 2 to row 0 and moves to bin 4. 5 writes 1 to row 1.
                    // Because the last bin has been passed, the remaining values go to row 2,
                    // giving {2,1,1}.
                    for (int index = newSegmentData.StartIndex; index < newSegmentData.UsedCount; ++index)
                    {
                        double number = list[index];
                        // A value equal to a bin's limit belongs to that bin.
                        if (number <= list[startIndex])
                        {
                            ++newSegmentCount;
                        }
                        else
                        {
                            // The current value is above this bin, so the bin's count is final.
                            values[itemIndex].SetValue((double)newSegmentCount);
                            newSegmentCount = 0;
                            ++startIndex;
                            ++itemIndex;
                            // Bins lying wholly below the current value get a count of 0. The
                            // strict comparison leaves a bin equal to the value open, so the value
                            // is counted there.
                            while (itemIndex < length && list[startIndex] < number)
                            {
                                values[itemIndex].SetValue(0.0);
                                ++startIndex;
                                ++itemIndex;
                            }
                            ++newSegmentCount;
                            // Every bin is now passed. Because the data is sorted, this value and
                            // all values after it lie above the last bin, so their number goes
                            // straight into the extra row.
                            if (itemIndex == length)
                            {
                                // UsedCount - index counts the current value and every value after
                                // it.
                                values[itemIndex].SetValue((double)(newSegmentData.UsedCount - index));
                                ++itemIndex;
                                break;
                            }
                        }
                    }
                    // Writes the pending count to the current row and zeros to all later rows,
                    // including the extra row, unless the break above already filled it.
                    while (itemIndex <= length)
                    {
                        values[itemIndex].SetValue((double)newSegmentCount);
                        newSegmentCount = 0;
                        ++itemIndex;
                    }
                    result.SetValue(array);
                }
            }
            // This runs on every path, so the shared array never keeps this call's segments.
            context._doubleArray.Restore(ref state);
            context._isCalculatingSingleCellFormula = isCalculatingSingleCellFormula;
        }
    }
}
