/*
 * Holds the "Tr" text rendering mode as an enum that stays writable after construction, and writes
 * it back as its integer value.
 */
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Graphics;

namespace GrapeCity.Documents.Pdf.Operators
{
  internal class SetTextRenderingMode : OperatorBase
  {
    public TextRenderingMode TextRenderingMode;
    /// <summary>
    /// The int is cast without a range check, so any integer is stored and later written unchanged.
    /// </summary>
    public SetTextRenderingMode(int textRenderingMode) => this.TextRenderingMode = (TextRenderingMode)textRenderingMode;

    public override string Name => "Tr";

    public override string Desc => string.Format("Set Text Rendering Mode to [{0}]", (object)this.TextRenderingMode);

    internal override void WriteOperands(ContentWriter writer) => writer.WriteInt((int)this.TextRenderingMode);

    public override bool IsSame(OperatorBase other)
    {
      if (!base.IsSame(other))
        return false;
      return other is SetTextRenderingMode op && this.TextRenderingMode == op.TextRenderingMode;
    }
  }
}
