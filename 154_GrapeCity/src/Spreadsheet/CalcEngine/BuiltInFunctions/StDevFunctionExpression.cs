/*
 * Computes the sample standard deviation of the numbers reached through the arguments, also
 * counting text and logical values when the function id is STDEVA. Both evaluation entry points go
 * through EvaluateCoreInternal, which picks the number options and stores the static Calculate
 * result in result. The two Calculate overloads differ only in whether the statistics come from
 * argument expressions or from a run of cell range arguments.
 */
using System;
using GrapeCity.CalcEngine;
#pragma warning disable 1591

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    /// <summary>
    /// STDEV function expression.
    /// </summary>
    internal sealed class StDevFunctionExpression : MultiArgumentsFunctionExpression
    {
        public StDevFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        /// <summary>
        /// No argument is wrapped or implicitly intersected, so ranges reach the accumulation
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
        /// Exported as an array formula when any argument already carries an implicit intersection
        /// operator.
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
            // In an array formula, the value returned by RequestSingleCellEvaluating before the
            // calculation is written to _isCalculatingSingleCellFormula afterwards.
            var forcingSingleCell = context.IsCalculatingArrayFormula && context.RequestSingleCellEvaluating();

            GettingNumberOptions options = GettingNumberOptions.Default;
            if (_function._functionId == GrapeCity.CalcEngine.BuiltinFunction.STDEVA)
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
        /// Uses the sample formula sqrt((n·Σx² − (Σx)²) / (n(n−1))) from a single pass over the
        /// sums. Example: 2, 4, 6 give n = 3, Σx = 12 and Σx² = 56, so (168 − 144) / 6 = 4 and the
        /// result is 2. Fewer than two numbers set a Division error, and Math.Max keeps rounding
        /// from putting a negative under the root.
        /// </summary>
        internal static double Calculate(EvaluationContext context, Value result, Expression[] _arguments, int startIndex, ref GettingNumberOptions options, bool rebuild)
        {
            double sumX = 0, sumX2 = 0;
            int count = 0;
            AggregateArgumentExtensions.AccumulateExpressionStatistics(context, result, _arguments, startIndex, ref sumX, ref sumX2, ref count, ref options, rebuild);
            if (count <= 1)
            {
                context.Error = CalcError.Division;
                return 0;
            }
            return Math.Sqrt(Math.Max(0, (count * sumX2 - sumX * sumX) / (count * (count - 1d))));
        }

        /// <summary>
        /// The same formula, with the statistics gathered by AccumulateCellRangeStatistics from
        /// argumentLength arguments starting at argumentStartIndex.
        /// </summary>
        internal static double Calculate(EvaluationContext context, int argumentStartIndex, int argumentLength, ref GettingNumberOptions options)
        {
            double sumX = 0, sumX2 = 0;
            int count = 0;
            AggregateArgumentExtensions.AccumulateCellRangeStatistics(context, argumentStartIndex, argumentLength, ref sumX, ref sumX2, ref count, ref options);
            if (count <= 1)
            {
                context.Error = CalcError.Division;
                return 0;
            }
            return Math.Sqrt(Math.Max(0, (count * sumX2 - sumX * sumX) / (count * (count - 1d))));
        }
    }
}
