/*
 * Holds a text constant that evaluates to the stored string and unparses as a quoted literal
 * between its whitespace. UnparseText is static, so other code can quote text the same way. The
 * hash is computed once from the type and the string's own hash.
 */
#nullable disable

using System;
using System.Text;

namespace GrapeCity.CalcEngine
{
  /// <summary>
  /// Specifies a string value.
  /// </summary>
  internal sealed class StringExpression : ConstantExpression<string>
  {
    public StringExpression(string value)
      : base(value, ExpressionTypes.String, ExpressionFlags.Text)
    {
      _hashCode = MathOptimizer.ComputeHash((int)ExpressionTypes.String, 1, value.GetHashCode());
      _cachedHashCode = true;
    }

    internal override Expression CloneDeeply(FormulaEngine engine)
    {
      Expression expr = new StringExpression(ConstantValue);
      expr._prefixWhitespace = this._prefixWhitespace;
      expr._suffixWhitespace = this._suffixWhitespace;
      return expr;
    }

    internal override bool ShouldExportAsArray(int contextRow, int contextColumn)
    {
      return false;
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
      var whitespace = _prefixWhitespace;
      if (whitespace != null)
        sb.Append(whitespace);
      UnparseText(sb, this.ConstantValue);
      whitespace = _suffixWhitespace;
      if (whitespace != null)
        sb.Append(whitespace);
    }

    /// <summary>
    /// Writes the text between double quotes, doubling each '"' and writing each '”' followed by a
    /// '"'. The scan first looks for either character, so text without them is appended in one
    /// call; ab"c becomes "ab""c".
    /// </summary>
    internal static void UnparseText(StringBuilder sb, string text)
    {
      sb.Append('"');
      var len = text.Length;
      if (CoreRT.IndexOf(text, '"', 0, len) != -1 || CoreRT.IndexOf(text, '”', 0, len) != -1)
      {
        char chr;
        for (int i = 0; i < len; i++)
        {
          var c = chr = text[i];
          switch (c)
          {
            case '"':
              sb.Append('"');
              sb.Append('"');
              continue;
            case '”':
              sb.Append('”');
              sb.Append('"');
              continue;
            default: break;
          }
          sb.Append(chr);
        }
      }
      else
        sb.Append(text);
      sb.Append('"');
    }

    /// <summary>
    /// Strings compare by ordinal value, and the whitespace must match too.
    /// </summary>
    public override bool Equals(Expression other)
    {
      if ((object)this == (object)other)
      {
        return true;
      }
      return ExpressionTypes.String == other._exprType
          && this.ConstantValue == ((StringExpression)other).ConstantValue
          && string.Equals(this._prefixWhitespace, other._prefixWhitespace, StringComparison.Ordinal)
          && string.Equals(this._suffixWhitespace, other._suffixWhitespace, StringComparison.Ordinal);
    }

    public override int GetHashCode()
    {
      return _hashCode;
    }

    internal override Expression AddImplicitIntersectionOperator()
    {
      return this;
    }

    /// <summary>
    /// A string literal never asks for automatic indentation.
    /// </summary>
    internal override bool NeedAutoIndent(FormulaEngine engine, ref string[] autoIndentCacheStrings, Func<string, int> measureTextFunc, int indentSize, int level, int maxWidth, int formatWidthLimit)
    {
      return false;
    }
  }
}
