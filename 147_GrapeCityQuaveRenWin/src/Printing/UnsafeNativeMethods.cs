/*
 * P/Invoke declarations for three gdi32 functions that create a device context, reset it with a
 * new device-mode block, and query its capabilities by index.
 */
using System;
using System.Runtime.InteropServices;

namespace GrapeCity.QuaveRen.Win.Printing
{
    internal static class UnsafeNativeMethods
    {
        /// <summary>
        /// Only this import sets SetLastError, so Marshal.GetLastWin32Error is meaningful after
        /// CreateDC and not after ResetDC or GetDeviceCaps.
        /// </summary>
        [DllImport("gdi32.dll", CharSet = CharSet.Auto, EntryPoint = "CreateDC", SetLastError = true)]
        public static extern IntPtr CreateDC(string lpszDriver, string lpszDeviceName, string lpszOutput, HandleRef devMode);

        [DllImport("gdi32.dll", CharSet = CharSet.Auto, EntryPoint = "ResetDC")]
        public static extern IntPtr ResetDC(IntPtr hDC, IntPtr pDevMode);

        [DllImport("gdi32.dll", CharSet = CharSet.Auto, ExactSpelling = true, EntryPoint = "GetDeviceCaps")]
        public static extern int GetDeviceCaps(HandleRef hDC, int nIndex);
    }
}
