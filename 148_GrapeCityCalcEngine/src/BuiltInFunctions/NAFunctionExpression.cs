/*
 * Implements NA(). Evaluation only sets #N/A on the context. The static constructor looks the
 * function up by name and builds one shared Instance from it. The hash code is a constant, so
 * every instance hashes alike.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    sealed class NAFunctionExpression: SelcalFunctionExpression
    {
        internal static Function NAFunction;
        public static NAFunctionExpression Instance;

        static NAFunctionExpression()
        {
            NAFunction = BuiltInDatas.BuiltInFunctions.GetFunction("NA", true);
            Instance = new NAFunctionExpression(NAFunction);
        }

        internal NAFunctionExpression(Function function) : base(function)
        {
        }

        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            context.Error = CalcError.NotAvailable;
        }

        public override int GetHashCode()
        {
            return MathOptimizer.ComputeHash(MathOptimizer.ComputeHash(32) + 12345, 10);
        }
    }
}
