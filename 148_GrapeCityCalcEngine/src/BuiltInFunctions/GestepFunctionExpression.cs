/*
 * Returns 1.0 when a number is at least a threshold and 0.0 otherwise. With one argument the
 * threshold is 0, so (5, 4) gives 1.0 and −1 alone gives 0.0.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class GestepFunctionExpression : MultiArgumentsFunctionExpression
    {
        public GestepFunctionExpression(Function function, Expression[] args) 
            : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            double stepSize;
            if (_arguments.Length == 2)
            {
                // Any earlier error on the context is discarded before the threshold is read.
                context.SetErrorDirect(CalcError.None);
                stepSize = context.GetValue(startIndex + 1).GetOneCellAvailableNumberExceptLogical(context);
            }
            else
            {
                stepSize = 0;
            }

            var numberRange = _arguments[0];
            // An empty first argument gives #N/A rather than being read as zero.
            if ((numberRange._exprType == ExpressionTypes.Empty))
            {
                context.Error = CalcError.NotAvailable;
                return;
            }

            // It is not specified that it should not be in array formula, but not in array formula seems correct. So we do not check, ProcessPrecedent may be skipped.
            var numberValue = context.GetValue(startIndex);
            var number = numberValue.GetOneCellAvailableNumberExceptLogical(context);

            // The comparison is inclusive, so a number equal to the threshold gives 1.0.
            result.SetValue(number >= stepSize ? 1.0 : 0.0);
        }

        /// <summary>
        /// The three single-cell and implicit-intersection queries all defer to the shared
        /// Function* helpers of the base class.
        /// </summary>
        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
             => FunctionIsSingleCellAllowable(context, expressionIndex, firstArgResultIndex);

        internal override bool ShouldWrapBySingleFunction(int expressionIndex)
            => FunctionShouldWrapBySingleFunction(expressionIndex);

        internal override bool IsAppliedImplicitIntersection(int expressionIndex)
            => FunctionIsAppliedImplicitIntersection(expressionIndex);
    }
}
