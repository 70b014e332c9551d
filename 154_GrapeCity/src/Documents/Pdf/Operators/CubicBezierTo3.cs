/*
 * Holds a "y" curve segment, where PDF uses the end point P3 as the second control point, so only
 * P1 and P3 are stored.
 */
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Pdf.Operators
{
  internal class CubicBezierTo3 : OperatorBase
  {
    public readonly float X1;
    public readonly float Y1;
    public readonly float X3;
    public readonly float Y3;
    public CubicBezierTo3(float x1, float y1, float x3, float y3)
    {
      this.X1 = x1;
      this.Y1 = y1;
      this.X3 = x3;
      this.Y3 = y3;
    }

    public override string Name => "y";

    public override string Desc => string.Format("Append a cubic Bezier [P1={0}, {1}; P3={2}, {3}]", (object)this.X1, (object)this.Y1, (object)this.X3, (object)this.Y3);

    /// <summary>
    /// The operand order is x1 y1 x3 y3: the same count as "v", but with a different meaning.
    /// </summary>
    internal override void WriteOperands(ContentWriter writer)
    {
      writer.WriteFloat(this.X1);
      writer.WriteFloat(this.Y1);
      writer.WriteFloat(this.X3);
      writer.WriteFloat(this.Y3);
    }

    public override bool IsSame(OperatorBase other)
    {
      if (!base.IsSame(other))
        return false;
      // No tolerance is applied, so coordinates that differ only in the last float bit are not the
      // same.
      return other is CubicBezierTo3 op && (double)this.X1 == (double)op.X1 && (double)this.Y1 == (double)op.Y1 && (double)this.X3 == (double)op.X3 && (double)this.Y3 == (double)op.Y3;
    }
  }
}
