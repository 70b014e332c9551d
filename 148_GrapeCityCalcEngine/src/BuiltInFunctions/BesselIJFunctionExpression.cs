/*
 * Computes BESSELI or BESSELJ, chosen by the function id, from the power series in x/2. The order
 * is cast to int, and a negative order is a Number error. The overrides turn off single-cell
 * arguments, wrapping and implicit intersection for both arguments.
 */
using System;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal class BESSELIJFunctionExpression : TwoArgumentsFunctionExpression
    {
        public BESSELIJFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex) => false;
        internal override bool ShouldWrapBySingleFunction(int expressionIndex) => false;
        internal override bool IsAppliedImplicitIntersection(int expressionIndex) => false;

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
        {
            var val1 = operand1.GetOneCellAvailableNumberExceptLogical(context);
            var val2 = context.CastToInt(operand2.GetOneCellAvailableNumberExceptLogical(context));
            // The number conversions above may already have set an error, in which case evaluation
            // stops here.
            if (context.Error != CalcError.None) { return; }
            if (val2 < 0)
            {
                context.Error = CalcError.Number;
            }
            else
            {
                result.SetValue(context, Bessel(val1, val2, _function._functionId == BuiltinFunction.BESSELI ));
            }
        }

        /// <summary>
        /// Sums terms of the form (x/2)^(n+2k) / (k!·(n+k)!). num4 holds the power, x holds n!·k!,
        /// and num7 holds (n+1)…(n+k). BESSELI adds every term, while BESSELJ alternates the sign.
        /// </summary>
        private double Bessel(double num, int order, bool modified)
        {
            if (order < 0)
            {
                return double.NaN;
            }

            const int MaxIter = 100;

            double bk;
            double num2 = num * 0.5;
            double num3 = num2 * num2;
            double num4 = Math.Pow(num2, order);
            // A power of x/2 that overflows ends the computation with positive infinity.
            if (num4 > double.MaxValue || num4 < double.MinValue)
            {
                return double.PositiveInfinity;
            }

            double x = MathOptimizer.Factorial(order);
            double num6 = 0.0;
            double num7 = 1.0;
            double num8 = order;
            bk = num4 / x;
            // num9 starts at 0.9·bk so that the first comparison differs. The loop ends when
            // adding a term no longer changes bk, or after 100 iterations.
            double num9 = bk * 0.9;
            int iter = MaxIter;
            if (modified){

                while (bk != num9 && iter!=0)
                {
                    num4 *= num3;
                    num6 += 1.0;
                    x *= num6;
                    num8 += 1.0;
                    num7 *= num8;
                    num9 = bk;
                    bk += ((num4 / x) / num7);
                    --iter;
                }

                return bk;
            }

            //second method
            bool isSubtraction = false;
            while (bk != num9 && iter!=0) // difference until a certain number of decimal digits
            {
                num4 *= num3;
                num6 += 1.0;
                x *= num6;
                num8 += 1.0;
                num7 *= num8;
                num9 = bk;
                if (isSubtraction)
                {
                    bk += ((num4 / x) / num7);
                }
                else
                {
                    bk -= ((num4 / x) / num7);
                }
                --iter;
                isSubtraction = !isSubtraction;

            }

            return bk;
        }
    }
}
