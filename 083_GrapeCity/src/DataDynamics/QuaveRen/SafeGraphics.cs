/*
 * Supplies per-thread GDI+ reference objects and cached environment checks for measuring and
 * recording drawing. A 1×1 bitmap, created lazily on each thread, backs the resolution properties,
 * the shared reference Graphics and CreateReferenceGraphics. CreateMeta records a metafile against
 * a caller's device context. The HDC and trust checks store their answers in fields shared by all
 * threads.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Permissions;
using DataDynamics;

namespace DataDynamics.QuaveRen
{
    internal sealed class SafeGraphics
    {
        /// <summary>
        /// ThreadStatic gives each thread its own bitmap and Graphics, so no two threads draw
        /// through the same GDI+ object.
        /// </summary>
        [ThreadStatic]
        private static Bitmap __refBitmap;
        [ThreadStatic]
        private static Graphics __refGraphics;

        static bool? __isFullTrust;
        static bool? _hdcWorks;

        public static float HorizontalResolution
        {
            get
            {
                // The DPI comes from the thread's 1×1 bitmap, which is created on first use.
                if (__refBitmap == null)
                    __refBitmap = new Bitmap(1, 1);
                return __refBitmap.HorizontalResolution;
            }
        }

        public static float VerticalResolution
        {
            get
            {
                if (__refBitmap == null)
                    __refBitmap = new Bitmap(1, 1);
                return __refBitmap.VerticalResolution;
            }
        }

        public static bool GraphicsFromHDCWorks
        {
            get
            {
                // The check runs once per process, and later calls return the stored result.
                if (_hdcWorks != null)
                    return _hdcWorks.Value;
                // Any exception from any of the four Graphics creations records false.
                try
                {
                    Font f = SystemFonts.DefaultFont;
                    using (Graphics g1 = Graphics.FromImage(new Bitmap(10, 10)))
                    {
                        using (Graphics g2 = Graphics.FromHdc(g1.GetHdc()))
                        {
                            using (Graphics g3 = Graphics.FromHwnd(IntPtr.Zero))
                            {
                                using (Graphics g4 = Graphics.FromHdcInternal(g3.GetHdc()))
                                {
                                    _hdcWorks = true;
                                }
                            }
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

        public static Graphics CreateReferenceGraphics()
        {
            if (__refBitmap == null)
                __refBitmap = new Bitmap(1, 1);
            return Graphics.FromImage(__refBitmap);
        }

        public static Image CreateMeta(Graphics refGfx, RectangleF outputRect)
        {
            // EmfPlusDual stores both EMF+ and plain EMF records, so readers that only know GDI
            // can still play the image.
            EmfType emfType = EmfType.EmfPlusDual;
            var hdc = refGfx.GetHdc();
            Image img = new Metafile(hdc, outputRect, MetafileFrameUnit.Pixel, emfType);
            // The HDC must be released before refGfx is used again, since GDI+ rejects calls on a
            // Graphics whose HDC is still held.
            refGfx.ReleaseHdc(hdc);
            return img;
        }

        public static Graphics ReferenceGraphics
        {
            // Created once per thread and reused, so unlike the result of CreateReferenceGraphics
            // it must not be disposed by callers.
            get { return __refGraphics ?? (__refGraphics = CreateReferenceGraphics()); }
        }

        public static bool IsFullTrust
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (__isFullTrust.HasValue) return __isFullTrust.Value;
                try
                {
                    var ps = new PermissionSet(PermissionState.Unrestricted);
                    // Demand throws SecurityException without unrestricted permissions, and only
                    // that failure is stored; a successful check is recomputed on each call.
                    ps.Demand();
                    return AppDomain.CurrentDomain.IsFullyTrusted;
                }
                catch (SecurityException)
                {
                    __isFullTrust = false;
                }
                return __isFullTrust.Value;
            }
        }
    }
}
