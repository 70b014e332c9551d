/*
 * Holds a "TD" offset, which in PDF also sets the leading to -Ty; it mirrors the Td class and has
 * the same Desc text, so only Name tells them apart.
 */
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Pdf.Operators
{
  internal class MoveToNextLineUpdateLeading : OperatorBase
  {
    public readonly float Tx;
    public readonly float Ty;
    public MoveToNextLineUpdateLeading(float tx, float ty)
    {
      this.Tx = tx;
      this.Ty = ty;
    }

    public override string Name => "TD";

    public override string Desc => string.Format("Move text position to [Tx={0}; Ty={1}]", (object)this.Tx, (object)this.Ty);

    internal override void WriteOperands(ContentWriter writer)
    {
      writer.WriteFloat(this.Tx);
      writer.WriteFloat(this.Ty);
    }

    public override bool IsSame(OperatorBase other)
    {
      if (!base.IsSame(other))
        return false;
      // A Td operator with equal Tx and Ty is not the same, because the type test fails.
      return other is MoveToNextLineUpdateLeading op && (double)this.Tx == (double)op.Tx && (double)this.Ty == (double)op.Ty;
    }
  }
}
