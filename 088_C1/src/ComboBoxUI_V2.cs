/*
 * Provides the scrollable drop-down pane of a combo box item. A vertical scroll container holds
 * the item column, followed by a separator, an optional column of extra items and a resize-grip
 * row. IsGripOnTop rebuilds the child order so the grip sits above or below the content.
 * ApplyStyles assigns styles and decides what is visible: extra items and the separator only when
 * extra items exist, and the grip only when the popup is held. UpdateStyle paints arrows, buttons,
 * thumb and track by enabled, hot and pressed state. ResizeGripPanel turns drags on the grip into
 * matching popup, view and scroll heights, and Layout keeps the arrow elements sized to their
 * scroll buttons.
 */
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Ribbon;

class ScrollableDropDownPane : XRibbonDropDownPane
{
    /// <summary>
    /// Column panel for the scrolling items, created with the combo item it belongs to.
    /// </summary>
    class DropDownItemPanel : ColumnPanel
    {
        private RibbonComboBoxItem _popup;

        internal DropDownItemPanel(RibbonComboBoxItem popup)
        {
            _popup = popup;
        }
    }

    private RibbonComboBoxItem _popup;
    private ValueElement _upArrow;
    private ValueElement _downArrow;
    private ScrollBarPanel _scrollContainer;
    private ColumnPanel _scrollPanel;
    private RowPanel _panelSeparator;
    private ColumnPanel _extraItemsPanel;
    private ResizeGripPanel _resize;
    private RowPanel _sizingGrip;
    /// <summary>
    /// Backing value for StateToken; this class only stores and returns it.
    /// </summary>
    private long _timeWPF;
    private int _minSizeHeight;
    private int _maxSizeHeight;
    /// <summary>
    /// Set through NeedsRelayout; the next Layout clears it and resyncs the combo selection with
    /// its text.
    /// </summary>
    private bool _resized;
    /// <summary>
    /// False at construction, which matches the constructor's child order with the grip added last.
    /// </summary>
    private bool _isTopPanel;

    internal ScrollableDropDownPane(RibbonComboBoxItem popup) : base(popup)
    {
        _popup = popup;

        _scrollContainer = new ScrollBarPanel();
        _upArrow = new ValueElement();
        _downArrow = new ValueElement();
        _scrollPanel = new DropDownItemPanel(popup);

        _panelSeparator = new RowPanel();
        _extraItemsPanel = new ColumnPanel();

        // The grip gets this pane so it can read GripMinimumHeight and IsGripOnTop and resize the
        // scroll container during a drag.
        _resize = new ResizeGripPanel(this);
        _sizingGrip = new RowPanel();

        _scrollContainer.ContentElement = _scrollPanel;
        Children.Add(_scrollContainer);
        Children.Add(_panelSeparator);
        Children.Add(_extraItemsPanel);
        Children.Add(_resize);
        _resize.Children.Add(_sizingGrip);


        // Hack the up/down value elements into the scrollbars.
        ScrollBarElement vsb = _scrollContainer.ScrollBarVertical;
        // The value elements sit inside the line buttons so the ScrollArrow case of UpdateStyle
        // can paint arrow glyphs there; Layout copies the button sizes onto them.
        vsb.LineUpButton.Children.Add(_upArrow);
        vsb.LineDownButton.Children.Add(_downArrow);
    }

    internal int GripMaximumHeight
    {
        get => _maxSizeHeight;
        set => _maxSizeHeight = value;
    }

    internal int GripMinimumHeight
    {
        get => _minSizeHeight;
        set => _minSizeHeight = value;
    }

    internal ElementList ContentItems => _scrollPanel.Children;

    internal ElementList ExtraItems => _extraItemsPanel.Children;

    internal ScrollBarPanel ScrollBar => _scrollContainer;

    internal ScrollablePanel ScrollablePanel => _scrollContainer.ScrollablePanel;

    internal ColumnPanel ContentColumn => _scrollPanel;

    internal RowPanel Separator => _panelSeparator;

    internal ColumnPanel ExtraItemsColumn => _extraItemsPanel;

    internal RowPanel GripPanel => _resize;

    internal bool IsGripOnTop
    {
        get => _isTopPanel;
        set
        {
            // The children are rebuilt only when the value changes, keeping content, separator and
            // extra items in the same order with the grip first or last; setting the same value
            // does nothing.
            if (_isTopPanel != value)
            {
                Children.Clear();
                _isTopPanel = value;
                if (value)
                {
                    Children.Add(_resize);
                    Children.Add(_scrollContainer);
                    Children.Add(_panelSeparator);
                    Children.Add(_extraItemsPanel);
                }
                else
                {
                    Children.Add(_scrollContainer);
                    Children.Add(_panelSeparator);
                    Children.Add(_extraItemsPanel);
                    Children.Add(_resize);
                }
                NotifyPaneChange();
            }
        }
    }

    internal long StateToken
    {
        get => _timeWPF;
        set => _timeWPF = value;
    }

    internal bool NeedsRelayout
    {
        get => _resized;
        set => _resized = value;
    }

    internal override ArrayList GetChildren()
    {
        // The scroll panel counts as one entry, followed by the visible extra items.
        var lists = new ArrayList { _scrollPanel };
        RibbonHelpers.CollectVisibleElements(lists, GetItemList(ItemListType.ExtraItems));
        return lists;
    }

    /// <summary>
    /// Only the content and extra item lists are answered; any other type returns null.
    /// </summary>
    internal override ElementList GetItemList(ItemListType type)
    {
        switch (type)
        {
            case ItemListType.Items:
                return ContentItems;
            case ItemListType.ExtraItems:
                return ExtraItems;
            default:
                return null;
        }
    }

    protected override bool UpdateStyle(DynamicStyle ds, Element elem)
    {
        RibbonThemeStyle theme = ((XStyleSet)ds.Owner).RibbonStyle;
        string name = ds.Name;

        switch (name)
        {
            case "ScrollArrow":
                // A disabled arrow gets no BackImage from this case.
                if (elem.IsEnabled)
                {
                    StyleGlyph glyphStyle;
                    // The up-arrow element gets the up glyph, and any other element with this
                    // style gets the down glyph.
                    if (elem == _upArrow)
                        glyphStyle = StyleGlyph.SpinArrowUp;
                    else
                        glyphStyle = StyleGlyph.SpinArrowDown;

                    Color color = theme.ColorSet[StyleColor.ScrollBarArrow];
                    // State is read from the parent scroll button, and pressed wins over hot
                    // because it is tested first.
                    if (elem.Parent.IsPressed)
                        color = theme.ColorSet[StyleColor.ScrollBarArrowPressed];
                    else if (elem.Parent.IsHot)
                        color = theme.ColorSet[StyleColor.ScrollBarArrowHot];
                    ds.BackImage = theme.GlyphSet.GetColored(glyphStyle, color, ds.RightToLeft);
                }
                break;

            case "ScrollBarButtonUp":
            case "ScrollBarButtonDown":
                if (elem.IsEnabled)
                {
                    // Enabled line buttons get a one-logical-pixel border, with brush and border
                    // colour chosen as pressed, then hot, then normal.
                    ds.Border = (Thickness)((ISupportDpi)OwnerDropDown.RibbonItem).LogicalToDeviceUnits(1);
                    StyleColor borderColor;
                    if (elem.IsPressed)
                    {
                        borderColor = StyleColor.ScrollBarButtonPressedBorder;
                        ds.BackBrushProvider = theme.BrushSet.GetBrushProvider(StyleBrush.ScrollBarButtonPressed);
                    }
                    else if (elem.IsHot)
                    {
                        borderColor = StyleColor.ScrollBarButtonHotBorder;
                        ds.BackBrushProvider = theme.BrushSet.GetBrushProvider(StyleBrush.ScrollBarButtonHot);
                    }
                    else
                    {
                        borderColor = StyleColor.ScrollBarButtonBorder;
                        ds.BackBrushProvider = theme.BrushSet.GetBrushProvider(StyleBrush.ScrollBarButton);
                    }
                    ds.BorderBrush = theme.ColorSet.GetBrush(borderColor);
                }
                break;

            case "ScrollBarThumb":
                if (elem.IsEnabled)
                {
                    // Same pressed, hot and normal scheme as the line buttons, using the thumb
                    // colours.
                    ds.Border = (Thickness)((ISupportDpi)OwnerDropDown.RibbonItem).LogicalToDeviceUnits(1);
                    StyleColor borderColor;
                    if (elem.IsPressed)
                    {
                        borderColor = StyleColor.ScrollBarThumbPressedBorder;
                        ds.BackBrushProvider = theme.BrushSet.GetBrushProvider(StyleBrush.ScrollBarThumbPressed);
                    }
                    else if (elem.IsHot)
                    {
                        borderColor = StyleColor.ScrollBarThumbHotBorder;
                        ds.BackBrushProvider = theme.BrushSet.GetBrushProvider(StyleBrush.ScrollBarThumbHot);
                    }
                    else
                    {
                        borderColor = StyleColor.ScrollBarThumbBorder;
                        ds.BackBrushProvider = theme.BrushSet.GetBrushProvider(StyleBrush.ScrollBarThumb);
                    }
                    ds.BorderBrush = theme.ColorSet.GetBrush(borderColor);
                }
                break;

            case "ScrollBarPage":
                // The track brush is applied only while the thumb is enabled.
                if (_scrollContainer.ScrollBarVertical.Thumb.IsEnabled)
                    ds.BackBrushProvider = theme.BrushSet.GetBrushProvider(StyleBrush.ScrollBarTrack);
                break;

            case "ComboGripHandle":
                // The grip handle glyph is coloured with the menu gripper colour and honours
                // RightToLeft.
                ds.BackImage = theme.GlyphSet.GetColored(
                    StyleGlyph.PopupResizeGripper, theme.ColorSet[StyleColor.MenuResizeGripper], ds.RightToLeft);
                break;
            default:
                return false;
        }
        return true;
    }

    internal override void ApplyStyles(XStyleSet styleSet)
    {
        RibbonThemeStyle theme = styleSet.RibbonStyle;
        Style = styleSet[XDropDownStyles.Panel];

        // Initialize ScrollView.
        _scrollContainer.Style = styleSet[XDropDownStyles.Panel];
        ScrollBarElement vsb = _scrollContainer.ScrollBarVertical;
        vsb.ProportionalThumb = true; // Resizable thumb buttons

        // Initialize elements.
        vsb.Style = styleSet[XDropDownStyles.ScrollBar];
        _upArrow.Style = styleSet[XDropDownStyles.ScrollArrow];
        _downArrow.Style = styleSet[XDropDownStyles.ScrollArrow];
        vsb.LineUpButton.Style = styleSet[XDropDownStyles.ScrollBarButtonUp];
        vsb.LineDownButton.Style = styleSet[XDropDownStyles.ScrollBarButtonDown];
        vsb.PageUpButton.Style = styleSet[XDropDownStyles.ScrollBarPage];
        vsb.PageDownButton.Style = styleSet[XDropDownStyles.ScrollBarPage];
        vsb.Thumb.Style = styleSet[XDropDownStyles.ScrollBarThumb];
        vsb.Thumb.Image = null;

        // Initialize ContentItems & ScrollPanel.
        _scrollPanel.Style = styleSet[XDropDownStyles.Panel];
        foreach (Element e in ContentItems)
        {
            XRibbonElement xe = e as XRibbonElement;
            if (xe != null)
                xe.ApplyStyleRecursive(styleSet);
        }

        // Initialize ExtraItems & ExtraItemsColumn.
        if (!ExtraItemsColumn.HasChildren)
        {
            // With no extra items, both the column and its separator are hidden, so the list shows
            // no trailing divider.
            ExtraItemsColumn.Visible = false;
            _panelSeparator.Visible = false;
        }
        else
        {
            ExtraItemsColumn.Style = styleSet[XDropDownStyles.Panel];
            ExtraItemsColumn.Visible = true;
            _panelSeparator.Style = styleSet[XDropDownStyles.PanelSeparator];
            // The separator is 3 logical pixels tall, scaled for DPI.
            _panelSeparator.Height = ((ISupportDpi)OwnerDropDown.RibbonItem).LogicalToDeviceUnits(3);
            _panelSeparator.Visible = true;
            foreach (Element e in ExtraItems)
            {
                XRibbonElement xe = e as XRibbonElement;
                if (xe != null)
                    xe.ApplyStyleRecursive(styleSet);
            }
        }

        // Initialize ResizeElements.
        if (!((XRibbonDropDownBase)_popup).IsHeld)
        {
            // The grip is shown only while the popup reports IsHeld.
            _resize.Visible = false;
        }
        else
        {
            // The grip style follows the grip position, and its height is a theme constant scaled
            // for DPI.
            _resize.Style = _isTopPanel ? styleSet[XDropDownStyles.ComboGripTopPanel] : styleSet[XDropDownStyles.ComboGripPanel];
            _resize.Height = ((ISupportDpi)OwnerDropDown.RibbonItem).LogicalToDeviceUnits(theme.ConstSet[StyleConst.GripPanelHeight]);
            _sizingGrip.Style = styleSet[XDropDownStyles.ComboGripHandle];
            // The handle row is sized to the gripper glyph that UpdateStyle paints on it.
            _sizingGrip.Size = theme.GlyphSet.GetSize(StyleGlyph.PopupResizeGripper);
            _resize.Visible = true;
        }
    }

    public override void Layout(Graphics g)
    {
        // Base layout runs first; the relayout flag is cleared before the one selection sync so
        // that sync runs once per NeedsRelayout set.
        base.Layout(g);
        if (_resized)
        {
            _resized = false;
            _popup.SyncSelectionWithText(false);
        }
        // Up and Down button
        ScrollBarElement vsb = _scrollContainer.ScrollBarVertical;
        // Arrow elements take their button sizes only after base layout has sized those buttons.
        _upArrow.Size = vsb.LineUpButton.Size;
        _downArrow.Size = vsb.LineDownButton.Size;
    }
}

/// <summary>
/// Drag handle for the combo drop-down. A left-button press snapshots the popup geometry, each
/// mouse move resizes relative to that snapshot, and release or capture loss ends the drag.
/// </summary>
internal class ResizeGripPanel : RowPanel
{
    ScrollableDropDownPane _owner;

    /// <summary>
    /// Start-of-drag snapshot; every move computes sizes from these values rather than adding to
    /// the current size.
    /// </summary>
    Point _posStart;
    int _posTopStart;
    int _posHeightStart;
    int _paneHightBeforeResize;
    int _popupPanelHightBeforeResize;
    bool _resizing;

    internal ResizeGripPanel(ScrollableDropDownPane owner)
    {
        _owner = owner;
        HitTestable = true; // Needed for resizing.
    }

    public override void OnMouseDown(MouseEventArgs e)
    {
        base.OnMouseDown(e);
        if (e.Button == System.Windows.Forms.MouseButtons.Left)
        {
            RibbonDropDownForm popup = _owner.OwnerDropDown.DropDownForm;
            XView popupView = _owner.HostControl as XView;
            if (popup != null && popupView != null)
            {
                // The form region is cleared during the drag so the window is not clipped to its
                // old shape; mouse up restores it through UpdateRegion.
                popup.Region = null;
                // Screen coordinates keep the offset valid even when a top grip moves the popup
                // under the cursor.
                _posStart = popupView.PointToScreen(e.Location);
                _posTopStart = popup.Top;
                _posHeightStart = popup.Height;
                _paneHightBeforeResize = popupView.Height;
                _popupPanelHightBeforeResize = _owner.ScrollBar.Height;
                // The drag starts only when both the popup form and the host view exist; otherwise
                // _resizing stays false and moves are ignored.
                popup.IsRepositioning = true;
                _resizing = true;
            }
        }
    }

    public override void OnMouseUp(MouseEventArgs e)
    {
        base.OnMouseUp(e);
        if (e.Button == System.Windows.Forms.MouseButtons.Left)
        {
            RibbonDropDownForm popup = _owner.OwnerDropDown.DropDownForm;
            if (popup != null)
            {
                popup.IsRepositioning = false;
                popup.UpdateRegion();
            }
            // Resizing ends on a left-button release even when the popup form is gone.
            _resizing = false;
        }
    }

    public override void OnMouseLostCapture(MouseEventArgs e)
    {
        // Capture loss reuses the release path, so the drag ends only if these args report the
        // left button.
        OnMouseUp(e);
    }

    public override void OnMouseMove(MouseEventArgs e)
    {
        base.OnMouseMove(e);
        if (_resizing)
        {
            RibbonDropDownForm popup = _owner.OwnerDropDown.DropDownForm;
            XView popupView = _owner.HostControl as XView;
            if (popup != null && popupView != null)
            {
                Point mousePoint = popupView.PointToScreen(e.Location);
                // The offset is positive when the cursor moves down.
                int dragOffsetY = mousePoint.Y - _posStart.Y;
                if (_owner.IsGripOnTop)
                {
                    // Top grip: the drag is clamped so the view never drops below the minimum. For
                    // example, with a view of 300, a minimum of 100 and a 250 drag down, 50 < 100
                    // clamps the offset to 200, giving a view of 100.
                    if (_paneHightBeforeResize - dragOffsetY < _owner.GripMinimumHeight)
                        dragOffsetY = _paneHightBeforeResize - _owner.GripMinimumHeight;
                    // Only Y and Height are applied, so the top edge moves by the offset while the
                    // height shrinks by the same amount, keeping the bottom fixed.
                    popup.SetBounds(0, _posTopStart + dragOffsetY, 0, _posHeightStart - dragOffsetY, BoundsSpecified.Y | BoundsSpecified.Height);
                    popupView.Height = _paneHightBeforeResize - dragOffsetY;
                    _owner.ScrollBar.Height = _popupPanelHightBeforeResize - dragOffsetY;
                }
                else
                {
                    // Bottom grip: with a view of 300, a minimum of 100 and a 250 drag up, the
                    // offset of -250 gives 50 < 100, so it becomes 100 - 300 = -200 and the view
                    // ends at 100.
                    if (_paneHightBeforeResize + dragOffsetY < _owner.GripMinimumHeight)
                        dragOffsetY = _owner.GripMinimumHeight - _paneHightBeforeResize;
                    // Popup, view and scroll container all shift by the same offset, so the
                    // content area tracks the window.
                    popup.Height = _posHeightStart + dragOffsetY;
                    popupView.Height = _paneHightBeforeResize + dragOffsetY;
                    _owner.ScrollBar.Height = _popupPanelHightBeforeResize + dragOffsetY;
                }
            }
        }
    }
}
