/*
 * Reads the DPI once, in the static constructor, from a Graphics over a 1x1 bitmap. It converts
 * sizes, points and images designed at 96 DPI into pixels at that DPI. GetScaleFactor compares a
 * container's current autoscale dimensions with initial ones.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace GrapeCity.QuaveRen.Viewer.Win.Internal
{
    internal static class u
    {
        private const float DefaultDpi = 96f;

        static u()
        {
            using (var image = new Bitmap(1, 1))
            using (var g = Graphics.FromImage(image))
                _dpi = new SizeF(g.DpiX, g.DpiY);
        }

        private static SizeF _dpi;

        public static float DpiX => _dpi.Width;

        public static float DpiY => _dpi.Height;

        /// <summary>
        /// At 144 DPI this gives 1.5 on each axis; at 96 DPI it gives 1.
        /// </summary>
        public static SizeF ScalingFactor => new SizeF(_dpi.Width / DefaultDpi, _dpi.Height / DefaultDpi);

        public static int InchesToPixelsX(float inchesX)
        {
            // Math.Round defaults to round-half-to-even, so 2.5 becomes 2 and 3.5 becomes 4.
            return (int)Math.Round(inchesX * _dpi.Width);
        }

        public static int ScaleToCurrentDpiX(int widthAt96Pdi)
        {
            // DefaultDpi is a float, so the division keeps the fraction. At 144 DPI, 100 becomes
            // 100/96 = 1.0417 inches, and 1.0417 times 144 gives 150 pixels.
            return InchesToPixelsX(widthAt96Pdi / DefaultDpi);
        }

        public static int InchesToPixelsY(float inchesY)
        {
            return (int)Math.Round(inchesY * _dpi.Height);
        }

        public static int ScaleToCurrentDpiY(int heightAt96Pdi)
        {
            return InchesToPixelsY(heightAt96Pdi / DefaultDpi);
        }

        public static System.Drawing.Size ScaleToCurrentDpi(this System.Drawing.Size size)
        {
            return new System.Drawing.Size(ScaleToCurrentDpiX(size.Width), ScaleToCurrentDpiY(size.Height));
        }

        public static System.Drawing.Point ScaleToCurrentDpi(this System.Drawing.Point point)
        {
            return new System.Drawing.Point(ScaleToCurrentDpiX(point.X), ScaleToCurrentDpiY(point.Y));
        }

        public static System.Drawing.Size Scale(this System.Drawing.Size size, SizeF scalingFactor)
        {
            return new System.Drawing.Size((int)Math.Round(size.Width * scalingFactor.Width), (int)Math.Round(size.Height * scalingFactor.Height));
        }

        public static int Scale(this int length, float scalingFactor)
        {
            return (int)Math.Round(length * scalingFactor);
        }

        public static Bitmap ScaleToCurrentDpi(this Image image, Size sizeAt96Dpi)
        {
            // The Bitmap constructor resizes the image to the scaled size and returns a new
            // Bitmap, which the caller must dispose.
            return new Bitmap(image, sizeAt96Dpi.ScaleToCurrentDpi());
        }

        /// <summary>
        /// Scale helps to scale ContainerControl and its children if DisplayDpi != 96
        /// </summary>
        public static SizeF GetScaleFactor(this ContainerControl containerControl, SizeF initialScaleDimensions)
        {
            // Divides current by initial on each axis, so a current 192 over an initial 96 gives
            // 2. A zero initial dimension yields infinity or NaN under float division.
            return new SizeF(containerControl.CurrentAutoScaleDimensions.Width / initialScaleDimensions.Width,
                containerControl.CurrentAutoScaleDimensions.Height / initialScaleDimensions.Height);
        }
    }
}
