/*
 * Represents an ordered list of expressions as one node, compared element by element in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl
{
    internal sealed class TupleExpression : Expression
    {
        public TupleExpression()
            : base(ExpressionType.Tuple)
        {
        }

        public TupleExpression(IEnumerable<Expression> expressions)
            : this(expressions, false)
        {
        }

        public TupleExpression(IEnumerable<Expression> expressions, bool isBracketed)
            : base(ExpressionType.Tuple)
        {
            // Null input becomes an empty list; the items are copied into a read-only list, so
            // later changes to the source sequence do not reach the node.
            Expressions = (expressions ?? Enumerable.Empty<Expression>()).ToList().AsReadOnly();
            IsBracketed = isBracketed;
        }

        public TupleExpression(Expression first) : this(new[] { first})
        {
        }

        public IList<Expression> Expressions { get; set; }

        public override bool Equals(object obj)
        {
            if (obj == this)
                return true;
            var expression = obj as TupleExpression;
            if (expression == null)
                return false;
            if (Expressions.Count != expression.Expressions.Count)
                return false;
            return
                !Expressions.Where((t, i) => !Equals(t, expression.Expressions[i])).Any();
        }

        public override int GetHashCode()
        {
            // XOR of element hashes ignores order, which stays consistent with the ordered Equals;
            // * binds before ^, and a repeated element cancels, so (a, a) adds 0.
            return NodeType.GetHashCode()*397 ^ Expressions.Aggregate(0, (h, e) => h ^ e.GetHashCode());
        }
    }
}
