/*
 * Describes a built-in function tagged FunctionType.Xlfn, with PREFIX holding the "_xlfn." name
 * prefix. Both constructors defer to Function and then overwrite the function type.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal class XlfnFunction : Function
    {
        public static string PREFIX = "_xlfn.";

        public XlfnFunction(BuiltinFunction functionId, int minArgs, int maxArgs, ExpressionFlags flags) : base(functionId, minArgs, maxArgs, flags)
        {
            _functionType = FunctionType.Xlfn;
        }

        public XlfnFunction(BuiltinFunction functionId, string functionName, int minArgs, int maxArgs, ExpressionFlags flags) : base(functionId, functionName, minArgs, maxArgs, flags)
        {
            _functionType = FunctionType.Xlfn;
        }
    }
}
