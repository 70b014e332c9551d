/*
 * Scales pixel sizes, paddings and bitmaps from a 96-DPI design basis to the screen's actual DPI
 * for drawing the InputMan cell views. The device DPI and the scaling flag are read lazily by
 * InitializeDeviceDpi, which the three properties trigger on first access, and are then cached in
 * static fields for the process. Every Scale overload is a no-op or a clone unless
 * IsScalingRequired is true. Scaling happens only when the app config key named in
 * EnableHighDpiConfigurationValueName is "true" and the desktop DPI differs from 96.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views
{
    internal static class DpiHelper
    {

        /// <summary>
        /// Design-time basis DPI; a ratio of device DPI to this value is the scale factor on each
        /// axis.
        /// </summary>
        private static float LogicDpiX = 96;

        private static float LogicDpiY = 96;

        /// <summary>
        /// App settings key that must equal "true" (case-insensitive) before the real device DPI is
        /// read at all.
        /// </summary>
        private static string EnableHighDpiConfigurationValueName =
            "EnableWindowsFormsHighDpiAutoResizing";

        #region Private Fields

        /// <summary>
        /// Null means not yet initialized; the getter uses this as its trigger to run
        /// InitializeDeviceDpi.
        /// </summary>
        private static bool? _isScalingRequired = null;

        /// <summary>
        /// NaN marks "not yet read" for the DeviceDpiX getter; InitializeDeviceDpi replaces it with
        /// a real value.
        /// </summary>
        private static float _deviceDpiX = float.NaN;

        private static float _deviceDpiY = float.NaN;

        #endregion

        #region Public Properties

        /// <summary>
        /// Logical units are device dependent pixels. This property returns true if scaling is required to convert logical units to physical units.
        /// </summary>
        public static bool IsScalingRequired
        {
            get
            {
                if (_isScalingRequired == null)
                    InitializeDeviceDpi();
                return _isScalingRequired.GetValueOrDefault();
            }
        }

        public static float DeviceDpiX
        {
            get
            {
                if (double.IsNaN(_deviceDpiX))
                    InitializeDeviceDpi();
                return _deviceDpiX;
            }
        }

        public static float DeviceDpiY
        {
            get
            {
                if (double.IsNaN(_deviceDpiY))
                    InitializeDeviceDpi();
                return _deviceDpiY;
            }
        }


        #endregion

        #region Public Methods

        /// <summary>
        /// Multiplies by DeviceDpiX / 96 and rounds half away from zero, e.g. at 144 DPI, 5 becomes
        /// 7.5 and then 8, and -5 becomes -8.
        /// </summary>
        public static int ScaleX(int x)
        {
            if (IsScalingRequired)
                return (int)Math.Round(DeviceDpiX / LogicDpiX * x, MidpointRounding.AwayFromZero);
            return x;
        }

        /// <summary>
        /// Unlike the int overload, the float and double versions return the unrounded product.
        /// </summary>
        public static float ScaleX(float x)
        {
            if (IsScalingRequired)
                return DeviceDpiX / LogicDpiX * x;
            return x;
        }

        public static double ScaleX(double x)
        {
            if (IsScalingRequired)
                return DeviceDpiX / LogicDpiX * x;
            return x;
        }

        public static int ScaleY(int y)
        {
            if (IsScalingRequired)
                return (int)Math.Round(DeviceDpiY / LogicDpiY * y, MidpointRounding.AwayFromZero);
            return y;
        }
        public static double ScaleY(double y)
        {
            if (IsScalingRequired)
                return DeviceDpiY / LogicDpiY * y;
            return y;
        }

        public static float ScaleY(float y)
        {
            if (IsScalingRequired)
                return DeviceDpiY / LogicDpiY * y;
            return y;
        }

        /// <summary>
        /// Width goes through ScaleX and Height through ScaleY, so each axis uses its own DPI
        /// ratio.
        /// </summary>
        public static Size Scale(Size size)
        {
            if (IsScalingRequired)
            {
                return new Size(ScaleX(size.Width), ScaleY(size.Height));
            }
            return size;
        }

        public static SizeF Scale(SizeF size)
        {
            if (IsScalingRequired)
            {
                return new SizeF(ScaleX(size.Width), ScaleY((float)size.Height));
            }
            return size;
        }

        /// <summary>
        /// Left and Right scale horizontally, Top and Bottom vertically.
        /// </summary>
        public static Padding Scale(Padding padding)
        {
            if (IsScalingRequired)
                return new Padding(ScaleX(padding.Left), ScaleY(padding.Top), ScaleX(padding.Right), ScaleY(padding.Bottom));
            return padding;
        }

        /// <summary>
        /// Always returns a new bitmap, either a clone or a resized copy, so the caller owns and
        /// should dispose the result.
        /// </summary>
        public static Bitmap Scale(Bitmap bmp)
        {
            if (!IsScalingRequired)
                return bmp.Clone() as Bitmap;
            Size size = DpiHelper.Scale(bmp.Size);
            return ScaleTo(bmp, size);
        }

        /// <summary>
        /// Only Bitmap is supported; any other Image type, such as a Metafile, throws
        /// NotSupportedException.
        /// </summary>
        public static Image Scale(Image image)
        {
            if (image is Bitmap)
                return DpiHelper.Scale((Bitmap)image);
            throw new NotSupportedException();
        }

        /// <summary>
        ///  Returns the bitmap scaled to the desired size.
        /// </summary>
        public static Bitmap ScaleTo(Bitmap bmp, Size targetSize)
        {
            // Returns a clone even when no resize is needed, so the result is never the same
            // object as the input.
            if (bmp.Size == targetSize)
                return bmp.Clone() as Bitmap;

            PixelFormat pixelFormat = bmp.PixelFormat;
            // Indexed pixel formats cannot be drawn on, so use 32bpp ARGB instead.
            if ((pixelFormat & PixelFormat.Indexed) != 0)
                pixelFormat = PixelFormat.Format32bppArgb;
            Bitmap bitmap = new Bitmap(targetSize.Width, targetSize.Height, pixelFormat);

            using (var graphics = Graphics.FromImage(bitmap))
            {
                RectangleF sourceRectangle = new RectangleF(0, 0, bmp.Size.Width, bmp.Size.Height);
                RectangleF targetRectangle = new RectangleF(0, 0, bitmap.Size.Width, bitmap.Size.Height);
                // Shifts the source window half a pixel up and left before the bilinear draw,
                // which changes where the filter samples along the image edges.
                sourceRectangle.Offset(-0.5f, -0.5f);
                graphics.InterpolationMode = InterpolationMode.HighQualityBilinear;
                graphics.DrawImage(bmp, targetRectangle, sourceRectangle, GraphicsUnit.Pixel);
            }

            return bitmap;
        }

        public static Image ScaleTo(Image image, Size targetSize)
        {
            if (image is Bitmap)
                return DpiHelper.ScaleTo((Bitmap)image, targetSize);
            throw new NotSupportedException();
        }


        #endregion

        #region Local Helper Functions

        private static void InitializeDeviceDpi()
        {
            // Defaults are set first so that a disabled config key, a failed GetDC or any
            // exception all leave 96 DPI with no scaling.
            _deviceDpiX = 96f;
            _deviceDpiY = 96f;
            _isScalingRequired = false;

            try
            {
                bool isEnableHighDpiPerMonitorSettingKeySet = false;

                // Reads the app config setting; a missing key gives null, which does not equal
                // "true" and so keeps the defaults.
                if (String.Equals(System.Configuration.ConfigurationManager.AppSettings.Get(EnableHighDpiConfigurationValueName), "true", StringComparison.InvariantCultureIgnoreCase))
                {
                    isEnableHighDpiPerMonitorSettingKeySet = true;
                }

                if (isEnableHighDpiPerMonitorSettingKeySet)
                {
                    // Gets a device context for the whole screen and queries its logical pixels
                    // per inch on each axis, then releases it.
                    IntPtr desktopDC = Platform.UnsafeNativeMethods.GetDC(IntPtr.Zero);
                    if (desktopDC != IntPtr.Zero)
                    {
                        const int LOGPIXELSX = 88;
                        const int LOGPIXELSY = 90;
                        _deviceDpiX = Platform.UnsafeNativeMethods.GetDeviceCaps(desktopDC, LOGPIXELSX);
                        _deviceDpiY = Platform.UnsafeNativeMethods.GetDeviceCaps(desktopDC, LOGPIXELSY);
                        Platform.UnsafeNativeMethods.ReleaseDC(IntPtr.Zero, desktopDC);
                    }

                    // Scaling is required if either axis differs from 96, e.g. 120 by 96 still
                    // sets it to true.
                    _isScalingRequired = _deviceDpiX != LogicDpiX || _deviceDpiY != LogicDpiY;
                }
            }
            catch
            {
                // Any failure while reading configuration or calling native methods falls back to
                // the unscaled 96-DPI defaults.
                _deviceDpiX = 96f;
                _deviceDpiY = 96f;
                _isScalingRequired = false;
            }
        }

        #endregion


    }
}
