/*
 * Computes ISBLANK for one operand. References and other non-primitive values are read down to a
 * primitive value, and the result is TRUE only when that value is empty. Errors raised along the
 * way are cleared, so an error input returns FALSE instead of propagating. Single-cell evaluation
 * is allowed when spilled arrays are on or a single-cell formula is being calculated, and the
 * argument is wrapped only if implicit intersection already applies to it.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class IsBlankFunctionExpression : OneArgumentFunctionExpression
    {
        public IsBlankFunctionExpression(Function function, Expression[] args)
            : base(function, args)
        {
        }

        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
        {
            return (context._enableSpilledArray || context._isCalculatingSingleCellFormula);
        }

        internal override bool ShouldWrapBySingleFunction(int expressionIndex)
        {
            return Expression.IsAppliedImplicitIntersection(GetExpression(expressionIndex));
        }

        internal override bool IsAppliedImplicitIntersection(int expressionIndex)
        {
            return Expression.IsAppliedImplicitIntersection(GetExpression(expressionIndex));
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result)
        {
            // NOTE: It will evaluate numeric value as non-blank value even if it is zero.
            while (true)
            {
                // Each pass either finishes on a listed type or reads the non-primitive value and
                // checks its new type again.
                switch (operand._valueType)
                {
                    case ValueType.Empty:
                        result.SetValue(true);
                        goto finish;

                    // BUG#192304 reference in text.
                    case ValueType.Error:
                    case ValueType.Logical:
                    case ValueType.Text:
                    case ValueType.Number:
                    case ValueType.DateTime:
                    case ValueType.TimeSpan:
                    case ValueType.Delegate:
                        result.SetValue(false);
                        goto finish;

                    default:
                        operand.ReadValueFromNonPrimitive(context);
                        break;
                }
            }
            // Errors from the operand, or from reading it, are cleared so that the boolean is the
            // only outcome.
            finish:
            context.SetErrorDirect(CalcError.None);
        }
    }
}
