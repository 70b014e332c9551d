/*
 * Implements mark: pushes the shared PsObjectValue.MarkValue onto the operand stack without
 * consuming any operand.
 */
using System.Numerics;
namespace GrapeCity.Documents.OpenType
{
    using DP = GrapeCity.Documents.PostScript;
    sealed class MarkOperator : OperatorObject
    {
        MarkOperator() : base(DP.PsOperatorType.Mark, "mark") { }
        public static readonly MarkOperator Instance = new();
        public override void Execute(PostScriptContext context)
        {
            context.OperandStackProperty.Push(PsObjectValue.MarkValue);
        }
    }
}
