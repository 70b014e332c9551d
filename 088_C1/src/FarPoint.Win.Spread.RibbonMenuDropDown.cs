/*
 * Lays out a Quick Access Toolbar context menu popup. It measures the stack scroll panel, sizes
 * the scroll stack to match and adds a 4-pixel border. When the menu's PopupControl is visible,
 * the popup is centered over the part of that control inside the screen working area. Otherwise it
 * is placed at PopupLocation, flipping sideways or upward to stay on screen. The host control is
 * whatever the menu's CloseForm returns.
 */
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;

internal class RibbonPopupLayout : DropDownPanel
{
 public RibbonPopupLayout(QatContextMenu contextMenu)
  : base(contextMenu)
 {
 }

 protected override bool TryLayoutOverride(ref int x, ref int y, ref int width, ref int height, Rectangle bounds)
 {
  QatContextMenu contextMenu = (QatContextMenu)(object)RibbonDropDown;
  ScrollablePanel panel = Layout.StackScrollPanel;
  // Width and height are set to -1 before Layout and then read back as the measured size.
  panel.Width = -1;
  panel.Height = -1;
  using (Graphics graphics = View.CreateGraphics())
  {
   panel.Layout(graphics);
  }
  width = panel.Width;
  height = panel.Height;
  Layout.ScrollStack.Size = new Size(width, height);
  Layout.StackMinHeight = height;
  Layout.ScrollStack.Height = height;
  width += 4;
  height += 4;
  x = contextMenu.PopupLocation.X;
  y = contextMenu.PopupLocation.Y;
  Rectangle workingArea;
  Control control = contextMenu.PopupControl;
  if (control != null && control.Visible)
  {
   // Example: a control spanning x 100..500 and a popup 200 wide gives x = (400-200)/2+100 = 200
   // before clamping.
   Rectangle controlBounds = control.RectangleToScreen(control.ClientRectangle);
   x = controlBounds.Width / 2 + controlBounds.X;
   y = controlBounds.Height / 2 + controlBounds.Y;
   workingArea = Screen.FromPoint(new Point(x, y)).WorkingArea;
   controlBounds.Intersect(workingArea);
   x = (controlBounds.Width - width) / 2 + controlBounds.X;
   if (x + width > workingArea.Right)
   {
    x = workingArea.Right - width;
   }
   if (x < workingArea.Left)
   {
    x = workingArea.Left;
   }
   y = (controlBounds.Height - height) / 2 + controlBounds.Y;
   if (y + height > workingArea.Bottom)
   {
    y = workingArea.Bottom - height;
   }
   if (y < workingArea.Top)
   {
    y = workingArea.Top;
   }
  }
  else
  {
   workingArea = Screen.FromPoint(new Point(x, y)).WorkingArea;
   // The default menu opens right of the point, flips left on overflow and falls back to the right
   // edge. A custom menu prefers the left, e.g. point 50, width 200, area 0..1000: -150 is
   // off-screen and 250 fits, so x returns to 50.
   if (!contextMenu.UseCustomMenu)
   {
    if (x + width > workingArea.Right)
    {
     x -= width;
     if (x < workingArea.Left)
     {
      x = workingArea.Right - width;
     }
    }
   }
   else
   {
    x -= width;
    if (x < workingArea.Left && x + width + width <= workingArea.Right)
    {
     x += width;
    }
   }
   if (x < workingArea.Left)
   {
    x = workingArea.Left;
   }
   // Flips above the point on bottom overflow; if that passes the top, it is aligned to the
   // working area's bottom.
   if (y + height > workingArea.Bottom)
   {
    y -= height;
    if (y < workingArea.Top)
    {
     y = workingArea.Bottom - height;
    }
   }
  }
  return true;
 }

 protected override Control GetHostControl()
 {
  return ((QatContextMenu)(object)RibbonDropDown).CloseForm();
 }
}
