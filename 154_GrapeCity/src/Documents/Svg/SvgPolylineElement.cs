/*
 * Represents an SVG polyline. It uses the same points attribute as the polygon but builds an open
 * path, with no closing segment. With fewer than two points the result is null, unless clonePoints
 * is set; then a single point becomes a zero-length segment.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Svg
{
  internal class SvgPolylineElement : SvgGeometryElement
  {
    private static readonly Dictionary<string, Func<SvgAttribute>> g_attrFactories;

    public const string SvgName = "polyline";

    static SvgPolylineElement()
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
      return CloneTo(new SvgPolylineElement());
    }

    public SvgPolylineElement()
      : base(SvgElementType.Polyline)
    {
    }

    public override string ElementName => SvgName;

    internal static new Dictionary<string, Func<SvgAttribute>> CreateAttributes()
    {
      var attrFactories = SvgGeometryElement.CreateAttributes();
      SetAttr(attrFactories, SvgAttributeType.Points);
      return attrFactories;
    }

    /// <summary>
    /// Null clears the points attribute; NotifyChange runs after either branch.
    /// </summary>
    public List<SvgPoint> Points
    {
      get
      {
        var value = GetAttr(SvgAttributeType.Points) as SvgPointListAttribute;
        return value?.Points;
      }
      set
      {
        if (value == null)
        {
          ClearAttr(SvgAttributeType.Points);
        }
        else
        {
          var attr = CreateAttr(SvgAttributeType.Points) as SvgPointListAttribute;
          attr.Points = value;
        }
        NotifyChange();
      }
    }

    internal override SvgPathData GetPathData(ISvgElement c, bool clonePoints)
    {
      var points = Points;
      if (points == null || points.Count < 2)
      {
        // A null or empty list returns null even when clonePoints is set, because there is no
        // point to start from.
        if (!clonePoints || points == null || points.Count==0)
          return null;//invalid svg

        var p = points[0];
        float x = p.X.ToMm100(c, SvgPaintType2.X);
        float y = p.Y.ToMm100(c, SvgPaintType2.Y);

        var path1 = new SvgPathBuilder();
        path1.AddMoveTo(false, x, y);
        // Repeating the single point gives the path a segment of zero length rather than a lone
        // move-to.
        path1.AddLineTo(false, x, y);

        return path1.ToPathData();
      }

      var p0 = points[0];
      float x0 = p0.X.ToMm100(c, SvgPaintType2.X);
      float y0 = p0.Y.ToMm100(c, SvgPaintType2.Y);

      var path = new SvgPathBuilder();
      path.AddMoveTo(false, x0, y0);

      int n = points.Count;
      for (int i = 1; i < n; i++)
      {
        var p = points[i];
        float x = p.X.ToMm100(c, SvgPaintType2.X);
        float y = p.Y.ToMm100(c, SvgPaintType2.Y);
        path.AddLineTo(false, x, y);
      }

      // There is no AddClosePath call, unlike the polygon, so the last point is not joined back to
      // the first. Example: points (0,0), (10,0) and (10,10) give two segments forming an open
      // corner.
      return path.ToPathData();
    }
  }
}
