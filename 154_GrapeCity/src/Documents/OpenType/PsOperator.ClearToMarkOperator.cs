/*
 * Implements cleartomark by delegating wholly to the operand stack's ClearToMark; this operator
 * reads and pushes nothing itself.
 */
namespace GrapeCity.Documents.OpenType
{
  internal class ClearToMarkOperator : OperatorObject
  {
    private ClearToMarkOperator () : base (GrapeCity.Documents.PostScript.PsOperatorType.ClearToMark, "cleartomark"){ }
    public override void Execute (PostScriptContext context) { context.OperandStackProperty.ClearToMark(); }
    public static readonly ClearToMarkOperator ClearToMarkOperatorInstance = new ClearToMarkOperator();
  }
}
