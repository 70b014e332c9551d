/*
 * Holds the "M" miter limit as one fixed float and writes it as the only operand. After the base
 * check, it matches another SetMiterLimit only on exact float equality.
 */
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Pdf.Operators
{
  internal class SetMiterLimit : OperatorBase
  {
    public readonly float MiterLimit;
    public SetMiterLimit(float miterLimit) => this.MiterLimit = miterLimit;

    public override string Name => "M";

    public override string Desc => string.Format("Set Miter Limit to [{0}]", (object)this.MiterLimit);

    internal override void WriteOperands(ContentWriter writer) => writer.WriteFloat(this.MiterLimit);

    public override bool IsSame(OperatorBase other)
    {
      if (!base.IsSame(other))
        return false;
      return (other is SetMiterLimit op && (double)this.MiterLimit == (double)op.MiterLimit);
    }
  }
}
