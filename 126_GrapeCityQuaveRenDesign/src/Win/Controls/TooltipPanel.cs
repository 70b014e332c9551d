/*
 * Watches mouse movement over a panel so that disabled buttons inside it, which raise no mouse
 * events themselves, still show their ToolTip text. MouseMove hit-tests the child under the
 * pointer, looking one level into a UserControl, shows the tip for a disabled button and records
 * it in _currentToolTipControl; moving onto anything else hides it. MouseLeave and MouseEnter use
 * _hover to keep the tip while the pointer sits over the button itself. MouseMove ignores moves
 * until 200 ms after the last MouseEnter that reset the state.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.Win.Controls
{
    /// <summary>
    /// Shows tooltips for disabled buttons, which don't raise mouse events themselves
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never), ToolboxItem(false)]
    public class TooltipPanel : Panel
    {
        private ToolTip _toolTip;
        private Control _currentToolTipControl;
        /// <summary>
        /// Set on MouseLeave when the pointer is still inside the tracked button's client area;
        /// MouseEnter then keeps the tip showing.
        /// </summary>
        private bool _hover;
        /// <summary>
        /// Moment of the last MouseEnter that got past the _hover check; MouseMove measures its 200
        /// ms delay from here.
        /// </summary>
        private DateTime last;

        public TooltipPanel(ToolTip toolTip = null)
        {
            // Without a ToolTip no handlers are attached and the panel behaves as a plain Panel.
            if (toolTip == null) return;
            this._toolTip = toolTip;
            MouseMove += new MouseEventHandler(ContainerPanel_MouseMove);
            MouseLeave += new EventHandler(ContainerPanel_MouseLeave);
            MouseEnter += TooltipPanel_MouseEnter;
        }

        private void TooltipPanel_MouseEnter(object sender, EventArgs e)
        {
            if (_currentToolTipControl != null)
            {
                if (_hover)
                {
                    return;
                }
                _toolTip.Hide(_currentToolTipControl);
                _currentToolTipControl = null;
            }
            last = DateTime.Now;
        }

        private void ContainerPanel_MouseLeave(object sender, EventArgs e)
        {
            if (_currentToolTipControl != null)
            {
                // Maps the screen cursor into the button's client coordinates to tell whether the
                // pointer left the panel onto the button.
                _hover = _currentToolTipControl.ClientRectangle.Contains(_currentToolTipControl.PointToClient(MousePosition));
                if (_hover)
                {
                    return;
                }
                _toolTip.Hide(_currentToolTipControl);
                _currentToolTipControl = null;
            }
        }

        private void ContainerPanel_MouseMove(object sender, MouseEventArgs e)
        {
            var elapsed = DateTime.Now - last;
            if (elapsed.TotalMilliseconds >= 200)
            {
                Point pos = e.Location;
                // GetChildAtPoint finds direct children only, so a button inside a UserControl is
                // looked up in the next step.
                Control controlAtPoint = (sender as Control).GetChildAtPoint(pos);
                if (controlAtPoint == null) return;

                // Converts the panel-relative point to the child's coordinates by way of screen
                // coordinates.
                Point posInParent = controlAtPoint.PointToClient((sender as Control).PointToScreen(e.Location));
                Button btn = controlAtPoint as Button ?? (controlAtPoint is UserControl ? controlAtPoint.GetChildAtPoint(posInParent) as Button : null);
                if (btn != null)
                {
                    // Only disabled buttons are handled, and the button already shown is skipped
                    // so the tip is not re-shown on every move.
                    if (!btn.Enabled && _currentToolTipControl != btn)
                    {
                        if (_currentToolTipControl != null)
                        {
                            _toolTip.Hide(_currentToolTipControl);
                        }
                        var value = _toolTip.GetToolTip(btn);
                        if (string.IsNullOrEmpty(value) && _hover)
                        {
                            return;
                        }
                        // Places the tip at the button's bottom edge, 20 px right of the pointer's
                        // X in the hit child's coordinates, for 2000 ms.
                        _toolTip.Show(value, btn, posInParent.X + 20, btn.Height, 2000);
                        _currentToolTipControl = btn;
                    }
                }
                else if (_currentToolTipControl != null)
                {
                    // The pointer is over something other than a button, so any tip still showing
                    // is hidden.
                    _toolTip.Hide(_currentToolTipControl);
                    _currentToolTipControl = null;
                }
            }
        }
    }
}
