/*
 * Computes CombinA for a total and a chosen count, both cast to int, and sets the result only when
 * reading and casting raised no error.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class COMBINAFunctionExpression : TwoArgumentsFunctionExpression
    {
        public COMBINAFunctionExpression(Function function, Expression[] args) : base(function, args) { }

#region Private

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
        {
            int total = context.CastToInt(operand1.GetNumber(context, true));
            int choose = context.CastToInt(operand2.GetNumber(context, true));
            if (context.Error == CalcError.None)
            {
                result.SetValue(context.CombinA(total, choose));
            }
        }
        
#endregion
    }
}
