/*
 * Declares Win32 GDI and user32 entry points for building an off-screen memory device context with
 * a bitmap compatible with a window's device context, and for freeing those handles afterwards.
 */
using System.Runtime.InteropServices;

namespace GrapeCity.QuaveRen.Viewer.Wpf
{
    static class NativeMethods
    {
        [DllImport("gdi32.dll")]
        public static extern System.IntPtr CreateCompatibleDC( System.IntPtr hdc );
        [DllImport("gdi32.dll")]
        public static extern System.IntPtr CreateCompatibleBitmap(System.IntPtr hdc, int nWidth, int nHeight);
        [DllImport("user32.dll")]
        public static extern System.IntPtr GetWindowDC(System.IntPtr hwnd);
        /// <summary>
        /// Returns the object that was selected before, which should be selected back before the
        /// device context is deleted.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern System.IntPtr SelectObject(System.IntPtr hdc, System.IntPtr hgdiobj);
        [DllImport("gdi32.dll")]
        public static extern int DeleteDC(System.IntPtr hdc);
        [DllImport("gdi32.dll")]
        public static extern System.IntPtr DeleteObject(System.IntPtr hObject);
    }
}
