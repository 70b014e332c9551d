/*
 * Implements bitshift: pops the shift count, then shifts the integer beneath it in place on the
 * stack. Positive counts shift left and negative counts shift right.
 */
namespace GrapeCity.Documents.OpenType
{
  internal class BitShiftOperator : OperatorObject
  {
    private BitShiftOperator () : base (GrapeCity.Documents.PostScript.PsOperatorType.BitShift, "bitshift"){ }
    public override void Execute (PostScriptContext context) {
      PsObjectValue shiftValue = context.OperandStackProperty.Pop();
      PsObjectValue operand = context.OperandStackProperty.Peek();
      IntegerObject number = operand.Value as IntegerObject;
      if (number != null) {
        IntegerObject shift = shiftValue.Value as IntegerObject;
        if (shift != null) {
          if (shift.Value == 0)
            return;
          uint result;
          // Counts of 32 or more in either direction give 0. A right shift works on the unsigned
          // value, so zeros fill from the left: -8 shifted by -1 becomes 2147483644.
          if (shift.Value >= 32 || shift.Value <= -32)
            result = 0U;
          else if (shift.Value > 0)
            result = (uint) number.Value << shift.Value;
          else
            result = (uint) number.Value >> -shift.Value;
          context.OperandStackProperty.Replace(new PsObjectValue((int) result));
          return;
        }
      }
      ErrorThrower.ThrowPsError(GrapeCity.Documents.PostScript.PsError.TypeCheck);
    }
    public static readonly BitShiftOperator BitShiftOperatorInstance = new BitShiftOperator();
  }
}
