/*
 * Reads rate, number of periods and present value from the first three slots, plus an optional
 * future value and type, and stores the context's Pmt of all five. A period count of exactly 0
 * gives a number error instead.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class PmtFunctionExpression : MultiArgumentsFunctionExpression
    {
        public PmtFunctionExpression(Function function, Expression[] args)
          : base(function, args) { }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            var value = context.GetValue(startIndex);
            double rate = value.GetNumber(context);
            value = context.GetValue(startIndex + 1);
            double num = value.GetNumber(context);
            value = context.GetValue(startIndex + 2);
            double presentValue = value.GetNumber(context);
            double futureValue, type;
            // The fourth slot is read only when there are four or more arguments, and the fifth
            // only when there are five. Whatever is missing is 0.0, so three arguments mean no
            // future value and type 0.
            if (_arguments.Length >= 4)
            {
                value = context.GetValue(startIndex + 3);
                futureValue = value.GetNumber(context);
                if (_arguments.Length == 5)
                {
                    value = context.GetValue(startIndex + 4);
                    type = value.GetNumber(context);
                }
                else
                {
                    type = 0.0;
                }
            }
            else
            {
                futureValue = 0.0;
                type = 0.0;
            }

            // Zero periods are rejected here, before Pmt is ever called.
            if (num == 0.0)
            {
                context.Error = CalcError.Number;
            }
            else
            {
                result.SetValue(context, context.Pmt(rate, num, presentValue, futureValue, type));
            }
        }

        /// <summary>
        /// Reports the fixed format code 8, not one taken from a cell, as PPMT does.
        /// </summary>
        internal override int GetAutoFormatting(ICalcWorksheet worksheet, int row, int column, out bool isFromCell)
        {
            isFromCell = false;
            return 8;
        }
    }
}
