/*
 * Implements the drop-down form for a calendar host. It places the popup against the target,
 * clamps it horizontally to the screen working area and opens it below or above. F4 or Alt+Up
 * closes it. Its view reports the Window accessibility role. The view also drops mouse capture
 * whenever a press lands on a calendar day cell.
 */
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Ribbon;
using DropDownAlignment = C1.Win.Ribbon.DropDownAlignment; // the drop-downs' Alignment type

internal class RibbonGalleryLayout : RibbonDropDownForm
{
 public RibbonGalleryLayout(CalendarHost calendarHost)
  : base(calendarHost)
 {
  ReturnFocus = true;
  CanActivate = true;
  IsEnterBlocked = true;
  IsEscapeBlocked = true;
  HasBorder = true;
 }

 internal override XView CreateView()
 {
  return new RibbonGalleryAccessibleView();
 }

 protected override Image PopupImage
 {
  get
  {
   _ = RibbonDropDown.RibbonItem.RibbonControl;
   return base.PopupImage;
  }
 }

 internal override AccessibleRole AccessibilityRole
 {
  get
  {
   return AccessibleRole.Window;
  }
 }

 protected override void PositionPopup(ref int x, ref int y, ref int width, ref int height, Rectangle targetBounds)
 {
  // A 4-logical-unit border is added before positioning.
  width += LogicalToDeviceUnits(4);
  height += LogicalToDeviceUnits(4);
  Rectangle bounds = targetBounds;
  Rectangle workingArea = Screen.FromRectangle(bounds).WorkingArea;
  bool rightToLeft = RibbonDropDown.IsRightToLeft;
  switch (RibbonDropDown.Alignment)
  {
  case DropDownAlignment.Default:
   // Subtraction binds tighter than >>, so this centers a popup at least as wide as the target: X
   // 100, width 80, popup 200 gives 100 - 60 = 40. Narrower popups align right in LTR, left in
   // RTL.
   if (width >= bounds.Width)
   {
    x = bounds.X - (width - bounds.Width >> 1);
   }
   else if (!rightToLeft)
   {
    x = bounds.Right - width;
   }
   else
   {
    x = bounds.X;
   }
   break;
  case DropDownAlignment.Left:
   x = ((!rightToLeft) ? bounds.X : (bounds.Right - width));
   break;
  case DropDownAlignment.Center:
   x = bounds.X + (bounds.Width - width) / 2;
   break;
  case DropDownAlignment.Right:
   x = ((!rightToLeft) ? (bounds.Right - width) : bounds.X);
   break;
  }
  if (x + width > workingArea.Right)
  {
   x = workingArea.Right - width;
  }
  // Runs after the right-edge clamp, so the left edge wins for an over-wide popup.
  if (x < workingArea.Left)
  {
   x = workingArea.Left;
  }
  if (ShowsDropDownsOnTop)
  {
   y = bounds.Top - height;
   if (y < workingArea.Top)
   {
    y = workingArea.Top;
   }
  }
  else
  {
   // Below, then above; if above passes the top, it is aligned to the working area's bottom and
   // may overlap the target.
   y = bounds.Bottom;
   if (y + height > workingArea.Bottom)
   {
    y = bounds.Top - height;
    if (y < workingArea.Top)
    {
     y = workingArea.Bottom - height;
    }
   }
  }
 }

 protected override void OnKeyDown(KeyEventArgs e)
 {
  base.OnKeyDown(e);
  // Keys.Alt must be the only modifier; F4 must be pressed with no modifiers, since KeyData
  // includes them.
  if (!e.Handled && !AreKeyTipsVisible && ((e.KeyData == Keys.F4) || (e.Modifiers == Keys.Alt && e.KeyCode == Keys.Up)))
  {
   e.Handled = true;
   TryClose();
  }
 }

 private class RibbonGalleryAccessibleView : RibbonDropDownForm.DropDownView
 {
  public RibbonGalleryAccessibleView()
  {
   SmallChange = new Size(0, 0);
  }

  protected override void OnMouseDown(MouseEventArgs e)
  {
   base.OnMouseDown(e);
   // After the base handling, capture taken by a day cell is cleared so the cell does not keep the
   // mouse.
   if (CapturedElement is CalendarGrid.DayCell2)
   {
    CapturedElement = null;
   }
  }
 }
}
