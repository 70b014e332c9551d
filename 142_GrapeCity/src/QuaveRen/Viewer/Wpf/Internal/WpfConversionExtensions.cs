/*
 * Converts geometry and colour values between the viewer's own types and WPF types by copying
 * fields one to one, and scales WPF rectangles by either the screen DPI or a fixed factor of 96.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using GrapeCity.QuaveRen.Viewer.Wpf.Internal;

namespace GrapeCity.QuaveRen.Viewer.Wpf.Internal
{
	internal static class WpfConversionExtensions
	{
        public static System.Windows.Media.Color ToWpfSystem(this GrapeCity.Viewer.Common.Color c)
        {
            // Channels are passed in alpha, red, green, blue order on both sides, so a round trip
            // through ToColor keeps the value.
            return System.Windows.Media.Color.FromArgb(c.A, c.R, c.G, c.B);
        }

        public static System.Windows.Point ToWpfSystem(this GrapeCity.Viewer.Common.Point p)
        {
            return new System.Windows.Point(p.X, p.Y);
        }

        public static System.Windows.Size ToWpfSystem(this GrapeCity.Viewer.Common.Size s)
        {
            // WPF Size rejects a negative width or height with an ArgumentException.
            return new System.Windows.Size(s.Width, s.Height);
        }

        public static System.Windows.Rect ToWpfSystem(this GrapeCity.Viewer.Common.Rect r)
        {
            return new System.Windows.Rect(r.X, r.Y, r.Width, r.Height);
        }

        public static GrapeCity.Viewer.Common.Rect ToRect(this System.Windows.Rect r)
        {
            return new GrapeCity.Viewer.Common.Rect(r.X, r.Y, r.Width, r.Height);
        }

	    public static GrapeCity.Viewer.Common.Point ToPoint(this System.Windows.Point p)
	    {
		    return new GrapeCity.Viewer.Common.Point(p.X, p.Y);
	    }

        public static GrapeCity.Viewer.Common.Size ToSize(this System.Windows.Size s)
        {
            return new GrapeCity.Viewer.Common.Size(s.Width, s.Height);
        }

        public static GrapeCity.Viewer.Common.Color ToColor(this System.Windows.Media.Color c)
        {
            return GrapeCity.Viewer.Common.Color.FromArgb(c.A, c.R, c.G, c.B);
        }

        /// <summary>
        /// Every coordinate is multiplied by DpiInfo.ScreenDpi, so position and size scale alike.
        /// </summary>
        public static Rect ToScreen(this Rect rect)
	    {
            return new Rect(rect.X * DpiInfo.ScreenDpi,
			    rect.Y * DpiInfo.ScreenDpi,
			    rect.Width * DpiInfo.ScreenDpi,
			    rect.Height * DpiInfo.ScreenDpi);
	    }

        /// <summary>
        /// This uses a fixed factor of 96 whatever the display: a rect of (1, 2, 3, 4) becomes (96,
        /// 192, 288, 384).
        /// </summary>
        public static Rect ToWpfRenderSystem(this Rect rect)
        {
            return new Rect(rect.X * 96,
                rect.Y * 96,
                rect.Width * 96,
                rect.Height * 96);
        }
    }
}
