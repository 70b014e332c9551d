using System;
using System.Runtime.InteropServices;

namespace GrapeCity.QuaveRen
{
  /// <summary>
  /// Provides access to unmanaged code
  /// </summary>
  /// <remarks>
  /// This class does not suppress stack walks for unmanaged code permission.
  /// </remarks>
  internal static class UnsafeNativeMethods
  {
    /// <summary>
    /// SetLastError lets callers read the Win32 error when a null handle comes back.
    /// </summary>
    [DllImport("gdi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
    public static extern IntPtr CreateDC(string lpszDriver, string lpszDeviceName, string lpszOutput, HandleRef devMode);

    /// <summary>
    /// Returns the device context handle, or zero on failure.
    /// </summary>
    [DllImport("gdi32.dll", CharSet = CharSet.Auto)]
    public static extern IntPtr ResetDC(IntPtr hDC, IntPtr pDevMode);

    /// <summary>
    /// ExactSpelling means no A/W suffix is probed; the export has no such variants.
    /// </summary>
    [DllImport("gdi32.dll", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public static extern int GetDeviceCaps(HandleRef hDC, int nIndex);
  }
}
