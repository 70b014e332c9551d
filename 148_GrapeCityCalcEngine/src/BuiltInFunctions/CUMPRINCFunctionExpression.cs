/*
 * Evaluates the CUMPRINC worksheet function. It reads six numbers from consecutive context value
 * slots and stores the result of the context's CumPrinc helper. Only the single-cell check is
 * overridden, and it always returns false.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class CUMPRINCFunctionExpression : MultiArgumentsFunctionExpression
    {
        public CUMPRINCFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        /// <summary>
        /// Returns false for every argument index, so no argument is single-cell allowable.
        /// </summary>
        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
        {
            return false;
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            // The slot order is rate, nper, pv, start period, end period, type, starting at
            // startIndex. It matches the order used by CumPrinc's parameters.
            double rate = context.GetValue(startIndex).GetOneCellAvailableNumberExceptLogical(context);
            double nper = context.GetValue(startIndex + 1).GetOneCellAvailableNumberExceptLogical(context);
            double pv = context.GetValue(startIndex + 2).GetOneCellAvailableNumberExceptLogical(context);
            double startPeriod = context.GetValue(startIndex + 3).GetOneCellAvailableNumberExceptLogical(context);
            double endPeriod = context.GetValue(startIndex + 4).GetOneCellAvailableNumberExceptLogical(context);
            double type = context.GetValue(startIndex + 5).GetOneCellAvailableNumberExceptLogical(context);
            result.SetValue(context.CumPrinc(rate, nper, pv, startPeriod, endPeriod, type));
        }

    }
}
