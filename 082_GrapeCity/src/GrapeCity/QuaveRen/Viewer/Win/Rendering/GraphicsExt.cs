/*
 * Provides an extension that tells whether a Graphics draws to a raster printer by asking GDI for
 * the device's technology, plus a factory for a WPF application context built on a new
 * ViewerModel.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security;

namespace GrapeCity.QuaveRen.Viewer.Win.Rendering
{
    [SecuritySafeCritical]
    internal static class GraphicsExt
    {
        public const Int32 TECHNOLOGY = 2;
        public const Int32 DT_RASDISPLAY = 1;     /* Raster display */
        public const Int32 DT_RASPRINTER = 2;     /* Raster printer */
        public const Int32 DT_RASCAMERA = 3;     /* Raster camera  */
        public const Int32 DT_CHARSTREAM = 4;     /* Character-stream, PLP */
        public const Int32 DT_METAFILE = 5;     /* Metafile, VDM         */
        public const Int32 DT_DISPFILE = 6;     /* Display-file          */

        [DllImport("gdi32.dll")]
        static extern Int32 GetDeviceCaps(IntPtr hdc, Int32 nIndex);

        public static Boolean IsPrinter(this Graphics graphics) 
        {
            // The device context is released right after the query, because the Graphics cannot be
            // used while its HDC is held.
            IntPtr hdc = graphics.GetHdc();
            Int32 technology = GetDeviceCaps(hdc, TECHNOLOGY);
            graphics.ReleaseHdc(hdc);
            // Display, metafile and other device kinds all report false.
            return technology == DT_RASPRINTER;
        }
    }
}

namespace GrapeCity.QuaveRen
{
    using Viewer.Wpf;
    using GrapeCity.Viewer.Common.Model;

    public static class PrintExtension
    {
        internal static GrapeCity.Viewer.Common.IApplicationContext CreatePrintContext()
        {
            return new WpfApplicationContext(new ViewerModel(), null);
        }
    }
}
