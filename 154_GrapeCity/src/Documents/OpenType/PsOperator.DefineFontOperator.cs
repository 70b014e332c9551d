/*
 * Implements definefont: pops a font dictionary and registers it in the secondary dictionary under
 * the key beneath it. The font is left in the key's place as the result.
 */
namespace GrapeCity.Documents.OpenType
{
  internal class DefineFontOperator : OperatorObject
  {
    private DefineFontOperator () : base (GrapeCity.Documents.PostScript.PsOperatorType.DefineFont, "definefont"){ }
    public override void Execute (PostScriptContext context) {
      PsObjectValue font = context.OperandStackProperty.Pop();
      // A non-dictionary font raises TypeCheck after it has already been popped.
      if (font.ObjectType == GrapeCity.Documents.PostScript.PsObjectType.Dictionary) {
        PsObjectValue key = context.OperandStackProperty.Peek();
        // Keys follow the same rule as def: strings become names and a null key raises TypeCheck.
        if (key.ObjectType == GrapeCity.Documents.PostScript.PsObjectType.String)
          context.SecondaryDictionaryProperty.Entries[(PsObject) context.FindNameFromString((StringObject) key.Value)] = font;
        else if (key.ObjectType != GrapeCity.Documents.PostScript.PsObjectType.Null)
          context.SecondaryDictionaryProperty.Entries[key.Value] = font;
        else
          ErrorThrower.ThrowPsError(GrapeCity.Documents.PostScript.PsError.TypeCheck);
        context.OperandStackProperty.Replace(font);
      } else
        ErrorThrower.ThrowPsError(GrapeCity.Documents.PostScript.PsError.TypeCheck);
    }
    public static readonly DefineFontOperator DefineFontOperatorInstance = new DefineFontOperator();
  }
}
