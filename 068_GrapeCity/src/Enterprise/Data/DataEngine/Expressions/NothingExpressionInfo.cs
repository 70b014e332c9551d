/*
 * Represents the Nothing literal as one shared instance with the fixed text "Nothing" and the
 * Variant result type. Every NothingExpressionInfo is equal to every other one, so the hash
 * depends only on the type.
 */
using System;

namespace GrapeCity.Enterprise.Data.DataEngine.Expressions
{
    [Serializable]
    public sealed class NothingExpressionInfo : ExpressionInfo
    {
        static readonly NothingExpressionInfo _singleton = new NothingExpressionInfo();
        private NothingExpressionInfo()
            : base("Nothing", ExpressionResultType.Variant)
        {

        }

        /// <summary>
        /// Always returns the same instance; the private constructor prevents any other instance
        /// from being created.
        /// </summary>
        public static NothingExpressionInfo Create()
        {
            return _singleton;
        }

        public override string GenerateExpressionString()
        {
            return Expression;
        }

        public override bool Equals(ExpressionInfo expression)
        {
            return expression is NothingExpressionInfo;
        }

        public override int GetHashCode()
        {
            return typeof(NothingExpressionInfo).GetHashCode();
        }
    }
}
