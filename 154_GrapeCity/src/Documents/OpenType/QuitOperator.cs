/*
 * Implements quit by asking the context to stop through RequestStop, leaving the operand stack
 * untouched.
 */
using System.Numerics;
namespace GrapeCity.Documents.OpenType
{
    using DP = GrapeCity.Documents.PostScript;
    sealed class QuitOperator : OperatorObject
    {
        QuitOperator() : base(DP.PsOperatorType.Quit, "quit") { }
        public static readonly QuitOperator Instance = new();
        public override void Execute(PostScriptContext context)
        {
            context.RequestStop();
        }
    }
}
