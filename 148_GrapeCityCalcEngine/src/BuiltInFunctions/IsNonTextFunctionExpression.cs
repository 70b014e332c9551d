/*
 * Computes ISNONTEXT, which is FALSE only for text. Every other resolved type, including errors
 * and multi-area references, gives TRUE. Non-primitive operands are read until a listed type
 * appears. The context error is cleared at the start of each pass, so error inputs return TRUE
 * instead of an error. The remaining overrides govern single-cell evaluation and implicit
 * intersection of the argument.
 */
using System.Runtime.CompilerServices;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class IsNonTextFunctionExpression : OneArgumentFunctionExpression
    {
        public IsNonTextFunctionExpression(Function function, Expression[] args)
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
                // Cleared inside the loop so that an error left by the previous read is dropped
                // before the type is examined.
                context.SetErrorDirect(CalcError.None);
                switch (operand._valueType)
                {
                    case ValueType.Text:
                        result.SetValue(false);
                        return;

                    case ValueType.Empty:
                    case ValueType.Error:
                    case ValueType.Logical:
                    case ValueType.Number:
                    case ValueType.DateTime:
                    case ValueType.TimeSpan:
                    // Delegate values are listed here, as reading them does not change their type.
                    case ValueType.Delegate:
                    // Multi-area references are not read down and count as non-text.
                    case ValueType.MultiReference:
                        result.SetValue(true);
                        return;

                    default:
                        operand.ReadValueFromNonPrimitive(context);
                        break;
                }
            }
        }
    }
}
