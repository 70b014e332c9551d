/*
 * Extension helpers for IPath: float-coordinate overloads of BeginFigure and AddLine, plus
 * builders that add a whole ellipse or rectangle figure.
 */
using System.Drawing;

namespace GrapeCity.Documents.Drawing
{
  internal static class PathExt
  {
    public static void BeginFigure(this IPath path, float x, float y)
    {
      path.BeginFigure(new PointF(x, y));
    }

    public static void AddLine(this IPath path, float x, float y)
    {
      path.AddLine(new PointF(x, y));
    }
  }

  internal static class IPathExt
  {
    /// <summary>
    /// Builds the ellipse from two clockwise half-arcs whose radii are half the bounds, going from
    /// the left-edge midpoint to the right-edge midpoint and back. Example: bounds (0,0,20,10)
    /// start at (0,5), arc to (20,5), then arc back to (0,5).
    /// </summary>
    public static void AddEllipse(this IPath path, RectangleF bounds, FigureEnd figureEnd)
    {
      path.BeginFigure(new PointF(bounds.X, bounds.Y + bounds.Height / 2));
      var a = new ArcSegment
      {
        ArcSize = ArcSize.Small,
        Point = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height / 2),
        RotationAngle = 0,
        Size = new SizeF(bounds.Width / 2F, bounds.Height / 2F),
        SweepDirection = SweepDirection.Clockwise
      };

      path.AddArc(a);

      a.Point = new PointF(bounds.X, bounds.Y + bounds.Height / 2);
      a.SweepDirection = SweepDirection.Clockwise;
      path.AddArc(a);
      path.EndFigure(figureEnd);
    }

    /// <summary>
    /// Traces the top-left, top-right, bottom-right and bottom-left corners; closing the fourth
    /// side back to the start is left to figureEnd.
    /// </summary>
    public static void AddRect(this IPath path, RectangleF bounds, FigureEnd figureEnd)
    {
      path.BeginFigure(new PointF(bounds.Left, bounds.Top));
      path.AddLine(new PointF(bounds.Right, bounds.Top));
      path.AddLine(new PointF(bounds.Right, bounds.Bottom));
      path.AddLine(new PointF(bounds.Left, bounds.Bottom));
      path.EndFigure(figureEnd);
    }
  }
}
