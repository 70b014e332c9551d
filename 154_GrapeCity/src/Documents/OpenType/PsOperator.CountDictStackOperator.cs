/*
 * Implements countdictstack by pushing the length of the pushed-dictionary list plus 2, for the
 * two fixed dictionaries that dictstack writes first.
 */
namespace GrapeCity.Documents.OpenType
{
  internal class CountDictStackOperator : OperatorObject
  {
    private CountDictStackOperator () : base (GrapeCity.Documents.PostScript.PsOperatorType.CountDictStack, "countdictstack"){ }
    public override void Execute (PostScriptContext context) { context.OperandStackProperty.Push(new PsObjectValue(context.DictionaryStackProperty.Count + 2)); }
    public static readonly CountDictStackOperator CountDictStackOperatorInstance = new CountDictStackOperator();
  }
}
