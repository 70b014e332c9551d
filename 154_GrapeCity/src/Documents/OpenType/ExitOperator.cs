/*
 * Implements exit by calling the context's SignalExit; it takes no operands and leaves the operand
 * stack unchanged.
 */
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType
{
    internal class ExitOperator : OperatorObject
    {
        private ExitOperator()
            : base(PsOperatorType.Exit, "exit")
        {
        }

        public static readonly ExitOperator ExitOperatorInstance = new ExitOperator();

        public override void Execute(PostScriptContext ctx)
        {
            ctx.SignalExit();
        }
    }
}
