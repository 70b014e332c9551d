/*
 * Implements dict: an integer capacity on top is replaced by a new dictionary created with that
 * capacity. Non-integers raise TypeCheck.
 */
namespace GrapeCity.Documents.OpenType
{
  internal class DictOperator2 : OperatorObject
  {
    private DictOperator2 () : base (GrapeCity.Documents.PostScript.PsOperatorType.Dict, "dict"){ }
    public override void Execute (PostScriptContext context) {
      PsObjectValue top = context.OperandStackProperty.Peek();
      IntegerObject capacityObject = top.Value as IntegerObject;
      if (capacityObject != null) {
        int capacity = capacityObject.Value;
        // The capacity must be 0 through 65535: negatives raise RangeCheck, 65536 or more raises
        // LimitCheck, and 0 is accepted.
        if (capacity < 0)
          ErrorThrower.ThrowPsError(GrapeCity.Documents.PostScript.PsError.RangeCheck);
        if (65536 <= capacity)
          ErrorThrower.ThrowPsError(GrapeCity.Documents.PostScript.PsError.LimitCheck);
        context.OperandStackProperty.Replace(new PsObjectValue((PsObject) new DictionaryObject(capacity)));
      } else
        ErrorThrower.ThrowPsError(GrapeCity.Documents.PostScript.PsError.TypeCheck);
    }
    public static readonly DictOperator2 DictOperatorInstance = new DictOperator2();
  }
}
