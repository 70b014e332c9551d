/*
 * Tracks mouse moves on the panel itself to find the child button under the pointer and show that
 * button's ToolTip text when it is disabled. MouseMove looks at the direct child, or one level
 * into a UserControl, and then shows, swaps or hides the tip. MouseEnter and MouseLeave hide it.
 * The handlers share three fields: _currentToolTipControl, which is the button whose tip is
 * showing; _hover; and last, the time of the latest MouseEnter.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.Win.Controls
{
    //Background: This Panel implementation helps to show tooltip for buttons with disabled state.
    [ToolboxItem(false),EditorBrowsable(EditorBrowsableState.Never)]
     public class TooltipPanel:Panel
    {
        private ToolTip _toolTip;
        private Control _currentToolTipControl = null;
        private bool _hover=false;
        private DateTime last;

        public TooltipPanel(ToolTip toolTip=null)
        {
            if (toolTip != null)
            {
                _toolTip = toolTip;
                this.MouseMove += ContainerPanel_MouseMove;
                this.MouseLeave +=
                    ContainerPanel_MouseLeave;
                this.MouseEnter+=TooltipPanel_MouseEnter;
            }
        }

        private void TooltipPanel_MouseEnter(object sender, EventArgs e)
        {
           if (_currentToolTipControl != null)
            {
                if (!_hover)
                {
                    _toolTip.Hide(_currentToolTipControl);
                }

                _currentToolTipControl = null;
            }
            // Only this line sets last, so MouseMove ignores moves for 200 ms after each entry,
            // not between moves. For example, after entering at 0 ms, a move at 150 ms is skipped
            // and one at 250 ms is handled.
            last = DateTime.Now;

        }

        private void ContainerPanel_MouseLeave(object sender, EventArgs e)
        {
          
            if(_currentToolTipControl!=null)
            {
                // MousePosition is in screen coordinates, so it is mapped into the button's client
                // area; if the pointer is still over the button, the tip stays.
                _hover = _currentToolTipControl.ClientRectangle.Contains(_currentToolTipControl.PointToClient(Control.MousePosition));
                if(!_hover)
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
            // Disabled children are found too. Over empty panel area the method returns, and any
            // shown tip stays.
            var controlAtPoint = (sender as Control).GetChildAtPoint(location);
            if (controlAtPoint == null)
                return;

            location =controlAtPoint.PointToClient((sender as Control).PointToScreen(e.Location));
            var button = controlAtPoint as Button ?? (controlAtPoint as UserControl)?.GetChildAtPoint(location) as Button;
            if (button != null)
            {
                if (!((Control)button).Enabled && _currentToolTipControl != button)
                {
                    if (_currentToolTipControl != null)
                    {
                        _toolTip.Hide(_currentToolTipControl);
                    }

                    string text = _toolTip.GetToolTip((Control)button);

                    if (string.IsNullOrEmpty(text) && _hover)
                    {
                        return;
                    }

                    // X is 20 pixels right of location, so 35 gives 55. Y equal to the button's
                    // Height puts the tip at its bottom edge, and it shows for 2000 ms.
                    _toolTip.Show(text, (IWin32Window)button, location.X + 20, ((Control)button).Height, 2000);
                    _currentToolTipControl = button;
                }
                return;
            }
          
            if (_currentToolTipControl != null)
            {

                _toolTip.Hide(_currentToolTipControl);
                _currentToolTipControl = null;
            }
        }
    }
}
