/*
 * Computes the complex secant of one argument for the IMSEC function. The argument's single-cell
 * text is parsed into a Complex using the context's culture, its Excel date-time compatibility
 * flag and its 1904 date flag. The result is formatted back to text through the context.
 * Unparsable text sets #NUM!, as does a value whose cosine is exactly zero, and in both cases
 * result is left unset. The three overrides forward to the base class's Function-prefixed helpers.
 */
using System;

namespace GrapeCity.CalcEngine.BuiltInFunctions {
  internal sealed class IMSECFunctionExpression : OneArgumentFunctionExpression {
    public IMSECFunctionExpression(Function function, Expression[] args) : base(function, args) {
    }

    protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result) {
      var isLiteral = operand._valueType == ValueType.AdjustableReference || operand._valueType == ValueType.Reference || operand._valueType == ValueType.Reference3D;
      var text = operand.GetOneCellAvailableTextExceptLogical(context);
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

      // Secant is the reciprocal of cosine, so an exact zero cosine is rejected before Sec is
      // called.
      if (Complex.Cos(complex) == Complex.Zero) {
        context.Error = CalcError.Number;
        return;
      }

      result.SetValue(Complex.Sec(complex).ToString(context));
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
