/*
 * Rounds the first argument with the context's Ceiling, using the second argument as the
 * significance.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class CeilingFunctionExpression : TwoArgumentsFunctionExpression
    {
        public CeilingFunctionExpression(Function function, Expression[] args) : base(function, args) { }

#region Private

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
        {
            var number = operand1.GetNumber(context, true);
            // Only an error from reading the number is checked before the call; the significance
            // is read inside the call.
            if (context.Error == CalcError.None)
                result.SetValue(context.Ceiling(number, operand2.GetNumber(context, true)));
        }

#endregion
    }
}
