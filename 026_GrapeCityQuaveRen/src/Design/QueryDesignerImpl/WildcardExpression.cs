/*
 * Represents a star selector with an optional owner prefix such as o.*, compared by owner parts
 * without regard to case.
 */
using System;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl
{
    internal sealed class WildcardExpression : Expression
    {
        public WildcardExpression() : base(ExpressionType.Wildcard)
        {
            Owner = new string[0];
        }

        public WildcardExpression(string[] owner)
            : this(owner, false)
        {
        }

        public WildcardExpression(string[] owner, bool isBracketed)
            : base(ExpressionType.Wildcard)
        {
            // The constructors never leave Owner null, so ToString can always join it.
            Owner = owner ?? new string[0];
            IsBracketed = isBracketed;
        }

        public string[] Owner { get; set; }

        public override string ToString()
        {
            // {o} renders as o.*, and an empty owner as a bare *.
            return string.Join(".", Owner.Concat(new[] { "*" }).ToArray());
        }

        public override bool Equals(object obj)
        {
            if (obj == this)
                return true;
            var casted = obj as WildcardExpression;
            if (casted == null)
                return false;
            // Reuses the case-insensitive part comparison from QNameExpression.
            return QNameExpression.Equals(Owner, casted.Owner);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
