/*
 * Builds a polygon from a flat list of alternating x and y values. It answers point-in-polygon
 * queries with an even-odd crossing test and computes the axis-aligned bounding Rect of its
 * vertices.
 */
using System.Collections.Generic;
using System.Drawing;

namespace GrapeCity.Viewer.Common
{
  internal sealed class Polygon
  {
    public Polygon(IList<float> coordinates)
    {
      // Coordinates are read in x,y pairs, so an odd count drops the last value; for example, 7
      // values yield 3 points.
      int count = coordinates.Count/2;
      _points = new List<PointF>(count);
      for (int i = 0; i < count; i++)
        _points.Add(new PointF(coordinates[2*i], coordinates[2*i + 1]));
    }

    private Polygon()
    {
      _points = new List<PointF>();
    }

    /// <summary>
    /// Has no vertices, so Contains always returns false and GetBoundingRect returns Rect.Empty.
    /// </summary>
    public static readonly Polygon Empty = new Polygon();

    public bool Contains(float x, float y)
    {
      // Fewer than three vertices enclose no area.
      if(_points.Count < 3)
        return false;
      var pointAt = new PointF(x, y);
      PointF p1, p2;
      var isEven = false;
      // Starting from the last vertex makes the first iteration test the closing edge from the
      // last vertex to the first.
      var p = _points[_points.Count - 1];
      foreach (var v in _points)
      {
        // Orders the edge's endpoints so that p1 is the left one, which keeps the sign of the
        // cross-multiplied test consistent.
        if (v.X > p.X)
        {
          p1 = p;
          p2 = v;
        }
        else
        {
          p1 = v;
          p2 = p;
        }
        // Counts an edge when it straddles the point's x, using a half-open range so a vertex
        // shared by two edges counts once and vertical edges never count, and when the point's y
        // lies below the edge's y at that x; cross-multiplying avoids dividing by p2.X - p1.X.
        if (v.X < pointAt.X == (pointAt.X <= p.X)
            && (pointAt.Y - p1.Y)*(p2.X - p1.X) < (p2.Y - p1.Y)*(pointAt.X - p1.X))
          isEven = !isEven;
        p = v;
      }
      return isEven;
    }

    public Rect GetBoundingRect()
    {
      // A single point yields a rect with zero width and height at that point, not Empty.
      if (_points.Count == 0)
        return Rect.Empty;
      var minX = float.MaxValue;
      var minY = float.MaxValue;
      var maxX = float.MinValue;
      var maxY = float.MinValue;
      foreach (var pt in _points)
      {
        minX = System.Math.Min(minX, pt.X);
        minY = System.Math.Min(minY, pt.Y);
        maxX = System.Math.Max(maxX, pt.X);
        maxY = System.Math.Max(maxY, pt.Y);
      }
      return new Rect(minX, minY, maxX - minX, maxY - minY);
    }

    readonly IList<PointF> _points;
  }
}
