/*
 * Holds one "m" operator that starts a new subpath at a fixed point; its operands are written x
 * then y and compared exactly in IsSame.
 */
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Pdf.Operators
{
  internal class MoveTo : OperatorBase
  {
    public readonly float X;
    public readonly float Y;
    public MoveTo(float x, float y)
    {
      this.X = x;
      this.Y = y;
    }

    public override string Name => "m";

    public override string Desc => string.Format("Begin a new subpath from [X={0}; Y={1}]", (object)this.X, (object)this.Y);

    internal override void WriteOperands(ContentWriter writer)
    {
      writer.WriteFloat(this.X);
      writer.WriteFloat(this.Y);
    }

    public override bool IsSame(OperatorBase other)
    {
      if (!base.IsSame(other))
        return false;
      // A NaN in either coordinate makes this false, even against an identical operator.
      return other is MoveTo op && (double)this.X == (double)op.X && (double)this.Y == (double)op.Y;
    }
  }
}
