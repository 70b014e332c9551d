/*
 * Declares an abstract function base whose calls are evaluated through an asynchronous manager,
 * plus the expression node that evaluates those calls. Subclasses supply an application key and an
 * AsyncApplication, both built from the evaluation context and the arguments. The expression wraps
 * its argument expressions in an Arguments object and passes them, with the function, to the
 * context's async function manager, which writes the result.
 */
using System.ComponentModel;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// This is advance, internal API. Don't use this function.
    /// </summary>
    /// <seealso cref="GrapeCity.CalcEngine.Function" />
    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class AsyncFunction : Function
    {
        /// <summary>
        /// Creates the application key.
        /// </summary>
        protected internal abstract string CreateApplicationKey(IEvaluationContext context, IArguments arguments);

        /// <summary>
        /// Creates the application.
        /// </summary>
        protected internal abstract AsyncApplication CreateApplication(IEvaluationContext context, IArguments arguments);

        /// <summary>
        /// Whatever attributes are passed, this constructor always adds the Async, PublishedAsync
        /// and Unstable flags.
        /// </summary>
        [System.CLSCompliant(false)]
        protected internal AsyncFunction(string functionName, int minArgs, int maxArgs, FunctionAttributes attributes)
            : base(functionName, minArgs, maxArgs, (ExpressionFlags)attributes | ExpressionFlags.Async | ExpressionFlags.PublishedAsync | ExpressionFlags.Unstable)
        {  
        }

        /// <summary>
        /// The constructor for built-in functions adds only the Async flag to the given flags.
        /// </summary>
        internal AsyncFunction(BuiltinFunction functionId, int minArgs, int maxArgs, ExpressionFlags flags)
            : base(functionId, minArgs, maxArgs, flags | ExpressionFlags.Async)
        {  
        }
    }

    internal sealed class AsyncFunctionExpression : MultiArgumentsFunctionExpression
    {
        private AsyncFunction _asyncFunction;
        public AsyncFunctionExpression(Function function, Expression[] args)
            : base(function, args)
        {
            // This cast throws InvalidCastException unless the function is an AsyncFunction, so
            // this node must only be built for such functions.
            _asyncFunction = (AsyncFunction)function;
        }

        protected override void EvaluateAsMultiCells(EvaluationContext context, int startIndex, Value result, bool rebuild)
        {
            Arguments args = new Arguments(context, startIndex, ExpressionCount);
            context._asyncFunctionManager.GetValue(context, _asyncFunction, args, result);
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            // The temporary Value taken from the context is filled, copied into the CellValue, and
            // then released, so each AllocValue must be matched by exactly one DeallocValue.
            var tmp = context.AllocValue();
            EvaluateAsMultiCells(context, startIndex, tmp, rebuild);
            tmp.AssignValue(context, ref result, true, true);
            context.DeallocValue();
        }
    }
}
