/*
 * Implements cvrs: pops a target string and a radix, then writes the number beneath them into the
 * start of the string. The number is replaced by a substring of exactly the written length. Radix
 * 10 uses invariant-culture text and keeps the fractional part of reals; other radixes write the
 * integer part as unsigned digits.
 */
namespace GrapeCity.Documents.OpenType
{
  internal class CvrsOperator : OperatorObject
  {
    private CvrsOperator () : base (GrapeCity.Documents.PostScript.PsOperatorType.Cvrs, "cvrs"){ }
    public override void Execute (PostScriptContext context) {
      PsObjectValue target;
      PsObjectValue radixValue;
      context.OperandStackProperty.Pop2(out target, out radixValue);
      StringObject text = target.Value as StringObject;
      if (text != null) {
        IntegerObject radixObject = radixValue.Value as IntegerObject;
        if (radixObject != null) {
          uint radix = (uint) radixObject.Value;
          // The radix must be 2 through 36. The uint is cast back to int, so negative radixes also
          // fail this test.
          if ((int) radix < 2 || 37 <= (int) radix)
            ErrorThrower.ThrowPsError(GrapeCity.Documents.PostScript.PsError.RangeCheck);
          PsObjectValue number = context.OperandStackProperty.Peek();
          GrapeCity.Documents.PostScript.PsObjectType numberType = number.ObjectType;
          if (numberType != GrapeCity.Documents.PostScript.PsObjectType.Integer && numberType != GrapeCity.Documents.PostScript.PsObjectType.Real)
            ErrorThrower.ThrowPsError(GrapeCity.Documents.PostScript.PsError.TypeCheck);
          byte[] bytes = text.Bytes;
          int start = text.Type;
          int length;
          // In radix 10 a negative number keeps its minus sign, unlike in other radixes.
          if ((int) radix == 10) {
            string digits;
            if (numberType == GrapeCity.Documents.PostScript.PsObjectType.Integer)
              digits = number.GetInt().ToString((System.IFormatProvider) System.Globalization.CultureInfo.InvariantCulture);
            else
              digits = number.GetReal().ToString((System.IFormatProvider) System.Globalization.CultureInfo.InvariantCulture);
            length = digits.Length;
            if (text.Length < length)
              ErrorThrower.ThrowPsError(GrapeCity.Documents.PostScript.PsError.RangeCheck);
            BytesHelper.CopyToBytes(digits, bytes, start, length);
          } else {
            int value;
            if (numberType == GrapeCity.Documents.PostScript.PsObjectType.Integer)
              value = number.GetInt();
            else {
              double truncated = System.Math.Truncate((double) number.GetReal());
              if (truncated < -2147483648.1 || 2147483647.1 < truncated)
                ErrorThrower.ThrowPsError(GrapeCity.Documents.PostScript.PsError.RangeCheck);
              value = System.Convert.ToInt32(truncated);
            }
            // Thirty-two bytes hold the longest result, 32 binary digits.
            byte[] reversed = new byte[32];
            // The value is reinterpreted as uint, so a negative number prints as its 32-bit two's
            // complement: -1 in radix 16 gives FFFFFFFF.
            uint remaining = (uint) value;
            int count = 0;
            if (remaining != 0U) {
              uint quotient;
              do {
                uint digit = remaining % radix;
                // Digits below 10 become '0' to '9' and higher ones start at 'A', so 255 in radix
                // 16 yields F, F.
                reversed[count] = (byte) (((int) digit < 10 ? 48 : 55) + (int) digit);
                ++count;
                quotient = remaining / radix;
                remaining = quotient;
              } while (quotient != 0U);
            } else {
              // Zero would skip the loop, so it is written as the single digit 0.
              reversed[0] = (byte) 48;
              count = 1;
            }
            if (text.Length < count)
              ErrorThrower.ThrowPsError(GrapeCity.Documents.PostScript.PsError.RangeCheck);
            length = count;
            // Digits were gathered least significant first and are copied back in reverse: 10 in
            // radix 2 collects 0,1,0,1 and writes 1010.
            for (int index = 0; index < length; ++index)
              bytes[start + index] = reversed[count = count - 1];
          }
          context.OperandStackProperty.Replace(new PsObjectValue((PsObject) new StringObject(bytes, start, length)));
          return;
        }
      }
      ErrorThrower.ThrowPsError(GrapeCity.Documents.PostScript.PsError.TypeCheck);
    }
    public static readonly CvrsOperator CvrsOperatorInstance = new CvrsOperator();
  }
}
