/*
 * Implements copy in two forms, chosen by the top operand. An integer duplicates that many top
 * entries through CopyTop. Any other operand is a target that receives the contents of the
 * same-typed operand below it. Arrays and strings are copied element by element, and the source is
 * then replaced by a view of the filled part of the target. Dictionaries are merged entry by
 * entry.
 */
namespace GrapeCity.Documents.OpenType
{
  internal class CopyOperator : OperatorObject
  {
    private CopyOperator () : base (GrapeCity.Documents.PostScript.PsOperatorType.Copy, "copy"){ }
    public override void Execute (PostScriptContext context) {
      OperandStack stack = context.OperandStackProperty;
      PsObjectValue target = stack.Pop();
      if (target.ObjectType == GrapeCity.Documents.PostScript.PsObjectType.Integer)
        stack.CopyTop(target.GetInt());
      else {
        PsObjectValue source = stack.Peek();
        // Source and target must share a type. Integers never reach here, since they took the
        // CopyTop path.
        if (target.ObjectType != source.ObjectType)
          ErrorThrower.ThrowPsError(GrapeCity.Documents.PostScript.PsError.TypeCheck);
        GrapeCity.Documents.PostScript.PsObjectType sourceType = source.ObjectType;
        switch (sourceType) {
          case GrapeCity.Documents.PostScript.PsObjectType.Array:
            ArrayObject sourceArray = (ArrayObject) source.Value;
            ArrayObject targetArray = (ArrayObject) target.Value;
            int arrayLength = sourceArray.Type;
            // The target may be longer: only the first arrayLength elements are overwritten, and
            // the result is a subarray of that length over the target's storage.
            if (targetArray.Type < arrayLength)
              ErrorThrower.ThrowPsError(GrapeCity.Documents.PostScript.PsError.RangeCheck);
            PsObjectValue[] sourceElements = sourceArray.Elements;
            PsObjectValue[] targetElements = targetArray.Elements;
            int sourceOffset = sourceArray.Offset;
            int targetOffset = targetArray.Offset;
            // When both views start at the same slot of the same array, copying changes nothing,
            // and the source left on the stack already equals the result.
            if (sourceElements != targetElements || sourceOffset != targetOffset) {
              for (int index = 0; index < arrayLength; ++index)
                targetElements[targetOffset + index] = sourceElements[sourceOffset + index];
              stack.Replace(new PsObjectValue((PsObject) new ArrayObject(targetElements, targetOffset, arrayLength)));
              break;
            }
            break;
          case GrapeCity.Documents.PostScript.PsObjectType.String:
            StringObject sourceString = (StringObject) source.Value;
            StringObject targetString = (StringObject) target.Value;
            int stringLength = sourceString.Length;
            if (targetString.Length < stringLength)
              ErrorThrower.ThrowPsError(GrapeCity.Documents.PostScript.PsError.RangeCheck);
            byte[] sourceBytes = sourceString.Bytes;
            byte[] targetBytes = targetString.Bytes;
            // For strings the Type field holds the start index into Bytes, as in cvs and cvrs.
            int sourceStart = sourceString.Type;
            int targetStart = targetString.Type;
            if (sourceBytes != targetBytes || sourceStart != targetStart) {
              BytesHelper.CopyBytes(sourceBytes, sourceStart, targetBytes, targetStart, stringLength);
              stack.Replace(new PsObjectValue((PsObject) new StringObject(targetBytes, targetStart, stringLength)));
              break;
            }
            break;
          case GrapeCity.Documents.PostScript.PsObjectType.Dictionary:
            if ((object) source != (object) target) {
              DictionaryObject targetDictionary = (DictionaryObject) target.Value;
              // The operator, system and user dictionaries cannot be a copy target; trying raises
              // InvalidAccess.
              if ((object) targetDictionary == (object) PostScriptContext.OperatorDictionary || (object) targetDictionary == (object) PostScriptContext.SystemDictionary || (object) targetDictionary == (object) PostScriptContext.UserDictionary)
                ErrorThrower.ThrowPsError(GrapeCity.Documents.PostScript.PsError.InvalidAccess);
              // Matching target keys are overwritten and other target keys are kept, so the source
              // wins on every shared key.
              foreach (System.Collections.Generic.KeyValuePair<PsObject, PsObjectValue> entry in ((DictionaryObject) source.Value).Entries)
                targetDictionary.Entries[entry.Key] = entry.Value;
              // Copying from the operator dictionary also maps the first ten system names to the
              // context's special objects.
              if ((object) source.Value == (object) PostScriptContext.OperatorDictionary) {
                for (int index = 0; index < 10; ++index)
                  targetDictionary.Entries[(PsObject) PostScriptContext.SystemNames[index]] = context.SpecialObjects[index];
              }
            }
            stack.Replace(target);
            break;
          default:
            ErrorThrower.ThrowPsError(GrapeCity.Documents.PostScript.PsError.TypeCheck);
            break;
        }
      }
    }
    public static readonly CopyOperator CopyOperatorInstance = new CopyOperator();
  }
}
