using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace GrapeCity.Win.Views
{
    /// <summary>
    /// Clicks the mouse at a screen point for an accessibility client's default action (user32; Windows only).
    /// </summary>
    internal static class Mouse
    {
        private const int MOUSEEVENTF_LEFTDOWN = 0x0002;
        private const int MOUSEEVENTF_LEFTUP = 0x0004;
        private const int MOUSEEVENTF_RIGHTDOWN = 0x0008;
        private const int MOUSEEVENTF_RIGHTUP = 0x0010;
        private const int MOUSEEVENTF_MIDDLEDOWN = 0x0020;
        private const int MOUSEEVENTF_MIDDLEUP = 0x0040;

        [DllImport("user32.dll")]
        private static extern bool SetCursorPos(int x, int y);

        [DllImport("user32.dll")]
        private static extern void mouse_event(int flags, int dx, int dy, int data, System.IntPtr extraInfo);

        public static void DoMouseClick(Point screenPoint, MouseButtons button)
        {
            int down, up;
            switch (button)
            {
                case MouseButtons.Right:
                    down = MOUSEEVENTF_RIGHTDOWN; up = MOUSEEVENTF_RIGHTUP;
                    break;
                case MouseButtons.Middle:
                    down = MOUSEEVENTF_MIDDLEDOWN; up = MOUSEEVENTF_MIDDLEUP;
                    break;
                default:
                    down = MOUSEEVENTF_LEFTDOWN; up = MOUSEEVENTF_LEFTUP;
                    break;
            }
            SetCursorPos(screenPoint.X, screenPoint.Y);
            mouse_event(down, 0, 0, 0, System.IntPtr.Zero);
            mouse_event(up, 0, 0, 0, System.IntPtr.Zero);
        }
    }
}
