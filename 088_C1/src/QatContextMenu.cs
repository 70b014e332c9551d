/// <summary>
/// Shows a context menu for the ribbon. ShowQatContextMenu and ShowContextMenuAt first close any
/// shown menu and return while key-tip mode is active. They then raise ContextMenuPopup, and a
/// canceled event raises ContextMenuCollapse at once. Otherwise the menu lists either the ribbon's
/// visible ContextMenuItems or built-in entries: add to or remove from the toolbar, or move it,
/// plus a separator and a Minimize toggle. Showing sets isShown, key-tip mode and IsDroppedDown.
/// CloseMenu, also run from EndClose, clears these, empties the pane and raises ContextMenuCollapse
/// once per shown menu.
/// </summary>
internal class QatContextMenu : C1.Win.Ribbon.XRibbonMenu
{
    private C1.Win.Ribbon.XRibbonButton qatItemButton;

    private C1.Win.Ribbon.XRibbonButton qatPositionButton;

    private C1.Win.Ribbon.XRibbonToggleButton minimizeButton;

    private RibbonSeparator2 separator;

    private bool raiseCollapseOnClose;

    private bool isShown;

    private global::C1.Win.Ribbon.IRibbonItem targetItem;

    private RibbonItem2 qatItem;

    private System.Windows.Forms.Control hostControl;

    private System.Drawing.Point popupLocation;

    private System.Windows.Forms.Control popupControl;

    private bool useCustomMenu;

    internal QatContextMenu(global::C1.Win.Ribbon.IRibbonItem item)
    : base(item)
    {
        qatItemButton = new global::C1.Win.Ribbon.XRibbonButton(item);
        qatItemButton.Clicked += OnQatItemClick;
        qatPositionButton = new global::C1.Win.Ribbon.XRibbonButton(item);
        qatPositionButton.Clicked += OnQatPositionClick;
        separator = new RibbonSeparator2(item);
        minimizeButton = new global::C1.Win.Ribbon.XRibbonToggleButton(item);
        ((global::C1.Win.Ribbon.XRibbonElement)minimizeButton).Clicked += OnMinimizeClick;
        minimizeButton.Text = global::C1.Win.Ribbon.Localization.Strings.RibbonCustomization.MinimizeRibbon;
    }

    public override bool CanBeAddedToQat => false;

    public override bool IsDraggable => false;

    public override bool SupportsImageProperty()
    {
        return false;
    }

    internal override bool IsPopupOpen()
    {
        return false;
    }

    internal override bool IsMeasureOnly()
    {
        return false;
    }

    internal System.Drawing.Point PopupLocation => popupLocation;

    internal System.Windows.Forms.Control PopupControl => popupControl;

    internal bool UseCustomMenu => useCustomMenu;

    internal System.Windows.Forms.Control CloseForm()
    {
        if (hostControl == null && targetItem != null)
        {
            var thisElement = targetItem.ThisElement;
            return thisElement.HostControl;
        }
        return hostControl;
    }

    internal void ShowQatContextMenu(global::C1.Win.Ribbon.IRibbonItem item, bool isInQat, bool onQatArea,
         System.Drawing.Point location,
         System.Windows.Forms.Control control)
    {
        CloseMenu(true);
        if (RibbonDropDownForm.KeyTipModeActive)
        {
            return;
        }
        targetItem = item;
        hostControl = control;
        qatItem = null;
        RibbonControl2 ribbon = (RibbonControl2)RibbonItem;
        bool showSeparator = true;
        var args = new global::C1.Win.Ribbon.ContextMenuPopupEventArgs(item as System.ComponentModel.Component, location, false);
        ribbon.RaiseContextMenuPopup(args);
        if (args.Cancel)
        {
            ribbon.RaiseContextMenuCollapse();
        }
        else if (args.UseCustomMenu)
        {
            popupLocation = location;
            popupControl = null;
            useCustomMenu = ribbon.IsRtl;
            ShowCustomMenu(ribbon);
        }
        else
        {
            _pane.ContentItems.Clear();
            if (!ribbon.Qat.Visible)
            {
                showSeparator = false;
            }
            else if (!onQatArea)
            {
                int index = -1;
                RibbonItemList qatItems = ribbon.Qat.Items;
                bool canBeAdded = true;
                if (item is RibbonItem2)
                {
                    if (item is GroupQatItem)
                    {
                        canBeAdded = ((GroupQatItem)item).InnerGroup.CanBeAddedToQat;
                    }
                    else
                    {
                        canBeAdded = ((RibbonItem2)item).CanBeAddedToQat;
                    }
                    index = qatItems.IndexOf((RibbonItem2)item);
                }
                else if (item is RibbonGroup2)
                {
                    canBeAdded = ((RibbonGroup2)item).CanBeAddedToQat;
                    index = qatItems.IndexOf((RibbonGroup2)item);
                }
                if (index >= 0)
                {
                    qatItem = qatItems[index];
                }
                qatItemButton.Text = (!isInQat)
                ? global::C1.Win.Ribbon.Localization.Strings.RibbonCustomization.AddToQat
                : global::C1.Win.Ribbon.Localization.Strings.RibbonCustomization.RemoveFromQat;
                qatItemButton.Enabled = canBeAdded && (qatItem == null || isInQat);
                _pane.ContentItems.Add(qatItemButton);
            }
            else
            {
                qatPositionButton.Text = ((ribbon.Qat.BelowRibbon)
                ? global::C1.Win.Ribbon.Localization.Strings.RibbonCustomization.ShowQatAboveRibbon : global::C1.Win.Ribbon.Localization.Strings.RibbonCustomization.ShowQatBelowRibbon);
                _pane.ContentItems.Add(qatPositionButton);
            }
            if (ribbon.AllowMinimize)
            {
                if (showSeparator)
                {
                    _pane.ContentItems.Add(separator);
                }
                minimizeButton.Clicked = StyleSettings.IsHidden;
                _pane.ContentItems.Add(minimizeButton);
            }
            else if (!showSeparator)
            {
                return;
            }
            popupLocation = location;
            popupControl = null;
            useCustomMenu = ribbon.IsRtl;
            RibbonDropDownForm.KeyTipModeActive = true;
            // The built-in menu raises the collapse event when it closes, matching the popup event.
            raiseCollapseOnClose = true;
            isShown = true;
            IsDroppedDown = true;
        }
    }

    internal void ShowContextMenuAt(System.Windows.Forms.Control control, global::C1.Win.Ribbon.IRibbonItem item, System.Drawing.Point location, bool customMenu)
    {
        CloseMenu(true);
        if (RibbonDropDownForm.KeyTipModeActive)
        {
            return;
        }
        RibbonControl2 ribbon = (RibbonControl2)RibbonItem;
        hostControl = ribbon;
        if (item != null)
        {
            targetItem = item;
            hostControl = null;
        }
        popupLocation = location;
        popupControl = control;
        useCustomMenu = customMenu;
        var args = new global::C1.Win.Ribbon.ContextMenuPopupEventArgs(item as System.ComponentModel.Component, location, true);
        ribbon.RaiseContextMenuPopup(args);
        if (args.Cancel)
        {
            ribbon.RaiseContextMenuCollapse();
        }
        else
        {
            ShowCustomMenu(ribbon);
        }
    }

    private void ShowCustomMenu(RibbonControl2 ribbon)
    {
        _pane.ContentItems.Clear();
        foreach (RibbonItem2 item in ribbon.ContextMenuItems)
        {
            if (item.Visible)
            {
                _pane.ContentItems.Add(item.XRibbonElement);
            }
        }
        if (_pane.ContentItems.Count == 0)
        {
            ribbon.RaiseContextMenuCollapse();
            return;
        }
        raiseCollapseOnClose = true;
        RibbonDropDownForm.KeyTipModeActive = true;
        isShown = true;
        IsDroppedDown = true;
    }

    internal override RibbonDropDownForm CreateForm()
    {
        return new RibbonPopupLayout(this);
    }

    internal override void EndClose()
    {
        base.EndClose();
        CloseMenu(false);
    }

    private void CloseMenu(bool closeCurrent)
    {
        if (isShown)
        {
            isShown = false;
            if (closeCurrent && RibbonDropDownForm.Current != null)
            {
                RibbonDropDownForm.Current.CloseOnUiThread();
            }
            RibbonDropDownForm.KeyTipModeActive = false;
            _pane.ContentItems.Clear();
            if (raiseCollapseOnClose)
            {
                raiseCollapseOnClose = false;
                ((RibbonControl2)RibbonItem).RaiseContextMenuCollapse();
            }
        }
    }

    private void OnQatItemClick(object sender, System.EventArgs e)
    {
        RibbonControl2 ribbon = (RibbonControl2)RibbonItem;
        if (qatItem != null)
        {
            ribbon.Qat.Items.RemoveRef(qatItem);
            qatItem.Dispose();
        }
        else if (targetItem is RibbonItem2)
        {
            ribbon.Qat.Items.Add((RibbonItem2)targetItem);
        }
        else if (targetItem is RibbonGroup2)
        {
            ribbon.Qat.Items.Add((RibbonGroup2)targetItem);
        }
        ribbon.RootElement.EnsureTabSelection();
    }

    private void OnQatPositionClick(object sender, System.EventArgs e)
    {
        RibbonControl2 ribbon = (RibbonControl2)RibbonItem.RibbonControl;
        if (ribbon != null)
        {
            ribbon.Qat.BelowRibbon = !ribbon.Qat.BelowRibbon;
        }
    }

    private void OnMinimizeClick(object sender, System.EventArgs e)
    {
        RibbonControl2 ribbon = (RibbonControl2)RibbonItem.RibbonControl;
        if (ribbon != null && ribbon.AllowMinimize)
        {
            if (RibbonDropDownForm.Current != null)
            {
                RibbonDropDownForm.Current.CloseOnUiThread();
            }
            ribbon.RootElement.ToggleMinimized();
        }
    }
}
