/*
 * Evaluates DOLLARFR on two numbers read from single-cell operands, storing the context's DollarFr
 * result unless either conversion raised an error.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class DollarFrFunctionExpession : TwoArgumentsFunctionExpression
    {
        public DollarFrFunctionExpession(Function function, Expression[] args)
            : base(function, args) {
        }

        /// <summary>
        /// All three array queries answer false, so neither argument is ever taken as a single
        /// cell, wrapped, or implicitly intersected.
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

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand1, Value operand2, ref CellValue result) {
            double num = operand1.GetOneCellAvailableNumberExceptLogical(context);
            double num2 = operand2.GetOneCellAvailableNumberExceptLogical(context);
            if (context.Error == CalcError.None) {
                result.SetValue(context.DollarFr(num, num2));
            }
        }
    }
}
