/*
 * Implements noaccess as a no-op: the operand stays on the stack unchanged and no access state is
 * recorded.
 */
using System.Numerics;
namespace GrapeCity.Documents.OpenType
{
    using DP = GrapeCity.Documents.PostScript;
    sealed class NoAccessOperator : OperatorObject
    {
        NoAccessOperator() : base(DP.PsOperatorType.NoAccess, "noaccess") { }
        public static readonly NoAccessOperator Instance = new();
        public override void Execute(PostScriptContext context)
        {
        }
    }
}
