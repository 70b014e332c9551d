/*
 * Computes the complex hyperbolic secant of one argument for the IMSECH function. The argument's
 * single-cell text is parsed into a Complex using the context's culture, its Excel date-time
 * compatibility flag and its 1904 date flag. The result is formatted back to text through the
 * context. Unparsable text sets #NUM!, as does a value whose hyperbolic cosine is exactly zero,
 * and result is then left unset. The three overrides forward to the base class's Function-prefixed
 * helpers.
 */
using System;

namespace GrapeCity.CalcEngine.BuiltInFunctions {
  internal sealed class IMSECHFunctionExpression : OneArgumentFunctionExpression {
    public IMSECHFunctionExpression(Function function, Expression[] args) : base(function, args) {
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

      // Hyperbolic secant is the reciprocal of hyperbolic cosine, so an exact zero there is
      // rejected before Sech is called.
      if (Complex.Cosh(complex) == Complex.Zero) {
        context.Error = CalcError.Number;
        return;
      }

      result.SetValue(Complex.Sech(complex).ToString(context));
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
