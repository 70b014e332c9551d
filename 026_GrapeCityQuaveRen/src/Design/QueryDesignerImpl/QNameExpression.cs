/*
 * Represents a dotted identifier such as table.column as an array of parts, rendered joined by
 * dots and compared part by part without regard to case.
 */
using System;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl
{
    internal sealed class QNameExpression : Expression
    {
        public QNameExpression() : base(ExpressionType.QualifiedName)
        {
        }

        public QNameExpression(string[] name)
            : this(name, false)
        {
        }

        public QNameExpression(string[] name, bool isBracketed)
            : base(ExpressionType.QualifiedName)
        {
            if (name == null)
                throw new ArgumentNullException("name");
            Name = name;
            IsBracketed = isBracketed;
        }

        public string[] Name { get; set; }

        public override string ToString()
        {
            return string.Join(".", Name);
        }

        /// <summary>
        /// Lengths must match, then each pair is compared with invariant culture ignoring case, so
        /// {Orders, ID} equals {orders, Id}; WildcardExpression reuses this for owner prefixes.
        /// </summary>
        public static bool Equals(string[] a, string[] b)
        {

            if (a.Length != b.Length)
                return false;
            return
                !a.Where((t, i) => !String.Equals(t, b[i], StringComparison.InvariantCultureIgnoreCase)).Any();
        }

        public override bool Equals(object obj)
        {
            if (obj == this)
                return true;
            var casted = obj as QNameExpression;
            if (casted == null)
                return false;
            // Resolves to the static string-array overload above, not object.Equals, because
            // string[] is the closer match.
            return Equals(Name, casted.Name);
        }


        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
