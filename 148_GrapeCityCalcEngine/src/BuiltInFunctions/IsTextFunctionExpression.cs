/*
 * Computes ISTEXT, which is TRUE only when the operand resolves to text. Non-primitive operands
 * are read with ReadValueFromNonPrimitive until a listed type appears. Unlike ISNUMBER and
 * ISNONTEXT, this loop clears the context error only in the Error case, which returns FALSE.
 * Single-cell evaluation and argument wrapping follow the same spilled-array and
 * implicit-intersection rules as the other IS functions.
 */
using System.Runtime.CompilerServices;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class IsTextFunctionExpression : OneArgumentFunctionExpression
    {
        public IsTextFunctionExpression(Function function, Expression[] args)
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
                switch (operand._valueType)
                {
                    case ValueType.Text:
                        result.SetValue(true);
                        return;

                    case ValueType.Empty:
                    case ValueType.Logical:
                    case ValueType.Number:
                    case ValueType.DateTime:
                    case ValueType.TimeSpan:
                    case ValueType.Delegate:
                    case ValueType.MultiReference:
                        result.SetValue(false);
                        return;

                    // The error is cleared so that an error input answers FALSE instead of
                    // propagating.
                    case ValueType.Error:
                        context.SetErrorDirect(CalcError.None);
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
