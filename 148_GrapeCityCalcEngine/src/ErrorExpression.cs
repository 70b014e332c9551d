/*
 * Provides error constants, with one shared node per error kind kept in a static table and
 * returned by Get. A node that carries whitespace is built separately, so the shared nodes stay
 * bare. Evaluating a node stores its error both in the result and on the context. Unparse writes
 * the error's text from the tokenizer's error map between the node's whitespace.
 */
#nullable disable

using System;
using System.Text;

namespace GrapeCity.CalcEngine
{
  /// <summary>
  /// Specifies an error value.
  /// </summary>
  internal sealed class ErrorExpression : ConstantExpression<CalcError>
  {
    /// <summary>
    /// Get reads this table at the error's byte value minus one, so the entries must follow the
    /// CalcError order, starting from the value 1.
    /// </summary>
    private static ErrorExpression[] Values;

    static ErrorExpression()
    {
      Values = new ErrorExpression[] {
				new ErrorExpression(CalcError.Null),
				new ErrorExpression(CalcError.DivideByZero),
				new ErrorExpression(CalcError.Value),
				new ErrorExpression(CalcError.Reference),
				new ErrorExpression(CalcError.Name),
				new ErrorExpression(CalcError.Number),
				new ErrorExpression(CalcError.NotAvailable),
				new ErrorExpression(CalcError.GettingData),
        new ErrorExpression(CalcError.Spill),
        new ErrorExpression(CalcError.Connect),
        new ErrorExpression(CalcError.Blocked),
        new ErrorExpression(CalcError.Unknown),
        new ErrorExpression(CalcError.Field),
        new ErrorExpression(CalcError.Calc)
      };
    }

    internal ErrorExpression(CalcError value)
      : base(value, ExpressionTypes.CalcError, ExpressionFlags.Error)
    {
      _hashCode = MathOptimizer.ComputeHash((int)ExpressionTypes.CalcError, (byte)value);
      _cachedHashCode = true;
      // Every error node starts with a reference count of 1, the shared ones included.
      _refCount = 1;
    }

    internal override bool ShouldExportAsArray(int contextRow, int contextColumn)
    {
      return false;
    }

    /// <summary>
    /// The shared #REF! node.
    /// </summary>
    internal static ErrorExpression Ref => Get(CalcError.Reference);

    public static ErrorExpression Get(CalcError error)
    {
      return Values[(byte)error - 1];
    }

    /// <summary>
    /// Null and empty whitespace both count as none and return the shared node; otherwise a new
    /// node carries the given strings.
    /// </summary>
    public static ErrorExpression Get(CalcError error, string prefixWhitespace, string sufficWhitespace)
    {
      if (string.IsNullOrEmpty(prefixWhitespace) && string.IsNullOrEmpty(sufficWhitespace))
        return Values[(byte)error - 1];

      ErrorExpression expr = new ErrorExpression(error);
      expr._prefixWhitespace = prefixWhitespace;
      expr._suffixWhitespace = sufficWhitespace;

      return expr;
    }

    /// <summary>
    /// Besides setting the result, the error is stored on the context.
    /// </summary>
    internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
    {
      result.SetValue(ConstantValue);
      context.Error = ConstantValue;
    }

    internal override void EvaluateRebuild(EvaluationContext context, Value result)
    {
      result.SetValue(ConstantValue);
      context.Error = ConstantValue;
    }

    [System.Security.SecuritySafeCritical]
    internal protected override void Unparse(FormulaEngine engine, StringBuilder sb)
    {
      string prefixWhitespace = _prefixWhitespace;
      if (prefixWhitespace != null)
        sb.Append(prefixWhitespace);
      sb.Append(Tokenizer.ERROR_2_CHAR_MAP[(byte)ConstantValue]);
      prefixWhitespace = _suffixWhitespace;
      if (prefixWhitespace != null)
        sb.Append(prefixWhitespace);
    }

    public sealed override bool Equals(Expression other)
    {
      return (ExpressionTypes.CalcError == other._exprType
          && this.ConstantValue == ((ErrorExpression)other).ConstantValue
          && string.Equals(this._prefixWhitespace, other._prefixWhitespace, StringComparison.Ordinal)
          && string.Equals(this._suffixWhitespace, other._suffixWhitespace, StringComparison.Ordinal));
    }

    /// <summary>
    /// A node without whitespace is returned as is, just as the shared nodes are handed out. A node
    /// with whitespace is copied through Duplicate, which also keeps _indexData.
    /// </summary>
    internal override Expression CloneDeeply(FormulaEngine engine)
    {
      if (_prefixWhitespace == null && _suffixWhitespace == null)
        return this;
      return Duplicate();
    }

    internal override Expression Duplicate()
    {
      Expression expr = new ErrorExpression(ConstantValue);
      expr._prefixWhitespace = this._prefixWhitespace;
      expr._suffixWhitespace = this._suffixWhitespace;
      expr._indexData = this._indexData;
      return expr;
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
