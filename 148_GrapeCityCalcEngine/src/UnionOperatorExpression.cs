/*
 * Builds and evaluates the reference union operator, which joins two reference operands into one
 * multi-range reference. Create is the factory. It returns null for literal operands and for error
 * operands other than #REF!. When both operands are constant references on the same reference
 * source, it folds them into a UnionConstantOperatorExpression that holds a precomputed range
 * array. Otherwise it returns a plain UnionOperatorExpression, which evaluates both operands on
 * every run and merges them in EvaluateCoreInternal: #VALUE! for mismatched sources or
 * non-reference values, #REF! for 3D references. CloneDeeply and the adjustment overrides here
 * rebuild changed nodes through Create, so the folded array is recomputed from the new operands.
 */
using System;
using System.Linq;
using System.Text;
namespace GrapeCity.CalcEngine
{
    internal class UnionOperatorExpression : ReferenceOperatorExpression
    {
        /// <summary>
        /// The base constructor receives the UnionOperator type tag, which GetHashCode, Equals and
        /// Create all test, so every subclass keeps that tag too.
        /// </summary>
        internal UnionOperatorExpression(Expression leftExpr, Expression rightExpr) : base(leftExpr, rightExpr, ExpressionTypes.UnionOperator)
        {
            // Clears every flag bit in this mask before the union's own flags are added, so flags
            // in those bits that the base constructor set do not stay on a union node.
            this._exprFlags &= ~(ExpressionFlags)0x3000000000000000L;
            // Marks the node as yielding several references and as a reference operator, whatever
            // flags the operands carry.
            this._exprFlags |= ExpressionFlags.MultiReference | ExpressionFlags.ReferenceOperators;
        }

        /// <summary>
        /// Symbol reports a comma, but Unparse writes the engine's list separator instead, so the
        /// text a formula gets back follows the engine setting.
        /// </summary>
        protected internal sealed override String Symbol
        {
            get
            {
                return ",";
            }
        }

        /// <summary>
        /// Combines the type tag and flags with both operand hashes. Because flags take part, a
        /// node that gained extra flags through AddFlags hashes apart from a plain union over the
        /// same operands.
        /// </summary>
        public override int GetHashCode()
        {
            return MathOptimizer.ComputeHash(
                MathOptimizer.ComputeHash((int)ExpressionTypes.UnionOperator, (int)this._exprFlags),
                MathOptimizer.ComputeHash(this._leftExpr.GetHashCode(), this._rightExpr.GetHashCode())
                );
        }

        /// <summary>
        /// Shallow copy: the new node shares the same operand instances and keeps only the
        /// whitespace. Because it calls the constructor directly, the copy is always the plain
        /// class; the subclasses override this to keep their own data.
        /// </summary>
        protected internal override Expression Clone(FormulaEngine engine)
        {
            Expression ret = new UnionOperatorExpression(this._leftExpr, this._rightExpr);
            ret._prefixWhitespace = this._prefixWhitespace;
            ret._suffixWhitespace = this._suffixWhitespace;
            return ret;
        }

        /// <summary>
        /// Clones both operands first and then goes through Create, so the copy gets the same
        /// folding as a newly built union and may come back as the constant subclass.
        /// </summary>
        internal override Expression CloneDeeply(FormulaEngine engine)
        {
            Expression ret = Create(this._leftExpr.CloneDeeply(engine), this._rightExpr.CloneDeeply(engine));
            ret._prefixWhitespace = this._prefixWhitespace;
            ret._suffixWhitespace = this._suffixWhitespace;
            return ret;
        }

        /// <summary>
        /// A union node that always yields one fixed error. It adds Number, Text and Constant
        /// flags, so its flags differ from a plain union's. Equals and GetHashCode therefore tell
        /// the two apart even when their operands match.
        /// </summary>
        private sealed class UnionErrorOperatorExpression : UnionOperatorExpression
        {
            /// <summary>
            /// The error raised on every evaluation; it is part of both the hash and equality.
            /// </summary>
            CalcError _error;
            public UnionErrorOperatorExpression(Expression leftExpr, Expression rightExpr, CalcError error)
                : base(leftExpr, rightExpr)
            {
                this._error = error;
                this.AddFlags(ExpressionFlags.Number | ExpressionFlags.Text | ExpressionFlags.Constant);
            }
            /// <summary>
            /// Adds the stored error to the hash, so two nodes that differ only in their error land
            /// in different buckets.
            /// </summary>
            public override int GetHashCode()
            {
                return MathOptimizer.ComputeHash(
                    MathOptimizer.ComputeHash((int)ExpressionTypes.UnionOperator, (int)this._exprFlags),
                    MathOptimizer.ComputeHash((int)this._error, this._leftExpr.GetHashCode(), this._rightExpr.GetHashCode())
                    );
            }
            /// <summary>
            /// Equality needs the same type and flags, the same error, equal operands, and
            /// ordinal-equal leading and trailing whitespace. The whitespace test makes formulas
            /// that differ only in spacing unequal.
            /// </summary>
            public override bool Equals(Expression other)
            {
                // Reference identity is the cheap first test, so a node matches itself without any
                // field comparison.
                if (this == other)
                    return true;

                if (this._exprType == other._exprType && this._exprFlags == other._exprFlags)
                {
                    var x = (UnionErrorOperatorExpression)other;
                    if (this._error == x._error
                        && this._leftExpr.Equals(x._leftExpr)
                        && this._rightExpr.Equals(x._rightExpr)
                        && string.Equals(this._prefixWhitespace, other._prefixWhitespace, StringComparison.Ordinal)
                        && string.Equals(this._suffixWhitespace, other._suffixWhitespace, StringComparison.Ordinal))
                        return true;
                }

                return false;
            }

            /// <summary>
            /// Sets the stored error without evaluating either operand, so the result value is left
            /// untouched.
            /// </summary>
            internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
            {
                context.Error = this._error;
            }

            /// <summary>
            /// Still walks both operands for precedents after setting the error, so the cells they
            /// name stay recorded as dependencies even though the value is always an error.
            /// </summary>
            internal override void EvaluateRebuild(EvaluationContext context, Value result)
            {
                context.Error = this._error;
                this._leftExpr.EvaluatePrecedents(context, result);
                this._rightExpr.EvaluatePrecedents(context, result);
            }

            /// <summary>
            /// Reports zero ranges, because an error node contributes nothing to a range array.
            /// </summary>
            internal sealed override int GetReferenceCount()
            {
                return 0;
            }

            /// <summary>
            /// Passes the stored error through, so the shallow copy raises the same error.
            /// </summary>
            protected internal override Expression Clone(FormulaEngine engine)
            {
                Expression ret = new UnionErrorOperatorExpression(this._leftExpr, this._rightExpr, this._error);
                ret._prefixWhitespace = this._prefixWhitespace;
                ret._suffixWhitespace = this._suffixWhitespace;
                return ret;
            }
        }

        /// <summary>
        /// Union whose operands were folded at creation time into a fixed range array with one
        /// shared reference source. Evaluation just hands over that array and never re-evaluates
        /// the operands.
        /// </summary>
        private sealed class UnionConstantOperatorExpression : UnionOperatorExpression
        {
            /// <summary>
            /// The reference source shared by every range in the array. It is null when every
            /// folded operand was a plain cell or range reference, which then resolve against the
            /// context source.
            /// </summary>
            internal IReferenceSource _source;
            /// <summary>
            /// The folded ranges, left operand's ranges first and then the right operand's. Its
            /// length is what GetReferenceCount reports to an enclosing Create.
            /// </summary>
            internal RangeReference[] _rangeReferences;

            public UnionConstantOperatorExpression(Expression leftExpr, Expression rightExpr, RangeReference[] rangeReferences, IReferenceSource source)
                : base(leftExpr, rightExpr)
            {
                this._source = source;
                this._rangeReferences = rangeReferences;
                // The Constant flag changes _exprFlags, so this node is never equal to a plain
                // union over the same operands.
                this.AddFlags(ExpressionFlags.Constant);
            }

            /// <summary>
            /// Hashes the range array's length and contents rather than the operand trees, so equal
            /// folded ranges give equal hashes.
            /// </summary>
            public override int GetHashCode()
            {
                return MathOptimizer.ComputeHash(
                            MathOptimizer.ComputeHash((int)ExpressionTypes.UnionOperator, (int)this._exprFlags),
                            MathOptimizer.ComputeHash(this._rangeReferences.Length, MathOptimizer.CalculateFnvHashCode(this._rangeReferences))
                            );
            }

            /// <summary>
            /// Besides source, operands and whitespace, this compares the arrays element by element
            /// through RangeReference.Equals(ref ...). The length check comes first, so the loop
            /// never indexes past the other array.
            /// </summary>
            public override bool Equals(Expression other)
            {
                if (this == other)
                    return true;

                if (this._exprType == other._exprType && this._exprFlags == other._exprFlags)
                {
                    var x = (UnionConstantOperatorExpression)other;
                    if (this._source == x._source && this._rangeReferences.Length == x._rangeReferences.Length
                        && this._leftExpr.Equals(x._leftExpr)
                        && this._rightExpr.Equals(x._rightExpr)
                        )
                    {
                        // Any single differing range ends the comparison with false before
                        // whitespace is looked at.
                        for (int i = 0; i < this._rangeReferences.Length; i++)
                        {
                            if (!this._rangeReferences[i].Equals(ref x._rangeReferences[i]))
                                return false;
                        }
                        if (string.Equals(this._prefixWhitespace, other._prefixWhitespace, StringComparison.Ordinal)
                            && string.Equals(this._suffixWhitespace, other._suffixWhitespace, StringComparison.Ordinal))
                            return true;
                    }
                }

                return false;
            }

            /// <summary>
            /// O(1) evaluation: the precomputed array and source go straight into the result, and
            /// no operand is evaluated.
            /// </summary>
            internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
            {
                result.SetMultipleReferences(context, this._rangeReferences, this._rangeReferences.Length, this._source);
            }

            /// <summary>
            /// Rebuild differs from a normal evaluation: both operands are walked for precedents
            /// first, then the folded references are set and recorded as one more precedent.
            /// </summary>
            internal override void EvaluateRebuild(EvaluationContext context, Value result)
            {
                this._leftExpr.EvaluatePrecedents(context, result);
                this._rightExpr.EvaluatePrecedents(context, result);

                result.SetMultipleReferences(context, this._rangeReferences, this._rangeReferences.Length, this._source);
                // Runs after SetMultipleReferences, so the precedent recorded is the full
                // multi-range value rather than whatever the operands left in result.
                context.AppendPrecedent(result);
            }

            /// <summary>
            /// Shares the same range array instance with the copy, not a copy of it.
            /// </summary>
            protected internal override Expression Clone(FormulaEngine engine)
            {
                Expression ret = new UnionConstantOperatorExpression(this._leftExpr, this._rightExpr, this._rangeReferences, this._source);
                ret._prefixWhitespace = this._prefixWhitespace;
                ret._suffixWhitespace = this._suffixWhitespace;
                return ret;
            }

            /// <summary>
            /// Unlike Clone, this goes back through Create with deep-cloned operands, so the range
            /// array is built afresh from the copies.
            /// </summary>
            internal override Expression CloneDeeply(FormulaEngine engine)
            {
                Expression ret = Create(this._leftExpr.CloneDeeply(engine), this._rightExpr.CloneDeeply(engine));
                ret._prefixWhitespace = this._prefixWhitespace;
                ret._suffixWhitespace = this._suffixWhitespace;
                return ret;
            }

            /// <summary>
            /// Every adjustment below starts with the same guard. The node is returned unchanged
            /// when the changing source is neither this union's source (or the reference source
            /// when there is none) nor the cell's own source, and the union has its own source, and
            /// the left operand carries the ExternalReference flag, and the source is not a
            /// worksheet that IsReferredTo the changing source.
            /// </summary>
            internal override Expression InsertColumns(ref AdjustExpressionData adjustData)
            {
                var source = _source;
                // All four conditions must hold before the worksheet check in the block runs; if
                // any fails, the adjustment goes ahead.
                if (adjustData.ChangingSource != (source ?? adjustData.ReferenceSource)
                    && adjustData.ChangingSource != adjustData.CellSource
                    && source != null
                    && (_leftExpr._exprFlags & ExpressionFlags.ExternalReference) != 0)
                {
                    if (!(source is ICalcWorksheet ws) || !ws.IsReferredTo(adjustData.ChangingSource))
                        return this;
                }

                // Keeps the incoming ReferenceSource so ContextSource can be set back to it on
                // both return paths below.
                var contextSource = adjustData.ReferenceSource;
                // While the operands adjust, they see the union's own source as their context;
                // with a null source the context is left as it came in.
                if (source != null)
                    adjustData.ContextSource = source;
                var leftExpr = _leftExpr;
                // The && skips operands that hold no reference, so only operands with references
                // are adjusted. The assignment keeps the adjusted operand for the rebuild below.
                bool modified = leftExpr.ContainsReference() && (leftExpr = leftExpr.InsertColumns(ref adjustData)) != _leftExpr;
                var rightExpr = _rightExpr;
                // The single | means the right operand is adjusted even when the left already
                // changed; with || the right side would keep its old ranges.
                if (modified | (rightExpr.ContainsReference() && (rightExpr = rightExpr.InsertColumns(ref adjustData)) != _rightExpr))
                {
                    // Create recomputes the folded array from the adjusted operands. If the new
                    // sources no longer match, it may return a plain union, and for literal or
                    // non-#REF! error operands it returns null.
                    adjustData.ContextSource = contextSource;
                    return Create(leftExpr, rightExpr);
                }
                else
                {
                    adjustData.ContextSource = contextSource;
                    return this;
                }
            }

            /// <summary>
            /// Same guard, context swap and rebuild as InsertColumns, with row insertion applied to
            /// each operand.
            /// </summary>
            internal override Expression InsertRows(ref AdjustExpressionData adjustData)
            {
                var source = _source;
                if (adjustData.ChangingSource != (source ?? adjustData.ReferenceSource)
                    && adjustData.ChangingSource != adjustData.CellSource
                    && source != null
                    && (_leftExpr._exprFlags & ExpressionFlags.ExternalReference) != 0)
                {
                    if (!(source is ICalcWorksheet ws) || !ws.IsReferredTo(adjustData.ChangingSource))
                        return this;
                }

                var contextSource = adjustData.ReferenceSource;
                if (source != null)
                    adjustData.ContextSource = source;
                var leftExpr = _leftExpr;
                bool modified = leftExpr.ContainsReference() && (leftExpr = leftExpr.InsertRows(ref adjustData)) != _leftExpr;
                var rightExpr = _rightExpr;
                if (modified | (rightExpr.ContainsReference() && (rightExpr = rightExpr.InsertRows(ref adjustData)) != _rightExpr))
                {
                    adjustData.ContextSource = contextSource;
                    return Create(leftExpr, rightExpr);
                }
                else
                {
                    adjustData.ContextSource = contextSource;
                    return this;
                }
            }

            /// <summary>
            /// Same pattern as InsertColumns, with column removal applied to each operand.
            /// </summary>
            internal override Expression RemoveColumns(ref AdjustExpressionData adjustData)
            {
                var source = _source;
                if (adjustData.ChangingSource != (source ?? adjustData.ReferenceSource)
                    && adjustData.ChangingSource != adjustData.CellSource
                    && source != null
                    && (_leftExpr._exprFlags & ExpressionFlags.ExternalReference) != 0)
                {
                    if (!(source is ICalcWorksheet ws) || !ws.IsReferredTo(adjustData.ChangingSource))
                        return this;
                }
                var contextSource = adjustData.ReferenceSource;
                if (source != null)
                    adjustData.ContextSource = source;
                var leftExpr = _leftExpr;
                bool modified = leftExpr.ContainsReference() && (leftExpr = leftExpr.RemoveColumns(ref adjustData)) != _leftExpr;
                var rightExpr = _rightExpr;
                if (modified | (rightExpr.ContainsReference() && (rightExpr = rightExpr.RemoveColumns(ref adjustData)) != _rightExpr))
                {
                    adjustData.ContextSource = contextSource;
                    return Create(leftExpr, rightExpr);
                }
                else
                {
                    adjustData.ContextSource = contextSource;
                    return this;
                }
            }

            /// <summary>
            /// Same pattern as InsertColumns, with row removal applied to each operand.
            /// </summary>
            internal override Expression RemoveRows(ref AdjustExpressionData adjustData)
            {
                var source = _source;
                if (adjustData.ChangingSource != (source ?? adjustData.ReferenceSource)
                    && adjustData.ChangingSource != adjustData.CellSource
                    && source != null
                    && (_leftExpr._exprFlags & ExpressionFlags.ExternalReference) != 0)
                {
                    if (!(source is ICalcWorksheet ws) || !ws.IsReferredTo(adjustData.ChangingSource))
                        return this;
                }

                var contextSource = adjustData.ReferenceSource;
                if (source != null)
                    adjustData.ContextSource = source;
                var leftExpr = _leftExpr;
                bool modified = leftExpr.ContainsReference() && (leftExpr = leftExpr.RemoveRows(ref adjustData)) != _leftExpr;
                var rightExpr = _rightExpr;
                if (modified | (rightExpr.ContainsReference() && (rightExpr = rightExpr.RemoveRows(ref adjustData)) != _rightExpr))
                {
                    adjustData.ContextSource = contextSource;
                    return Create(leftExpr, rightExpr);
                }
                else
                {
                    adjustData.ContextSource = contextSource;
                    return this;
                }
            }

            /// <summary>
            /// Leaves the per-operand swap to the base class and only adds the guard and the
            /// context source around it.
            /// </summary>
            internal override Expression Swap(ref AdjustExpressionData adjustData)
            {
                var source = _source;
                if (adjustData.ChangingSource != (source ?? adjustData.ReferenceSource)
                    && adjustData.ChangingSource != adjustData.CellSource
                    && source != null
                    && (_leftExpr._exprFlags & ExpressionFlags.ExternalReference) != 0)
                {
                    if (!(source is ICalcWorksheet ws) || !ws.IsReferredTo(adjustData.ChangingSource))
                        return this;
                }

                var contextSource = adjustData.ReferenceSource;
                if (source != null)
                    adjustData.ContextSource = source;

                // The cast assumes the base returns a union node, either this one or a changed
                // copy, whose operands are read below.
                var expr = (UnionOperatorExpression)base.Swap(ref adjustData);

                adjustData.ContextSource = contextSource;

                // A changed node is rebuilt through Create so the folded array follows the swapped
                // operands; no whitespace is copied on this path.
                if (expr != this)
                    return Create(expr._leftExpr, expr._rightExpr);
                else
                    return this;
            }

            /// <summary>
            /// Same guard and context handling as Swap, but the rebuilt node keeps this node's
            /// leading and trailing whitespace.
            /// </summary>
            internal override Expression Move(ref AdjustExpressionData adjustData)
            {
                var source = _source;
                if (adjustData.ChangingSource != (source ?? adjustData.ReferenceSource)
                    && adjustData.ChangingSource != adjustData.CellSource
                    && source != null
                    && (_leftExpr._exprFlags & ExpressionFlags.ExternalReference) != 0)
                {
                    if (!(source is ICalcWorksheet ws) || !ws.IsReferredTo(adjustData.ChangingSource))
                        return this;
                }

                var contextSource = adjustData.ReferenceSource;
                if (source != null)
                    adjustData.ContextSource = source;

                // ContextSource is set back right after the base move, before Create runs, so
                // Create sees the restored context.
                var expr = (UnionOperatorExpression)base.Move(ref adjustData);

                adjustData.ContextSource = contextSource;

                if (expr != this)
                {
                    Expression ret = Create(expr._leftExpr, expr._rightExpr);
                    ret._prefixWhitespace = this._prefixWhitespace;
                    ret._suffixWhitespace = this._suffixWhitespace;
                    return ret;
                }
                else
                    return this;
            }

            /// <summary>
            /// Same as Move, with the base translation applied to the operands and the whitespace
            /// carried over on rebuild.
            /// </summary>
            internal override Expression Translate(ref AdjustExpressionData adjustData)
            {
                var source = _source;
                if (adjustData.ChangingSource != (source ?? adjustData.ReferenceSource)
                    && adjustData.ChangingSource != adjustData.CellSource
                    && source != null
                    && (_leftExpr._exprFlags & ExpressionFlags.ExternalReference) != 0)
                {
                    if (!(source is ICalcWorksheet ws) || !ws.IsReferredTo(adjustData.ChangingSource))
                        return this;
                }

                var contextSource = adjustData.ReferenceSource;
                if (source != null)
                    adjustData.ContextSource = source;

                var expr = (UnionOperatorExpression)base.Translate(ref adjustData);

                adjustData.ContextSource = contextSource;

                if (expr != this)
                {
                    Expression ret = Create(expr._leftExpr, expr._rightExpr);
                    ret._prefixWhitespace = this._prefixWhitespace;
                    ret._suffixWhitespace = this._suffixWhitespace;
                    return ret;
                }
                else
                    return this;
            }

            /// <summary>
            /// Create reads this count to size the combined array when this node becomes an operand
            /// of another union.
            /// </summary>
            internal sealed override int GetReferenceCount()
            {
                return this._rangeReferences.Length;
            }
        }

        /// <summary>
        /// Decides whether a value's source can join the sources seen so far; true means the union
        /// must fail. A null target adopts the source: with target null and source S, target
        /// becomes S and the result is false. With target S, a null source or S itself gives false,
        /// and any other source T gives true.
        /// </summary>
        private static bool NotAbleUnionReferenceSource(IReferenceSource source, ref IReferenceSource targetSource)
        {
            // Adopting the first source lets a later operand with no source join a sourced one
            // without error.
            if (targetSource == null)
            {
                targetSource = source;
                return false;
            }
            else
                return source != null && source != targetSource;
        }

        /// <summary>
        /// Returns null when either operand can never be a reference, a folded constant node when
        /// both operands are constant references on one source, and a plain union otherwise.
        /// </summary>
        public static UnionOperatorExpression Create(Expression leftExpr, Expression rightExpr)
        {
            // Literal operands are rejected outright, so callers must handle a null return.
            switch (leftExpr._exprType)
            {
                case ExpressionTypes.Boolean:
                case ExpressionTypes.Integer:
                case ExpressionTypes.String:
                case ExpressionTypes.Double:
                    return null;

                // Only a #REF! error may stand as an operand; any other error kind makes the union
                // unbuildable.
                case ExpressionTypes.CalcError:
                    if (((ErrorExpression)leftExpr).ConstantValue != CalcError.Reference)
                        return null;
                    break;
            }

            // The right switch also carries the folding attempt in its default branch, so folding
            // is tried only after both operands have passed the rejection checks.
            switch (rightExpr._exprType)
            {
                case ExpressionTypes.Boolean:
                case ExpressionTypes.Integer:
                case ExpressionTypes.String:
                case ExpressionTypes.Double:
                    return null;

                // A right operand of #REF! passes the check but skips folding and falls through to
                // a plain union.
                case ExpressionTypes.CalcError:
                    if (((ErrorExpression)rightExpr).ConstantValue != CalcError.Reference)
                        return null;
                    break;
                default:
                    // Folding needs both operands to report CanOptimizeAsConstant and to be a cell
                    // reference or one of the types numbered 19 to 23.
                    if (leftExpr.CanOptimizeAsConstant())
                    {
                        if (leftExpr._exprType == ExpressionTypes.CellReference || (leftExpr._exprType >= (ExpressionTypes)19 && leftExpr._exprType <= (ExpressionTypes)23))
                        {
                            if (rightExpr.CanOptimizeAsConstant())
                            {
                                if (rightExpr._exprType == ExpressionTypes.CellReference || (rightExpr._exprType >= (ExpressionTypes)19 && rightExpr._exprType <= (ExpressionTypes)23))
                                {
                                    // Array size is the sum of the two operands' counts. For
                                    // example, a folded left union of 2 ranges and a folded right
                                    // union of 3 give an array of 5.
                                    int leftReferenceCount = leftExpr.GetReferenceCount();
                                    var rangeRefs = new RangeReference[leftReferenceCount + rightExpr.GetReferenceCount()];
                                    IReferenceSource source;

                                    // index marks where the right operand's ranges begin once the
                                    // left operand's have been placed.
                                    int index = 0;

                                    // The left operand decides the shared source. Cell references
                                    // and plain ranges give null; the union, intersect and source
                                    // operator forms give their own stored source.
                                    switch (leftExpr._exprType)
                                    {
                                        // A nested folded union is copied whole, so chains of
                                        // unions flatten into one array.
                                        case ExpressionTypes.UnionOperator:
                                            var leftUnionOperatorExpr = (UnionConstantOperatorExpression)leftExpr;
                                            var leftRanges = leftUnionOperatorExpr._rangeReferences;
                                            Array.Copy(leftRanges, 0, rangeRefs, index, leftRanges.Length);
                                            source = leftUnionOperatorExpr._source;
                                            break;
                                        case ExpressionTypes.IntersectOperator:
                                            var leftIntersectOperatorExpr = (IntersectConstantOperatorExpression)leftExpr;
                                            rangeRefs[index] = leftIntersectOperatorExpr._rangeRef;
                                            source = leftIntersectOperatorExpr._source;
                                            break;
                                        // A single cell becomes a range whose start and end are
                                        // that same cell.
                                        case ExpressionTypes.CellReference:
                                            var leftCellReferenceExpr = (CellReferenceExpression)leftExpr;
                                            rangeRefs[index] = new RangeReference(leftCellReferenceExpr.ConstantValue, leftCellReferenceExpr.ConstantValue);
                                            source = null;
                                            break;
                                        case ExpressionTypes.SourceOperator:
                                            var leftSourceOperatorExpr = (SourceConstantOperatorExpression)leftExpr;
                                            rangeRefs[index] = leftSourceOperatorExpr._rangeRef;
                                            source = leftSourceOperatorExpr._source;
                                            break;
                                        // Any other type in the accepted range is cast to
                                        // RangeReferenceExpression and contributes its constant
                                        // range.
                                        default:
                                            var leftRangeReferenceExpr = (RangeReferenceExpression)leftExpr;
                                            rangeRefs[index] = leftRangeReferenceExpr.ConstantValue;
                                            source = null;
                                            break;
                                    }
                                    // Moves past the slots the left operand reported. In the 2 + 3
                                    // example, index becomes 2 and the right union fills slots 2
                                    // to 4.
                                    index += leftReferenceCount;

                                    // Each right-hand case must agree with the source taken from
                                    // the left. On a mismatch, the partly filled array is dropped
                                    // and a plain union is returned, which evaluates both sides
                                    // and checks their sources at run time.
                                    switch (rightExpr._exprType)
                                    {
                                        case ExpressionTypes.UnionOperator:
                                            var rightUnionOperatorExpr = (UnionConstantOperatorExpression)rightExpr;
                                            // Sources are compared by reference, so two distinct
                                            // source objects never fold together.
                                            if (rightUnionOperatorExpr._source == source)
                                            {
                                                var rightRanges = rightUnionOperatorExpr._rangeReferences;
                                                Array.Copy(rightRanges, 0, rangeRefs, index, rightRanges.Length);
                                            }
                                            else
                                                return new UnionOperatorExpression(leftExpr, rightExpr);
                                            break;
                                        case ExpressionTypes.IntersectOperator:
                                            var rightIntersectOperatorExpr = (IntersectConstantOperatorExpression)rightExpr;
                                            if (rightIntersectOperatorExpr._source == source)
                                                rangeRefs[index] = rightIntersectOperatorExpr._rangeRef;
                                            else
                                                return new UnionOperatorExpression(leftExpr, rightExpr);
                                            break;
                                        // Cell and plain range references carry no source, so they
                                        // fold only when the left side also had none.
                                        case ExpressionTypes.CellReference:
                                            if (source == null)
                                            {
                                                var rightCellReferenceExpr = (CellReferenceExpression)rightExpr;
                                                rangeRefs[index] = new RangeReference(rightCellReferenceExpr.ConstantValue, rightCellReferenceExpr.ConstantValue);
                                            }
                                            else
                                                return new UnionOperatorExpression(leftExpr, rightExpr);
                                            break;
                                        case ExpressionTypes.SourceOperator:
                                            var rightSourceOperatorExpr = (SourceConstantOperatorExpression)rightExpr;
                                            if (rightSourceOperatorExpr._source == source)
                                                rangeRefs[index] = rightSourceOperatorExpr._rangeRef;
                                            else
                                                return new UnionOperatorExpression(leftExpr, rightExpr);
                                            break;
                                        // As with the left side, any other accepted type is cast
                                        // to RangeReferenceExpression.
                                        default:
                                            if (source == null)
                                            {
                                                var rightRangeReferenceExpr = (RangeReferenceExpression)rightExpr;
                                                rangeRefs[index] = rightRangeReferenceExpr.ConstantValue;
                                            }
                                            else
                                                return new UnionOperatorExpression(leftExpr, rightExpr);
                                            break;
                                    }

                                    // Every slot has been filled, and source is the single source
                                    // all folded ranges share.
                                    return new UnionConstantOperatorExpression(leftExpr, rightExpr, rangeRefs, source);
                                }
                            }
                        }
                    }
                    break;
            }

            // Reached for #REF! error operands and for operands that are not foldable constants.
            return new UnionOperatorExpression(leftExpr, rightExpr);
        }

        /// <summary>
        /// Normal evaluation and rebuild share one routine; the flag decides whether precedents are
        /// collected.
        /// </summary>
        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            EvaluateCoreInternal(context, result, false);
        }

        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            EvaluateCoreInternal(context, result, true);
        }

        /// <summary>
        /// The left operand is evaluated into result and the right operand into the scratch value
        /// named leftValue. Afterwards result is extended to hold both operands' ranges under one
        /// source.
        /// </summary>
        private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
        {
            // One scratch value is borrowed from the context; each path out of this method calls
            // DeallocValue exactly once to return it.
            var leftValue = context.AllocValue();
            IReferenceSource refSource;
            int count;
            if (rebuild)
            {
                // Records the precedent list length before either operand adds entries, so the
                // marking below can target only what this union's operands appended.
                count = context.PrecedentNodeLength;
                this.LeftExpression.EvaluateRebuild(context, result);
                this.RightExpression.EvaluateRebuild(context, leftValue);
                // Uses the length recorded before both operands were rebuilt to mark their
                // precedents as affecting no data.
                context.MarkPrecedentsAsAffectNoData(count);
            }
            else
            {
                // Both operands are evaluated with spilling allowed.
                this.LeftExpression.EvaluateCore(context, result, true);
                this.RightExpression.EvaluateCore(context, leftValue, true);
            }
            // An error from either operand stops the union at once; the scratch value is released
            // and the operand's error stands.
            if (context._calcError != CalcError.Success)
            {
                context.DeallocValue();
                return;
            }

            // Uses the left value's own source, or the context source when it has none, as the
            // starting target for the source check.
            refSource = (result.ReferenceSource ?? context._contextRefSource);

            // The outer switch tests the left result and the inner ones test the right value. A 3D
            // reference on either side gives #REF!, and any non-reference value gives #VALUE!.
            switch (result._valueType)
            {
                case ValueType.Reference:
                case ValueType.AdjustableReference:
                    switch (leftValue._valueType)
                    {
                        case ValueType.Reference:
                        case ValueType.AdjustableReference:
                            // Sources that cannot be merged, such as two different worksheets,
                            // give #VALUE!.
                            if (NotAbleUnionReferenceSource(leftValue.ReferenceSource ?? context._contextRefSource, ref refSource))
                                context.Error = CalcError.Value;
                            else
                            {
                                // Turns the single left reference into a multi-reference holding
                                // that one range under the agreed source before the right range is
                                // appended.
                                result.SetMultipleReferences(context, result.GetReference(), refSource);
                                result.AddMultipleReferences(context, leftValue.GetReference());
                            }
                            break;
                        case ValueType.MultiReference:
                            if (NotAbleUnionReferenceSource(leftValue.ReferenceSource ?? context._contextRefSource, ref refSource))
                                context.Error = CalcError.Value;
                            else
                            {
                                result.SetMultipleReferences(context, result.GetReference(), refSource);
                                result.AddMultipleReferences(context, leftValue._rangeReferences, leftValue._rangeRefCount);
                            }
                            break;
                        case ValueType.Reference3D:
                            context.Error = CalcError.Reference;
                            break;
                        default:
                            context.Error = CalcError.Value;
                            break;
                    }
                    break;
                // The left result already holds several ranges, so only its source is updated
                // before the right side's ranges are appended.
                case ValueType.MultiReference:
                    switch (leftValue._valueType)
                    {
                        case ValueType.Reference:
                        case ValueType.AdjustableReference:
                            if (NotAbleUnionReferenceSource(leftValue.ReferenceSource ?? context._contextRefSource, ref refSource))
                                context.Error = CalcError.Value;
                            else
                            {
                                result.SetReferenceSource(refSource);
                                result.AddMultipleReferences(context, leftValue.GetReference());
                            }
                            break;
                        case ValueType.MultiReference:
                            if (NotAbleUnionReferenceSource(leftValue.ReferenceSource ?? context._contextRefSource, ref refSource))
                                context.Error = CalcError.Value;
                            else
                            {
                                result.SetReferenceSource(refSource);
                                result.AddMultipleReferences(context, leftValue._rangeReferences, leftValue._rangeRefCount);
                            }
                            break;
                        case ValueType.Reference3D:
                            context.Error = CalcError.Reference;
                            break;
                        default:
                            context.Error = CalcError.Value;
                            break;
                    }
                    break;
                // A 3D left value fails with #REF! even though the right value was already
                // evaluated.
                case ValueType.Reference3D:
                    context.Error = CalcError.Reference;
                    break;
                default:
                    context.Error = CalcError.Value;
                    break;
            }

            // Releases the scratch value on the normal path, matching the early return above.
            context.DeallocValue();

            // Only a successful rebuild records the merged multi-reference as a precedent, after
            // the operands' own precedents.
            if (rebuild && context._calcError == CalcError.Success)
                context.AppendPrecedent(result);
        }


        internal sealed override void EvaluateAsMultiCells(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
        {
        }

        /// <summary>
        /// The base class adjusts the operands. A changed node is rebuilt through Create so any
        /// folded array matches the new operands, and the whitespace is not carried over.
        /// </summary>
        internal override Expression OnStructuredReferenceChanged(ref AdjustExpressionData adjustData)
        {
            var expr = (UnionOperatorExpression)base.OnStructuredReferenceChanged(ref adjustData);

            if (expr == this)
                return this;

            return Create(expr._leftExpr, expr._rightExpr);
        }

        /// <summary>
        /// Same rebuild pattern as OnStructuredReferenceChanged, for changes in a reference
        /// source's position.
        /// </summary>
        internal override Expression OnReferenceSourcePositionChanged(ref AdjustExpressionData adjustData)
        {
            var expr = (UnionOperatorExpression)base.OnReferenceSourcePositionChanged(ref adjustData);

            if (expr == this)
                return this;

            return Create(expr._leftExpr, expr._rightExpr);
        }

        /// <summary>
        /// Writes the left operand, the engine's list separator, then the right operand, with no
        /// added spaces.
        /// </summary>
        protected internal sealed override void Unparse(FormulaEngine engine, StringBuilder sb)
        {
            this._leftExpr.Unparse(engine, sb);
            sb.Append(engine._listSeparator);
            this._rightExpr.Unparse(engine, sb);
        }
        /// <summary>
        /// A union never asks for auto-indentation, whatever the width limits.
        /// </summary>
        internal override bool NeedAutoIndent(FormulaEngine engine, ref string[] autoIndentCacheStrings, Func<string, int> measureTextFunc, int indentSize, int level, int maxWidth, int formatWidthLimit)
        {
            return false;
        }
    }
}
