/*
 * Evaluates ISEVEN by first reducing its operand to one number and then asking the context whether
 * that number is even. References to a single cell, value arrays and single-cell 3D references are
 * replaced by their values, and the loop runs again until a scalar type is reached. An empty
 * operand counts as 0, text is parsed as a number and then as a date, and multi-cell references
 * give #VALUE.
 */
using System;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class IsEvenFunctionExpression : OneArgumentFunctionExpression
    {
        public IsEvenFunctionExpression(Function function, Expression[] args)
            : base(function, args) {
        }

        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex) {
            // Single-cell treatment is allowed exactly when spilled arrays are enabled in the
            // context.
            return context._enableSpilledArray;
        }

        internal override bool ShouldWrapBySingleFunction(int expressionIndex) {
            // Wrapping uses the same static implicit-intersection test as the next method, applied
            // to the argument's expression.
            return Expression.IsAppliedImplicitIntersection(GetExpression(expressionIndex));
        }

        internal override bool IsAppliedImplicitIntersection(int expressionIndex) {
            return Expression.IsAppliedImplicitIntersection(GetExpression(expressionIndex));
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result) {
            double num = 0.0;
            bool resolved = false;
            while (!resolved) {
                // Each pass assumes the operand is settled; only the cases that replace the
                // operand in place clear the flag so the loop runs again.
                resolved = true;
                switch (operand._valueType) {
                    case ValueType.Empty:
                        num = 0.0;
                        break;
                    case ValueType.Error:
                        // An error operand passes its error into the context unchanged.
                        context.Error = operand._error;
                        break;
                    case ValueType.Text:
                        // Both parse attempts write into the shared context field _dblValue, which
                        // then supplies the number.
                        if (!context.TryConvertToDouble(operand._text, ref context._dblValue) && !context.TryConvertToDateTime(operand._text, ref context._dblValue)) {
                            context.Error = CalcError.Value;
                            num = 0.0;
                        }
                        num = context._dblValue;
                        break;
                    case ValueType.Number:
                        num = operand._number;
                        break;
                    case ValueType.DateTime:
                        num = CalcHelper.ToNumber(operand._date, context.Date1904, context.ExcelDateTimeCompatible);
                        break;
                    case ValueType.TimeSpan:
                        num = CalcHelper.ToNumber(operand._timeSpan);
                        break;
                    case ValueType.Reference:
                    case ValueType.AdjustableReference:
                        if (!operand.GetAccessibleReference(context).IsOneCell()) {
                            context.Error = CalcError.Value;
                            num = 0.0;
                            break;
                        }
                        // AssignValue overwrites the operand with the cell's value, so the next
                        // pass sees that value's real type.
                        operand.AssignValue(context, operand, true);
                        resolved = false;
                        break;
                    case ValueType.ValuesArray:
                        operand.AssignValue(context, operand, true);
                        resolved = false;
                        break;
                    case ValueType.Reference3D:
                        // Only a 3D reference spanning one source and one cell is narrowed to a
                        // plain cell reference on that source before it is resolved.
                        if (operand.Start3DReferenceIndex == operand.End3DReferenceIndex && operand._rangeReferences[0].IsOneCell()) {
                            operand.SetReference(new CellReference(operand._rangeReferences[0].Row, operand._rangeReferences[0].Column), context.GetReferenceSource(operand.Start3DReferenceIndex));
                            operand.AssignValue(context, operand, true);
                            resolved = false;
                            break;
                        }
                        context.Error = CalcError.Value;
                        break;
                    default:
                        context.Error = CalcError.Value;
                        break;
                }
            }
            // This line runs even when an error was recorded in the loop above.
            result.SetValue(context.IsEven(num));
        }
    }
}
