/*
 * Reads the single operand as a number and returns context.GammaLn_Precise of it. If that
 * conversion set an error on the context, evaluation stops and result is left unset.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class GAMMALN_PRECISEFunctionExpression : OneArgumentFunctionExpression
    {
        public GAMMALN_PRECISEFunctionExpression(Function function, Expression[] args) 
            : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result)
        {
            var x = operand.GetNumber(context, true);

            if (context.Error != CalcError.None)
                return;

            result.SetValue(context.GammaLn_Precise(x));
        }
    }
}
