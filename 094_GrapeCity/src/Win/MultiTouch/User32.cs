using System;
using System.Runtime.InteropServices;

namespace GrapeCity.Win.MultiTouch
{
    /// <summary>The kind of device that produced the current mouse message.</summary>
    internal enum DeviceType
    {
        Mouse,
        Pen,
        Touch,
    }

    /// <summary>user32 calls of the touch support, and the device of the current mouse message.</summary>
    internal static class User32
    {
        /// <summary>The device that produced a mouse message, as the editors tell it apart; TAP is a touch.</summary>
        public enum MessageDeviceType
        {
            Mouse,
            Pen,
            Touch,
            TAP = Touch,
        }

        public const int WM_SYSCOMMAND = 0x0112;
        public const int SC_CLOSE = 0xF060;
        public const int SW_SHOWNOACTIVATE = 4;

        // GetMessageExtraInfo marks pen and touch input with this signature in its upper 24 bits;
        // bit 7 tells touch from pen.
        private const uint MI_WP_SIGNATURE = 0xFF515700;
        private const uint SIGNATURE_MASK = 0xFFFFFF00;
        private const uint TOUCH_FLAG = 0x80;

        [StructLayout(LayoutKind.Sequential)]
        public struct tagRECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr FindWindow(string className, string windowName);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool IsWindowEnabled(IntPtr hWnd);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool IsWindowVisible(IntPtr hWnd);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GetWindowRect(IntPtr hWnd, out tagRECT rect);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool PostMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool ShowWindow(IntPtr hWnd, int command);

        [DllImport("user32.dll")]
        private static extern IntPtr GetMessageExtraInfo();

        /// <summary>The device of the message being handled; mouse where user32 is not there to ask.</summary>
        public static DeviceType GetMessageDeviceType()
        {
            uint extra;
            try
            {
                extra = unchecked((uint)GetMessageExtraInfo().ToInt64());
            }
            catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
            {
                return DeviceType.Mouse;
            }
            if ((extra & SIGNATURE_MASK) != MI_WP_SIGNATURE)
            {
                return DeviceType.Mouse;
            }
            return (extra & TOUCH_FLAG) != 0 ? DeviceType.Touch : DeviceType.Pen;
        }

        /// <summary>The device of the message being handled, as a <see cref="MessageDeviceType"/>.</summary>
        public static MessageDeviceType GetMessageDevice()
        {
            switch (GetMessageDeviceType())
            {
                case DeviceType.Touch:
                    return MessageDeviceType.Touch;
                case DeviceType.Pen:
                    return MessageDeviceType.Pen;
                default:
                    return MessageDeviceType.Mouse;
            }
        }
    }
}
