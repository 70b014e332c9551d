/*
 * Implements def: pops a value and the key beneath it and stores the pair in the current
 * dictionary, replacing any existing entry for that key.
 */
namespace GrapeCity.Documents.OpenType
{
  internal class DefOperator : OperatorObject
  {
    private DefOperator () : base (GrapeCity.Documents.PostScript.PsOperatorType.Def, "def"){ }
    public override void Execute (PostScriptContext context) {
      PsObjectValue value;
      PsObjectValue key;
      context.OperandStackProperty.Pop2(out value, out key);
      // String keys are turned into names, so defining with (abc) and /abc reaches the same entry.
      // A null key raises TypeCheck.
      if (key.ObjectType == GrapeCity.Documents.PostScript.PsObjectType.String)
        context.CurrentDictionaryProperty.Entries[(PsObject) context.FindNameFromString((StringObject) key.Value)] = value;
      else if (key.ObjectType != GrapeCity.Documents.PostScript.PsObjectType.Null)
        context.CurrentDictionaryProperty.Entries[key.Value] = value;
      else
        ErrorThrower.ThrowPsError(GrapeCity.Documents.PostScript.PsError.TypeCheck);
    }
    public static readonly DefOperator DefOperatorInstance = new DefOperator();
  }
}
