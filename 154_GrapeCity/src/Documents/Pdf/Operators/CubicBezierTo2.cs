/*
 * Holds a "v" curve segment, where PDF takes the first control point from the current point, so
 * only P2 and P3 are stored and written.
 */
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Pdf.Operators
{
  internal class CubicBezierTo2 : OperatorBase
  {
    public readonly float X2;
    public readonly float Y2;
    public readonly float X3;
    public readonly float Y3;
    public CubicBezierTo2(float x2, float y2, float x3, float y3)
    {
      this.X2 = x2;
      this.Y2 = y2;
      this.X3 = x3;
      this.Y3 = y3;
    }

    public override string Name => "v";

    public override string Desc => string.Format("Append a cubic Bezier [P2={0}, {1}; P3={2}, {3}]", (object)this.X2, (object)this.Y2, (object)this.X3, (object)this.Y3);

    /// <summary>
    /// Writes x2 y2 x3 y3; the reader supplies the absent P1 from the current point.
    /// </summary>
    internal override void WriteOperands(ContentWriter writer)
    {
      writer.WriteFloat(this.X2);
      writer.WriteFloat(this.Y2);
      writer.WriteFloat(this.X3);
      writer.WriteFloat(this.Y3);
    }

    public override bool IsSame(OperatorBase other)
    {
      if (!base.IsSame(other))
        return false;
      // A CubicBezierTo1 with matching P2 and P3 is not the same, because the type test fails.
      return other is CubicBezierTo2 op && (double)this.X2 == (double)op.X2 && (double)this.Y2 == (double)op.Y2 && (double)this.X3 == (double)op.X3 && (double)this.Y3 == (double)op.Y3;
    }
  }
}
