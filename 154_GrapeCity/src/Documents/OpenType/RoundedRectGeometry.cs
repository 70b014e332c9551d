/*
 * Computes the outline points of a rectangle whose corners can each be rounded. Create places two
 * points per corner, a start and an end, on the rectangle's edges in clockwise order beginning on
 * the left edge at the top-left corner; for a corner that is not rounded, both points collapse
 * onto that corner. The radius, rounded-check and control-point members are all derived from those
 * point pairs, and each corner's bounds is the full ellipse whose quarter forms that corner.
 */
using GrapeCity.Documents.Drawing;
using System.Drawing;

namespace GrapeCity.Documents.OpenType
{
  internal struct RoundedRectGeometry
  {
    public PointF TopLeftStart;
    public PointF TopLeftEnd;
    public PointF TopRightStart;
    public PointF TopRightEnd;
    public PointF BottomRightStart;
    public PointF BottomRightEnd;
    public PointF BottomLeftStart;
    public PointF BottomLeftEnd;
    public RectangleF TopLeftBounds;
    public RectangleF TopRightBounds;
    public RectangleF BottomRightBounds;
    public RectangleF BottomLeftBounds;

    /// <summary>
    /// Returns the point on the corner arc at 45 degrees. For a top-left radius of 10 on a rect at
    /// the origin, the end X is 10 and the start Y is 10, so the point is (10 - 10·cos45°, 10 -
    /// 10·sin45°), about (2.93, 2.93). The other three mirror this for their corners.
    /// </summary>
    public PointF TopLeftControlPoint() => new PointF(TopLeftEnd.X - (TopLeftEnd.X - TopLeftStart.X) * GeometryUtils.CosQuarterPi,
      TopLeftStart.Y - (TopLeftStart.Y - TopLeftEnd.Y) * GeometryUtils.SinQuarterPi);
    public PointF TopRightControlPoint() => new PointF(TopRightStart.X + (TopRightEnd.X - TopRightStart.X) * GeometryUtils.CosQuarterPi,
      TopRightEnd.Y - (TopRightEnd.Y - TopRightStart.Y) * GeometryUtils.SinQuarterPi);
    public PointF BottomRightControlPoint() => new PointF(this.BottomRightEnd.X + (BottomRightStart.X - this.BottomRightEnd.X) * GeometryUtils.CosQuarterPi,
      BottomRightStart.Y + (this.BottomRightEnd.Y - BottomRightStart.Y) * GeometryUtils.SinQuarterPi);
    public PointF BottomLeftControlPoint() => new PointF(this.BottomLeftStart.X - (this.BottomLeftStart.X - this.BottomLeftEnd.X) * GeometryUtils.CosQuarterPi,
      this.BottomLeftEnd.Y + (this.BottomLeftStart.Y - this.BottomLeftEnd.Y) * GeometryUtils.SinQuarterPi);

    /// <summary>
    /// A corner whose flag is set but whose radii are both zero also reads as not rounded, because
    /// its two points coincide.
    /// </summary>
    public bool IsTopLeftRounded => TopLeftStart != TopLeftEnd;
    public bool IsTopRightRounded => TopRightStart != TopRightEnd;
    public bool IsBottomRightRounded => BottomRightStart != this.BottomRightEnd;
    public bool IsBottomLeftRounded => this.BottomLeftStart != this.BottomLeftEnd;
    /// <summary>
    /// Radii are differences within each point pair, so they are zero for an unrounded corner.
    /// </summary>
    public float TopLeftRadiusY => TopLeftStart.Y - TopLeftEnd.Y;
    public float TopLeftRadiusX => TopLeftEnd.X - TopLeftStart.X;
    public float TopRightRadiusY => TopRightEnd.Y - TopRightStart.Y;
    public float TopRightRadiusX => TopRightEnd.X - TopRightStart.X;
    public float BottomRightRadiusY => this.BottomRightEnd.Y - BottomRightStart.Y;
    public float BottomRightRadiusX => BottomRightStart.X - this.BottomRightEnd.X;
    public float BottomLeftRadiusY => this.BottomLeftStart.Y - this.BottomLeftEnd.Y;
    public float BottomLeftRadiusX => this.BottomLeftStart.X - this.BottomLeftEnd.X;

    /// <summary>
    /// Generates the rounded rectangle geometry from the rect and roundRadius.
    /// </summary>
    public static RoundedRectGeometry Create(RectangleF rect, CornerRadius roundRadius)
    {
      RoundedRectGeometry s = new RoundedRectGeometry();

      // These coordinates lie on the rectangle's edges and do not depend on the radii.
      s.TopLeftStart.X = s.BottomLeftEnd.X = rect.Left;
      s.TopLeftEnd.Y = s.TopRightStart.Y = rect.Top;
      s.TopRightEnd.X = s.BottomRightStart.X = rect.Right;
      s.BottomRightEnd.Y = s.BottomLeftStart.Y = rect.Bottom;

      // outlines of the rounded rect
      if (roundRadius.RoundTopLeft)
      {
        // Start sits on the left edge ry below the top, end on the top edge rx to the right of the
        // left side; rect (0,0,100,50) with radii 10 gives start (0,10) and end (10,0).
        s.TopLeftStart.Y = rect.Top + roundRadius.TopLeftY;
        s.TopLeftEnd.X = rect.Left + roundRadius.TopLeftX;
      }
      else
      {
        // Both points collapse onto the top-left corner, so the radii become zero.
        s.TopLeftStart.Y = s.TopLeftEnd.Y;
        s.TopLeftEnd.X = s.TopLeftStart.X;
      }

      if (roundRadius.RoundTopRight)
      {
        s.TopRightStart.X = rect.Right - roundRadius.TopRightX;
        s.TopRightEnd.Y = rect.Top + roundRadius.TopRightY;
      }
      else
      {
        s.TopRightStart.X = s.TopRightEnd.X;
        s.TopRightEnd.Y = s.TopRightStart.Y;
      }

      if (roundRadius.RoundBottomRight)
      {
        s.BottomRightStart.Y = rect.Bottom - roundRadius.BottomRightY;
        s.BottomRightEnd.X = rect.Right - roundRadius.BottomRightX;
      }
      else
      {
        s.BottomRightStart.Y = s.BottomRightEnd.Y;
        s.BottomRightEnd.X = s.BottomRightStart.X;
      }

      if (roundRadius.RoundBottomLeft)
      {
        s.BottomLeftStart.X = rect.Left + roundRadius.BottomLeftX;
        s.BottomLeftEnd.Y = rect.Bottom - roundRadius.BottomLeftY;
      }
      else
      {
        s.BottomLeftStart.X = s.BottomLeftEnd.X;
        s.BottomLeftEnd.Y = s.BottomLeftStart.Y;
      }

      // bounding rects of the corner arcs
      s.TopLeftBounds = new RectangleF(s.TopLeftStart.X, s.TopLeftEnd.Y, (s.TopLeftEnd.X - s.TopLeftStart.X) * 2, (s.TopLeftStart.Y - s.TopLeftEnd.Y) * 2);
      // Each bounds is the full ellipse of the corner's radii, twice as wide and tall as the
      // radii. Rect (0,0,100,50) with top-right radii 10 gives (80,0,20,20), and an unrounded
      // corner yields zero-size bounds at the corner.
      s.TopRightBounds = new RectangleF(s.TopRightStart.X - (s.TopRightEnd.X - s.TopRightStart.X), s.TopRightStart.Y, (s.TopRightEnd.X - s.TopRightStart.X) * 2, (s.TopRightEnd.Y - s.TopRightStart.Y) * 2);
      s.BottomRightBounds = new RectangleF(s.BottomRightEnd.X - (s.BottomRightStart.X - s.BottomRightEnd.X), s.BottomRightStart.Y - (s.BottomRightEnd.Y - s.BottomRightStart.Y), (s.BottomRightStart.X - s.BottomRightEnd.X) * 2, (s.BottomRightEnd.Y - s.BottomRightStart.Y) * 2);
      s.BottomLeftBounds = new RectangleF(s.BottomLeftEnd.X, s.BottomLeftEnd.Y - (s.BottomLeftStart.Y - s.BottomLeftEnd.Y), (s.BottomLeftStart.X - s.BottomLeftEnd.X) * 2, (s.BottomLeftStart.Y - s.BottomLeftEnd.Y) * 2);
      return s;
    }
  }
}
