/*
 * Implements cvs: pops a target string and writes the text form of the operand beneath it into the
 * start of that string. The operand is replaced by a substring of the target of exactly the
 * written length. Strings and names copy their bytes directly, while operators, numbers and
 * booleans become .NET strings first. Every other type writes --nostringval--.
 */
namespace GrapeCity.Documents.OpenType
{
  internal class CvsOperator : OperatorObject
  {
    private CvsOperator () : base (GrapeCity.Documents.PostScript.PsOperatorType.Cvs, "cvs"){ }
    public override void Execute (PostScriptContext context) {
      PsObjectValue target = context.OperandStackProperty.Pop();
      StringObject text = target.Value as StringObject;
      if (text != null) {
        byte[] bytes = text.Bytes;
        int start = text.Type;
        string converted;
        PsObjectValue source = context.OperandStackProperty.Peek();
        int length;
        GrapeCity.Documents.PostScript.PsObjectType sourceType = source.ObjectType;
        switch (sourceType) {
          case GrapeCity.Documents.PostScript.PsObjectType.String:
            StringObject sourceString = (StringObject) source.Value;
            int stringLength = sourceString.Length;
            // The target must be at least as long as the text written, or RangeCheck is raised.
            // Extra target bytes keep their old contents.
            if (text.Length < stringLength)
              ErrorThrower.ThrowPsError(GrapeCity.Documents.PostScript.PsError.RangeCheck);
            BytesHelper.CopyBytes(sourceString.Bytes, sourceString.Type, bytes, start, stringLength);
            context.OperandStackProperty.Replace(new PsObjectValue((PsObject) new StringObject(bytes, start, stringLength)));
            return;
          case GrapeCity.Documents.PostScript.PsObjectType.Name:
            NameObject name = (NameObject) source.Value;
            // For a name, the Type field holds its byte length, and its bytes start at index 0.
            int nameLength = name.Type;
            if (text.Length < nameLength)
              ErrorThrower.ThrowPsError(GrapeCity.Documents.PostScript.PsError.RangeCheck);
            BytesHelper.CopyBytes(name.Bytes, 0, bytes, start, nameLength);
            context.OperandStackProperty.Replace(new PsObjectValue((PsObject) new StringObject(bytes, start, nameLength)));
            return;
          case GrapeCity.Documents.PostScript.PsObjectType.Operator:
            // An operator writes the text it was constructed with, such as bind or cvs.
            converted = ((OperatorObject) source.Value).Text;
            break;
          case GrapeCity.Documents.PostScript.PsObjectType.Integer:
            // Numbers use the invariant culture, so 42 writes the two bytes 42 and a real never
            // gets a comma as its decimal separator.
            converted = source.GetInt().ToString((System.IFormatProvider) System.Globalization.CultureInfo.InvariantCulture);
            break;
          case GrapeCity.Documents.PostScript.PsObjectType.Real:
            converted = source.GetReal().ToString((System.IFormatProvider) System.Globalization.CultureInfo.InvariantCulture);
            break;
          case GrapeCity.Documents.PostScript.PsObjectType.Boolean:
            converted = source.GetBool() ? "true" : "false";
            break;
          default:
            // Any type not listed, such as a dictionary or an array, falls back to this fixed
            // text.
            converted = "--nostringval--";
            break;
        }
        length = converted.Length;
        if (text.Length < length)
          ErrorThrower.ThrowPsError(GrapeCity.Documents.PostScript.PsError.RangeCheck);
        BytesHelper.CopyToBytes(converted, bytes, start, length);
        context.OperandStackProperty.Replace(new PsObjectValue((PsObject) new StringObject(bytes, start, length)));
      } else
        ErrorThrower.ThrowPsError(GrapeCity.Documents.PostScript.PsError.TypeCheck);
    }
    public static readonly CvsOperator CvsOperatorInstance = new CvsOperator();
  }
}
