/*
 * Represents a binary operator node that holds its two operand expressions and replaces the base
 * class's text-based equality with a structural comparison.
 */
namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl
{
    /// <summary>
    /// Бинарное выражение (тип представляет собой бинарный оператор, 
    /// а левая и правая части — это левый и правый операнды соответственно).
    /// </summary>
    internal sealed class BinaryExpression : Expression
    {
        public BinaryExpression()
        {
        }
        
        public BinaryExpression(ExpressionType type, Expression left, Expression right)
          : this(type, left, right, false)
        {
        }
        
        public BinaryExpression(ExpressionType type, Expression left, Expression right, bool isBracketed)
          : base(type)
        {
            Left = left;
            Right = right;
            IsBracketed = isBracketed;
        }

        public Expression Left { get; set; }

        public Expression Right { get; set; }
        
        public override bool Equals(object obj)
        {
            if (obj == this)
                return true;
            
            if (!(obj is BinaryExpression other))
                return false;

            // IsBracketed is not compared, so a bracketed node and an unbracketed node with the
            // same operator and operands are equal; static Equals handles null operands.
            return NodeType == other.NodeType && Equals(Left, other.Left) && Equals(Right, other.Right);
        }

        public override int GetHashCode()
        {
            // For a NodeType hashing to 5 with null operands: (5*397 ^ 0)*397 ^ 0 = 788045.
            return (NodeType.GetHashCode() * 397 ^ (Left != null ? Left.GetHashCode() : 0)) * 397 ^ (Right != null ? Right.GetHashCode() : 0);
        }
    }
}
