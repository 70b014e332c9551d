/*
 * Supplies TRUE as one shared expression that takes no arguments. The static constructor builds a
 * constant Function taking zero arguments and wraps it in Instance. Evaluation writes true, and
 * the hash is fixed, so every instance hashes alike.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class TrueFunctionExpression : SelcalFunctionExpression
    {
        internal static Function TrueFunction;
        internal static TrueFunctionExpression Instance;

        static TrueFunctionExpression() {
            TrueFunction = new Function(BuiltinFunction.TRUE, 0, 0, ExpressionFlags.Constant);
            Instance = new TrueFunctionExpression(TrueFunction);
        }

        internal TrueFunctionExpression(Function function)
            : base(function) {
        }

        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling) {
            result.SetValue(true);
        }

        public override int GetHashCode() {
            return MathOptimizer.ComputeHash(MathOptimizer.ComputeHash(32) + 12345, 34);
        }
    }
}
