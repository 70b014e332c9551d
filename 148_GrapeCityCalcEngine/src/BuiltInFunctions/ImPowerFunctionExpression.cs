/*
 * Raises a complex number, given as text in the first argument, to a real power taken from the
 * second argument for IMPOWER. The base is parsed with the context's culture and date settings,
 * and a parse failure sets #NUM! at once. The exponent is read as a number, and any error from
 * reading it is caught by the check that follows. A zero base is handled without calling Pow.
 * Every other base goes through Complex.Pow and is formatted back to text through the context.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions {
    using System;
    using ValueType = GrapeCity.CalcEngine.ValueType;

    internal sealed class ImPowerFunctionExpression : TwoArgumentsFunctionExpression {
        public ImPowerFunctionExpression(Function function, Expression[] args) : base(function, args) {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand1, Value operand2, ref CellValue result) {
            Complex complex;
            bool isLiteral = operand1._valueType == ValueType.AdjustableReference || operand1._valueType == ValueType.Reference || operand1._valueType == ValueType.Reference3D;
            string text = operand1.GetOneCellAvailableTextExceptLogical(context);
            if (isLiteral && operand1._valueType == ValueType.Empty) {
                complex = Complex.Zero;
            }
            else if (!Complex.TryParse(text, context.Culture, out complex, context.ExcelDateTimeCompatible, context.Date1904)) {
                context.Error = CalcError.Number;
                return;
            }
            double exponent = operand2.GetOneCellAvailableNumberExceptLogical(context);
            if (context.Error != CalcError.None) {
                return;
            }

            // Zero raised to a positive power is the text "0". Zero raised to zero or to a
            // negative power, for example IMPOWER("0",-1), sets #NUM!.
            if (complex.Real == 0d && complex.Imaginary == 0d) {
                if (exponent > 0d) {
                    result.SetValue("0");
                }
                else {
                    context.Error = CalcError.Number;
                }
                return;
            }

            // The exponent is a real double, so for example "i" raised to 2 gives -1.
            Complex power = Complex.Pow(complex, exponent);
            result.SetValue(power.ToString(context));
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
