/*
 * Provides the zero-argument FALSE function as one shared constant expression. The static
 * constructor builds its descriptor, flagged Constant and taking no arguments, together with a
 * reusable Instance. Evaluation ignores its inputs and always yields logical false.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class FalseFunctionExpression : SelcalFunctionExpression
    {
        internal static Function FalseFunction;
        internal static FalseFunctionExpression Instance;

        static FalseFunctionExpression()
        {
            FalseFunction = new Function(BuiltinFunction.FALSE, 0, 0, ExpressionFlags.Constant);
            Instance = new FalseFunctionExpression(FalseFunction);
        }

        internal FalseFunctionExpression(Function function) : base(function)
        {
        }

        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            result.SetValue(false);
        }

        public override int GetHashCode()
        {
            // Only fixed constants and the FALSE id feed this hash, so every instance hashes the
            // same.
            return MathOptimizer.ComputeHash(MathOptimizer.ComputeHash(32) + 12345, (int)BuiltinFunction.FALSE);
        }
    }
}
