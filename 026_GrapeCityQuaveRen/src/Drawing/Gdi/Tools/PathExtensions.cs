/*
 * Converts a PathEx into a GDI+ GraphicsPath by flattening its segments into parallel lists of
 * points and point-type bytes, then passing both lists, with the fill mode, to the GraphicsPath
 * constructor.
 */
using System.Collections.Generic;
using System.Numerics;
using System.Drawing.Drawing2D;

namespace GrapeCity.QuaveRen.Drawing.Gdi.Tools
{
  /// <summary>
  /// Methods to convert between path classes.
  /// </summary>
  public static class PathExtensions
  {
    /// <summary>
    /// Convert <see cref="PathEx"/> to GDI <see cref="GraphicsPath"/>.
    /// </summary>
    /// <param name="path">The PathEx to convert to GDI GraphicsPath.</param>
    /// <returns>A GraphicsPath with identical shape that PathEx.</returns>
    public static GraphicsPath ToGdi(this PathEx path)
    {
      // A null input gives null, not an empty path.
      if (path == null)
        return null;
      List<Vector2> v2List = new List<Vector2>();
      List<byte> byteList = new List<byte>();
      // The bytes follow the GDI+ PathPointType values: 0 starts a figure, 1 is a line point, and
      // 3 marks each of a Bezier's three points. FigureEnd adds no point; when the figure is
      // closed, it ORs 128 onto the last type byte.
      foreach (PathEx.Segment segment in path.Segments)
      {
        switch (segment.Type)
        {
          case PathEx.SegmentType.MoveTo:
            v2List.Add(segment.Point1);
            byteList.Add(0);
            break;
          case PathEx.SegmentType.LineTo:
            v2List.Add(segment.Point1);
            byteList.Add(1);
            break;
          case PathEx.SegmentType.BezierTo:
            v2List.Add(segment.Point1);
            v2List.Add(segment.Point2);
            v2List.Add(segment.Point3);
            byteList.Add(3);
            byteList.Add(3);
            byteList.Add(3);
            break;
          default:
            if (segment.Type == PathEx.SegmentType.FigureEnd && segment.Closed)
              byteList[byteList.Count - 1] |= 128;
            break;
        }
      }
      // FillMode 0 maps to Alternate, and any other value maps to Winding.
      FillMode fillMode = path.FillMode == 0 ? FillMode.Alternate : FillMode.Winding;
      // A path with no points yields an empty GraphicsPath that still keeps the fill mode.
      if (v2List.Count != 0)
        return new GraphicsPath(global::GrapeCity.QuaveRen.Drawing.PathExtensions.ToPoints(v2List.ToArray()), byteList.ToArray(), fillMode);
      return new GraphicsPath(fillMode);
    }
  }
}
