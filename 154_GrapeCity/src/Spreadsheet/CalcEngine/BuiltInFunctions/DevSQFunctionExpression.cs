/*
 * Returns the sum of squared deviations from the mean over all numeric values in the arguments,
 * gathered in one pass as a count, a sum and a sum of squares.
 */
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    internal sealed class DevSQFunctionExpression : MultiArgumentsFunctionExpression
    {
        public DevSQFunctionExpression(Function function, Expression[] args)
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
            bool isSingleCell1 = context.IsCalculatingArrayFormula && context.RequestSingleCellEvaluating();
            double sumOfData = 0, sumOfData2 = 0;
            int count = 0;
            AggregateArgumentExtensions.AccumulateExpressionStatistics(context, result, _arguments, 0, ref sumOfData, ref sumOfData2, ref count, ref GettingNumberOptions.Default, rebuild);

            // Having no numeric values gives #NUM!.
            if (count==0)
                context.Error = CalcError.Number;
            else
            {
                double avg = sumOfData / count;
                // Σx² − 2·avg·Σx + avg²·n equals Σ(x − avg)²; for {1,2,3} this is 14 − 24 + 12 =
                // 2.
                double result1 = sumOfData2 - 2 * avg * sumOfData + avg * avg * count;
                result.SetValue(context, result1);
            }
            if (context.IsCalculatingArrayFormula)
                context._isCalculatingSingleCellFormula = isSingleCell1;
        }

    }
}
