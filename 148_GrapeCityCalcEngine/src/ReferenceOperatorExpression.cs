/*
 * Base class for binary operators whose result is a reference. Its constructors always add the
 * Reference flag and clear ImplicitIntersectionOperatorAdded. It reports that no implicit
 * intersection operator has been added or is needed, and that single-cell reevaluation is never
 * required. A formatWidthLimit of -1 turns auto-indent off, and AutoIndentCore leaves the node
 * unchanged unless a subclass overrides it.
 */
using System;

namespace GrapeCity.CalcEngine
{
  internal abstract class ReferenceOperatorExpression : BinaryOperatorExpression
  {
    #region Constructors

    public ReferenceOperatorExpression(Expression leftExpr, Expression rightExpr, ExpressionTypes type)
      : base(leftExpr, rightExpr, type, ExpressionFlags.Reference)
    {
      _exprFlags &= ~ExpressionFlags.ImplicitIntersectionOperatorAdded;
    }

    public ReferenceOperatorExpression(Expression leftExpr, Expression rightExpr, ExpressionTypes type, ExpressionFlags flags)
      : base(leftExpr, rightExpr, type, ExpressionFlags.Reference | flags)
    {
      _exprFlags &= ~ExpressionFlags.ImplicitIntersectionOperatorAdded;
    }
    #endregion

    #region Methods

    protected internal override bool IsImplicitIntersectionOperatorAdded()
    {
      return false;
    }

    internal override Expression AddImplicitIntersectionOperatorIfNeeded(FormulaEngine engine)
    {
      // Returns this node, so no intersection wrapper is ever inserted above a reference operator.
      return this;
    }

    internal override bool ShouldReevaluateInSingleCell(EvaluationContext context)
    {
      return false;
    }

    internal override bool NeedAutoIndent(FormulaEngine engine, ref string[] autoIndentCacheStrings, Func<string, int> measureTextFunc, int indentSize, int level, int maxWidth, int formatWidthLimit)
    {
      // -1 disables auto-indent here before the base check runs.
      if (formatWidthLimit == -1) return false;
      return base.NeedAutoIndent(engine, ref autoIndentCacheStrings, measureTextFunc, indentSize, level, maxWidth, formatWidthLimit);
    }

    internal override Expression AutoIndentCore(FormulaEngine formulaEngine, Func<string, int> measureTextFunc, ref string[] autoIndentCacheStrings, int indentSize, int level, int maxWidth, int formatWidthLimit)
    {
      return this;
    }

    #endregion
  }
}
