using System;
using System.Text;
using GrapeCity.CalcEngine.BuiltInFunctions;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// The field name after '.' in a field access such as A1.Price; written plain, in brackets
    /// ([Unit Price]) or with an opening bracket only while it is being typed.
    /// </summary>
    internal sealed class FieldNameExpression : ConstantExpression<string>
    {
        internal readonly EncodeType _encodeType;

        internal FieldNameExpression(string name, EncodeType encodeType)
            : base(name, ExpressionTypes.FieldName, ExpressionFlags.Variant)
        {
            _encodeType = encodeType;
        }

        internal override Expression CloneDeeply(FormulaEngine engine)
        {
            return new FieldNameExpression(ConstantValue, _encodeType)
            {
                _prefixWhitespace = _prefixWhitespace,
                _suffixWhitespace = _suffixWhitespace
            };
        }

        /// <summary>
        /// Alone the field name is its text; a field access reads it as the field to look up.
        /// </summary>
        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            result.SetValue(ConstantValue);
        }

        protected internal override void Unparse(FormulaEngine engine, StringBuilder sb)
        {
            if (_prefixWhitespace != null)
                sb.Append(_prefixWhitespace);
            switch (_encodeType)
            {
                case EncodeType.EncodeField: sb.Append('[').Append(ConstantValue).Append(']'); break;
                case EncodeType.HalfEncodeField: sb.Append('[').Append(ConstantValue); break;
                default: sb.Append(ConstantValue); break;
            }
            if (_suffixWhitespace != null)
                sb.Append(_suffixWhitespace);
        }

        public override bool Equals(Expression other)
        {
            return other is FieldNameExpression field && field._encodeType == _encodeType
                && string.Equals(ConstantValue, field.ConstantValue, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode() => MathOptimizer.ComputeHash((int)ExpressionTypes.FieldName, StringComparer.OrdinalIgnoreCase.GetHashCode(ConstantValue ?? string.Empty));
    }
}
