using System;
using System.Text;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// A logical constant, TRUE or FALSE. The two shared nodes stand for every literal that keeps
    /// no whitespace.
    /// </summary>
    internal sealed class BooleanExpression : ConstantExpression<bool>
    {
        internal static readonly BooleanExpression True = new BooleanExpression(true) { _refCount = 1 };
        internal static readonly BooleanExpression False = new BooleanExpression(false) { _refCount = 1 };

        internal BooleanExpression(bool value)
            : base(value, ExpressionTypes.Boolean, ExpressionFlags.None)
        {
        }

        internal override Expression Duplicate()
        {
            return new BooleanExpression(ConstantValue)
            {
                _prefixWhitespace = _prefixWhitespace,
                _suffixWhitespace = _suffixWhitespace,
                _indexData = _indexData
            };
        }

        internal override Expression CloneDeeply(FormulaEngine engine)
        {
            if (_prefixWhitespace == null && _suffixWhitespace == null)
                return ConstantValue ? True : False;
            return Duplicate();
        }

        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            result.SetValue(ConstantValue);
        }

        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            result.SetValue(ConstantValue);
        }

        protected internal override void Unparse(FormulaEngine engine, StringBuilder sb)
        {
            if (_prefixWhitespace != null)
                sb.Append(_prefixWhitespace);
            sb.Append(ConstantValue ? BuiltInDatas.TRUE : BuiltInDatas.FALSE);
            if (_suffixWhitespace != null)
                sb.Append(_suffixWhitespace);
        }

        public override bool Equals(Expression other)
        {
            return other._exprType == ExpressionTypes.Boolean
                && ConstantValue == ((BooleanExpression)other).ConstantValue
                && string.Equals(_prefixWhitespace, other._prefixWhitespace, StringComparison.Ordinal)
                && string.Equals(_suffixWhitespace, other._suffixWhitespace, StringComparison.Ordinal);
        }

        public override int GetHashCode() => MathOptimizer.ComputeHash((int)ExpressionTypes.Boolean, ConstantValue ? 1 : 0);

        internal override Expression AddImplicitIntersectionOperator() => this;
    }
}
