/*
 * Implements MOD. Both operands are read with GetNumber, and the pair goes to the context's Mod
 * helper, whose return value is stored as the cell result.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    sealed class ModFunctionExpression: TwoArgumentsFunctionExpression
    {
        #region ctor
        public ModFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }
        #endregion

        #region methods
        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
        {
            var operandNum1 = operand1.GetNumber(context, true);
            var operandNum2 = operand2.GetNumber(context, true);

            result.SetValue(context.Mod(operandNum1, operandNum2));
        }
        #endregion
    }
}
