/*
 * Passes a number and the degrees of freedom, cast to a long, to the context's Chidist and stores
 * whatever it returns.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal class ChidistFunctionExpression : TwoArgumentsFunctionExpression
    {
        public ChidistFunctionExpression(Function function, Expression[] args) : base(function, args) { }
        
#region Private

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
        {
            double number1 = operand1.GetNumber(context, true);
            result.SetValue(context.Chidist(number1, context.CastToLong(operand2.GetNumber(context, true))));
        }
        
#endregion
    }
}
