/*
 * Computes a percentile by linear interpolation between the sorted numbers of the first argument,
 * at the fraction given by the second. EvaluateAsMultiCellsCore collects the numbers into a fresh
 * segment of the context's shared double array and reads the fraction. It then calls Evaluate,
 * which sorts and reads that segment in place, and restores the array afterwards. Only the second
 * argument may be narrowed to a single cell.
 */
#nullable disable
using System;
using GrapeCity.CalcEngine;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    // The minimum or maximum value in the data set is returned for a second
    // argument of 0 or 1 (0th percentile and 100th percentile), respectively.
    internal sealed class PercentileFunctionExpression : MultiArgumentsFunctionExpression
    {
        public PercentileFunctionExpression(GrapeCity.CalcEngine.Function function, GrapeCity.CalcEngine.Expression[] args)
            : base(function, args)
        {
        }

        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
        {
            return expressionIndex == 1;
        }

        internal override bool ShouldWrapBySingleFunction(int expressionIndex)
        {
            return expressionIndex == 1;
        }

        internal override bool IsAppliedImplicitIntersection(int expressionIndex)
        {
            return expressionIndex == 1;
        }

        internal override bool ShouldReevaluateInSingleCell(EvaluationContext context)
        {
            return _arguments[1].ContainsReference();
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            Value op1 = context.Values[startIndex];
            if (op1._valueType == ValueType.Error)
            {
                context.Error = op1._error;
                return;
            }
            Value op2 = context.Values[startIndex + 1];
            int ops2Type = (int)op2._valueType;
            // This test relies on the ValueType enum order. Any type numbered above ReferenceArea
            // is rejected with #VALUE! before anything is collected.
            if (ops2Type > (int)ValueType.ReferenceArea)
            {
                context.Error = CalcError.Value;
                return;
            }
            DoubleArray.State state = context._doubleArray.StartNewSegment();
            GettingNumberOptions gettingOptions = GettingNumberOptions.Default;
            gettingOptions.DirectTextAndLogicalAsError = false;
            gettingOptions.DirectEmptyAsError = false;
            // Numbers are collected before the fraction is read. Restore runs even when reading
            // the fraction fails, so the segment never outlives this call.
            context.AddNumbers(op1, ref gettingOptions);
            double quartile = op2.GetNumber(context, true);
            if (context.Error == CalcError.None)
                result.SetValue(context, Evaluate(context, quartile));
            context._doubleArray.Restore(ref state);
        }

        /// <summary>
        /// Works on the current segment of context._doubleArray and sorts it in place. k must lie
        /// in the range 0 to 1 and the segment must not be empty; otherwise the result is #NUM! and
        /// 0 is returned.
        /// </summary>
        internal static double Evaluate(EvaluationContext context, double k)
        {
            int count = context._doubleArray.SegmentLength;
            if (k < 0 || 1 < k || count == 0)
                context.Error = CalcError.Num;
            else
            {
                context._doubleArray.Sort();

                // k becomes a fractional position among count items. For the values 10, 20, 30, 40
                // and k = 0.4, the position is 1.2, so l = 1 and n = 0.2. The result is then 20 +
                // (30 − 20) × 0.2 = 22.
                k = k * (count - 1);
                double r = Math.Floor(k);
                int l = (int)r;
                double n = k - r;
                // When n is within a tiny tolerance relative to k, the value at l is returned
                // directly. This also covers k = 1, where l is the last index and l + 1 would run
                // past the segment.
                if (n <= k * 2.220446049250313e-16)
                    return context._doubleArray.Values[l + context._doubleArray.StartIndex];
                else
                {
                    double[] doubles = context._doubleArray.Values;
                    l = l + context._doubleArray.StartIndex;
                    return doubles[l] + (doubles[l + 1] - doubles[l]) * n;
                }
            }
            return 0;
        }
    }
}
