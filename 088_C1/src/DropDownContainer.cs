/// <summary>
/// Chevron button on the Quick Access Toolbar that gathers further controls into a horizontally
/// scrolling drop-down. CreatePane keeps the HorizontalScrollDropDownPane it makes, and AddItems
/// reads the visible items from that pane, so the pane has to exist first. UpdateStyle colours the
/// chevron's background and glyph by whether the toolbar sits below the ribbon, and
/// ApplyStyleRecursive sizes the button and glyph from the theme.
/// </summary>
internal class DropDownContainer : C1.Win.Ribbon.XRibbonDropDownBase
{
    /// <summary>
    /// Chevron glyph inside CheckButton, styled through the "QatDropDownArrow" case.
    /// </summary>
    private C1.Framework.ImageElement arrowImage;
    private HorizontalScrollDropDownPane pane;

    internal DropDownContainer(C1.Win.Ribbon.IRibbonItem item)
        : base(item)
    {
        arrowImage = new C1.Framework.ImageElement();
        CheckButton.Children.Add(arrowImage);
        Children.Add(CheckButton);
        ToolTip = C1.Win.Ribbon.Localization.Strings.RibbonCustomization.MoreControls;
    }

    /// <summary>
    /// Returns an empty string while the container is not visible, and a fixed key otherwise.
    /// </summary>
    internal string GetVisibleKey()
    {
        string key = string.Empty;
        if (IsVisible)
        {
            key = "00";
        }

        return key;
    }

    internal override void AddItems(System.Collections.Generic.List<IPopupLocator> items)
    {
        // Only visible entries of the pane's content are collected.
        RibbonHelpers.CollectVisibleItems(items, pane.ContentItems);
    }

    protected override string AccName
    {
        get
        {
            return "More Controls";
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

    public override C1.Framework.Element GetDropDownSpot()
    {
        return CheckButton;
    }

    internal override C1.Win.Ribbon.XRibbonDropDownPane CreatePane()
    {
        pane = new HorizontalScrollDropDownPane(this);
        return pane;
    }

    internal override RibbonDropDownForm CreateForm()
    {
        return new ScrollableDropDownLayout(this);
    }

    protected override bool UpdateStyle(C1.Framework.DynamicStyle style, C1.Framework.Element element)
    {
        RibbonThemeStyle theme = ((C1.Win.Ribbon.XStyleSet)style.Owner).RibbonStyle;
        C1.Win.Ribbon.StyleColorSet colors = theme.ColorSet;
        switch (style.Name)
        {
            case "QatShevron":
                // Below the ribbon, the regular Pressed and Hot brushes are used; otherwise the
                // Form* brushes are used, with the window hot brush in design mode. Unlike
                // AppMenuToolBar, group state is not consulted.
                if (((RibbonControl2)RibbonItem.RibbonControl).Qat.BelowRibbon)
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
                else if (IsDroppedDown)
                {
                    style.BackBrushProvider = theme.BrushSet.GetBrushProvider(C1.Win.Ribbon.StyleBrush.FormPressedButton);
                }
                else if (IsHot)
                {
                    style.BackBrushProvider = theme.BrushSet.GetBrushProvider(IsDesignerEnabled ? C1.Win.Ribbon.StyleBrush.WindowHotButton : C1.Win.Ribbon.StyleBrush.FormHotButton);
                }

                return true;
            case "QatDropDownArrow":
                C1.Win.Ribbon.StyleColor color;
                // Below the ribbon, drop-down arrow colours follow pressed, hot, enabled and
                // disabled in that priority. Above it, only enabled and disabled form text colours
                // apply.
                if (((RibbonControl2)RibbonItem.RibbonControl).Qat.BelowRibbon)
                {
                    if (IsDroppedDown)
                    {
                        color = C1.Win.Ribbon.StyleColor.DropDownArrowPressed;
                    }
                    else if (IsHot)
                    {
                        color = C1.Win.Ribbon.StyleColor.DropDownArrowHot;
                    }
                    else if (IsEnabled)
                    {
                        color = C1.Win.Ribbon.StyleColor.DropDownArrow;
                    }
                    else
                    {
                        color = C1.Win.Ribbon.StyleColor.DropDownArrowDisabled;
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

                // The style's RightToLeft flag is passed to the glyph lookup, so the chevron image
                // depends on layout direction.
                style.BackImage = theme.GlyphSet.GetColored(C1.Win.Ribbon.StyleGlyph.QatChevron, colors[color], style.RightToLeft);
                return true;
        }

        return false;
    }

    internal override void ApplyStyleRecursive(C1.Win.Ribbon.XStyleSet styleSet)
    {
        // Width follows content, and height is the QatItemHeight constant converted to device
        // units.
        CheckButton.SetFlags(C1.Framework.Element.ElementFlags.AutoWidth, true);
        RibbonThemeStyle theme = styleSet.RibbonStyle;
        Style = styleSet[C1.Win.Ribbon.XQatStyles.QatDropDownOuter];
        CheckButton.Style = styleSet[C1.Win.Ribbon.XQatStyles.QatShevron];
        CheckButton.Height = ((C1.Win.Ribbon.ISupportDpi)RibbonItem).LogicalToDeviceUnits(theme.ConstSet[C1.Win.Ribbon.StyleConst.QatItemHeight]);
        arrowImage.Style = styleSet[C1.Win.Ribbon.XQatStyles.QatDropDownArrow];
        arrowImage.Size = theme.GlyphSet.GetSize(C1.Win.Ribbon.StyleGlyph.QatChevron);
    }

    protected override void ProcessPressedChanged()
    {
        // Copies the check button's pressed state onto the chevron.
        arrowImage.IsPressed = CheckButton.IsPressed;
    }
}
