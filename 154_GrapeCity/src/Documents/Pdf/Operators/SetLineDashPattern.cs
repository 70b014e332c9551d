/*
 * Holds the "d" dash settings: a phase plus a pattern array kept by reference, so later changes to
 * the caller's array show up in this operator.
 */
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Graphics;

namespace GrapeCity.Documents.Pdf.Operators
{
  internal class SetLineDashPattern : OperatorBase
  {
    public readonly float DashPhase;
    public readonly float[] DashPattern;
    public SetLineDashPattern(float dashPhase, float[] dashPattern)
    {
      this.DashPhase = dashPhase;
      this.DashPattern = dashPattern;
    }

    public override string Name => "d";

    public override string Desc => string.Format("Set Line Dash Pattern to [Phase={0}; Pattern=[{1}]]", (object)this.DashPhase, (object)BitFlags.FormatArray(this.DashPattern));

    internal override void WriteOperands(ContentWriter writer)
    {
      // The array comes before the phase, as PDF expects: for example [3 2] then 0.
      writer.WriteFloatArray(this.DashPattern);
      writer.WriteFloat(this.DashPhase);
    }

    public override bool IsSame(OperatorBase other)
    {
      if (!base.IsSame(other))
        return false;
      // The phase is compared exactly, and array equality is delegated to BitFlags.ArraysEqual.
      return other is SetLineDashPattern op && (double)this.DashPhase == (double)op.DashPhase && BitFlags.ArraysEqual<float>(this.DashPattern, op.DashPattern);
    }
  }
}
