/*
 * Converts a PathEx into a GDI+ GraphicsPath by flattening its segments into parallel arrays of
 * points and point types, keeping the path's fill mode. A null path gives null, and a path with no
 * points gives an empty path.
 */
using System.Drawing.Drawing2D;

namespace GrapeCity.QuaveRen.Drawing.Gdi.Tools
{
  using PathComputerFillMode = System.Drawing.Drawing2D.FillMode;
  using System.Collections.Generic;
  using System.Numerics;

  public static class PathExtensions
  {
    public static GraphicsPath ToGdi(this PathEx path)
    {
      if (path == null)
        return null;
      var points = new List<Vector2>();
      var types = new List<byte>();
      foreach (var segment in path.Segments)
      {
        switch (segment.Type)
        {
          case PathEx.SegmentType.Start:
            points.Add(segment.Point1);
            types.Add((byte)PathPointType.Start);
            break;
          case PathEx.SegmentType.Line:
            points.Add(segment.Point1);
            types.Add((byte)PathPointType.Line);
            break;
          // A Bezier segment adds its two control points and its end point, each tagged Bezier,
          // after the start or previous point.
          case PathEx.SegmentType.Bezier:
            {
              points.Add(segment.Point1);
              points.Add(segment.Point2);
              points.Add(segment.Point3);
              types.Add((byte)PathPointType.Bezier);
              types.Add((byte)PathPointType.Bezier);
              types.Add((byte)PathPointType.Bezier);
            }
            break;
          case PathEx.SegmentType.End:
            // End adds no point; a closed figure is marked by setting the close-subpath bit on the
            // type of the last point.
            if (segment.Closed)
            {
              types[types.Count - 1] = (byte)(types[types.Count - 1] | (byte)PathPointType.CloseSubpath);
            }
            break;
        }
      }

      var fillMode = path.FillMode == FillModeEx.Alternate ? PathComputerFillMode.Alternate : PathComputerFillMode.Winding;

      return points.Count == 0 ? 
          new GraphicsPath(fillMode) 
          : new GraphicsPath(points.ToArray().ToPoints(), types.ToArray(), fillMode);
    }
  }
}
