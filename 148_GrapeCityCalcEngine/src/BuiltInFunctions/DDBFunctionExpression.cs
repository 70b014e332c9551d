/*
 * Evaluates DDB, declining-balance depreciation, from cost, salvage, life, period and an optional
 * factor that defaults to 2. After validation it walks periods 1 through the requested one,
 * depreciating the remaining book value by factor/life each time, and returns the last period's
 * amount.
 */
using System;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class DdbFunctionExpression : MultiArgumentsFunctionExpression
    {
        public DdbFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            var arguments = _arguments;
            double cost = context.GetValue(startIndex).GetNumber(context, true);
            double salvage = context.GetValue(startIndex + 1).GetNumber(context, true);
            int life = context.CastToInt(context.GetValue(startIndex + 2).GetNumber(context, true));
            int period = context.CastToInt(context.GetValue(startIndex + 3).GetNumber(context, true));
            double factor;
            double depreciation;
            double accumulated;
            if (arguments.Length == 5)
            {
                factor = context.GetValue(startIndex + 4).GetNumber(context, true);
            }
            else
            {
                factor = 2.0;
            }
            depreciation = 0.0;
            accumulated = 0.0;
            // If reading any argument set a context error, no result is written.
            if (context.Error == CalcError.None)
            {
                // Non-positive life, negative cost, a period beyond life, a non-positive factor or
                // a non-positive period each give #NUM!.
                if ((life <= 0) || (cost < 0.0))
                {
                    context.Error = CalcError.Number;
                }
                else if (life < period)
                {
                    context.Error = CalcError.Number;
                }
                else if (factor <= 0.0)
                {
                    context.Error = CalcError.Number;
                }
                else if (period <= 0)
                {
                    context.Error = CalcError.Number;
                }
                else
                {
                    // When the cost does not exceed the salvage value, there is nothing to
                    // depreciate and the result is 0.
                    if (cost <= salvage)
                    {
                        result.SetValue(0.0);
                        return;
                    }
                    else
                    {
                        // Each step is capped so that accumulated depreciation never exceeds cost
                        // − salvage. For example, cost 1000, salvage 100, life 5 and factor 2 give
                        // 400, 240, 144, 86.4, and then min(51.84, 29.6) = 29.6 in period 5.
                        for (int i = 1; i <= period; i++)
                        {
                            depreciation = (cost - accumulated) * (factor / life);
                            depreciation = System.Math.Min(depreciation, cost - accumulated - salvage);
                            accumulated += depreciation;
                        }
                        result.SetValue(context, depreciation);
                        return;
                    }
                }
            }
        }

        internal override int GetAutoFormatting(ICalcWorksheet worksheet, int row, int column, out bool isFromCell)
        {
            isFromCell = false;
            return 8;
        }
    }
}
