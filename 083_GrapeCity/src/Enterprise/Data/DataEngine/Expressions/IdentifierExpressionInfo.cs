/*
 * Models a name, optionally preceded by a qualifier expression, and renders it as qualifier.name
 * or the bare name. When no text is supplied, the constructor derives it after both parts are set.
 * Two instances are equal when both the identifier and the qualifier match.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Enterprise.Data.DataEngine.Expressions
{
	[Serializable]
    class IdentifierExpressionInfo : ExpressionInfo
    {
        public IdentifierExpressionInfo(string expression, ExpressionResultType resultType, ExpressionInfo qualifier, string identifier)
            : base(expression, resultType)
        {
            Qualifier = qualifier;
            Identifier = identifier;
            if (string.IsNullOrEmpty(expression))
                Expression = GenerateExpressionString();
        }

        /// <summary>
        /// Shortcut for an unqualified identifier: the qualifier is null, so the text is just the
        /// identifier.
        /// </summary>
        public IdentifierExpressionInfo(string expression, ExpressionResultType resultType, string identifier)
            : this(expression, resultType, null, identifier)
        {
        }

        public ExpressionInfo Qualifier
        {
            get;
            private set;
        }

        public string Identifier
        {
            get;
            private set;
        }

        /// <summary>
        /// Empty when there is no qualifier; the identifier is a string, not a child expression.
        /// </summary>
        internal override IEnumerable<ExpressionInfo> Children()
        {
            return (new[] { Qualifier }).Where(x => x != null);
        }

        internal override string GenerateExpressionString()
        {
            // Example: a qualifier whose text is Obj and identifier Name give Obj.Name.
            Expression = Qualifier != null ? Qualifier.GenerateExpressionString() + "." + Identifier : Identifier;
            return Expression;
        }

        public override bool Equals(ExpressionInfo expression)
        {
            IdentifierExpressionInfo identifierExpressionInfo = expression as IdentifierExpressionInfo;

            if (identifierExpressionInfo == null)
                return false;

            // The identifier comparison is ordinal and case-sensitive, unlike the case-insensitive
            // method name in FunctionExpressionInfo.
            return Equals(identifierExpressionInfo.Identifier, Identifier) && Equals(identifierExpressionInfo.Qualifier, Qualifier);
        }

        public override int GetHashCode()
        {
            // Null parts contribute 0, so a bare identifier hashes the same as its string.
            return (Identifier?.GetHashCode() ?? 0) ^ (Qualifier?.GetHashCode() ?? 0);
        }
    }
}
