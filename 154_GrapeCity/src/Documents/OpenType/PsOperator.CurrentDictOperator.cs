/*
 * Implements currentdict by pushing the context's current dictionary, the same one def writes
 * into, as a new operand.
 */
namespace GrapeCity.Documents.OpenType
{
  internal class CurrentDictOperator : OperatorObject
  {
    private CurrentDictOperator () : base (GrapeCity.Documents.PostScript.PsOperatorType.CurrentDict, "currentdict"){ }
    public override void Execute (PostScriptContext context) { context.OperandStackProperty.Push(new PsObjectValue((PsObject) context.CurrentDictionaryProperty)); }
    public static readonly CurrentDictOperator CurrentDictOperatorInstance = new CurrentDictOperator();
  }
}
