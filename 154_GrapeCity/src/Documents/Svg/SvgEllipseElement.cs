/*
 * Models an SVG ellipse element, built like the circle element but with separate x and y radii.
 * The static factory table adds cx, cy, rx and ry to the geometry attributes, so parsing and
 * resetting cover them. The nullable properties edit those attributes and call Invalidate after
 * each change. A missing center reads as SvgLength.Zero and a missing radius as SvgLength.Auto;
 * GetPathData resolves Auto by borrowing the other radius before building a closed path of four
 * clockwise quarter arcs.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Svg
{
  // see: https://www.w3.org/TR/SVG11/shapes.html#EllipseElement
  internal class SvgEllipseElement : SvgGeometryElement
  {
    /// <summary>
    /// Built once per type by CreateAttributes and reused by every instance whenever attributes are
    /// parsed or cleared.
    /// </summary>
    private static readonly Dictionary<string, Func<SvgAttribute>> attributeFactories = SvgEllipseElement.CreateAttributes();

    public const string SvgName = "ellipse";

    internal override void ReadAttributes(XmlReader xmlReader, GcSvgDocument gcSvgDocument)
    {
      this.ParseAttributes(xmlReader, gcSvgDocument, SvgEllipseElement.attributeFactories);
    }

    internal override void ResetAttributes()
    {
      this.ClearAttributes(SvgEllipseElement.attributeFactories);
    }

    internal override SvgElement CreateCopy()
    {
      // Passing a new, empty ellipse to CopyTo keeps the copy's concrete type.
      return this.CopyTo(new SvgEllipseElement());
    }

    public SvgEllipseElement()
      : base(SvgElementType.Ellipse)
    {
    }

    public override string ElementName
    {
      get => "ellipse";
    }

    internal static Dictionary<string, Func<SvgAttribute>> CreateAttributes()
    {
      Dictionary<string, Func<SvgAttribute>> dictionary = SvgGeometryElement.CreateAttributes();
      SvgElement.AddAttributeFactory(dictionary, SvgAttributeType.CenterX);
      SvgElement.AddAttributeFactory(dictionary, SvgAttributeType.CenterY);
      // rx and ry take the place of the single r that a circle registers.
      SvgElement.AddAttributeFactory(dictionary, SvgAttributeType.RadiusX);
      SvgElement.AddAttributeFactory(dictionary, SvgAttributeType.RadiusY);
      return dictionary;
    }

    /// <summary>Gets or sets the distance along the x-axis separating the center of this ellipse and the current equation origin.</summary>
    public SvgLength? CenterX
    {
      get
      {
        return ((SvgLengthAttribute) this.GetAttribute(SvgAttributeType.CenterX))?.Length;
      }
      set
      {
        // Assigning null removes cx rather than storing an empty length; Invalidate runs in both
        // branches.
        if (!value.HasValue)
          this.RemoveAttribute(SvgAttributeType.CenterX);
        else
          ((SvgLengthAttribute) this.GetOrCreateAttribute(SvgAttributeType.CenterX)).Length = value.Value;
        base.Invalidate();
      }
    }

    internal SvgLength GetPathLength()
    {
      // Reads the CenterX attribute, returning SvgLength.Zero when it is absent; GetPathData uses
      // it as the x coordinate of the center.
      return this.GetAttribute(SvgAttributeType.CenterX) is SvgLengthAttribute svgLengthAttribute ? svgLengthAttribute.Length : SvgLength.Zero;
    }

    public SvgLength? CenterY
    {
      get
      {
        return ((SvgLengthAttribute) this.GetAttribute(SvgAttributeType.CenterY))?.Length;
      }
      set
      {
        if (!value.HasValue)
          this.RemoveAttribute(SvgAttributeType.CenterY);
        else
          ((SvgLengthAttribute) this.GetOrCreateAttribute(SvgAttributeType.CenterY)).Length = value.Value;
        base.Invalidate();
      }
    }

    internal SvgLength GetCenterYLength()
    {
      return this.GetAttribute(SvgAttributeType.CenterY) is SvgLengthAttribute svgLengthAttribute ? svgLengthAttribute.Length : SvgLength.Zero;
    }

    public SvgLength? RadiusX
    {
      get
      {
        return ((SvgLengthAttribute) this.GetAttribute(SvgAttributeType.RadiusX))?.Length;
      }
      set
      {
        if (!value.HasValue)
          this.RemoveAttribute(SvgAttributeType.RadiusX);
        else
          ((SvgLengthAttribute) this.GetOrCreateAttribute(SvgAttributeType.RadiusX)).Length = value.Value;
        base.Invalidate();
      }
    }

    internal SvgLength GetRadiusXLength()
    {
      // Unlike the center helpers, a missing radius yields SvgLength.Auto, so GetPathData can tell
      // an unset radius from an explicit zero.
      return this.GetAttribute(SvgAttributeType.RadiusX) is SvgLengthAttribute svgLengthAttribute ? svgLengthAttribute.Length : SvgLength.Auto;
    }

    public SvgLength? RadiusY
    {
      get
      {
        return ((SvgLengthAttribute) this.GetAttribute(SvgAttributeType.RadiusY))?.Length;
      }
      set
      {
        if (!value.HasValue)
          this.RemoveAttribute(SvgAttributeType.RadiusY);
        else
          ((SvgLengthAttribute) this.GetOrCreateAttribute(SvgAttributeType.RadiusY)).Length = value.Value;
        base.Invalidate();
      }
    }

    internal SvgLength GetRadiusYLength()
    {
      // Uses the same Auto fallback as rx; when both radii are Auto, neither branch in GetPathData
      // assigns a value.
      return this.GetAttribute(SvgAttributeType.RadiusY) is SvgLengthAttribute svgLengthAttribute ? svgLengthAttribute.Length : SvgLength.Auto;
    }

    internal override SvgPathData GetPathData(ISvgElement element, bool flag)
    {
      SvgLength svgLength1 = this.GetRadiusXLength();
      SvgLength svgLength2 = this.GetRadiusYLength();
      // Both radii start at zero, and that is what remains when rx and ry are both Auto.
      float num1 = 0.0f;
      float num2 = 0.0f;
      // An explicit rx also stands in for an Auto ry; for rx 4 with ry unset, num1 and num2 both
      // become 4.
      if (svgLength1.Units != SvgLengthUnits.Auto)
      {
        num1 = svgLength1.ToBoundingRectSize(element, SvgPaintType2.Horizontal);
        if (svgLength2.Units == SvgLengthUnits.Auto)
          num2 = num1;
      }
      // Symmetrically, an explicit ry fills an Auto rx; when both are explicit, each keeps its own
      // resolved value.
      if (svgLength2.Units != SvgLengthUnits.Auto)
      {
        num2 = svgLength2.ToBoundingRectSize(element, SvgPaintType2.Vertical);
        if (svgLength1.Units == SvgLengthUnits.Auto)
          num1 = num2;
      }
      // If either radius is under 0.0001, the ellipse is degenerate. With flag false, null is
      // returned; otherwise only the small radius is raised, so rx 3 with ry 0 becomes 3 by
      // 0.0001.
      if (num1 < 0.0001f || num2 < 0.0001f)
      {
        if (!flag)
          return null;
        if (num1 < 0.0001f)
          num1 = 0.0001f;
        if (num2 < 0.0001f)
          num2 = 0.0001f;
      }
      // The center coordinates resolve along their own axes and are read only after the radius
      // check has passed.
      float boundingRectSize1 = this.GetPathLength().ToBoundingRectSize(element, SvgPaintType2.Horizontal);
      float boundingRectSize2 = this.GetCenterYLength().ToBoundingRectSize(element, SvgPaintType2.Vertical);
      SvgPathBuilder svgPathBuilder = new SvgPathBuilder();
      // The path starts at the right end. For center (10, 20) with rx 4 and ry 2, it moves to (14,
      // 20) and arcs through (10, 22), (6, 20) and (10, 18) back to (14, 20).
      svgPathBuilder.AddMoveTo(false, boundingRectSize1 + num1, boundingRectSize2);
      // Each quarter arc uses rx and ry with zero rotation, the small-arc choice and a clockwise
      // sweep, the same construction as the circle's.
      svgPathBuilder.AddEllipticalArc(false, num1, num2, 0.0f, ArcSize.Small, SweepDirection.Clockwise, boundingRectSize1, boundingRectSize2 + num2);
      svgPathBuilder.AddEllipticalArc(false, num1, num2, 0.0f, ArcSize.Small, SweepDirection.Clockwise, boundingRectSize1 - num1, boundingRectSize2);
      svgPathBuilder.AddEllipticalArc(false, num1, num2, 0.0f, ArcSize.Small, SweepDirection.Clockwise, boundingRectSize1, boundingRectSize2 - num2);
      svgPathBuilder.AddEllipticalArc(false, num1, num2, 0.0f, ArcSize.Small, SweepDirection.Clockwise, boundingRectSize1 + num1, boundingRectSize2);
      // The final arc ends at the start point, so closing joins two coincident points.
      svgPathBuilder.AddClosePath(true);
      return svgPathBuilder.ToPathData();
    }
  }
}
