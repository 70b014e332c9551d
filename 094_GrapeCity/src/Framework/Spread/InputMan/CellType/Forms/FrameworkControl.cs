using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Forms
{
    /// <summary>
    /// A Windows control that also reports the mouse over its non-client area (borders, scroll
    /// bars) through OnNonclientMouse* methods, with the point in screen coordinates.
    /// </summary>
    [ToolboxItem(false)]
    public class FrameworkControl : Control
    {
        private const int WM_NCMOUSEMOVE = 0x00A0;
        private const int WM_NCLBUTTONDOWN = 0x00A1;
        private const int WM_NCLBUTTONUP = 0x00A2;
        private const int WM_NCLBUTTONDBLCLK = 0x00A3;
        private const int WM_NCRBUTTONDOWN = 0x00A4;
        private const int WM_NCRBUTTONUP = 0x00A5;
        private const int WM_NCRBUTTONDBLCLK = 0x00A6;
        private const int WM_NCMBUTTONDOWN = 0x00A7;
        private const int WM_NCMBUTTONUP = 0x00A8;
        private const int WM_NCMBUTTONDBLCLK = 0x00A9;
        private const int WM_NCMOUSEHOVER = 0x02A0;
        private const int WM_NCMOUSELEAVE = 0x02A2;
        private const int WM_CAPTURECHANGED = 0x0215;

        private bool _nonclientMouseIn;
        private bool _nonclientCaptured;
        private MouseButtons _nonclientDownButton;

        /// <summary>True while a mouse button pressed over the non-client area holds the capture.</summary>
        internal bool NonclientCaptured => _nonclientCaptured;

        /// <summary>True when a client point lies in the non-client area; the base control has none.</summary>
        internal virtual bool NonclientHitTest(Point point)
        {
            return false;
        }

        internal virtual void OnNonclientMouseDown(MouseEventArgs e) { }

        internal virtual void OnNonclientMouseUp(MouseEventArgs e) { }

        internal virtual void OnNonclientMouseMove(MouseEventArgs e) { }

        internal virtual void OnNonclientMouseClick(MouseEventArgs e) { }

        internal virtual void OnNonclientMouseDoubleClick(MouseEventArgs e) { }

        internal virtual void OnNonclientMouseEnter(EventArgs e) { }

        internal virtual void OnNonclientMouseLeave(EventArgs e) { }

        internal virtual void OnNonclientMouseHover(EventArgs e) { }

        internal virtual void OnNonclientMouseCaptureChanged(EventArgs e) { }

        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case WM_NCMOUSEMOVE:
                    if (!_nonclientMouseIn)
                    {
                        _nonclientMouseIn = true;
                        OnNonclientMouseEnter(EventArgs.Empty);
                    }
                    OnNonclientMouseMove(CreateMouseEventArgs(ref m, MouseButtons.None, 0));
                    break;
                case WM_NCLBUTTONDOWN:
                case WM_NCRBUTTONDOWN:
                case WM_NCMBUTTONDOWN:
                    _nonclientDownButton = ButtonOf(m.Msg);
                    _nonclientCaptured = true;
                    OnNonclientMouseDown(CreateMouseEventArgs(ref m, _nonclientDownButton, 1));
                    break;
                case WM_NCLBUTTONUP:
                case WM_NCRBUTTONUP:
                case WM_NCMBUTTONUP:
                    {
                        MouseButtons button = ButtonOf(m.Msg);
                        MouseEventArgs e = CreateMouseEventArgs(ref m, button, 1);
                        OnNonclientMouseUp(e);
                        if (_nonclientCaptured && button == _nonclientDownButton)
                            OnNonclientMouseClick(e);
                        _nonclientCaptured = false;
                    }
                    break;
                case WM_NCLBUTTONDBLCLK:
                case WM_NCRBUTTONDBLCLK:
                case WM_NCMBUTTONDBLCLK:
                    OnNonclientMouseDoubleClick(CreateMouseEventArgs(ref m, ButtonOf(m.Msg), 2));
                    break;
                case WM_NCMOUSEHOVER:
                    OnNonclientMouseHover(EventArgs.Empty);
                    break;
                case WM_NCMOUSELEAVE:
                    _nonclientMouseIn = false;
                    OnNonclientMouseLeave(EventArgs.Empty);
                    break;
                case WM_CAPTURECHANGED:
                    if (_nonclientCaptured)
                    {
                        _nonclientCaptured = false;
                        OnNonclientMouseCaptureChanged(EventArgs.Empty);
                    }
                    break;
            }
            base.WndProc(ref m);
        }

        private static MouseButtons ButtonOf(int msg)
        {
            switch (msg)
            {
                case WM_NCRBUTTONDOWN:
                case WM_NCRBUTTONUP:
                case WM_NCRBUTTONDBLCLK:
                    return MouseButtons.Right;
                case WM_NCMBUTTONDOWN:
                case WM_NCMBUTTONUP:
                case WM_NCMBUTTONDBLCLK:
                    return MouseButtons.Middle;
                default:
                    return MouseButtons.Left;
            }
        }

        /// <summary>The non-client messages carry the point in screen coordinates, low and high words of LParam.</summary>
        private static MouseEventArgs CreateMouseEventArgs(ref Message m, MouseButtons button, int clicks)
        {
            int lParam = unchecked((int)m.LParam.ToInt64());
            return new MouseEventArgs(button, clicks, (short)(lParam & 0xFFFF), (short)((lParam >> 16) & 0xFFFF), 0);
        }
    }
}
