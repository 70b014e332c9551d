/*
 * Computes the population standard deviation of the numbers reached through the arguments, also
 * counting text and logical values when the function id is STDEVPA. EvaluateCoreInternal chooses
 * those options and stores the static Calculate result in result. The two Calculate overloads
 * accumulate the count, the sum and the sum of squares either from argument expressions or from a
 * run of cell range arguments.
 */
using System;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    /// <summary>
    /// STDEVP function expression.
    /// </summary>
    internal sealed class StDevPFunctionExpression : MultiArgumentsFunctionExpression
    {
        public StDevPFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        /// <summary>
        /// Arguments are neither wrapped nor implicitly intersected, so ranges are accumulated
        /// whole.
        /// </summary>
        internal override bool ShouldWrapBySingleFunction(int expressionIndex)
        {
            return false;
        }
        internal override bool IsAppliedImplicitIntersection(int expressionIndex)
        {
            return false;
        }
        /// <summary>
        /// True when any argument has an implicit intersection operator added, which makes the
        /// formula export as an array formula.
        /// </summary>
        internal override bool ShouldExportAsArray(int contextRow, int contextColumn)
        {
            for (int i = 0, end = ExpressionCount; i < end; ++i)
            {
                if (GetExpression(i).IsImplicitIntersectionOperatorAdded())
                {
                    return true;
                }
            }
            return false;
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
            // During array formula calculation, the value returned by RequestSingleCellEvaluating
            // is kept and assigned to _isCalculatingSingleCellFormula after the calculation.
            var forcingSingleCell = context.IsCalculatingArrayFormula && context.RequestSingleCellEvaluating();

            GettingNumberOptions options = GettingNumberOptions.Default;
            if (_function._functionId == GrapeCity.CalcEngine.BuiltinFunction.STDEVPA)
            {
                options.IncludeTextAndLogical = true;
            }
            ((PrimitiveValue)result).SetValue(context, Calculate(context, result, _arguments, 0, ref options, rebuild));

            if (context.IsCalculatingArrayFormula)
            {
                context._isCalculatingSingleCellFormula = forcingSingleCell;
            }
        }


        /// <summary>
        /// Uses the population formula sqrt((n·Σx² − (Σx)²) / n²), with the denominator computed in
        /// double so n² cannot overflow int. Example: 2, 4, 6 give (168 − 144) / 9 ≈ 2.667, so the
        /// result is about 1.633. One number gives 0, and no numbers give a Division error.
        /// </summary>
        internal static double Calculate(EvaluationContext context, Value result, Expression[] _arguments, int startIndex, ref GettingNumberOptions options, bool rebuild)
        {
            double sumX = 0, sumX2 = 0;
            int count = 0;
            AggregateArgumentExtensions.AccumulateExpressionStatistics(context, result, _arguments, startIndex, ref sumX, ref sumX2, ref count, ref options, rebuild);
            if (count == 0)
            {
                context.Error = CalcError.Division;
                return 0;
            }
            return Math.Sqrt(Math.Max(0, (count * sumX2 - sumX * sumX) / ((double)count * count)));
        }

        /// <summary>
        /// The same formula, over argumentLength cell range arguments starting at
        /// argumentStartIndex; Math.Max stops rounding from putting a negative under the root.
        /// </summary>
        internal static double Calculate(EvaluationContext context, int argumentStartIndex,int argumentLength, ref GettingNumberOptions options)
        {
            double sumX = 0, sumX2 = 0;
            int count = 0;
            AggregateArgumentExtensions.AccumulateCellRangeStatistics(context, argumentStartIndex, argumentLength, ref sumX, ref sumX2, ref count, ref options);
            if (count == 0)
            {
                context.Error = CalcError.Division;
                return 0;
            }
            return Math.Sqrt(Math.Max(0, (count * sumX2 - sumX * sumX) / ((double)count * count)));
        }
    }
}
