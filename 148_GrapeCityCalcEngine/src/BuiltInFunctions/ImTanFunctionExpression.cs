/*
 * Computes the tangent of a complex number given as text for IMTAN. The operand's single-cell text
 * is read, and any error from that read is returned unchanged. The text is then parsed with the
 * context's culture and date settings. A successful parse goes through Complex.Tan and is
 * formatted back to text through the context, while unparsable text sets #NUM!. The three
 * overrides forward to the base class's Function-prefixed helpers.
 */
using System;

namespace GrapeCity.CalcEngine.BuiltInFunctions {
  internal sealed class ImTanFunctionExpression : OneArgumentFunctionExpression {
    public ImTanFunctionExpression(Function function, Expression[] args) : base(function, args) {
    }

    protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result) {
      var isLiteral = operand._valueType == ValueType.AdjustableReference || operand._valueType == ValueType.Reference || operand._valueType == ValueType.Reference3D;
      var text = operand.GetOneCellAvailableTextExceptLogical(context);
      if (context.Error != CalcError.None) {
        return;
      }
      if (isLiteral && operand._valueType == ValueType.Empty) {
        result.SetValue("0");
        return;
      }
      Complex complex;
      // For example "0" yields 0, since the tangent of zero is zero.
      if (Complex.TryParse(text, context.Culture, out complex, context.ExcelDateTimeCompatible, context.Date1904)) {
        result.SetValue(Complex.Tan(complex).ToString(context));
      }
      else {
        context.Error = CalcError.Number;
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
