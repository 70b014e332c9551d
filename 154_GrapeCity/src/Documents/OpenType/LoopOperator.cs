/*
 * Implements loop: pops a procedure and runs its element range through ExecuteRange again and
 * again until that call reports true. The context's execution depth is raised for the whole run,
 * and a non-procedure operand raises a type-check error.
 */
using System;
using System.Numerics;
namespace GrapeCity.Documents.OpenType
{
    using DP = GrapeCity.Documents.PostScript;
    sealed class LoopOperator : OperatorObject
    {
        LoopOperator() : base(DP.PsOperatorType.Loop, "loop") { }
        public static readonly LoopOperator Instance = new();
        public override void Execute(PostScriptContext context)
        {
            PsObjectValue value = context.OperandStackProperty.Pop();
            ProcedureObject procedure = value.Value as ProcedureObject;
            if (procedure != null)
            {
                PsObjectValue[] elements = procedure.Elements;
                int start = procedure.Offset;
                // The bounds are Offset and Offset plus Type, so a procedure with Offset 4 and
                // Type 3 is run over the range 4 to 7.
                int end = start + procedure.Type;
                context.PushExecDepth();
                do
                {
                } while (context.ExecuteRange(elements, start, end) == false);
                // This balances the PushExecDepth above once ExecuteRange has reported true.
                context.PopExecDepth();
            }
            else
            {
                ErrorThrower.ThrowPsError(DP.PsError.TypeCheck);
            }
        }
    }
}
