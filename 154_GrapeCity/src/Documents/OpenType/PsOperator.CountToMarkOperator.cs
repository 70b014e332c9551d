/*
 * Implements counttomark by pushing the result of the operand stack's CountToMark, taken before
 * the push, so the new value is not included.
 */
namespace GrapeCity.Documents.OpenType
{
  internal class CountToMarkOperator : OperatorObject
  {
    private CountToMarkOperator () : base (GrapeCity.Documents.PostScript.PsOperatorType.CountToMark, "counttomark"){ }
    public override void Execute (PostScriptContext context) { context.OperandStackProperty.Push(new PsObjectValue(context.OperandStackProperty.CountToMark())); }
    public static readonly CountToMarkOperator CountToMarkOperatorInstance = new CountToMarkOperator();
  }
}
