/*
 * Casts two arguments to int and stores the context's Combin result. The second argument is read
 * and cast only when the first cast left no error; otherwise the result stays unset and the error
 * remains in the context.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class CombinFunctionExpression : TwoArgumentsFunctionExpression
    {
        public CombinFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
        {
            int n = context.CastToInt(operand1.GetNumber(context));
            if (context.Error is CalcError.Success)
            {
                result.SetValue(context.Combin(n, context.CastToInt(operand2.GetNumber(context))));
            }
        }
    }
}
