/*
 * Reads the single operand as a number and stores the context's Phi of it; the operand arrives
 * already evaluated from the one-argument base class.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class PHIFunctionExpression : OneArgumentFunctionExpression
    {
        public PHIFunctionExpression(Function function, Expression[] args)
          : base(function, args) { }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result)
        {
            double x = operand.GetNumber(context);
            result.SetValue(context, context.Phi(x));
        }
    }
}
