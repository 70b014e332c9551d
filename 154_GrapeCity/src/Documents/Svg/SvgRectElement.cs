/*
 * Represents an SVG rect with position, size, minimum and maximum size, and corner radius
 * attributes. Each is exposed as a nullable property, where null clears the attribute. Internal
 * getters supply defaults: zero for position, size and minimums, and Auto for maximums and radii,
 * where Auto means no limit or not given. GetPathData clamps the size to the limits and fills in a
 * missing radius from the other one. It then emits a clockwise outline with square or elliptical
 * corners.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Svg
{
  internal class SvgRectElement : SvgGeometryElement
  {
    /// <summary>
    /// One table per type, built by the static constructor and used for every read and write of
    /// rect attributes.
    /// </summary>
    private static readonly Dictionary<string, Func<SvgAttribute>> g_attrFactories;

    public const string SvgName = "rect";

    static SvgRectElement()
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
      return CloneTo(new SvgRectElement());
    }

    public SvgRectElement()
      : base(SvgElementType.Rectangle)
    {
    }

    public override string ElementName => SvgName;

    internal static new Dictionary<string, Func<SvgAttribute>> CreateAttributes()
    {
      var attrFactories = SvgGeometryElement.CreateAttributes();
      SetAttr(attrFactories, SvgAttributeType.X);
      SetAttr(attrFactories, SvgAttributeType.Y);
      SetAttr(attrFactories, SvgAttributeType.Width);
      SetAttr(attrFactories, SvgAttributeType.Height);
      SetAttr(attrFactories, SvgAttributeType.MinWidth);
      SetAttr(attrFactories, SvgAttributeType.MaxWidth);
      SetAttr(attrFactories, SvgAttributeType.MinHeight);
      SetAttr(attrFactories, SvgAttributeType.MaxHeight);
      SetAttr(attrFactories, SvgAttributeType.RadiusX);
      SetAttr(attrFactories, SvgAttributeType.RadiusY);

      return attrFactories;
    }

    /// <summary>
    /// Null clears x; other values go through CreateAttr, and NotifyChange follows either way. The
    /// other length properties below follow the same pattern.
    /// </summary>
    public SvgLength? X
    {
      get
      {
        var value = GetAttr(SvgAttributeType.X) as SvgLengthAttribute;
        return value?.Length;
      }
      set
      {
        if (!value.HasValue)
        {
          ClearAttr(SvgAttributeType.X);
        }
        else
        {
          var attr = CreateAttr(SvgAttributeType.X) as SvgLengthAttribute;
          attr.Length = value.Value;
        }
        NotifyChange();
      }
    }

    /// <summary>
    /// Returns x, or zero when it is missing. The new modifier hides the inherited member of this
    /// name, so only calls made through this type reach it.
    /// </summary>
    internal new SvgLength GetPathLength()
    {
      var attr = GetAttr(SvgAttributeType.X);
      var length = attr as SvgLengthAttribute;
      if (length != null)
        return length.Length;
      return SvgLength.Zero;
    }

    public SvgLength? Y
    {
      get
      {
        var value = GetAttr(SvgAttributeType.Y) as SvgLengthAttribute;
        return value?.Length;
      }
      set
      {
        if (!value.HasValue)
        {
          ClearAttr(SvgAttributeType.Y);
        }
        else
        {
          var attr = CreateAttr(SvgAttributeType.Y) as SvgLengthAttribute;
          attr.Length = value.Value;
        }
        NotifyChange();
      }
    }

    internal SvgLength GetY()
    {
      var attr = GetAttr(SvgAttributeType.Y);
      var length = attr as SvgLengthAttribute;
      if (length != null)
        return length.Length;
      return SvgLength.Zero;
    }

    public SvgLength? Width
    {
      get
      {
        var value = GetAttr(SvgAttributeType.Width) as SvgLengthAttribute;
        return value?.Length;
      }
      set
      {
        if (!value.HasValue)
        {
          ClearAttr(SvgAttributeType.Width);
        }
        else
        {
          var attr = CreateAttr(SvgAttributeType.Width) as SvgLengthAttribute;
          attr.Length = value.Value;
        }
        NotifyChange();
      }
    }

    /// <summary>
    /// A missing or Auto width both count as zero, so the path code never has to convert an Auto
    /// width.
    /// </summary>
    internal SvgLength GetWidth()
    {
      var attr = GetAttr(SvgAttributeType.Width);
      var length = attr as SvgLengthAttribute;
      if (length != null)
      {
        if (length.Length.Units != SvgLengthUnits.Auto)
        {
          return length.Length;
        }
      }
      return SvgLength.Zero;
    }

    public SvgLength? Height
    {
      get
      {
        var value = GetAttr(SvgAttributeType.Height) as SvgLengthAttribute;
        return value?.Length;
      }
      set
      {
        if (!value.HasValue)
        {
          ClearAttr(SvgAttributeType.Height);
        }
        else
        {
          var attr = CreateAttr(SvgAttributeType.Height) as SvgLengthAttribute;
          attr.Length = value.Value;
        }
        NotifyChange();
      }
    }

    /// <summary>
    /// Same rule as GetWidth: a missing or Auto height becomes zero.
    /// </summary>
    internal SvgLength GetHeight()
    {
      var attr = GetAttr(SvgAttributeType.Height);
      var length = attr as SvgLengthAttribute;
      if (length != null)
      {
        if (length.Length.Units != SvgLengthUnits.Auto)
        {
          return length.Length;
        }
      }
      return SvgLength.Zero;
    }

    public SvgLength? MinWidth
    {
      get
      {
        var value = GetAttr(SvgAttributeType.MinWidth) as SvgLengthAttribute;
        return value?.Length;
      }
      set
      {
        if (!value.HasValue)
        {
          ClearAttr(SvgAttributeType.MinWidth);
        }
        else
        {
          var attr = CreateAttr(SvgAttributeType.MinWidth) as SvgLengthAttribute;
          attr.Length = value.Value;
        }
        NotifyChange();
      }
    }

    internal SvgLength GetMinWidth()
    {
      var attr = GetAttr(SvgAttributeType.MinWidth);
      var length = attr as SvgLengthAttribute;
      if (length != null)
      {
        return length.Length;
      }
      return SvgLength.Zero;
    }

    public SvgLength? MaxWidth
    {
      get
      {
        var value = GetAttr(SvgAttributeType.MaxWidth) as SvgLengthAttribute;
        return value?.Length;
      }
      set
      {
        if (!value.HasValue)
        {
          ClearAttr(SvgAttributeType.MaxWidth);
        }
        else
        {
          var attr = CreateAttr(SvgAttributeType.MaxWidth) as SvgLengthAttribute;
          attr.Length = value.Value;
        }
        NotifyChange();
      }
    }

    /// <summary>
    /// A missing max width returns Auto, which GetPathData reads as no upper limit. A missing
    /// minimum returns zero instead, which never raises a non-negative width.
    /// </summary>
    internal SvgLength GetMaxWidth()
    {
      var attr = GetAttr(SvgAttributeType.MaxWidth);
      var length = attr as SvgLengthAttribute;
      if (length != null)
      {
        return length.Length;
      }
      return SvgLength.Auto;
    }

    public SvgLength? MinHeight
    {
      get
      {
        var value = GetAttr(SvgAttributeType.MinHeight) as SvgLengthAttribute;
        return value?.Length;
      }
      set
      {
        if (!value.HasValue)
        {
          ClearAttr(SvgAttributeType.MinHeight);
        }
        else
        {
          var attr = CreateAttr(SvgAttributeType.MinHeight) as SvgLengthAttribute;
          attr.Length = value.Value;
        }
        NotifyChange();
      }
    }

    internal SvgLength GetMinHeight()
    {
      var attr = GetAttr(SvgAttributeType.MinHeight);
      var length = attr as SvgLengthAttribute;
      if (length != null)
      {
        return length.Length;
      }
      return SvgLength.Zero;
    }

    public SvgLength? MaxHeight
    {
      get
      {
        var value = GetAttr(SvgAttributeType.MaxHeight) as SvgLengthAttribute;
        return value?.Length;
      }
      set
      {
        if (!value.HasValue)
        {
          ClearAttr(SvgAttributeType.MaxHeight);
        }
        else
        {
          var attr = CreateAttr(SvgAttributeType.MaxHeight) as SvgLengthAttribute;
          attr.Length = value.Value;
        }
        NotifyChange();
      }
    }

    internal SvgLength GetMaxHeight()
    {
      var attr = GetAttr(SvgAttributeType.MaxHeight);
      var length = attr as SvgLengthAttribute;
      if (length != null)
      {
        return length.Length;
      }
      return SvgLength.Auto;
    }

    public SvgLength? RadiusX
    {
      get
      {
        var value = GetAttr(SvgAttributeType.RadiusX) as SvgLengthAttribute;
        return value?.Length;
      }
      set
      {
        if (!value.HasValue)
        {
          ClearAttr(SvgAttributeType.RadiusX);
        }
        else
        {
          var attr = CreateAttr(SvgAttributeType.RadiusX) as SvgLengthAttribute;
          attr.Length = value.Value;
        }
        NotifyChange();
      }
    }

    /// <summary>
    /// A missing radius returns Auto, so GetPathData can tell an unset radius from an explicit zero
    /// and copy the other radius over.
    /// </summary>
    internal SvgLength GetRadiusX()
    {
      var attr = GetAttr(SvgAttributeType.RadiusX);
      var length = attr as SvgLengthAttribute;
      if (length != null)
      {
        return length.Length;
      }
      return SvgLength.Auto;
    }

    public SvgLength? RadiusY
    {
      get
      {
        var value = GetAttr(SvgAttributeType.RadiusY) as SvgLengthAttribute;
        return value?.Length;
      }
      set
      {
        if (!value.HasValue)
        {
          ClearAttr(SvgAttributeType.RadiusY);
        }
        else
        {
          var attr = CreateAttr(SvgAttributeType.RadiusY) as SvgLengthAttribute;
          attr.Length = value.Value;
        }
        NotifyChange();
      }
    }

    internal SvgLength GetRadiusY()
    {
      var attr = GetAttr(SvgAttributeType.RadiusY);
      var length = attr as SvgLengthAttribute;
      if (length != null)
      {
        return length.Length;
      }
      return SvgLength.Auto;
    }

    internal override SvgPathData GetPathData(ISvgElement c, bool clonePoints)
    {
      // Width and height are converted on the X and Y axis before any limits apply, so all later
      // comparisons use the same converted units.
      float w0 = GetWidth().ToMm100(c, SvgPaintType2.X);
      float h0 = GetHeight().ToMm100(c, SvgPaintType2.Y);

      // Maximums are applied before minimums, so the minimum wins when the two conflict. Example:
      // width 500 with max 300 becomes 300, then a min of 400 raises it to 400.
      var maxwidth = GetMaxWidth();
      if (maxwidth.Units != SvgLengthUnits.Auto) 
      {
        var maxw = maxwidth.ToMm100(c, SvgPaintType2.X);
        if (w0 > maxw)
          w0 = maxw;
      }
      
      var maxheight = GetMaxHeight();
      if (maxheight.Units != SvgLengthUnits.Auto)
      {
        var maxh = maxheight.ToMm100(c, SvgPaintType2.Y);
        if (h0 > maxh)
          h0 = maxh;
      }

      float minw = GetMinWidth().ToMm100(c, SvgPaintType2.X);
      if (w0 < minw)
      {
        w0 = minw;
      }

      float minh = GetMinHeight().ToMm100(c, SvgPaintType2.Y);
      if (h0 < minh)
      {
        h0 = minh;
      }

      // A side under 0.0001 gives no shape: the result is null when clonePoints is false.
      // Otherwise, any side below the threshold is raised to 0.0001 so a tiny path still exists.
      if(w0<0.0001f || h0<0.0001f)
      {
        if (!clonePoints)
          return null;

        if (w0 < 0.0001f)
          w0 = 0.0001f;
        if (h0 < 0.0001f)
          h0 = 0.0001f;
      }

      var rx = GetRadiusX();
      var ry = GetRadiusY();

      float rx0 = 0;
      float ry0 = 0;

      // Each radius is capped at half of its side, so the two curves along one edge can meet but
      // not pass each other.
      if (rx.Units != SvgLengthUnits.Auto)
      {
        rx0 = Math.Min(rx.ToMm100(c, SvgPaintType2.X), 0.5f*w0);

        // CSS rule: https://www.w3.org/TR/SVG11/shapes.html#RectElement
        // If ry is not specified , it defaults to the same value as rx.

        if (ry.Units == SvgLengthUnits.Auto)
        {
          // When only rx is given, it is copied to ry and both are capped by half of each side.
          // Example: w0 1000, h0 400 and rx 300 give rx0 300, then ry0 min(300, 200) = 200, and
          // rx0 becomes 200 as well.
          ry0 = Math.Min(rx0, 0.5f * h0);
          rx0 = ry0;
        }
      }

      if (ry.Units != SvgLengthUnits.Auto)
      {
        // When both radii are given, each is capped on its own axis, so an elliptical corner keeps
        // different rx0 and ry0.
        ry0 = Math.Min(ry.ToMm100(c, SvgPaintType2.Y), 0.5f*h0);

        // CSS rule: https://www.w3.org/TR/SVG11/shapes.html#RectElement
        // If rx is not specified, it defaults to the same value as ry.
        if (rx.Units == SvgLengthUnits.Auto)
        {
          // Mirror of the rx-only case: ry is copied to rx, and both take the smaller of the two
          // caps.
          rx0 = Math.Min(ry0, 0.5f*w0);
          ry0 = rx0;
        }
      }

      // Position defaults to zero, so a rect with only width and height starts at the origin.
      float x0 = GetPathLength().ToMm100(c, SvgPaintType2.X);
      float y0 = GetY().ToMm100(c, SvgPaintType2.Y);

      var path = new SvgPathBuilder();

      // If either radius falls below the threshold, the corners are square. Three line-tos follow,
      // and AddClosePath below supplies the fourth edge.
      if (rx0 < 0.0001f || ry0 < 0.0001f)
      {
        // no rounded corners

        path.AddMoveTo(false, x0, y0);
        path.AddLineTo(false, x0 + w0, y0);
        path.AddLineTo(false, x0 + w0, y0 + h0);
        path.AddLineTo(false, x0, y0 + h0);
      }
      else
      {
        // The path starts just after the top-left curve and runs clockwise: top edge, top-right
        // arc, right edge, bottom-right arc, bottom edge, bottom-left arc, left edge, then the
        // top-left arc back to the start. Each arc is the small clockwise arc of an ellipse with
        // radii rx0 and ry0. Example: x0 0, y0 0, w0 100, h0 50 and radii 10 give a start at
        // (10,0), and the first arc ends at (100,10).
        path.AddMoveTo(false, x0 + rx0, y0);
        path.AddLineTo(false, x0 + w0 - rx0, y0);
        path.AddEllipticalArc(false, rx0, ry0, 0, ArcSize.Small, SweepDirection.Clockwise, x0 + w0, y0 + ry0);


        path.AddLineTo(false, x0 + w0, y0 + h0 - ry0);
        path.AddEllipticalArc(false, rx0, ry0, 0, ArcSize.Small, SweepDirection.Clockwise, x0 + w0 - rx0, y0 + h0);

        path.AddLineTo(false, x0 + rx0, y0 + h0);
        path.AddEllipticalArc(false, rx0, ry0, 0, ArcSize.Small, SweepDirection.Clockwise, x0, y0 + h0 - ry0);


        path.AddLineTo(false, x0, y0 + ry0);
        path.AddEllipticalArc(false, rx0, ry0, 0, ArcSize.Small, SweepDirection.Clockwise, x0 + rx0, y0);
      }

      // Closes both outlines; in the square case it draws the left edge back to (x0, y0).
      path.AddClosePath(true);

      return path.ToPathData();
    }
  }
}
