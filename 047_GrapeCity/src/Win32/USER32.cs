/*
 * Declares P/Invoke signatures for a few User32 window, device-context and message functions, plus
 * a helper that packs red, green and blue into a Win32 COLORREF.
 */
using System;
using System.Runtime.InteropServices;

namespace Win32
{
    internal static class USER32
    {
        const string USER32_DLL = "User32.dll";

        [DllImport(USER32_DLL, SetLastError = true)]
        public static extern int ShowWindow(IntPtr hWnd, int dwFlags);

        [DllImport(USER32_DLL, SetLastError = true)]
        public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, uint flags);

        [DllImport(USER32_DLL, SetLastError = true)]
        public static extern bool DestroyWindow(IntPtr hWnd);

        [DllImportAttribute("User32.dll")]
        public static extern IntPtr GetDCEx(IntPtr hwnd, IntPtr hrgnclip, uint fdwOptions);

        /// <summary>
        /// A device context obtained from GetDCEx is handed back here, with the same window handle.
        /// </summary>
        [DllImportAttribute("User32.dll")]
        public static extern int ReleaseDC(IntPtr hwnd, IntPtr hDC);

        [DllImport(USER32_DLL, SetLastError = true)]
        public static extern bool SetLayeredWindowAttributes(IntPtr hwnd, uint crKey, byte bAlpha, uint dwFlags);

        [DllImportAttribute("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wp, IntPtr lp);

        /// <summary>
        /// Red fills the low byte, green the next and blue the third, so r=0x12, g=0x34, b=0x56
        /// gives 0x00563412. Nothing masks the inputs, so a component above 255 carries into the
        /// neighbouring byte.
        /// </summary>
        public static uint GenerateCOLORREF(uint r, uint g, uint b)
        {
            var colorRef = (g << 8);
            var colorRef2 = (b << 16);
            return r | colorRef2 | colorRef;
        }
    }
}
