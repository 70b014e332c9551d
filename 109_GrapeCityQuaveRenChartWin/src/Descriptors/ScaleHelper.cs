/*
 * Converts device-independent values to pixels using the DPI, which is read once when the type is
 * first used, and scales sizes and integers by given factors.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Chart.Win.Descriptors
{
	static class ScaleHelper
	{
		private const float DefaultDpi = 96f;
		private static PointF _dpi;

		/// <summary>
		/// Reads the DPI from a graphics context over a temporary 1x1 bitmap and keeps it for all
		/// later calls.
		/// </summary>
		static ScaleHelper()
		{
			using (var bitmap = new Bitmap(1, 1))
			using (var graphics = Graphics.FromImage(bitmap))
				_dpi = new PointF(graphics.DpiX, graphics.DpiY);
		}

		public static float DpiX { get { return _dpi.X; } }
		public static float DpiY { get { return _dpi.Y; } }

		public static SizeF DpiScaleFactor 
		{ 
			get 
			{ 
				// At 144 DPI this gives 1.5 on each axis.
				return new SizeF(_dpi.X / DefaultDpi, _dpi.Y / DefaultDpi); 
			} 
		}

		/// <summary>
		/// The value is multiplied by the DPI directly, so it acts as inches: 0.5 at 96 DPI rounds
		/// to 48 pixels.
		/// </summary>
		public static int PointsToPixelsX(float value) { return (int)Math.Round(value * _dpi.X); }
		/// <summary>
		/// Divides by 96 first, so at 120 DPI a value of 100 becomes 100 / 96 * 120 = 125 pixels.
		/// </summary>
		public static int DipsToPixelsX(int value) { return PointsToPixelsX(value / DefaultDpi); }

		public static int PointsToPixelsY(float value) { return (int)Math.Round(value * _dpi.Y); }
		public static int DipsToPixelsY(int value) { return PointsToPixelsY(value / DefaultDpi); }

		public static Size ScaleSizeFromDips(this Size size) { return new Size(DipsToPixelsX(size.Width), DipsToPixelsY(size.Height)); }
		public static Point ScalePointFromDips(this Point point) { return new Point(DipsToPixelsX(point.X), DipsToPixelsY(point.Y)); }

		public static Size ScaleSize(this Size size, SizeF factors) { return new Size((int)Math.Round(size.Width * factors.Width), (int)Math.Round(size.Height * factors.Height)); }
		public static int ScaleInt(this int value, float factor) { return (int)Math.Round(value * factor); }

		/// <summary>
		/// The target size is treated as DIPs and converted to pixels before the image is
		/// resampled.
		/// </summary>
		public static Bitmap CreateScaledBitmap(this Image image, Size toSize) { return new Bitmap(image, toSize.ScaleSizeFromDips()); }

		/// <summary>
		/// Divides the container's current autoscale dimensions by the given factors on each axis,
		/// so a zero factor gives infinity or NaN.
		/// </summary>
		public static SizeF GetAutoScaleRatio(this ContainerControl container, SizeF ignoreFactors)
		{
			return new SizeF(
				container.CurrentAutoScaleDimensions.Width / ignoreFactors.Width,
				container.CurrentAutoScaleDimensions.Height / ignoreFactors.Height);
		}
	}
}
