/*
 * Evaluates the CUMIPMT worksheet function. It reads six numbers from consecutive
 * evaluation-context value slots and stores the value computed by the context's CumIpmt helper as
 * the result. All three argument-handling overrides return false for every argument index.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class CUMIPMTFunctionExpression : MultiArgumentsFunctionExpression
    {
        public CUMIPMTFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        /// <summary>
        /// Returns false for every argument index and context, so no argument of this function is
        /// single-cell allowable.
        /// </summary>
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

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            // Arguments occupy consecutive slots starting at startIndex, in the order rate, nper,
            // pv, start period, end period, type. Changing the order breaks the mapping.
            double rate = context.GetValue(startIndex).GetOneCellAvailableNumberExceptLogical(context);
            double nper = context.GetValue(startIndex + 1).GetOneCellAvailableNumberExceptLogical(context);
            double pv = context.GetValue(startIndex + 2).GetOneCellAvailableNumberExceptLogical(context);
            double startPeriod = context.GetValue(startIndex + 3).GetOneCellAvailableNumberExceptLogical(context);
            double endPeriod = context.GetValue(startIndex + 4).GetOneCellAvailableNumberExceptLogical(context);
            double type = context.GetValue(startIndex + 5).GetOneCellAvailableNumberExceptLogical(context);
            // The whole calculation is delegated to the context. The value is stored with the
            // SetValue overload that takes no context.
            result.SetValue(context.CumIpmt(rate, nper, pv, startPeriod, endPeriod, type));
        }

    }
}
