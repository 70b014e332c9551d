/*
 * Raises the context's stop signal without touching the stack; an enclosing stopped operator picks
 * it up through ConsumeStop.
 */
using System.Numerics;
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType
{
    internal class StopOperator : OperatorObject
    {
        private StopOperator() : base(PsOperatorType.Stop, "stop") { }

        public override void Execute(PostScriptContext context)
        {
            context.SignalStop();
        }

        public static readonly StopOperator Instance = new StopOperator();
    }
}
