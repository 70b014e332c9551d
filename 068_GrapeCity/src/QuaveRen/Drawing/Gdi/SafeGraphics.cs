/*
 * Supplies 1x1 reference bitmaps and Graphics for measuring text without a screen, plus cached
 * checks of whether handle-based Graphics creation works and whether code runs with full trust.
 * The bitmap and Graphics are thread-static, so each thread lazily builds its own, while the two
 * check results are plain statics shared by all threads.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Permissions;
namespace GrapeCity.QuaveRen.Drawing.Gdi
{
  public sealed class SafeGraphics
  {
    /// <summary>
    /// Whichever member touches it first creates it; the resolution properties and
    /// CreateReferenceGraphics share it.
    /// </summary>
    [ThreadStatic]
    private static Bitmap __refBitmap;

    [ThreadStatic]
    private static Graphics __refGraphics;

    private static bool? _hdcWorks;

    private static bool? __isFullTrust;

    public static float HorizontalResolution
    {
      get
      {
        if (__refBitmap == null)
        {
          __refBitmap = new Bitmap(1, 1);
        }
        return __refBitmap.HorizontalResolution;
      }
    }

    public static float VerticalResolution
    {
      get
      {
        if (__refBitmap == null)
        {
          __refBitmap = new Bitmap(1, 1);
        }
        return __refBitmap.VerticalResolution;
      }
    }

    public static bool GraphicsFromHDCWorks
    {
      get
      {
        if (_hdcWorks.HasValue)
        {
          return _hdcWorks.Value;
        }
        try
        {
          Font defaultFont = SystemFonts.DefaultFont;
          // Tries wrapping an existing HDC and the screen DC from a null window handle; any
          // exception marks this as not working, and the result is cached.
          using (Graphics graphics = Graphics.FromImage(new Bitmap(10, 10)))
          {
            IntPtr hdc = graphics.GetHdc();
            using (Graphics.FromHdc(hdc))
            {
              using (Graphics graphics2 = Graphics.FromHwnd(IntPtr.Zero))
              {
                IntPtr hdc2 = graphics2.GetHdc();
                using (Graphics.FromHdcInternal(hdc2))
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

    /// <summary>
    /// Each call returns a new Graphics over the per-thread bitmap, which the caller disposes, as
    /// GetLines does.
    /// </summary>
    public static Graphics CreateReferenceGraphics()
    {
      if (__refBitmap == null)
      {
        __refBitmap = new Bitmap(1, 1);
      }
      return Graphics.FromImage(__refBitmap);
    }

    /// <summary>
    /// Keeps one cached Graphics per thread instead of one per call.
    /// </summary>
    public static Graphics ReferenceGraphics => __refGraphics ?? (__refGraphics = CreateReferenceGraphics());

    public static bool IsFullTrust
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        if (__isFullTrust.HasValue)
        {
          return __isFullTrust.Value;
        }
        try
        {
          // Only a failed demand is stored; when it passes, IsFullyTrusted is read again on each
          // call.
          new PermissionSet(PermissionState.Unrestricted).Demand();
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
