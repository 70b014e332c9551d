/*
 * Scales pixel sizes laid out for 96 DPI to a target DPI, either one passed in or the display DPI
 * read once on first use. The int overload does the arithmetic and the Size, Thickness and Style
 * overloads apply it member by member, so they all truncate alike. Bitmaps are resampled and
 * replace the caller's instance, and the scroll bar and border helpers pass the DPI to WinForms
 * per-DPI metrics.
 */
namespace C1.Win.Util
{
    using C1.Framework;
    using C1.Util.Win;
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    internal static class DpiHelper
    {
        public const int DEFAULT_DPI = 96;

        /// <summary>
        /// Averages the display's horizontal and vertical logical DPI with integer division, so 96
        /// and 97 give 96.
        /// </summary>
        static DpiHelper()
        {
            var hIC = Win32.CreateIC("DISPLAY", IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            var dpix = Win32.GetDeviceCaps(hIC, 88 /*LOGPIXELSX*/);
            var dpiy = Win32.GetDeviceCaps(hIC, 90 /*LOGPIXELSY*/);
            Win32.DeleteDC(hIC);
            SystemDpi = (dpix + dpiy) / 2;
        }

        public static int SystemDpi { get; private set; }

        public static int ScaleToSystemDPI(int value)
        {
            return ScaleToDPI(value, SystemDpi);
        }

        public static Size ScaleToSystemDPI(Size value)
        {
            return ScaleToDPI(value, SystemDpi);
        }

        /// <summary>
        /// Multiplies in double and truncates toward zero, so 15 at 144 DPI gives 22 rather than
        /// 22.5 or 23.
        /// </summary>
        public static int ScaleToDPI(int value, int dpi)
        {
            return (int)(value * (dpi / (double)DEFAULT_DPI));
        }

        public static Size ScaleToDPI(Size value, int dpi)
        {
            return new Size(ScaleToDPI(value.Width, dpi), ScaleToDPI(value.Height, dpi));
        }

        public static Thickness ScaleToDPI(Thickness value, int dpi)
        {
            return new Thickness(
                ScaleToDPI(value.Left, dpi), ScaleToDPI(value.Top, dpi),
                ScaleToDPI(value.Right, dpi), ScaleToDPI(value.Bottom, dpi));
        }

        /// <summary>
        /// Rescales the style in place, so a style passed in twice is scaled twice.
        /// </summary>
        public static void ScaleToDPI(C1.Framework.Style value, int dpi)
        {
            value.BackImagePadding = ScaleToDPI(value.BackImagePadding, dpi);
            value.Border = ScaleToDPI(value.Border, dpi);
            value.ChildSpacing = ScaleToDPI(value.ChildSpacing, dpi);
            value.Margins = ScaleToDPI(value.Margins, dpi);
            value.Padding = ScaleToDPI(value.Padding, dpi);
        }

        /// <summary>
        /// The caller's bitmap is disposed, and the ref is replaced with a new bitmap of the scaled
        /// size and the same pixel format; a null bitmap is left as is.
        /// </summary>
        public static void ScaleBitmapLogicalToDevice(ref Bitmap bitmap, int dpi)
        {
            if (bitmap == null)
            {
                return;
            }

            var destSize = ScaleToDPI(bitmap.Size, dpi);
            var bitmap2 = new Bitmap(destSize.Width, destSize.Height, bitmap.PixelFormat);

            using (var g = Graphics.FromImage(bitmap2))
            {
                var mode = InterpolationMode.Invalid;
                // The rounded percentage picks the filter: 96 or 192 DPI give 100 or 200 and
                // nearest neighbour, 72 gives 75 and bilinear, and 120 gives 125 and bicubic.
                var ratiox = (int)Math.Round(((double)dpi / DEFAULT_DPI) * 100);
                if (ratiox % 100 == 0)
                {
                    // whole multiples, i.e. 100% or 200%
                    mode = InterpolationMode.NearestNeighbor;
                }
                else if (ratiox < 100)
                {
                    // less than 100% i.e. 75%
                    mode = InterpolationMode.HighQualityBilinear;
                }
                else
                {
                    // between 100% and 200%, like 125 %.
                    mode = InterpolationMode.HighQualityBicubic;
                }
                g.InterpolationMode = mode;
                var srcRect = new RectangleF(0, 0, bitmap.Size.Width, bitmap.Size.Height);
                var dstRect = new RectangleF(0, 0, destSize.Width, destSize.Height);
                // The half-pixel shift makes GDI+ sample at pixel centres, so the edge rows and
                // columns are not blended outward.
                srcRect.Offset(-0.5F, -0.5F);
                g.DrawImage(bitmap, dstRect, srcRect, GraphicsUnit.Pixel);
            }
            if (bitmap2 != null)
            {
                // The old bitmap is disposed only after the Graphics block ends, since DrawImage
                // reads from it until then.
                bitmap.Dispose();
                bitmap = bitmap2;
            }
        }

        public static int GetVerticalScrollBarWidth(int dpi)
        {
            return SystemInformation.GetVerticalScrollBarWidthForDpi(dpi);
        }

        public static int GetHorizontalScrollBarHeight(int dpi)
        {
            return SystemInformation.GetHorizontalScrollBarHeightForDpi(dpi);
        }

        public static int GetHorizontalScrollBarArrowWidth(int dpi)
        {
            return SystemInformation.GetHorizontalScrollBarArrowWidthForDpi(dpi);
        }

        public static Size GetBorderSize(int dpi)
        {
            return SystemInformation.GetBorderSizeForDpi(dpi);
        }
    }
}
