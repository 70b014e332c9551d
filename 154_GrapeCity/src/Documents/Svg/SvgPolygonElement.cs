/*
 * Represents an SVG polygon. A list of SvgPoint values, held in a points attribute, is turned into
 * a closed path of straight segments. With fewer than three points, the result is null unless
 * clonePoints asks for a degenerate open path instead.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Svg
{
  internal class SvgPolygonElement : SvgGeometryElement
  {
    private static readonly Dictionary<string, Func<SvgAttribute>> g_attrFactories;

    public const string SvgName = "polygon";

    static SvgPolygonElement()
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
      return CloneTo(new SvgPolygonElement());
    }

    public SvgPolygonElement()
      : base(SvgElementType.Polygon)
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
    /// Null clears the points attribute; otherwise the list is stored through CreateAttr.
    /// NotifyChange follows either way.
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
      // One or two points cannot form a closed shape. When clonePoints is false, or the list is
      // null or empty, the result is null.
      if (points == null || points.Count < 3)
      {
        if (!clonePoints || points == null || points.Count==0)
          return null; //invalid svg

        var p = points[0];
        float x = p.X.ToMm100(c, SvgPaintType2.X);
        float y = p.Y.ToMm100(c, SvgPaintType2.Y);

        var path1 = new SvgPathBuilder();
        path1.AddMoveTo(false, x, y);
        // With one point, the line-to repeats that point and gives a zero-length segment. With two
        // points, the segment runs from the first to the second. This short path is not closed.
        if (points.Count == 2)
        {
          p = points[1];
          x = p.X.ToMm100(c, SvgPaintType2.X);
          y = p.Y.ToMm100(c, SvgPaintType2.Y);
        }
        path1.AddLineTo(false, x, y);

        return path1.ToPathData();
      }

      var p0 = points[0];
      float x0 = p0.X.ToMm100(c, SvgPaintType2.X);
      float y0 = p0.Y.ToMm100(c, SvgPaintType2.Y);

      var path = new SvgPathBuilder();
      path.AddMoveTo(false, x0, y0);

      int n = points.Count;
      // The loop starts at 1 because point 0 was used by the move-to. Example: three points
      // produce a move-to, two line-tos and a close back to the first point.
      for (int i = 1; i < n; i++)
      {
        var p = points[i];
        float x = p.X.ToMm100(c, SvgPaintType2.X);
        float y = p.Y.ToMm100(c, SvgPaintType2.Y);
        path.AddLineTo(false, x, y);
      }
      path.AddClosePath(true);

      return path.ToPathData();
    }
  }
}
