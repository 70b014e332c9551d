/*
 * Implements gsave by calling the context's SaveState, which grestore pairs with RestoreState; no
 * operands are read.
 */
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType
{
    internal class GSaveOperator : OperatorObject
    {
        private GSaveOperator()
            : base(PsOperatorType.GSave, "gsave")
        {
        }

        public static readonly GSaveOperator GSaveOperatorInstance = new GSaveOperator();

        public override void Execute(PostScriptContext ctx)
        {
            ctx.SaveState();
        }
    }
}
