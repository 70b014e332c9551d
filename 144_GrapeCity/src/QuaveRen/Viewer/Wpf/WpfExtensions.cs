/*
 * Converts the common color, point, size and rect types to and from their WPF counterparts,
 * copying each component unchanged. ToScreen and ToWpfRenderSystem instead multiply every rect
 * component by a DPI value from RenderGlobals.
 */
using System.Windows;
using System.Windows.Media;

namespace GrapeCity.QuaveRen.Viewer.Wpf
{
    internal static class WpfExtensions
    {
        public static Color ToWpfSystem(this GrapeCity.Viewer.Common.Color c)
        {
            return Color.FromArgb(c.A, c.R, c.G, c.B);
        }

        public static Point ToWpfSystem(this GrapeCity.Viewer.Common.Point p)
        {
            return new Point(p.X, p.Y);
        }

        /// <summary>
        /// WPF's Size constructor throws ArgumentException on a negative width or height, so a
        /// negative source size fails here.
        /// </summary>
        public static Size ToWpfSystem(this GrapeCity.Viewer.Common.Size s)
        {
            return new Size(s.Width, s.Height);
        }

        public static Rect ToWpfSystem(this GrapeCity.Viewer.Common.Rect r)
        {
            return new Rect(r.X, r.Y, r.Width, r.Height);
        }

        public static GrapeCity.Viewer.Common.Rect ToRect(this Rect r)
        {
            return new GrapeCity.Viewer.Common.Rect(r.X, r.Y, r.Width, r.Height);
        }

        public static GrapeCity.Viewer.Common.Point ToPoint(this Point p)
        {
            return new GrapeCity.Viewer.Common.Point(p.X, p.Y);
        }

        public static GrapeCity.Viewer.Common.Size ToSize(this Size s)
        {
            return new GrapeCity.Viewer.Common.Size(s.Width, s.Height);
        }

        public static GrapeCity.Viewer.Common.Color ToColor(this Color c)
        {
            return GrapeCity.Viewer.Common.Color.FromArgb(c.A, c.R, c.G, c.B);
        }

        public static Rect ToScreen(this Rect rect)
        {
            // Position and size are scaled alike: at a screen DPI of 120, the rect (1, 1, 2, 3)
            // becomes (120, 120, 240, 360).
            return new Rect(
                rect.X * RenderGlobals.ScreenDpi,
                rect.Y * RenderGlobals.ScreenDpi,
                rect.Width * RenderGlobals.ScreenDpi,
                rect.Height * RenderGlobals.ScreenDpi);
        }

        public static Rect ToWpfRenderSystem(this Rect rect)
        {
            // The factor is the fixed 96, so (1, 1, 2, 3) becomes (96, 96, 192, 288) on any
            // screen.
            return new Rect(
                rect.X * RenderGlobals.RenderDpi,
                rect.Y * RenderGlobals.RenderDpi,
                rect.Width * RenderGlobals.RenderDpi,
                rect.Height * RenderGlobals.RenderDpi);
        }
    }
}
