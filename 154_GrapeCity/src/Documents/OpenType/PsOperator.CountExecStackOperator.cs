/*
 * Implements countexecstack by pushing the context's ExecDepthProperty value as a new operand;
 * nothing is popped or checked.
 */
namespace GrapeCity.Documents.OpenType
{
  internal class CountExecStackOperator : OperatorObject
  {
    private CountExecStackOperator () : base (GrapeCity.Documents.PostScript.PsOperatorType.CountExecStack, "countexecstack"){ }
    public override void Execute (PostScriptContext context) { context.OperandStackProperty.Push(new PsObjectValue(context.ExecDepthProperty)); }
    public static readonly CountExecStackOperator CountExecStackOperatorInstance = new CountExecStackOperator();
  }
}
