/*
 * Represents the PDF "cm" operator, which holds one Matrix3x2 operand and writes it through
 * ContentWriter.Write. It matches another operator only when both the runtime types and the
 * matrices are equal.
 */
using System.Numerics;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Layers;

namespace GrapeCity.Documents.Pdf.Operators
{
  //cm
  internal class ModifyTransformationMatrix : OperatorBase
  {
    public readonly Matrix3x2 Matrix;
    public ModifyTransformationMatrix(Matrix3x2 matrix)
      : base()
    {
      Matrix = matrix;
    }

    public override string Name
    {
      get { return "cm"; }
    }

    public override string Desc
    {
      get { return string.Format("Multiply current matrix by [{0}]", Matrix); }
    }

    internal override void WriteOperands(ContentWriter dest)
    {
      dest.Write(Matrix);
    }

    public override bool IsSame(OperatorBase other)
    {
      return base.IsSame(other) && Matrix == ((ModifyTransformationMatrix)other).Matrix;
    }
  }
}
