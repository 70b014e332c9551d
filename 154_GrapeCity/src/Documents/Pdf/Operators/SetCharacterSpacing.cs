/*
 * Holds the "Tc" character-spacing value as a fixed float and writes it as the single operand. Two
 * instances are the same only when the base check passes and the floats are exactly equal.
 */
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Pdf.Operators
{
  internal class SetCharacterSpacing : OperatorBase
  {
    public readonly float CharacterSpacing;
    public SetCharacterSpacing(float characterSpacing) => this.CharacterSpacing = characterSpacing;

    public override string Name => "Tc";

    public override string Desc => string.Format("Set Character Spacing to [{0}]", (object)this.CharacterSpacing);

    internal override void WriteOperands(ContentWriter writer) => writer.WriteFloat(this.CharacterSpacing);

    public override bool IsSame(OperatorBase other)
    {
      if (!base.IsSame(other))
        return false;
      return other is SetCharacterSpacing op && (double)this.CharacterSpacing == (double)op.CharacterSpacing;
    }
  }
}
