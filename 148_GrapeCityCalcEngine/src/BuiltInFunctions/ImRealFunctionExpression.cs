/*
 * Returns the real part of a complex number given as text for IMREAL. The operand's single-cell
 * text is parsed with the context's culture and date settings into separate real and imaginary
 * doubles. Only the real part is stored, and it is stored as a number rather than as formatted
 * text, unlike the other complex functions. An error left by the text read ends evaluation with
 * that error, and unparsable text sets #NUM!.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions {
    using System;
    using ValueType = GrapeCity.CalcEngine.ValueType;

    internal sealed class ImRealFunctionExpression : OneArgumentFunctionExpression {
        public ImRealFunctionExpression(Function function, Expression[] args) : base(function, args) {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result) {
            bool isLiteral = operand._valueType == ValueType.AdjustableReference || operand._valueType == ValueType.Reference || operand._valueType == ValueType.Reference3D;
            string text = operand.GetOneCellAvailableTextExceptLogical(context);
            if (isLiteral && operand._valueType == ValueType.Empty) {
                result.SetValue(0d);
                return;
            }
            if (context.Error != CalcError.None) {
                return;
            }
            // For example "3-4i" stores 3, and the imaginary part -4 is discarded.
            if (Complex.TryParse(text, context.Culture, out double real, out double imaginary, context.ExcelDateTimeCompatible, context.Date1904)) {
                result.SetValue(real);
            }
            else {
                context.Error = CalcError.Number;
            }
        }

        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex) {
            return this.FunctionIsSingleCellAllowable(context, expressionIndex, firstArgResultIndex);
        }

        internal override bool ShouldWrapBySingleFunction(int expressionIndex) {
            return this.FunctionShouldWrapBySingleFunction(expressionIndex);
        }

        internal override bool IsAppliedImplicitIntersection(int expressionIndex) {
            return this.FunctionIsAppliedImplicitIntersection(expressionIndex);
        }
    }
}
