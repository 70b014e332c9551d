/*
 * Holds the "Tw" word spacing as a fixed float and writes it as the only operand. It counts as the
 * same only when the base check passes and the values are exactly equal.
 */
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Pdf.Operators
{
  internal class SetWordSpacing : OperatorBase
  {
    public readonly float WordSpacing;
    public SetWordSpacing(float wordSpacing) => this.WordSpacing = wordSpacing;

    public override string Name => "Tw";

    public override string Desc => string.Format("Set Word Spacing to [{0}]", (object)this.WordSpacing);

    internal override void WriteOperands(ContentWriter writer) => writer.WriteFloat(this.WordSpacing);

    public override bool IsSame(OperatorBase other)
    {
      if (!base.IsSame(other))
        return false;
      return other is SetWordSpacing op && (double)this.WordSpacing == (double)op.WordSpacing;
    }
  }
}
