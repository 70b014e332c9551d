/*
 * Implements FLOOR by reading the number and the significance as numbers and returning what
 * context.Floor computes from them, in that order.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    // http://support.microsoft.com/en-us/kb/213905/ja
    internal sealed class FloorFunctionExpression : TwoArgumentsFunctionExpression
    {
        public FloorFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
        {
            double op1 = operand1.GetNumber(context, true);
            double op2 = operand2.GetNumber(context, true);
            result.SetValue(context.Floor(op1,op2));
        }
    }
}
