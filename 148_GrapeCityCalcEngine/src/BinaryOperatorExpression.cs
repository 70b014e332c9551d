/*
 * Provides the shared base for formula nodes with a left operand and an optional right operand: it
 * combines the children's flags, compares and hashes nodes, evaluates them and prints them back
 * with the operator symbol. Evaluation allocates two value slots on the EvaluationContext,
 * evaluates the left and then the right child into them, and hands both to the subclass's
 * EvaluateAsMultiCells. When an operand must be taken cell by cell, EvaluateAsSingleCells builds a
 * result array and calls EvaluateAsMultiCells once per cell. The adjustment methods rebuild the
 * tree when rows, columns, names or sources change. They clone this node only when a child comes
 * back as a different instance, so unchanged subtrees stay shared.
 */
using System;
using System.Text;

#nullable disable

namespace GrapeCity.CalcEngine
{
    using SpecialFlags = ExpressionFlags;
    /// <summary>
    /// Abstract base for binary and unary-style operator nodes; subclasses supply the printed
    /// Symbol and the per-value operation, while this class handles the children, flags, evaluation
    /// loop and tree adjustment.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public abstract class BinaryOperatorExpression : Expression
    {
        /// <summary>
        /// Mask of this node's own flag bits that survive a child replacement; every bit outside it
        /// is rebuilt from the new children's bubbleable flags in SetExpression and
        /// ReplaceExpressions.
        /// </summary>
        const ExpressionFlags ExtraFlagsMask = unchecked((ExpressionFlags)(-4155965371L));

        /// <summary>
        /// A child is visited during row, column, move, swap and translate adjustment only if its
        /// flags intersect this set; children without any of these bits are kept as they are.
        /// </summary>
        const ExpressionFlags ReferenceFlags = SpecialFlags.RelativeReference | SpecialFlags.AbsoluteReference | SpecialFlags.StructuredReference | SpecialFlags.ExternalReference | SpecialFlags.ContainsDependency | SpecialFlags.StructuredWorksheetReference | SpecialFlags.Spillable;

        /// <summary>
        /// Left operand; never null in the shown code paths, which dereference it without checks.
        /// </summary>
        internal Expression _leftExpr;
        /// <summary>
        /// Right operand; null when the node has a single operand, which ExpressionCount, Equals
        /// and GetHashCode treat as the one-child form.
        /// </summary>
        internal Expression _rightExpr;

        /// <summary>
        /// Operator text that Unparse writes between the two operands.
        /// </summary>
        protected internal abstract string Symbol { get; }
        /// <summary>
        /// Applies the operator to two already evaluated operand values and writes one cell result;
        /// both the scalar path and each cell of the array path end here.
        /// </summary>
        internal abstract void EvaluateAsMultiCells(EvaluationContext context, Value operand1, Value operand2, ref CellValue result);

        /// <summary>
        /// The node's flags are the given flags plus whatever each child lets bubble up, so
        /// reference or name bits on a child become visible on the parent.
        /// </summary>
        internal BinaryOperatorExpression(Expression leftExpr, Expression rightExpr, ExpressionTypes exprType, ExpressionFlags flags) : base(exprType, flags | GetBubbleableFlags(leftExpr) | GetBubbleableFlags(rightExpr))
        {
            _leftExpr = leftExpr;
            _rightExpr = rightExpr;
            if (rightExpr == null)
            {
                // With one operand the single-cell marker is inherited from the left child; with
                // two, the AND of both children's flags keeps it only when both carry it.
                if ((leftExpr._exprFlags & SpecialFlags.IsSingleCellFormula) != 0) _exprFlags |= SpecialFlags.IsSingleCellFormula;
            }
            else if ((((ulong)leftExpr._exprFlags & (ulong)rightExpr._exprFlags & (ulong)SpecialFlags.IsSingleCellFormula) != 0)) _exprFlags |= SpecialFlags.IsSingleCellFormula;
        }

        /// <summary>
        /// Returns true when, outside single-cell formula calculation, a child lacks the
        /// single-cell marker yet contains a reference, so that child has to be evaluated again for
        /// each cell at its own row and column offset.
        /// </summary>
        internal override bool ShouldReevaluateInSingleCell(EvaluationContext context)
        {
            if (!context._isCalculatingSingleCellFormula)
            {
                Expression left = _leftExpr;
                // The left child is checked first; the local is then reused for the right child,
                // which may be null.
                if ((left._exprFlags & SpecialFlags.IsSingleCellFormula) == 0 && left.ContainsReference()) return true;
                left = _rightExpr;
                return left != null && (left._exprFlags & SpecialFlags.IsSingleCellFormula) == 0 && left.ContainsReference();
            }
            return false;
        }

        /// <summary>
        /// The node is exported as an array if either child would be; the right child is consulted
        /// only when present.
        /// </summary>
        internal override bool ShouldExportAsArray(int contextRow, int contextColumn)
        {
            return _leftExpr.ShouldExportAsArray(contextRow, contextColumn) || _rightExpr != null && _rightExpr.ShouldExportAsArray(contextRow, contextColumn);
        }

        /// <summary>
        /// One child when there is no right operand, otherwise two; index 0 is the left and index 1
        /// the right.
        /// </summary>
        protected internal override int ExpressionCount
        {
            get { return _rightExpr == null ? 1 : 2; }
        }

        /// <summary>
        /// Direct access to the children; unlike SetExpression these setters do not recompute flags
        /// or reset the cached hash.
        /// </summary>
        protected internal Expression LeftExpression
        {
            get { return _leftExpr; }
            set { _leftExpr = value; }
        }
        protected internal Expression RightExpression
        {
            get { return _rightExpr; }
            set { _rightExpr = value; }
        }

        /// <summary>
        /// Replaces one child and recomputes the flags: the masked own bits are kept and the
        /// bubbleable bits of both current children are ORed back in, the assignment happening
        /// inside the call.
        /// </summary>
        protected internal override void SetExpression(int index, Expression expression)
        {
            if (index == 0)
                _exprFlags = _exprFlags & ExtraFlagsMask | GetBubbleableFlags(_leftExpr = expression) | GetBubbleableFlags(_rightExpr);
            else
                _exprFlags = _exprFlags & ExtraFlagsMask | GetBubbleableFlags(_leftExpr) | GetBubbleableFlags(_rightExpr = expression);

            // Forces the hash to be recomputed, since GetHashCode depends on the children.
            _cachedHashCode = false;
        }

        /// <summary>
        /// Replaces both children in one step with the same flag recomputation as SetExpression.
        /// </summary>
        internal void ReplaceExpressions(Expression leftExpr, Expression rightExpr)
        {
            _exprFlags = _exprFlags & ExtraFlagsMask | GetBubbleableFlags(_leftExpr = leftExpr) | GetBubbleableFlags(_rightExpr = rightExpr);
            _cachedHashCode = false;
        }

        /// <summary>
        /// Any index other than 0 returns the right child, which may be null.
        /// </summary>
        protected internal override Expression GetExpression(int index)
        {
            return index == 0 ? _leftExpr : _rightExpr;
        }

        /// <summary>
        /// Nodes match only on the same expression type and flags. The cast relies on the same type
        /// implying a binary node. Whitespace is compared only when a right operand exists; two
        /// nodes without a right operand are equal when their left operands are equal.
        /// </summary>
        public override bool Equals(Expression other)
        {
            if (ReferenceEquals(this, other))
                return true;

            if (_exprType == other._exprType && _exprFlags == other._exprFlags)
            {
                BinaryOperatorExpression binaryExprOther = (BinaryOperatorExpression)other;
                Expression rightExpr = _rightExpr;
                if (rightExpr != null)
                {
                    Expression otherRightExpr = binaryExprOther._rightExpr;
                    if (otherRightExpr != null &&
                        rightExpr.Equals(otherRightExpr) &&
                        _leftExpr.Equals((binaryExprOther = (BinaryOperatorExpression)other)._leftExpr) &&
                        string.Equals(_prefixWhitespace, other._prefixWhitespace, StringComparison.Ordinal) &&
                        string.Equals(_suffixWhitespace, other._suffixWhitespace, StringComparison.Ordinal))
                        return true;
                }
                else if (binaryExprOther._rightExpr == null)
                {
                    return _leftExpr.Equals(binaryExprOther._leftExpr);
                }
            }

            return false;
        }

        /// <summary>
        /// Combines expression type and flags first, then the children's cachable hashes;
        /// whitespace is not hashed, so nodes that differ only in whitespace share a hash while
        /// Equals still tells them apart.
        /// </summary>
        public override int GetHashCode()
        {
            Expression rightExpr = _rightExpr;
            if (rightExpr == null)
            {
                return MathOptimizer.ComputeHash(MathOptimizer.ComputeHash((short)_exprType, (int)(long)_exprFlags), _leftExpr.GetCachableHashCode());
            }
            else
            {
                return MathOptimizer.ComputeHash(MathOptimizer.ComputeHash((short)_exprType, (int)(long)_exprFlags),
                    MathOptimizer.ComputeHash(_leftExpr.GetCachableHashCode(), _rightExpr.GetCachableHashCode()));
            }
        }


        #region Adjustment

        /// <summary>
        /// Builds the replacement node when an adjusted child can become a constant; subclasses may
        /// override it, and the base version clones this node, sets the new children and copies
        /// both whitespace strings.
        /// </summary>
        internal virtual Expression CreateWhenAdjusting(Expression left, Expression right, ref AdjustExpressionData adjustData)
        {
            BinaryOperatorExpression exprCopy = (BinaryOperatorExpression)Clone(adjustData.Engine);
            exprCopy._leftExpr = left;
            exprCopy._rightExpr = right;
            exprCopy._prefixWhitespace = this._prefixWhitespace;
            exprCopy._suffixWhitespace = this._suffixWhitespace;
            return exprCopy;
        }

        /// <summary>
        /// Shifts references for inserted columns: each child is visited only if it carries
        /// reference flags, and a change is detected by instance identity rather than by value.
        /// </summary>
        internal override Expression InsertColumns(ref AdjustExpressionData adjustData)
        {
            //左の処理
            Expression left = _leftExpr;
            // Short-circuit keeps left unchanged when the flag test fails; otherwise left is
            // replaced by the adjusted child and changed is true only if a new instance came back.
            bool changed = ((left._exprFlags & ReferenceFlags) != 0) && (_leftExpr != (left = left.InsertColumns(ref adjustData)));

            //右の処理
            Expression right = _rightExpr;
            if (right != null && (right._exprFlags & ReferenceFlags) != 0)
            {
                if (_rightExpr != (right = right.InsertColumns(ref adjustData)))
                {
                    changed = true;
                }
            }

            // Copy-on-write: the original node is left untouched and a clone receives the adjusted
            // children, so other holders of this node see no change.
            if (changed)
            {
                BinaryOperatorExpression exprCopy = (BinaryOperatorExpression)Clone(adjustData.Engine);
                exprCopy._leftExpr = left;
                exprCopy._rightExpr = right;
                return exprCopy;
            }
            else
            {
                // Nothing changed, so the same instance is returned and callers can compare by
                // reference.
                return this;
            }
        }

        /// <summary>
        /// Same traversal as InsertColumns, but a removal may turn a child into a constant, which
        /// is routed through CreateWhenAdjusting.
        /// </summary>
        internal override Expression RemoveColumns(ref AdjustExpressionData adjustData)
        {
            Expression left = _leftExpr;
            bool changed = ((left._exprFlags & ReferenceFlags) != 0) && (_leftExpr != (left = left.RemoveColumns(ref adjustData)));

            Expression right = _rightExpr;
            if (right != null && (right._exprFlags & ReferenceFlags) != 0)
            {
                if (_rightExpr != (right = right.RemoveColumns(ref adjustData)))
                {
                    changed = true;
                }
            }

            if (changed)
            {
                // The constant check applies only with two operands; a single-operand node is
                // always rebuilt by a plain clone.
                if (right != null)
                {
                    // #43633 - A3 因 left,right 有一方变成常量而发生异常
                    if (left.CanOptimizeAsConstant() || right.CanOptimizeAsConstant())
                        return CreateWhenAdjusting(left, right, ref adjustData);
                }
                // Plain clone path; whitespace is not set here, so it carries whatever Clone
                // copies.
                BinaryOperatorExpression exprCopy = (BinaryOperatorExpression)Clone(adjustData.Engine);
                exprCopy._leftExpr = left;
                exprCopy._rightExpr = right;
                return exprCopy;
            }
            else
            {
                return this;
            }
        }

        /// <summary>
        /// Same pattern as InsertColumns for inserted rows; no constant handling is done on this
        /// path.
        /// </summary>
        internal override Expression InsertRows(ref AdjustExpressionData adjustData)
        {
            Expression left = _leftExpr;
            bool changed = ((left._exprFlags & ReferenceFlags) != 0) && (_leftExpr != (left = left.InsertRows(ref adjustData)));

            Expression right = _rightExpr;
            if (right != null && (right._exprFlags & ReferenceFlags) != 0)
            {
                if (_rightExpr != (right = right.InsertRows(ref adjustData)))
                {
                    changed = true;
                }
            }

            if (changed)
            {
                BinaryOperatorExpression exprCopy = (BinaryOperatorExpression)Clone(adjustData.Engine);
                exprCopy._leftExpr = left;
                exprCopy._rightExpr = right;
                return exprCopy;
            }
            else
            {
                return this;
            }
        }

        /// <summary>
        /// Row counterpart of RemoveColumns, including the CreateWhenAdjusting path for children
        /// that can be optimized as constants.
        /// </summary>
        internal override Expression RemoveRows(ref AdjustExpressionData adjustData)
        {
            Expression left = _leftExpr;
            bool changed = ((left._exprFlags & ReferenceFlags) != 0) && (_leftExpr != (left = left.RemoveRows(ref adjustData)));

            Expression right = _rightExpr;
            if (right != null && (right._exprFlags & ReferenceFlags) != 0)
            {
                if (_rightExpr != (right = right.RemoveRows(ref adjustData)))
                {
                    changed = true;
                }
            }

            if (changed)
            {
                if (right != null)
                {
                    // #43633 - A3 因 left,right 有一方变成常量而发生异常
                    if (left.CanOptimizeAsConstant() || right.CanOptimizeAsConstant())
                        return CreateWhenAdjusting(left, right, ref adjustData);
                }
                BinaryOperatorExpression exprCopy = (BinaryOperatorExpression)Clone(adjustData.Engine);
                exprCopy._leftExpr = left;
                exprCopy._rightExpr = right;
                return exprCopy;
            }
            else
            {
                return this;
            }
        }

        /// <summary>
        /// Translates references by the offset in adjustData with the same visit-and-clone pattern.
        /// </summary>
        internal override Expression Translate(ref AdjustExpressionData adjustData)
        {
            Expression left = _leftExpr;
            bool changed = ((left._exprFlags & ReferenceFlags) != 0) && (_leftExpr != (left = left.Translate(ref adjustData)));

            Expression right = _rightExpr;
            if (right != null && (right._exprFlags & ReferenceFlags) != 0)
            {
                if (_rightExpr != (right = right.Translate(ref adjustData)))
                {
                    changed = true;
                }
            }

            if (changed)
            {
                if (right != null)
                {
                    // #43633 - A3 因 left,right 有一方变成常量而发生异常
                    if (left.CanOptimizeAsConstant() || right.CanOptimizeAsConstant())
                    {
                        // Whitespace is copied again onto the result because an override of
                        // CreateWhenAdjusting may return a node that lacks it.
                        Expression result = CreateWhenAdjusting(left, right, ref adjustData);
                        result._prefixWhitespace = this._prefixWhitespace;
                        result._suffixWhitespace = this._suffixWhitespace;
                        return result;
                    }
                }
                BinaryOperatorExpression exprCopy = (BinaryOperatorExpression)Clone(adjustData.Engine);
                exprCopy._leftExpr = left;
                exprCopy._rightExpr = right;
                return exprCopy;
            }
            else
            {
                return this;
            }
        }


        /// <summary>
        /// Unlike the other adjustments, children are selected by adjustData.AffectedExprFlags
        /// rather than by ReferenceFlags, so the caller decides which flagged subtrees are
        /// affected.
        /// </summary>
        internal override Expression OnReferenceSourcePositionChanged(ref AdjustExpressionData adjustData)
        {
            Expression left = _leftExpr;
            bool changed = ((left._exprFlags & adjustData.AffectedExprFlags) != 0) && (_leftExpr != (left = left.OnReferenceSourcePositionChanged(ref adjustData)));

            Expression right = _rightExpr;
            if (right != null && (right._exprFlags & adjustData.AffectedExprFlags) != 0)
            {
                if (_rightExpr != (right = right.OnReferenceSourcePositionChanged(ref adjustData)))
                {
                    changed = true;
                }
            }

            if (changed)
            {
                if (right != null)
                {
                    // #43633 - A3 因 left,right 有一方变成常量而发生异常
                    if (left.CanOptimizeAsConstant() || right.CanOptimizeAsConstant())
                    {
                        Expression result = CreateWhenAdjusting(left, right, ref adjustData);
                        result._prefixWhitespace = this._prefixWhitespace;
                        result._suffixWhitespace = this._suffixWhitespace;
                        return result;
                    }
                }
                // This path copies both whitespace strings explicitly onto the clone, on both the
                // constant and the plain branch.
                BinaryOperatorExpression exprCopy = (BinaryOperatorExpression)Clone(adjustData.Engine);
                exprCopy._leftExpr = left;
                exprCopy._rightExpr = right;
                exprCopy._prefixWhitespace = this._prefixWhitespace;
                exprCopy._suffixWhitespace = this._suffixWhitespace;
                return exprCopy;
            }
            else
            {
                return this;
            }
        }

        /// <summary>
        /// Updates references to a removed defined name; only children flagged DefinedName are
        /// visited, and a null from either child makes the whole node null, so the removal
        /// propagates upward.
        /// </summary>
        internal override Expression OnRemovedDefinedName(IDefinedName removedDefinedName, IDefinedName replacedDefinedName, FormulaEngine engine)
        {
            // 左辺
            Expression left = _leftExpr;
            // changed first means that the left child needs visiting; it is then reassigned to
            // whether the child actually came back different.
            bool changed = (left._exprFlags & SpecialFlags.DefinedName) != 0;
            if (changed)
            {
                left = left.OnRemovedDefinedName(removedDefinedName, replacedDefinedName, engine);
                if (left == null)
                    return null;

                changed = _leftExpr != left;
            }

            // 右辺
            Expression right = _rightExpr;
            if (right != null && (right._exprFlags & SpecialFlags.DefinedName) != 0)
            {
                right = right.OnRemovedDefinedName(removedDefinedName, replacedDefinedName, engine);
                if (right == null)
                    return null;

                if (_rightExpr != right)
                    changed = true;
            }

            if (changed)
            {
                BinaryOperatorExpression exprCopy = (BinaryOperatorExpression)Clone(engine);
                exprCopy._leftExpr = left;
                exprCopy._rightExpr = right;
                return exprCopy;
            }
            else
            {
                return this;
            }
        }

        /// <summary>
        /// Handles structured reference changes; the right child's treatment depends on whether the
        /// left changed and on whether the left is a sheet-qualifying reference source.
        /// </summary>
        internal override Expression OnStructuredReferenceChanged(ref AdjustExpressionData adjustData)
        {
            Expression left = _leftExpr;
            bool changed = ((left._exprFlags & ReferenceFlags) != 0) && (_leftExpr != (left = left.OnStructuredReferenceChanged(ref adjustData)));

            Expression right = _rightExpr;
            if (right != null)
            {
                // When the left already changed, the right is visited only if it carries reference
                // flags.
                if (changed)
                {
                    if ((right._exprFlags & ReferenceFlags) != 0)
                    {
                        if (_rightExpr != (right = right.OnStructuredReferenceChanged(ref adjustData)))
                        {
                            changed = true;
                        }
                    }
                }
                else if (right._exprType != ExpressionTypes.DefinedName && _leftExpr._exprType == ExpressionTypes.ReferenceSource)
                {
                    // 左オペランドが外部参照の場合（ツリー切り分けパスから来ている）は、左オペランドが定義名重複していなくても
                    // 変更された場合は右オペランドの判定を見る必要がある。
                    // #14078
                    if ((_leftExpr._exprFlags & SpecialFlags.ExternalReference) == 0)
                    {
                        // 外部参照かどうか。
                        // leftに就いては内部参照としてキャストし、変更されたかどうか
                        IReferenceSource leftSource = ((ConstantExpression<IReferenceSource>)_leftExpr).ConstantValue;

                        // Internal source: the right child is revisited when the changing source
                        // is the left's source or the cell's own source, or when it contains a
                        // defined name; during the call ContextSource is set to the left source.
                        if (adjustData.ChangingSource == leftSource || adjustData.ChangingSource == adjustData.CellSource || _rightExpr.ContainsDefinedName())
                        {
                            // ContextSource is switched only for the recursive call; afterwards it
                            // is set to the ReferenceSource value read here.
                            IReferenceSource contextSource = adjustData.ReferenceSource;
                            adjustData.ContextSource = leftSource;
                            right = right.OnStructuredReferenceChanged(ref adjustData);
                            adjustData.ContextSource = contextSource;
                            if (right != _rightExpr) changed = true;
                        }
                    }
                    else
                    {
                        // External source: the worksheet is taken from the left source, or, if
                        // that is not a worksheet, from the right's structured object when the
                        // right is a structured reference.
                        IReferenceSource leftSource = ((ConstantExpression<IReferenceSource>)_leftExpr).ConstantValue;
                        var sheet = leftSource as ICalcWorksheet;
                        if (sheet == null && _rightExpr._exprType == ExpressionTypes.StructuredReference)
                        {
                            sheet = ((StructuredReferenceExpression)_rightExpr).StructuredObject.ReferenceSource as ICalcWorksheet;
                        }

                        // && binds tighter than ||, so the sheet test is one alternative and the
                        // cell-source and defined-name tests are independent alternatives.
                        if (sheet != null && sheet.IsReferredTo(adjustData.ChangingSource) || adjustData.ChangingSource == adjustData.CellSource || _rightExpr.ContainsDefinedName())
                        {
                            IReferenceSource contextSource = adjustData.ReferenceSource;
                            // The context for the right child is the worksheet's
                            // AssociatedWorksheet when a sheet was found, otherwise the raw left
                            // source.
                            adjustData.ContextSource = sheet == null ? leftSource : sheet.AssociatedWorksheet;
                            right = right.OnStructuredReferenceChanged(ref adjustData);
                            adjustData.ContextSource = contextSource;
                            if (right != _rightExpr) changed = true;
                        }
                    }
                }
                else
                {
                    // Any other shape, including a defined-name right child or a left that is not
                    // a reference source, always visits the right child.
                    right = right.OnStructuredReferenceChanged(ref adjustData);
                    if (right != _rightExpr) changed = true;
                }
            }

            // Same rebuild as the other adjustments: CreateWhenAdjusting when a child can be
            // constant, otherwise a clone with the new children.
            if (changed)
            {
                if (right != null)
                {
                    // #43633 - A3 因 left,right 有一方变成常量而发生异常
                    if (left.CanOptimizeAsConstant() || right.CanOptimizeAsConstant())
                        return CreateWhenAdjusting(left, right, ref adjustData);
                }
                BinaryOperatorExpression exprCopy = (BinaryOperatorExpression)Clone(adjustData.Engine);
                exprCopy._leftExpr = left;
                exprCopy._rightExpr = right;
                return exprCopy;
            }
            else
            {
                return this;
            }
        }

        /// <summary>
        /// Moves references with the visit-and-clone pattern; the constant path keeps this node's
        /// whitespace on the result.
        /// </summary>
        internal override Expression Move(ref AdjustExpressionData adjustData)
        {
            Expression left = _leftExpr;
            bool changed = ((left._exprFlags & ReferenceFlags) != 0) &&
                (_leftExpr != (left = left.Move(ref adjustData)));

            Expression right = _rightExpr;
            if (right != null && (right._exprFlags & ReferenceFlags) != 0)
            {
                if (_rightExpr != (right = right.Move(ref adjustData)))
                {
                    changed = true;
                }
            }

            if (changed)
            {
                if (right != null)
                {
                    // #43633 - A3 因 left,right 有一方变成常量而发生异常
                    if (left.CanOptimizeAsConstant() || right.CanOptimizeAsConstant())
                    {
                        Expression result = CreateWhenAdjusting(left, right, ref adjustData);
                        result._prefixWhitespace = this._prefixWhitespace;
                        result._suffixWhitespace = this._suffixWhitespace;
                        return result;
                    }
                }
                BinaryOperatorExpression exprCopy = (BinaryOperatorExpression)Clone(adjustData.Engine);
                exprCopy._leftExpr = left;
                exprCopy._rightExpr = right;
                return exprCopy;
            }
            else
            {
                return this;
            }
        }

        /// <summary>
        /// Swaps references with the same visit-and-clone pattern; the constant path delegates to
        /// CreateWhenAdjusting without copying whitespace again.
        /// </summary>
        internal override Expression Swap(ref AdjustExpressionData adjustData)
        {
            Expression left = _leftExpr;
            bool changed = ((left._exprFlags & ReferenceFlags) != 0) &&
                (_leftExpr != (left = left.Swap(ref adjustData)));

            Expression right = _rightExpr;
            if (right != null && (right._exprFlags & ReferenceFlags) != 0)
            {
                if (_rightExpr != (right = right.Swap(ref adjustData)))
                {
                    changed = true;
                }
            }

            if (changed)
            {
                if (right != null)
                {
                    // #43633 - A3 因 left,right 有一方变成常量而发生异常
                    if (left.CanOptimizeAsConstant() || right.CanOptimizeAsConstant())
                        return CreateWhenAdjusting(left, right, ref adjustData);
                }
                BinaryOperatorExpression exprCopy = (BinaryOperatorExpression)Clone(adjustData.Engine);
                exprCopy._leftExpr = left;
                exprCopy._rightExpr = right;
                return exprCopy;
            }
            else
            {
                return this;
            }
        }
        #endregion

        /// <summary>
        /// Builds an array result by evaluating the operator once per cell, using the two operand
        /// values stored at startIndex and startIndex + 1 by EvaluateCore. Rows from startRowIndex
        /// to endRowIndex are computed individually. Other rows inside the scope get one shared
        /// filler value, and cells beyond the scope get #N/A.
        /// </summary>
        internal void EvaluateAsSingleCells(EvaluationContext context, int startIndex, Value result)
        {
            // The incoming error is kept so that each cell evaluation starts from the same error
            // state.
            CalcError originalError = context._calcError;

            // The array dimensions start at 1×1 and are grown by the operands; the scope minima
            // start at int.MaxValue, meaning no limit yet.
            int maxRows = 1;
            int maxColumns = 1;
            int minRowScope = int.MaxValue;
            int minColumnScope = int.MaxValue;
            int startRowIndex = 0, endRowIndex = 0;

            // Both operands were already evaluated by EvaluateCore into consecutive slots.
            Value firstOperand = context.GetValue(startIndex);
            Value secondOperand = context.GetValue(startIndex + 1);

            // When the left operand must be taken cell by cell, its size sets maxRows and
            // maxColumns and its rows set the first range of rows to compute.
            if (IsRequiredSingleCell(context, _leftExpr, 0, startIndex))
            {
                _leftExpr.UpdateArrayDimensions(context, ref maxRows, ref maxColumns, ref minRowScope, ref minColumnScope, firstOperand);
                ValueType valueType = firstOperand._valueType;

                // A direct worksheet reference is trimmed to the sheet's data range so that rows
                // outside it are not computed one by one.
                if ((valueType == ValueType.Reference || valueType == ValueType.ReferenceWithSource) &&
                    _leftExpr.IsDirectReferenceExpression(true))
                {
                    // オペランド式が直接参照している場合は、該当シートの有効な領域外を考慮しないようにする。

                    IReferenceSource rangeSource = firstOperand.GetReferenceSource(context);
                    ICalcWorksheet worksheet = rangeSource as ICalcWorksheet;
                    if (worksheet != null)
                    {
                        RangeReference reference = firstOperand.GetReference();
                        RangeReference trimedRange = worksheet.TrimDataRange(context, reference);
                        if (trimedRange.IsEmpty())
                        {
                            // Empty trim: start stays 0 and every row up to maxRows - 1 is
                            // computed.
                            endRowIndex = maxRows - 1;
                        }
                        else
                        {
                            // Example: maxRows 10, trimmed Row 2 and Row2 3 give startRowIndex 2
                            // and endRowIndex 10 - 1 - 3 = 6, so rows 2 to 6 are computed.
                            startRowIndex = trimedRange.Row;
                            endRowIndex = maxRows - 1 - trimedRange.Row2;
                        }
                    }
                }
                else
                {
                    endRowIndex = maxRows - 1;
                }
            }
            // The right operand's dimensions are measured separately and merged afterwards; its
            // row range widens the left one by taking the lower start and the higher end.
            if (IsRequiredSingleCell(context, _rightExpr, 1, startIndex))
            {
                int arrayRows = 1;
                int arrayColumns = 1;
                _rightExpr.UpdateArrayDimensions(context, ref arrayRows, ref arrayColumns, ref minRowScope, ref minColumnScope, secondOperand);
                ValueType valueType = secondOperand._valueType;

                if ((valueType == ValueType.Reference || valueType == ValueType.ReferenceWithSource) &&
                    _rightExpr.IsDirectReferenceExpression(true))
                {
                    // オペランド式が直接参照している場合は、該当シートの有効な領域外を考慮しないようにする。

                    IReferenceSource rangeSource = secondOperand.GetReferenceSource(context);
                    ICalcWorksheet worksheet = rangeSource as ICalcWorksheet;
                    if (worksheet != null)
                    {
                        RangeReference reference = secondOperand.GetReference();
                        RangeReference trimedRange = worksheet.TrimDataRange(context, reference);

                        if (trimedRange.IsEmpty())
                        {
                            // An empty trim on the right resets the start to 0 and extends the end
                            // to at least arrayRows - 1.
                            startRowIndex = 0;
                            endRowIndex = Math.Max((arrayRows - 1), endRowIndex);
                        }
                        else
                        {
                            // Example: left range 2..6 and right trimmed start 1 and end 8 give
                            // the range 1..8.
                            int start = trimedRange.Row;
                            if (startRowIndex > start)
                                startRowIndex = start;

                            int end = arrayRows - 1 - trimedRange.Row2;
                            if (endRowIndex < end)
                                endRowIndex = end;
                        }
                    }
                }
                else
                {
                    // Non-trimmed right operands compute all of their rows.
                    int end = arrayRows - 1;
                    if (endRowIndex < end)
                        endRowIndex = end;
                }

                // The final array is as large as the larger operand in each direction.
                if (maxRows < arrayRows)
                    maxRows = arrayRows;
                if (maxColumns < arrayColumns)
                    maxColumns = arrayColumns;
            }

            // If both operands are single values, no array is built and the operator is applied
            // once.
            if (maxRows == 1 && maxColumns == 1)
            {
                CellValue cellValue = default(CellValue);
                EvaluateAsMultiCells(context, firstOperand, secondOperand, ref cellValue);
                result.SetValue(ref cellValue);
                return;
            }

            // 計算範囲が指定されておらず配列定数もない場合
            // 最大サイズを計算範囲とする
            if (minRowScope == int.MaxValue) minRowScope = maxRows;
            // Without an explicit scope the whole array is in scope; endRowIndex is then capped to
            // the scope, so maxRows 5, minRowScope 3 and endRowIndex 4 give 2.
            if (minColumnScope == int.MaxValue) minColumnScope = maxColumns;

            // 有効(計算対象)な行番号を修正
            if (endRowIndex >= minRowScope) endRowIndex = minRowScope - 1;

            // メインワークとサブワークの定義
            int operandValue = context.AllocValue(2);
            // Two scratch slots receive primitive copies of the operands; the cell loop evaluates
            // into them so that the original operands stay intact.
            Value firstOperandLocal = context.Values[operandValue];
            firstOperandLocal.SetValue(context, (PrimitiveValue)firstOperand);
            firstOperandLocal.IsSingleCellsEvaluating = firstOperand.IsSingleCellsEvaluating;
            // An array constant in NewArray mode is switched to Array mode for the loop and
            // switched back at DONE.
            if (firstOperand._valueType == ValueType.ValuesArray)
            {
                var arrayConstants = firstOperand.GetValuesArray();
                if (arrayConstants._mode == ArrayConstants.ArrayMode.NewArray)
                    arrayConstants._mode = ArrayConstants.ArrayMode.Array;
            }
            Value secondOperandLocal = context.Values[operandValue + 1];
            secondOperandLocal.SetValue(context, (PrimitiveValue)secondOperand);
            secondOperandLocal.IsSingleCellsEvaluating = secondOperand.IsSingleCellsEvaluating;
            if (secondOperand._valueType == ValueType.ValuesArray)
            {
                var arrayConstants = secondOperand.GetValuesArray();
                if (arrayConstants._mode == ArrayConstants.ArrayMode.NewArray)
                    arrayConstants._mode = ArrayConstants.ArrayMode.Array;
            }

            // 0 means re-evaluate the child at each cell offset, 1 means restore the copied
            // operand before each cell because it is not a primitive value, and 2 means reuse the
            // local value unchanged.
            int op0update = _leftExpr.ShouldReevaluateInSingleCell(context) ? 0 : firstOperand.IsNonPrimitiveValue() ? 1 : 2;
            int op1update = _rightExpr.ShouldReevaluateInSingleCell(context) ? 0 : secondOperand.IsNonPrimitiveValue() ? 1 : 2;

            // Items are stored row-major, so the item at row r and column c is at index r *
            // maxColumns + c.
            ArrayConstants arrayValues = result.CreateValuesArray(maxRows, maxColumns);
            var arrayItems = arrayValues.GetArrayItems();

            // ベースと現在の行列番号
            int baseRowIndex = context._arrayRowOffset, baseColumnIndex = context._arrayColumnOffset;

            // 有効ではない部分用の値を計算しておく
            CellValue invalidFillingCellValue = default(CellValue);
            // The filler value is computed only when some row in scope lies outside the computed
            // range, by applying the operator to the local operand copies once.
            if (startRowIndex != 0 || endRowIndex + 1 < minRowScope)
            {
                // いずれか一方を循環参照にする場合があるため次の２行は必須
                if (firstOperand.IsSingleCellsEvaluating) firstOperandLocal.Reset();
                if (secondOperand.IsSingleCellsEvaluating) secondOperandLocal.Reset();

                context.SetErrorDirect(originalError);
                EvaluateAsMultiCells(context, firstOperandLocal, secondOperandLocal, ref invalidFillingCellValue);
                // A circular reference stops the whole array build; the cleanup at DONE still runs
                // and the partly filled array becomes the result.
                if (context._circularDetected) goto DONE;

                if (context._calcError != CalcError.None)
                    invalidFillingCellValue.SetValue(context._calcError);
            }

            // 各行番号ごとに評価を実施
            for (int ci = 0; ci < minColumnScope; ci++)
            {
                // itemIndex starts at the column and advances by maxColumns per row, walking down
                // one column.
                int itemIndex = ci;
                context._arrayColumnOffset = ci;

                int ri = 0;
                // Rows before the computed range take the shared filler value.
                while (ri < startRowIndex)
                {
                    arrayItems[itemIndex] = invalidFillingCellValue;
                    ++ri;
                    itemIndex += maxColumns;
                }

                // Each computed row sets the row offset so that a re-evaluated child reads the
                // cell at that position.
                while (ri <= endRowIndex)
                {
                    context._arrayRowOffset = ri;

                    // Per-cell operand refresh chosen by op0update; an error from re-evaluation
                    // becomes the operand's value instead of aborting the cell.
                    switch (op0update)
                    {
                        case 0:
                            context._calcError = CalcError.None;
                            _leftExpr.EvaluateCore(context, firstOperandLocal);
                            if (context._calcError != CalcError.None)
                                firstOperandLocal.SetValue(context._calcError);
                            break;
                        case 1:
                            firstOperandLocal.SetValue(context, (PrimitiveValue)firstOperand);
                            break;
                        case 2:
                            break;
                    }

                    switch (op1update)
                    {
                        case 0:
                            context._calcError = CalcError.None;
                            _rightExpr.EvaluateCore(context, secondOperandLocal);
                            if (context._calcError != CalcError.None)
                                secondOperandLocal.SetValue(context._calcError);
                            break;
                        case 1:
                            secondOperandLocal.SetValue(context, (PrimitiveValue)secondOperand);
                            break;
                        case 2:
                            break;
                    }

                    // Each cell starts from the original error state; any error left afterwards is
                    // stored into that cell.
                    context.SetErrorDirect(originalError);
                    EvaluateAsMultiCells(context, firstOperandLocal, secondOperandLocal, ref arrayItems[itemIndex]);
                    if (context._circularDetected) goto DONE;

                    if (context._calcError != CalcError.None)
                        arrayItems[itemIndex].SetValue(context._calcError);

                    ++ri;
                    itemIndex += maxColumns;
                }

                // Rows after the computed range but inside the scope take the filler value.
                while (ri < minRowScope)
                {
                    arrayItems[itemIndex] = invalidFillingCellValue;
                    ++ri;
                    itemIndex += maxColumns;
                }

                // Rows beyond the scope are #N/A.
                while (ri < maxRows)
                {
                    arrayItems[itemIndex].SetValue(CalcError.NotAvailable);
                    ++ri;
                    itemIndex += maxColumns;
                }
            }
            // Columns beyond the column scope were never visited by the loop and are filled with
            // #N/A in one call.
            if (minColumnScope < maxColumns)
            {
                arrayValues.Fill(0, minColumnScope, maxRows - 1, maxColumns - 1, CellValue.NotAvailable);
            }

        // Cleanup shared by normal completion and circular exit: array modes and single-cell
        // markers are reset, offsets restored, the error cleared and the scratch slots released.
        DONE:
            if (firstOperand._valueType == ValueType.ValuesArray)
            {
                var arrayConstants = firstOperand.GetValuesArray();
                if (arrayConstants._mode == ArrayConstants.ArrayMode.Array)
                    arrayConstants._mode = ArrayConstants.ArrayMode.NewArray;
            }
            firstOperand.IsSingleCellsEvaluating = false;
            if (secondOperand._valueType == ValueType.ValuesArray)
            {
                var arrayConstants = secondOperand.GetValuesArray();
                if (arrayConstants._mode == ArrayConstants.ArrayMode.Array)
                    arrayConstants._mode = ArrayConstants.ArrayMode.NewArray;
            }
            secondOperand.IsSingleCellsEvaluating = false;

            context._arrayRowOffset = baseRowIndex;
            context._arrayColumnOffset = baseColumnIndex;
            context.SetErrorDirect(CalcError.None);
            result.SetValue(arrayValues);

            firstOperandLocal.ReleaseInSingleCellsEvaluating();
            secondOperandLocal.ReleaseInSingleCellsEvaluating();
            context.DeallocValue(2);
        }

        /// <summary>
        /// Normal evaluation entry: no precedent rebuilding, and spilling follows the caller's
        /// flag.
        /// </summary>
        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling = true)
        {
            EvaluateCore(context, result, false, allowSpilling);
        }

        /// <summary>
        /// Follows SourceOperator nodes down their right children and reports whether the chain
        /// ends in a RangeReference.
        /// </summary>
        bool IsRanges(Expression right)
        {
            while (true)
            {
                var exprType = right._exprType;
                if (exprType == ExpressionTypes.SourceOperator)
                {
                    right = ((BinaryOperatorExpression)right)._rightExpr;
                }
                else if (exprType == ExpressionTypes.RangeReference)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Evaluates both children into two allocated slots and then takes either the per-cell
        /// array path or a single application of the operator. When rebuild is true it also records
        /// the precedent nodes each child adds, for dependency tracking.
        /// </summary>
        void EvaluateCore(EvaluationContext context, Value result, bool rebuild, bool allowSpilling)
        {
            CalcError originalError = context._calcError;
            // isMatrix is set only while an array formula is being calculated and either child is
            // typed as an array; in that case the single-cell request is made and its result is
            // written back to the context at the end.
            bool isMatrix, isCalculateSingleCellFormula = context.IsCalculatingArrayFormula;
            if (isCalculateSingleCellFormula)
                isMatrix = (_leftExpr._exprFlags & ExpressionFlags.ValueTypeMask) == ExpressionFlags.Array || (_rightExpr._exprFlags & ExpressionFlags.ValueTypeMask) == ExpressionFlags.Array;
            else
                isMatrix = false;
            bool isMatrixCalculateSingleCell = isMatrix && context.RequestSingleCellEvaluating();
            context._calcError = CalcError.None;
            int precedentNodeLength0 = context.PrecedentNodeLength;

            int valueIndex = context.AllocValue(2);
            Value firstOperand = context.GetValue(valueIndex);
            int precedentNodeLength1;
            // In rebuild mode the precedent list length after each child marks which nodes that
            // child added.
            if (rebuild)
            {
                _leftExpr.EvaluateRebuild(context, firstOperand);
                precedentNodeLength1 = context.PrecedentNodeLength;
            }
            else
            {
                _leftExpr.EvaluateCore(context, firstOperand);
                precedentNodeLength1 = 0;
            }

            // A left error either aborts at once when the stack is full or becomes the left
            // operand's value so that evaluation continues.
            if (context._calcError != CalcError.None)
            {
                // This early return happens before DeallocValue; only the matrix flag is written
                // back.
                if (context.FullStack)
                {
                    if (isMatrix)
                        context._isCalculatingSingleCellFormula = isMatrixCalculateSingleCell;
                    return;
                }

                firstOperand.SetValue(context._calcError);
                context._calcError = CalcError.None;
            }

            Value secondOperand = context.GetValue(valueIndex + 1);
            int precedentNodeLength2;
            if (rebuild)
            {
                _rightExpr.EvaluateRebuild(context, secondOperand);
                precedentNodeLength2 = context.PrecedentNodeLength;
                // For a division whose right child added exactly one absolute precedent while the
                // left added some, a left node contained in that right node is replaced by it and
                // the list is cut back to the left's length.
                if ((precedentNodeLength0 != precedentNodeLength1) && (precedentNodeLength2 == precedentNodeLength1 + 1) &&
                    _exprType == ExpressionTypes.Divide)
                {
                    var nodes = context.PrecedentNodes;
                    PrecedentNode lastNode = nodes[precedentNodeLength2 - 1];
                    if ((lastNode.Flags & PrecedentFlags.AbsoluteReference) != 0)
                    {
                        for (int i = precedentNodeLength0; i != precedentNodeLength1; ++i)
                        {
                            if (lastNode.Contains(ref nodes[i]))
                            {
                                nodes[i] = lastNode;
                                context.PrecedentNodeLength = precedentNodeLength2 = precedentNodeLength1;
                            }
                        }
                    }
                }
            }
            else
            {
                _rightExpr.EvaluateCore(context, secondOperand);
                precedentNodeLength2 = 0;
            }
            // A right error is handled like the left one, except that a full stack jumps to DONE,
            // where the slots are released.
            if (context._calcError != CalcError.None)
            {
                if (context.FullStack) goto DONE;

                secondOperand.SetValue(context._calcError);
            }
            // The caller's error state is restored before the operator runs.
            context._calcError = originalError;

            // The single | makes both IsRequiredSingleCell calls run, and && binds looser than |,
            // so allowSpilling gates the combined result.
            if (allowSpilling && IsRequiredSingleCell(context, _leftExpr, 0, valueIndex) | IsRequiredSingleCell(context, _rightExpr, 1, valueIndex))
            {
                // In CSE array formulas a direct-reference operand's last precedent is switched to
                // absolute form before the per-cell evaluation.
                if (context._isCalculatingCseArrayFormula)
                {
                    if (precedentNodeLength0 != precedentNodeLength1 &&
                        precedentNodeLength1 > 0 && firstOperand.IsDirectReferenceType())
                    {
                        context.UseAbsolutePrecedent(precedentNodeLength1 - 1);
                    }
                    if (precedentNodeLength1 != precedentNodeLength2 &&
                        precedentNodeLength2 > 0 && secondOperand.IsDirectReferenceType())
                    {
                        context.UseAbsolutePrecedent(precedentNodeLength2 - 1);
                    }
                }

                EvaluateAsSingleCells(context, valueIndex, result);
            }
            else
            {
                // Scalar path: the precedents gathered while rebuilding are appended for each
                // child that added any.
                if (rebuild)
                {
                    if (precedentNodeLength0 != precedentNodeLength1)
                        AppendPrecedent(context, 0, valueIndex, firstOperand, precedentNodeLength1);
                    if (precedentNodeLength1 != precedentNodeLength2)
                        AppendPrecedent(context, 1, valueIndex, secondOperand, precedentNodeLength2);
                }

                CellValue cellValue = default(CellValue);
                EvaluateAsMultiCells(context, firstOperand, secondOperand, ref cellValue);
                result.SetValue(ref cellValue);
            }

            // A circular reference detected outside circular calculation clears the error.
            if (context._circularDetected && !context._isCalculatingCircularReferences)
                context._calcError = CalcError.None;
            // Both the normal and the full-stack paths release the two slots here.
            DONE:
            context.DeallocValue(2);
            if (isMatrix)
                context._isCalculatingSingleCellFormula = isMatrixCalculateSingleCell;


        }

        /// <summary>
        /// Rebuild evaluation also records precedents and always allows spilling.
        /// </summary>
        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            EvaluateCore(context, result, true, true);
        }

        /// <summary>
        /// Writes prefix whitespace, left operand, Symbol, right operand and suffix whitespace in
        /// that order.
        /// </summary>
        protected internal override void Unparse(FormulaEngine engine, StringBuilder sb)
        {
            string prefixWhitespace = _prefixWhitespace;
            if (prefixWhitespace != null) sb.Append(prefixWhitespace);

            _leftExpr.Unparse(engine, sb);
            sb.Append(Symbol);
            _rightExpr.Unparse(engine, sb);

            string suffixWhitespace = _suffixWhitespace;
            if (suffixWhitespace != null) sb.Append(suffixWhitespace);
        }

        /// <summary>
        /// Reports Array when either child evaluates as an array, otherwise the base return type.
        /// </summary>
        private protected ExpressionFlags ReturnArrayOrOtherType()
        {
            if (_leftExpr.IsEvaluatedAsArray() || _rightExpr != null && _rightExpr.IsEvaluatedAsArray())
                return ExpressionFlags.Array;
            return base.ReturnedType();
        }

        /// <summary>
        /// Copy-on-write: the node is cloned on the first child that changes, and later changes go
        /// to that same clone, so this node is never modified.
        /// </summary>
        private protected Expression AddImplicitIntersectionToThis(FormulaEngine engine)
        {
            bool needClone = true;
            Expression result = this;
            int maxExpression = _rightExpr == null ? 1 : 2;
            for (int i = 0; i < maxExpression; i++)
            {
                Expression expr = GetExpression(i);
                Expression newExpr = expr.AddImplicitIntersectionOperatorIfNeeded(engine);

                // Array constants are never wrapped; other children are wrapped when the subclass
                // rule for that index asks for it.
                if (newExpr._exprType != ExpressionTypes.ArrayConstants && ShouldWrapBySingleFunction(i))
                    newExpr = newExpr.AddImplicitIntersectionOperator();

                if (expr != newExpr)
                {
                    if (needClone)
                    {
                        result = Clone(engine);
                        needClone = false;
                    }
                    result.SetExpression(i, newExpr);
                }
            }
            return result;
        }

        /// <summary>
        /// Unlike AddImplicitIntersectionToThis, this changes this node in place through
        /// SetExpression, so flags and the hash cache are updated.
        /// </summary>
        private protected Expression AddImplicitIntersectionToChildren()
        {
            Expression expr = _leftExpr;
            Expression newExpr = expr.AddImplicitIntersectionOperator();
            if (expr != newExpr) SetExpression(0, newExpr);
            expr = _rightExpr;
            if (expr != null)
            {
                newExpr = expr.AddImplicitIntersectionOperator();
                if (expr != newExpr) SetExpression(1, newExpr);
            }
            return this;
        }

        /// <summary>
        /// A child guessed to return an array always needs wrapping; every other case goes to the
        /// base rule.
        /// </summary>
        internal bool BinaryShouldWrapBySingleFunction(int expressionIndex)
        {
            Expression expression = GetExpression(expressionIndex);
            ExpressionFlags flags = expression.GuessReturnType();
            if (flags == ExpressionFlags.Array)
            {
                return true;
            }
            return base.ShouldWrapBySingleFunction(expressionIndex);
        }

        /// <summary>
        /// Mirror of the rule above: a child guessed to return an array never counts as implicitly
        /// intersected.
        /// </summary>
        internal bool BinaryIsAppliedImplicitIntersection(int expressionIndex)
        {
            Expression expression = GetExpression(expressionIndex);
            ExpressionFlags flags = expression.GuessReturnType();
            if (flags == ExpressionFlags.Array)
            {
                return false;
            }
            return base.IsAppliedImplicitIntersection(expressionIndex);
        }

        /// <summary>
        /// Subclasses return false when the right operand should move to a new line only if it
        /// overflows the width.
        /// </summary>
        internal virtual bool BreakNewLineAutoIndent => true;

        /// <summary>
        /// Formats the node across lines: the copy gets indent whitespace, the left child is
        /// indented recursively, and the right child is indented at level + 1 only when it needs
        /// it. An unlimited maxWidth goes to the base implementation.
        /// </summary>
        internal override Expression AutoIndentCore(FormulaEngine formulaEngine, Func<string, int> measureTextFunc, ref string[] autoIndentCacheStrings, int indentSize, int level, int maxWidth, int formatWidthLimit)
        {
            Expression formulaCopy = AddIndentWhiteSapce(formulaEngine, ref autoIndentCacheStrings, 0, 0, int.MaxValue, true, true);
            if (maxWidth != int.MaxValue)
            {
                Expression leftExpr = AutoIndentChildExpression(this._leftExpr, formulaEngine, measureTextFunc, ref autoIndentCacheStrings, indentSize, level, maxWidth, formatWidthLimit);
                formulaCopy.SetExpression(0, leftExpr);
                if (_rightExpr != null)
                {
                    Expression rightExpr = this._rightExpr;

                    bool breakAutoIndent = BreakNewLineAutoIndent;
#region パースに影響が出る演算子に就いては絶対に改行を挿む。

                    if (breakAutoIndent)
                    {
                        rightExpr = this._rightExpr.AddIndentWhiteSapce(formulaEngine, ref autoIndentCacheStrings, indentSize, level + 1, maxWidth, true, false);
                    }

#endregion

#region 左オペランドと右オペランドが一行の時の最大幅がオーバーしているかどうか判定し、あふれた分だけ改行を挿む

                    // maxWidth1 is the width left for the right operand on the line where the left
                    // one ends.
                    int maxWidth1 = maxWidth;
                    // Only when formatWidthLimit is -2 is the available width reduced by the left
                    // side's last line; example: maxWidth 80 and a last line measuring 30 leave
                    // 50.
                    if (formatWidthLimit == -2 && maxWidth != int.MaxValue)
                    {
                        string str = formulaEngine.Unparse(leftExpr);
                        int lineHeadIndex = str.LastIndexOf("\n");
                        // A newline found at index 0 is treated as no newline, and the whole
                        // string is measured.
                        if (lineHeadIndex > 0)
                        {
                            string strLine = str.Substring(lineHeadIndex);
                            maxWidth1 = maxWidth1 - measureTextFunc(strLine);
                        }
                        else
                        {
                            maxWidth1 = maxWidth1 - measureTextFunc(str);
                        }
                    }

#endregion

                    // The right operand with added whitespace is stored only if it needs indenting
                    // at the reduced width; otherwise the copy keeps its right child as it is.
                    if (this._rightExpr.NeedAutoIndent(formulaEngine, ref autoIndentCacheStrings, measureTextFunc, indentSize, level + 1, maxWidth1, formatWidthLimit))
                    {
                        if (!breakAutoIndent)
                        {
                            rightExpr = this._rightExpr.AddIndentWhiteSapce(formulaEngine, ref autoIndentCacheStrings, indentSize, level + 1, maxWidth, true, false);
                        }
                        rightExpr = rightExpr.AutoIndent(formulaEngine, measureTextFunc, ref autoIndentCacheStrings, indentSize, level + 1, maxWidth, formatWidthLimit);
                        formulaCopy.SetExpression(1, rightExpr);
                    }
                }
                return formulaCopy;
            }
            else
            {
                // No width limit: plain indentation from the base class.
                return base.AutoIndentCore(formulaEngine, measureTextFunc, ref autoIndentCacheStrings, indentSize, level, maxWidth, formatWidthLimit);
            }
        }
        /// <summary>
        /// When formatWidthLimit is -1 the node needs indenting exactly when either child does; any
        /// other limit uses the base measurement.
        /// </summary>
        internal override bool NeedAutoIndent(FormulaEngine engine, ref string[] autoIndentCacheStrings, Func<string, int> measureTextFunc, int indentSize, int level, int maxWidth, int formatWidthLimit)
        {
            if (formatWidthLimit == -1)
            {
                return this._leftExpr.NeedAutoIndent(engine, ref autoIndentCacheStrings, measureTextFunc, indentSize, level, maxWidth, formatWidthLimit) ||
                    (this._rightExpr != null && this._rightExpr.NeedAutoIndent(engine, ref autoIndentCacheStrings, measureTextFunc, indentSize, level, maxWidth, formatWidthLimit));
            }

            return base.NeedAutoIndent(engine, ref autoIndentCacheStrings, measureTextFunc, indentSize, level, maxWidth, formatWidthLimit);
        }
    }
}
