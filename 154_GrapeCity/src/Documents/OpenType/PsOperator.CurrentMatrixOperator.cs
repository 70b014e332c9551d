/*
 * Implements currentmatrix: the array on top receives the current transformation matrix in its
 * first six slots and stays on the stack as the result.
 */
namespace GrapeCity.Documents.OpenType
{
  internal class CurrentMatrixOperator : OperatorObject
  {
    private CurrentMatrixOperator () : base (GrapeCity.Documents.PostScript.PsOperatorType.CurrentMatrix, "currentmatrix"){ }
    public override void Execute (PostScriptContext context) {
      PsObjectValue top = context.OperandStackProperty.Peek();
      ArrayObject array = top.Value as ArrayObject;
      if (array != null) {
        // Arrays shorter than six elements raise RangeCheck before anything is written.
        if (array.Type < 6)
          ErrorThrower.ThrowPsError(GrapeCity.Documents.PostScript.PsError.RangeCheck);
        System.Numerics.Matrix3x2 matrix = context.CurrentMatrixProperty;
        PsObjectValue[] elements = array.Elements;
        int offset = array.Offset;
        // The order M11 M12 M21 M22 M31 M32 matches what concat and concatmatrix read, so an
        // identity matrix writes [1 0 0 1 0 0].
        elements[offset] = new PsObjectValue(matrix.M11);
        elements[offset + 1] = new PsObjectValue(matrix.M12);
        elements[offset + 2] = new PsObjectValue(matrix.M21);
        elements[offset + 3] = new PsObjectValue(matrix.M22);
        elements[offset + 4] = new PsObjectValue(matrix.M31);
        elements[offset + 5] = new PsObjectValue(matrix.M32);
      } else
        ErrorThrower.ThrowPsError(GrapeCity.Documents.PostScript.PsError.TypeCheck);
    }
    public static readonly CurrentMatrixOperator CurrentMatrixOperatorInstance = new CurrentMatrixOperator();
  }
}
