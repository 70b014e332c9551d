/*
 * Represents an operator node with one operand, compared and hashed by node type and operand
 * instead of by the base class's rendered text.
 */
namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl
{
    /// <summary>
    /// Унарные выражения.
    /// </summary>
    internal sealed class UnaryExpression : Expression
    {
        public UnaryExpression()
        {
        }
        
        public UnaryExpression(ExpressionType type, Expression operand)
          : this(type, operand, false)
        {
        }

        public UnaryExpression(ExpressionType type, Expression operand, bool isBracketed)
          : base(type)
        {
            Operand = operand;
            IsBracketed = isBracketed;
        }

        public Expression Operand { get; set; }
        
        public override bool Equals(object obj)
        {
            if (obj == this)
                return true;

            if (!(obj is UnaryExpression other))
                return false;

            // IsBracketed is ignored here, and static Equals allows both operands to be null.
            return NodeType == other.NodeType &&
                   Equals(other.Operand, Operand);
        }

        public override int GetHashCode()
        {
            // With a null operand, the hash is just the NodeType hash times 397.
            return NodeType.GetHashCode() * 397 ^ (Operand != null ? Operand.GetHashCode() : 0);
        }
    }
}
