/*
 * Implements the unary plus operator in the formula expression tree. Create builds the node from
 * an already parsed operand. When that operand is a number literal, or a constant plus or negate
 * node, Create picks the constant subclass, which stores the number and returns it without
 * evaluating the operand. The operand's trailing whitespace is moved onto the new node, so Unparse
 * writes it once, after the operand. EvaluateAsMultiCells passes most operand types through
 * unchanged, turns dates and empty cells into numbers, and reads reference-like operands down to a
 * plain value first.
 */
using System.Text;

namespace GrapeCity.CalcEngine
{
  internal class PlusOperatorExpression : UnaryOperatorExpression
  {
    #region Constructors

    internal PlusOperatorExpression(Expression expr)
      : base(expr, ExpressionTypes.Plus, ExpressionFlags.Number)
    { }

    #endregion

    #region Overrides
    protected internal sealed override string Symbol
    {
      get
      {
        return "+";
      }
    }

    public override int GetHashCode()
    {
     // The hash is built only from the Plus type code and the operand's hash, so whitespace does
     // not change it.
     return MathOptimizer.ComputeHash(
        (int)ExpressionTypes.Plus, _expr.GetHashCode());
    }

    protected internal override Expression Clone(FormulaEngine engine)
    {
      // This is a shallow copy: the clone shares the same operand instance, and only the
      // whitespace strings are copied. CloneDeeply below clones the operand as well.
      Expression result = new PlusOperatorExpression(_expr);
      result._prefixWhitespace = _prefixWhitespace;
      result._suffixWhitespace = _suffixWhitespace;
      return result;
    }

    internal override Expression CloneDeeply(FormulaEngine engine)
    {
      Expression result = new PlusOperatorExpression(_expr.CloneDeeply(engine));
      result._prefixWhitespace = _prefixWhitespace;
      result._suffixWhitespace = _suffixWhitespace;
      return result;
    }

    #endregion

    #region Methods

    public static Expression Create(Expression expr)
    {
      // Each case assigns result exactly once. The whitespace transfer after the switch applies to
      // every node type created here.
      Expression result;

      switch (expr._exprType)
      {
        case ExpressionTypes.Double:
          var num = ((DoubleExpression)expr).ConstantValue;
          result = new PlusConstantOperatorExpression(expr, num);
          break;
        case ExpressionTypes.Integer:
          var val = ((IntegerExpression)expr).ConstantValue;
          result = new PlusConstantOperatorExpression(expr, val);
          break;
        case ExpressionTypes.Plus:
          // The cast below relies on a Plus-type node with the Constant flag being a
          // PlusConstantOperatorExpression. Its stored number is reused, so +(+3) folds to the
          // same value without walking the inner node.
          if ((expr._exprFlags & ExpressionFlags.Constant) != 0)
          {
            result = new PlusConstantOperatorExpression(expr, ((PlusConstantOperatorExpression)expr)._value);
          }
          else
          {
            result = new PlusOperatorExpression(expr);
          }
          break;
        case ExpressionTypes.Negate:
          if ((expr._exprFlags & ExpressionFlags.Constant) != 0)
          {
            // Reuses the number already held by the constant negate node, whatever sign that node
            // stored.
            result = new PlusConstantOperatorExpression(expr, ((NegateOperatorExpression.NegateConstantOperatorExpression)expr)._value);
          }
          else
          {
            result = new PlusOperatorExpression(expr);
          }
          break;
        default:
          result = new PlusOperatorExpression(expr);
          break;
      }

      // The operand's trailing whitespace moves to this node and is cleared on the operand.
      // Otherwise Unparse would write it twice: once inside the operand, and again as this node's
      // suffix.
      result._suffixWhitespace = expr._suffixWhitespace;
      expr._suffixWhitespace = null;

      return result;
    }

    internal override void EvaluateAsMultiCells(EvaluationContext context, Value operand, ref CellValue result)
    {
      // The loop repeats only for arrays and references. These are read into a plain value in
      // place, and `continue` runs the switch again on the new type. Every other case runs once
      // and then leaves through the break after the switch.
      while (true)
      {
        switch (operand._valueType)
        {
          case ValueType.Empty:
            // An empty operand evaluates to 0, not to an empty result.
            result.SetValue(0d);
            break;
          case ValueType.Error:
            context.Error = operand._error;
            break;
          case ValueType.Logical:
            result.SetValue(operand._boolean);
            break;
          case ValueType.Text:
            // Text is passed through unchanged; unary plus does not convert it to a number here.
            result.SetValue(operand._text);
            break;
          case ValueType.Number:
            result.SetValue(operand._number);
            break;
          case ValueType.TimeSpan:
            result.SetValue(operand._timeSpan);
            break;
          case ValueType.DateTime:
            // A date becomes its serial number, using the context's 1904 date system setting and
            // its Excel compatibility flag.
            result.SetValue(CalcHelper.ToNumber(operand._date, context._date1904, context.ExcelDateTimeCompatible));
            break;
          case ValueType.ValuesArray:
          case ValueType.Reference:
          case ValueType.IndirectReference:
            operand.ReadValueFromNonPrimitive(context, true);
            continue;
          default:
            // Any other value type produces a Value error as the cell result. This differs from
            // the Error case above, which sets the context error instead.
            result.SetValue(CalcError.Value);
            break;
        }
        break;
      }
    }

    protected internal sealed override void Unparse(FormulaEngine engine, StringBuilder sb)
    {
      var prefixWhitespace = _prefixWhitespace;
      if (prefixWhitespace != null)
      {
        sb.Append(prefixWhitespace);
      }

      sb.Append('+');
      _expr.Unparse(engine, sb);

      var suffixWhitespace = _suffixWhitespace;
      if (suffixWhitespace != null)
      {
        sb.Append(suffixWhitespace);
      }
    }

    internal override Expression AddImplicitIntersectionOperator()
    {
      var expr = _expr;
      // A new node is built only if the operand actually changed. If it did not, this node is
      // returned, so unchanged subtrees keep their identity. A rebuilt node is always a plain
      // PlusOperatorExpression, with this node's whitespace copied over.
      var newExpr = expr.AddImplicitIntersectionOperator();
      if (!object.ReferenceEquals(expr, newExpr))
      {
        newExpr = new PlusOperatorExpression(newExpr);
        newExpr._prefixWhitespace = _prefixWhitespace;
        newExpr._suffixWhitespace = _suffixWhitespace;
        return newExpr;
      }
      return this;
    }
    #endregion

    /// <summary>
    /// A constant form created by Create. It keeps the operand only for unparsing and hashing.
    /// Evaluation returns the stored _value directly, and reference adjustments return the node
    /// unchanged, so the operand is never adjusted.
    /// </summary>
    internal sealed class PlusConstantOperatorExpression : PlusOperatorExpression
    {
      internal double _value;

      public PlusConstantOperatorExpression(Expression expr, double value) : base(expr)
      {
        AddFlags(ExpressionFlags.Constant);
        _value = value;
      }

      internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
      {
        result.SetValue(_value);
      }

      /// <summary>
      /// The rebuild pass also sets the stored number without visiting the operand.
      /// </summary>
      internal override void EvaluateRebuild(EvaluationContext context, Value result)
      {
        result.SetValue(_value);
      }

      protected internal override Expression Clone(FormulaEngine engine)
      {
        Expression result = new PlusConstantOperatorExpression(_expr, _value);
        result._prefixWhitespace = _prefixWhitespace;
        result._suffixWhitespace = _suffixWhitespace;
        return result;
      }

      internal override Expression CloneDeeply(FormulaEngine engine)
      {
        Expression result = new PlusConstantOperatorExpression(_expr.CloneDeeply(engine), _value);
        result._prefixWhitespace = _prefixWhitespace;
        result._suffixWhitespace = _suffixWhitespace;
        return result;
      }

      internal override Expression OnStructuredReferenceChanged(ref AdjustExpressionData adjustData)
      {
        return this;
      }

      internal override Expression OnReferenceSourcePositionChanged(ref AdjustExpressionData adjustData)
      {
        return this;
      }
    }
  }
}
