/*
 * Implements the drop-down form for a ribbon combo box. It sizes the popup from the combo's page
 * and list heights, places it below, above or beside the target within the screen working area,
 * and sets the pane's grip limits and scroll bars to match. While the popup is open, each button
 * in the combo's list is watched so that the hovered button becomes the combo's dropped button;
 * hiding the popup stops the watching and clears that button. For non-editable combos, unhandled
 * keys go to the combo box. A nested view exposes the list's button items to UI Automation as a
 * list that allows at most one selected item.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Automation.Provider;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Accessibility;
using C1.Win.Accessibility.Items;
using C1.Win.Ribbon;
using DropDownAlignment = C1.Win.Ribbon.DropDownAlignment; // the drop-downs' Alignment type

internal class RibbonDropDownLayout : RibbonDropDownForm
{
 private RibbonComboBoxItem comboBox;

 private ScrollableDropDownPane pane;

 public RibbonDropDownLayout(RibbonComboBoxItem comboBoxItem)
  : base(comboBoxItem)
 {
  comboBox = comboBoxItem;
  // The cast throws InvalidCastException if the item's DropDownPane is not a
  // ScrollableDropDownPane.
  pane = (ScrollableDropDownPane)(object)comboBoxItem.DropDownPane;
  ReturnFocus = true;
  HasBorder = true;
  // Only non-editable combos let the popup activate and block Enter and Escape; editable ones
  // instead get their text box focused in NotifyOpened.
  if (!comboBoxItem.IsEditable)
  {
   CanActivate = true;
   IsEnterBlocked = true;
   IsEscapeBlocked = true;
  }
 }

 protected override Image PopupImage
 {
  get
  {
   _ = RibbonDropDown.RibbonItem.RibbonControl;
   return base.PopupImage;
  }
 }

 /// <summary>
 /// Resets the scroll panel to vertical scrolling at the top, with both widths set to -1, and
 /// returns false so the base layout still runs.
 /// </summary>
 protected override bool TryLayoutOverride(ref int x, ref int y, ref int width, ref int height, Rectangle bounds)
 {
  ScrollBarPanel scrollBarPanel = pane.ScrollBar;
  scrollBarPanel.ScrollBars = ScrollBars.Vertical;
  scrollBarPanel.ScrollablePanel.ScrollPosition = Point.Empty;
  scrollBarPanel.ContentElement.Width = -1;
  scrollBarPanel.Width = -1;
  return false;
 }

 protected override void PositionPopup(ref int x, ref int y, ref int width, ref int height, Rectangle targetBounds)
 {
  ScrollBarPanel scrollBarPanel = pane.ScrollBar;
  int pageHeight = comboBox.GetVisiblePageHeight();
  scrollBarPanel.Height = pageHeight;
  // extraHeight gathers the fixed parts outside the scrolled list: the separator and extra-items
  // column when that column has children, plus the grip panel while the combo is held.
  int extraHeight = 0;
  if (pane.ExtraItemsColumn.HasChildren)
  {
   extraHeight += pane.Separator.Height + pane.ExtraItemsColumn.Height;
  }
  if (comboBox.IsHeld)
  {
   extraHeight += pane.GripPanel.Height;
  }
  int listHeight = comboBox.GetListHeight();
  // The grip can shrink the list to at most 40 logical units (less if the list is shorter) and
  // grow it to the full list; e.g. extra 0 and list 300 at 96 DPI gives min 40, max 300.
  pane.GripMinimumHeight = extraHeight + Math.Min(listHeight, LogicalToDeviceUnits(40));
  pane.GripMaximumHeight = extraHeight + listHeight;
  height = extraHeight + pageHeight;
  int contentWidth = pane.Width;
  scrollBarPanel.ContentElement.Width = contentWidth;
  width = contentWidth;
  // A 4-unit border is added to both dimensions; later height checks subtract it again to recover
  // the list area.
  int border = LogicalToDeviceUnits(4);
  width += border;
  height += border;
  Rectangle bounds = targetBounds;
  Rectangle workingArea = Screen.FromRectangle(bounds).WorkingArea;
  bool openedUpward = false;
  bool rightToLeft = comboBox.IsRightToLeft;
  // Inside an extra owner the popup starts level with the target's top and goes beside it; if it
  // overflows the bottom it is shifted up, and only if that passes the top is it pinned there and
  // shortened, e.g. area 0..1000, top 900, height 300 gives y 700 and openedUpward.
  if (comboBox.IsInExtraOwner)
  {
   y = bounds.Top;
   if (y + height > workingArea.Bottom)
   {
    y = workingArea.Bottom - height;
    if (y >= workingArea.Top)
    {
     openedUpward = true;
    }
    else
    {
     y = workingArea.Top;
     height = workingArea.Bottom - y;
     scrollBarPanel.Height = height - extraHeight - border;
    }
   }
  }
  else if (ShowsDropDownsOnTop)
  {
   // Opening on top always counts as upward; clamping to the working area's top can make it
   // overlap the target.
   y = bounds.Top - height;
   openedUpward = true;
   if (y < workingArea.Top)
   {
    y = workingArea.Top;
   }
  }
  else
  {
   // Below first, then above; e.g. target 600..620, area 0..800, height 400: 1020 overflows,
   // 600-400=200 fits, so it opens upward. If neither fits it stays below and shrinks to the space
   // left.
   y = bounds.Bottom;
   if (y + height > workingArea.Bottom)
   {
    y = bounds.Top - height;
    if (y >= workingArea.Top)
    {
     openedUpward = true;
    }
    else
    {
     y = bounds.Bottom;
     height = workingArea.Bottom - y;
     scrollBarPanel.Height = height - extraHeight - border;
    }
   }
  }
  // The scroll bar is forced when the visible list area is shorter than the full list or the grip
  // is held, and the width grows by the bar's width; e.g. height 204, extra 0, border 4 leaves
  // 200, less than a 300 list.
  if (height - extraHeight - border < listHeight || comboBox.IsHeld)
  {
   scrollBarPanel.ForceScrollBars = true;
   contentWidth += scrollBarPanel.ScrollBarVertical.Width;
   scrollBarPanel.Width = contentWidth;
   width = contentWidth + border;
  }
  else
  {
   scrollBarPanel.ForceScrollBars = false;
   scrollBarPanel.ScrollBars = ScrollBars.None;
  }
  // Beside the target with a 1-unit gap: to the right, flipping left on overflow; right-to-left
  // reverses the preference.
  if (comboBox.IsInExtraOwner)
  {
   int gap = LogicalToDeviceUnits(1);
   if (!rightToLeft)
   {
    x = bounds.Right + gap;
    if (x + width > workingArea.Right)
    {
     x = bounds.Left - width - gap;
    }
   }
   else
   {
    x = bounds.Left - width - gap;
    if (x < workingArea.Left)
    {
     x = bounds.Right + gap;
    }
   }
  }
  else
  {
   // The popup is widened to at least the target's width, and the content width is recomputed
   // without the border and, if forced, the scroll bar.
   if (width < bounds.Width)
   {
    width = bounds.Width;
    contentWidth = width - border;
    scrollBarPanel.Width = contentWidth;
    if (scrollBarPanel.ForceScrollBars)
    {
     contentWidth -= scrollBarPanel.ScrollBarVertical.Width;
    }
    scrollBarPanel.ContentElement.Width = contentWidth;
   }
   // Default behaves as Left; right-to-left mirrors Left and Right.
   switch (comboBox.Alignment)
   {
   case DropDownAlignment.Default:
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
  }
  // Applied after the right-edge shift, so the left edge wins when the popup is wider than the
  // working area.
  if (x < workingArea.Left)
  {
   x = workingArea.Left;
  }
  // The grip goes on top when the popup opened upward.
  pane.IsGripOnTop = openedUpward;
 }

 protected override void NotifyOpened()
 {
  foreach (XRibbonButton item in comboBox.ButtonList)
  {
   item.HotStateChanged += OnButtonHotStateChanged;
  }
  if (!comboBox.IsInDesignMode() && comboBox.IsEditable)
  {
   TextBox textBox = comboBox.TextBox;
   if (!textBox.Focused)
   {
    textBox.Focus();
   }
  }
  base.NotifyOpened();
  // Set after the base notification has run.
  pane.NeedsRelayout = true;
 }

 protected override void NotifyHidden()
 {
  comboBox.DroppedButton = null;
  // Removes the handlers that NotifyOpened attached to the buttons.
  foreach (XRibbonButton item in comboBox.ButtonList)
  {
   item.HotStateChanged -= OnButtonHotStateChanged;
  }
  base.NotifyHidden();
 }

 protected override void OnKeyDown(KeyEventArgs e)
 {
  base.OnKeyDown(e);
  // Keys reach the combo only when the base left them unhandled, key tips are hidden and the combo
  // is not editable.
  if (!e.Handled && !AreKeyTipsVisible && !comboBox.IsEditable)
  {
   comboBox.HandleKeyDown(e);
  }
 }

 protected override void OnKeyPress(KeyPressEventArgs e)
 {
  base.OnKeyPress(e);
  if (!e.Handled && !AreKeyTipsVisible && !comboBox.IsEditable)
  {
   comboBox.HandleKeyPress(e);
  }
 }

 internal override XView CreateView()
 {
  return new RibbonDropDownAccessibleView();
 }

 private void OnButtonHotStateChanged(object sender, EventArgs e)
 {
  // Hot-state changes are ignored while a refresh is pending; losing hot state never clears the
  // dropped button here.
  if (!IsPendingRefresh)
  {
   XRibbonButton ribbonButton = (XRibbonButton)sender;
   if (ribbonButton.IsHot)
   {
    comboBox.DroppedButton = ribbonButton;
   }
  }
 }

 /// <summary>
 /// Accessibility view acting as the UIA list container and selection provider for the combo's
 /// items.
 /// </summary>
 private class RibbonDropDownAccessibleView : RibbonDropDownForm.DropDownView, ISupportUiaContainer, ISelectionProvider
 {
  private ComboBoxCore ComboBox
  {
   get
   {
    return (ComboBoxCore)(object)((XRibbonDropDownPane)(object)Element).OwnerDropDown.RibbonItem;
   }
  }

  protected override void OnAutomationAttached()
  {
   AccessibilityItem = new UiaList((UiaItemContainer)(object)((RibbonItem2)ComboBox).AccessibilityItem, (Control)OwnerDropDown, (ISupportUia)OwnerDropDown, (ISupportUiaContainer)this, (ISelectionProvider)this, (string)null, (Control)this);
   AccessibilityItem.Initialize();
  }

  IEnumerable<UiaItem> ISupportUiaContainer.InnerItems
  {
   get
   {
    // A new list is built on each read, holding only items that are ButtonControl instances.
    List<UiaItem> list = new List<UiaItem>();
    foreach (RibbonItem2 item in ComboBox.Items)
    {
     if ((object)item is ButtonControl button)
     {
      UiaListItem listItem = new UiaListItem((UiaItemContainer)(object)AccessibilityItem, (ISupportUia)item.XRibbonElement, (ISelectionItemProvider)button, (IScrollItemProvider)button, (IInvokeProvider)null, (string)null, (Control)null);
      list.Add(listItem);
     }
    }
    return list;
   }
  }

  bool ISelectionProvider.CanSelectMultiple
  {
   get
   {
    return false;
   }
  }

  bool ISelectionProvider.IsSelectionRequired
  {
   get
   {
    return false;
   }
  }

  IRawElementProviderSimple[] ISelectionProvider.GetSelection()
  {
   // Returns null when the view has no element, otherwise an array with the selected item's
   // accessibility item or an empty array.
   IRawElementProviderSimple[] array = ((Element != null) ? ((ComboBox.SelectedItem != null) ? new UiaItem[1] { ComboBox.SelectedItem.AccessibilityItem } : new UiaItem[0]) : null);
   return array;
  }
 }
}
