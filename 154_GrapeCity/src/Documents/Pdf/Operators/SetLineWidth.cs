/*
 * Represents the "w" operator, which holds one float width written with WriteFloat. IsSame
 * compares widths exactly after the type check.
 */
using System.Numerics;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Layers;

namespace GrapeCity.Documents.Pdf.Operators
{
  internal class SetLineWidth : OperatorBase
  {
    public readonly float LineWidth;
    public SetLineWidth(float lineWidth)
      : base()
    {
      LineWidth = lineWidth;
    }

    public override string Name
    {
      get { return "w"; }
    }

    public override string Desc
    {
      get { return string.Format("Set Line Width to [{0}]", LineWidth); }
    }

    internal override void WriteOperands(ContentWriter dest)
    {
      dest.WriteFloat(LineWidth, -1);
    }

    public override bool IsSame(OperatorBase other)
    {
      // The cast cannot fail here because base.IsSame has already required the same runtime type.
      return base.IsSame(other) && LineWidth == ((SetLineWidth)other).LineWidth;
    }
  }
}
