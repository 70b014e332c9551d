/*
 * Represents a name, optionally qualified by another expression as in a member access. Its text is
 * the qualifier's text, a dot, and then the identifier. The only child is the qualifier, when
 * there is one. Equality requires the same identifier and equal qualifiers.
 */
using System;
using System.Linq;

namespace GrapeCity.Enterprise.Data.DataEngine.Expressions
{
    [Serializable]
    public class IdentifierExpressionInfo : ExpressionInfo
    {
        public IdentifierExpressionInfo(string expression, ExpressionResultType resultType, ExpressionInfo qualifier, string identifier)
            : base(expression, resultType)
        {
            Qualifier = qualifier;
            Identifier = identifier;
            // When no text is supplied, it is built from the qualifier and the identifier.
            if (string.IsNullOrEmpty(expression))
            {
                Expression = GenerateExpressionString();
            }
        }

        public IdentifierExpressionInfo(string expression, ExpressionResultType resultType, string identifier)
            : this(expression, resultType, null, identifier)
        {
        }

        public ExpressionInfo Qualifier { get; private set; }
        public string Identifier { get; private set; }

        public override System.Collections.Generic.IEnumerable<ExpressionInfo> Children()
        {
            return new[] { Qualifier }.Where(x => x != null);
        }

        #region Methods

        public override string GenerateExpressionString()
        {
            // With qualifier text "Fields" and identifier "Amount", this gives "Fields.Amount";
            // without a qualifier it gives "Amount". The result is also stored in Expression.
            return Expression = Qualifier != null ? Qualifier.GenerateExpressionString() + "." + Identifier : Identifier;
        }

        #endregion Methods

        public override bool Equals(ExpressionInfo expression)
        {
            var identifierExpressionInfo = expression as IdentifierExpressionInfo;

            // Identifiers are compared with case-sensitive string equality, unlike the
            // case-insensitive method names in FunctionExpressionInfo; two null qualifiers count
            // as equal.
            return identifierExpressionInfo != null && Equals(identifierExpressionInfo.Identifier, Identifier) && Equals(identifierExpressionInfo.Qualifier, Qualifier);
        }

        public override int GetHashCode()
        {
            return (Identifier != null ? Identifier.GetHashCode() : 0) ^ (Qualifier != null ? Qualifier.GetHashCode() : 0);
        }
    }
}
