/*
 * Pushes the random-number state held by the context onto the operand stack; no operands are
 * consumed.
 */
using System.Numerics;
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType
{
    internal class RRandOperator : OperatorObject
    {
        private RRandOperator() : base(PsOperatorType.RRand, "rrand") { }

        public override void Execute(PostScriptContext context)
        {
            context.OperandStackProperty.Push(new PsObjectValue(context.GetRandomState()));
        }

        public static readonly RRandOperator Instance = new RRandOperator();
    }
}
