/*
 * Implements ifelse: it pops a boolean and two procedures, running the first procedure when the
 * boolean is true and the second when it is false.
 */
#nullable disable
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType
{
    internal class IfElseOperator : OperatorObject
    {
        private IfElseOperator()
            : base(PsOperatorType.IfElse, "ifelse")
        {
        }

        public static readonly IfElseOperator IfElseOperatorInstance = new IfElseOperator();

        public override void Execute(PostScriptContext ctx)
        {
            // The first out value is the top of the stack, so o3 is the false branch, o2 is the
            // true branch and o1 is the boolean.
            ctx.OperandStackProperty.Pop3(out var o3, out var o2, out var o1);
            if (o1.Value is BooleanObject b)
            {
                if (b.Value)
                {
                    if (o2.Value is ProcedureObject proc)
                    {
                        // Only the chosen branch is type-checked; the other may hold any value.
                        ctx.ExecuteProcedure(proc);
                    }
                    else
                        ErrorThrower.ThrowPsError(PsError.TypeCheck);
                }
                else
                {
                    if (o3.Value is ProcedureObject proc)
                    {
                        ctx.ExecuteProcedure(proc);
                    }
                    else
                        ErrorThrower.ThrowPsError(PsError.TypeCheck);
                }
            }
            else
                ErrorThrower.ThrowPsError(PsError.TypeCheck);
        }
    }
}
