/*
 * Holds a real-number constant that evaluates to the stored double. The hash is computed once in
 * the constructor from the type and value, and GetHashCode returns it. Unparse chooses one of
 * three forms. Whole numbers below 1E+21 are written as plain digits. Fractions that are exact to
 * fifteen places are written with the engine's decimal separator. Any other value falls back to
 * the culture's default formatting.
 */
#nullable disable

using System;
using System.Globalization;
using System.Text;

namespace GrapeCity.CalcEngine
{
  /// <summary>
  /// Specifies a real number.
  /// </summary>
  internal sealed class DoubleExpression : ConstantExpression<double>
  {
    public DoubleExpression(double value)
      : base(value, ExpressionTypes.Double, ExpressionFlags.Number)
    {
      _hashCode = MathOptimizer.ComputeHash((int)ExpressionTypes.Double, ref value);
      _cachedHashCode = true;
    }

    internal override bool ShouldExportAsArray(int contextRow, int contextColumn)
    {
      return false;
    }

    internal override Expression CloneDeeply(FormulaEngine engine)
    {
      Expression expr = new DoubleExpression(ConstantValue);
      expr._prefixWhitespace = this._prefixWhitespace;
      expr._suffixWhitespace = this._suffixWhitespace;
      return expr;
    }

    /// <summary>
    /// Unlike CloneDeeply, this also copies _indexData.
    /// </summary>
    internal override Expression Duplicate()
    {
      Expression expr = new DoubleExpression(ConstantValue);
      expr._prefixWhitespace = this._prefixWhitespace;
      expr._suffixWhitespace = this._suffixWhitespace;
      expr._indexData = this._indexData;
      return expr;
    }

    internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
    {
      result.SetValue(ConstantValue);
    }

    internal override void EvaluateRebuild(EvaluationContext context, Value result)
    {
      result.SetValue(ConstantValue);
    }

    internal protected override void Unparse(FormulaEngine engine, StringBuilder sb)
    {
      string prefixWhitespace = this._prefixWhitespace;
      if (prefixWhitespace != null)
      {
        sb.Append(prefixWhitespace);
      }
      var number = ConstantValue;
      var number2 = number;
      var cultureInfo = engine._culture;
      // Whole numbers below 1E+21, including zero and negatives, are written as plain digits.
      // Values above 1E+19 are split into a high part and a 19-digit low part so each part fits a
      // ulong. For 2.5E+20, high is 25 and low is 0, padded to nineteen zeros, which writes
      // 250000000000000000000.
      if (number < 1E+21 && Math.Floor(number2) == number2)
      {
        if (number2 < 0.0)
        {
          sb.Append('-');
          number2 = -number2;
        }
        if (number2 > 1E+19)
        {
          var high = (ulong)(number2 / 1E+19);
          sb.Append(high.ToString(cultureInfo));
          var low = (ulong)(number2 - (high * 1E+19));
          var text = low.ToString(cultureInfo);
          var length = text.Length;
          if (length < 19)
            sb.Append('0', 19 - length);
          sb.Append(text);
        }
        else
        {
          var num = (ulong)number2;
          sb.Append(num.ToString(cultureInfo));
        }
      }
      else if (number2 < 1.0 && number2 > -1.0)
      {
        var number3 = number2 * 1E+15;
        double num2 = number3;
        if (number3 == Math.Floor(num2))
        {
          if (number2 < 0.0)
          {
            sb.Append('-');
            number2 = Math.Abs(number2);
          }
          sb.Append('0');
          sb.Append(engine._decimalSeparator);
          double num4;
          long num5;
          int num3 = 0;
          long num6 = 10;
          // Multiplies by growing powers of ten until the product is whole or fifteen digits are
          // reached, with num3 counting the digits. For 0.0625 the products are 0.625, 6.25, 62.5
          // and 625, so num5 is 625 and num3 is 4.
          do
          {
            num4 = number2 * num6;
            num5 = (long)num4;
            num6 *= 10L;
            ++num3;
          } while (num4 != num5 && num3 < 15);
          if (num4 != num5)
            num5 = (long)Math.Round(num4, MidpointRounding.AwayFromZero);
          // Strips trailing zeros, such as those left by rounding, and lowers the digit count once
          // for each zero removed.
          long num8 = Math.DivRem(num5, 10L, out var remainder);
          while (remainder == 0L)
          {
            num5 = num8;
            num8 = Math.DivRem(num5, 10L, out remainder);
            --num3;
          }
          var text = num5.ToString(CultureInfo.InvariantCulture);
          var length = text.Length;
          // Leading zeros restore the digit count: 625 with num3 of 4 gets one zero, giving
          // 0.0625.
          if (length < num3)
            sb.Append('0', num3 - length);
          sb.Append(text);
        }
        else
        {
          sb.Append(number2.ToString(cultureInfo));
        }
      }
      else
      {
        sb.Append(number2.ToString(cultureInfo));
      }
      prefixWhitespace = this._suffixWhitespace;
      if (prefixWhitespace != null)
      {
        sb.Append(prefixWhitespace);
      }
    }

    /// <summary>
    /// Equality needs the same value and identical whitespace; the type check guards the cast.
    /// </summary>
    public sealed override bool Equals(Expression other)
    {
      return (ExpressionTypes.Double == other._exprType
          && this.ConstantValue == ((DoubleExpression)other).ConstantValue
          && string.Equals(this._prefixWhitespace, other._prefixWhitespace, StringComparison.Ordinal)
          && string.Equals(this._suffixWhitespace, other._suffixWhitespace, StringComparison.Ordinal));
    }

    public sealed override int GetHashCode()
    {
      return _hashCode;
    }

    internal override Expression AddImplicitIntersectionOperator()
    {
      return this;
    }
  }
}
