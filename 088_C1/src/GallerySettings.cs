/*
 * Keeps one set of gallery settings and mirrors them onto every XRibbonGallery in the inherited
 * SyncElements collection. InitializeElement copies every stored value onto a newly attached
 * gallery, and RemoveElement detaches the hosted control before the base class drops the element.
 * Setters check ranges first, then store a changed value and push it to each synced gallery. The
 * hosted drop-down control is the one shared piece of live state. When it is replaced, the panel
 * handlers move from the old control to the new one. Panel events for size, selected view and
 * closing then fan out to every synced gallery.
 */
using C1.Win.Ribbon;
using System;
using System.Drawing;
internal class GallerySettings: SharedDropDown
{
    /// <summary>
    /// Backs IsEnabled and is pushed to each gallery's IsFocusable2.
    /// </summary>
    int index;
    /// <summary>
    /// autoLayout backs IsVisible (IsHeld), showDescription backs ShowDescription (KeepsPosition)
    /// and showItemText backs ShowItemText (FiltersByGroup).
    /// </summary>
    bool autoLayout = true;
    bool showDescription = false;
    bool showItemText;
    /// <summary>
    /// The hosted control set through IsEffectivelyVisible; its panel, when it implements
    /// IGalleryItemsPanel, is the source of the panel_* events.
    /// </summary>
    RibbonControlHost2 dropDownControl;
    internal GallerySettings(XRibbonGallery gallery) : base(gallery)
    {
    }
    /// <summary>
    /// Every stored value is assigned before base.InitializeElement runs, so the gallery is fully
    /// configured by the time the base class handles it.
    /// </summary>
    internal override void InitializeElement(XRibbonElement element)
    {
        var ribbonGallery = (XRibbonGallery)element;
        ribbonGallery.ShowsText2 = showDropDownArrow;
        ribbonGallery.Text = text;
        ribbonGallery.ItemSize = itemSize;
        ribbonGallery.ItemSpacing = itemSpacing;
        ribbonGallery.DefaultVisibleItems = m_visibleItems;
        ribbonGallery.IsFocusable2 = index;
        ribbonGallery.MaxPopupHeight = m_setDropDownHeight;
        ribbonGallery.SelectedGroupName = keyTip;
        ribbonGallery.IsHeld = autoLayout;
        ribbonGallery.FiltersByGroup = showItemText;
        ribbonGallery.KeepsPosition = showDescription;
        ((XRibbonElement)ribbonGallery).IsDropDownAllowed = enabled;
        ribbonGallery.GalleryControl = dropDownControl;
        base.InitializeElement(element);
    }

    /// <summary>
    /// Clears GalleryControl so a removed gallery no longer refers to the control that the
    /// remaining galleries share.
    /// </summary>
    internal override void RemoveElement(XRibbonElement element)
    {
        ((element as XRibbonGallery)).GalleryControl = null;
        base.RemoveElement(element);
    }

    internal bool Enabled
    {
        get
        {
            return enabled;
        }
        set
        {
            if (enabled != value)
            {
                enabled = value;
                foreach (XRibbonElement item in SyncElements)
                {
                    // IsDropDownAllowed is on the base element type, so no cast is needed here,
                    // unlike the other setters.
                    item.IsDropDownAllowed = value;
                }
            }
        }
    }

    internal string KeyTip
    {
        get
        {
            return keyTip;
        }
        set
        {
            // Unlike the item text, null is stored as given here and compared with !=.
            if (keyTip != value)
            {
                keyTip = value;
                foreach (XRibbonElement item in SyncElements)
                {
                    ((XRibbonGallery)(object)item).SelectedGroupName = value;
                }
            }
        }
    }

    internal bool ShowDescription
    {
        get
        {
            return showDescription;
        }
        set
        {
            if (showDescription != value)
            {
                showDescription = value;
                foreach (XRibbonElement item in SyncElements)
                {
                    ((XRibbonGallery)(object)item).KeepsPosition = value;
                }
            }
        }
    }

    internal bool ShowItemText
    {
        get
        {
            return showItemText;
        }
        set
        {
            if (showItemText != value)
            {
                showItemText = value;
                foreach (XRibbonElement item in SyncElements)
                {
                    ((XRibbonGallery)(object)item).FiltersByGroup = value;
                }
            }
        }
    }

    internal bool ShowDropDownArrow
    {
        get
        {
            return showDropDownArrow;
        }
        set
        {
            if (showDropDownArrow != value)
            {
                showDropDownArrow = value;
                foreach (XRibbonElement item in SyncElements)
                {
                    ((XRibbonGallery)(object)item).ShowsText2 = value;
                }
            }
        }
    }

    internal string Text
    {
        get
        {
            return text;
        }
        set
        {
            // Null is not turned into the empty string here, so text can become null.
            if (text != value)
            {
                text = value;
                foreach (XRibbonElement item in SyncElements)
                {
                    ((XRibbonGallery)(object)item).Text = value;
                }
            }
        }
    }

    internal System.Drawing.Size ItemSize
    {
        get
        {
            return itemSize;
        }
        set
        {
            // Width and height must each lie in 1..1000 inclusive, and all checks run before
            // anything is stored. For example, (0, 40) reaches the width minimum helper and (40,
            // 1001) the height maximum helper.
            if (value.Width < 1)
            {
                DisplayHelpers.ThrowIfLessThanMinimum("RibbonGallery.ItemSize.Width", value.Width, 1);
            }

            if (value.Height < 1)
            {
                DisplayHelpers.ThrowIfLessThanMinimum("RibbonGallery.ItemSize.Height", value.Height, 1);
            }

            if (value.Width > 1000)
            {
                DisplayHelpers.ThrowIfGreaterThanMaximum("RibbonGallery.ItemSize.Width", value.Width, 1000);
            }

            if (value.Height > 1000)
            {
                DisplayHelpers.ThrowIfGreaterThanMaximum("RibbonGallery.ItemSize.Height", value.Height, 1000);
            }

            if (itemSize != value)
            {
                itemSize = value;
                foreach (XRibbonElement item in SyncElements)
                {
                    ((XRibbonGallery)(object)item).ItemSize = value;
                }
            }
        }
    }

    /// <summary>
    /// Reads and writes itemSpacing, which reaches each gallery as ItemSpacing. The allowed range
    /// is 0..1000 per dimension, so zero spacing passes, unlike ItemSize.
    /// </summary>
    internal System.Drawing.Size Index
    {
        get
        {
            return itemSpacing;
        }
        set
        {
            if (value.Width < 0)
            {
                DisplayHelpers.ThrowIfLessThanMinimum("RibbonGallery.ItemSpacing.Width", value.Width, 0);
            }

            if (value.Height < 0)
            {
                DisplayHelpers.ThrowIfLessThanMinimum("RibbonGallery.ItemSpacing.Height", value.Height, 0);
            }

            if (value.Width > 1000)
            {
                DisplayHelpers.ThrowIfGreaterThanMaximum("RibbonGallery.ItemSpacing.Width", value.Width, 1000);
            }

            if (value.Height > 1000)
            {
                DisplayHelpers.ThrowIfGreaterThanMaximum("RibbonGallery.ItemSpacing.Height", value.Height, 1000);
            }

            if (itemSpacing != value)
            {
                itemSpacing = value;
                foreach (XRibbonElement item in SyncElements)
                {
                    ((XRibbonGallery)(object)item).ItemSpacing = value;
                }
            }
        }
    }

    /// <summary>
    /// Holds m_visibleItems, pushed as DefaultVisibleItems; zero or negative values go to the
    /// not-positive helper.
    /// </summary>
    internal int IsChecked
    {
        get
        {
            return m_visibleItems;
        }
        set
        {
            if (value <= 0)
            {
                DisplayHelpers.ThrowIfNotPositive("RibbonGallery.VisibleItems");
            }

            if (m_visibleItems != value)
            {
                m_visibleItems = value;
                foreach (XRibbonElement item in SyncElements)
                {
                    ((XRibbonGallery)(object)item).DefaultVisibleItems = value;
                }
            }
        }
    }

    /// <summary>
    /// Accepted values run from 0 to IsChecked - 1, using IsChecked as it is at the moment of
    /// setting. With the default of 3, the values 0, 1 and 2 pass and 3 reaches the maximum helper.
    /// </summary>
    internal int IsEnabled
    {
        get
        {
            return index;
        }
        set
        {
            if (value < 0)
            {
                DisplayHelpers.ThrowIfLessThanMinimum("RibbonGallery.MinVisibleItems", value, 0);
            }

            if (value >= IsChecked)
            {
                DisplayHelpers.ThrowIfGreaterThanMaximum("RibbonGallery.MinVisibleItems", IsChecked - 1, 0);
            }

            if (index != value)
            {
                index = value;
                foreach (XRibbonElement item in SyncElements)
                {
                    ((XRibbonGallery)(object)item).IsFocusable2 = value;
                }
            }
        }
    }

    internal bool IsVisible
    {
        get
        {
            return autoLayout;
        }
        set
        {
            if (autoLayout != value)
            {
                autoLayout = value;
                foreach (XRibbonElement item in SyncElements)
                {
                    ((XRibbonGallery)(object)item).IsHeld = value;
                }
            }
        }
    }

    /// <summary>
    /// A new value calls SelectItemAt on each gallery. Setting the current value again instead runs
    /// GetMouseEnterHandler, so a repeated assignment still refreshes the galleries.
    /// </summary>
    internal int IsParentEnabled
    {
        get
        {
            return selectedIndex;
        }
        set
        {
            if (selectedIndex != value)
            {
                selectedIndex = value;
                foreach (XRibbonElement item in SyncElements)
                {
                    ((XRibbonGallery)(object)item).SelectItemAt(value);
                }

            }
            else
            {
                GetMouseEnterHandler();
            }
        }
    }

    /// <summary>
    /// Only galleries in gallery mode are handled. One whose host control is visible gets
    /// IsInDesignMode called at once, while one without a visible host is marked NeedsRelayout so
    /// the work waits.
    /// </summary>
    internal void GetMouseEnterHandler()
    {
        foreach (XRibbonGallery galleryElement in SyncElements)
        {
            if (galleryElement.IsGalleryMode)
            {
                System.Windows.Forms.Control hostControl = galleryElement.HostControl;
                if (hostControl != null && hostControl.Visible)
                {
                    galleryElement.IsInDesignMode();
                }
                else
                {
                    galleryElement.NeedsRelayout = true;
                }
            }
        }
    }

    internal RibbonControlHost2 IsEffectivelyVisible
    {
        get
        {
            return dropDownControl;
        }
        set
        {
            // RemoveEvents must run while dropDownControl still holds the old control and
            // AddEvents after the new one is stored. In the other order, the old panel would keep
            // calling these handlers and the new panel would get none.
            if ((RibbonItem2)(object)dropDownControl != (RibbonItem2)(object)value)
            {
                RemoveEvents();
                dropDownControl = value;
                foreach (XRibbonElement item in SyncElements)
                {
                    ((XRibbonGallery)(object)item).GalleryControl = value;
                }

                AddEvents();
            }
        }
    }

    /// <summary>
    /// Backs m_setDropDownHeight, pushed as MaxPopupHeight; values below 100 reach the minimum
    /// helper.
    /// </summary>
    internal int IsLocked
    {
        get
        {
            return m_setDropDownHeight;
        }
        set
        {
            if (value < 100)
            {
                DisplayHelpers.ThrowIfLessThanMinimum("RibbonGallery.MinVisibleItems", value, 100);
            }

            if (m_setDropDownHeight != value)
            {
                m_setDropDownHeight = value;
                foreach (XRibbonElement item in SyncElements)
                {
                    ((XRibbonGallery)(object)item).MaxPopupHeight = value;
                }
            }
        }
    }

    /// <summary>
    /// Does nothing when there is no hosted control or its Control is not an IGalleryItemsPanel.
    /// The new delegate instances still detach the handlers because delegates compare equal by
    /// target and method.
    /// </summary>
    void RemoveEvents()
    {
        if (dropDownControl?.Control is IGalleryItemsPanel panel)
        {
            panel.DropDownClosed -= new System.EventHandler(panel_DropDownClosed);
            panel.SelectedViewChanged -= new System.EventHandler<SelectedViewChangedEventArgs>(panel_SelectedViewChanged);
            panel.SizeChanged -= new System.EventHandler(panel_SizeChanged);
        }
    }

    void AddEvents()
    {
        if (dropDownControl?.Control is IGalleryItemsPanel panel)
        {
            panel.DropDownClosed += new System.EventHandler(panel_DropDownClosed);
            panel.SelectedViewChanged += new System.EventHandler<SelectedViewChangedEventArgs>(panel_SelectedViewChanged);
            panel.SizeChanged += new System.EventHandler(panel_SizeChanged);
        }
    }

    /// <summary>
    /// Copies the hosted panel's size onto each synced gallery's GalleryControl.Control, then calls
    /// GetForegroundWindow on that gallery.
    /// </summary>
    private void panel_SizeChanged(object sender, System.EventArgs e)
    {
        if (sender is IGalleryItemsPanel)
        {
            if (dropDownControl?.Control != null)
            {
                foreach (XRibbonGallery syncElement in SyncElements)
                {
                    syncElement.GalleryControl.Control.Size = dropDownControl.Control.Size;
                    syncElement.GetForegroundWindow();
                }
            }
        }

    }

    /// <summary>
    /// Each gallery scrolls the newly selected view into sight and takes the panel's currently
    /// focused item as its FocusedObject.
    /// </summary>
    private void panel_SelectedViewChanged(object sender, SelectedViewChangedEventArgs e)
    {
        if (sender is IGalleryItemsPanel panel)
        {
            foreach (XRibbonGallery element in SyncElements)
            {
                element.ScrollItemIntoView(e.SelectedView);
                element.FocusedObject = panel.GetFocusedItem();
            }
        }
    }

    /// <summary>
    /// Any close of the panel marks every synced gallery as no longer dropped down, whichever panel
    /// sent it.
    /// </summary>
    private void panel_DropDownClosed(object sender, System.EventArgs e)
    {
        foreach (XRibbonGallery element in SyncElements)
        {
            element.IsDroppedDown = false;
        }
    }

    /// <summary>
    /// Each getter below returns one event's delegate, or null when unsubscribed.
    /// GetSelectedIndexChangedHandler returns MouseEntered, GetHighlightedItemChangedHandler
    /// returns MouseLeft, GetDrawItemHandler returns Alignment and GetElementToolTipShowingHandler
    /// returns ToolTipShowing.
    /// </summary>
    internal event EventHandler MouseEntered;
    internal event EventHandler<GalleryEventArgs> MouseLeft;
    internal event EventHandler<DrawItemEventArgs> Alignment;
    internal event EventHandler<ElementToolTipEventArgs> ToolTipShowing;
    internal EventHandler GetSelectedIndexChangedHandler() { return MouseEntered ;}
    internal EventHandler<GalleryEventArgs> GetHighlightedItemChangedHandler() { return MouseLeft; }
    internal EventHandler<DrawItemEventArgs> GetDrawItemHandler() { return Alignment; }
    internal EventHandler<ElementToolTipEventArgs> GetElementToolTipShowingHandler() { return ToolTipShowing; }

    string text = string.Empty;
    string keyTip = string.Empty;
    System.Drawing.Size itemSize = RibbonConst.DefaultItemSize;
    System.Drawing.Size itemSpacing = RibbonConst.EmptyImageSize;
    /// <summary>
    /// The starting value of 3 bounds IsEnabled to 0..2 until IsChecked changes.
    /// </summary>
    int m_visibleItems = 3;
    /// <summary>
    /// Starts at -1, so the first assignment of any index 0 or above counts as a change and calls
    /// SelectItemAt.
    /// </summary>
    int selectedIndex = -1;
    bool showDropDownArrow = true;
    bool enabled = true;
    /// <summary>
    /// Starts above IsLocked's minimum of 100.
    /// </summary>
    int m_setDropDownHeight = 420;
}
