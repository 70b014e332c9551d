/*
 * Holds a whole-number constant. Values 0 through 10 are built once in a static table and shared
 * through Create; any other value gets a new node. Evaluation yields the value as a double, and
 * Unparse writes it with invariant formatting between its whitespace.
 */
#nullable disable

using System;
using System.Globalization;
using System.Text;

namespace GrapeCity.CalcEngine
{
  /// <summary>
  /// Specifies an integer.
  /// </summary>
  internal sealed class IntegerExpression : ConstantExpression<int>
  {
    public const int MIN_CACHED_VALUE = 0;
    public const int MAX_CACHED_VALUE = 10;

    /// <summary>
    /// The index equals the value, so entry i holds the node for i.
    /// </summary>
    static IntegerExpression[] _commonExpressions;

    internal IntegerExpression(int value)
      : base(value, ExpressionTypes.Integer, ExpressionFlags.Number)
    {
      _hashCode = MathOptimizer.ComputeHash((int)ExpressionTypes.Integer, value);
      _cachedHashCode = true;
    }

    internal override bool ShouldExportAsArray(int contextRow, int contextColumn)
    {
      return false;
    }

    static IntegerExpression()
    {
      var len = MAX_CACHED_VALUE + 1;
      _commonExpressions = new IntegerExpression[len];
      for (int i = 0; i < len; i++)
      {
        _commonExpressions[i] = new IntegerExpression(i);
        // Each cached node starts with a reference count of 1.
        _commonExpressions[i]._refCount = 1;
      }
    }

    /// <summary>
    /// Without whitespace, the result comes from Create: 0 to 10 return the shared node, and other
    /// values get a new node without _indexData. With whitespace, Duplicate copies every field.
    /// </summary>
    internal override Expression CloneDeeply(FormulaEngine engine)
    {
      if (this._prefixWhitespace == null && this._suffixWhitespace == null)
        return Create(ConstantValue);
      return Duplicate();
    }

    internal override Expression Duplicate()
    {
      Expression expr = new IntegerExpression(ConstantValue);
      expr._prefixWhitespace = this._prefixWhitespace;
      expr._suffixWhitespace = this._suffixWhitespace;
      expr._indexData = this._indexData;
      return expr;
    }

    public static IntegerExpression Create(int value)
    {
      // Negative values and values above 10 are never cached, so Create(7) returns shared entry 7
      // and Create(11) builds a new node.
      return (value > MAX_CACHED_VALUE || value < 0) ? new IntegerExpression(value) : _commonExpressions[value];
    }

    internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
    {
      // The number reaches the result as a double.
      result.SetValue((double)ConstantValue);
    }

    internal override void EvaluateRebuild(EvaluationContext context, Value result)
    {
      result.SetValue((double)ConstantValue);
    }

    internal protected override void Unparse(FormulaEngine engine, StringBuilder sb)
    {
      string prefixWhitespace = this._prefixWhitespace;
      if (prefixWhitespace != null)
      {
        sb.Append(prefixWhitespace);
      }
      sb.Append(ConstantValue.ToString(NumberFormatInfo.InvariantInfo));
      prefixWhitespace = this._suffixWhitespace;
      if (prefixWhitespace != null)
      {
        sb.Append(prefixWhitespace);
      }
    }

    public override bool Equals(Expression other)
    {
      return (ExpressionTypes.Integer == other._exprType
          && this.ConstantValue == ((IntegerExpression)other).ConstantValue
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
