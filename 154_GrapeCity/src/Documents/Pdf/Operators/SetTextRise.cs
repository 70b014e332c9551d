/*
 * Holds the "Ts" text rise, the baseline offset for the text that follows; it is written as one
 * float and compared exactly, so 0 and -0 still match.
 */
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Pdf.Operators
{
  internal class SetTextRise : OperatorBase
  {
    public readonly float TextRise;
    public SetTextRise(float textRise) => this.TextRise = textRise;

    public override string Name => "Ts";

    public override string Desc => string.Format("Set Text Rise to [{0}]", (object)this.TextRise);

    internal override void WriteOperands(ContentWriter writer) => writer.WriteFloat(this.TextRise);

    public override bool IsSame(OperatorBase other)
    {
      if (!base.IsSame(other))
        return false;
      return other is SetTextRise op && (double)this.TextRise == (double)op.TextRise;
    }
  }
}
