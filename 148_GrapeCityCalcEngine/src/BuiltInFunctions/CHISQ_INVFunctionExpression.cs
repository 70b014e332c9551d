/*
 * Returns the inverse chi-squared distribution for a probability and the degrees of freedom cast
 * to a long. The result is left unset if either read or the cast set an error.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class CHISQ_INVFunctionExpression : TwoArgumentsFunctionExpression
    {
        public CHISQ_INVFunctionExpression(Function function, Expression[] args) : base(function, args) { }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
        {
            var probability = operand1.GetNumber(context, true);
            var freedom = context.CastToLong(operand2.GetNumber(context, true));
            if (context.Error == CalcError.None)
                result.SetValue(context.InverseChiSquaredDistribution(probability, freedom));
        }
    }
}
