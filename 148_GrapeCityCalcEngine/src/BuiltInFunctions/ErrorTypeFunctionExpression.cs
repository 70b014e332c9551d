/*
 * Implements ERROR.TYPE by returning the numeric CalcError code of the error held by the argument.
 * It gives #N/A when the argument holds no error or holds CalcError.Exception.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class ErrorTypeFunctionExpression : OneArgumentFunctionExpression
    {
        private const int ErrorTypeLimit = 15;

        public ErrorTypeFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result)
        {
            CalcError error = operand.GetError(context);
            if (error == CalcError.None || error == CalcError.Exception)
            {
                context.Error = CalcError.NotAvailable;
                return;
            }

            // Clears the context error so the code comes back as a number rather than as an error.
            context.SetErrorDirect(CalcError.None);
            // Codes at or above 15 are reported as the numeric value of CalcError.None.
            result.SetValue((byte)error < ErrorTypeLimit ? (double)error : (double)CalcError.None);
        }
    }
}
