/*
 * Computes ISNUMBER. Numbers, dates and time spans give TRUE, while empty, error, logical, text,
 * delegate and multi-area values give FALSE. Other value types are read down with
 * ReadValueFromNonPrimitive and checked again, and the context error is cleared on each pass so no
 * error escapes. Single-cell evaluation runs when spilled arrays or single-cell formulas apply,
 * and wrapping follows the argument's implicit intersection.
 */
using System.Runtime.CompilerServices;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class IsNumberFunctionExpression : OneArgumentFunctionExpression
    {
        public IsNumberFunctionExpression(Function function, Expression[] args)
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
            while (true)
            {
                context.SetErrorDirect(CalcError.None);
                switch (operand._valueType)
                {
                    // Dates and time spans count as numbers here, so a date value gives TRUE.
                    case ValueType.Number:
                    case ValueType.DateTime:
                    case ValueType.TimeSpan:
                        result.SetValue(true);
                        return;

                    case ValueType.Empty:
                    case ValueType.Error:
                    case ValueType.Logical:
                    case ValueType.Text:
                    case ValueType.Delegate:
                    case ValueType.MultiReference:
                        result.SetValue(false);
                        return;

                    default:
                        operand.ReadValueFromNonPrimitive(context);
                        break;
                }
            }
        }
    }
}
