/*
 * Holds the "i" flatness value, writes it as one float and compares it exactly in IsSame; no range
 * is enforced here, so any float, including a negative one, is stored.
 */
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Graphics;

namespace GrapeCity.Documents.Pdf.Operators
{
  internal class SetFlatnessTolerance : OperatorBase
  {
    public readonly float Flatness;
    public SetFlatnessTolerance(float flatness) => this.Flatness = flatness;

    public override string Name => "i";

    public override string Desc => string.Format("Set Flatness Tolerance to [{0}]", (object)this.Flatness);

    internal override void WriteOperands(ContentWriter writer) => writer.WriteFloat(this.Flatness);

    public override bool IsSame(OperatorBase other)
    {
      if (!base.IsSame(other))
        return false;
      return other is SetFlatnessTolerance op && (double)this.Flatness == (double)op.Flatness;
    }
  }
}
