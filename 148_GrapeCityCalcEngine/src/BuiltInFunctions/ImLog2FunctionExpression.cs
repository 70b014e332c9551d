/*
 * Computes the base-2 logarithm of a complex number given as text for IMLOG2. The operand's
 * single-cell text is read, and any error from that read ends evaluation with the error kept. The
 * text is then parsed with the context's culture and date settings. Unparsable text sets #NUM!, as
 * does a zero value, whose logarithm is undefined. Other values go through Complex.Log and are
 * formatted back to text through the context.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions {
    internal sealed class ImLog2FunctionExpression : OneArgumentFunctionExpression {
        public ImLog2FunctionExpression(Function function, Expression[] args) : base(function, args) {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result) {
            string text = operand.GetOneCellAvailableTextExceptLogical(context);
            if (context.Error != CalcError.None) {
                return;
            }
            if (Complex.TryParse(text, context.Culture, out Complex complex, context.ExcelDateTimeCompatible, context.Date1904)) {
                if (complex.Real == 0d && complex.Imaginary == 0d) {
                    context.Error = CalcError.Number;
                }
                else {
                    // Complex.Log with base 2 gives the base-2 logarithm; for example "8" yields
                    // the value 3.
                    result.SetValue(Complex.Log(complex, 2d).ToString(context));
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
