/*
 * Popup for a combo box that lists items taken from an ItemViewCache, sizes itself to the owner's
 * settings, and tracks one highlighted ("hot") item. Opening the drop-down copies the cached items
 * into a snapshot list, and closing it clears that list. ClearItems fills the root container's
 * children with the item views' content elements and subscribes to their Shown and Hidden events,
 * which are unsubscribed again on close. The hot item changes through the keyboard, mouse hover
 * reported by the views, CurrentItem and auto-suggest filtering. While IsClosing is set,
 * OnHotChanged does nothing but refresh the tooltip.
 */
using C1.Framework;
using C1.Framework.Html;
using C1.Win.Input;
using C1.Win.Input.Styles;
using C1.Win.Input.UIAutomation;
using C1.Win.Themes;
using C1.Win.C1Themes;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

internal class ComboDropDownForm : DropDownForm2, IComboBoxPopup, IDropDownForm
{
  #region Fields
  /// <summary>
  /// Root element container, created lazily by CreateRootElement. Dispose, ApplyStyle and the
  /// layout code assume it already exists.
  /// </summary>
  private IElementContainer _ddfe;
  private readonly IComboBox _ownerCombo;
  private readonly ItemViewCache _itemCache;
  /// <summary>
  /// Currently highlighted item, or null when no item is highlighted.
  /// </summary>
  private ComboBoxItem _hotItem;
  private ComboItemsListView _itemsList;
  private ContainerFragmentRootProvider _automationProvider;
  /// <summary>
  /// Snapshot of the cache's items, filled on open and cleared on close. Keyboard navigation and
  /// highlighting walk this list.
  /// </summary>
  private readonly List<ComboBoxItem> _items = new();
  #endregion Fields

  #region Properties
  /// <summary>
  /// Gets the items shown in the drop-down.
  /// </summary>
  private List<ComboBoxItem> Items => _items;

  /// <summary>
  /// Gets the combo box editor that owns the drop-down.
  /// </summary>
  internal C1.Win.Input.C1ComboBox ComboBox => _ownerCombo as C1.Win.Input.C1ComboBox;

  internal ItemViewCache ItemMap => _itemCache;

  internal ComboItemsListView ItemsList => _itemsList;
  #endregion Properties

  #region Ctors
  public ComboDropDownForm(IComboBox owner, IComboBoxSource data, IDropDownOwner ownerBox)
      : base(ownerBox)
  {
    _itemCache = new ItemViewCache(data);
    _ownerCombo = owner;
    Focusable = false;
    AlwaysPostChanges = true;
    NoPostOnEnter = true;
    NoCancelOnEscape = true;
    // ViewContent is the ComboItemsListView built by CreateContentView. Its tooltip event is
    // re-raised as ItemTooltipShowing.
    _itemsList = ViewContent as ComboItemsListView;
    _itemsList.OwnerDropDown += OnItemsListTooltipShowing;
    Name = nameof(ComboDropDownForm);
  }

  protected override void Dispose(bool disposing)
  {
    if (disposing)
    {
      _itemCache.Dispose();
      _ddfe.Dispose();
      _automationProvider?.Dispose();
    }
    base.Dispose(disposing);
  }

  internal override XView CreateContentView()
  {
    return new ComboItemsListView(this);
  }

  protected override Element CreateRootElement()
  {
    if (_ddfe == null)
      _ddfe = new ItemPanel();

    return _ddfe.GetElement();
  }

  public void ApplyThemeStyle(BaseStyle style, int position)
  {
    ApplyStyle(style, position);
    RefreshBounds();
  }

  public override void ApplyStyle(BaseStyle style, int position)
  {
    base.ApplyStyle(style, position);
    // Any non-empty Corners value turns on plain borders. The content view then draws no border of
    // its own.
    PlainBorders = !Corners.IsEmpty;
    
    _ddfe.ApplyStyle(style, position);
    // The style passed in must be a ComboBoxStyles, or the following lines throw.
    var styles = style as ComboBoxStyles;
    BorderColor = styles.DropDown.BorderColor;
    BackColor = styles.DropDown.BackColor;
    ViewContent.BorderColor = styles.DropDown.BorderColor;
    ViewContent.BorderStyle = PlainBorders ? BorderStyle.None : BorderStyle.FixedSingle;
    ViewContent.EffectiveTooltip.ForeColor = styles.Item.Default.ForeColor;
    ViewContent.EffectiveTooltip.BackColor = styles.Item.Default.BackColor;
    ViewContent.EffectiveTooltip.BorderColor = styles.DropDown.BorderColor;
    ViewContent.EffectiveTooltip.BackgroundGradient = C1.Win.SuperTooltip.BackgroundGradient.None;
  }
  #endregion Ctors

  #region Override methods
  /// <summary>
  /// Lays out the items at the owner's item height and drop-down width. When plain borders are on,
  /// the content height gets an extra 4 logical units. A DropDownWidth of -1 means the width
  /// follows the content.
  /// </summary>
  protected override bool PrepareDropDownLocation(ref int x, ref int y, ref int width, ref int height, Rectangle ownerSize)
  {
    ViewContent.AutoSizeElement = AutoSizeElement.None;
    ViewContent.ScrollBars = ScrollBars.Vertical;
    ViewContent.RightToLeft = DropDownOwner.IsRightToLeft ? RightToLeft.Yes : RightToLeft.No;
    _ddfe.IsDirty2 = DropDownOwner.IsRightToLeft;
    _ddfe.SetIndex(_ownerCombo.ItemHeight);
    _ddfe.Width = _ownerCombo.DropDownWidth;
    _ddfe.Layout();
    int borderHeight = PlainBorders ? LogicalToDeviceUnits(4) : 0;
    Size contentSize = XViewExtensions.GetBorderAdjustedSize(ViewContent, _ddfe.ElementStyle.Inflate(_ddfe.Bounds.Size)); // scrollable rectangle
    contentSize.Height += borderHeight;
    ViewContent.ScrollSize = contentSize;
    // width first
    bool useChosenWidth = _ownerCombo.DropDownWidth == -1;
    if (useChosenWidth)
      ViewContent.Width = contentSize.Width;
    else
      ViewContent.Width = _ownerCombo.DropDownWidth;
    ViewContent.Height = contentSize.Height;
    //
    width = ViewContent.Width;
    height = ViewContent.Height;
    Rectangle actualOwnerSize = ownerSize;
    // Half of the screen's working height minus the owner's height. For example, (1040 - 40) / 2 =
    // 500 pixels is the tallest the list may be. This requires the owner combo to be a Control
    // with a handle.
    int otherHeight = (Screen.FromHandle(((Control)_ownerCombo).Handle).WorkingArea.Height - actualOwnerSize.Height) / 2;
    // MaxDropDownItems of 0 caps the height at that half-screen value. A positive value caps it at
    // that many rows, and at half the screen if lower. A negative value leaves the height
    // uncapped.
    if (_ownerCombo.MaxDropDownItems == 0)
      height = Math.Min(height, otherHeight);
    else if (_ownerCombo.MaxDropDownItems > 0)
    {
      int heightOf = XViewExtensions.GetBorderAdjustedHeight(ViewContent, _ddfe.ElementStyle.InflateHeight(_ddfe.GetIndex() * _ownerCombo.MaxDropDownItems));
      height = Math.Min(heightOf, otherHeight);
    }
    // add scroll bar width for vertical
    if (height < ViewContent.Height)
    {
      var vScrollBarWidth = ViewContent.ThemeScrollBars.VerticalScrollBarWidth;
      var rtl = DropDownOwner.IsRightToLeft;
      if (rtl)
        _ddfe.Width = ViewContent.ScrollableRectangle.Width;
      if (useChosenWidth)
      {
        width = width + vScrollBarWidth;
        _ddfe.Width = _ddfe.Width + ((rtl && !PlainBorders) ? vScrollBarWidth : 0);
      }
      else
        _ddfe.Width = _ddfe.Width - ((rtl && PlainBorders || !rtl) ? vScrollBarWidth : 0);
    }
    // ------
    _ddfe.Width = _ddfe.Width - borderHeight;
    _ddfe.SetSelected(true);
    ApplyDropDownAlign(ref x, ref y, ref width, ref height, actualOwnerSize);
    return true;
  }

  /// <summary>
  /// Fills the snapshot from the cache and clears any old highlight before the base class shows the
  /// popup.
  /// </summary>
  protected override void OnOwnerDropDownOpened()
  {
    Items.Clear();
    foreach (var item in _itemCache.GetItems())
      Items.Add(item);
    ResetItemMark();
    ViewContent.ShowToolTips = _ownerCombo.ShowTooltip;
    base.OnOwnerDropDownOpened();
  }

  protected override void OnOwnerDropDownClosed()
  {
    base.OnOwnerDropDownClosed();
    _itemsList.EffectiveTooltip?.Hide();
    ResetItemMark();
    // Removes the handlers ClearItems added, so reused views do not keep calling this form after
    // it closes.
    foreach (IPopupContent item in _ddfe.Children2)
    {
      item.Shown -= OnItemClick;
      item.Hidden -= OnHotChanged;
    }
    Items.Clear();
  }
  #endregion Override methods

  #region Protected methods
  protected override void OnKeyDown(KeyEventArgs e)
  {
    var rtl = DropDownOwner.IsRightToLeft;
    base.OnKeyDown(e);
    // Only keys the base handler left unhandled are processed here.
    if (!e.Handled)
    {
      ComboDropDownForm form;
      switch (e.KeyCode)
      {
        case Keys.Enter:
          CloseDropDown(true);
          e.Handled = true;
          break;

        case Keys.Escape:
          CloseDropDown(false);
          e.Handled = true;
          break;
        // Left and Right swap roles in right-to-left mode. The "forward" key moves the highlight
        // to the first item of the hot item's own visible, non-empty drop-down. The "back" key
        // closes this popup only when its parent form is another DropDownForm2, that is, a nested
        // popup.
        case Keys.Left:
          if (rtl)
          {
            var ownerDropDown = _hotItem as IDropDownOwner;
            if (ownerDropDown != null)
            {
              form = ownerDropDown.DropDownForm as ComboDropDownForm;
              if (form != null && form.Visible && form.Items.Count > 0)
                form.CurrentItem = form.Items[0];
            }
            e.Handled = true;
          }
          else if (GetParentForm() is DropDownForm2)
          {
            CloseDropDown(false);
            e.Handled = true;
          }
          break;

        case Keys.Right:
          if (rtl)
          {
            if (GetParentForm() is DropDownForm2)
            {
              CloseDropDown(false);
              e.Handled = true;
            }
          }
          else
          {
            var ownerDropDown = _hotItem as IDropDownOwner;
            if (ownerDropDown != null)
            {
              form = ownerDropDown.DropDownForm as ComboDropDownForm;
              if (form != null && form.Visible && form.Items.Count > 0)
                form.CurrentItem = form.Items[0];
            }
            e.Handled = true;
          }
          break;

        // Up and Down wrap around; see HotItemPrev and HotItemNext.
        case Keys.Up:
          if (Items.Count > 0)
            HotItemPrev();
          e.Handled = true;
          break;

        case Keys.Down:
          if (Items.Count > 0)
            HotItemNext();
          e.Handled = true;
          break;

        case Keys.Home:
          if (Items.Count > 0)
            this.CurrentItem = Items.First();
          e.Handled = true;
          break;

        case Keys.End:
          if (Items.Count > 0)
            this.CurrentItem = Items.Last();
          e.Handled = true;
          break;
      }
    }
  }
  #endregion Protected methods

  #region Public methods

  /// <summary>
  /// If the children have not been built yet, they are filled here from the cached views, without
  /// the event subscriptions that ClearItems adds. Returns null for a null item, or when the item's
  /// element is not an HTML element.
  /// </summary>
  public Image GetItemImage(ComboBoxItem item)
  {
    if (item != null)
    {
      if (_ddfe.Children2.Count == 0)
        _ddfe.Children2.AddRange(_itemCache.EnumerateViews().Select(x => x.GetContentElement()).ToArray());

      var element = _itemCache.FindElement(item) as C1.Framework.Html.HtmlElement;
      if (element == null)
        return null;
      return ElementExtensions.FindFirstImage(element);
    }
    return null;
  }

  public ComboBoxItem CurrentItem
  {
    get => _hotItem;

    // A changed item is scrolled into view and highlighted, with IsClosing set meanwhile. Setting
    // null clears every highlight, even if the item was already null.
    set
    {
      if (value != _hotItem)
      {
        _hotItem = value;
        if (_hotItem != null)
        {
          IsClosing = true;
          var e = _itemCache.FindElement(_hotItem);
          ViewContent.ScrollIntoView(e);
          UpdateHotItemStyle(e, true);
          IsClosing = false;
        }
      }
      if (_hotItem == null)
        UpdateHotItemStyle(null, false);
    }
  }

  /// <summary>
  /// Rebuilds the children from all cached views, making each one visible and subscribing to its
  /// events. Views with CanClose false are shown only after all views are added. When every child
  /// is such a view, selection is turned off. The list view's remembered hover item is also
  /// cleared.
  /// </summary>
  public void ClearItems()
  {
    _ddfe.Children2.Clear();
    IEnumerable<IPopupContent> views = _itemCache.EnumerateViews();
    var pending = new List<IPopupContent>();
    foreach (var view in views)
    {
      if (!view.CanClose)
        pending.Add(view);
      view.Visible = true;
      view.Shown += OnItemClick;
      view.Hidden += OnHotChanged;
      _ddfe.Children2.Add(view.GetContentElement());
    }
    foreach (var view in pending)
      view.Show();
    if (pending.Count == _ddfe.Children2.Count)
      _ddfe.SetSelected(false);
    _itemsList.ClearHoveredItem();
  }

  /// <summary>
  /// Returns the position, among visible children, of the first view that is open, or -1 if none is
  /// open. For example, with visible views A, B (open) and C, it returns 1.
  /// </summary>
  public int GetItemCount()
  {
    var items = _ddfe.Children2.Cast<IPopupContent>().Where(x => x.Visible).ToList();
    for (int i = 0; i < items.Count; i++)
    {
      var x = items[i];
      if (x.IsOpen)
        return i;
    }
    return -1;
  }

  public (IPopupContent item, int visibleIndex) GetHoveredTooltip()
  {
    var items = _ddfe.Children2.Cast<IPopupContent>().Where(x => x.Visible).ToList();
    for (int i = 0; i < items.Count; i++)
    {
      var x = items[i];
      if (x.IsOpen)
        return (x, i);
    }
    return (null, -1);
  }

  public void AddItem(ComboBoxItem item)
  {
    var ele = _itemCache.FindElement(item);
    UpdateHotItemStyle(ele, true);
    ScrollIntoView(ele);
  }

  /// <summary>
  /// Each view is made visible first. With non-empty text, a view stays visible when its plain text
  /// starts with the text, ignoring case, or, in Contains mode, contains it anywhere. For example,
  /// "ap" keeps "Apple" in both modes but keeps "Grape" (index 3) only in Contains mode. Empty text
  /// shows all views.
  /// </summary>
  public void UpdateSuggestion(AutoSuggestMode mode, string text)
  {
    if (_ddfe.Children2.Count == 0)
      return;
    foreach (IPopupContent x in _ddfe.Children2)
    {
      x.Visible = true;
      if (!string.IsNullOrEmpty(text))
      {
        int index = x.GetComboBoxItem().PlainText.IndexOf(text, StringComparison.CurrentCultureIgnoreCase);
        x.Visible = index == 0 || (mode == AutoSuggestMode.Contains && index >= 0);
      }
    }
    RefreshBounds();
  }

  /// <summary>
  /// Returns the number of visible children.
  /// </summary>
  public int GetSelectedIndex() => _ddfe.Children2.Cast<IPopupContent>().Count(x => x.Visible);

  /// <summary>
  /// The index counts visible children only. An index out of range makes ElementAt throw.
  /// </summary>
  public ComboBoxItem GetItemAt(int index) => _ddfe.Children2.Cast<IPopupContent>().Where(x => x.Visible).ElementAt(index).GetComboBoxItem();
  /// <summary>
  /// Searches from just after the open view, or from the start when none is open, then wraps to the
  /// first match overall. The StartsWith check is case-sensitive. For example, with visible [Apple,
  /// Avocado (open), Apricot], "A" finds Apricot, while "Av" wraps back to Avocado.
  /// </summary>
  public ComboBoxItem FindItemByText(string prefix)
  {
    var elementIndex = GetItemCount();
    IEnumerable<IPopupContent> enumerable = _ddfe.Children2.Cast<IPopupContent>().Where(x => x.Visible);
    var items = enumerable.Skip(elementIndex + 1);
    var item = items.FirstOrDefault(x => x.Text.StartsWith(prefix));
    if (item == null)
      item = enumerable.FirstOrDefault(x => x.Text.StartsWith(prefix));
    if (item == null)
      return null;
    return item.GetComboBoxItem();
  }

  /// <summary>
  /// Rebuilds the views and then restores the highlight and scroll position of the current hot
  /// item, if there is one.
  /// </summary>
  public void ResetSuggestions()
  {
    _itemCache.ClearViews();
    ClearItems();
    if (_hotItem == null)
      return;
    IsClosing = true;
    var ele = _itemCache.FindElement(_hotItem);
    ViewContent.ScrollIntoView(ele);
    UpdateHotItemStyle(ele, true);
    IsClosing = false;
  }

  #endregion Public methods

  #region Events
  public event EventHandler<ItemTooltipShowingEventArgs> ItemTooltipShowing;
  protected virtual void OnTooltipShowing(ItemTooltipShowingEventArgs e)
  {
    EventHandler<ItemTooltipShowingEventArgs> ev = this.ItemTooltipShowing;
    if (ev != null)
      ev(this, e);
  }
  #endregion Events

  #region Private methods

  private void OnItemsListTooltipShowing(object sender, ItemTooltipShowingEventArgs e)
  {
    OnTooltipShowing(e);
  }

  /// <summary>
  /// Handler for a view's Hidden event. If the hot item's view is no longer open, the highlight is
  /// cleared. If a different view is open, it becomes the hot item, is scrolled to, and its tooltip
  /// is shown.
  /// </summary>
  private void OnHotChanged(object sender, EventArgs e)
  {
    if (!IsClosing)
    {
      var newItem = (IPopupContent)sender;
      if (newItem.GetComboBoxItem() == _hotItem && !newItem.IsOpen)
      {
        IsClosing = true;
        this.ResetItemMark();
        IsClosing = false;
      }
      else if (newItem.IsOpen && newItem.GetComboBoxItem() != _hotItem)
      {
        _hotItem = newItem.GetComboBoxItem();
        ViewContent.ScrollIntoView(newItem.GetContentElement());
        this.UpdateHotItemStyle(newItem.GetContentElement(), true);
        _itemsList.ShowTooltipForSelected();
      }
    }
    else
      _itemsList.ShowTooltipForSelected();
  }

  /// <summary>
  /// Handler for a view's Shown event. It makes that view's item current and passes its element to
  /// SetElement.
  /// </summary>
  void OnItemClick(object sender, EventArgs e)
  {
    var item = sender as IPopupContent;
    CurrentItem = item.GetComboBoxItem();
    SetElement(item.GetContentElement());
  }

  private void ScrollIntoView(Element element)
  {
    // Sets the scroll position to (0, -ScrollSize.Height) before scrolling the element into view.
    ViewContent.ScrollPosition = new Point(0, -ViewContent.ScrollSize.Height);
    ViewContent.ScrollIntoView(element);
  }

  private void ResetItemMark()
  {
    if (_hotItem != null)
      UpdateHotItemStyle(_itemCache.FindElement(_hotItem), false);
    _hotItem = null;
  }

  /// <summary>
  /// Walks the snapshot list, sets the matching element's IsHot to the given flag, and clears it on
  /// every other element. A null element therefore clears them all. Before the drop-down opens the
  /// snapshot is empty, so nothing changes.
  /// </summary>
  private void UpdateHotItemStyle(Element e, bool b)
  {
    foreach (var x in _items)
    {
      var xe = _itemCache.FindElement(x);
      if (xe == e)
        e.IsHot = b;
      else
        xe.IsHot = false;
    }
  }

  /// <summary>
  /// Moves to the next item, wrapping at the end. With three items and the last one hot, r is 3,
  /// which is not below the count, so index 0 is chosen. With no hot item, or one not in the list
  /// (IndexOf returns -1, so r is 0), the first item is chosen.
  /// </summary>
  private void HotItemNext()
  {
    var index = 0;
    if (_hotItem != null)
    {
      var r = _items.IndexOf(_hotItem) + 1;
      if (r < _items.Count)
        index = r;
    }
    this.CurrentItem = _items[index];
  }

  /// <summary>
  /// Moves to the previous item, wrapping from the first to the last. With no hot item, or one not
  /// in the list (r is -2), the last item is chosen.
  /// </summary>
  private void HotItemPrev()
  {
    var index = _items.Count - 1;
    if (_hotItem != null)
    {
      var r = _items.IndexOf(_hotItem) - 1;
      if (r >= 0)
        index = r;
    }
    this.CurrentItem = _items[index];
  }
  #endregion Private methods

  #region IUIAControl
  protected override UiaControl CreateAutomationControl() => new ContainerFragmentRootProvider(this, _ownerCombo as C1.Win.Input.C1ComboBox);
  #endregion IUIAControl
}
