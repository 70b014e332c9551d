/*
 * Base for function calls that take no arguments. The argument count is fixed at 0, argument
 * access yields null, replacement does nothing, and every row, column, translate, move, swap and
 * reference-change adjustment returns the node unchanged. The hash is computed once in the
 * constructor from a constant seed and the function id, so GetHashCode needs no arguments. Clone
 * returns the node itself, while CloneDeeply and CreateNewIndentExpression ask the engine for a
 * new node with the same function and whitespace.
 */
namespace GrapeCity.CalcEngine
{
    internal abstract class SelcalFunctionExpression : FunctionExpression
    {
        public SelcalFunctionExpression(Function function)
            : base(function, ExpressionFlags.None)
        {
            // Two nodes with the same function id get the same hash. The cached flag is set
            // because the value never changes afterwards.
            _hashCode = MathOptimizer.ComputeHash(MathOptimizer.ComputeHash(32) + 12345, (int)(short)_function._functionId);
            _cachedHashCode = true;
        }

        internal sealed override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            // With no arguments there are no argument precedents to gather, so rebuild is plain
            // evaluation with spilling allowed.
            EvaluateCore(context, result, true);
        }

        protected internal sealed override int ExpressionCount
        {
            get { return 0; }
        }

        protected internal sealed override Expression GetExpression(int index)
        {
            // With no arguments, every index yields null.
            return null;
        }

        protected internal sealed override void SetExpression(int i, Expression expression)
        {
        }

        public override int GetHashCode()
        {
            return _hashCode;
        }

        internal sealed override Expression AddImplicitIntersectionOperatorIfNeeded(FormulaEngine engine)
        {
            return this;
        }

        protected internal override bool IsImplicitIntersectionOperatorAdded()
        {
            return false;
        }

        protected internal sealed override Expression Clone(FormulaEngine engine)
        {
            return this;
        }
        internal override Expression CreateNewIndentExpression(FormulaEngine engine)
        {
            // Differs from CloneDeeply only in the third CreateFunction argument, which is passed
            // as true here.
            var ret = (FunctionExpression)engine.CreateFunction(_function, null, true);
            ret._prefixWhitespace = _prefixWhitespace;
            ret._suffixWhitespace = _suffixWhitespace;
            return ret;
        }

        internal override Expression CloneDeeply(FormulaEngine engine)
        {
            var ret = (FunctionExpression)engine.CreateFunction(_function, null, false);
            ret._prefixWhitespace = _prefixWhitespace;
            ret._suffixWhitespace = _suffixWhitespace;
            return ret;
        }

        internal sealed override Expression InsertColumns(ref AdjustExpressionData adjustData)
        {
            return this;
        }

        internal sealed override Expression RemoveColumns(ref AdjustExpressionData adjustData)
        {
            return this;
        }

        internal sealed override Expression InsertRows(ref AdjustExpressionData adjustData)
        {
            return this;
        }

        internal sealed override Expression RemoveRows(ref AdjustExpressionData adjustData)
        {
            return this;
        }

        internal sealed override Expression Translate(ref AdjustExpressionData adjustData)
        {
            return this;
        }

        internal sealed override Expression Move(ref AdjustExpressionData adjustData)
        {
            return this;
        }

        internal sealed override Expression Swap(ref AdjustExpressionData adjustData)
        {
            return this;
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
