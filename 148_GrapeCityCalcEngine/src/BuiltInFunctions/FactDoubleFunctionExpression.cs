/*
 * Evaluates FACTDOUBLE on one number read from a single-cell operand, storing the context's
 * FactDouble result through the context-aware setter.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class FactDoubleFunctionExpression : OneArgumentFunctionExpression
    {
        public FactDoubleFunctionExpression(Function function, Expression[] args)
            : base(function, args) {
        }

        /// <summary>
        /// All three array queries answer false, so the argument is never taken as a single cell,
        /// wrapped, or implicitly intersected.
        /// </summary>
        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex) {
            return false;
        }

        internal override bool ShouldWrapBySingleFunction(int expressionIndex) {
            return false;
        }

        internal override bool IsAppliedImplicitIntersection(int expressionIndex) {
            return false;
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result) {
            double number = operand.GetOneCellAvailableNumberExceptLogical(context);
            result.SetValue(context, context.FactDouble(number));
        }
    }
}
