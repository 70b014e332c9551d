/*
 * Accepts executeonly without doing anything: the operand stack and the context are left
 * untouched, so its operand stays where it is.
 */
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType
{
    internal class ExecuteOnlyOperator : OperatorObject
    {
        private ExecuteOnlyOperator()
            : base(PsOperatorType.ExecuteOnly, "executeonly")
        {
        }

        public static readonly ExecuteOnlyOperator ExecuteOnlyOperatorInstance = new ExecuteOnlyOperator();

        public override void Execute(PostScriptContext ctx)
        {
            // skip
        }
    }
}
