/*
 * Represents an SVG line built from x1, y1, x2 and y2 length attributes added to the
 * geometry-element factory table. Each coordinate has a nullable public property, where null
 * removes the attribute. Each also has an internal getter that returns zero when the attribute is
 * missing. GetPathData uses those getters, so an incomplete line still yields a two-point path.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Svg
{
  internal class SvgLineElement : SvgGeometryElement
  {
    /// <summary>
    /// Shared by all line instances and filled once by the static constructor with the base
    /// geometry attributes plus the four coordinates.
    /// </summary>
    private static readonly Dictionary<string, Func<SvgAttribute>> g_attrFactories;

    public const string SvgName = "line";

    static SvgLineElement()
    {
      g_attrFactories = CreateAttributes();
    }

    internal override void ReadAttributes(XmlReader reader, GcSvgDocument doc)
    {
      ReadAttributes(reader, doc, g_attrFactories);
    }
    internal override void WriteAttributes()
    {
      WriteAttributes(g_attrFactories);
    }
    internal override SvgElement Clone()
    {
      return CloneTo(new SvgLineElement());
    }

    public SvgLineElement()
      : base(SvgElementType.Line)
    {
    }

    public override string ElementName => SvgName;

    internal static new Dictionary<string, Func<SvgAttribute>> CreateAttributes()
    {
      var attrFactories = SvgGeometryElement.CreateAttributes();
      SetAttr(attrFactories, SvgAttributeType.X1);
      SetAttr(attrFactories, SvgAttributeType.Y1);
      SetAttr(attrFactories, SvgAttributeType.X2);
      SetAttr(attrFactories, SvgAttributeType.Y2);

      return attrFactories;
    }

    /// <summary>
    /// Null clears the attribute; any other value is written through CreateAttr. NotifyChange
    /// follows in both cases. The getter returns null when the attribute is absent, and the other
    /// three coordinates behave the same way.
    /// </summary>
    public SvgLength? X1
    {
      get
      {
        var value = GetAttr(SvgAttributeType.X1) as SvgLengthAttribute;
        return value?.Length;
      }
      set
      {
        if (!value.HasValue)
        {
          ClearAttr(SvgAttributeType.X1);
        }
        else
        {
          var attr = CreateAttr(SvgAttributeType.X1) as SvgLengthAttribute;
          attr.Length = value.Value;
        }
        NotifyChange();
      }
    }
    /// <summary>
    /// Returns the x1 length, or SvgLength.Zero when x1 is absent. The new modifier hides the
    /// inherited member of this name, so only calls made through this type reach this version.
    /// </summary>
    internal new SvgLength GetPathLength()
    {
      var attr = GetAttr(SvgAttributeType.X1);
      var length = attr as SvgLengthAttribute;
      if (length != null)
        return length.Length;
      return SvgLength.Zero;
    }
    public SvgLength? Y1
    {
      get
      {
        var value = GetAttr(SvgAttributeType.Y1) as SvgLengthAttribute;
        return value?.Length;
      }
      set
      {
        if (!value.HasValue)
        {
          ClearAttr(SvgAttributeType.Y1);
        }
        else
        {
          var attr = CreateAttr(SvgAttributeType.Y1) as SvgLengthAttribute;
          attr.Length = value.Value;
        }
        NotifyChange();
      }
    }
    /// <summary>
    /// Same fallback for y1: a missing attribute gives zero rather than null.
    /// </summary>
    internal SvgLength GetY1()
    {
      var attr = GetAttr(SvgAttributeType.Y1);
      var length = attr as SvgLengthAttribute;
      if (length != null)
        return length.Length;
      return SvgLength.Zero;
    }
    public SvgLength? X2
    {
      get
      {
        var value = GetAttr(SvgAttributeType.X2) as SvgLengthAttribute;
        return value?.Length;
      }
      set
      {
        if (!value.HasValue)
        {
          ClearAttr(SvgAttributeType.X2);
        }
        else
        {
          var attr = CreateAttr(SvgAttributeType.X2) as SvgLengthAttribute;
          attr.Length = value.Value;
        }
        NotifyChange();
      }
    }
    /// <summary>
    /// Same fallback for x2, so the end point never lacks a horizontal value.
    /// </summary>
    internal SvgLength GetX2()
    {
      var attr = GetAttr(SvgAttributeType.X2);
      var length = attr as SvgLengthAttribute;
      if (length != null)
        return length.Length;
      return SvgLength.Zero;
    }
    public SvgLength? Y2
    {
      get
      {
        var value = GetAttr(SvgAttributeType.Y2) as SvgLengthAttribute;
        return value?.Length;
      }
      set
      {
        if (!value.HasValue)
        {
          ClearAttr(SvgAttributeType.Y2);
        }
        else
        {
          var attr = CreateAttr(SvgAttributeType.Y2) as SvgLengthAttribute;
          attr.Length = value.Value;
        }
        NotifyChange();
      }
    }
    internal SvgLength GetY2()
    {
      var attr = GetAttr(SvgAttributeType.Y2);
      var length = attr as SvgLengthAttribute;
      if (length != null)
        return length.Length;
      return SvgLength.Zero;
    }

    /// <summary>
    /// Each coordinate is converted with ToMm100 against the context c, passing X for horizontal
    /// and Y for vertical values. The result is a move-to at (x1, y1) followed by a line-to at (x2,
    /// y2). Example: a line with only x2 set to 10 starts at the origin, because the missing values
    /// become zero.
    /// </summary>
    internal override SvgPathData GetPathData(ISvgElement c, bool clonePoints)
    {
      float x1 = GetPathLength().ToMm100(c, SvgPaintType2.X);
      float y1 = GetY1().ToMm100(c, SvgPaintType2.Y);

      float x2 = GetX2().ToMm100(c, SvgPaintType2.X);
      float y2 = GetY2().ToMm100(c, SvgPaintType2.Y);

      SvgPathBuilder path = new SvgPathBuilder();

      path.AddMoveTo(false, x1, y1);
      path.AddLineTo(false, x2, y2);

      return path.ToPathData();
    }
  }
}
