/*
 * Converts between the viewer's common Color, Point, Size and Rect types and their System.Drawing
 * counterparts. Fonts are copied between the GDI Font and the document Font by passing the same
 * six properties to the other type's constructor.
 */
using System.Drawing;

namespace GrapeCity.QuaveRen.Viewer.Win.Internal
{
    internal static class l
    {
        public static Color ToSystem(this GrapeCity.Viewer.Common.Color c)
        {
            // Round-trips through the packed ARGB integer, so alpha is kept.
            return Color.FromArgb(c.ToArgb());
        }

        public static GrapeCity.Viewer.Common.Color ToGcColor(this Color c)
        {
            return GrapeCity.Viewer.Common.Color.FromArgb(c.ToArgb());
        }

        public static PointF ToSystem(this GrapeCity.Viewer.Common.Point p)
        {
            return new PointF((float)p.X, (float)p.Y);
        }

        public static Point ToSystemI(this GrapeCity.Viewer.Common.Point p)
        {
            // Casting truncates toward zero, so 2.7 becomes 2 and -2.7 becomes -2, while ToSystem
            // keeps the fraction as a float.
            return new Point((int)p.X, (int)p.Y);
        }

        public static SizeF ToSystem(this GrapeCity.Viewer.Common.Size s)
        {
            return new SizeF((float)s.Width, (float)s.Height);
        }

        public static System.Drawing.Size ToSystemRound(this GrapeCity.Viewer.Common.Size s)
        {
            // Rounds to the nearest integer instead of truncating, so a width of 10.6 becomes 11
            // where an int cast would give 10.
            return Size.Round(ToSystem(s));
        }

        public static RectangleF ToSystem(this GrapeCity.Viewer.Common.Rect s)
        {
            return new RectangleF((float)s.X, (float)s.Y, (float)s.Width, (float)s.Height);
        }

        public static GrapeCity.Viewer.Common.Rect ToRect(this RectangleF s)
        {
            return new GrapeCity.Viewer.Common.Rect(s.X, s.Y, s.Width, s.Height);
        }
        
        public static GrapeCity.Viewer.Common.Rect ToRect(this System.Drawing.Rectangle s)
        {
            return new GrapeCity.Viewer.Common.Rect(s.X, s.Y, s.Width, s.Height);
        }
        public static GrapeCity.Viewer.Common.Point ToPoint(this PointF s)
        {
            return new GrapeCity.Viewer.Common.Point(s.X, s.Y);
        }
        public static GrapeCity.Viewer.Common.Point ToPoint(this System.Drawing.Point s)
        {
            return new GrapeCity.Viewer.Common.Point(s.X, s.Y);
        }
        public static RectangleF OffsetBy(this RectangleF rc, PointF p)
        {
            // RectangleF is a struct passed by value, so only the returned copy moves. For
            // example, (10,10,5,5) offset by (2,3) gives (12,13,5,5), and the caller's rectangle
            // is unchanged.
            rc.Location += new SizeF(p);
            return rc;
        }

        public static System.Drawing.Font ToGdi(this GrapeCity.QuaveRen.Document.Drawing.Font font)
        {
            // Creates a new GDI Font on each call; System.Drawing.Font is IDisposable, so the
            // caller owns the result and must dispose it.
            return new System.Drawing.Font(font.Name, font.Size, font.Style, font.Unit, font.GdiCharSet, font.GdiVerticalFont);
        }
        
        public static GrapeCity.QuaveRen.Document.Drawing.Font ToSection(this System.Drawing.Font font)
        {
            return new GrapeCity.QuaveRen.Document.Drawing.Font(font.Name, font.Size, font.Style, font.Unit, font.GdiCharSet, font.GdiVerticalFont);
        }

    }
}
