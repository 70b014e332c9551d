/*
 * Subtracts the second complex number from the first for IMSUB, with both given as single-cell
 * text. The culture, the Excel date-time compatibility flag and the 1904 date flag are read from
 * the context and shared by both parses. The operands are parsed in turn, and the first parse
 * failure sets #NUM! and returns before the second operand is read. The difference is formatted
 * back to text through the context unless the operands' suffix types combine to Invalid.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions {
    using System;
    using ValueType = GrapeCity.CalcEngine.ValueType;

    internal sealed class ImSubFunctionExpression : TwoArgumentsFunctionExpression {
        public ImSubFunctionExpression(Function function, Expression[] args) : base(function, args) {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand1, Value operand2, ref CellValue result) {
            // Cached once because both operand parses below use the same date settings.
            bool excelDateTimeCompatible = context.ExcelDateTimeCompatible;
            bool date1904 = context._date1904;
            Complex complex;
            bool isLiteral = operand1._valueType == ValueType.AdjustableReference || operand1._valueType == ValueType.Reference || operand1._valueType == ValueType.Reference3D;
            string text = operand1.GetOneCellAvailableTextExceptLogical(context);
            if (isLiteral && operand1._valueType == ValueType.Empty) {
                complex = Complex.Zero;
            }
            else if (!Complex.TryParse(text, context.Culture, out complex, excelDateTimeCompatible, date1904)) {
                context.Error = CalcError.Number;
                return;
            }
            Complex complex2;
            isLiteral = operand2._valueType == ValueType.AdjustableReference || operand2._valueType == ValueType.Reference || operand2._valueType == ValueType.Reference3D;
            text = operand2.GetOneCellAvailableTextExceptLogical(context);
            if (isLiteral && operand2._valueType == ValueType.Empty) {
                complex2 = Complex.Zero;
            }
            else if (!Complex.TryParse(text, context.Culture, out complex2, excelDateTimeCompatible, date1904)) {
                context.Error = CalcError.Number;
                return;
            }
            
            // The suffix types are combined with bitwise OR, so the check depends on the flags of
            // both operands together. Only a combination equal to Complex.ComplexTypes.Invalid
            // sets #NUM!, and any other combination lets the subtraction through.
            if ((complex.SuffixType | complex2.SuffixType) != Complex.ComplexTypes.Invalid) {
                // For example "5+2i" minus "1+i" gives 4+i, formatted through the context.
                result.SetValue((complex - complex2).ToString(context));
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
