/*
 * Evaluates the spreadsheet NPV function: the rate argument is read first, then each later value
 * is divided by an increasing power of one plus the rate, and the results are summed.
 * EvaluateAsMultiCellsCore keeps the running discount factor in the shared DblValue field, the
 * constant 1 + rate in Sum2 and the running total in Sum, and ProcessValue updates them once per
 * value. All three fields are saved before the calculation and restored after it. The override
 * hooks single out the rate argument, index 0, for single-cell and implicit-intersection handling.
 */
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    /// <remarks>
    /// [ECMA-376 Part 1 SpreadsheetML, 18.17.07] / Net Present Value Function / NPV / NPV(rate,value1,[value2],...)
    /// </remarks>
    internal sealed class NPVFunctionExpression : MultiArgumentsFunctionExpression
    {
        public NPVFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
        {
            return expressionIndex == 0;
        }

        internal override bool ShouldWrapBySingleFunction(int expressionIndex)
        {
            return expressionIndex == 0;
        }

        internal override bool IsAppliedImplicitIntersection(int expressionIndex)
        {
            return expressionIndex == 0;
        }

        /// <summary>
        /// Single-cell re-evaluation is needed only when the rate argument refers to cells.
        /// </summary>
        internal override bool ShouldReevaluateInSingleCell(EvaluationContext context)
        {
            return _arguments[0].ContainsReference();
        }

        protected internal override void ProcessValue(EvaluationContext context, double value)
        {
            // DblValue holds (1 + rate)^n for the n-th value. Example with rate 0.1 and values 100
            // and 200: 100 / 1.1 = 90.909, the factor becomes 1.21, 200 / 1.21 = 165.289, total
            // 256.198.
            double dblValue = context._sharedData.DblValue;
            context._sharedData.Sum += value / dblValue;
            context._sharedData.DblValue = dblValue * context._sharedData.Sum2;
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            var value = context.GetValue(startIndex).GetNumber(context, true);
            // A rate of -1 makes 1 + rate zero, which would divide every value by zero.
            if (value == -1)
                context.Error = CalcError.Div0;
            else
            {
                double dblValue = context._sharedData.DblValue;
                double sum = context._sharedData.Sum;
                double sum2 = context._sharedData.Sum2;
                // The factor and the multiplier both start at 1 + rate, so the first value is
                // already discounted by one period.
                if ((context._sharedData.Sum2 = context._sharedData.DblValue = 1 + value) != 0d)
                {
                    context._sharedData.Sum = 0d;
                    GettingNumberOptions gettingNumberOptions1 = GettingNumberOptions.Default;
                    gettingNumberOptions1.AllowLogical = true;
                    GettingNumberOptions options = gettingNumberOptions1;
                    // Logical values are allowed. The range starts after the rate and covers the
                    // remaining _arguments.Length - 1 arguments.
                    FunctionExpressionExtensions.ProcessValueRange(this, context, options, startIndex + 1, _arguments.Length - 1);
                    result.SetValue(context, context._sharedData.Sum);
                }
                else
                    context.Error = CalcError.Div0;

                // Restoring the saved fields leaves intact any enclosing calculation that shares
                // this data.
                context._sharedData.DblValue = dblValue;
                context._sharedData.Sum = sum;
                context._sharedData.Sum2 = sum2;
            }
        }
        /// <summary>
        /// Returns a fixed auto-format code and reports that it does not come from a cell.
        /// </summary>
        internal override int GetAutoFormatting(ICalcWorksheet worksheet, int row, int column, out bool isFromCell)
        {
            isFromCell = false;
            return 8;
        }
    }
}
