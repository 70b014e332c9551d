/// <summary>
/// Puts a customize button on the Quick Access Toolbar whose drop-down is rebuilt from the
/// toolbar's state each time it is toggled. ToggleDropDown fills the StackDropDownPane made by
/// CreatePane with one toggle per listable menu item, a localized header, any custom menu buttons,
/// and optional position and minimize commands, then lets the base class open or close it. The
/// click handlers add or remove toolbar items, move the toolbar, or minimize the ribbon.
/// UpdateStyle colours the button and its arrow by the toolbar's position and group state, and the
/// UI Automation toggle pattern reports whether the drop-down is open.
/// </summary>
internal class AppMenuToolBar : C1.Win.Ribbon.XRibbonDropDownBase, C1.Win.Accessibility.Items.IUiaToggleButton, System.Windows.Automation.Provider.IToggleProvider
{
    /// <summary>
    /// Arrow glyph shown inside CheckButton; ApplyStyleRecursive sets its style and size, and
    /// ProcessPressedChanged sets its pressed flag.
    /// </summary>
    private C1.Framework.ImageElement arrowImage;
    /// <summary>
    /// Assigned only by CreatePane; ToggleDropDown clears and refills it, so the pane must exist
    /// before the menu is toggled.
    /// </summary>
    private StackDropDownPane pane;

    internal AppMenuToolBar(C1.Win.Ribbon.IRibbonItem item)
        : base(item)
    {
        arrowImage = new C1.Framework.ImageElement();
        CheckButton.Children.Add(arrowImage);
        Children.Add(CheckButton);
        // The tooltip comes from localized strings, while AccName below returns a fixed English
        // string.
        ToolTip = C1.Win.Ribbon.Localization.Strings.RibbonCustomization.CustomizeQat;
    }

    internal override string GetToolTipTextInternal()
    {
        return "00";
    }

    protected override string AccName
    {
        get
        {
            return "Customize Toolbar";
        }
    }

    public override bool CanBeAddedToQat
    {
        get
        {
            return false;
        }
    }

    public override bool IsDraggable
    {
        get
        {
            return false;
        }
    }

    public override bool SupportsImageProperty()
    {
        return false;
    }

    internal bool CanBeChecked()
    {
        return false;
    }

    internal bool IsNestedDropDown()
    {
        return false;
    }

    /// <summary>
    /// The drop-down is anchored to the check button rather than to the outer element.
    /// </summary>
    public override C1.Framework.Element GetDropDownSpot()
    {
        return CheckButton;
    }

    internal override C1.Win.Ribbon.XRibbonDropDownPane CreatePane()
    {
        pane = new StackDropDownPane(this);
        return pane;
    }

    internal override RibbonDropDownForm CreateForm()
    {
        return new DropDownPanel(this);
    }

    protected override bool UpdateStyle(C1.Framework.DynamicStyle style, C1.Framework.Element element)
    {
        // The style's owner is expected to be an XStyleSet; the cast throws for any other owner.
        RibbonThemeStyle theme = ((C1.Win.Ribbon.XStyleSet)style.Owner).RibbonStyle;
        C1.Win.Ribbon.StyleColorSet colors = theme.ColorSet;
        switch (style.Name)
        {
            // The border and border brush change only while dropped down; otherwise the style
            // keeps what it already holds.
            case "QatDropDown":
                if (IsDroppedDown)
                {
                    style.Border = (C1.Framework.Thickness)ScaleToDeviceDPI(theme.ConstSet[C1.Win.Ribbon.StyleConst.ElementBorder]);
                    style.BorderBrush = colors.GetBrush(C1.Win.Ribbon.StyleColor.ToggledBorder);
                }

                // Above the ribbon and outside group state, the Form* brushes are used; below the
                // ribbon or in group state, the regular Pressed and Hot brushes apply. Pressed
                // takes precedence over hot, and when neither holds the background is left
                // untouched.
                if (!((RibbonControl2)RibbonItem.RibbonControl).Qat.BelowRibbon && !IsInGroupState)
                {
                    if (IsDroppedDown)
                    {
                        style.BackBrushProvider = theme.BrushSet.GetBrushProvider(C1.Win.Ribbon.StyleBrush.FormPressedButton);
                    }
                    else if (IsHot)
                    {
                        // In design mode the window hot brush replaces the form hot brush.
                        style.BackBrushProvider = theme.BrushSet.GetBrushProvider(IsDesignerEnabled ? C1.Win.Ribbon.StyleBrush.WindowHotButton : C1.Win.Ribbon.StyleBrush.FormHotButton);
                    }
                }
                else
                {
                    if (IsDroppedDown)
                    {
                        style.BackBrushProvider = theme.BrushSet.GetBrushProvider(C1.Win.Ribbon.StyleBrush.Pressed);
                    }
                    else if (IsHot)
                    {
                        style.BackBrushProvider = theme.BrushSet.GetBrushProvider(C1.Win.Ribbon.StyleBrush.Hot);
                    }
                }

                return true;
            case "QatDropDownArrow":
                C1.Win.Ribbon.StyleColor color;
                // Below the ribbon or in group state, the glyph colour follows four states in
                // priority order: pressed, hot, enabled, disabled. Otherwise only enabled versus
                // disabled form text colours are used.
                if (((RibbonControl2)RibbonItem.RibbonControl).Qat.BelowRibbon || IsInGroupState)
                {
                    if (IsDroppedDown)
                    {
                        color = C1.Win.Ribbon.StyleColor.GlyphPressed;
                    }
                    else if (IsHot)
                    {
                        color = C1.Win.Ribbon.StyleColor.GlyphHot;
                    }
                    else if (IsEnabled)
                    {
                        color = C1.Win.Ribbon.StyleColor.Glyph;
                    }
                    else
                    {
                        color = C1.Win.Ribbon.StyleColor.GlyphDisabled;
                    }
                }
                else if (IsEnabled)
                {
                    color = C1.Win.Ribbon.StyleColor.FormItemText;
                }
                else
                {
                    color = C1.Win.Ribbon.StyleColor.FormItemTextDisabled;
                }

                // The arrow is painted as a background image recoloured to the chosen colour.
                style.BackImage = theme.GlyphSet.GetColored(C1.Win.Ribbon.StyleGlyph.CustomizeQatArrow, colors[color], false);
                return true;
        }

        return false;
    }

    internal override void ApplyStyleRecursive(C1.Win.Ribbon.XStyleSet styleSet)
    {
        // AutoWidth lets the check button take its width from its content, while its height is
        // fixed to the QatItemHeight constant converted to device units.
        CheckButton.SetFlags(C1.Framework.Element.ElementFlags.AutoWidth, true);
        RibbonThemeStyle theme = styleSet.RibbonStyle;
        Style = styleSet[C1.Win.Ribbon.XQatStyles.QatDropDownOuter];
        CheckButton.Style = styleSet[C1.Win.Ribbon.XQatStyles.QatDropDown];
        CheckButton.Height = ((C1.Win.Ribbon.ISupportDpi)RibbonItem).LogicalToDeviceUnits(theme.ConstSet[C1.Win.Ribbon.StyleConst.QatItemHeight]);
        arrowImage.Style = styleSet[C1.Win.Ribbon.XQatStyles.QatDropDownArrow];
        arrowImage.Size = theme.GlyphSet.GetSize(C1.Win.Ribbon.StyleGlyph.CustomizeQatArrow);
    }

    protected override void ProcessPressedChanged()
    {
        // Keeps the arrow's pressed look in step with the check button.
        arrowImage.IsPressed = CheckButton.IsPressed;
    }

    internal override void ToggleDropDown()
    {
        // The pane is emptied first so repeated openings do not pile up duplicate buttons.
        pane.ContentItems.Clear();
        bool hasItems = false;
        RibbonControl2 ribbon = (RibbonControl2)RibbonItem.RibbonControl;
        RibbonQat2 qat = ribbon.Qat;
        foreach (RibbonItem2 item in qat.MenuItems)
        {
            // Null entries, items whose parent is not visible, and separators are skipped.
            if (item != null && ((C1.Win.Ribbon.IRibbonItem)item).ParentVisible && !(item is Separator2))
            {
                C1.Win.Ribbon.XRibbonToggleButton button = new C1.Win.Ribbon.XRibbonToggleButton(RibbonItem);
                GroupQatItem groupItem = item as GroupQatItem;
                string text = string.Empty;
                if (groupItem != null)
                {
                    // For a group entry, the check mark shows whether the inner group itself is on
                    // the toolbar, because that is what OnMenuItemClick adds or removes.
                    button.Clicked = qat.Items.Contains(groupItem.InnerGroup);
                    text = DisplayHelpers.RemoveAccelerators(groupItem.InnerGroup.Text);
                }
                else
                {
                    button.Clicked = qat.Items.Contains(item);
                    // The caption is read by reflection: a public Label property is preferred,
                    // then Text. Each non-group item type is expected to have one of them,
                    // returning a string.
                    System.Reflection.PropertyInfo property = item.GetType().GetProperty("Label");
                    if (property == null)
                    {
                        property = item.GetType().GetProperty("Text");
                    }

                    text = (string)property.GetValue(item, new object[0]);
                    text = DisplayHelpers.RemoveAccelerators(text);
                    // An empty caption falls back to the item's tooltip, with accelerator
                    // characters escaped instead of removed.
                    if (text.Length == 0)
                    {
                        text = DisplayHelpers.EscapeAccelerators(item.ToolTip);
                    }
                }

                button.Text = text;
                ((C1.Win.Ribbon.XRibbonElement)button).Clicked += new System.EventHandler(this.OnMenuItemClick);
                // UserData carries the menu item so OnMenuItemClick knows which entry to toggle.
                button.UserData = item;
                pane.ContentItems.Add(button);
                hasItems = true;
            }
        }

        // The header and separator appear only when at least one item button was built. For
        // example, two listed items plus ShowBelowItem give: header, item 1, item 2, separator,
        // custom buttons, position button.
        if (hasItems)
        {
            // The separator divides the item list from the commands that follow it.
            if (qat.ShowBelowItem || qat.ShowMinimizeItem || qat.CustomMenuButtons.Count > 0)
            {
                pane.ContentItems.Add(new RibbonSeparator2(RibbonItem));
            }

            CollapsibleElement header = new CollapsibleElement(RibbonItem);
            header.Text = C1.Win.Ribbon.Localization.Strings.RibbonCustomization.CustomizeQat + "   ";
            // Inserted at index 0 after the items were added, so it heads the list.
            pane.ContentItems.Insert(0, header);
        }

        // Custom buttons are added as their existing XRibbonElement instances.
        foreach (RibbonItem2 customButton in qat.CustomMenuButtons)
        {
            pane.ContentItems.Add(customButton.XRibbonElement);
        }

        if (qat.ShowBelowItem)
        {
            C1.Win.Ribbon.XRibbonButton positionButton = new C1.Win.Ribbon.XRibbonButton(RibbonItem);
            positionButton.Clicked += new System.EventHandler(this.OnShowBelowClick);
            // The caption offers the opposite of the toolbar's current position.
            positionButton.Text = qat.BelowRibbon ? C1.Win.Ribbon.Localization.Strings.RibbonCustomization.ShowAboveRibbon : C1.Win.Ribbon.Localization.Strings.RibbonCustomization.ShowBelowRibbon;
            pane.ContentItems.Add(positionButton);
        }

        // The minimize command needs both the ribbon to allow minimizing and the toolbar to
        // request it, and it brings its own separator.
        if (ribbon.AllowMinimize && qat.ShowMinimizeItem)
        {
            pane.ContentItems.Add(new RibbonSeparator2(RibbonItem));
            C1.Win.Ribbon.XRibbonToggleButton minimizeButton = new C1.Win.Ribbon.XRibbonToggleButton(RibbonItem);
            ((C1.Win.Ribbon.XRibbonElement)minimizeButton).Clicked += new System.EventHandler(this.OnMinimizeClick);
            minimizeButton.Text = C1.Win.Ribbon.Localization.Strings.RibbonCustomization.MinimizeRibbon;
            // Checked while the ribbon is hidden.
            minimizeButton.Clicked = StyleSettings.IsHidden;
            pane.ContentItems.Add(minimizeButton);
        }

        // The base class toggles the drop-down only after the content has been rebuilt.
        base.ToggleDropDown();
    }

    /// <summary>
    /// Toggles membership: an entry not yet on the toolbar is added, and one already there is
    /// removed by reference and disposed. Group entries act on their inner group, not on the
    /// wrapper item.
    /// </summary>
    private void OnMenuItemClick(object sender, System.EventArgs e)
    {
        RibbonItemList items = ((RibbonControl2)RibbonItem.RibbonControl).Qat.Items;
        RibbonItem2 item = (RibbonItem2)((C1.Win.Ribbon.XRibbonToggleButton)sender).UserData;
        GroupQatItem groupItem = item as GroupQatItem;
        int index;
        RibbonItem2 existing;
        if (groupItem != null)
        {
            // IndexOf returns a negative index when the entry is absent, which selects the add
            // branch.
            index = items.IndexOf(groupItem.InnerGroup);
            if (index < 0)
            {
                items.Add(groupItem.InnerGroup);
                return;
            }

            existing = items[index];
            items.RemoveRef(existing);
            // The instance found in the list is disposed after removal.
            existing.Dispose();
            return;
        }

        index = items.IndexOf(item);
        if (index < 0)
        {
            items.Add(item);
            return;
        }

        existing = items[index];
        items.RemoveRef(existing);
        existing.Dispose();
    }

    /// <summary>
    /// Flips the toolbar between top and bottom, based on the element's current state.
    /// </summary>
    private void OnShowBelowClick(object sender, System.EventArgs e)
    {
        C1.Win.Ribbon.XRibbonQat qatElement = StyleSettings.QuickAccessToolbar;
        qatElement.SetBottomQat(!qatElement.IsBottomQat);
    }

    /// <summary>
    /// AllowMinimize is checked again at click time, and a null ribbon does nothing.
    /// </summary>
    private void OnMinimizeClick(object sender, System.EventArgs e)
    {
        RibbonControl2 ribbon = (RibbonControl2)RibbonItem.RibbonControl;
        if (ribbon != null && ribbon.AllowMinimize)
        {
            // Any open drop-down form is closed before the ribbon toggles its minimized state.
            if (RibbonDropDownForm.Current != null)
            {
                RibbonDropDownForm.Current.CloseOnUiThread();
            }

            ribbon.RootElement.ToggleMinimized();
        }
    }

    string C1.Win.Accessibility.Items.IUiaToggleButton.AcceleratorKey
    {
        get
        {
            return null;
        }
    }

    /// <summary>
    /// Reports On while the drop-down is open and Off otherwise; there is no indeterminate state.
    /// </summary>
    System.Windows.Automation.ToggleState System.Windows.Automation.Provider.IToggleProvider.ToggleState
    {
        get
        {
            if (!IsDroppedDown)
            {
                return System.Windows.Automation.ToggleState.Off;
            }
            else
            {
                return System.Windows.Automation.ToggleState.On;
            }
        }
    }

    /// <summary>
    /// Automation clients go through the same rebuild path as a click.
    /// </summary>
    void System.Windows.Automation.Provider.IToggleProvider.Toggle()
    {
        ToggleDropDown();
    }
}
