/*
 * Implements exch by calling the operand stack's Swap, which exchanges the top two entries; the
 * class is used through its single shared instance.
 */
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType
{
    internal class ExchOperator : OperatorObject
    {
        private ExchOperator()
            : base(PsOperatorType.Exch, "exch")
        {
        }

        public static readonly ExchOperator ExchOperatorInstance = new ExchOperator();

        public override void Execute(PostScriptContext ctx)
        {
            ctx.OperandStackProperty.Swap();
        }
    }
}
