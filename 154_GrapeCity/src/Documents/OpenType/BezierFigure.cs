/*
 * Holds a run of points read in pairs after the current pen position, and appends them to a
 * flattening list either as given or with a matrix applied to each point first.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Numerics;

namespace GrapeCity.Documents.OpenType
{
  internal class BezierFigure : IPathSegment
  {
    private PointF[] points;

    public BezierFigure(PointF[] points)
    {
      this.points = points;
    }

    public PointF[] Points => this.points;

    PointF IPathSegment.EndPoint
    {
      get
      {
        return this.points[this.points.Length - 1];
      }
    }

    /// <summary>
    /// Points are taken in pairs k and k+1, so the array needs an even length, and output must
    /// already hold the start point. Each pair goes to PixelOps.gt together with the previous end
    /// point; the pair's second point is then appended and becomes the next start.
    /// </summary>
    void IPathSegment.AddFlattenedPoints(List<PointF> output, Matrix3x2 transform)
    {
      PointF[] segmentPoints = this.points;
      PointF p0 = output[output.Count - 1];
      for (int k = 0; k < segmentPoints.Length; k += 2)
      {
        PointF p1 = PixelOps.gd(segmentPoints[k], transform);
        PointF p2 = PixelOps.gd(segmentPoints[k + 1], transform);
        PixelOps.gt(output, 0, p0.X, p0.Y, p1.X, p1.Y, p2.X, p2.Y);
        output.Add(p2);
        p0 = p2;
      }
    }

    void IPathSegment.AddFlattenedPoints(List<PointF> output)
    {
      PointF[] segmentPoints = this.points;
      PointF p0 = output[output.Count - 1];
      for (int k = 0; k < segmentPoints.Length; k += 2)
      {
        PointF p1 = segmentPoints[k];
        PointF p2 = segmentPoints[k + 1];
        PixelOps.gt(output, 0, p0.X, p0.Y, p1.X, p1.Y, p2.X, p2.Y);
        output.Add(p2);
        p0 = p2;
      }
    }
  }
}
