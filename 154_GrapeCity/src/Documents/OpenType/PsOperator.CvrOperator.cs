/*
 * Implements cvr: an integer becomes a float and a real is left in place. A string is trimmed of
 * whitespace and parsed as an integer, a radix number or a real, in that order. The result
 * replaces the operand.
 */
namespace GrapeCity.Documents.OpenType
{
  internal class CvrOperator : OperatorObject
  {
    private CvrOperator () : base (GrapeCity.Documents.PostScript.PsOperatorType.Cvr, "cvr"){ }
    public override unsafe void Execute (PostScriptContext context) {
      PsObjectValue top = context.OperandStackProperty.Peek();
      float result = 0.0f;
      if (top.ObjectType == GrapeCity.Documents.PostScript.PsObjectType.Integer)
        result = (float) top.GetInt();
      else {
        if (top.ObjectType == GrapeCity.Documents.PostScript.PsObjectType.Real)
          return;
        StringObject text = top.Value as StringObject;
        if (text != null) {
          int length = text.Length;
          int start = text.Type;
          byte[] bytes = text.Bytes;
          while (length != 0 && PsScanner.IsWhitespace(bytes[start])) {
            ++start;
            --length;
          }
          while (length != 0 && PsScanner.IsWhitespace(bytes[start + length - 1]))
            --length;
          // A string of only whitespace is trimmed to length 0 and raises SyntaxError.
          if (length == 0)
            ErrorThrower.ThrowPsError(GrapeCity.Documents.PostScript.PsError.SyntaxError);
          // Pins the bytes so the scanner's parsers can read through a pointer at the trimmed
          // start.
          fixed (byte* buffer = bytes) {
            byte* pointer = buffer + start;
            int integer;
            if (PsScanner.TryParseInteger(pointer, length, out integer) || PsScanner.TryParseRadix(pointer, length, out integer))
              result = (float) integer;
            else if (!PsScanner.TryParseReal(pointer, length, out result))
              ErrorThrower.ThrowPsError(GrapeCity.Documents.PostScript.PsError.SyntaxError);
          }
        } else
          ErrorThrower.ThrowPsError(GrapeCity.Documents.PostScript.PsError.TypeCheck);
      }
      context.OperandStackProperty.Replace(new PsObjectValue(result));
    }
    public static readonly CvrOperator CvrOperatorInstance = new CvrOperator();
  }
}
