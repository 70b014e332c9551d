/*
 * Computes the future value of periodic payments at a constant rate from rate, number of periods
 * and payment; present value and payment timing are optional and default to 0.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class FvFunctionExpression : MultiArgumentsFunctionExpression
    {
        public FvFunctionExpression(Function function, Expression[] args)
            : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            double rate = context.GetValue(startIndex).GetNumber(context, makeCopy: true);
            double nper = context.GetValue(startIndex + 1).GetNumber(context, makeCopy: true);
            double pmt = context.GetValue(startIndex + 2).GetNumber(context, makeCopy: true);
            double pv;
            double type;
            // The argument count decides which optional values exist: four arguments add pv, and
            // five also add type.
            if (_arguments.Length >= 4)
            {
                pv = context.GetValue(startIndex + 3).GetNumber(context, makeCopy: true);

                if (_arguments.Length == 5)
                {
                    type = context.GetValue(startIndex + 4).GetNumber(context, makeCopy: true);
                }
                else
                {
                    type = 0;
                }
            }
            else
            {
                pv = 0;
                type = 0;
            }

            // An error from reading any argument leaves the result unset.
            if (context.Error == CalcError.None)
            {
                // If rate = 0, Fv = -(pv + pmt * nper)
                // Otherwise, Fv = -(pv * pow(1 + rate, nper) + pmt * (1 + rate * type) * (pow(1 + rate, nper) - 1) / rate).
                if (type != 0)
                    type = 1;

                if (rate == 0)
                {
                    // With rate 0, nper 10, pmt −100 and pv 0, the result is 1000.
                    double fv = -(pmt * nper + pv);
                    result.SetValue(context, fv);
                    return;
                }

                double p = MathOptimizer.Pow(1 + rate, nper);
                // A rate of −1 whose power comes out infinite is reported as DivideByZero instead
                // of returning an infinite value.
                if (rate == -1 && double.IsInfinity(p))
                {
                    context.Error = CalcError.DivideByZero;
                    return;
                }

                // For rate 0.1, nper 2, pmt −100, pv 0 and type 0: p = 1.21, so the result is
                // −(−100 · 0.21 / 0.1) = 210.
                double pv_ = -(pv * p + pmt * (1 + rate * type) * (p - 1) / rate);
                result.SetValue(context, pv_);
            }
        }

        /// <summary>
        /// Reports the fixed auto-format code 8, and says it did not come from a cell.
        /// </summary>
        internal override int GetAutoFormatting(ICalcWorksheet worksheet, int row, int column, out bool isFromCell)
        {
            isFromCell = false;
            return 8;
        }
    }
}
