/*
 * Declares window-message constants and user32 P/Invoke entry points for sending messages and for
 * getting and releasing a window's device context. The private constructor means the class is used
 * only through its static members.
 */
using System;
using System.Runtime.InteropServices;

namespace GrapeCity.QuaveRen.Chart.Win.Support
{
    internal class NativeMethods2
    {
        #region Constant
        public const int WmEraseBackground = 20;
        public const int WmPaint = 15;

        public const int WmNcPaint = 133;
        public const int WmPrint = 792;
        public const int WmParentNotify = 528;

        public const int WmNcMouseLeave = 674;
        #endregion

        /// <summary>
        /// The ANSI entry point; SetLastError lets callers read the Win32 error through
        /// Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessageA", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
        /// <summary>
        /// A device context obtained here covers the whole window and has to be returned with
        /// ReleaseDC.
        /// </summary>
        [DllImport("user32", EntryPoint = "GetWindowDC")]
        public static extern IntPtr GetWindowDC(IntPtr hWnd);
        [DllImport("user32", EntryPoint = "ReleaseDC")]
        public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        private NativeMethods2()
        {
        }
    }
}
