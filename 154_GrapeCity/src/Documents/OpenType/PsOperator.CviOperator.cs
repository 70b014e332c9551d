/*
 * Implements cvi: integers stay as they are and reals are truncated toward zero. Strings are
 * trimmed of whitespace and parsed as an integer, a radix number or a real, in that order. A
 * result outside the 32-bit range raises RangeCheck, and the converted value replaces the operand.
 */
namespace GrapeCity.Documents.OpenType
{
  internal class CviOperator : OperatorObject
  {
    private CviOperator () : base (GrapeCity.Documents.PostScript.PsOperatorType.Cvi, "cvi"){ }
    public override unsafe void Execute (PostScriptContext context) {
      PsObjectValue top = context.OperandStackProperty.Peek();
      if (top.ObjectType != GrapeCity.Documents.PostScript.PsObjectType.Integer) {
        int result = 0;
        if (top.ObjectType == GrapeCity.Documents.PostScript.PsObjectType.Real) {
          // Truncation goes toward zero: 3.7 gives 3 and -3.7 gives -3.
          double truncated = System.Math.Truncate((double) top.GetReal());
          // The bounds sit 0.1 beyond the int limits, so any truncated value that passes fits
          // Convert.ToInt32.
          if (truncated < -2147483648.1 || 2147483647.1 < truncated)
            ErrorThrower.ThrowPsError(GrapeCity.Documents.PostScript.PsError.RangeCheck);
          result = System.Convert.ToInt32(truncated);
        } else {
          StringObject text = top.Value as StringObject;
          if (text != null) {
            int length = text.Length;
            int start = text.Type;
            byte[] bytes = text.Bytes;
            // Leading and trailing whitespace is dropped by narrowing start and length. A string
            // of only whitespace ends with length 0 and raises SyntaxError.
            while (length != 0 && PsScanner.IsWhitespace(bytes[start])) {
              ++start;
              --length;
            }
            while (length != 0 && PsScanner.IsWhitespace(bytes[start + length - 1]))
              --length;
            if (length == 0)
              ErrorThrower.ThrowPsError(GrapeCity.Documents.PostScript.PsError.SyntaxError);
            fixed (byte* buffer = bytes) {
              byte* pointer = buffer + start;
              if (!PsScanner.TryParseInteger(pointer, length, out result) && !PsScanner.TryParseRadix(pointer, length, out result)) {
                float real;
                // A real string such as 12.9 is parsed as a float, then truncated to 12 like a
                // real operand.
                if (PsScanner.TryParseReal(pointer, length, out real)) {
                  double truncated = System.Math.Truncate((double) real);
                  if (truncated < -2147483648.1 || 2147483647.1 < truncated)
                    ErrorThrower.ThrowPsError(GrapeCity.Documents.PostScript.PsError.RangeCheck);
                  result = System.Convert.ToInt32(truncated);
                } else
                  ErrorThrower.ThrowPsError(GrapeCity.Documents.PostScript.PsError.SyntaxError);
              }
            }
          } else
            ErrorThrower.ThrowPsError(GrapeCity.Documents.PostScript.PsError.TypeCheck);
        }
        context.OperandStackProperty.Replace(new PsObjectValue(result));
      }
    }
    public static readonly CviOperator CviOperatorInstance = new CviOperator();
  }
}
