/*
 * Describes a built-in function tagged FunctionType.Xlws, with PREFIX holding the "_xlfn._xlws."
 * prefix. Both constructors add the XlwsFunction expression flag to the caller's flags for the
 * base constructor and then set the function type.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class XlwsFunction : Function
    {
        public static string PREFIX = "_xlfn._xlws.";

        public XlwsFunction(BuiltinFunction functionId, int minArgs, int maxArgs, ExpressionFlags flags) : base(functionId, minArgs, maxArgs, flags | ExpressionFlags.XlwsFunction)
        {
            _functionType = FunctionType.Xlws;
        }

        public XlwsFunction(BuiltinFunction functionId, string functionName, int minArgs, int maxArgs, ExpressionFlags flags) : base(functionId, functionName, minArgs, maxArgs, flags | ExpressionFlags.XlwsFunction)
        {
            _functionType = FunctionType.Xlws;
        }
    }
}
