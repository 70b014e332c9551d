/*
 * Computes the principal square root of a complex number given as text for IMSQRT. The operand's
 * single-cell text is read, and any error from that read is returned unchanged. The text is then
 * parsed with the context's culture and date settings, and a parse failure sets #NUM!. A value
 * that is zero in both parts yields the text "0" directly. Any other value goes through
 * Complex.Sqrt and is formatted back to text through the context.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions {
    using System;
    using ValueType = GrapeCity.CalcEngine.ValueType;

    internal sealed class ImSQRTFunctionExpression : OneArgumentFunctionExpression {
        public ImSQRTFunctionExpression(Function function, Expression[] args)
          : base(function, args) {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result) {
            bool isLiteral = operand._valueType == ValueType.AdjustableReference || operand._valueType == ValueType.Reference || operand._valueType == ValueType.Reference3D;
            string text = operand.GetOneCellAvailableTextExceptLogical(context);
            if (context.Error != CalcError.None) {
                return;
            }
            Complex complex;
            if (isLiteral && operand._valueType == ValueType.Empty) {
                complex = Complex.Zero;
            }
            else {
                if (!Complex.TryParse(text, context.Culture, out complex, context.ExcelDateTimeCompatible, context.Date1904)) {
                    context.Error = CalcError.Number;
                    return;
                }
            }

            // Both parts must be exactly zero for this shortcut; a tiny nonzero value still goes
            // through Sqrt.
            if (complex.Real == 0d && complex.Imaginary == 0d) {
                result.SetValue("0");
            }
            else {
                // For example "-4" gives the principal root 2i, and "4" gives 2.
                result.SetValue(Complex.Sqrt(complex).ToString(context));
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
