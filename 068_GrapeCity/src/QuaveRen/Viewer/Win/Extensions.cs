/*
 * Converts between the viewer's common colour and geometry types and their System.Drawing
 * equivalents. Double coordinates become floats, and points become integers only by truncation.
 * Sizes become integers by rounding. OffsetBy returns a moved copy of a rectangle.
 */
using PointF = System.Drawing.PointF;
using Point = System.Drawing.Point;
using SizeF = System.Drawing.SizeF;
using Size = System.Drawing.Size;
using Color = System.Drawing.Color;
using RectangleF = System.Drawing.RectangleF;

namespace GrapeCity.QuaveRen.Viewer.Win
{
  internal static class Extensions
  {
    public static Color ToSystem(this Common.Color c)
    {
      return Color.FromArgb(c.ToArgb());
    }

    public static PointF ToSystem(this Common.Point p)
    {
      return new PointF((float)p.X, (float)p.Y);
    }

    public static Point ToSystemI(this Common.Point p)
    {
      // The int casts truncate toward zero, so 2.7 becomes 2 and -2.7 becomes -2.
      return new Point((int)p.X, (int)p.Y);
    }

    public static SizeF ToSystem(this Common.Size s)
    {
      return new SizeF((float)s.Width, (float)s.Height);
    }

    public static Size ToSystemRound(this Common.Size s)
    {
      // Size.Round rounds each dimension to the nearest integer, so 10.6 by 4.2 becomes 11 by 4.
      return Size.Round(s.ToSystem());
    }

    public static RectangleF ToSystem(this Common.Rect s)
    {
      return new RectangleF((float)s.X, (float)s.Y, (float)s.Width, (float)s.Height);
    }

    public static Common.Rect ToRect(this RectangleF s)
    {
      return new Common.Rect(s.X, s.Y, s.Width, s.Height);
    }

    public static Common.Rect ToRect(this System.Drawing.Rectangle s)
    {
      return new Common.Rect(s.X, s.Y, s.Width, s.Height);
    }

    public static Common.Point ToPoint(this System.Drawing.PointF s)
    {
      return new Common.Point(s.X, s.Y);
    }

    public static Common.Point ToPoint(this System.Drawing.Point s)
    {
      return new Common.Point(s.X, s.Y);
    }

    public static RectangleF OffsetBy(this RectangleF rc, PointF p)
    {
      // RectangleF is a struct, so only this copy moves; the caller's rectangle keeps its
      // location.
      rc.Location += new SizeF(p);
      return rc;
    }
  }
}
