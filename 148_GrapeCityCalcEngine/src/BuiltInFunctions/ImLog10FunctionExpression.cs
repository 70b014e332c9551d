/*
 * Computes the base-10 logarithm of a complex number given as text for IMLOG10. The operand's
 * single-cell text is read first, and any error raised by that read ends evaluation with the error
 * kept. Otherwise the text is parsed with the context's culture and date settings. Unparsable text
 * sets #NUM!, as does a zero value, whose logarithm is undefined. Any other value is formatted
 * back to text through the context.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions {
    internal sealed class ImLog10FunctionExpression : OneArgumentFunctionExpression {
        public ImLog10FunctionExpression(Function function, Expression[] args) : base(function, args) {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result) {
            string text = operand.GetOneCellAvailableTextExceptLogical(context);
            if (context.Error != CalcError.None) {
                return;
            }
            if (Complex.TryParse(text, context.Culture, out Complex complex, context.ExcelDateTimeCompatible, context.Date1904)) {
                // Only an exact zero in both parts is rejected, so a value such as "0.0001i" goes
                // on to the logarithm.
                if (complex.Real == 0d && complex.Imaginary == 0d) {
                    context.Error = CalcError.Number;
                }
                else {
                    complex.Log10();
                    result.SetValue(complex.ToString(context));
                }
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
