/*
 * Evaluates the trim-reference operators, written ".:", ":." or ".:.", by evaluating the operand
 * into a scratch value and passing it to TrimRangeFunctionExpression.Evaluate with a mode picked
 * from the expression type. An instance has one of two shapes. With a right operand it behaves as
 * the inherited range operator. With a null right operand it wraps a single left operand, and the
 * adjustment methods then recurse only into that left side, cloning when it changes. Unparse
 * writes the symbol form for display, or a _xlfn._TRO_ function call when the engine is exporting.
 */
using System.Text;
using GrapeCity.CalcEngine.BuiltInFunctions;
#nullable disable

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// Range operator whose result is trimmed; _rightExpr may be null, in which case _leftExpr
    /// alone holds the referenced operand.
    /// </summary>
    internal class TrimRefsOperatorExpression : RangeOperatorExpression
    {
        internal TrimRefsOperatorExpression(Expression leftExpr, Expression rightExpr, ExpressionTypes exprType)
            : base(leftExpr, rightExpr, exprType, ExpressionFlags.None)
        {
        }

        /// <summary>
        /// Splits a parsed operand into the pair the constructor takes. A range operator yields its
        /// two sides. A cell or range reference yields itself on the left with a null right. A
        /// defined name is placed on both sides. Any other type returns false with both outputs
        /// null.
        /// </summary>
        internal static bool TryExtractArguments(Expression expr, out Expression leftExpr, out Expression rightExpr)
        {
            switch (expr._exprType)
            {
                case ExpressionTypes.RangeOperator:
                    {
                        RangeOperatorExpression rangeExpr = (RangeOperatorExpression)expr;
                        leftExpr = rangeExpr._leftExpr;
                        rightExpr = rangeExpr._rightExpr;
                        break;
                    }
                case ExpressionTypes.CellReference:
                case ExpressionTypes.RangeReference:
                    leftExpr = expr;
                    rightExpr = null;
                    break;
                // Both outputs point to the same expression instance here, so the resulting
                // operator has two non-null operands and takes the base-class paths.
                case ExpressionTypes.DefinedName:
                    leftExpr = rightExpr = expr;
                    break;
                default:
                    leftExpr = rightExpr = null;
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Reports one child for the single-operand form, so code that walks children by count
        /// never reaches the null right operand.
        /// </summary>
        protected internal override int ExpressionCount
        {
            get { return _rightExpr != null ? 2 : 1; }
        }

        /// <summary>
        /// Seed 21 and the flags are mixed with the child hashes; the single-operand form hashes
        /// only the left child. The expression type is not mixed in, so the leading, trailing and
        /// trim-all variants over the same operands hash equally.
        /// </summary>
        public override int GetHashCode()
        {
            if (_rightExpr == null)
                return MathOptimizer.ComputeHash(21, (int)_exprFlags, _leftExpr.GetCachableHashCode());
            else
                return MathOptimizer.ComputeHash(
                    MathOptimizer.ComputeHash(21, (int)_exprFlags),
                    MathOptimizer.ComputeHash(_leftExpr.GetCachableHashCode(), _rightExpr.GetCachableHashCode()));
        }

        /// <summary>
        /// Leading maps to ".:" and trailing to ":."; every other type falls to the default and
        /// prints as ".:.".
        /// </summary>
        protected internal override string Symbol
        {
            get
            {
                switch (_exprType)
                {
                    case ExpressionTypes.TrimRefsLeading:
                        return ".:";
                    case ExpressionTypes.TrimRefsTrailing:
                        return ":.";
                    default:
                        return ".:.";
                }
            }
        }

        /// <summary>
        /// Shallow copy: the children are shared with the original and only the whitespace is
        /// carried over. The adjustment methods then replace _leftExpr on the copy, which leaves
        /// this instance untouched.
        /// </summary>
        protected internal override Expression Clone(FormulaEngine engine)
        {
            Expression newExpr = new TrimRefsOperatorExpression(_leftExpr, _rightExpr, _exprType);
            newExpr._prefixWhitespace = _prefixWhitespace;
            newExpr._suffixWhitespace = _suffixWhitespace;
            return newExpr;
        }

        /// <summary>
        /// Single-operand form: the left child is adjusted only when its flags show references,
        /// dependencies or spill content; otherwise this instance is returned unchanged. The
        /// two-operand form defers to the inherited range-operator logic.
        /// </summary>
        internal override Expression InsertRows(ref AdjustExpressionData adjustData)
        {
            TrimRefsOperatorExpression newExpr;
            Expression exprChanged;

            if (_rightExpr == null)
            {
                if ((_leftExpr._exprFlags & (ExpressionFlags.RelativeReference | ExpressionFlags.AbsoluteReference | ExpressionFlags.StructuredReference | ExpressionFlags.ExternalReference | ExpressionFlags.ContainsDependency | ExpressionFlags.StructuredWorksheetReference | ExpressionFlags.Spillable)) != ExpressionFlags.None)
                {
                    exprChanged = _leftExpr.InsertRows(ref adjustData);
                    // Children return themselves when nothing changed, so a new operator is built
                    // only on a real change and unchanged trees keep their identity.
                    if (!ReferenceEquals(_leftExpr, exprChanged))
                    {
                        newExpr = (TrimRefsOperatorExpression)Clone(adjustData.Engine);
                        newExpr._leftExpr = exprChanged;
                        return newExpr;
                    }
                }
                return this;
            }

            return base.InsertRows(ref adjustData);
        }

        /// <summary>
        /// Same gating as InsertRows, applied to column insertion on the left child.
        /// </summary>
        internal override Expression InsertColumns(ref AdjustExpressionData adjustData)
        {
            TrimRefsOperatorExpression newExpr;
            Expression exprChanged;

            if (_rightExpr == null)
            {
                if ((_leftExpr._exprFlags & (ExpressionFlags.RelativeReference | ExpressionFlags.AbsoluteReference | ExpressionFlags.StructuredReference | ExpressionFlags.ExternalReference | ExpressionFlags.ContainsDependency | ExpressionFlags.StructuredWorksheetReference | ExpressionFlags.Spillable)) != ExpressionFlags.None)
                {
                    exprChanged = _leftExpr.InsertColumns(ref adjustData);
                    if (!ReferenceEquals(_leftExpr, exprChanged))
                    {
                        newExpr = (TrimRefsOperatorExpression)Clone(adjustData.Engine);
                        newExpr._leftExpr = exprChanged;
                        return newExpr;
                    }
                }
                return this;
            }

            return base.InsertColumns(ref adjustData);
        }

        /// <summary>
        /// Same gating as InsertRows, applied to row removal on the left child.
        /// </summary>
        internal override Expression RemoveRows(ref AdjustExpressionData adjustData)
        {
            TrimRefsOperatorExpression newExpr;
            Expression exprChanged;

            if (_rightExpr == null)
            {
                if ((_leftExpr._exprFlags & (ExpressionFlags.RelativeReference | ExpressionFlags.AbsoluteReference | ExpressionFlags.StructuredReference | ExpressionFlags.ExternalReference | ExpressionFlags.ContainsDependency | ExpressionFlags.StructuredWorksheetReference | ExpressionFlags.Spillable)) != ExpressionFlags.None)
                {
                    exprChanged = _leftExpr.RemoveRows(ref adjustData);
                    if (!ReferenceEquals(_leftExpr, exprChanged))
                    {
                        newExpr = (TrimRefsOperatorExpression)Clone(adjustData.Engine);
                        newExpr._leftExpr = exprChanged;
                        return newExpr;
                    }
                }
                return this;
            }

            return base.RemoveRows(ref adjustData);
        }

        /// <summary>
        /// Same gating as InsertRows, applied to column removal on the left child.
        /// </summary>
        internal override Expression RemoveColumns(ref AdjustExpressionData adjustData)
        {
            TrimRefsOperatorExpression newExpr;
            Expression exprChanged;

            if (_rightExpr == null)
            {
                if ((_leftExpr._exprFlags & (ExpressionFlags.RelativeReference | ExpressionFlags.AbsoluteReference | ExpressionFlags.StructuredReference | ExpressionFlags.ExternalReference | ExpressionFlags.ContainsDependency | ExpressionFlags.StructuredWorksheetReference | ExpressionFlags.Spillable)) != ExpressionFlags.None)
                {
                    exprChanged = _leftExpr.RemoveColumns(ref adjustData);
                    if (!ReferenceEquals(_leftExpr, exprChanged))
                    {
                        newExpr = (TrimRefsOperatorExpression)Clone(adjustData.Engine);
                        newExpr._leftExpr = exprChanged;
                        return newExpr;
                    }
                }
                return this;
            }

            return base.RemoveColumns(ref adjustData);
        }

        /// <summary>
        /// Same pattern for a change in the reference source position; a replaced left child
        /// produces a clone holding it.
        /// </summary>
        internal override Expression OnReferenceSourcePositionChanged(ref AdjustExpressionData adjustData)
        {
            TrimRefsOperatorExpression newExpr;
            Expression exprChanged;

            if (_rightExpr == null)
            {
                if ((_leftExpr._exprFlags & (ExpressionFlags.RelativeReference | ExpressionFlags.AbsoluteReference | ExpressionFlags.StructuredReference | ExpressionFlags.ExternalReference | ExpressionFlags.ContainsDependency | ExpressionFlags.StructuredWorksheetReference | ExpressionFlags.Spillable)) != ExpressionFlags.None)
                {
                    exprChanged = _leftExpr.OnReferenceSourcePositionChanged(ref adjustData);
                    if (!ReferenceEquals(_leftExpr, exprChanged))
                    {
                        newExpr = (TrimRefsOperatorExpression)Clone(adjustData.Engine);
                        newExpr._leftExpr = exprChanged;
                        return newExpr;
                    }
                }
                return this;
            }
            
            return base.OnReferenceSourcePositionChanged(ref adjustData);
        }

        /// <summary>
        /// Unlike the other adjustments, this one is gated on the DefinedName flag of the left
        /// child rather than on the reference flags.
        /// </summary>
        internal override Expression OnRemovedDefinedName(IDefinedName removedDefinedName, IDefinedName replacedDefinedName, FormulaEngine engine)
        {
            TrimRefsOperatorExpression newExpr;
            Expression exprChanged;

            if (_rightExpr == null)
            {
                if ((_leftExpr._exprFlags & ExpressionFlags.DefinedName) != ExpressionFlags.None)
                {
                    exprChanged = _leftExpr.OnRemovedDefinedName(removedDefinedName, replacedDefinedName, engine);
                    // A null from the left child is passed straight up rather than being wrapped
                    // in a new operator.
                    if (exprChanged == null)
                        return null;

                    if (!ReferenceEquals(_leftExpr, exprChanged))
                    {
                        newExpr = (TrimRefsOperatorExpression)Clone(engine);
                        newExpr._leftExpr = exprChanged;
                        return newExpr;
                    }
                }
                return this;
            }

            return base.OnRemovedDefinedName(removedDefinedName, replacedDefinedName, engine);
        }

        /// <summary>
        /// Same reference-flag gating as the other adjustments, applied to structured-reference
        /// changes.
        /// </summary>
        internal override Expression OnStructuredReferenceChanged(ref AdjustExpressionData adjustData)
        {
            TrimRefsOperatorExpression newExpr;
            Expression exprChanged;

            if (_rightExpr == null)
            {
                if ((_leftExpr._exprFlags & (ExpressionFlags.RelativeReference | ExpressionFlags.AbsoluteReference | ExpressionFlags.StructuredReference | ExpressionFlags.ExternalReference | ExpressionFlags.ContainsDependency | ExpressionFlags.StructuredWorksheetReference | ExpressionFlags.Spillable)) != ExpressionFlags.None)
                {
                    exprChanged = _leftExpr.OnStructuredReferenceChanged(ref adjustData);
                    if (!ReferenceEquals(_leftExpr, exprChanged))
                    {
                        newExpr = (TrimRefsOperatorExpression)Clone(adjustData.Engine);
                        newExpr._leftExpr = exprChanged;
                        return newExpr;
                    }
                }
                return this;
            }

            return base.OnStructuredReferenceChanged(ref adjustData);
        }

        /// <summary>
        /// Same pattern for moves; whitespace survives because the clone copies it.
        /// </summary>
        internal override Expression Move(ref AdjustExpressionData adjustData)
        {
            TrimRefsOperatorExpression newExpr;
            Expression exprChanged;

            if (_rightExpr == null)
            {
                if ((_leftExpr._exprFlags & (ExpressionFlags.RelativeReference | ExpressionFlags.AbsoluteReference | ExpressionFlags.StructuredReference | ExpressionFlags.ExternalReference | ExpressionFlags.ContainsDependency | ExpressionFlags.StructuredWorksheetReference | ExpressionFlags.Spillable)) != ExpressionFlags.None)
                {
                    exprChanged = _leftExpr.Move(ref adjustData);
                    if (!ReferenceEquals(_leftExpr, exprChanged))
                    {
                        newExpr = (TrimRefsOperatorExpression)Clone(adjustData.Engine);
                        newExpr._leftExpr = exprChanged;
                        return newExpr;
                    }
                }
                return this;
            }

            return base.Move(ref adjustData);
        }

        /// <summary>
        /// Same pattern for translation of the left child.
        /// </summary>
        internal override Expression Translate(ref AdjustExpressionData adjustData)
        {
            TrimRefsOperatorExpression newExpr;
            Expression exprChanged;

            if (_rightExpr == null)
            {
                if ((_leftExpr._exprFlags & (ExpressionFlags.RelativeReference | ExpressionFlags.AbsoluteReference | ExpressionFlags.StructuredReference | ExpressionFlags.ExternalReference | ExpressionFlags.ContainsDependency | ExpressionFlags.StructuredWorksheetReference | ExpressionFlags.Spillable)) != ExpressionFlags.None)
                {
                    exprChanged = _leftExpr.Translate(ref adjustData);
                    if (!ReferenceEquals(_leftExpr, exprChanged))
                    {
                        newExpr = (TrimRefsOperatorExpression)Clone(adjustData.Engine);
                        newExpr._leftExpr = exprChanged;
                        return newExpr;
                    }
                }
                return this;
            }

            return base.Translate(ref adjustData);
        }

        /// <summary>
        /// Unlike Clone, this copies both children recursively; the null-conditional call keeps the
        /// right side null in the single-operand form.
        /// </summary>
        internal override Expression CloneDeeply(FormulaEngine engine)
        {
            Expression newExpr = new TrimRefsOperatorExpression(_leftExpr.CloneDeeply(engine), _rightExpr?.CloneDeeply(engine), _exprType);
            newExpr._prefixWhitespace = _prefixWhitespace;
            newExpr._suffixWhitespace = _suffixWhitespace;
            return newExpr;
        }

        /// <summary>
        /// AllocValue and DeallocValue must stay paired so the context's value stack is balanced.
        /// The operand is evaluated into the scratch value, which is trimmed into result before it
        /// is released.
        /// </summary>
        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            Value rangeValue = context.AllocValue();
            int prevValueIndex = context.LastValueIndex;

            // Clears any leftover content in the scratch value before the rebuild pass writes into
            // it.
            rangeValue.Reset();
            if (_rightExpr != null)
                base.EvaluateRebuild(context, rangeValue);
            else
                _leftExpr.EvaluateRebuild(context, rangeValue);
            Evaluate(context, rangeValue, result);
            context.DeallocValue();
        }
        /// <summary>
        /// Maps the expression type to a mode and passes the same number as both the begin and end
        /// mode. For example, TrimRefsTrailing passes 2 and 2, and the trim-all default passes 3
        /// and 3.
        /// </summary>
        private void Evaluate(EvaluationContext context, Value rangeValue, Value result)
        {
            int beginMode, endMode;

            switch (_exprType)
            {
                case ExpressionTypes.TrimRefsLeading:
                    beginMode = endMode = 1;
                    break;
                case ExpressionTypes.TrimRefsTrailing:
                    beginMode = endMode = 2;
                    break;
                default:
                    beginMode = endMode = 3;
                    break;
            }

            TrimRangeFunctionExpression.Evaluate(context, rangeValue, beginMode, endMode, result);
        }

        /// <summary>
        /// Same flow as EvaluateRebuild, but without resetting the scratch value. allowSpilling is
        /// forwarded unchanged to the operand's evaluation.
        /// </summary>
        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            Value rangeValue = context.AllocValue();

            if (_rightExpr != null)
                base.EvaluateCore(context, rangeValue, allowSpilling);
            else
                _leftExpr.EvaluateCore(context, rangeValue, allowSpilling);
            Evaluate(context, rangeValue, result);
            context.DeallocValue();
        }

        /// <summary>
        /// For export, the operator becomes a function call around its operand; for example, the
        /// leading form over a single left operand is written as _xlfn._TRO_LEADING( followed by
        /// the operand text and a closing parenthesis.
        /// </summary>
        protected internal override void Unparse(FormulaEngine engine, StringBuilder sb)
        {
            if (!engine.IsExporting)
            {
                UnparseCore(engine, sb);
            }
            else
            {
                switch (_exprType)
                {
                    case ExpressionTypes.TrimRefsLeading:
                        sb.Append("_xlfn._TRO_LEADING(");
                        break;
                    case ExpressionTypes.TrimRefsTrailing:
                        sb.Append("_xlfn._TRO_TRAILING(");
                        break;
                    default:
                        sb.Append("_xlfn._TRO_ALL(");
                        break;
                }
                // The two-operand form is printed through the inherited range-operator text; the
                // single-operand form prints just the left child inside the call.
                if (_rightExpr != null)
                    base.Unparse(engine, sb);
                else
                    _leftExpr.Unparse(engine, sb);
                sb.Append(')');
            }
        }
        /// <summary>
        /// Writes the symbol form. The two-operand form uses the base text, and the single-operand
        /// form is laid out according to the left child's type.
        /// </summary>
        private void UnparseCore(FormulaEngine engine, StringBuilder sb)
        {
            string whiteSpace;

            if (_rightExpr != null)
            {
                base.Unparse(engine, sb);
                return;
            }

            switch (_leftExpr._exprType)
            {
                // The trim is pushed onto the source operator's child at index 1. A temporary
                // single-operand trim is built around that child and handed to the source
                // operator's unparser, so the symbol is written with that operand rather than
                // around the whole source expression.
                case ExpressionTypes.SourceOperator:
                    {
                        SourceOperatorExpression srcOp = (SourceOperatorExpression)_leftExpr;
                        Expression xorRightOperand = new TrimRefsOperatorExpression(srcOp.GetExpression(1), null, _exprType);
                        SourceOperatorExpression.Unparse(engine, sb, srcOp, xorRightOperand);
                    }
                    return;

                // A range is split at its corners with the symbol between them, so a range whose
                // corners print as A1 and B5 becomes A1.:B5 in the leading form.
                case ExpressionTypes.RangeReference:
                    // The prefixes are written outer first, then the operand's own. The suffixes
                    // below come in reverse order, which keeps the nesting of whitespace intact.
                    if ((whiteSpace = _prefixWhitespace) != null)
                        sb.Append(whiteSpace);
                    if ((whiteSpace = _leftExpr._prefixWhitespace) != null)
                        sb.Append(whiteSpace);

                    {
                        RangeReference rangeRef = ((RangeReferenceExpression)_leftExpr).ConstantValue;
                        CellReferenceExpression.Unparse(engine, sb, rangeRef._topLeft);
                        sb.Append(Symbol);
                        CellReferenceExpression.Unparse(engine, sb, rangeRef._bottomRight);
                    }

                    if ((whiteSpace = _leftExpr._suffixWhitespace) != null)
                        sb.Append(whiteSpace);
                    if ((whiteSpace = _suffixWhitespace) != null)
                        sb.Append(whiteSpace);
                    return;

                // Any other operand is printed twice around the symbol; for example, an operand
                // that prints as N appears as N.:.N in the trim-all form.
                default:
                    if ((whiteSpace = _prefixWhitespace) != null)
                        sb.Append(whiteSpace);
                    if ((whiteSpace = _leftExpr._prefixWhitespace) != null)
                        sb.Append(whiteSpace);
                    _leftExpr.Unparse(engine, sb);
                    sb.Append(Symbol);
                    _leftExpr.Unparse(engine, sb);
                    if ((whiteSpace = _leftExpr._suffixWhitespace) != null)
                        sb.Append(whiteSpace);
                    if ((whiteSpace = _suffixWhitespace) != null)
                        sb.Append(whiteSpace);
                    return;
            }
        }
    }
}
