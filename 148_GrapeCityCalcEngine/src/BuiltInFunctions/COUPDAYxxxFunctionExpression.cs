/*
 * Serves six coupon functions with one class. It reads settlement, maturity, frequency and an
 * optional basis from consecutive context slots, then picks the context routine by the function id
 * of the Function it was built with. The three array-handling queries are delegated to shared base
 * helpers, so all six coupon functions treat their arguments alike.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class COUPDAYxxxFunctionExpression : MultiArgumentsFunctionExpression
    {
        public COUPDAYxxxFunctionExpression(Function function, Expression[] args)
            : base(function, args) {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild) {
            int argumentStartDate = context.CastToInt(context.GetValue(startIndex).GetOneCellAvailableNumberExceptLogical(context));
            int argumentEndDate = context.CastToInt(context.GetValue(startIndex + 1).GetOneCellAvailableNumberExceptLogical(context));
            int frequency = context.CastToInt(context.GetValue(startIndex + 2).GetOneCellAvailableNumberExceptLogical(context));
            // With three arguments, basis is 0; otherwise the fourth slot is read and truncated to
            // int.
            int basis = (ExpressionCount != 3) ? context.CastToInt(context.GetValue(startIndex + 3).GetOneCellAvailableNumberExceptLogical(context)) : 0;
            if (context.Error == CalcError.None) {
                // The switch runs only when reading the arguments raised no error, so a failed
                // date conversion never reaches the coupon routines.
                switch (_function._functionId) {
                    case BuiltinFunction.COUPDAYBS:
                        result.SetValue(context.Coupdaybs(argumentStartDate, argumentEndDate, frequency, basis));
                        break;
                    case BuiltinFunction.COUPDAYS:
                        result.SetValue(context.Coupdays(argumentStartDate, argumentEndDate, frequency, basis));
                        break;
                    case BuiltinFunction.COUPDAYSNC:
                        result.SetValue(context.Coupdaysnc(argumentStartDate, argumentEndDate, frequency, basis));
                        break;
                    case BuiltinFunction.COUPNCD:
                        result.SetValue(context.Coupncd(argumentStartDate, argumentEndDate, frequency, basis));
                        break;
                    case BuiltinFunction.COUPNUM:
                        result.SetValue(context.Coupnum(argumentStartDate, argumentEndDate, frequency, basis));
                        break;
                    case BuiltinFunction.COUPPCD:
                        // Couppcd takes no basis, so the 0 to 4 range is checked here; a basis of
                        // 5 or -1 gives #NUM even though the date computed would not depend on it.
                        if (basis < 0 || basis > 4) {
                            context.Error = CalcError.Number;
                        } else {
                            // The value Couppcd returns is cast to double before it is stored.
                            result.SetValue((double)context.Couppcd(argumentStartDate, argumentEndDate, frequency));
                        }
                        break;
                    default:
                        // Any function id not listed above yields #NAME instead of a coupon value.
                        context.Error = CalcError.Name;
                        break;
                }
            }
        }

        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex) {
            return FunctionIsSingleCellAllowable(context, expressionIndex, firstArgResultIndex);
        }

        internal override bool ShouldWrapBySingleFunction(int expressionIndex) {
            return FunctionShouldWrapBySingleFunction(expressionIndex);
        }

        internal override bool IsAppliedImplicitIntersection(int expressionIndex) {
            return FunctionIsAppliedImplicitIntersection(expressionIndex);
        }
    }
}
