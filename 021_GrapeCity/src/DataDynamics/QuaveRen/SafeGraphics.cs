/*
 * Supplies GDI+ surfaces for measuring and recording without a window. Each thread lazily creates
 * its own 1x1 bitmap, which serves as the source of resolution values and of reference Graphics
 * objects, and CreateMeta records an EMF+ dual metafile against a given reference Graphics.
 * GraphicsFromHDCWorks and IsFullTrust probe whether device-context interop and unrestricted
 * permissions are available by catching the exceptions that follow. Their results sit in plain
 * statics, shared by all threads.
 */
namespace DataDynamics.QuaveRen
{
    internal sealed class SafeGraphics
    {
        [System.ThreadStatic]
        private static System.Drawing.Bitmap __refBitmap;
        [System.ThreadStatic]
        private static System.Drawing.Graphics __refGraphics;
        private static bool? __isFullTrust;

        public static float HorizontalResolution
        {
            get { return (__refBitmap ?? (__refBitmap = new System.Drawing.Bitmap(1, 1))).HorizontalResolution; }
        }
        public static float VerticalResolution
        {
            get { return (__refBitmap ?? (__refBitmap = new System.Drawing.Bitmap(1, 1))).VerticalResolution; }
        }

        /// <summary>
        /// Null until the first probe, then the cached result for every thread.
        /// </summary>
        private static bool? _hdcWorks;

        public static bool GraphicsFromHDCWorks
        {
            get
            {
                if (_hdcWorks.HasValue)
                    return _hdcWorks.Value;
                try
                {
                    var t = System.Drawing.SystemFonts.DefaultFont;
                    using (var g = System.Drawing.Graphics.FromImage(new System.Drawing.Bitmap(10, 10)))
                    {
                        // The probe takes an HDC from a bitmap Graphics, wraps it with FromHdc,
                        // and also opens the screen through FromHwnd(IntPtr.Zero) and
                        // FromHdcInternal. Reaching the inner block means every step succeeded;
                        // any exception records false.
                        var dc = g.GetHdc();
                        using (var sg = System.Drawing.Graphics.FromHdc(dc))
                        using (var otherGraphics = System.Drawing.Graphics.FromHwnd(System.IntPtr.Zero))
                        using (System.Drawing.Graphics.FromHdcInternal((otherGraphics.GetHdc())))
                        {
                            _hdcWorks = true;
                        }
                    }
                }
                catch
                {
                    _hdcWorks = false;
                }
                return _hdcWorks.Value;
            }
        }
        public static System.Drawing.Graphics CreateReferenceGraphics()
        {
            // Each call returns a new Graphics that the caller owns and disposes, all drawing on
            // the same per-thread bitmap.
            var b = __refBitmap ?? (__refBitmap = new System.Drawing.Bitmap(1, 1));
            return System.Drawing.Graphics.FromImage(b);
        }

        public static System.Drawing.Image CreateMeta(System.Drawing.Graphics refGfx, System.Drawing.RectangleF outputRect)
        {
            // While the HDC is held, GDI+ calls on refGfx fail, so it is released as soon as the
            // metafile exists.
            var ptr = refGfx.GetHdc();

            // EmfPlusDual writes both EMF+ and plain EMF records; with a pixel frame unit,
            // outputRect is read in pixels.
            var metafile = new System.Drawing.Imaging.Metafile(ptr, outputRect, 
                                                       System.Drawing.Imaging.MetafileFrameUnit.Pixel, System.Drawing.Imaging.EmfType.EmfPlusDual);

            refGfx.ReleaseHdc(ptr);

            return metafile;
        }

        public static System.Drawing.Graphics ReferenceGraphics
        {
            // Cached per thread, so callers must not dispose it, or later uses on that thread
            // fail.
            get { return __refGraphics ?? (__refGraphics = CreateReferenceGraphics()); }
        }

        public static bool IsFullTrust
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                if (__isFullTrust.HasValue)
                    return __isFullTrust.Value;
                try
                {
                    // Demanding an unrestricted set throws SecurityException when any caller on
                    // the stack lacks full trust, and that path stores false.
                    var ps = new System.Security.PermissionSet(System.Security.Permissions.PermissionState.Unrestricted);
                    ps.Demand();
                    return System.AppDomain.CurrentDomain.IsFullyTrusted;
                }
                catch (System.Security.SecurityException)
                {
                    __isFullTrust = false;
                }
                return __isFullTrust.Value;
            }
        }
    }
}
