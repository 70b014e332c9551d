/*
 * Holds the "Tz" horizontal scaling, which PDF reads as a percentage with 100 as normal width; it
 * is written as one float and compared exactly.
 */
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Pdf.Operators
{
  internal class SetTextHorizontalScaling : OperatorBase
  {
    public readonly float Scale;
    public SetTextHorizontalScaling(float scale) => this.Scale = scale;

    public override string Name => "Tz";

    public override string Desc => string.Format("Set Text Horizontal Scaling to [{0}]", (object)this.Scale);

    internal override void WriteOperands(ContentWriter writer) => writer.WriteFloat(this.Scale);

    public override bool IsSame(OperatorBase other)
    {
      if (!base.IsSame(other))
        return false;
      return other is SetTextHorizontalScaling op && (double)this.Scale == (double)op.Scale;
    }
  }
}
