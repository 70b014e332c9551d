/*
 * Converts the single operand to a number and returns context.Gauss of it. If the conversion set
 * an error on the context, evaluation ends there instead.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class GAUSSFunctionExpression : OneArgumentFunctionExpression
    {
        public GAUSSFunctionExpression(Function function, Expression[] args) 
            : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result)
        {
            var x = operand.GetNumber(context, true);

            if (context.Error != CalcError.None)
                return;

            result.SetValue(context.Gauss(x));
        }
    }
}
