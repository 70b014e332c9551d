/*
 * Pops a procedure, runs it, and then turns any stop raised inside it into a boolean result pushed
 * onto the stack.
 */
using System.Numerics;
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType
{
    internal class StoppedOperator : OperatorObject
    {
        private StoppedOperator() : base(PsOperatorType.Stopped, "stopped") { }

        public override void Execute(PostScriptContext context)
        {
            PsObjectValue operand = context.OperandStackProperty.Pop();
            var procedure = operand.Value as ProcedureObject;
            if (procedure != null)
            {
                context.ExecuteProcedure(procedure);
                // ConsumeStop is called before IsStopPending, so a stop taken here is cleared
                // first; if a stop is still pending afterwards, nothing is pushed.
                PsObjectValue result = context.ConsumeStop() ? PsObjectValue.FalseValue : PsObjectValue.TrueValue;
                if (!context.IsStopPending())
                {
                    context.OperandStackProperty.Push(result);
                }
            }
            else
            {
                ErrorThrower.ThrowPsError(PsError.TypeCheck);
            }
        }

        public static readonly StoppedOperator Instance = new StoppedOperator();
    }
}
