/*
 * Evaluates T.DIST.2T from a number x and a degrees-of-freedom argument, passing both to
 * context.T_Dist_2T.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    sealed class T_Dist_2TFunctionExpression : TwoArgumentsFunctionExpression
    {
        public T_Dist_2TFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
        {
			double x = operand1.GetNumber(context, true);
			// Degrees of freedom go through CastToLong; a read error leaves the result unset.
			long n = context.CastToLong(operand2.GetNumber(context, true));
			if (context.Error == CalcError.None)
				result.SetValue(context.T_Dist_2T(x, n));
		}
    }
}
