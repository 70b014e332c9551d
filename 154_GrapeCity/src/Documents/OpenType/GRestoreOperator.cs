/*
 * Implements grestore by calling the context's RestoreState, the counterpart of the SaveState call
 * made by gsave; no operands are used.
 */
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType
{
    internal class GRestoreOperator : OperatorObject
    {
        private GRestoreOperator()
            : base(PsOperatorType.GRestore, "grestore")
        {
        }

        public static readonly GRestoreOperator GRestoreOperatorInstance = new GRestoreOperator();

        public override void Execute(PostScriptContext ctx)
        {
            ctx.RestoreState();
        }
    }
}
