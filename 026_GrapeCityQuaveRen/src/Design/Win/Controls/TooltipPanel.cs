/*
 * Panel that shows tooltips for disabled buttons inside it by watching the mouse on the panel
 * itself, since disabled children receive no mouse events of their own. It works only when a
 * ToolTip is passed in; without one, no handlers are attached. On a mouse move it finds the child
 * under the cursor, also looking one level into a UserControl. It then shows the button's tooltip
 * text below the button and records that button in _currentToolTipControl so the tooltip is not
 * shown twice. Entering and leaving the panel hide the tooltip again.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.Win.Controls
{
    [ToolboxItem(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class TooltipPanel : Panel
    {
        private ToolTip _toolTip;
        private Control _currentToolTipControl;
        private bool _hover;
        /// <summary>
        /// Time of the last MouseEnter; mouse moves within 200 ms after it are ignored.
        /// </summary>
        private DateTime last;

        public TooltipPanel(ToolTip toolTip = null)
        {
            if (toolTip != null)
            {
                _toolTip = toolTip;
                MouseMove += ContainerPanel_MouseMove;
                MouseLeave += ContainerPanel_MouseLeave;
                MouseEnter += TooltipPanel_MouseEnter;
            }
        }

        private void TooltipPanel_MouseEnter(object sender, EventArgs e)
        {
            if (!(_currentToolTipControl is null) && !_hover)
            {
                _toolTip.Hide(_currentToolTipControl); 
                _currentToolTipControl = null;
            }

            last = DateTime.Now;
        }

        private void ContainerPanel_MouseLeave(object sender, EventArgs e)
        {
            if (!(_currentToolTipControl is null))
            {
                // If the cursor left the panel onto the button whose tooltip is shown, _hover
                // becomes true and the tooltip stays; TooltipPanel_MouseEnter then leaves it alone
                // too.
                _hover = _currentToolTipControl.ClientRectangle.Contains(
                    _currentToolTipControl.PointToClient(MousePosition));
                if (!_hover)
                {
                    _toolTip.Hide(_currentToolTipControl);
                    _currentToolTipControl = null;
                }
            }
        }

        private void ContainerPanel_MouseMove(object sender, MouseEventArgs e)
        {
            if ((DateTime.Now - last).TotalMilliseconds < 200)
                return;

            var location = e.Location;
            var container = sender as Control;
            var ctrl = container.GetChildAtPoint(location);

            if (ctrl is null)
                return;

            location = ctrl.PointToClient(container.PointToScreen(e.Location));
            var btn = ctrl as Button ?? (ctrl as UserControl)?.GetChildAtPoint(location) as Button;
            if (btn != null)
            {
                // Enabled buttons and the button whose tooltip is already shown are skipped.
                if (!btn.Enabled && !ReferenceEquals(_currentToolTipControl, btn))
                {
                    if (_currentToolTipControl != null)
                        _toolTip.Hide(_currentToolTipControl);

                    string tooltipText = _toolTip.GetToolTip(btn);
                    if (String.IsNullOrEmpty(tooltipText) && _hover == true)
                        return;

                    // The tooltip appears 20 pixels right of the cursor, just below the button,
                    // for 2000 ms.
                    _toolTip.Show(tooltipText, btn, location.X + 20, btn.Height, 2000);
                    _currentToolTipControl = btn;
                }
            }
            else
            {
                // Moving onto a child that is not a button hides the current tooltip.
                if (_currentToolTipControl != null)
                {
                    _toolTip.Hide(_currentToolTipControl);
                    _currentToolTipControl = null;
                }
            }
        }
    }
}
