/*
 * Drives the keyboard navigation and screen placement of a ribbon gallery's drop-down window. When
 * the popup opens, NotifyOpened gathers the visible, enabled gallery items and extra items into
 * _items and listens to their hot-state changes, and NotifyHidden undoes all of it. The key
 * handlers walk _items item by item within a row, or row by row to the nearest column, and hand
 * focus to an embedded items panel at the ends. The SelectedElement setter and ShowPopup share
 * _focusedItem: ShowPopup clears the old item's hot look and nulls the field, then the setter
 * stores and highlights the new item. PositionPopup sizes the scroll panel, adds scroll bars when
 * content overflows, and keeps the window inside the screen's working area.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using C1.Framework;
using C1.Win.Ribbon;
using DropDownAlignment = C1.Win.Ribbon.DropDownAlignment; // the drop-downs' Alignment type

internal class GalleryPopupBehavior : RibbonDropDownForm
{
    private XRibbonGallery _gallery;
    private GalleryDropDownPane _control;
    private IGalleryItemsPanel _itemsPanel;
    /// <summary>
    /// Navigation list rebuilt on every open. Its order is the order the arrow keys walk, and row
    /// logic treats neighbouring entries with the same Top as one row.
    /// </summary>
    private List<XRibbonElement> _items = new List<XRibbonElement>();
    /// <summary>
    /// Item currently highlighted by keyboard navigation; null when nothing is focused or focus has
    /// moved into the embedded items panel.
    /// </summary>
    private XRibbonElement _focusedItem;
    /// <summary>
    /// Backing field of PositionCaptured; while it is false, PositionPopup records the grip's
    /// minimum width.
    /// </summary>
    private bool _fixLeft;

    public GalleryPopupBehavior(XRibbonGallery element) : base(element)
    {
        this._gallery = element;
        // The cast requires the gallery's drop-down pane to be a GalleryDropDownPane; any other
        // pane type throws InvalidCastException here.
        this._control = (GalleryDropDownPane)element.DropDownPane;
        this.CanActivate = true;
        this.ReturnFocus = true;
        this.IsEnterBlocked = true;
        this.IsEscapeBlocked = true;
        this.HasBorder = true;
    }

    #region Properties

    internal XRibbonElement SelectedElement
    {
        get
        {
            return _focusedItem;
        }

        set
        {
            // Assigning the item that is already focused does nothing, which is why SelectElement
            // nulls _focusedItem first.
            if (value != _focusedItem)
            {
                // IsSuspended is raised while hot flags change, so HandleInnerItemRefresh ignores
                // any HotStateChanged events fired meanwhile.
                IsSuspended = true;
                // Clears the previous item's highlight and sets _focusedItem to null before the
                // new value is stored.
                ShowPopup();
                _focusedItem = value;

                if (_focusedItem != null)
                {
                    // Each item kind highlights a different inner part, and only gallery items are
                    // scrolled into view. RibbonComboBoxItem is tested before XRibbonDropDownBase
                    // because it is cast to that type below, so the broader test would otherwise
                    // catch it first and skip the image cell.
                    if (_focusedItem is XRibbonGalleryItem)
                    {
                        XRibbonElement.SetHotSilently(((XRibbonGalleryItem)_focusedItem).ItemButton, true);
                        _control.ScrollContent.ScrollIntoView(_focusedItem);
                    }
                    else if (_focusedItem is XRibbonButton)
                    {
                        XRibbonElement.SetHotSilently(((XRibbonButton)_focusedItem).Button, true);
                    }
                    else if (_focusedItem is XRibbonSplitButton)
                    {
                        XRibbonElement.SetHotSilently(((XRibbonSplitButton)_focusedItem).ButtonElement, true);
                    }
                    else if (_focusedItem is RibbonComboBoxItem)
                    {
                        XRibbonElement.SetHotSilently(((XRibbonDropDownBase)_focusedItem).CheckButton, true);
                        ((RibbonComboBoxItem)_focusedItem).ImageCellPanel.IsHot = true;
                    }
                    else if (_focusedItem is XRibbonDropDownBase)
                    {
                        XRibbonElement.SetHotSilently(((XRibbonDropDownBase)_focusedItem).CheckButton, true);
                    }
                }
                IsSuspended = false;
            }
        }
    }

    /// <summary>
    /// Forces a re-highlight even when element is already focused. The Escape handling of a nested
    /// popup uses it to put focus back on its parent item.
    /// </summary>
    internal void SelectElement(XRibbonElement element)
    {
        _focusedItem = null;
        SelectedElement = element;
    }

    internal bool PositionCaptured
    {
        get
        {
            return _fixLeft;
        }

        set
        {
            _fixLeft = value;
        }
    }

    protected override Image PopupImage
    {
        get
        {
            return base.PopupImage;
        }
    }

    #endregion

    #region Protected members

    /// <summary>
    /// Changes none of the ref bounds and returns false. It scrolls the panel back to the top,
    /// restores vertical scrolling, and sets widths and heights to -1 so the next measure starts
    /// fresh before PositionPopup runs.
    /// </summary>
    protected override bool TryLayoutOverride(
        ref int windowLeft,
        ref int windowTop,
        ref int windowWidth,
        ref int windowHeight,
        Rectangle parentFormBounds)
    {
        // reset layout size
        ScrollBarPanel panel = _control.ScrollPanel;
        panel.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
        panel.ScrollablePanel.ScrollPosition = System.Drawing.Point.Empty;
        panel.Width = -1;
        _control.Width = -1;
        _control.Height = -1;
        _gallery.GetForegroundWindow();

        return false;
    }

    protected override void PositionPopup(ref int windowLeft, ref int windowTop,
        ref int windowWidth, ref int windowHeight, Rectangle parentFormBounds)
    {
        ScrollBarPanel panel = _control.ScrollPanel;
        // h sums the fixed-height parts around the scroll panel: the group filter header, the
        // bottom item column when it has children, and the grip when IsHeld is set.
        int h = 0;
        if (_gallery.FiltersByGroup)
        {
            h += _control.TopSeparator.Height + _control.TopPanel.Height;
        }

        if (_control.ItemColumn.HasChildren)
        {
            h += _control.BottomSeparator.Height + _control.ItemColumn.Height;
        }

        if (_gallery.IsHeld)
        {
            h += _control.GripPanel.Height;
        }

        Rectangle controlBounds = parentFormBounds;
        Rectangle workingArea = Screen.FromRectangle(controlBounds).WorkingArea;

        bool fixBottom = false;
        bool altMode = ((XRibbonElement)_gallery).IsRightToLeft;

        int maxPopupHeight = LogicalToDeviceUnits(_gallery.MaxPopupHeight);
        // usedHeight is the content height the gallery asks for, raised to at least one item's
        // height.
        int usedHeight = _gallery.IsSuppressed;
        int minHeight = LogicalToDeviceUnits(_gallery.ItemSize.Height);
        if (usedHeight < minHeight)
            usedHeight = minHeight;
        int itemsWidth = _gallery.ItemsWidth;

        int margin = LogicalToDeviceUnits(4);
        int maxWidth;
        // In menu mode the grip's minimum height comes from a style constant less 4 logical
        // pixels. In gallery mode it is the gallery's own height less the margin and twice the
        // padding, capped by MaxPopupHeight.
        if (!_gallery.IsGalleryMode)
        {
            if (_gallery.ShowsCompactMenu)
                _control.MinGripHeight = h + LogicalToDeviceUnits(((XRibbonElement)_gallery).ControlStyle.ConstSet[StyleConst.ExpandedMediumGalleryHeight] - 4);
            else
                _control.MinGripHeight = h + LogicalToDeviceUnits(((XRibbonElement)_gallery).ControlStyle.ConstSet[StyleConst.ExpandedGalleryHeight] - 4);
        }
        else
        {
            int availableHeight = _gallery.Height - margin;
            availableHeight -= LogicalToDeviceUnits(((XRibbonElement)_gallery).ControlStyle.ConstSet[StyleConst.ExpandedGalleryPadding]) * 2;
            _control.MinGripHeight = h + Math.Min(maxPopupHeight, availableHeight);
        }

        // Example: h = 30, usedHeight = 500 and maxPopupHeight = 300 give windowHeight = 330,
        // before the margin is added.
        windowHeight = h + Math.Min(maxPopupHeight, usedHeight);

        // The panel and the window both take the larger of the items width and the incoming width.
        maxWidth = itemsWidth;
        if (maxWidth < windowWidth)
            maxWidth = windowWidth;
        else
            windowWidth = maxWidth;

        panel.Height = windowHeight - h;
        panel.Width = windowWidth;

        // The 4-logical-pixel margin is added only after the panel is sized, so the panel itself
        // excludes it.
        windowWidth += margin;
        windowHeight += margin;

        // Scroll bars are needed when IsHeld is set or the visible panel height is below
        // usedHeight. In the example above, 330 - 30 = 300 is less than 500, so the window widens
        // by the vertical scroll bar's width.
        if (_gallery.IsHeld || windowHeight - h - margin < usedHeight)
        {
            // With a gallery panel the scroll bar is not forced; one extra pixel is added and the
            // content element is narrowed by the margin.
            if (_gallery.HasGalleryPanel)
            {
                panel.ForceScrollBars = false;
                maxWidth += panel.ScrollBarVertical.Width + LogicalToDeviceUnits(1);
                panel.ContentElement.Width = maxWidth - margin;
            }
            else
            {
                panel.ForceScrollBars = true;
                maxWidth += panel.ScrollBarVertical.Width;
            }

            panel.Width = maxWidth;
            windowWidth = maxWidth + margin;
        }
        else
        {
            panel.ForceScrollBars = false;
            panel.ScrollBars = System.Windows.Forms.ScrollBars.None;
        }

        int shadowWidth = LogicalToDeviceUnits(1);

        // The minimum grip width is recorded from this layout only while PositionCaptured is
        // false.
        if (!PositionCaptured)
        {
            _control.MinGripWidth = maxWidth + shadowWidth;
            PositionCaptured = false;
        }

        // Gallery mode opens over the control's top edge. If the popup would pass the screen
        // bottom, its bottom is aligned with the control's bottom. If that pushes it above the
        // screen top, it is pinned to the top instead.
        if (_gallery.IsGalleryMode)
        {
            windowTop = controlBounds.Top;
            if (windowTop + windowHeight > workingArea.Bottom)
            {
                windowTop = controlBounds.Bottom - windowHeight;
                if (windowTop >= workingArea.Top)
                {
                    // fixBottom marks that the popup grows upward from a fixed bottom edge; it
                    // ends up as GripOnTop.
                    fixBottom = true;
                }
                else
                {
                    windowTop = workingArea.Top;
                }
            }

            // Left-to-right layouts align the left edges and shift left to stay on screen.
            // Right-to-left layouts align the right edges.
            if (!altMode)
            {
                windowLeft = controlBounds.X;
                if (windowLeft + windowWidth > workingArea.Right)
                {
                    windowLeft = workingArea.Right - windowWidth;
                }
            }
            else
            {
                windowLeft = controlBounds.Right - windowWidth;
            }
        }
        else if (((XRibbonDropDownBase)_gallery).IsSplit)
        {
            // A split item opens beside the control, to the right in left-to-right layouts and to
            // the left otherwise, and switches sides when the first choice leaves the screen.
            if (!altMode)
            {
                windowLeft = controlBounds.Right + shadowWidth;
                if (windowLeft + windowWidth > workingArea.Right)
                {
                    windowLeft = controlBounds.Left - windowWidth - shadowWidth;
                }
            }
            else
            {
                windowLeft = controlBounds.Left - windowWidth - shadowWidth;
                if (windowLeft < workingArea.Left)
                {
                    windowLeft = controlBounds.Right + shadowWidth;
                }
            }

            windowTop = controlBounds.Top;

            if (windowTop + windowHeight > workingArea.Bottom)
            {
                // If the popup overflows the screen bottom, it is pulled up. If it still does not
                // fit, it starts at the screen top and its height is cut to the working area.
                windowTop = workingArea.Bottom - windowHeight;
                if (windowTop >= workingArea.Top)
                {
                    fixBottom = true;
                }
                else
                {
                    windowTop = workingArea.Top;
                    windowHeight = workingArea.Bottom - windowTop;
                }
            }
        }
        else
        {
            switch (((XRibbonDropDownBase)_gallery).Alignment)
            {
                case DropDownAlignment.Default:
                    // Default alignment puts a popup at least as wide as the control on the
                    // control's leading edge and aligns a narrower one to the trailing edge.
                    // Example: a control at X = 50 with width 100 and a popup 80 wide gives
                    // windowLeft = 150 - 80 = 70.
                    if (!altMode)
                    {
                        windowLeft = windowWidth >= controlBounds.Width ? controlBounds.X : controlBounds.Right - windowWidth;
                    }
                    else
                    {
                        windowLeft = windowWidth >= controlBounds.Width ? controlBounds.Right - windowWidth : controlBounds.X;
                    }
                    break;
                case DropDownAlignment.Left:
                    windowLeft = !altMode ? controlBounds.X : controlBounds.Right - windowWidth;
                    break;
                case DropDownAlignment.Center:
                    // Centering can give a negative offset when the popup is wider than the
                    // control; the final clamp below catches a result that goes off screen.
                    windowLeft = controlBounds.X + (controlBounds.Width - windowWidth) / 2;
                    break;
                case DropDownAlignment.Right:
                    windowLeft = !altMode ? controlBounds.Right - windowWidth : controlBounds.X;
                    break;
            }
            if (windowLeft + windowWidth > workingArea.Right)
            {
                windowLeft = workingArea.Right - windowWidth;
            }

            // Opening upward always fixes the bottom edge, and the top is clamped to the working
            // area.
            if (ShowsDropDownsOnTop)
            {
                windowTop = controlBounds.Top - windowHeight;
                fixBottom = true;

                if (windowTop < workingArea.Top)
                {
                    windowTop = workingArea.Top;
                }
            }
            else
            {
                // Opens below the control and flips above when it overflows the screen. If neither
                // fits, it stays below and the height shrinks to reach just the screen bottom.
                windowTop = controlBounds.Bottom;
                if (windowTop + windowHeight > workingArea.Bottom)
                {
                    windowTop = controlBounds.Top - windowHeight;
                    if (windowTop >= workingArea.Top)
                    {
                        fixBottom = true;
                    }
                    else
                    {
                        windowTop = controlBounds.Bottom;
                        windowHeight = workingArea.Bottom - windowTop;
                    }
                }
            }
        }

        // Final clamp for every placement mode so the left edge never leaves the working area.
        if (windowLeft < workingArea.Left)
        {
            windowLeft = workingArea.Left;
        }

        _control.GripOnTop = fixBottom;
    }

    protected override void NotifyOpened()
    {
        // An optional embedded items panel takes part in navigation. Its LastItemLostFocus event
        // hands focus back to this popup's own items.
        IGalleryItemsPanel itemsPanel =
            _gallery.GalleryControl?.Control as IGalleryItemsPanel;

        if (itemsPanel != null)
        {
            _itemsPanel = itemsPanel;
            _itemsPanel.LastItemLostFocus += new EventHandler(HandleLastItemLostFocus);
        }

        // Cleared first so that reopening does not duplicate entries or subscriptions.
        _items.Clear();
        // Gallery items come first and extra items after them, so row navigation runs from the
        // gallery into the buttons below.
        foreach (Element feObj in _control.GalleryItems)
        {
            if (feObj.Visible && feObj.Enabled)
            {
                XRibbonGalleryItem gi = feObj as XRibbonGalleryItem;
                if (gi != null)
                {
                    _items.Add(gi);
                    gi.HotStateChanged += new EventHandler(HandleInnerItemRefresh);
                }
            }
        }

        foreach (Element element in _control.ExtraItems)
        {
            if (element.Visible && element.Enabled)
            {
                if (element is XRibbonButton || element is XRibbonDropDownBase)
                {
                    XRibbonElement i = (XRibbonElement)element;
                    _items.Add(i);
                    i.HotStateChanged += new EventHandler(HandleInnerItemRefresh);
                }
                else
                {
                    CollapsibleGroupElement group = element as CollapsibleGroupElement;
                    if (group != null)
                    {
                        // foreach casts each child of a collapsible group to XRibbonToggleButton;
                        // a child of any other type throws InvalidCastException.
                        foreach (XRibbonToggleButton tb in group.Children)
                        {
                            _items.Add(tb);
                            tb.HotStateChanged += new EventHandler(HandleInnerItemRefresh);
                        }
                    }
                }
            }
        }

        base.NotifyOpened();

        _control.PendingScroll = true;
    }

    /// <summary>
    /// Undoes NotifyOpened. A new delegate for the same target and method removes the earlier
    /// subscription, because delegates compare by target and method.
    /// </summary>
    protected override void NotifyHidden()
    {
        if (_itemsPanel != null)
        {
            _itemsPanel.LastItemLostFocus -= new EventHandler(HandleLastItemLostFocus);
        }

        base.NotifyHidden();

        // Clears the focused item's highlight and sets _focusedItem to null, so the next open
        // starts with nothing selected.
        ShowPopup();

        for (int i = 0; i < _items.Count; ++i)
        {
            _items[i].HotStateChanged -= new EventHandler(HandleInnerItemRefresh);
        }
        _items.Clear();

        // Resetting to -1 makes the item column re-measure on the next open.
        _control.ItemColumn.Width = -1;
    }

    protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
    {
        // Right-to-left is read first because it decides whether Left and Right move backward or
        // forward.
        bool rtl = RibbonDropDown.IsRightToLeft;

        base.OnKeyDown(e);
        // Keys are handled only when the base form left them unhandled and no key tips are
        // showing.
        if (!e.Handled && !AreKeyTipsVisible)
        {
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    // An open combo drop-down or a focused filter text box keeps Enter for itself.
                    if (IsItemDroppedDown() || IsItemFilterBoxFocused())
                        break;
                    if (_focusedItem is XRibbonGalleryItem ||
                        _focusedItem is XRibbonButton ||
                        _focusedItem is XRibbonSplitButton ||
                        _focusedItem is RibbonComboBoxItem)
                    {
                        _focusedItem.OnClickInternal();
                        e.Handled = true;
                    }
                    else
                    {
                        // Drop-down items that are not clickable are routed through the
                        // Right-arrow handling.
                        goto case Keys.Right;
                    }
                    break;
                case Keys.Escape:
                    // Escape first closes an open combo drop-down. Otherwise it closes this popup
                    // and gives the highlight back to the parent item in whichever navigator owns
                    // it.
                    if (IsItemDroppedDown())
                    {
                        ((XRibbonDropDownBase)_focusedItem).DropDownForm.CloseDropDown(false);
                    }
                    else
                    {
                        // This break skips setting e.Handled, so the key stays unconsumed.
                        if (IsItemFilterBoxFocused() && _focusedItem.IsDragging)
                        {
                            break;
                        }
                        CloseDropDown(false);
                        XRibbonDropDownBase control = RibbonDropDown;
                        if (control.ActiveElement is DropDownPanel)
                            ((DropDownPanel)control.ActiveElement).ForceActiveElement(control);
                        else if (control.ActiveElement is RibbonDropDownNavigator)
                            ((RibbonDropDownNavigator)control.ActiveElement).SelectElement(control);
                        else if (control.ActiveElement is GalleryPopupBehavior)
                            ((GalleryPopupBehavior)control.ActiveElement).SelectElement(control);
                    }
                    e.Handled = true;
                    break;
                case Keys.Left:
                    // In left-to-right layouts Left moves to the previous gallery item, closes an
                    // open combo drop-down, or closes this popup when it is hosted in another
                    // ribbon drop-down. The right-to-left branch mirrors the Right-arrow
                    // behaviour.
                    if (!rtl)
                    {
                        if (_focusedItem is XRibbonGalleryItem)
                        {
                            FocusPrevItem();
                            e.Handled = true;
                        }
                        else if (IsItemFilterBoxFocused())
                        {
                            break;
                        }
                        else if (IsItemDroppedDown())
                        {
                            ((XRibbonDropDownBase)_focusedItem).DropDownForm.TryClose();
                            e.Handled = true;
                        }
                        else if (GetHostForm() is RibbonDropDownForm)
                        {
                            goto case Keys.Escape;
                        }
                    }
                    else
                    {
                        if (_focusedItem is XRibbonGalleryItem)
                        {
                            FocusNextItem();
                            e.Handled = true;
                        }
                        else if (IsItemFilterBoxFocused())
                        {
                            break;
                        }
                        else if (_focusedItem is XRibbonDropDownBase)
                        {
                            XRibbonDropDownBase b = (XRibbonDropDownBase)_focusedItem;
                            // Opening a submenu moves its active element to its first navigable
                            // entry, so the keyboard continues inside it.
                            b.ToggleDropDown();
                            DropDownPanel dd = b.DropDownForm as DropDownPanel;
                            if (dd != null && dd.Visible && dd.NavigableElements.Count > 0)
                                dd.ActiveElement = dd.NavigableElements[0];
                            e.Handled = true;
                        }
                    }
                    break;
                case Keys.Right:
                    if (!rtl)
                    {
                        if (_focusedItem is XRibbonGalleryItem)
                        {
                            FocusNextItem();
                            e.Handled = true;
                        }
                        else if (IsItemFilterBoxFocused())
                        {
                            break;
                        }
                        else if (_focusedItem is XRibbonDropDownBase)
                        {
                            XRibbonDropDownBase b = (XRibbonDropDownBase)_focusedItem;
                            b.ToggleDropDown();
                            DropDownPanel dd = b.DropDownForm as DropDownPanel;
                            if (dd != null && dd.Visible && dd.NavigableElements.Count > 0)
                                dd.ActiveElement = dd.NavigableElements[0];
                            e.Handled = true;
                        }
                    }
                    else
                    {
                        if (_focusedItem is XRibbonGalleryItem)
                        {
                            FocusPrevItem();
                            e.Handled = true;
                        }
                        else if (IsItemFilterBoxFocused())
                        {
                            break;
                        }
                        else if (IsItemDroppedDown())
                        {
                            ((XRibbonDropDownBase)_focusedItem).DropDownForm.TryClose();
                            e.Handled = true;
                        }
                        else if (GetHostForm() is RibbonDropDownForm)
                        {
                            goto case Keys.Escape;
                        }
                    }
                    break;
                case Keys.Up:
                    if (IsItemDroppedDown())
                        break;
                    // Up and Down are marked handled even when nothing can take focus, so they
                    // never reach the base form.
                    if (_items.Count > 0 || _itemsPanel != null)
                    {
                        FocusPrevRow();
                    }
                    e.Handled = true;
                    break;
                case Keys.Down:
                    if (IsItemDroppedDown())
                        break;
                    if (_items.Count > 0 || _itemsPanel != null)
                    {
                        FocusNextRow();
                    }
                    e.Handled = true;
                    break;
            }
        }
    }

    protected override void OnKeyPress(KeyPressEventArgs e)
    {
        base.OnKeyPress(e);
        // Only characters above 32 (space and control characters excluded) are looked up as
        // mnemonics in the pane; the current highlight is cleared before the mnemonic runs.
        if (!e.Handled && !AreKeyTipsVisible && e.KeyChar > 32)
        {
            IMnemonicElement me = Element.FindMnemonic(_control, e.KeyChar);
            if (me != null)
            {
                ShowPopup();
                e.Handled = me.HandleMnemonic();
            }
        }
    }

    protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
    {
        base.SetBoundsCore(x, y, width, height, specified);

        // Ensure some inner controls were resized & rearranged before invalidating
        // because we use cached values in many places to determine if we should
        // update the UI or not
        _gallery.UpdateControlBounds();
    }

    #endregion

    #region Private members

    /// <summary>
    /// When the embedded panel moves focus past its last item, keyboard focus returns to the view
    /// and the first entry of _items is highlighted.
    /// </summary>
    private void HandleLastItemLostFocus(object sender, EventArgs e)
    {
        if (_items.Count > 0)
        {
            View.Focus();
            SelectedElement = _items[0];
        }
    }

    /// <summary>
    /// Gallery items that turn hot some other way, such as by mouse hover, are scrolled into view.
    /// Changes made by the SelectedElement setter are ignored while IsSuspended is set.
    /// </summary>
    private void HandleInnerItemRefresh(object sender, EventArgs e)
    {
        if (!IsSuspended)
        {
            XRibbonElement item = (XRibbonElement)sender;
            if (item.IsHot)
            {
                if (item is XRibbonGalleryItem)
                {
                    _control.ScrollContent.ScrollIntoView(item);
                }
            }
        }
    }

    /// <summary>
    /// Requires _focusedItem to be in _items. It moves to the previous item in the same row; at the
    /// row start it wraps to the row's last gallery item. Example: a row at indexes 3 to 5 with
    /// focus on 3 selects 5.
    /// </summary>
    private void FocusPrevItem()
    {
        int row = _focusedItem.Top;
        int index = _items.IndexOf(_focusedItem);

        if (index > 0 && _items[index - 1].Top == row)
        {
            --index;
        }
        else
        {
            while (index < _items.Count - 1 && _items[index + 1].Top == row && _items[index + 1] is XRibbonGalleryItem)
            {
                ++index;
            }
        }

        SelectedElement = _items[index];
        // Stores the UTC tick count of this keyboard move on the pane.
        _control.LongState = DateTime.UtcNow.Ticks;
    }

    /// <summary>
    /// Mirror of FocusPrevItem. It moves to the next gallery item in the row, or wraps back to the
    /// row's first item.
    /// </summary>
    private void FocusNextItem()
    {
        int row = _focusedItem.Top;
        int index = _items.IndexOf(_focusedItem);

        if (index < _items.Count - 1 && _items[index + 1].Top == row && _items[index + 1] is XRibbonGalleryItem)
        {
            ++index;
        }
        else
        {
            while (index > 0 && _items[index - 1].Top == row)
            {
                --index;
            }
        }

        SelectedElement = _items[index];
        _control.LongState = DateTime.UtcNow.Ticks;
    }

    /// <summary>
    /// With nothing focused, Up selects the last item. From a gallery item it skips the rest of the
    /// current row, then scans the previous row backward for the Left closest to the current one
    /// and stops once the distance grows. Example: current Left 100 and a previous row with Lefts
    /// 0, 60, 120 start at 120 (distance 20), reject 60 (distance 40), and pick 120.
    /// </summary>
    private void FocusPrevRow()
    {
        int index = _items.Count - 1;
        bool isFirstLine = _items.Count == 0;

        if (_focusedItem != null)
        {
            int i = _items.IndexOf(_focusedItem) - 1;
            if (_focusedItem is XRibbonGalleryItem)
            {
                int row = _focusedItem.Top;
                int os = _focusedItem.Left;

                while (i >= 0 && _items[i].Top == row)
                {
                    --i;
                }

                // With no previous row, index keeps its initial value, so Up from the first
                // gallery row wraps to the last item.
                if (i >= 0)
                {
                    row = _items[i].Top;
                    int dist = Math.Abs(_items[i].Left - os);
                    index = i--;

                    while (i >= 0 && _items[i].Top == row)
                    {
                        int d = Math.Abs(_items[i].Left - os);
                        if (d > dist)
                            break;
                        dist = d;
                        index = i;
                        --i;
                    }
                }
            }
            else if (i >= 0)
            {
                index = i;
            }
            else
            {
                isFirstLine = true;
            }
        }

        // At the top, or with an empty list, the highlight is cleared and focus moves to the last
        // item of the embedded panel.
        if (isFirstLine && _itemsPanel != null)
        {
            SelectedElement = null;
            _itemsPanel.FocusLastItem();
        }
        else
        {
            SelectedElement = _items[index];
        }

        _control.LongState = DateTime.UtcNow.Ticks;
    }

    /// <summary>
    /// With nothing focused, Down highlights the first item, or gives focus to the embedded panel's
    /// first item when such a panel exists. On the last item it returns without changing anything.
    /// Otherwise it mirrors FocusPrevRow and picks the closest Left in the next gallery row, or
    /// simply the next entry.
    /// </summary>
    private void FocusNextRow()
    {
        int index = 0;
        int count = _items.Count;
        bool isFirstLine = false;

        if (_focusedItem != null)
        {
            int i = _items.IndexOf(_focusedItem) + 1;
            if (i >= count)
                return;

            if (_items[i] is XRibbonGalleryItem)
            {
                int row = _focusedItem.Top;
                int ls = _focusedItem.Left;

                while (i < count && _items[i].Top == row && _items[i] is XRibbonGalleryItem)
                {
                    ++i;
                }

                if (i < count)  // Item in next row
                {
                    index = i;

                    // When the next row starts with a non-gallery item, that item is taken as it
                    // is, without a column search.
                    if (_items[i] is XRibbonGalleryItem)
                    {
                        row = _items[i].Top;
                        int dist = Math.Abs(_items[i].Left - ls);
                        ++i;

                        while (i < count && _items[i].Top == row && _items[i] is XRibbonGalleryItem)
                        {
                            int d = Math.Abs(_items[i].Left - ls);
                            if (d > dist)
                                break;
                            dist = d;
                            index = i;
                            ++i;
                        }
                    }
                }
            }
            else
            {
                index = i;
            }
        }
        else if (index == 0 && _itemsPanel != null)
        {
            isFirstLine = true;
            _itemsPanel.FocusFirstItem();
        }

        if (!isFirstLine)
            SelectedElement = _items[index];

        _control.LongState = DateTime.UtcNow.Ticks;
    }

    /// <summary>
    /// Declared new, so it hides the base ShowPopup only for calls made through this type. It turns
    /// off the hot state of the focused item's inner parts and sets _focusedItem to null, and does
    /// nothing else when nothing is focused.
    /// </summary>
    internal new void ShowPopup()
    {
        if (_focusedItem != null)
        {
            if (_focusedItem is XRibbonGalleryItem)
            {
                XRibbonElement.SetHotSilently(((XRibbonGalleryItem)_focusedItem).ItemButton, false);
            }
            else if (_focusedItem is XRibbonButton)
            {
                XRibbonButton b = (XRibbonButton)_focusedItem;
                XRibbonElement.SetHotSilently(b.Button, false);
                if (b.IsImageHidden)
                    b.ImageCell.IsHot = false;
            }
            else if (_focusedItem is XRibbonSplitButton)
            {
                XRibbonSplitButton b = (XRibbonSplitButton)_focusedItem;
                XRibbonElement.SetHotSilently(b.ButtonElement, false);
                XRibbonElement.SetHotSilently(b.CheckButton, false);
                if (b.IsImageHidden)
                    b.ImageCell.IsHot = false;
            }
            else if (_focusedItem is RibbonComboBoxItem)
            {
                RibbonComboBoxItem button = (RibbonComboBoxItem)_focusedItem;
                XRibbonElement.SetHotSilently(button, false);
                XRibbonElement.SetHotSilently(button.CheckButton, false);
                if (button.IsImageHidden)
                {
                    button.ImageCellPanel.IsHot = false;
                    button.GetDropDownPanel().IsHot = false;
                }
            }
            else if (_focusedItem is XRibbonMenu)
            {
                XRibbonMenu menu = (XRibbonMenu)_focusedItem;
                XRibbonElement.SetHotSilently(menu.CheckButton, false);
                if (menu.IsImageHidden)
                    menu.ImageCell.IsHot = false;
            }
            else if (_focusedItem is XRibbonGallery)
            {
                XRibbonGallery gallery = (XRibbonGallery)_focusedItem;
                XRibbonElement.SetHotSilently(gallery.CheckButton, false);
                if (gallery.IsImageHidden)
                    gallery.MenuImageRow.IsHot = false;
            }
        }
        _focusedItem = null;
    }

    /// <summary>
    /// True only for a combo box item whose own drop-down is open; the key handlers then leave
    /// arrows and Escape to that drop-down.
    /// </summary>
    private bool IsItemDroppedDown()
    {
        RibbonComboBoxItem item = _focusedItem as RibbonComboBoxItem;
        return item != null && item.IsDroppedDown;
    }

    /// <summary>
    /// True only when the focused combo box item is editable and its text box holds keyboard focus.
    /// </summary>
    private bool IsItemFilterBoxFocused()
    {
        RibbonComboBoxItem item = _focusedItem as RibbonComboBoxItem;
        return item != null && item.IsEditable && item.TextBox.Focused;
    }
    #endregion
}
