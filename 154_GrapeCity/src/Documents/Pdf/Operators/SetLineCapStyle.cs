/*
 * Represents the "J" operator, which stores a LineCapStyle and writes it as an integer. IsSame
 * compares cap styles after the type check.
 */
using System;
using System.Numerics;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Layers;

namespace GrapeCity.Documents.Pdf.Operators
{
  //J
  internal class SetLineCapStyle : OperatorBase
  {
    public readonly LineCapStyle LineCap;

    public SetLineCapStyle(LineCapStyle lineCap)
      : base()
    {
      LineCap = lineCap;
    }

    public SetLineCapStyle(int lineCap)
      : base()
    {
      // Only 0, 1 and 2 are accepted, the three PDF cap styles: butt, round and projecting square.
      // For example, 3 throws ArgumentException.
      if (lineCap < 0 || lineCap > 2)
        throw new ArgumentException();

      LineCap = (LineCapStyle)lineCap;
    }

    public override string Name
    {
      get { return "J"; }
    }

    public override string Desc
    {
      get { return string.Format("Set Line Cap Style to [{0}]", LineCap); }
    }

    internal override void WriteOperands(ContentWriter dest)
    {
      dest.WriteInt((int)LineCap);
    }

    public override bool IsSame(OperatorBase other)
    {
      if (base.IsSame(other))
      {
        var d = other as SetLineCapStyle;
        if (d != null)
        {
          return LineCap == d.LineCap;
        }
      }
      return false;
    }
  }
}
