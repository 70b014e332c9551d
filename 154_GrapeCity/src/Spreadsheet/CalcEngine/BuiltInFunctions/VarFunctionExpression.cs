/*
 * Computes the variance of the arguments, using the sample or population divisor depending on the
 * function id. Both evaluation entry points go through one helper, which sets the number-reading
 * options, runs the expression-based Calculate and stores the double in the result. A second
 * static overload applies the same formula to totals gathered from a cell range.
 */
using GrapeCity.CalcEngine;
using System;


namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    internal sealed class VarFunctionExpression : MultiArgumentsFunctionExpression
    {
        public VarFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        internal override bool ShouldWrapBySingleFunction(int expressionIndex)
        {
            return false;
        }

        internal override bool IsAppliedImplicitIntersection(int expressionIndex)
        {
            return false;
        }

        /// <summary>
        /// Returns true as soon as any argument carries an added implicit intersection operator,
        /// and false when none does or there are no arguments.
        /// </summary>
        internal override bool ShouldExportAsArray(int contextRow, int contextColumn)
        {
            var count = ExpressionCount;
            for (var expIndex = 0; expIndex < count; expIndex++)
            {
                if (GetExpression(expIndex).IsImplicitIntersectionOperatorAdded())
                    return true;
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
            // Whatever RequestSingleCellEvaluating returns is written back to the single-cell
            // field after the calculation, replacing what the nested evaluation left there.
            var isSingleCell = context.IsCalculatingArrayFormula && context.RequestSingleCellEvaluating();
            var func = this._function._functionId;
            var options = GettingNumberOptions.Default;
            // Ids 365 and 367 turn on IncludeTextAndLogical. Ids 550, 194 and 365 divide by n
            // instead of n - 1.
            if ((int)this._function._functionId == 367 || (int)this._function._functionId == 365)
            {
                options.IncludeTextAndLogical = true;
            }

            ((PrimitiveValue)result).SetValue(context, Calculate(context, result, _arguments, 0, ref options, (int)func == 550 || (int)func == 194 || (int)func == 365, rebuild));

            if (context.IsCalculatingArrayFormula)
                context._isCalculatingSingleCellFormula = isSingleCell;
        }

        internal static double Calculate(EvaluationContext context, Value result, Expression[] _arguments, int startIndex, ref GettingNumberOptions options, bool isEntirePopulation, bool rebuild)
        {
            double x = 0;
            double y = 0;
            var n = 0;
            AggregateArgumentExtensions.AccumulateExpressionStatistics(context, result, _arguments, startIndex, ref x, ref y, ref n, ref options, rebuild);
            // With fewer than two values, sample mode and an empty population set DivideByZero. A
            // population of exactly one value returns 0 with no error.
            if (n <= 1)
            {
                if (!isEntirePopulation || n == 0)
                    context.Error = CalcError.DivideByZero;
                return 0;
            }

            // If x is the sum and y the sum of squares, then for 2, 4 and 6: n = 3, x = 12, y = 56
            // and the numerator is 168 - 144 = 24. That gives 4 for the sample and about 2.667 for
            // the population. Math.Max turns a slightly negative rounding result into 0.
            return Math.Max(0, (n * y - x * x) / (n * (isEntirePopulation ? n : n - 1)));
        }

        internal static double Calculate(EvaluationContext context, int argumentStartIndex, int argumentLength, ref GettingNumberOptions options, bool isEntirePopulation)
        {
            double x = 0;
            double y = 0;
            var n = 0;
            // Same formula and small-count rules as above, but the totals come from argumentLength
            // range arguments starting at argumentStartIndex.
            AggregateArgumentExtensions.AccumulateCellRangeStatistics(context, argumentStartIndex, argumentLength, ref x, ref y, ref n, ref options);
            if (n <= 1)
            {
                if (!isEntirePopulation || n == 0)
                    context.Error = CalcError.DivideByZero;
                return 0;
            }

            return Math.Max(0, (n * y - x * x) / (n * (isEntirePopulation ? n : n - 1)));
        }
    }
}
