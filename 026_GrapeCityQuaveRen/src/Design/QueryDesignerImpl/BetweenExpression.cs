/*
 * Represents a range test as an expression node: a tested operand with lower and upper bounds,
 * compared structurally by node type and the three operands.
 */
namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl
{
    internal sealed class BetweenExpression : Expression
    {
        public BetweenExpression()
        {
        }

        public BetweenExpression(ExpressionType type, Expression expression,
            Expression from, Expression to) : this(type, expression, from, to, false)
        {
        }

        /// <summary>
        /// The node type comes from the caller rather than being fixed, unlike the other node
        /// classes here; the four-argument overload passes false for bracketing.
        /// </summary>
        public BetweenExpression(ExpressionType type, Expression expression,
            Expression from, Expression to, bool isBracketed) : base(type)
        {
            Expression = expression;
            From = from;
            To = to;
            IsBracketed = isBracketed;
        }

        public Expression Expression { get; set; }

        public Expression From { get; set; }

        public Expression To { get; set; }

        /// <summary>
        /// IsBracketed is not compared, so bracketed and unbracketed forms of the same range are
        /// equal; a null operand is equal only to another null.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == this)
                return true;
            var casted = obj as BetweenExpression;
            if (casted == null)
                return false;
            return NodeType == casted.NodeType &&
                   Equals(Expression, casted.Expression) &&
                   Equals(From, casted.From) &&
                   Equals(To, casted.To);
        }

        public override int GetHashCode()
        {
            return
                (((NodeType.GetHashCode()*397) ^
                  (Expression != null ? Expression.GetHashCode() : 0))*397 ^
                 (From != null ? From.GetHashCode() : 0))*397 ^
                (To != null ? To.GetHashCode() : 0);
        }
    }
}
