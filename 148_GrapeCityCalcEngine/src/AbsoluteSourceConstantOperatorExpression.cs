/*
 * Evaluates a sheet-qualified range reference whose sheet and range were resolved ahead of time,
 * and treats the range as absolute. It differs from its base only in which reference helpers it
 * calls and in building copies of its own kind.
 */
using System.Diagnostics;

namespace GrapeCity.CalcEngine
{
    [DebuggerDisplay("{_source.Name,nq}!{FormulaEngine.UnparseA1Reference(_rangeRef),nq}")]
    internal sealed class AbsoluteSourceConstantOperatorExpression : SourceConstantOperatorExpression
    {
        public AbsoluteSourceConstantOperatorExpression(Expression leftExpr, Expression rightExpr, IReferenceSource source, RangeReference rangeRef)
            : base(leftExpr, rightExpr, source, rangeRef)
        {
        }

        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            SetAbsoluteReference(context, _source, _rangeRef, result);
        }

        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            // The locals are passed by ref, so any adjustment made during rebuild lands in them
            // and not in the cached fields. The precedent recorded next then uses the adjusted
            // range.
            RangeReference rangeRef = _rangeRef;
            IReferenceSource refSource = _source;
            SetAdjustableAbsoluteReference(context, refSource, ref rangeRef, result);
            RangeAbsoluteReferenceExpression.AppendPrecedent(context, refSource, ref rangeRef);
        }

        protected internal override Expression Clone(FormulaEngine engine)
        {
            Expression res = new AbsoluteSourceConstantOperatorExpression(_leftExpr, _rightExpr, _source, _rangeRef);
            res._prefixWhitespace = _prefixWhitespace;
            res._suffixWhitespace = _suffixWhitespace;
            return res;
        }

        internal override Expression CloneDeeply(FormulaEngine engine)
        {
            Expression leftExpr = _leftExpr.CloneDeeply(engine);
            // The deep copy goes through the shared factory with the cloned operands, so that
            // factory, not this class, decides the type of the result.
            Expression res = SourceOperatorExpression.Create(engine, ref leftExpr, _rightExpr.CloneDeeply(engine));
            res._prefixWhitespace = _prefixWhitespace;
            res._suffixWhitespace = _suffixWhitespace;
            return res;
        }

        /// <summary>
        /// Lets the base class's worksheet-copy handling rebuild this reference as another absolute
        /// one instead of a plain one.
        /// </summary>
        internal override SourceConstantOperatorExpression CreateExpression(
            Expression leftExpr, Expression rightExpr, IReferenceSource source, RangeReference rangeRef)
        {
            return new AbsoluteSourceConstantOperatorExpression(leftExpr, rightExpr, source, rangeRef);
        }
    }
}
