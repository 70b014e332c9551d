/*
 * Holds a sheet-qualified range reference whose source and range are stored alongside the left and
 * right operands, so evaluation reads them directly instead of evaluating the operands. Equality,
 * hashing and cloning take those stored values into account. Each row, column, move, swap and
 * translate edit first checks whether it touches this reference's sheet, and passes it to the base
 * operator only then. Sheet removal can turn the reference into #REF!, and sheet copying rebinds
 * it to the copy through the overridable CreateExpression, so subclasses keep their own kind.
 */
using System;
using System.Diagnostics;

namespace GrapeCity.CalcEngine
{
    [DebuggerDisplay("{_source.Name,nq}!{FormulaEngine.UnparseA1Reference(_rangeRef),nq}")]
    internal class SourceConstantOperatorExpression : SourceOperatorExpression
    {
        /// <summary>
        /// The resolved source of the reference. The edit checks below fall back to
        /// adjustData.ReferenceSource when it is null.
        /// </summary>
        internal IReferenceSource _source;
        /// <summary>
        /// The resolved range. Evaluation leaves it unchanged because EvaluateRebuild works on a
        /// copy.
        /// </summary>
        internal RangeReference _rangeRef;

        public SourceConstantOperatorExpression(Expression leftExpr, Expression rightExpr, IReferenceSource source, RangeReference rangeRef)
            : base(leftExpr, rightExpr)
        {
            _source = source;
            _rangeRef = rangeRef;
            // The expression is marked constant, together with the text and date flags, and Equals
            // compares these flags as well.
            AddFlags(ExpressionFlags.Constant | ExpressionFlags.Text | ExpressionFlags.Date);
        }

        public override int GetHashCode()
        {
            // _source is left out of the hash, which stays consistent with Equals: references that
            // differ only by source simply share a hash.
            return MathOptimizer.ComputeHash(_rangeRef.GetHashCode(),
                MathOptimizer.ComputeHash(23,
                    _leftExpr.GetHashCode(),
                    _rightExpr.GetHashCode()));
        }

        public override bool Equals(Expression other)
        {
            if (object.ReferenceEquals(this, other))
                return true;
            // Type and flags must match first, so an otherwise identical expression with different
            // flags is never equal.
            if (_exprType == other._exprType && _exprFlags == other._exprFlags)
            {
                SourceConstantOperatorExpression cstExpr = other as SourceConstantOperatorExpression;
                // The source is compared by reference, the range and operands by value, and the
                // whitespace ordinally, so the same reference with different spacing is unequal.
                if (cstExpr != null &&
                    object.ReferenceEquals(_source, cstExpr._source) &&
                    _rangeRef.Equals(cstExpr._rangeRef) &&
                    _leftExpr.Equals(cstExpr._leftExpr) &&
                    _rightExpr.Equals(cstExpr._rightExpr) &&
                    string.Equals(_prefixWhitespace, other._prefixWhitespace, StringComparison.Ordinal) &&
                    string.Equals(_suffixWhitespace, other._suffixWhitespace, StringComparison.Ordinal))
                {
                    return true;
                }
            }
            return false;
        }

        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            // Evaluation uses only the stored source and range; the operand expressions are not
            // evaluated.
            SetReference(context, _source, _rangeRef, result);
        }

        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            // The copies are passed by ref, so any range adjusted during rebuild goes to
            // AppendPrecedent while _rangeRef stays as stored.
            RangeReference rangeRef = _rangeRef;
            IReferenceSource refSource = _source;
            SetAdjustableReference(context, refSource, ref rangeRef, result);
            RangeReferenceExpression.AppendPrecedent(context, refSource, ref rangeRef);
        }

        protected internal override Expression Clone(FormulaEngine engine)
        {
            Expression res = new SourceConstantOperatorExpression(_leftExpr, _rightExpr, _source, _rangeRef);
            res._prefixWhitespace = _prefixWhitespace;
            res._suffixWhitespace = _suffixWhitespace;
            return res;
        }

        internal override Expression CloneDeeply(FormulaEngine engine)
        {
            Expression leftExpr = _leftExpr.CloneDeeply(engine);
            // Deep cloning rebuilds the expression through the factory from cloned operands rather
            // than copying the stored source and range.
            Expression res = SourceOperatorExpression.Create(engine, ref leftExpr, _rightExpr.CloneDeeply(engine));
            res._prefixWhitespace = _prefixWhitespace;
            res._suffixWhitespace = _suffixWhitespace;
            return res;
        }

        /// <summary>
        /// The reference counts as exactly one, and sealing stops subclasses from changing that
        /// count.
        /// </summary>
        internal sealed override int GetReferenceCount()
        {
            return 1;
        }

        internal override Expression Swap(ref AdjustExpressionData adjustData)
        {
            IReferenceSource refSource = _source;
            IReferenceSource changingRefSource = adjustData.ChangingSource;
            // The edit is forwarded to the base only if it is on this reference's sheet (the
            // stored source, or adjustData.ReferenceSource when none is stored), on the formula's
            // own cell sheet outside defined names, or on a sheet that an external qualifier
            // refers to. For example, a swap on Sheet2 leaves a Sheet1!A1 reference in a Sheet3
            // formula untouched.
            if (ReferenceEquals(changingRefSource, refSource ?? adjustData.ReferenceSource)
                || (!adjustData.IsInDefinedName
                    && ReferenceEquals(changingRefSource, adjustData.CellSource))
                || (refSource != null
                    && (_leftExpr._exprFlags & ExpressionFlags.ExternalReference) != 0
                    && refSource is ICalcWorksheet extWorksheet
                    && extWorksheet.IsReferredTo(changingRefSource as ICalcWorksheet)))
            {
                return base.Swap(ref adjustData);
            }
            return this;
        }

        internal override Expression Move(ref AdjustExpressionData adjustData)
        {
            IReferenceSource refSource = _source;
            IReferenceSource changingRefSource = adjustData.ChangingSource;
            // A move uses the same sheet test as Swap, so moves on unrelated sheets keep this
            // instance.
            if (ReferenceEquals(changingRefSource, refSource ?? adjustData.ReferenceSource)
                || (!adjustData.IsInDefinedName
                    && ReferenceEquals(changingRefSource, adjustData.CellSource))
                || (refSource != null
                    && (_leftExpr._exprFlags & ExpressionFlags.ExternalReference) != 0
                    && refSource is ICalcWorksheet extWorksheet
                    && extWorksheet.IsReferredTo(changingRefSource as ICalcWorksheet)))
            {
                return base.Move(ref adjustData);
            }
            return this;
        }

        internal override Expression Translate(ref AdjustExpressionData adjustData)
        {
            IReferenceSource refSource = _source;
            IReferenceSource changingRefSource = adjustData.ChangingSource;
            // Translation is applied only when the same sheet test passes.
            if (ReferenceEquals(changingRefSource, refSource ?? adjustData.ReferenceSource)
                || (!adjustData.IsInDefinedName
                    && ReferenceEquals(changingRefSource, adjustData.CellSource))
                || (refSource != null
                    && (_leftExpr._exprFlags & ExpressionFlags.ExternalReference) != 0
                    && refSource is ICalcWorksheet extWorksheet
                    && extWorksheet.IsReferredTo(changingRefSource as ICalcWorksheet)))
            {
                return base.Translate(ref adjustData);
            }
            return this;
        }

        internal override Expression InsertColumns(ref AdjustExpressionData adjustData)
        {
            IReferenceSource refSource = _source;
            IReferenceSource changingRefSource = adjustData.ChangingSource;
            // Columns inserted on another sheet do not shift this range.
            if (ReferenceEquals(changingRefSource, refSource ?? adjustData.ReferenceSource)
                || (!adjustData.IsInDefinedName
                    && ReferenceEquals(changingRefSource, adjustData.CellSource))
                || (refSource != null
                    && (_leftExpr._exprFlags & ExpressionFlags.ExternalReference) != 0
                    && refSource is ICalcWorksheet extWorksheet
                    && extWorksheet.IsReferredTo(changingRefSource as ICalcWorksheet)))
            {
                return base.InsertColumns(ref adjustData);
            }
            return this;
        }

        internal override Expression InsertRows(ref AdjustExpressionData adjustData)
        {
            IReferenceSource refSource = _source;
            IReferenceSource changingRefSource = adjustData.ChangingSource;
            // Rows inserted on another sheet do not shift this range.
            if (ReferenceEquals(changingRefSource, refSource ?? adjustData.ReferenceSource)
                || (!adjustData.IsInDefinedName
                    && ReferenceEquals(changingRefSource, adjustData.CellSource))
                || (refSource != null
                    && (_leftExpr._exprFlags & ExpressionFlags.ExternalReference) != 0
                    && refSource is ICalcWorksheet extWorksheet
                    && extWorksheet.IsReferredTo(changingRefSource as ICalcWorksheet)))
            {
                return base.InsertRows(ref adjustData);
            }
            return this;
        }

        internal override Expression RemoveRows(ref AdjustExpressionData adjustData)
        {
            IReferenceSource refSource = _source;
            IReferenceSource changingRefSource = adjustData.ChangingSource;
            // Removed rows are applied only under the same sheet test, so deletions elsewhere
            // leave the range intact.
            if (ReferenceEquals(changingRefSource, refSource ?? adjustData.ReferenceSource)
                || (!adjustData.IsInDefinedName
                    && ReferenceEquals(changingRefSource, adjustData.CellSource))
                || (refSource != null
                    && (_leftExpr._exprFlags & ExpressionFlags.ExternalReference) != 0
                    && refSource is ICalcWorksheet extWorksheet
                    && extWorksheet.IsReferredTo(changingRefSource as ICalcWorksheet)))
            {
                return base.RemoveRows(ref adjustData);
            }
            return this;
        }

        internal override Expression RemoveColumns(ref AdjustExpressionData adjustData)
        {
            IReferenceSource refSource = _source;
            IReferenceSource changingRefSource = adjustData.ChangingSource;
            // Removed columns use the same sheet test as removed rows.
            if (ReferenceEquals(changingRefSource, refSource ?? adjustData.ReferenceSource)
                || (!adjustData.IsInDefinedName
                    && ReferenceEquals(changingRefSource, adjustData.CellSource))
                || (refSource != null
                    && (_leftExpr._exprFlags & ExpressionFlags.ExternalReference) != 0
                    && refSource is ICalcWorksheet extWorksheet
                    && extWorksheet.IsReferredTo(changingRefSource as ICalcWorksheet)))
            {
                return base.RemoveColumns(ref adjustData);
            }
            return this;
        }

        internal override Expression OnReferenceSourcePositionChanged(ref AdjustExpressionData adjustData)
        {
            switch (adjustData.Type)
            {
                case AdjustType.RemoveWorksheet:
                    ICalcWorksheet workSheet = _source as ICalcWorksheet;
                    // A worksheet source that refers to the removed sheet collapses to a #REF!
                    // error expression. Any other source falls through and is kept.
                    if (workSheet != null && workSheet.IsReferredTo(adjustData.ChangingSource))
                        return ErrorExpression.Get(CalcError.Ref);
                    break;

                case AdjustType.CopyWorksheet:
                    // The formula is on the copy and this reference points at the copied sheet, so
                    // the reference is rebuilt on the target with the same range.
                    if (ReferenceEquals(adjustData.CellSource, adjustData.TargetSource)
                            && ReferenceEquals(_source, adjustData.ChangingSource))
                    {
                        // CreateExpression keeps the subclass kind, so an absolute reference stays
                        // absolute after the copy.
                        Expression expr = CreateExpression(
                            adjustData.TargetSourceExpression, _rightExpr, adjustData.TargetSource, _rangeRef);
                        expr._prefixWhitespace = _prefixWhitespace;
                        expr._suffixWhitespace = _suffixWhitespace;
                        return expr;
                    }
                    else if (adjustData.RefSources != null
                        && adjustData.CellSource != null
                        && Array.IndexOf(adjustData.CopiedRefSources, adjustData.CellSource.OwnerWorksheet) != -1)
                    {
                        // The formula sits on one of the copied sheets. The source, or an external
                        // sheet's associated worksheet, is looked up in RefSources, and the entry
                        // at the same index in CopiedRefSources becomes the new source; an index
                        // of -1 keeps this instance.
                        int index;
                        if (_source is ICalcWorksheet extWorksheet && extWorksheet.IsExternal())
                            index = Array.IndexOf(adjustData.RefSources, extWorksheet.AssociatedWorksheet);
                        else
                            index = Array.IndexOf(adjustData.RefSources, _source);

                        if (index >= 0)
                        {
                            IReferenceSource copiedRefSource = adjustData.CopiedRefSources[index];
                            Expression expr = CreateExpression(
                                copiedRefSource.GetReferenceExpression(adjustData.Engine),
                                _rightExpr, copiedRefSource, _rangeRef);
                            expr._prefixWhitespace = _prefixWhitespace;
                            expr._suffixWhitespace = _suffixWhitespace;
                            return expr;
                        }
                    }
                    break;
            }
            return this;
        }

        /// <summary>
        /// This is the factory used by OnReferenceSourcePositionChanged. Subclasses override it so
        /// that rebuilt copies keep their own type.
        /// </summary>
        internal virtual SourceConstantOperatorExpression CreateExpression(
            Expression leftExpr, Expression rightExpr, IReferenceSource source, RangeReference rangeRef)
        {
            return new SourceConstantOperatorExpression(leftExpr, rightExpr, source, rangeRef);
        }
    }
}
