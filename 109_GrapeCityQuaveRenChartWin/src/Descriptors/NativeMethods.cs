/*
 * Gathers the Win32 entry points and window-message numbers that the flat designer controls use to
 * draw over native painting. It declares SendMessageA, plus GetWindowDC and ReleaseDC, which are
 * called as a pair around each use of a window device context.
 */
using System;
using System.Runtime.InteropServices;

namespace GrapeCity.QuaveRen.Chart.Win.Descriptors
{
    internal class NativeMethods
    {
        [DllImport("user32.dll", EntryPoint = "SendMessageA", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int SendMessageA(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
        [DllImport("user32", EntryPoint = "GetWindowDC")]
        public static extern IntPtr GetWindowDC(IntPtr hWnd);
        [DllImport("user32", EntryPoint = "ReleaseDC")]
        public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        public const int WM_ERASEBKGND = 0x0014;
        public const int WM_PAINT = 0x000F;
        public const int WM_NC_PAINT = 0x0085;
        public const int WM_PRINTCLIENT = 0x0318;
        public const int WM_MOUSEMOVE = 0x200;
        public const int WM_MOUSELEAVE = 0x02A3;

        /// <summary>
        /// The private constructor keeps this holder of static members from being instantiated.
        /// </summary>
        private NativeMethods()
        {
        }
    }
}
