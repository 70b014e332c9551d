namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// 常量函数定义的基础类。
    /// </summary>
    internal abstract class ConstantFunction : Function
    {
        /// <summary>
        /// 构造函数。
        /// </summary>
        internal ConstantFunction(BuiltinFunction functionId, int minArgs, int maxArgs, ExpressionFlags flags) : base(functionId, minArgs, maxArgs, flags | ExpressionFlags.Constant)
        {
        }
    }
}
