/*
 * Models an SVG circle element. A static factory table lets ParseAttributes and ClearAttributes
 * handle cx, cy and r along with the geometry attributes inherited from SvgGeometryElement. The
 * nullable properties read and write those attributes directly and call Invalidate after each
 * change. The internal Get…Length helpers substitute SvgLength.Zero for a missing attribute, and
 * GetPathData turns the resolved lengths into a closed path of four clockwise elliptical arcs.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Svg
{
  // see: https://www.w3.org/TR/SVG11/shapes.html#CircleElement
  internal class SvgCircleElement : SvgGeometryElement
  {
    /// <summary>
    /// Built once per type by CreateAttributes and shared by every instance for both parsing and
    /// resetting attributes.
    /// </summary>
    private static readonly Dictionary<string, Func<SvgAttribute>> attributeFactories = SvgCircleElement.CreateAttributes();

    public const string SvgName = "circle";

    internal override void ReadAttributes(XmlReader xmlReader, GcSvgDocument gcSvgDocument)
    {
      this.ParseAttributes(xmlReader, gcSvgDocument, SvgCircleElement.attributeFactories);
    }

    internal override void ResetAttributes()
    {
      this.ClearAttributes(SvgCircleElement.attributeFactories);
    }

    internal override SvgElement CreateCopy()
    {
      // CopyTo receives a fresh, empty circle, so the copy keeps this element's concrete type.
      return this.CopyTo(new SvgCircleElement());
    }

    public SvgCircleElement()
      : base(SvgElementType.Circle)
    {
    }

    public override string ElementName
    {
      get => "circle";
    }

    internal static Dictionary<string, Func<SvgAttribute>> CreateAttributes()
    {
      // Starts from the geometry element's table so the shared attributes stay parsable, then adds
      // the center and radius factories specific to circles.
      Dictionary<string, Func<SvgAttribute>> dictionary = SvgGeometryElement.CreateAttributes();
      SvgElement.AddAttributeFactory(dictionary, SvgAttributeType.CenterX);
      SvgElement.AddAttributeFactory(dictionary, SvgAttributeType.CenterY);
      SvgElement.AddAttributeFactory(dictionary, SvgAttributeType.Radius);
      return dictionary;
    }

    /// <summary>Gets or sets the distance along the x-axis separating the center of this circle and the current equation origin.</summary>
    public SvgLength? CenterX
    {
      get
      {
        // Yields null when the attribute is absent, letting callers tell an unset cx from an
        // explicit zero.
        return ((SvgLengthAttribute) this.GetAttribute(SvgAttributeType.CenterX))?.Length;
      }
      set
      {
        // Assigning null removes the attribute instead of storing a value; in both branches
        // Invalidate runs afterwards.
        if (!value.HasValue)
          this.RemoveAttribute(SvgAttributeType.CenterX);
        else
          ((SvgLengthAttribute) this.GetOrCreateAttribute(SvgAttributeType.CenterX)).Length = value.Value;
        base.Invalidate();
      }
    }

    internal SvgLength GetPathLength()
    {
      // Reads the CenterX attribute and falls back to SvgLength.Zero when it is absent;
      // GetPathData uses the result as the x coordinate of the center.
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
      // A missing cy counts as zero, the same fallback used for cx.
      return this.GetAttribute(SvgAttributeType.CenterY) is SvgLengthAttribute svgLengthAttribute ? svgLengthAttribute.Length : SvgLength.Zero;
    }

    public SvgLength? Radius
    {
      get
      {
        return ((SvgLengthAttribute) this.GetAttribute(SvgAttributeType.Radius))?.Length;
      }
      set
      {
        if (!value.HasValue)
          this.RemoveAttribute(SvgAttributeType.Radius);
        else
          ((SvgLengthAttribute) this.GetOrCreateAttribute(SvgAttributeType.Radius)).Length = value.Value;
        base.Invalidate();
      }
    }

    internal SvgLength GetRadiusLength()
    {
      // A missing radius becomes zero, which GetPathData then treats as degenerate.
      return this.GetAttribute(SvgAttributeType.Radius) is SvgLengthAttribute svgLengthAttribute ? svgLengthAttribute.Length : SvgLength.Zero;
    }

    internal override SvgPathData GetPathData(ISvgElement element, bool flag)
    {
      // The radius is resolved with SvgPaintType2.Any, whereas the center coordinates below use
      // Horizontal and Vertical respectively.
      float boundingRectSize = this.GetRadiusLength().ToBoundingRectSize(element, SvgPaintType2.Any);
      // Radii under 0.0001 are degenerate. With flag false, null is returned and no path is
      // produced; with flag true, the radius is clamped to 0.0001 so a tiny path still exists.
      if (boundingRectSize < 0.0001f)
      {
        if (!flag)
          return null;
        boundingRectSize = 0.0001f;
      }
      float boundingRectSize1 = this.GetPathLength().ToBoundingRectSize(element, SvgPaintType2.Horizontal);
      float boundingRectSize2 = this.GetCenterYLength().ToBoundingRectSize(element, SvgPaintType2.Vertical);
      SvgPathBuilder svgPathBuilder = new SvgPathBuilder();
      // The path starts at the rightmost point. For cx 10, cy 20 and r 5, it moves to (15, 20),
      // then the four arcs pass through (10, 25), (5, 20) and (10, 15) and return to (15, 20).
      svgPathBuilder.AddMoveTo(false, boundingRectSize1 + boundingRectSize, boundingRectSize2);
      // Each arc covers one quarter between adjacent endpoints, so the small-arc choice picks that
      // quarter; all four use r on both axes with no rotation.
      svgPathBuilder.AddEllipticalArc(false, boundingRectSize, boundingRectSize, 0.0f, ArcSize.Small, SweepDirection.Clockwise, boundingRectSize1, boundingRectSize2 + boundingRectSize);
      svgPathBuilder.AddEllipticalArc(false, boundingRectSize, boundingRectSize, 0.0f, ArcSize.Small, SweepDirection.Clockwise, boundingRectSize1 - boundingRectSize, boundingRectSize2);
      svgPathBuilder.AddEllipticalArc(false, boundingRectSize, boundingRectSize, 0.0f, ArcSize.Small, SweepDirection.Clockwise, boundingRectSize1, boundingRectSize2 - boundingRectSize);
      svgPathBuilder.AddEllipticalArc(false, boundingRectSize, boundingRectSize, 0.0f, ArcSize.Small, SweepDirection.Clockwise, boundingRectSize1 + boundingRectSize, boundingRectSize2);
      // Closing the path joins the last arc's endpoint to the start point, and the two coincide.
      svgPathBuilder.AddClosePath(true);
      return svgPathBuilder.ToPathData();
    }
  }
}
