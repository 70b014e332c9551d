/*
 * Holds a full "c" curve segment: both control points and the end point, all fixed at
 * construction. WriteOperands emits the six floats in PDF operand order, and IsSame requires the
 * base check, the same type and exact equality of all six coordinates.
 */
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Pdf.Operators
{
  internal class CubicBezierTo1 : OperatorBase
  {
    public readonly float X1;
    public readonly float Y1;
    public readonly float X2;
    public readonly float Y2;
    public readonly float X3;
    public readonly float Y3;
    public CubicBezierTo1(float x1, float y1, float x2, float y2, float x3, float y3)
    {
      this.X1 = x1;
      this.Y1 = y1;
      this.X2 = x2;
      this.Y2 = y2;
      this.X3 = x3;
      this.Y3 = y3;
    }

    public override string Name => "c";

    public override string Desc => string.Format("Append a cubic Bezier [P1={0}, {1}; P2={2}, {3}; P3={4}, {5}]", (object)this.X1, (object)this.Y1, (object)this.X2, (object)this.Y2, (object)this.X3, (object)this.Y3);

    /// <summary>
    /// The order is P1, P2, P3, with x before y; swapping any pair changes the curve a reader sees.
    /// </summary>
    internal override void WriteOperands(ContentWriter writer)
    {
      writer.WriteFloat(this.X1);
      writer.WriteFloat(this.Y1);
      writer.WriteFloat(this.X2);
      writer.WriteFloat(this.Y2);
      writer.WriteFloat(this.X3);
      writer.WriteFloat(this.Y3);
    }

    public override bool IsSame(OperatorBase other)
    {
      if (!base.IsSame(other))
        return false;
      // Casting to double does not loosen the float comparison: 0 and -0 compare equal, and NaN
      // never does.
      return other is CubicBezierTo1 op && (double)this.X1 == (double)op.X1 && (double)this.Y1 == (double)op.Y1 && (double)this.X2 == (double)op.X2 && (double)this.Y2 == (double)op.Y2 && (double)this.X3 == (double)op.X3 && (double)this.Y3 == (double)op.Y3;
    }
  }
}
