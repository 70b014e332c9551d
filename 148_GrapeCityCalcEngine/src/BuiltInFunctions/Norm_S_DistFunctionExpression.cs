/*
 * Evaluates NORM.S.DIST by reading a number and a cumulative flag from its two operands. It stores
 * the context's Norm_S_Dist result when neither conversion raised an error.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class Norm_S_DistFunctionExpression : TwoArgumentsFunctionExpression
    {
        public Norm_S_DistFunctionExpression(Function function, Expression[] args)
            : base(function, args) {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand1, Value operand2, ref CellValue result) {
            double a = operand1.GetNumber(context, true);
            bool logical = operand2.GetLogical(context, true);
            if (context.Error == CalcError.None) {
                result.SetValue(context.Norm_S_Dist(a, logical));
            }
        }
    }
}
