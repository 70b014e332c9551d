/*
 * Holds one "re" operator as a fixed rectangle, writes it through the content writer, and compares
 * it with another by the base check plus exact equality of all four coordinates.
 */
using GrapeCity.Documents.OpenType;
using System.Drawing;

namespace GrapeCity.Documents.Pdf.Operators
{
  internal class AddRect : OperatorBase
  {
    public readonly RectangleF Rect;
    public AddRect(RectangleF rect) => this.Rect = rect;

    public override string Name => "re";

    public override string Desc => string.Format("Append a rectangle [{0}]", (object)this.Rect);

    internal override void WriteOperands(ContentWriter writer) => writer.WriteRect(this.Rect);

    public override bool IsSame(OperatorBase other)
    {
      if (!base.IsSame(other))
        return false;
      // No tolerance is applied, and a NaN coordinate makes the operator unequal even to itself.
      return other is AddRect op && (double)this.Rect.X == (double)op.Rect.X && (double)this.Rect.Y == (double)op.Rect.Y && (double)this.Rect.Width == (double)op.Rect.Width && (double)this.Rect.Height == (double)op.Rect.Height;
    }
  }
}
