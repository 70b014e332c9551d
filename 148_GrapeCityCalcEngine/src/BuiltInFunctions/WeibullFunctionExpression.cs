/*
 * Evaluates the Weibull distribution from x, alpha, beta and a cumulative flag, all read by index.
 * Inputs must be error-free, with x at least 0 and alpha and beta positive; otherwise Number
 * replaces whatever error was set.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class WeibullFunctionExpression : MultiArgumentsFunctionExpression
    {
        public WeibullFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            double x = context.GetValue(startIndex).GetNumber(context);
            double alpha = context.GetValue(startIndex + 1).GetNumber(context);
            double beta = context.GetValue(startIndex + 2).GetNumber(context);
            bool cumulative = context.GetValue(startIndex + 3).GetLogical(context);
            if (context.Error is CalcError.Success && x >= 0 && alpha > 0 && beta > 0)
            {
                if (x > 0)
                {
                    var dbr = 0d;
                    if (cumulative)
                    {
                        dbr = 1 - System.Math.Exp(-MathOptimizer.Pow(x / beta, alpha));
                        if (dbr < 1e-08)
                        {
                            // With t = (x/beta)^alpha, this equals t·e^-t, which tracks 1 - e^-t
                            // for tiny t without the cancellation caused by subtracting from 1.
                            dbr = alpha / MathOptimizer.Pow(beta, alpha) * MathOptimizer.Pow(x, alpha - 1) * System.Math.Exp(-MathOptimizer.Pow(x / beta, alpha)) * x / alpha;
                        }
                    }
                    else
                    {
                        // This is the density. For example, x=2, alpha=1 and beta=2 give 0.5·e^-1
                        // ≈ 0.184.
                        dbr = alpha / MathOptimizer.Pow(beta, alpha) * MathOptimizer.Pow(x, alpha - 1) * System.Math.Exp(-MathOptimizer.Pow(x / beta, alpha));
                    }

                    result.SetValue(context, dbr);
                    return;
                }

                // x equal to 0 yields 0 in both the cumulative and the density mode.
                result.SetValue(0d);
                return;
            }

            context.Error = CalcError.Number;
        }
    }
}
