/*
 * Implements pop: discards the top operand of the stack and pushes nothing back.
 */
using System.Numerics;
namespace GrapeCity.Documents.OpenType
{
    using DP = GrapeCity.Documents.PostScript;
    sealed class PopOperator : OperatorObject
    {
        PopOperator() : base(DP.PsOperatorType.Pop, "pop") { }
        public static readonly PopOperator Instance = new();
        public override void Execute(PostScriptContext context)
        {
            context.OperandStackProperty.Pop();
        }
    }
}
