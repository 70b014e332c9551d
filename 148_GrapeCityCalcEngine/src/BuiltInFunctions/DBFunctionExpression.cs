/*
 * Evaluates DB, fixed-declining-balance depreciation, from cost, salvage, life, period and an
 * optional month count that defaults to 12. It derives a rate rounded to three places and walks
 * periods 1 through the requested one, accumulating depreciation. It returns the last period's
 * amount.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class DBFunctionExpression : MultiArgumentsFunctionExpression
    {
        public DBFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            var arguments = _arguments;

            double cost = context.GetValue(startIndex).GetNumber(context, true);
            double salvage = context.GetValue(startIndex + 1).GetNumber(context, true);
            int life = context.CastToInt(context.GetValue(startIndex + 2).GetNumber(context, true));
            int period = context.CastToInt(context.GetValue(startIndex + 3).GetNumber(context, true));
            int month = 12;
            if (arguments.Length == 5)
            {
                month = context.CastToInt(context.GetValue(startIndex + 4).GetNumber(context, true));
            }
            if (context.Error == CalcError.None)
            {
                // When the first year is partial (month < 12), one extra period life+1 is allowed
                // to hold the remainder.
                int m = life + (12 > month ? 1 : 0);
                if (cost < 0.0 || life < 1 || period < 1 || m < period || month < 1 || 12 < month)
                {
                    context.Error = CalcError.Number;
                    return;
                }
                // A zero cost returns 0 directly, which also avoids dividing salvage by zero in
                // the rate.
                if (cost == 0.0)
                {
                    result.SetValue(0.0);
                    return;
                }
                // The rate is 1 − (salvage/cost)^(1/life), rounded to three decimals. For example,
                // cost 1000, salvage 100 and life 10 give 1 − 0.1^0.1 ≈ 0.206.
                double rate = context.Round(1 - context.Power(salvage / cost, (double)1 / life), 3);
                double accuBeforeThis = 0;
                double result2 = 0;
                // Period 1 is prorated by month/12, period life+1 takes the remaining
                // (12−month)/12, and every other period applies the full rate to the undepreciated
                // value. For example, with rate 0.206 and month 12, period 1 is 206 and period 2
                // is 794*0.206 = 163.564.
                for (int i = 1; i <= period; i++)
                {
                    if (i == 1)
                    {
                        result2 = cost * rate * month / 12;
                    }
                    else if (i == life + 1)
                    {
                        result2 = (cost - accuBeforeThis) * rate * (12 - month) / 12;
                    }
                    else
                    {
                        result2 = (cost - accuBeforeThis) * rate;
                    }
                    accuBeforeThis += result2;
                }
                result.SetValue(context, result2);
            }
        }

        /// <summary>
        /// Reports fixed format id 8 and marks it as not coming from a cell.
        /// </summary>
        internal override int GetAutoFormatting(ICalcWorksheet worksheet, int row, int column, out bool isFromCell)
        {
            isFromCell = false;
            return 8;
        }
    }
}
