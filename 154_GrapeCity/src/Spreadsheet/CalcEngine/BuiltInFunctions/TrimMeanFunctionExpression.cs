/*
 * Computes a trimmed mean: collects the first argument's numbers into a new segment of
 * context._doubleArray, sorts them, drops an equal count from each end according to the given
 * fraction and averages the rest. The segment is opened at the start of EvaluateAsMultiCellsCore
 * and restored at its end, whatever the outcome. EvaluateCore and EvaluateRebuild switch to
 * single-cell evaluation only inside array formulas and put the flag back afterwards.
 */
using GrapeCity.CalcEngine;
using System;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    internal sealed class TrimMeanFunctionExpression : MultiArgumentsFunctionExpression
    {
        public TrimMeanFunctionExpression(Function function, Expression[] args)
            : base(function, args)
        {
        }

        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
        {
            return false;
        }

        internal override bool ShouldWrapBySingleFunction(int expressionIndex)
        {
            return false;
        }

        internal override bool IsAppliedImplicitIntersection(int expressionIndex) => false;

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            // state records the array's position so Restore can drop the values added here.
            var state = context._doubleArray.StartNewSegment();
            var value = context.GetValue(startIndex);
            context.AddNumbers(context.GetValue(startIndex), ref GettingNumberOptions.DefaultWithoutDirect);
            double percent = context.Values[startIndex + 1].GetNumber(context, true);

            if (context.Error == CalcError.None)
            {
                int averageCount = context._doubleArray.SegmentLength;
                // percent must lie in [0, 1) and at least one number must be present, otherwise
                // NumberOutOfRange.
                if (percent < 0 || 1 <= percent || averageCount == 0)
                {
                    context.Error = CalcError.NumberOutOfRange;
                }
                else
                {
                    // Integer division gives the count trimmed from each end: 10 values at 0.25
                    // give (int)2.5 = 2, then 1 per end, averaging the middle 8; 10 values at 0.1
                    // give 1 / 2 = 0, trimming nothing.
                    int validCount = (int)(averageCount * percent) / 2;
                    context._doubleArray.Sort();
                    double[] values = context._doubleArray.Values;
                    double sum = 0;
                    // The loop runs from StartIndex + validCount up to UsedCount - validCount,
                    // skipping validCount values at each end of the sorted segment.
                    for (int validIndex = context._doubleArray.StartIndex + validCount, validEnd = context._doubleArray.UsedCount - validCount; validIndex < validEnd; validIndex++)
                    {
                        sum += values[validIndex];
                    }
                    result.SetValue(context, sum / (averageCount - validCount * 2));
                }
            }
            context._doubleArray.Restore(ref state);
        }

        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            bool oldSingle = false;
            // Single-cell mode is requested only inside an array formula, and oldSingle is
            // restored under the same condition.
            if (context.IsCalculatingArrayFormula)
            {
                oldSingle = context.RequestSingleCellEvaluating();
            }
            base.EvaluateCore(context, result, allowSpilling);
            if (context.IsCalculatingArrayFormula)
                context._isCalculatingSingleCellFormula = oldSingle;
        }
        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            bool oldSingle = false;
            if (context.IsCalculatingArrayFormula)
            {
                oldSingle = context.RequestSingleCellEvaluating();
            }
            base.EvaluateRebuild(context, result);
            if (context.IsCalculatingArrayFormula)
                context._isCalculatingSingleCellFormula = oldSingle;
        }
    }
}
