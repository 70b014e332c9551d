/*
 * Represents the conversion of one expression to an intrinsic type, written as a conversion call
 * such as CInt(...) around the converted expression's text. FuncName maps the target type to the
 * function name, and the converted expression is the only child. Equality and hashing combine the
 * target type with the converted expression.
 */
using System;
using Parser = GrapeCity.Enterprise.Data.DataEngine.Expressions.Parser;

namespace GrapeCity.Enterprise.Data.DataEngine.Expressions
{
    [Serializable]
    public sealed class IntrinsicCastExpressionInfo : ExpressionInfo
    {
        public IntrinsicCastExpressionInfo(string expression, ExpressionInfo castedExpression,
            ExpressionResultType resultType, Parser.IntrinsicType intrinsicType)
            : base(expression, resultType)
        {
            Value = castedExpression;
            IntrinsicType = intrinsicType;
            // Generating the text here needs Value to be non-null and IntrinsicType to be one of
            // the mapped values, otherwise the constructor throws.
            if (string.IsNullOrEmpty(expression))
            {
                Expression = GenerateExpressionString();
            }

        }

        public ExpressionInfo Value { get; private set; }
        public Parser.IntrinsicType IntrinsicType { get; private set; }

        public override System.Collections.Generic.IEnumerable<ExpressionInfo> Children()
        {
            return new[] { Value };
        }

        /// <summary>
        /// A cast takes on the classification of what it converts, and falls back to the base
        /// answer only when there is no converted value.
        /// </summary>
        public override bool IsExpression
        {
            get { return Value == null ? base.IsExpression : Value.IsExpression; }
        }

        /// <summary>
        /// Unlike the other expression types, this does not store the result in Expression. For
        /// example, Long applied to text "x" returns "CLng(x)".
        /// </summary>
        public override string GenerateExpressionString()
        {
            return string.Format("{0}({1})", FuncName(IntrinsicType), Value.GenerateExpressionString());
        }

        private static string FuncName(Parser.IntrinsicType type)
        {
            switch (type)
            {
                case Parser.IntrinsicType.Boolean:
                    return "CBool";
                case Parser.IntrinsicType.Byte:
                    return "CByte";
                case Parser.IntrinsicType.Short:
                    return "CShort";
                case Parser.IntrinsicType.Integer:
                    return "CInt";
                case Parser.IntrinsicType.Long:
                    return "CLng";
                case Parser.IntrinsicType.Decimal:
                    return "CDec";
                case Parser.IntrinsicType.Single:
                    return "CSng";
                case Parser.IntrinsicType.Double:
                    return "CDbl";
                case Parser.IntrinsicType.Date:
                    return "CDate";
                case Parser.IntrinsicType.Char:
                    return "CChar";
                case Parser.IntrinsicType.String:
                    return "CStr";
                case Parser.IntrinsicType.Object:
                    return "CObj";
                // Any IntrinsicType value outside the twelve cases above ends up here.
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public override bool Equals(ExpressionInfo expression)
        {
            var intrinsicCast = expression as IntrinsicCastExpressionInfo;

            return intrinsicCast != null && Equals(IntrinsicType, intrinsicCast.IntrinsicType) && Equals(Value, intrinsicCast.Value);
        }

        public override int GetHashCode()
        {
            // Throws when Value is null.
            return IntrinsicType.GetHashCode() ^ Value.GetHashCode();
        }
    }
}
