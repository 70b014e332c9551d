/*
 * Implements concat: pops a six-element matrix array and combines it with the current
 * transformation matrix.
 */
namespace GrapeCity.Documents.OpenType
{
  internal class ConcatOperator : OperatorObject
  {
    private ConcatOperator () : base (GrapeCity.Documents.PostScript.PsOperatorType.Concat, "concat"){ }
    public override void Execute (PostScriptContext context) {
      PsObjectValue top = context.OperandStackProperty.Pop();
      ArrayObject array = top.Value as ArrayObject;
      if (array != null) {
        if (array.Type < 6)
          ErrorThrower.ThrowPsError(GrapeCity.Documents.PostScript.PsError.RangeCheck);
        PsObjectValue[] elements = array.Elements;
        int offset = array.Offset;
        System.Numerics.Matrix3x2 matrix = new System.Numerics.Matrix3x2(elements[offset].GetNumber(), elements[offset + 1].GetNumber(), elements[offset + 2].GetNumber(), elements[offset + 3].GetNumber(), elements[offset + 4].GetNumber(), elements[offset + 5].GetNumber());
        // The popped matrix goes on the left, so it acts on user coordinates before the existing
        // matrix. With a current scale of 2 and a popped x translation of 10, the user origin maps
        // to (20, 0), not (10, 0).
        context.CurrentMatrixProperty = System.Numerics.Matrix3x2.Multiply(matrix, context.CurrentMatrixProperty);
      } else
        ErrorThrower.ThrowPsError(GrapeCity.Documents.PostScript.PsError.TypeCheck);
    }
    public static readonly ConcatOperator ConcatOperatorInstance = new ConcatOperator();
  }
}
