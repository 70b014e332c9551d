using System;
using System.Text;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// A function name used as a value (SUM in =MAP(A1:A3, SUM)): it evaluates to a lambda that
    /// calls the function with the arguments it is given.
    /// </summary>
    internal sealed class EtaLambdaFunctionExpression : ConstantExpression<Function>
    {
        internal EtaLambdaFunctionExpression(Function function)
            : base(function, ExpressionTypes.EtaLambdaFunction, ExpressionFlags.Variant)
        {
        }

        internal Function Function => ConstantValue;

        internal override Expression CloneDeeply(FormulaEngine engine)
        {
            return new EtaLambdaFunctionExpression(ConstantValue)
            {
                _prefixWhitespace = _prefixWhitespace,
                _suffixWhitespace = _suffixWhitespace
            };
        }

        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            result.SetValue(new DelegateValue(this, null, false));
        }

        protected internal override void Unparse(FormulaEngine engine, StringBuilder sb)
        {
            if (_prefixWhitespace != null)
                sb.Append(_prefixWhitespace);
            sb.Append(ConstantValue.Name);
            if (_suffixWhitespace != null)
                sb.Append(_suffixWhitespace);
        }

        public override bool Equals(Expression other)
        {
            return other is EtaLambdaFunctionExpression eta && eta.ConstantValue.Equals(ConstantValue);
        }

        public override int GetHashCode() => MathOptimizer.ComputeHash((int)ExpressionTypes.EtaLambdaFunction, ConstantValue.GetHashCode());
    }
}
