/*
 * Handles eexec by popping its operand and requiring it to be a file object; nothing else is read
 * or run here, so the operand is simply consumed.
 */
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType
{
    internal class EExecOperator : OperatorObject
    {
        private EExecOperator()
            : base(PsOperatorType.EExec, "eexec")
        {
        }

        public static readonly EExecOperator EExecOperatorInstance = new EExecOperator();

        public override void Execute(PostScriptContext ctx)
        {
            var o = ctx.OperandStackProperty.Pop();
            if (o.ObjectType != PsObjectType.File)
                ErrorThrower.ThrowPsError(PsError.TypeCheck);
        }
    }
}
