/*
 * Scrollable list view inside the combo popup. It marks the view under the mouse as open, one view
 * at a time. When its tooltip pops up, it asks the popup form which view is hovered and lets
 * ItemTooltipShowing subscribers move the tooltip, change its text or cancel it.
 */
using C1.Framework;
using C1.Win.Input;
using C1.Win.Input.UIAutomation;
using System;
using System.Drawing;
using System.Windows.Forms;

internal class ComboItemsListView : AutomationView
{
  #region Fields
  /// <summary>
  /// The tooltip is placed this many pixels to the right of the item's screen bounds, level with
  /// the item's top.
  /// </summary>
  const int _tooltipOffsetX = 3;
  private IPopupContent _hotItem;
  private readonly IComboBoxPopup _form;
  #endregion Fields

  #region Ctor
  public ComboItemsListView(IComboBoxPopup form)
  {
    _form = form;
    EffectiveTooltip.RoundedCorners = false;
    EffectiveTooltip.Shadow = false;
    EffectiveTooltip.Popup += OnTooltipPopup;
    Name = "ComboBoxItemsList";
  }
  #endregion Ctor

  #region Events handling
  public event EventHandler<ItemTooltipShowingEventArgs> OwnerDropDown;
  protected virtual void OnTooltipShowing(ItemTooltipShowingEventArgs e)
  {
    EventHandler<ItemTooltipShowingEventArgs> ev = this.OwnerDropDown;
    if (ev != null)
      ev(this, e);
  }
  #endregion Events handling
  #region Override
  private void OnTooltipPopup(object sender, C1.Win.SuperTooltip.PopupEventArgs e)
  {
    (IPopupContent hotElement, int index) = _form.GetHoveredTooltip();
    // With no open view the tooltip is left unchanged. Otherwise a subscriber that sets Handled
    // cancels it.
    if (hotElement != null)
    {
      var bounds = base.RectangleToScreen(GetBounds(hotElement.GetContentElement()));
      ItemTooltipShowingEventArgs ev = new(index, e.Text, bounds, bounds.Right + _tooltipOffsetX, bounds.Top, EffectiveTooltip);
      OnTooltipShowing(ev);
      e.Location = new Point(ev.X, ev.Y);
      e.Text = ev.Text;
      e.Cancel = ev.Handled;
    }
  }

  /// <summary>
  /// Shows the tooltip only when tooltips are enabled and the form has a current item.
  /// </summary>
  public void ShowTooltipForSelected()
  {
    if (ShowToolTips)
      if (_form.CurrentItem != null)
        EffectiveTooltip.Show(_form.CurrentItem.DisplayText, this);
  }

  /// <summary>
  /// Forgets the hovered view without clearing its open flag.
  /// </summary>
  public void ClearHoveredItem() => _hotItem = null;

  protected override void OnMouseMove(MouseEventArgs e)
  {
    base.OnMouseMove(e);
    var item = HitTest(e.Location) as IPopupContent;
    // Moving over empty space leaves the last hovered view open. Entering a new view closes the
    // previous one before opening the new one.
    if (item != null && item != _hotItem)
    {
      if (_hotItem != null)
        _hotItem.IsOpen = false;
      _hotItem = item;
      _hotItem.IsOpen = true;
    }
  }

  internal double SyncControlHosts() => C1.Framework.ScrollableControl.GetScrollPercent(Handle, WM_VSCROLL);
  internal double GetVerticalScrollSize() => GetScrollSize(WM_VSCROLL);

  protected override UiaControl CreateAutomationControl() => new ListAutomationProvider(this, _form as ComboDropDownForm);
  #endregion Override
}
