/*
 * Evaluates YEARFRAC from a start date, an end date and an optional basis, truncating each to int
 * before calling the context's YearFrac routine.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class YearFracFunctionExpression : MultiArgumentsFunctionExpression
    {
        public YearFracFunctionExpression(Function function, Expression[] args)
            : base(function, args) {
            RemoveFlags(ExpressionFlags.AutoFormatting);
        }

        /// <summary>
        /// All three array queries answer false for every argument.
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

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild) {
            Value value = context.GetValue(startIndex);
            // The start argument must have a type code below 18 or refer to exactly one cell;
            // anything else gives #VALUE before the other arguments are read.
            if ((byte)value._valueType < 18u || value.IsReferredOneCell()) {
                int argumentStartDate = context.CastToInt(value.GetOneCellAvailableNumberExceptLogical(context));
                int argumentEndDate = context.CastToInt(context.GetValue(startIndex + 1).GetOneCellAvailableNumberExceptLogical(context));
                // Basis is read only when there are exactly three arguments; otherwise it is 0.
                int basis = (ExpressionCount == 3) ? context.CastToInt(context.GetValue(startIndex + 2).GetOneCellAvailableNumberExceptLogical(context)) : 0;
                if (context.Error == CalcError.None) {
                    result.SetValue(context.YearFrac(argumentStartDate, argumentEndDate, basis));
                }
            } else
                context.Error = CalcError.Value;
        }
    }
}
