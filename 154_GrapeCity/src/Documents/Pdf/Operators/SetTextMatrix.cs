/*
 * Holds the "Tm" text matrix. The field is public and writable, so it can change after
 * construction, and the writer serializes the whole Matrix3x2.
 */
using GrapeCity.Documents.OpenType;
using System.Numerics;

namespace GrapeCity.Documents.Pdf.Operators
{
  internal class SetTextMatrix : OperatorBase
  {
    public Matrix3x2 Matrix;
    public SetTextMatrix(Matrix3x2 matrix) => this.Matrix = matrix;

    public override string Name => "Tm";

    public override string Desc => string.Format("Set text matrix to [{0}]", (object)this.Matrix);

    internal override void WriteOperands(ContentWriter writer) => writer.Write(this.Matrix);

    public override bool IsSame(OperatorBase other)
    {
      if (!base.IsSame(other))
        return false;
      // Matrix3x2 equality compares all six elements exactly.
      return other is SetTextMatrix op && this.Matrix == op.Matrix;
    }
  }
}
