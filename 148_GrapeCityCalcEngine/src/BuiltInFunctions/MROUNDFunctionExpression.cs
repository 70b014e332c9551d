/*
 * Implements MROUND. Each operand is read as a number from a single cell, with logical values not
 * accepted. The two numbers go to the context's MRound helper, and its return value becomes the
 * cell result.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    sealed class MROUNDFunctionExpression : TwoArgumentsFunctionExpression
    {
        #region ctor
        public MROUNDFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }
        #endregion

        #region overrides
        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
        {
            return false;
        }

        internal override bool ShouldWrapBySingleFunction(int expressionIndex)
        {
            return false;
        }

        internal override bool IsAppliedImplicitIntersection(int expressionIndex)
        {
            return false;
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
        {
            // No error check sits between the two conversions and the MRound call, so both
            // operands are always read first.
            double x = operand1.GetOneCellAvailableNumberExceptLogical(context);
            double multiple = operand2.GetOneCellAvailableNumberExceptLogical(context);

            result.SetValue(context.MRound(x, multiple));
        }
        #endregion
    }
}
