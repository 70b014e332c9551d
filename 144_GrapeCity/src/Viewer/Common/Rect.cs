/*
 * An immutable rectangle of double-precision position and size values; every operation returns a
 * new Rect instead of changing the current one. Empty is the all-zero default value. Point
 * containment is half-open, while rect containment includes all edges. Intersect, Union, Inflate,
 * Scale and Offset derive new rectangles from edge coordinates.
 */
using System;
using System.Diagnostics;
using System.Globalization;

namespace GrapeCity.Viewer.Common
{
  [DebuggerDisplay("X = {_x}, Y = {_y}, Width = {_width}, Height = {_height}")]
  public struct Rect
  {
    private readonly double _height;
    private readonly double _width;
    private readonly double _x;
    private readonly double _y;

    public Rect(double x, double y, double width, double height)
    {
      _x = x;
      _y = y;
      _width = width;
      _height = height;
    }

    public Rect(Point location, Size size)
      : this(location.X, location.Y, size.Width, size.Height)
    {
    }

    public Point Location => new Point(_x, _y);

    public Size Size => new Size(Width, Height);

    public double X => _x;

    public double Y => _y;

    public double Width => _width;

    public double Height => _height;

    public double Left => X;

    public double Top => Y;

    public double Right => X + Width;

    public double Bottom => Y + Height;

    /// <summary>
    /// Zero or negative width or height counts as empty, so Empty itself, at 0,0 with size 0x0,
    /// reports true.
    /// </summary>
    public bool IsEmpty => Width <= 0 || Height <= 0;

    public static readonly Rect Empty = new Rect();

    /// <summary>
    /// For example, FromLTRB(1, 2, 4, 6) gives a rect with width 3 and height 4; a right value
    /// smaller than left gives a negative width.
    /// </summary>
    public static Rect FromLTRB(double left, double top, double right, double bottom)
    {
      return new Rect(left, top, right - left, bottom - top);
    }

    /// <summary>
    /// Compares the four values exactly; a rect holding NaN is therefore not equal to itself.
    /// </summary>
    public override bool Equals(object obj)
    {
      if (!(obj is Rect))
        return false;

      var rect = (Rect)obj;
      return rect.X == X &&
             rect.Y == Y &&
             rect.Width == Width &&
             rect.Height == Height;
    }

    /// <summary>
    /// The right and bottom edges are excluded; for example, Rect(0, 0, 10, 10) contains (0, 0) but
    /// not (10, 5).
    /// </summary>
    public bool Contains(double x, double y)
    {
      return X <= x && x < X + Width &&
             Y <= y && y < Y + Height;
    }

    public bool Contains(Point pt)
    {
      return Contains(pt.X, pt.Y);
    }

    /// <summary>
    /// All edges are inclusive here, so a rect contains itself.
    /// </summary>
    public bool Contains(Rect rect)
    {
      return X <= rect.X && rect.Right <= Right &&
             Y <= rect.Y && rect.Bottom <= Bottom;
    }

    /// <summary>
    /// Y, Width and Height hashes are rotated by 13, 26 and 7 bits before XOR, so equal values in
    /// different fields do not cancel each other out.
    /// </summary>
    public override int GetHashCode()
    {
      return X.GetHashCode() ^
             ((Y.GetHashCode() << 13) | ((int)((uint)Y.GetHashCode() >> 19))) ^
             ((Width.GetHashCode() << 26) | ((int)((uint)Width.GetHashCode() >> 6))) ^
             ((Height.GetHashCode() << 7) | ((int)((uint)Height.GetHashCode() >> 25)));
    }

    /// <summary>
    /// Grows each side by the given amount, and negative amounts shrink the rect; for example, (10,
    /// 10, 20, 20) inflated by (2, 3) becomes (8, 7, 24, 26).
    /// </summary>
    public Rect Inflate(double x, double y)
    {
      return new Rect(X - x, Y - y, Width + 2*x, Height + 2*y);
    }

    public Rect Inflate(Size size)
    {
      return Inflate(size.Width, size.Height);
    }

    public static Rect Inflate(Rect rect, float x, float y)
    {
      return rect.Inflate(x, y);
    }

    public Rect Intersect(Rect rect)
    {
      return Intersect(rect, this);
    }

    /// <summary>
    /// Rects that only touch give a zero-width or zero-height result rather than Empty; for
    /// example, (0, 0, 5, 5) and (5, 0, 5, 5) give (5, 0, 0, 5), while disjoint rects give Empty.
    /// </summary>
    public static Rect Intersect(Rect a, Rect b)
    {
      double x = System.Math.Max(a.X, b.X);
      double num2 = System.Math.Min(a.Right, b.Right);
      double y = System.Math.Max(a.Y, b.Y);
      double num4 = System.Math.Min(a.Bottom, b.Bottom);

      if ((num2 >= x) && (num4 >= y))
      {
        return new Rect(x, y, num2 - x, num4 - y);
      }

      return Empty;
    }

    /// <summary>
    /// Uses strict comparisons, so rects that only share an edge do not intersect, even though
    /// Intersect returns a zero-size rect for them.
    /// </summary>
    public bool IntersectsWith(Rect rect)
    {
      return (rect.X < (X + Width)) && (X < (rect.X + rect.Width)) &&
             (rect.Y < (Y + Height)) && (Y < (rect.Y + rect.Height));
    }

    /// <summary>
    /// Empty is treated as a real rect at the origin; for example, Union(Empty, (5, 5, 1, 1)) gives
    /// (0, 0, 6, 6).
    /// </summary>
    public static Rect Union(Rect a, Rect b)
    {
      var left = System.Math.Min(a.Left, b.Left);
      var right = System.Math.Max(a.Right, b.Right);
      var top = System.Math.Min(a.Top, b.Top);
      var bottom = System.Math.Max(a.Bottom, b.Bottom);
      return FromLTRB(left, top, right, bottom);
    }

    public Rect Scale(double scaleFactor)
    {
      return Scale(scaleFactor, scaleFactor);
    }

    /// <summary>
    /// Scales the position as well as the size, that is, relative to the origin; negative factors
    /// throw.
    /// </summary>
    public Rect Scale(double scaleX, double scaleY)
    {
      if (scaleX < 0.0 || scaleY < 0.0)
      {
        throw new ArgumentException("Expected non-negative value");
      }
      return new Rect(X*scaleX, Y*scaleY,
                      Width*scaleX, Height*scaleY);
    }

    public Rect Offset(Point pos)
    {
      return Offset(pos.X, pos.Y);
    }

    public Rect Offset(double x, double y)
    {
      return new Rect(X + x, Y + y, Width, Height);
    }

    /// <summary>
    /// Formats with the current culture, so the decimal separator depends on the user's locale.
    /// </summary>
    public override string ToString()
    {
      return "{" +
             String.Format(CultureInfo.CurrentCulture, "X={0},Y={1},Width={2},Height={3}",
                           X, Y, Width, Height) +
             "}";
    }
  }
}
