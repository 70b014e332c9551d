/*
 * Implements dictstack: fills the array on top with the whole dictionary stack, bottom first, and
 * replaces it with a subarray holding exactly those entries.
 */
namespace GrapeCity.Documents.OpenType
{
  internal class DictStackOperator : OperatorObject
  {
    private DictStackOperator () : base (GrapeCity.Documents.PostScript.PsOperatorType.DictStack, "dictstack"){ }
    public override void Execute (PostScriptContext context) {
      PsObjectValue top = context.OperandStackProperty.Peek();
      ArrayObject array = top.Value as ArrayObject;
      if (array != null) {
        System.Collections.Generic.List<DictionaryObject> dictionaries = context.DictionaryStackProperty;
        int count = dictionaries.Count;
        // Two fixed entries come before the pushed list, so with one pushed dictionary the array
        // needs at least three slots and the result has length 3.
        if (array.Type < count + 2)
          ErrorThrower.ThrowPsError(GrapeCity.Documents.PostScript.PsError.RangeCheck);
        PsObjectValue[] elements = array.Elements;
        int offset = array.Offset;
        // Slot 0 always gets the operator dictionary and slot 1 the special object at index 3. The
        // list follows in its own order.
        elements[offset] = PostScriptContext.OperatorDictionaryObject;
        elements[offset + 1] = context.SpecialObjects[3];
        offset += 2;
        for (int index = 0; index < count; ++index)
          elements[offset + index] = new PsObjectValue((PsObject) dictionaries[index]);
        context.OperandStackProperty.Replace(new PsObjectValue((PsObject) new ArrayObject(elements, offset - 2, count + 2)));
      } else
        ErrorThrower.ThrowPsError(GrapeCity.Documents.PostScript.PsError.TypeCheck);
    }
    public static readonly DictStackOperator DictStackOperatorInstance = new DictStackOperator();
  }
}
