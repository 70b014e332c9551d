/*
 * Holds a "Td" text-position offset; PDF applies Tx and Ty relative to the start of the current
 * line, and this class only stores, writes and compares the pair.
 */
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Pdf.Operators
{
  internal class MoveToNextLine : OperatorBase
  {
    public readonly float Tx;
    public readonly float Ty;
    public MoveToNextLine(float tx, float ty)
    {
      this.Tx = tx;
      this.Ty = ty;
    }

    public override string Name => "Td";

    public override string Desc => string.Format("Move text position to [Tx={0}; Ty={1}]", (object)this.Tx, (object)this.Ty);

    /// <summary>
    /// Tx precedes Ty, matching the PDF operand order.
    /// </summary>
    internal override void WriteOperands(ContentWriter writer)
    {
      writer.WriteFloat(this.Tx);
      writer.WriteFloat(this.Ty);
    }

    public override bool IsSame(OperatorBase other)
    {
      if (!base.IsSame(other))
        return false;
      return other is MoveToNextLine op && (double)this.Tx == (double)op.Tx && (double)this.Ty == (double)op.Ty;
    }
  }
}
