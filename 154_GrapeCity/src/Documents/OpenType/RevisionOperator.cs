/*
 * Pushes the fixed integer 1 as the revision number; it consumes no operands and reads no context
 * state.
 */
using System.Numerics;
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType
{
    internal class RevisionOperator : OperatorObject
    {
        private RevisionOperator() : base(PsOperatorType.Revision, "revision") { }

        public override void Execute(PostScriptContext context)
        {
            context.OperandStackProperty.Push(new PsObjectValue(1));
        }

        public static readonly RevisionOperator Instance = new RevisionOperator();
    }
}
