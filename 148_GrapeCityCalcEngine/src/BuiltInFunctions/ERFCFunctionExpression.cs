/*
 * Computes ERFC for one numeric argument through the normal distribution, using erf(x) = 2·Φ(x·√2)
 * − 1 and returning 1 − erf(x).
 */
using System;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal class ERFCFunctionExpression : OneArgumentFunctionExpression
    {
        public ERFCFunctionExpression(Function function, Expression[] args) : base(function, args) { }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result)
        {
            double engelsAbsolute = operand.GetOneCellAvailableNumberExceptLogical(context);
            // The result is written only when reading the argument left no error in the context.
            if (context.Error == CalcError.None)
            {
                // Example: x = 0 gives Φ(0) = 0.5, so nd = 0 and the result is 1.
                double nd = Distribution.NormDistCumulative(engelsAbsolute * Math.Sqrt(2)) * 2 - 1;
                result.SetValue(context, 1 - nd);
            }
        }

        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex) => FunctionIsSingleCellAllowable(context, expressionIndex, firstArgResultIndex);

        internal override bool ShouldWrapBySingleFunction(int expressionIndex) => FunctionShouldWrapBySingleFunction(expressionIndex);

        internal override bool IsAppliedImplicitIntersection(int expressionIndex) => FunctionIsAppliedImplicitIntersection(expressionIndex);
    }
}
