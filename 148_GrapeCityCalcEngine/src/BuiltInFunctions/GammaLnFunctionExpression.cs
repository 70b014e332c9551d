/*
 * Reads the single operand as a number and stops on any conversion error. Zero or negative input
 * gives #NUM!, and any other value returns Distribution.GammaLn of it.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class GammaLnFunctionExpression : OneArgumentFunctionExpression
    {
        public GammaLnFunctionExpression(Function function, Expression[] args) 
            : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result)
        {
            var x = operand.GetNumber(context, true);
            if (context.Error != CalcError.None)
                return;

            if (x <= 0)
            {
                context.Error = CalcError.Number;
                return;
            }

            result.SetValue(context, Distribution.GammaLn(x));
        }
    }
}
