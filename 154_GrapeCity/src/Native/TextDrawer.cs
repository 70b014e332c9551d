using System;
using System.Runtime.InteropServices;
using System.Security;
using GrapeCity.Drawing;

namespace GrapeCity.Native
{
    /// <summary>
    /// The user32 text and screen-context calls of the WindowsGraphics files: DrawTextEx (draws, or
    /// with DT_CALCRECT only measures into rect; returns the text height), GetDC and ReleaseDC.
    /// </summary>
    static class TextDrawer
    {
        [DllImport("user32", CharSet = CharSet.Unicode, EntryPoint = "DrawTextExW")]
        public static extern int DrawText(IntPtr hdc, string text, int len, ref Rect rect, uint format, DRAWTEXTPARAMS dtParams);

        [DllImport("user32", CharSet = CharSet.Unicode, EntryPoint = "DrawTextExW")]
        [SecuritySafeCritical]
        public static extern unsafe int DrawText(IntPtr hdc, char* text, int len, ref Rect rect, uint format, DRAWTEXTPARAMS dtParams);

        [DllImport("user32")]
        public static extern IntPtr GetDC(IntPtr hWnd);

        [DllImport("user32")]
        public static extern int ReleaseDC(IntPtr hWnd, IntPtr hdc);

    }

    /// <summary>
    /// Win32 DRAWTEXTPARAMS (tab length and margins for DrawTextEx); the callers pass null.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    class DRAWTEXTPARAMS
    {
        public int cbSize = Marshal.SizeOf(typeof(DRAWTEXTPARAMS));
        public int iTabLength;
        public int iLeftMargin;
        public int iRightMargin;
        public uint uiLengthDrawn;
    }
}
