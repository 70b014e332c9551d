/*
 * Holds the "j" line-join style, built either from the enum or from a raw integer, and writes it
 * back as that integer.
 */
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Graphics;
using System;

namespace GrapeCity.Documents.Pdf.Operators
{
  internal class SetLineJoinStyle : OperatorBase
  {
    public readonly LineJoinStyle LineJoin;
    public SetLineJoinStyle(LineJoinStyle lineJoin)
    {
      this.LineJoin = lineJoin;
    }

    public SetLineJoinStyle(int lineJoin)
    {
      // Only 0, 1 and 2 pass; for example, 3 or -1 throws ArgumentException, whereas the enum
      // constructor accepts any value without a check.
      if (lineJoin < 0 || lineJoin > 2)
        throw new System.ArgumentException();
      this.LineJoin = (LineJoinStyle)lineJoin;
    }

    public override string Name => "j";

    public override string Desc => string.Format("Set Line Join Style to [{0}]", (object)this.LineJoin);

    internal override void WriteOperands(ContentWriter writer) => writer.WriteInt((int)this.LineJoin);

    public override bool IsSame(OperatorBase other)
    {
      if (!base.IsSame(other))
        return false;
      return (other is SetLineJoinStyle op && this.LineJoin == op.LineJoin);
    }
  }
}
