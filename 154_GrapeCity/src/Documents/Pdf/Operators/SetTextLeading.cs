/*
 * Holds the "TL" leading, the line spacing that T* and related operators use; it is written as one
 * float and compared exactly after the base check.
 */
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Pdf.Operators
{
  internal class SetTextLeading : OperatorBase
  {
    public readonly float TextLeading;
    public SetTextLeading(float textLeading) => this.TextLeading = textLeading;

    public override string Name => "TL";

    public override string Desc => string.Format("Set Text Leading to [{0}]", (object)this.TextLeading);

    internal override void WriteOperands(ContentWriter writer) => writer.WriteFloat(this.TextLeading);

    public override bool IsSame(OperatorBase other)
    {
      if (!base.IsSame(other))
        return false;
      return other is SetTextLeading op && (double)this.TextLeading == (double)op.TextLeading;
    }
  }
}
