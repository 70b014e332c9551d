/*
 * Evaluates both the plain Macaulay DURATION and its modified form in one class; the flag passed
 * at construction decides which one an instance returns. Six arguments come from consecutive
 * context slots. The dates and frequency are truncated to int, and basis defaults to 0 when only
 * five arguments are given.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class DurationFunctionExpression : MultiArgumentsFunctionExpression
    {
        private readonly bool _modifiedMacauleyDuration;

        public DurationFunctionExpression(Function function, Expression[] args, bool modifiedMacauleyDuration)
            : base(function, args) {
            _modifiedMacauleyDuration = modifiedMacauleyDuration;
        }

        /// <summary>
        /// Every argument is refused as a single cell, as a wrapping target, and for implicit
        /// intersection.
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
            int num = context.CastToInt(context.GetValue(startIndex).GetOneCellAvailableNumberExceptLogical(context));
            int num2 = context.CastToInt(context.GetValue(startIndex + 1).GetOneCellAvailableNumberExceptLogical(context));
            double num3 = context.GetValue(startIndex + 2).GetOneCellAvailableNumberExceptLogical(context);
            double num4 = context.GetValue(startIndex + 3).GetOneCellAvailableNumberExceptLogical(context);
            int num5 = context.CastToInt(context.GetValue(startIndex + 4).GetOneCellAvailableNumberExceptLogical(context));
            int b = (ExpressionCount != 5) ? context.CastToInt(context.GetValue(startIndex + 5).GetOneCellAvailableNumberExceptLogical(context)) : 0;
            if (context.Error == CalcError.None) {
                // The modified value divides the plain duration by one plus num4 over num5; a
                // duration of 4 with num4 = 0.08 and num5 = 2 gives 4 / 1.04, about 3.846.
                if (_modifiedMacauleyDuration) {
                    double num6 = context.Duration(num, num2, num3, num4, num5, b);
                    result.SetValue(context, num6 / (1.0 + num4 / num5));
                    return;
                }
                result.SetValue(context.Duration(num, num2, num3, num4, num5, b));
            }
        }
    }
}
