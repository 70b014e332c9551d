/*
 * Implements if: it pops a boolean and a procedure and runs the procedure through the context only
 * when the boolean is true.
 */
#nullable disable
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType
{
    internal class IfOperator : OperatorObject
    {
        private IfOperator()
            : base(PsOperatorType.If, "if")
        {
        }

        public static readonly IfOperator IfOperatorInstance = new IfOperator();

        public override void Execute(PostScriptContext ctx)
        {
            // o2 receives the top entry, the procedure, and o1 receives the boolean beneath it.
            ctx.OperandStackProperty.Pop2(out var o2, out var o1);

            if (o1.Value is BooleanObject b)
            {
                // When the boolean is false, the second operand is dropped without checking that
                // it is a procedure.
                if (b.Value)
                {
                    if (o2.Value is ProcedureObject proc)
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
