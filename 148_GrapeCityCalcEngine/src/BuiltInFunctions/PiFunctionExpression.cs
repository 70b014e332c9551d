/*
 * Supplies PI as one shared expression that takes no arguments. The static constructor looks the
 * function up by name and builds Instance, evaluation writes Math.PI, and the hash is a fixed
 * value, so every instance hashes alike.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class PiFunctionExpression : SelcalFunctionExpression
    {
        internal static Function PiFunction;
        public static PiFunctionExpression Instance;

        internal PiFunctionExpression(Function function)
            : base(function) {
        }

        static PiFunctionExpression() {
            PiFunction = BuiltInDatas.BuiltInFunctions.GetFunction("PI", true);
            Instance = new PiFunctionExpression(PiFunction);
        }

        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling) {
            result.SetValue(context, System.Math.PI);
        }

        public override int GetHashCode() {
            return MathOptimizer.ComputeHash(MathOptimizer.ComputeHash(32) + 12345, 19);
        }
    }
}
