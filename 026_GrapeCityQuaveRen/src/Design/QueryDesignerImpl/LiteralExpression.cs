/*
 * Represents a constant value in an expression tree, stored as a boxed number or string and
 * compared by value.
 */
namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl
{
    internal sealed class LiteralExpression : Expression
    {
        public LiteralExpression() : base(ExpressionType.Literal)
        {
        }

        /// <summary>
        /// Integers reach this overload through implicit conversion, so a literal built from 2
        /// holds the double 2.0.
        /// </summary>
        public LiteralExpression(double value) : base(ExpressionType.Literal)
        {
            Value = value;
        }

        public LiteralExpression(string value) : base(ExpressionType.Literal)
        {
            Value = value;
        }

        public object Value { get; set; }

        public override bool Equals(object obj)
        {
            if (obj == this)
                return true;
            var casted = obj as LiteralExpression;
            if (casted == null)
                return false;
            // Boxed values compare with object.Equals, so 2.0 and the string "2" are different
            // literals.
            return Equals(casted.Value, Value);
        }

        public override int GetHashCode()
        {
            return (NodeType.GetHashCode()*397) ^ (Value != null ? Value.GetHashCode() : 0);
        }
    }
}
