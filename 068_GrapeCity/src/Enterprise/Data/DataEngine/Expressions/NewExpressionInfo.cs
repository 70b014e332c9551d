/*
 * Represents a constructor-style expression: a qualifier name applied to an argument list. The
 * constructor keeps the text it is given and, unlike the other expression types, does not generate
 * text when that text is empty; GenerateExpressionString builds it on demand and stores it. The
 * arguments are the children. Equality needs equal qualifier names and arguments that are equal
 * pair by pair.
 */
using System;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.Enterprise.Data.DataEngine.Expressions
{
    [Serializable]
    public class NewExpressionInfo : ExpressionInfo
    {
        private readonly string _qualifierName;
        private readonly ExpressionInfo[] _arguments;

        public string QualifierName
        {
            get { return _qualifierName; }
        }

        public NewExpressionInfo(string expression, ExpressionResultType resultType, string qualifierName, ExpressionInfo[] arguments)
            : base(expression, resultType)
        {
            _qualifierName = qualifierName;
            _arguments = arguments;
        }

        public ExpressionInfo[] Arguments
        {
            get
            {
                return _arguments;
            }
        }

        public override System.Collections.Generic.IEnumerable<ExpressionInfo> Children()
        {
            return _arguments;
        }

        /// <summary>
        /// Qualifier name "T" with arguments "1" and "2" gives "T(1, 2)"; with no arguments it
        /// gives "T()". A null argument array throws.
        /// </summary>
        public override string GenerateExpressionString()
        {
            Expression = QualifierName + "(";
            if (_arguments.Any())
            {
                Expression += Arguments.First().GenerateExpressionString();
                Expression = Arguments.Skip(1).Aggregate(Expression, (current, expressionInfo) => current + (", " + expressionInfo.GenerateExpressionString()));
            }
            return Expression = Expression + ")";
        }

        public override bool Equals(ExpressionInfo expression)
        {
            var newExpressionInfo = expression as NewExpressionInfo;

            if (newExpressionInfo == null) return false;

            // Qualifier names are compared with case-sensitive string equality; a null name only
            // matches another null.
            if (!Equals(_qualifierName, newExpressionInfo._qualifierName)) return false;

            return _arguments.ZipEx(newExpressionInfo.Arguments, Equals).All(t => t);
        }

        public override int GetHashCode()
        {
            // Needs both a non-null qualifier name and a non-null argument array; argument order
            // does not affect the hash.
            return _qualifierName.GetHashCode() ^ _arguments.Aggregate(0, (a, b) => a ^ (b != null ? b.GetHashCode() : 0));
        }
    }
}
