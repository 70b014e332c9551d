/*
 * Computes ISPMT as pv * rate * (per / nper - 1). For example, pv 1000, rate 0.1, per 1 and nper 4
 * give 100 * (0.25 - 1) = -75. An nper of 0 gives #DIV/0!, and earlier argument errors leave the
 * result unset.
 */
using System.Runtime.CompilerServices;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class IspmtFunctionExpression : MultiArgumentsFunctionExpression
    {
        public IspmtFunctionExpression(Function function, Expression[] args)
            : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            var rate = context.GetValue(startIndex).GetNumber(context, true);
            var per = context.GetValue(startIndex + 1).GetNumber(context, true);
            var nper = context.GetValue(startIndex + 2).GetNumber(context, true);
            var pv = context.GetValue(startIndex + 3).GetNumber(context, true);

            if (context.Error == CalcError.None)
            {
                if (nper == 0.0)
                {
                    context.Error = CalcError.DivideByZero;
                }
                else
                {
                    result.SetValue(context, pv * rate * (per / nper - 1));
                }
            }
        }
    }
}
