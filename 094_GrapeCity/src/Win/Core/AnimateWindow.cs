using System;
using System.Runtime.InteropServices;
using GrapeCity.Win.Spread.InputMan.CellType;

namespace GrapeCity.Win.Core
{
    /// <summary>
    /// Shows and hides a window with the user32 AnimateWindow effect an <see cref="AnimationMode"/> names (roll or
    /// slide in a direction, blend, expand/collapse from the centre); None shows or hides it at once.
    /// </summary>
    internal static class AnimateWindow
    {
        private const int AW_HOR_POSITIVE = 0x00000001;
        private const int AW_HOR_NEGATIVE = 0x00000002;
        private const int AW_VER_POSITIVE = 0x00000004;
        private const int AW_VER_NEGATIVE = 0x00000008;
        private const int AW_CENTER = 0x00000010;
        private const int AW_HIDE = 0x00010000;
        private const int AW_ACTIVATE = 0x00020000;
        private const int AW_SLIDE = 0x00040000;
        private const int AW_BLEND = 0x00080000;

        private const int SW_HIDE = 0;
        private const int SW_SHOWNOACTIVATE = 4;
        private const int SW_SHOW = 5;

        [DllImport("user32.dll", EntryPoint = "AnimateWindow")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool AnimateWindowCore(IntPtr hWnd, int time, int flags);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool ShowWindow(IntPtr hWnd, int command);

        public static void Show(IntPtr handle, int time, AnimationMode mode, bool activate)
        {
            if (mode == AnimationMode.None || time <= 0)
            {
                ShowWindow(handle, activate ? SW_SHOW : SW_SHOWNOACTIVATE);
                return;
            }
            AnimateWindowCore(handle, time, GetFlags(mode) | (activate ? AW_ACTIVATE : 0));
        }

        public static void Hide(IntPtr handle, int time, AnimationMode mode)
        {
            if (mode == AnimationMode.None || time <= 0)
            {
                ShowWindow(handle, SW_HIDE);
                return;
            }
            AnimateWindowCore(handle, time, GetFlags(mode) | AW_HIDE);
        }

        /// <summary>The AW_* flags of a mode: Roll* rolls, Slide* slides, in the direction the name gives.</summary>
        internal static int GetFlags(AnimationMode mode)
        {
            switch (mode)
            {
                case AnimationMode.Blend: return AW_BLEND;
                case AnimationMode.ExpandCollapse: return AW_CENTER;
                case AnimationMode.RollTopToBottom: return AW_VER_POSITIVE;
                case AnimationMode.RollBottomToTop: return AW_VER_NEGATIVE;
                case AnimationMode.RollLeftToRight: return AW_HOR_POSITIVE;
                case AnimationMode.RollRightToLeft: return AW_HOR_NEGATIVE;
                case AnimationMode.RollTopLeftToBottomRight: return AW_HOR_POSITIVE | AW_VER_POSITIVE;
                case AnimationMode.RollTopRightToBottomLeft: return AW_HOR_NEGATIVE | AW_VER_POSITIVE;
                case AnimationMode.RollBottomLeftToTopRight: return AW_HOR_POSITIVE | AW_VER_NEGATIVE;
                case AnimationMode.RollBottomRightToTopLeft: return AW_HOR_NEGATIVE | AW_VER_NEGATIVE;
                case AnimationMode.SlideTopToBottom: return AW_SLIDE | AW_VER_POSITIVE;
                case AnimationMode.SlideBottomToTop: return AW_SLIDE | AW_VER_NEGATIVE;
                case AnimationMode.SlideLeftToRight: return AW_SLIDE | AW_HOR_POSITIVE;
                case AnimationMode.SlideRightToLeft: return AW_SLIDE | AW_HOR_NEGATIVE;
                case AnimationMode.SlideTopLeftToBottomRight: return AW_SLIDE | AW_HOR_POSITIVE | AW_VER_POSITIVE;
                case AnimationMode.SlideTopRightToBottomLeft: return AW_SLIDE | AW_HOR_NEGATIVE | AW_VER_POSITIVE;
                case AnimationMode.SlideBottomLeftToTopRight: return AW_SLIDE | AW_HOR_POSITIVE | AW_VER_NEGATIVE;
                case AnimationMode.SlideBottomRightToTopLeft: return AW_SLIDE | AW_HOR_NEGATIVE | AW_VER_NEGATIVE;
                default: return 0;
            }
        }
    }
}
