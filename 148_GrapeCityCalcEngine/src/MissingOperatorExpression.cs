/*
 * Represents a reference-operator node that joins two operands with no operator text between them.
 * Normal and rebuild evaluation both set CalcError.Reference, rebuild still passes both operands
 * to EvaluatePrecedents, and unparsing writes the two operands back to back.
 */
namespace GrapeCity.CalcEngine
{
    internal sealed class MissingOperatorExpression : ReferenceOperatorExpression
    {
        public MissingOperatorExpression(Expression leftExpr, Expression rightExpr) :
            base(leftExpr, rightExpr, ExpressionTypes.MissingOperator)
        { }
        /// <summary>
        /// Empty, because the operator has no text of its own.
        /// </summary>
        protected internal override string Symbol => "";

        protected internal override Expression Clone(FormulaEngine engine)
        {
            var e = new MissingOperatorExpression(_leftExpr, _rightExpr);
            e._prefixWhitespace = this._prefixWhitespace;
            e._suffixWhitespace = this._suffixWhitespace;
            return e;
        }
        
        internal override Expression CloneDeeply(FormulaEngine engine)
        {
            var e = new MissingOperatorExpression(_leftExpr.CloneDeeply(engine), _rightExpr.CloneDeeply(engine));
            e._prefixWhitespace = this._prefixWhitespace;
            e._suffixWhitespace = this._suffixWhitespace;
            return e;
        }

        internal override void EvaluateAsMultiCells(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
        {
            // nop
        }
        /// <summary>
        /// Sets the error without writing result or evaluating either operand.
        /// </summary>
        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            context.Error = CalcError.Reference;
        }

        /// <summary>
        /// Rebuild sets the same error but still hands both operands to EvaluatePrecedents with the
        /// same result value.
        /// </summary>
        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            context.Error = CalcError.Reference;
            _leftExpr.EvaluatePrecedents(context, result);
            _rightExpr.EvaluatePrecedents(context, result);
        }

        /// <summary>
        /// Writes the left operand, then the right, with nothing between them; this method writes
        /// none of this node's own whitespace fields.
        /// </summary>
        protected internal sealed override void Unparse(FormulaEngine engine, System.Text.StringBuilder sb)
        {
            _leftExpr.Unparse(engine, sb);
            _rightExpr.Unparse(engine, sb);
        }
    }
}
