/*
 * Converts the unqualified Point, Size, Rect and Color types to and from their System.Drawing
 * counterparts, and offsets a RectangleF by a point.
 */
using System.Drawing;
using System.Drawing.Text;
using WpfTextDecorationCollection = System.Windows.TextDecorationCollection;

namespace GrapeCity.Viewer.Common.Tools
{
    internal static class Extensions
    {
        public static System.Drawing.Color ToSystem(this Color c) => System.Drawing.Color.FromArgb(c.ToArgb());
        public static PointF ToSystem(this Point p) => new PointF((float)p.X, (float)p.Y);
        /// <summary>
        /// The integer casts truncate toward zero, so (2.7, -1.5) becomes (2, -1).
        /// </summary>
        public static System.Drawing.Point ToSystemI(this Point p) => new System.Drawing.Point((int)p.X, (int)p.Y);
        public static SizeF ToSystem(this Size s) => new SizeF((float)s.Width, (float)s.Height);
        /// <summary>
        /// Rounds each dimension to the nearest integer, so 10.6 by 3.4 gives 11 by 3.
        /// </summary>
        public static System.Drawing.Size ToSystemRound(this Size s) =>System.Drawing.Size.Round(s.ToSystem());
        public static RectangleF ToSystem(this Rect s) => new RectangleF((float)s.X, (float)s.Y, (float)s.Width, (float)s.Height);
        public static Rect ToRect(this RectangleF s) => new Rect((float)s.X, (float)s.Y, (float)s.Width, (float)s.Height);
        public static Rect ToRect(this System.Drawing.Rectangle s) => new Rect((float)s.X, (float)s.Y, (float)s.Width, (float)s.Height);

        public static Point ToPoint(this PointF s) => new Point(s.X, s.Y);
        public static Point ToPoint(this System.Drawing.Point s) => new Point(s.X, s.Y);

        public static RectangleF OffsetBy(this RectangleF rc, PointF p)
        { rc.Location += new SizeF(p); return rc; }
    }

}
