/*
 * Shows a delayed tooltip over a target control by watching every application message through a
 * filter installed at construction. After ShowWithoutFocus arms it, each mouse message records the
 * cursor position and starts a two-second timer, while key presses, mouse-button presses and wheel
 * turns disarm it. When the timer fires with the cursor unmoved, the text from SetText is shown
 * once. Dispose removes the filter and releases the timer and tooltip.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.Controls
{
    internal sealed class TooltipForm : Form
    {
        private ToolTip _toolTip;
        private string _text;
        private readonly Control _targetControl;
        private IMessageFilter _filter;
        /// <summary>
        /// Keeps ticking every interval until HideForm stops it, so a failed unmoved-cursor check
        /// is retried on the next tick.
        /// </summary>
        private Timer _tooltipShowTimer;
        internal Point _prevMousePosition;

        /// <summary>
        /// Stops Dispose from running twice and stops timer callbacks from touching released
        /// objects.
        /// </summary>
        private bool _disposed;
        private bool _showWindow;

        internal TooltipForm(Control targetControl)
        {
            _tooltipShowTimer = new Timer();
            _tooltipShowTimer.Interval = 2000; //default 2sec
            _tooltipShowTimer.Tick += ToolTipShow;
            _toolTip = new ToolTip();
            _targetControl = targetControl;
            AddMessageFilter();
        }

        protected override void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;
            // Removed whatever the value of disposing, because the application holds the filter,
            // and through it this form, until it is removed.
            RemoveMessageFilter();

            if (disposing)
            {
                if (_tooltipShowTimer != null)
                {
                    _tooltipShowTimer.Enabled = false;
                    _tooltipShowTimer.Tick -= ToolTipShow;
                    _tooltipShowTimer.Dispose();
                    _tooltipShowTimer = null;
                }
                if (_toolTip != null)
                {
                    _toolTip.Dispose();
                    _toolTip = null;
                }
            }
            base.Dispose(disposing);
        }

        internal void InitTimer()
        {
            if (!_showWindow) return;
            _prevMousePosition = MousePosition;
            _tooltipShowTimer.Start();
        }

        private void ToolTipShow(object sender, EventArgs e)
        {
            if (_disposed) return;

            // Show only if the cursor sits where the latest mouse message left it; otherwise keep
            // the timer running.
            if (_prevMousePosition != MousePosition)
            {
                return;
            }
            // Stopping the timer and clearing the armed flag first means the tooltip appears only
            // once per ShowWithoutFocus call.
            HideForm();
            Point p = _targetControl.PointToClient(Cursor.Position);

            // Offset below the cursor by half the current cursor's width, e.g. 16 pixels for a
            // 32-pixel cursor, or none when no cursor is set.
            int cursorHeight = Cursor.Current?.Size.Width ?? 0;

            _toolTip.Show(_text, _targetControl, new Point(p.X, p.Y + (cursorHeight / 2)));
        }

        internal void ShowWithoutFocus()
        {
            _showWindow = true;
            InitTimer();
        }

        internal void HideForm()
        {
            if (_disposed) return;
            _showWindow = false;
            _tooltipShowTimer.Stop();
            _toolTip.Hide(_targetControl);
        }

        internal void SetText(string newText)
        {
            _text = newText;
        }

        private void RemoveMessageFilter()
        {
            if (_filter != null)
            {
                Application.RemoveMessageFilter(_filter);
            }
        }

        private void AddMessageFilter()
        {
            RemoveMessageFilter();
            CreateMessageFilter();
            Application.AddMessageFilter(_filter);
        }

        private void CreateMessageFilter()
        {
            _filter = new TooltipMessageFilter(this);
        }

        private sealed class TooltipMessageFilter : IMessageFilter
        {
            private readonly TooltipForm _tooltipForm;

            internal TooltipMessageFilter(TooltipForm tooltipForm)
            {
                _tooltipForm = tooltipForm;
            }

            public bool PreFilterMessage(ref Message m)
            {
                WM msg = (WM)m.Msg;
                switch (msg)
                {
                    case WM.MOUSEFIRST:
                        _tooltipForm.InitTimer();
                        break;
                    case WM.KEYDOWN:
                    case WM.SYSKEYDOWN:
                    case WM.LBUTTONDOWN:
                    case WM.RBUTTONDOWN:
                    case WM.MBUTTONDOWN:
                    case WM.MOUSEWHEEL:
                        _tooltipForm.HideForm();
                        break;
                }
                // Returning false lets every message reach its normal target, so the filter only
                // observes.
                return false;
            }
        }
    }
}
