/*
 * Implements clear by emptying the operand stack; it takes no operands and pushes nothing.
 */
namespace GrapeCity.Documents.OpenType
{
  internal class ClearOperator : OperatorObject
  {
    private ClearOperator () : base (GrapeCity.Documents.PostScript.PsOperatorType.Clear, "clear"){ }
    public override void Execute (PostScriptContext context) { context.OperandStackProperty.Clear(); }
    public static readonly ClearOperator ClearOperatorInstance = new ClearOperator();
  }
}
