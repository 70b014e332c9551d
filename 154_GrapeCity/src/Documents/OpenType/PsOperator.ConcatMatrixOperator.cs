/*
 * Implements concatmatrix: pops three arrays, builds a Matrix3x2 from the first six elements of
 * the lower two, multiplies them and writes the product into the top array, which is pushed back
 * as the result. Arrays hold matrices in the order M11 M12 M21 M22 M31 M32, the same order
 * currentmatrix writes.
 */
namespace GrapeCity.Documents.OpenType
{
  internal class ConcatMatrixOperator : OperatorObject
  {
    private ConcatMatrixOperator () : base (GrapeCity.Documents.PostScript.PsOperatorType.ConcatMatrix, "concatmatrix"){ }
    public override void Execute (PostScriptContext context) {
      PsObjectValue result;
      PsObjectValue second;
      PsObjectValue first;
      context.OperandStackProperty.Pop3(out result, out second, out first);
      ArrayObject firstArray = first.Value as ArrayObject;
      if (firstArray != null) {
        ArrayObject secondArray = second.Value as ArrayObject;
        if (secondArray != null) {
          ArrayObject resultArray = result.Value as ArrayObject;
          if (resultArray != null) {
            // Each array needs at least six elements; any beyond the sixth are ignored.
            if (firstArray.Type < 6 || secondArray.Type < 6 || resultArray.Type < 6)
              ErrorThrower.ThrowPsError(GrapeCity.Documents.PostScript.PsError.RangeCheck);
            PsObjectValue[] elements = firstArray.Elements;
            int offset = firstArray.Offset;
            System.Numerics.Matrix3x2 firstMatrix = new System.Numerics.Matrix3x2(elements[offset].GetNumber(), elements[offset + 1].GetNumber(), elements[offset + 2].GetNumber(), elements[offset + 3].GetNumber(), elements[offset + 4].GetNumber(), elements[offset + 5].GetNumber());
            elements = secondArray.Elements;
            offset = secondArray.Offset;
            System.Numerics.Matrix3x2 secondMatrix = new System.Numerics.Matrix3x2(elements[offset].GetNumber(), elements[offset + 1].GetNumber(), elements[offset + 2].GetNumber(), elements[offset + 3].GetNumber(), elements[offset + 4].GetNumber(), elements[offset + 5].GetNumber());
            // Multiply(first, second) applies first, then second, to a row vector. Scale [2 0 0 2
            // 0 0] times translate [1 0 0 1 10 5] gives [2 0 0 2 10 5], so the translation is not
            // scaled.
            System.Numerics.Matrix3x2 product = System.Numerics.Matrix3x2.Multiply(firstMatrix, secondMatrix);
            elements = resultArray.Elements;
            offset = resultArray.Offset;
            elements[offset] = new PsObjectValue(product.M11);
            elements[offset + 1] = new PsObjectValue(product.M12);
            elements[offset + 2] = new PsObjectValue(product.M21);
            elements[offset + 3] = new PsObjectValue(product.M22);
            elements[offset + 4] = new PsObjectValue(product.M31);
            elements[offset + 5] = new PsObjectValue(product.M32);
            context.OperandStackProperty.Push(result);
            return;
          }
        }
      }
      // Reached when any of the three operands is not an array; by then all three have already
      // been popped.
      ErrorThrower.ThrowPsError(GrapeCity.Documents.PostScript.PsError.TypeCheck);
    }
    public static readonly ConcatMatrixOperator ConcatMatrixOperatorInstance = new ConcatMatrixOperator();
  }
}
