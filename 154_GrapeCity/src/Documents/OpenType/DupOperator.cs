/*
 * Implements dup as a single call to the operand stack's Dup, which copies the top entry; the
 * operator is used through one shared instance.
 */
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType
{
    internal class DupOperator : OperatorObject
    {
        private DupOperator()
            : base(PsOperatorType.Dup, "dup")
        {
        }

        public static readonly DupOperator DupOperatorInstance = new DupOperator();

        public override void Execute(PostScriptContext ctx)
        {
            ctx.OperandStackProperty.Dup();
        }
    }
}
