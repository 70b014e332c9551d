/*
 * Implements cleardictstack: empties the list of pushed dictionaries and makes the primary
 * dictionary current again. The two fixed entries counted by countdictstack are not in that list.
 */
namespace GrapeCity.Documents.OpenType
{
  internal class ClearDictStackOperator : OperatorObject
  {
    private ClearDictStackOperator () : base (GrapeCity.Documents.PostScript.PsOperatorType.ClearDictStack, "cleardictstack"){ }
    public override void Execute (PostScriptContext context) {
      context.DictionaryStackProperty.Clear();
      context.CurrentDictionaryProperty = context.PrimaryDictionaryProperty;
    }
    public static readonly ClearDictStackOperator ClearDictStackOperatorInstance = new ClearDictStackOperator();
  }
}
