/*
 * Computes ISLOGICAL, which is TRUE only for a logical value once references and other
 * non-primitive operands are read down to a primitive type. The context error is cleared before
 * the check and after each read, so error inputs and failed reads give FALSE instead of an error.
 * The other overrides allow single-cell evaluation with spilled arrays or single-cell formulas and
 * follow the argument's implicit intersection.
 */
using System.Runtime.CompilerServices;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class IsLogicalFunctionExpression : OneArgumentFunctionExpression
    {
        public IsLogicalFunctionExpression(Function function, Expression[] args)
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
            // Cleared first so that an error already raised by the operand does not survive
            // alongside a direct result.
            context.SetErrorDirect(CalcError.None);
            while (true)
            {
                switch (operand._valueType)
                {
                    case ValueType.Logical:
                        result.SetValue(true);
                        return;

                    case ValueType.Empty:
                    case ValueType.Error:
                    case ValueType.Text:
                    case ValueType.Number:
                    case ValueType.DateTime:
                    case ValueType.TimeSpan:
                    case ValueType.Delegate:
                        result.SetValue(false);
                        return;

                    // A multi-area reference is not read down and counts as non-logical.
                    case ValueType.MultiReference:
                        result.SetValue(false);
                        return;

                    default:
                        // Reading may raise an error. It is cleared, and the loop then examines
                        // the operand's new type.
                        operand.ReadValueFromNonPrimitive(context);
                        context.SetErrorDirect(CalcError.None);
                        break;
                }
            }
        }
    }
}
