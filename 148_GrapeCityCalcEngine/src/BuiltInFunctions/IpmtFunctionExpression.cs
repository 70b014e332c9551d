/*
 * Computes IPMT, the interest portion of one period's payment at a fixed rate. Evaluate reads
 * rate, period, period count and present value, plus the optional future value and type, from
 * consecutive context slots. It checks the period range, derives the payment with CalculatePmt
 * (built on CalculatePVIF and CalculateFVIFA), then gets the interest from CalculateInterestPart.
 * Each helper turns an infinite result into #NUM! and returns 0.
 */
using System.Runtime.CompilerServices;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class IpmtFunctionExpression : MultiArgumentsFunctionExpression
    {
        public IpmtFunctionExpression(Function function, Expression[] args)
            : base(function, args)
        {
        }

        /// <summary>
        /// Only the interest is stored. The payment that Evaluate also returns is discarded here.
        /// </summary>
        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            double pmt, ipmt;
            Evaluate(context, startIndex, _arguments.Length, out pmt, out ipmt);
            result.SetValue(context, ipmt);
        }

        /// <summary>
        /// pmt = (-pv * (1+rate)^nper - fv) / ((1 + rate*type) * fvifa). For example, rate 0, nper
        /// 10, pv 1000, fv 0 and type 0 give -1000 / (1 * 10) = -100.
        /// </summary>
        private static double CalculatePmt(EvaluationContext context, double rate, double nper, double pv, double fv, double type)
        {
            double pvif = CalculatePVIF(context, rate, nper);
            double fvifa = CalculateFVIFA(context, rate, nper);

            double t1 = -pv * pvif - fv;
            double t2 = 1.0 + rate * type;
            double t3 = t2 * fvifa;

            double result = t1 / t3;

            if (double.IsInfinity(result))
            {
                context.Error = CalcError.Number;
                return 0.0;
            }

            return result;
        }

        private static double CalculatePVIF(EvaluationContext context, double rate, double nper)
        {
            var result = System.Math.Pow(1 + rate, nper); // MathOptimizer.Pow can't be used here because of Bug#343680.
            if (double.IsInfinity(result))
            {
                context.Error = CalcError.Number;
                return 0.0;
            }

            return result;
        }

        private static double CalculateFVIFA(EvaluationContext context, double rate, double nper)
        {
            // At rate 0 the annuity factor is just nper, which avoids dividing 0 by 0. Otherwise
            // it is ((1+rate)^nper - 1) / rate; for example, rate 0.1 and nper 2 give 0.21 / 0.1 =
            // 2.1.
            if (rate == 0.0)
                return nper;

            double t1 = MathOptimizer.Pow(1.0 + rate, nper);
            double t2 = t1 - 1.0;
            double result = t2 / rate;

            if (double.IsInfinity(result))
            {
                context.Error = CalcError.Number;
                return 0.0;
            }

            return result;
        }

        /// <summary>
        /// Gives the interest after per whole periods have elapsed. At per 0 it reduces to -pv *
        /// rate; for example, pv 1000 and rate 0.1 give -100.
        /// </summary>
        private static double CalculateInterestPart(EvaluationContext context, double pv, double pmt, double rate, double per)
        {
            double t1 = MathOptimizer.Pow(1.0 + rate, per);
            double t2 = t1 - 1.0;
            double result = -(pv * t1 * rate + pmt * t2);

            if (double.IsInfinity(result))
            {
                context.Error = CalcError.Number;
                return 0.0;
            }

            return result;
        }

        internal static void Evaluate(
            EvaluationContext context,
            int startIndex,
            int argumentsLength,
            out double pmt,
            out double ipmt)
        {
            pmt = 0.0;
            ipmt = 0.0;

            var rate = context.GetValue(startIndex).GetNumber(context, true);
            var per = context.GetValue(startIndex + 1).GetNumber(context, true);
            var nper = context.GetValue(startIndex + 2).GetNumber(context, true);
            var pv = context.GetValue(startIndex + 3).GetNumber(context, true);

            double fv, type;
            // A fifth argument supplies fv and a sixth supplies type. Both default to 0.
            if (argumentsLength >= 5)
            {
                fv = context.GetValue(startIndex + 4).GetNumber(context, true);
                if (argumentsLength == 6)
                {
                    type = context.GetValue(startIndex + 5).GetNumber(context, true);
                }
                else
                {
                    type = 0.0;
                }
            }
            else
            {
                fv = 0.0;
                type = 0.0;
            }

            if (context.Error == CalcError.None)
            {
                // Valid periods run from 1 up to, but not including, nper + 1. For example, with
                // nper 12, 12.5 is accepted and 13 is rejected.
                if (per < 1.0 || per >= nper + 1.0)
                {
                    context.Error = CalcError.Number;
                }
                else
                {
                    pmt = CalculatePmt(context, rate, nper, pv, fv, type);
                    // type 0 computes interest at the end of the period. Any other value takes the
                    // start-of-period branch, where period 1 leaves ipmt at 0.
                    if (type == 0.0)
                    {
                        ipmt = CalculateInterestPart(context, pv, pmt, rate, per - 1);
                    }
                    else if (per >= 2.0)
                    {
                        // With payments at the start of a period, the first payment carries no
                        // interest; later ones accrue on the balance left after the first payment.
                        ipmt = CalculateInterestPart(context, pv + pmt, pmt, rate, per - 2);
                    }
                }
            }
        }

        /// <summary>
        /// Returns a fixed format code and reports that it does not come from a cell.
        /// </summary>
        internal override int GetAutoFormatting(ICalcWorksheet worksheet, int row, int column, out bool isFromCell)
        {
            isFromCell = false;
            return 8;
        }
    }
}
