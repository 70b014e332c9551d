/*
 * Implements readonly as a no-op: the operand stays on the stack as it was and no read-only state
 * is recorded.
 */
using System.Numerics;
namespace GrapeCity.Documents.OpenType
{
    using DP = GrapeCity.Documents.PostScript;
    sealed class ReadOnlyOperator : OperatorObject
    {
        ReadOnlyOperator() : base(DP.PsOperatorType.ReadOnly, "readonly") { }
        public static readonly ReadOnlyOperator Instance = new();
        public override void Execute(PostScriptContext context)
        {
        }
    }
}
