/*
 * Computes the hyperbolic sine of a complex number given as text for IMSINH. The operand's
 * single-cell text is read, and any error from that read is returned unchanged. The text is then
 * parsed with the context's culture and date settings. Parsed values go through Complex.Sinh and
 * are formatted back to text through the context, while unparsable text sets #NUM!. The three
 * overrides forward to the base class's Function-prefixed helpers.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions {
    using System;
    using ValueType = GrapeCity.CalcEngine.ValueType;

    internal sealed class ImSinhFunctionExpression : OneArgumentFunctionExpression {
        public ImSinhFunctionExpression(Function function, Expression[] args) : base(function, args) {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result) {
            bool isLiteral = operand._valueType == ValueType.AdjustableReference || operand._valueType == ValueType.Reference || operand._valueType == ValueType.Reference3D;
            string text = operand.GetOneCellAvailableTextExceptLogical(context);
            if (context.Error != CalcError.None) {
                return;
            }
            if (isLiteral && operand._valueType == ValueType.Empty) {
                result.SetValue("0");
                return;
            }
            // No value is rejected before Sinh, since hyperbolic sine is defined for every complex
            // number; for example "0" yields 0.
            if (Complex.TryParse(text, context.Culture, out Complex complex, context.ExcelDateTimeCompatible, context.Date1904)) {
                result.SetValue(Complex.Sinh(complex).ToString(context));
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
