/*
 * Holds the "ri" rendering intent. The enum member's own name text is written as the PDF name
 * operand, so renaming a member changes the output.
 */
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Graphics;

namespace GrapeCity.Documents.Pdf.Operators
{
  internal class SetRenderingIntent : OperatorBase
  {
    public readonly RenderingIntent Intent;
    public SetRenderingIntent(RenderingIntent intent) => this.Intent = intent;

    public override string Name => "ri";

    public override string Desc => string.Format("Set Rendering Intent to [{0}]", (object)this.Intent);

    internal override void WriteOperands(ContentWriter writer) => writer.WriteName(this.Intent.ToString());

    public override bool IsSame(OperatorBase other)
    {
      if (!base.IsSame(other))
        return false;
      // Compared as enum values, not as written names.
      return other is SetRenderingIntent op && this.Intent == op.Intent;
    }
  }
}
