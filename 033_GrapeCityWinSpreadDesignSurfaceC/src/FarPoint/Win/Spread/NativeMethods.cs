using System;
using System.Runtime.InteropServices;

namespace FarPoint.Win.Spread
{
    /// <summary>Win32 imports of the spread designer: non-client hit-test results, message word helpers, window activation.</summary>
    internal static class NativeMethods
    {
        internal enum NCHITTEST
        {
            HTTRANSPARENT = -1,
            HTCAPTION = 2,
            HTLEFT = 10,
            HTRIGHT = 11,
            HTTOP = 12,
            HTTOPLEFT = 13,
            HTTOPRIGHT = 14,
            HTBOTTOM = 15,
            HTBOTTOMLEFT = 16,
            HTBOTTOMRIGHT = 17,
        }

        internal static class Util
        {
            public static int LOWORD(int n) => (short)(n & 0xFFFF);
            public static int HIWORD(int n) => (short)((n >> 16) & 0xFFFF);

            /// <summary>The cursor of a part that moves its window (the pivot field list's own image is not among the sources: the move cursor).</summary>
            public static System.Windows.Forms.Cursor PivotTableFieldListCursor => System.Windows.Forms.Cursors.SizeAll;
        }

        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern bool RedrawWindow(IntPtr hWnd, IntPtr lprcUpdate, IntPtr hrgnUpdate, uint flags);
    }
}
