/*
 * Implements count: the stack size is read before the push, so the pushed number excludes itself,
 * and an empty stack yields 0.
 */
namespace GrapeCity.Documents.OpenType
{
  internal class CountOperator : OperatorObject
  {
    private CountOperator () : base (GrapeCity.Documents.PostScript.PsOperatorType.Count, "count"){ }
    public override void Execute (PostScriptContext context) { context.OperandStackProperty.Push(new PsObjectValue(context.OperandStackProperty.Count)); }
    public static readonly CountOperator CountOperatorInstance = new CountOperator();
  }
}
