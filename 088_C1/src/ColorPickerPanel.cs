/// <summary>
/// Implements a drop-down color picker made of a tab strip and three pages: two scrolling swatch
/// lists filled from PaletteStore's system and named colors, and a custom page with transparent and
/// empty buttons, a swatch grid and ARGB channel editors. Picks flow upward: a list's Selected
/// event, or the custom page's SelectedColorChanged, reaches OnColorPicked, which stores the color,
/// pushes it back down into every page and raises SelectedColorChanged. Assigning SelectedColor
/// from outside takes the same downward path but raises nothing. Keyboard methods route arrows and
/// tabbing either to the visible list or into the custom page's own focus order, and the three
/// composite panels unhook their handlers once in FinalizeUI.
/// </summary>
internal class ColorPickerPanel : C1.Framework.ColumnPanel, IStyleHost, IDpiStyleable, IColorSource, IColorValue, IVisibilityToggle, IPreservedElement, C1.Framework.Accessibility.IAccessibleElementsHolder
{
    /// <summary>
    /// Last committed color, compared by ARGB value in SetSelectedColor, so two colors with the
    /// same components but different names count as equal here.
    /// </summary>
    private System.Drawing.Color selectedColor;
    /// <summary>
    /// When true, SelectPreviousColor and SelectNextColor jump from one end of the current list to
    /// the other instead of stopping; set only through SetWrapNavigation.
    /// </summary>
    private bool wrapNavigation;
    private TabsPanel tabsPanel;
    private ColorPickerTabButton systemTab;
    private ColorPickerTabButton webTab;
    private ColorPickerTabButton customTab;
    private ColorSwatchList systemColorList;
    private ColorSwatchList webColorList;
    private CustomColorsPanel customColorsPanel;
    /// <summary>
    /// Guards FinalizeUI so handlers are removed and the element released at most once.
    /// </summary>
    private bool isFinalized;

    public ColorPickerPanel()
    {
        this.Style = new C1.Framework.Style();
        // Each list is subscribed before it is filled; the fill calls SelectColor once per palette
        // entry, in palette order.
        this.SubscribeColorList(this.systemColorList = new ColorSwatchList());
        PaletteStore.Instance.SystemColors.ForEach(this.systemColorList.SelectColor);
        this.SubscribeColorList(this.webColorList = new ColorSwatchList());
        PaletteStore.Instance.NamedColors.ForEach(this.webColorList.SelectColor);
        // The custom page is hooked through its SelectedColorChanged event, which it raises for
        // commits from its buttons, its swatch grid and the Add button of its channel editors.
        this.SubscribeColorSource(this.customColorsPanel = new CustomColorsPanel());
        this.SubscribeTabs(this.tabsPanel = new TabsPanel());
        this.tabsPanel.AttachElement22222(this.systemTab = new ColorPickerTabButton("System"));
        this.tabsPanel.AttachElement22222(this.webTab = new ColorPickerTabButton("Web"));
        this.tabsPanel.AttachElement22222(this.customTab = new ColorPickerTabButton("Custom"));
        // Makes the System page the selected one at start.
        this.tabsPanel.DefaultValue = this.systemTab;
        this.systemTab.Focusable = true;
        this.webTab.Focusable = true;
        this.customTab.Focusable = true;
        this.systemTab.ShowFocusRectangle = false;
        this.webTab.ShowFocusRectangle = false;
        this.customTab.ShowFocusRectangle = false;
        // CustomColorsPanel raises BoundaryReached when backward tabbing leaves its first element;
        // focusing the Custom tab hands keyboard control back to the tab strip.
        this.customColorsPanel.BoundaryReached = (object sender, System.EventArgs eventArgs) => {
            this.customTab.Focus();
        };
        // Stacked in a column; OnTabChanged keeps only one of the three pages below the tab strip
        // visible.
        this.Children.Add(this.tabsPanel);
        this.Children.Add(this.systemColorList);
        this.Children.Add(this.webColorList);
        this.Children.Add(this.customColorsPanel);
    }

    /// <summary>
    /// Each subscribe helper has an unsubscribe twin so FinalizeUI removes exactly the handlers the
    /// constructor added.
    /// </summary>
    void SubscribeTabs(TabsPanel tabs) => tabs.Selected += this.OnTabChanged;

    void UnsubscribeTabs(TabsPanel tabs) => tabs.Selected -= this.OnTabChanged;

    void SubscribeColorList(IComponentBase colorList) => colorList.Selected += this.OnColorPicked;

    void UnsubscribeColorList(IComponentBase colorList) => colorList.Selected -= this.OnColorPicked;

    void SubscribeColorSource(IColorSource source) => source.SelectedColorChanged += this.OnColorPicked;

    void UnsubscribeColorSource(IColorSource source) => source.SelectedColorChanged -= this.OnColorPicked;

    /// <summary>
    /// Shows the page for the tab now held in DefaultValue and hides the other two; if DefaultValue
    /// matches none of the three tabs, visibility is left as it was. A list page also has
    /// DetachElement called right after it is shown.
    /// </summary>
    private void OnTabChanged(object sender, System.EventArgs e)
    {
        if(this.tabsPanel.DefaultValue == this.systemTab)
        {
            this.systemColorList.Visible = true;
            this.systemColorList.DetachElement();
            this.webColorList.Visible = false;
            this.customColorsPanel.Visible = false;
        }
        else if (this.tabsPanel.DefaultValue == this.webTab)
        {
            this.systemColorList.Visible = false;
            this.webColorList.Visible = true;
            this.webColorList.DetachElement();
            this.customColorsPanel.Visible = false;
        }
        else if (this.tabsPanel.DefaultValue == this.customTab)
        {
            this.systemColorList.Visible = false;
            this.webColorList.Visible = false;
            this.customColorsPanel.Visible = true;
        }
    }

    /// <summary>
    /// Computes the drop-down size from the custom page alone: that page is laid out after its
    /// Width and Height are reset to -1, both lists get the resulting size, and the tab strip takes
    /// its width. The size argument is not read. Example: a custom page of 220 by 180 and a
    /// 26-pixel tab strip give 220 by 206 plus whatever Style.Inflate adds.
    /// </summary>
    public System.Drawing.Size FitSize(System.Drawing.Size size)
    {
        this.SetDirty(true, false);
        this.customColorsPanel.Width = -1;
        this.customColorsPanel.Height = -1;
        this.customColorsPanel.Layout();
        this.systemColorList.Size = this.customColorsPanel.Size;
        this.webColorList.Size = this.customColorsPanel.Size;
        this.tabsPanel.Width = this.customColorsPanel.Width;
        this.tabsPanel.Height = -1;
        this.tabsPanel.Layout();
        this.Layout();
        System.Drawing.Size result = this.Style.Inflate(this.customColorsPanel.Size);
        result.Height += this.tabsPanel.Height;
        return result;
    }

    /// <summary>
    /// Raised only when a pick arrives from a child page or GetForegroundWindow commits a swatch,
    /// never when SelectedColor is assigned.
    /// </summary>
    public event System.EventHandler SelectedColorChanged;

    public System.Drawing.Color SelectedColor
    {
        get
        {
            return this.selectedColor;
        }
        set
        {
            // Outside assignment updates all pages without raising an event, and is skipped when
            // the ARGB value is unchanged.
            this.SetSelectedColor(value, false, false);
        }
    }

    /// <summary>
    /// Stores the color and mirrors it into the system list, web list and custom page. Without
    /// force, a color whose ToArgb equals the stored one is ignored; for instance Color.Red after
    /// FromArgb(255, 255, 0, 0) is skipped. Picks from child pages pass force, so the event is
    /// raised even when the value repeats.
    /// </summary>
    private void SetSelectedColor(System.Drawing.Color color, bool raiseEvent, bool force = false)
    {
        if (force || this.selectedColor.ToArgb() != color.ToArgb())
        {
            this.selectedColor = color;
            this.systemColorList.SelectedColor = color;
            this.webColorList.SelectedColor = color;
            this.customColorsPanel.SelectedColor = color;
            if (raiseEvent)
            {
                this.RaiseSelectedColorChanged(this, System.EventArgs.Empty);
            }
        }
    }

    private void RaiseSelectedColorChanged(object sender, System.EventArgs e)
    {
        this.SelectedColorChanged?.Invoke(this, e);
    }

    private void OnColorPicked(object sender, System.EventArgs e)
    {
        // The sender is cast to IColorValue to read the picked color; every pick is forced and
        // announced.
        this.SetSelectedColor(((IColorValue)sender).SelectedColor, true, true);
    }

    /// <summary>
    /// Fans out to all three pages: the lists show or hide their Color.Empty entries, and the
    /// custom page shows or hides its empty button.
    /// </summary>
    public void SetVisibility(bool visible)
    {
        this.systemColorList.SetVisibility(visible);
        this.webColorList.SetVisibility(visible);
        this.customColorsPanel.SetVisibility(visible);
    }

    /// <summary>
    /// Fans out to all three pages: the lists show or hide alpha-0 entries that are not
    /// Color.Empty, and the custom page toggles its transparent button and alpha editor.
    /// </summary>
    public void SetEnabledState(bool enabled)
    {
        this.systemColorList.SetEnabledState(enabled);
        this.webColorList.SetEnabledState(enabled);
        this.customColorsPanel.SetEnabledState(enabled);
    }

    /// <summary>
    /// With a ColorPickerStyles, copies its drop-down style into this panel, clears the padding,
    /// scales for dpi and takes the font; any other style skips that step but is still passed to
    /// every child.
    /// </summary>
    public void ApplyStyle(C1.Win.Themes.BaseStyle style, int dpi)
    {
        if (style is C1.Win.Input.Pickers.ColorPicker.Styles.ColorPickerStyles colorPickerStyles)
        {
            colorPickerStyles.DropDown.ApplyToStyle(this.Style);
            this.Style.Padding = C1.Framework.Thickness.Empty;
            C1.Win.Util.DpiHelper.ScaleToDPI(this.Style, dpi);
            this.Style.Font = colorPickerStyles.Font;
        }
        this.tabsPanel.ApplyStyle(style, dpi);
        this.systemColorList.ApplyStyle(style, dpi);
        this.webColorList.ApplyStyle(style, dpi);
        this.customColorsPanel.ApplyStyle(style, dpi);
    }

    public bool IsFinalized
    {
        get
        {
            return this.isFinalized;
        }
        private set
        {
            this.isFinalized = value;
        }
    }

    /// <summary>
    /// Removes the constructor's handlers before the base teardown and ReleaseElement; the
    /// IsFinalized flag turns repeat calls into no-ops.
    /// </summary>
    protected override void FinalizeUI()
    {
        if (!this.IsFinalized)
        {
            this.IsFinalized = true;
            this.UnsubscribeTabs(this.tabsPanel);
            this.UnsubscribeColorList(this.systemColorList);
            this.UnsubscribeColorList(this.webColorList);
            this.UnsubscribeColorSource(this.customColorsPanel);
            base.FinalizeUI();
            ElementExtensions2.ReleaseElement(this);
        }
    }

    System.Collections.Generic.List<C1.Framework.Accessibility.IAccessibleElement> C1.Framework.Accessibility.IAccessibleElementsHolder.GetAccessibleElements()
    {
        // Exposes the direct children (tab strip and the three pages) to accessibility.
        return ElementListExtensions.ToAccessibleList(this.Children);
    }

    public void SetWrapNavigation(bool wrap)
    {
        this.wrapNavigation = wrap;
    }

    /// <summary>
    /// Palette behind the visible list page, or null on the Custom tab; callers use its Count as
    /// the list length.
    /// </summary>
    private System.Collections.Generic.List<System.Drawing.Color> GetCurrentColors()
    {
        System.Collections.Generic.List<System.Drawing.Color> result = null;
        if(this.tabsPanel.DefaultValue == this.systemTab)
        {
            result = PaletteStore.Instance.SystemColors;
        }
        else if (this.tabsPanel.DefaultValue == this.webTab)
        {
            result = PaletteStore.Instance.NamedColors;
        }
        return result;
    }

    /// <summary>
    /// List page that matches the selected tab, or null when Custom is selected.
    /// </summary>
    private ColorSwatchList GetCurrentColorList()
    {
        ColorSwatchList result = null;
        if(this.tabsPanel.DefaultValue == this.systemTab)
        {
            result = this.systemColorList;
        }
        else if (this.tabsPanel.DefaultValue == this.webTab)
        {
            result = this.webColorList;
        }
        return result;
    }

    /// <summary>
    /// Swatch items of the current list, reached through the list's first child and that child's
    /// first child; null when no list page is selected.
    /// </summary>
    private C1.Framework.ElementList CurrentItems => this.GetCurrentColorList()?.Children[0]?.Children[0]?.Children;

    /// <summary>
    /// Clears IsHot on every ComboItemHighlight in the current list; called only after a list page
    /// was found.
    /// </summary>
    private void ClearHotItems()
    {
        foreach(object item in this.CurrentItems)
        {
            if(item is ComboItemHighlight colorItem)
            {
                colorItem.IsHot = false;
            }
        }
    }

    /// <summary>
    /// Moves the current list's selection one step back from its NewValue index. At index 0 it
    /// jumps to the last color only when wrapping is on, otherwise it stays. Example: with 20
    /// colors, index 5 selects 4, and index 0 selects 19 with wrapping. A negative index selects
    /// nothing, and on the Custom tab nothing happens.
    /// </summary>
    public void SelectPreviousColor()
    {
        System.Collections.Generic.List<System.Drawing.Color> colors = this.GetCurrentColors();
        if (colors == null)
        {
            return;
        }
        ColorSwatchList gallery = this.GetCurrentColorList();
        if (gallery == null)
        {
            return;
        }
        int index = gallery.NewValue;
        if (index == 0 && this.wrapNavigation)
        {
            gallery.SelectAt(colors.Count - 1);
        }
        else if (index > 0)
        {
            gallery.SelectAt(index - 1);
        }
        gallery.DetachElement();
        this.ClearHotItems();
    }

    /// <summary>
    /// Moves one step forward. Example: with 20 colors, index 18 selects 19, and index 19 selects 0
    /// only with wrapping on. An index of -1 is below Count - 1, so it selects the first color.
    /// </summary>
    public void SelectNextColor()
    {
        System.Collections.Generic.List<System.Drawing.Color> colors = this.GetCurrentColors();
        if (colors == null)
        {
            return;
        }
        ColorSwatchList gallery = this.GetCurrentColorList();
        if (gallery == null)
        {
            return;
        }
        int index = gallery.NewValue;
        if (index < colors.Count - 1)
        {
            gallery.SelectAt(index + 1);
        }
        else if (index == colors.Count - 1 && this.wrapNavigation)
        {
            gallery.SelectAt(0);
        }
        gallery.DetachElement();
        this.ClearHotItems();
    }

    /// <summary>
    /// Focuses the current list's DefaultValue item and commits its SwatchColor, forcing and
    /// raising SelectedColorChanged; does nothing on the Custom tab or when the list has no
    /// DefaultValue item.
    /// </summary>
    public void GetForegroundWindow()
    {
        ColorSwatchList gallery = this.GetCurrentColorList();
        if (gallery?.DefaultValue == null)
        {
            return;
        }
        gallery.DefaultValue.Focus();
        this.SetSelectedColor(gallery.DefaultValue.SwatchColor, true, true);
    }

    public void NextTab()
    {
        // Wraps by modulo: with three tabs, index 2 becomes 0. The new tab is then read back
        // through DefaultValue and focused.
        this.tabsPanel.NewValue = (this.tabsPanel.NewValue + 1) % this.tabsPanel.Children.Count;
        this.tabsPanel.DefaultValue.Focus();
    }

    /// <summary>
    /// Selects the previous tab, wrapping from 0 to the last index (2 with three tabs), and focuses
    /// it.
    /// </summary>
    public void PreviousTab()
    {
        int index = this.tabsPanel.NewValue - 1;
        if(index < 0)
        {
            index = this.tabsPanel.Children.Count - 1;
        }
        this.tabsPanel.NewValue = index;
        this.tabsPanel.DefaultValue.Focus();
    }

    /// <summary>
    /// On the Custom tab, tabbing first walks the custom page's own focus order; only when that
    /// returns false does the tab strip advance. The tab changes only when a tab index is set
    /// (NewValue of 0 or more). Returns true in every case.
    /// </summary>
    public bool TryMoveNext()
    {
        if (this.tabsPanel.DefaultValue == this.customTab)
        {
            bool result = this.customColorsPanel.MoveFocusNext();
            if(result)
            {
                return result;
            }
        }
        if (this.tabsPanel.NewValue >= 0)
        {
            this.NextTab();
        }
        return true;
    }

    /// <summary>
    /// Mirror of TryMoveNext: backward focus moves inside the custom page first, and when that
    /// returns false (focus already at the page's start) the previous tab is selected.
    /// </summary>
    public bool TryMovePrevious()
    {
        if (this.tabsPanel.DefaultValue == this.customTab)
        {
            bool result = this.customColorsPanel.MoveFocusPrevious();
            if (result)
            {
                return result;
            }
        }
        if (this.tabsPanel.NewValue >= 0)
        {
            this.PreviousTab();
        }
        return true;
    }

    /// <summary>
    /// Left arrow: on the Custom tab it becomes an up move on the custom swatch grid; otherwise it
    /// selects the previous list color.
    /// </summary>
    public bool HandleLeft()
    {
        if (this.tabsPanel.DefaultValue == this.customTab)
        {
            return this.customColorsPanel.HandleUpArrow();
        }
        this.SelectPreviousColor();
        return true;
    }

    /// <summary>
    /// Right arrow: a down move on the custom swatch grid, or the next list color.
    /// </summary>
    public bool HandleRight()
    {
        if (this.tabsPanel.DefaultValue == this.customTab)
        {
            return this.customColorsPanel.HandleDownArrow();
        }
        this.SelectNextColor();
        return true;
    }

    public bool CanMoveNext()
    {
        // Returns true in every case, since HandleRightArrow always returns true; on the Custom
        // tab the call also moves the swatch grid right when the grid holds focus.
        return this.tabsPanel.DefaultValue != this.customTab || this.customColorsPanel.HandleRightArrow();
    }

    public bool CanMovePrevious()
    {
        // Likewise always true; on the Custom tab it moves the swatch grid left when the grid
        // holds focus.
        return this.tabsPanel.DefaultValue != this.customTab || this.customColorsPanel.HandleLeftArrow();
    }

    /// <summary>
    /// Hovering a swatch item moves the current list's selection to it, using the item's position
    /// among its siblings; hits on anything else, or on the Custom tab, are ignored.
    /// </summary>
    public override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
    {
        base.OnMouseMove(e);
        C1.Framework.Element element = this.HitTest(e.Location);
        if (!(element is ComboItemHighlight))
        {
            return;
        }
        ColorSwatchList gallery = this.GetCurrentColorList();
        if (gallery == null)
        {
            return;
        }
        int index = element.Parent.Children.IndexOf(element);
        if (index >= 0)
        {
            gallery.SelectAt(index);
        }
    }

    /// <summary>
    /// IStyleHost access to the same Style object this panel lays out with.
    /// </summary>
    C1.Framework.Style IStyleHost.Style2 { get => this.Style; set => this.Style = value; }
}

/// <summary>
/// Gallery of common colors.
/// </summary>
internal class ColorSwatchList : ColorPanelBase<ComboItemHighlight, C1.Win.Input.Styles.ComboBoxItemStyle>, IVisibilityToggle
{
    public ColorSwatchList()
    {
        // Swatches stack in a column inside a vertically scrolling view.
        this.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
        this.ContentElement = new C1.Framework.ColumnPanel();
    }

    /// <summary>
    /// Shows or hides only items whose color is Color.Empty; every other item is left as is.
    /// </summary>
    public void SetVisibility(bool visible)
    {
        bool show = visible;
        EnumerableExtensions.ForEach(this.Items, (ComboItemHighlight item) =>
        {
            if(item.SwatchColor.IsEmpty)
            {
                item.Visible = show;
            }
        });
    }

    /// <summary>
    /// Shows or hides only items with alpha 0 that are not Color.Empty, such as Color.Transparent;
    /// Color.Empty also has alpha 0, so the IsEmpty test leaves it to SetVisibility alone.
    /// </summary>
    public void SetEnabledState(bool enabled)
    {
        bool show = enabled;
        EnumerableExtensions.ForEach(this.Items, (ComboItemHighlight item) =>
        {
            if (item.SwatchColor.A == 0)
            {
                if (!item.SwatchColor.IsEmpty)
                {
                    item.Visible = show;
                }
            }
        });
    }

    /// <summary>
    /// Lays out only when dirty: after the base pass, the content column and every item are
    /// stretched to the list's width, and the column is laid out again at that width before the
    /// flag is cleared.
    /// </summary>
    public override void Layout(System.Drawing.Graphics graphics)
    {
        if(this.IsDirty)
        {
            base.Layout(graphics);
            this.ContentElement.Width = this.Width;
            EnumerableExtensions.ForEach(this.Items, (ComboItemHighlight item) => item.Width = this.Width);
            this.ContentElement.Layout();
            this.SetDirty(false);
        }
    }

    /// <summary>
    /// Resolves the item style once through GetStyle, then gives it to each item and passes the
    /// theme style on to each item's swatch.
    /// </summary>
    public override void ApplyStyle(C1.Win.Themes.BaseStyle baseStyle, int scaleDpi)
    {
        C1.Win.Themes.BaseStyle style = baseStyle;
        var s = this.GetStyle(style);
        int dpi = scaleDpi;
        EnumerableExtensions.ForEach(this.Items, (ComboItemHighlight e) =>
        {
            e.ApplyStyle(s, dpi);
            e.Swatch.ApplyStyle(style, dpi);
        });
    }

    protected override ComboItemHighlight CreateColorItem(System.Drawing.Color color)
    {
        return new ComboItemHighlight(color, 0);
    }

    /// <summary>
    /// Uses the picker's drop-down item style when the theme supplies one, otherwise the base
    /// choice.
    /// </summary>
    protected override C1.Win.Input.Styles.ComboBoxItemStyle GetStyle(C1.Win.Themes.BaseStyle style)
    {
        if (style is C1.Win.Input.Pickers.ColorPicker.Styles.ColorPickerStyles colorPickerStyles && colorPickerStyles.DropDown.Item != null)
        {
            return colorPickerStyles.DropDown.Item;
        }
        return base.GetStyle(style);
    }
}

/// <summary>
/// Panel of custom colors.
/// </summary>
internal class CustomColorsPanel : C1.Framework.ColumnPanel, IStyleHost, IDpiStyleable, IColorSource, IColorValue, IVisibilityToggle, IPreservedElement, C1.Framework.Accessibility.IAccessibleElement
{
    /// <summary>
    /// Padding set on all sides in ApplyStyle before dpi scaling.
    /// </summary>
    private const int PanelPadding = 2;
    /// <summary>
    /// Gap between the transparent and empty buttons, reapplied and scaled for dpi in ApplyStyle.
    /// </summary>
    private static System.Drawing.Size childSpacing = new System.Drawing.Size(2, 2);

    private System.Drawing.Color selectedColor;
    private ColorSwatchButton transparentButton;
    private ColorSwatchButton emptyButton;
    private ColorSwatchPanel swatchPanel;
    private ColorCustomizePanel customizePanel;
    private C1.Framework.RowPanel buttonRow;
    /// <summary>
    /// Slot in focusOrder that holds keyboard focus; 0 is the null slot, meaning focus is outside
    /// this panel.
    /// </summary>
    private int focusIndex;
    /// <summary>
    /// Tab order: a null slot, the transparent button, the swatch grid and the customize panel. The
    /// empty button has no slot.
    /// </summary>
    private readonly System.Collections.Generic.List<C1.Framework.Element> focusOrder;
    /// <summary>
    /// Raised when backward tabbing reaches the null slot; ColorPickerPanel answers by focusing the
    /// Custom tab.
    /// </summary>
    private System.EventHandler boundaryReached;
    private bool isFinalized;

    public System.EventHandler BoundaryReached { get => this.boundaryReached; set => this.boundaryReached = value; }

    public CustomColorsPanel()
    {
        this.AccessibleObject = new C1.Framework.Accessibility.ElementAccessibleObject(this);
        this.Style = new C1.Framework.Style();
        this.buttonRow = new C1.Framework.RowPanel()
        {
            Style = new C1.Framework.Style()
        };
        this.buttonRow.Children.Add(this.transparentButton = new ColorSwatchButton(System.Drawing.Color.Transparent));
        this.buttonRow.Children.Add(this.emptyButton = new ColorSwatchButton(System.Drawing.Color.Empty));

        this.Children.Add(this.buttonRow);
        this.Children.Add(this.swatchPanel = new ColorSwatchPanel());
        this.Children.Add(this.customizePanel = new ColorCustomizePanel());

        this.swatchPanel.Focusable = true;
        this.transparentButton.Focusable = true;
        this.customizePanel.Focusable = true;

        this.focusOrder = new System.Collections.Generic.List<C1.Framework.Element>
        {
            null,
            this.transparentButton,
            this.swatchPanel,
            this.customizePanel
        };
        this.SubscribeEvents();
    }

    /// <summary>
    /// However the swatch grid gains focus, focusIndex is synced to its slot (2) and the customize
    /// panel's index is reset, so a later tab into it starts at its first editor.
    /// </summary>
    private void OnSwatchPanelGotFocus(object sender, System.EventArgs e) { this.focusIndex = this.focusOrder.IndexOf(this.swatchPanel); this.customizePanel.ResetFocusIndex(); }

    /// <summary>
    /// Button presses, swatch picks and the Add button's commit all go to OnColorPicked; live
    /// channel edits go to OnCurrentColorUpdated instead.
    /// </summary>
    private void SubscribeEvents()
    {
        this.transparentButton.ButtonPressed += this.OnColorPicked;
        this.emptyButton.ButtonPressed += this.OnColorPicked;
        this.swatchPanel.Selected += this.OnColorPicked;
        this.swatchPanel.GotFocus += this.OnSwatchPanelGotFocus;
        this.customizePanel.SelectedColorChanged += this.OnColorPicked;
        this.customizePanel.CurrentColorUpdated += this.OnCurrentColorUpdated;
    }

    private void UnsubscribeEvents()
    {
        this.transparentButton.ButtonPressed -= this.OnColorPicked;
        this.emptyButton.ButtonPressed -= this.OnColorPicked;
        this.swatchPanel.Selected -= this.OnColorPicked;
        this.swatchPanel.GotFocus -= this.OnSwatchPanelGotFocus;
        this.customizePanel.SelectedColorChanged -= this.OnColorPicked;
        this.customizePanel.CurrentColorUpdated -= this.OnCurrentColorUpdated;
    }

    /// <summary>
    /// After the base layout, the customize panel is resized to the swatch grid's width and laid
    /// out again, so both rows share one width; skipped when not dirty.
    /// </summary>
    protected override void LayoutChildren(System.Drawing.Graphics graphics)
    {
        if (this.IsDirty)
        {
            base.LayoutChildren(graphics);

            if (this.customizePanel.Width != this.swatchPanel.Width)
            {
                this.customizePanel.SetWidth2(this.swatchPanel.Width);
                this.customizePanel.Layout(graphics);
            }
        }
    }

    public event System.EventHandler SelectedColorChanged;

    public System.Drawing.Color SelectedColor
    {
        get
        {
            return this.selectedColor;
        }
        set
        {
            this.SetSelectedColor(value, false);
        }
    }

    /// <summary>
    /// Stores the color and pushes it to every child: the transparent button is pressed for
    /// transparent colors, the empty button for Color.Empty. Color.Empty and an ARGB-zero color
    /// both give ToArgb 0, so the IsEmpty test is what lets one replace the other.
    /// </summary>
    private void SetSelectedColor(System.Drawing.Color color, bool raiseEvent)
    {
        if (this.selectedColor.ToArgb() != color.ToArgb() || this.selectedColor.IsEmpty != color.IsEmpty)
        {
            this.selectedColor = color;
            this.transparentButton.IsPressed = ColorExtensions.IsTransparent(color);
            this.emptyButton.IsPressed = color.IsEmpty;
            this.swatchPanel.SelectedColor = color;
            this.customizePanel.SelectedColor = color;
            if (raiseEvent)
            {
                this.OnColorChanged(this, System.EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// Live channel edits press the matching button and move the swatch grid's selection, but leave
    /// selectedColor as it is and raise nothing; a commit comes only through the Add button.
    /// </summary>
    private void OnCurrentColorUpdated(object sender, System.EventArgs e)
    {
        System.Drawing.Color color = ((IColorValue)sender).SelectedColor;
        this.transparentButton.IsPressed = ColorExtensions.IsTransparent(color);
        this.emptyButton.IsPressed = color.IsEmpty;
        this.swatchPanel.SelectedColor = color;
    }

    protected void OnColorChanged(object sender, System.EventArgs e)
    {
        this.SelectedColorChanged?.Invoke(this, e);
    }

    /// <summary>
    /// Commits the sender's color and raises SelectedColorChanged when it differs from the stored
    /// one.
    /// </summary>
    private void OnColorPicked(object sender, System.EventArgs e)
    {
        this.SetSelectedColor(((IColorValue)sender).SelectedColor, true);
    }

    /// <summary>
    /// Shows or hides the empty button; the customize panel's SetVisibility is called as well.
    /// </summary>
    public void SetVisibility(bool visible)
    {
        this.emptyButton.Visible = visible;
        this.customizePanel.SetVisibility(visible);
    }

    /// <summary>
    /// Shows or hides the transparent button and enables or disables the customize panel's alpha
    /// editor.
    /// </summary>
    public void SetEnabledState(bool enabled)
    {
        this.transparentButton.Visible = enabled;
        this.customizePanel.SetEnabledState(enabled);
    }

    /// <summary>
    /// For picker styles, sets a fixed padding and scales it for dpi; children get any style. The
    /// button row's spacing is reset from the static 2 by 2 each call before scaling.
    /// </summary>
    public void ApplyStyle(C1.Win.Themes.BaseStyle style, int dpi)
    {
        if(style is C1.Win.Input.Pickers.ColorPicker.Styles.ColorPickerStyles)
        {
            this.Style.Padding = (C1.Framework.Thickness)PanelPadding;
            C1.Win.Util.DpiHelper.ScaleToDPI(this.Style, dpi);
        }
        this.transparentButton.ApplyStyle(style, dpi);
        this.emptyButton.ApplyStyle(style, dpi);
        this.swatchPanel.ApplyStyle(style, dpi);
        this.customizePanel.ApplyStyle(style, dpi);
        this.buttonRow.Style.ChildSpacing = childSpacing;
        C1.Win.Util.DpiHelper.ScaleToDPI(this.buttonRow.Style, dpi);
    }

    public bool IsFinalized
    {
        get
        {
            return this.isFinalized;
        }
        private set
        {
            this.isFinalized = value;
        }
    }

    /// <summary>
    /// Removes the child handlers before the base teardown and ReleaseElement; the IsFinalized flag
    /// makes repeat calls no-ops.
    /// </summary>
    protected override void FinalizeUI()
    {
        if (!this.IsFinalized)
        {
            this.IsFinalized = true;
            this.UnsubscribeEvents();
            base.FinalizeUI();
            ElementExtensions2.ReleaseElement(this);
        }
    }

    #region IAccessibleElement
    C1.Framework.Element C1.Framework.Accessibility.IAccessibleElement.Element => this;

    public System.Windows.Forms.AccessibleObject AccessibleObject { get; }

    System.Windows.Forms.AccessibleRole C1.Framework.Accessibility.IAccessibleElement.Role => System.Windows.Forms.AccessibleRole.Pane;

    string C1.Framework.Accessibility.IAccessibleElement.Name => "Custom colors panel";

    string C1.Framework.Accessibility.IAccessibleElement.Value { get; set; }

    System.Windows.Forms.AccessibleStates C1.Framework.Accessibility.IAccessibleElement.State => System.Windows.Forms.AccessibleStates.None;

    /// <summary>
    /// Accessibility tree: the button row's entries, then the swatch grid and the customize panel.
    /// </summary>
    System.Collections.Generic.List<C1.Framework.Accessibility.IAccessibleElement> C1.Framework.Accessibility.IAccessibleElement.Children
    {
        get
        {
            System.Collections.Generic.List<C1.Framework.Accessibility.IAccessibleElement> children = new System.Collections.Generic.List<C1.Framework.Accessibility.IAccessibleElement>();
            children.AddRange(ElementListExtensions.ToAccessibleList(this.buttonRow.Children));
            children.Add(this.swatchPanel);
            children.Add(this.customizePanel);
            return children;
        }
    }

    string C1.Framework.Accessibility.IAccessibleElement.DefaultAction => string.Empty;

    void C1.Framework.Accessibility.IAccessibleElement.DoDefaultAction()
    {
    }
    void C1.Framework.Accessibility.IAccessibleElement.Focus() { }
    #endregion
    /// <summary>
    /// Steps focus backward. While the customize panel is current, it first moves within its own
    /// editors. Otherwise the index drops by one: from 0 it stays at 0 and returns false, so the
    /// caller changes tab; landing on the null slot raises BoundaryReached and returns true.
    /// Example: index 1 (transparent button) goes to 0 and raises BoundaryReached.
    /// </summary>
    public bool MoveFocusPrevious()
    {
        C1.Framework.Element element;

        if (this.focusOrder[this.focusIndex] == this.customizePanel)
        {
            bool r = this.customizePanel.FocusPrevious();
            if (r)
                return r;
        }

        this.focusIndex--;

        if (this.focusIndex < 0)
        {
            this.focusIndex = 0;
            return false;
        }

        element = this.focusOrder[this.focusIndex];
        if (element == null)
        {
            this.BoundaryReached?.Invoke(this, System.EventArgs.Empty);
            this.focusIndex = 0;

            return true;
        }

        element.Focus();

        return true;
    }

    /// <summary>
    /// Steps focus forward. While the customize panel is current, its FocusNext decides, and when
    /// it runs off its end this index returns to 0 and false tells ColorPickerPanel to move to the
    /// next tab. Otherwise the index advances with wrap and focuses that element, e.g. 1 to 2
    /// focuses the swatch grid.
    /// </summary>
    public bool MoveFocusNext()
    {
        if (this.focusOrder[this.focusIndex] == this.customizePanel)
        {
            bool res = this.customizePanel.FocusNext();
            if (!res)
            {
                this.focusIndex = 0;
            }

            return res;
        }

        this.focusIndex = (this.focusIndex + 1) % this.focusOrder.Count;
        C1.Framework.Element element = this.focusOrder[this.focusIndex];
        if (element == null)
        {
            return false;
        }

        element.Focus();

        return true;
    }

    /// <summary>
    /// Moves the swatch grid only when it is the focused slot; returns true in every case, so the
    /// key always counts as handled.
    /// </summary>
    public bool HandleUpArrow()
    {
        if (this.focusOrder[this.focusIndex] == this.swatchPanel)
        {
            this.swatchPanel.MoveUp();
        }
        return true;
    }

    public bool HandleDownArrow()
    {
        if (this.focusOrder[this.focusIndex] == this.swatchPanel)
        {
            this.swatchPanel.MoveDown();
        }
        return true;
    }
    /// <summary>
    /// Also called by ColorPickerPanel.CanMoveNext, so that query moves the grid right when the
    /// grid is focused.
    /// </summary>
    public bool HandleRightArrow()
    {
        if (this.focusOrder[this.focusIndex] == this.swatchPanel)
        {
            this.swatchPanel.MoveRight();
        }
        return true;
    }

    public bool HandleLeftArrow()
    {
        if (this.focusOrder[this.focusIndex] == this.swatchPanel)
        {
            this.swatchPanel.MoveLeft();
        }
        return true;
    }

    C1.Framework.Style IStyleHost.Style2 { get => this.Style; set => this.Style = value; }
}

/// <summary>
/// Panel containing pickers and customized color list.
/// </summary>
internal class ColorCustomizePanel : C1.Framework.GridPanel, IColorSource, IColorValue, IVisibilityToggle, IStyleHost, IDpiStyleable, IPreservedElement, C1.Framework.Accessibility.IAccessibleElement
{
    /// <summary>
    /// Last value passed to SetEnabledState; drives the alpha editor's Enabled state.
    /// </summary>
    private bool alphaEnabled;
    /// <summary>
    /// Cleared while SelectedColor is assigned, so channel changes made by that assignment raise
    /// neither CurrentColorUpdated nor SelectedColorChanged.
    /// </summary>
    private bool raiseEvents;
    /// <summary>
    /// Shows the color last assigned through SelectedColor, while currentPreview follows the
    /// editors as they change.
    /// </summary>
    private SwatchWithLabel initialPreview;
    private SwatchWithLabel currentPreview;
    private ColorChannelHost redChannel;
    private ColorChannelHost greenChannel;
    private ColorChannelHost blueChannel;
    private ColorChannelHost alphaChannel;
    private CustomColorButtons customColorButtons;
    /// <summary>
    /// Tab order inside the panel: a null slot meaning outside, the red, green, blue and alpha
    /// editors, then the Add button.
    /// </summary>
    private readonly C1.Framework.Element[] focusOrder;
    private int focusIndex;
    private bool isFinalized;

    /// <summary>
    /// A 4 by 4 grid indexed as [row, column]: column 0 holds the two previews, each spanning two
    /// rows; column 1 the channel labels; column 2 the editors; column 3 the custom color buttons,
    /// spanning all four rows.
    /// </summary>
    public ColorCustomizePanel() : base(null, 4, 4)
    {
        this.raiseEvents = true;
        this.AccessibleObject = new C1.Framework.Accessibility.ElementAccessibleObject(this);

        this[0, 0].Element = this.initialPreview = new SwatchWithLabel(C1.Win.Input.Pickers.Localization.Strings.ColorPicker.PreviewControlInitial, 1);
        this[0, 0].RowSpan = 2;

        this[2, 0].Element = this.currentPreview = new SwatchWithLabel(C1.Win.Input.Pickers.Localization.Strings.ColorPicker.PreviewControlCurrent, 0);
        this[2, 0].RowSpan = 2;

        this[0, 1].Element = new CenteredTextElement(C1.Win.Input.Pickers.Localization.Strings.ColorPicker.Red, C1.Framework.Alignment.Near);
        this[1, 1].Element = new CenteredTextElement(C1.Win.Input.Pickers.Localization.Strings.ColorPicker.Green, C1.Framework.Alignment.Near);
        this[2, 1].Element = new CenteredTextElement(C1.Win.Input.Pickers.Localization.Strings.ColorPicker.Blue, C1.Framework.Alignment.Near);

        this[3, 1].Element = new CenteredTextElement(C1.Win.Input.Pickers.Localization.Strings.ColorPicker.Alpha, C1.Framework.Alignment.Near);

        this[0, 2].Element = this.redChannel = new ColorChannelHost();
        this[1, 2].Element = this.greenChannel = new ColorChannelHost();
        this[2, 2].Element = this.blueChannel = new ColorChannelHost();
        this[3, 2].Element = this.alphaChannel = new ColorChannelHost();
        this[0, 3].Element = this.customColorButtons = new CustomColorButtons();
        this[0, 3].RowSpan = 4;

        this.focusOrder = new System.Collections.Generic.List<C1.Framework.Element>
        {
            null,
            this.redChannel,
            this.greenChannel,
            this.blueChannel,
            this.alphaChannel,
            this.customColorButtons.AddButton
        }.ToArray();

        // Column 3 keeps a fixed width, so SetWidth2 can resize it directly.
        this.Columns[3].AutoWidth = false;

        this.SubscribeChannel(this.redChannel);
        this.SubscribeChannel(this.greenChannel);
        this.SubscribeChannel(this.blueChannel);
        this.SubscribeChannel(this.alphaChannel);
        this.SubscribeButton(this.customColorButtons.AddButton);
    }
    public event System.EventHandler CurrentColorUpdated;

    void SubscribeChannel(ColorChannelHost channel) => channel.Editor.ValueChanged += this.OnChannelValueChanged;

    void UnsubscribeChannel(ColorChannelHost channel) => channel.Editor.ValueChanged -= this.OnChannelValueChanged;

    /// <summary>
    /// Any channel edit refreshes the current preview from the combined editors;
    /// CurrentColorUpdated is raised only outside a SelectedColor assignment.
    /// </summary>
    private void OnChannelValueChanged(object sender, System.EventArgs e)
    {
        this.currentPreview.SwatchColor = this.SelectedColor;

        if (this.raiseEvents)
        {
            this.CurrentColorUpdated?.Invoke(this, e);
        }
    }

    void SubscribeButton(C1.Framework.ButtonElement button) => button.Click += this.OnButtonClick;

    void UnsubscribeButton(C1.Framework.ButtonElement button) => button.Click -= this.OnButtonClick;

    /// <summary>
    /// The Add button commits the current editor values by raising SelectedColorChanged.
    /// </summary>
    private void OnButtonClick(object sender, System.EventArgs e)
    {
        this.OnSelectedColorChangedHandler(this, e);
    }

    /// <summary>
    /// Changes the total width by resizing column 3 by the difference: at width 180 and a target of
    /// 200, column 3 grows by 20; a smaller target shrinks it.
    /// </summary>
    public void SetWidth2(int width)
    {
        this.Columns[3].Width += width - this.Width;
    }

    /// <summary>
    /// After the first pass, each preview is stretched to the height of the two editor rows it
    /// spans; if that marks the grid dirty again, it is laid out once more.
    /// </summary>
    public override void Layout(System.Drawing.Graphics graphics)
    {
        if (this.IsDirty)
        {
            base.Layout(graphics);
            this.initialPreview.Height = this.redChannel.Height + this.greenChannel.Height;
            this.currentPreview.Height = this.blueChannel.Height + this.alphaChannel.Height;
            if (this.IsDirty)
            {
                base.Layout(graphics);
            }
        }
    }

    public event System.EventHandler SelectedColorChanged;

    protected void OnSelectedColorChangedHandler(object sender, System.EventArgs e)
    {
        if (this.raiseEvents)
        {
            this.SelectedColorChanged?.Invoke(this, e);
        }
    }

    public System.Drawing.Color SelectedColor
    {
        get
        {
            // Built as FromArgb(alpha, red, green, blue), so the result carries no name and is
            // never Color.Empty; an assigned Color.Empty reads back as ARGB zero.
            return System.Drawing.Color.FromArgb(this.alphaChannel.Value, this.redChannel.Value, this.greenChannel.Value, this.blueChannel.Value);
        }
        set
        {
            // Events stay off while the four editors and the initial preview are set; any
            // ValueChanged raised by these assignments still updates the current preview but
            // announces nothing.
            this.raiseEvents = false;
            this.alphaChannel.Value = value.A;
            this.redChannel.Value = value.R;
            this.greenChannel.Value = value.G;
            this.blueChannel.Value = value.B;
            this.initialPreview.SwatchColor = value;
            this.raiseEvents = true;
        }
    }

    public void SetVisibility(bool visible)
    {
    }

    public void SetEnabledState(bool enabled)
    {
        this.alphaEnabled = enabled;
        this.UpdateAlphaEnabled();
    }

    private void UpdateAlphaEnabled()
    {
        this.alphaChannel.Enabled = this.alphaEnabled;
    }

    /// <summary>
    /// Does nothing before the grid has children; otherwise styles the previews, the four editors
    /// and the buttons.
    /// </summary>
    public void ApplyStyle(C1.Win.Themes.BaseStyle style, int dpi)
    {
        if(!this.HasChildren)
        {
            return;
        }
        this.initialPreview.ApplyStyle(style, dpi);
        this.currentPreview.ApplyStyle(style, dpi);
        this.redChannel.ApplyStyle(style, dpi);
        this.greenChannel.ApplyStyle(style, dpi);
        this.blueChannel.ApplyStyle(style, dpi);
        this.alphaChannel.ApplyStyle(style, dpi);
        this.customColorButtons.ApplyStyle(style, dpi);
    }

    public bool IsFinalized
    {
        get
        {
            return this.isFinalized;
        }
        private set
        {
            this.isFinalized = value;
        }
    }

    /// <summary>
    /// Runs once; here the base teardown comes before the channel and button handlers are removed.
    /// </summary>
    protected override void FinalizeUI()
    {
        if (!this.IsFinalized)
        {
            this.IsFinalized = true;
            base.FinalizeUI();
            this.UnsubscribeChannel(this.redChannel);
            this.UnsubscribeChannel(this.greenChannel);
            this.UnsubscribeChannel(this.blueChannel);
            this.UnsubscribeChannel(this.alphaChannel);
            this.UnsubscribeButton(this.customColorButtons.AddButton);
            ElementExtensions2.ReleaseElement(this);
        }
    }

    #region IAccessibleElement
    C1.Framework.Element C1.Framework.Accessibility.IAccessibleElement.Element => this;

    public System.Windows.Forms.AccessibleObject AccessibleObject { get; }

    System.Windows.Forms.AccessibleRole C1.Framework.Accessibility.IAccessibleElement.Role => System.Windows.Forms.AccessibleRole.Pane;

    string C1.Framework.Accessibility.IAccessibleElement.Name => "Color customize panel";

    string C1.Framework.Accessibility.IAccessibleElement.Value { get; set; }

    System.Windows.Forms.AccessibleStates C1.Framework.Accessibility.IAccessibleElement.State { get; }

    /// <summary>
    /// Accessibility children are only the custom color buttons; the editors and previews are not
    /// listed.
    /// </summary>
    System.Collections.Generic.List<C1.Framework.Accessibility.IAccessibleElement> C1.Framework.Accessibility.IAccessibleElement.Children
    {
        get
        {
            System.Collections.Generic.List<C1.Framework.Accessibility.IAccessibleElement> children = new System.Collections.Generic.List<C1.Framework.Accessibility.IAccessibleElement>();
            children.AddRange(ElementListExtensions.ToAccessibleList(this.customColorButtons.Children));
            return children;
        }
    }

    string C1.Framework.Accessibility.IAccessibleElement.DefaultAction
    {
        get
        {
            return string.Empty;
        }
    }

    void C1.Framework.Accessibility.IAccessibleElement.DoDefaultAction()
    {
    }

    void C1.Framework.Accessibility.IAccessibleElement.Focus() { }
    #endregion

    /// <summary>
    /// Returns to the null slot, so the next FocusNext lands on the red editor.
    /// </summary>
    public void ResetFocusIndex()
    {
        this.focusIndex = 0;
    }

    /// <summary>
    /// Gaining focus advances to the next slot, e.g. from 0 to the red editor.
    /// </summary>
    public override void OnGotFocus(System.EventArgs e)
    {
        base.OnGotFocus(e);
        this.FocusNext();
    }

    /// <summary>
    /// Steps back with wrap: from 0 it goes to 5, the Add button. Returns false only when it lands
    /// on the null slot, i.e. when leaving the red editor backward, which lets CustomColorsPanel
    /// move focus on to the swatch grid.
    /// </summary>
    public bool FocusPrevious()
    {
        this.focusIndex--;
        if (this.focusIndex < 0)
        {
            this.focusIndex = this.focusOrder.Length - 1;
        }
        C1.Framework.Element element = this.focusOrder[this.focusIndex];
        element?.Focus();
        return element != null;
    }

    /// <summary>
    /// Steps forward with wrap over six slots; from 5 (Add button) it lands on 0, the null slot,
    /// and returns false, so CustomColorsPanel resets its index and ColorPickerPanel changes tab.
    /// </summary>
    public bool FocusNext()
    {
        this.focusIndex = (this.focusIndex + 1) % this.focusOrder.Length;
        C1.Framework.Element element = this.focusOrder[this.focusIndex];
        element?.Focus();
        return element != null;
    }

    C1.Framework.Style IStyleHost.Style2 { get => this.Style; set => this.Style = value; }
}
