/*
 * Pauses and resumes painting of a Windows Forms control by sending the Win32 WM_SETREDRAW message
 * through user32. The two calls are meant to be paired, and resuming forces a Refresh so that
 * changes made while paused become visible.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    internal class DrawingHelper
    {
        private const int WM_SETREDRAW = 11;

        [DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd, int wMsg, bool wParam, int lParam);

        public static void SuspendDrawing(Control parent)
        {
            // Reading Handle creates the control's window handle if it does not exist yet.
            SendMessage(parent.Handle, WM_SETREDRAW, false, 0);
        }

        public static void ResumeDrawing(Control parent)
        {
            SendMessage(parent.Handle, WM_SETREDRAW, true, 0);
            parent.Refresh();
        }
    }
}
