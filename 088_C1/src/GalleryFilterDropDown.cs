/*
 * Provides a gallery drop-down button that filters the gallery's items by group name. Each time
 * ToggleDropDown runs, it rebuilds the pane. The pane gets an "all" check box with empty UserData,
 * then one check box per distinct GroupName among visible gallery items. Clicking a box writes its
 * group name, or an empty string, to the gallery's SelectedGroupName. NotifyOpened then refreshes
 * the caption and check marks, and the gallery popup is repositioned. CreatePane stores the pane
 * in filterPane, which ToggleDropDown and NotifyOpened both use, so it must have run before
 * either.
 */
using System.Linq;

internal class GalleryFilterDropDown : global::C1.Win.Ribbon.XRibbonDropDownBase
{
    private AccessibleProxyElement textLabel;

    protected global::C1.Framework.ImageElement arrowImage;

    protected global::C1.Framework.RowPanel contentRow;

    private StackDropDownPane filterPane;

    internal GalleryFilterDropDown(global::C1.Win.Ribbon.IRibbonItem item)
    : base(item)
    {
    }

    protected override void Initialize()
    {
        base.Initialize();
        textLabel = new AccessibleProxyElement(null);
        arrowImage = new global::C1.Framework.ImageElement();
        contentRow = new global::C1.Framework.RowPanel();
        CheckButton.Children.Add(textLabel);
        CheckButton.Children.Add(contentRow);
        base.Children.Add(CheckButton);
        contentRow.Children.Add(arrowImage);
    }

    /// <summary>
    /// Hides the inherited Text and sets only the label's text.
    /// </summary>
    internal new string Text
    {
        get => textLabel.Text;
        set
        {
            textLabel.Text = value;
        }
    }

    internal override void UpdateHotState()
    {
        // Hot-state updates go straight to ProcessHotChanged.
        base.ProcessHotChanged();
    }

    /// <summary>
    /// The check button, not the whole element, is reported as the element itself.
    /// </summary>
    internal override global::C1.Framework.Element SelfElement => CheckButton;

    internal override global::C1.Win.Ribbon.XRibbonDropDownPane CreatePane()
    {
        // Keeps the created pane in filterPane; the field stays null until this runs.
        return filterPane = new StackDropDownPane(this);
    }

    internal override RibbonDropDownForm CreateForm()
    {
        return new DropDownPanel(this);
    }

    protected override bool UpdateStyle(global::C1.Framework.DynamicStyle style, global::C1.Framework.Element element)
    {
        RibbonThemeStyle theme = ((global::C1.Win.Ribbon.XStyleSet)style.Owner).RibbonStyle;
        global::C1.Win.Ribbon.StyleColorSet colors = theme.ColorSet;
        global::C1.Win.Ribbon.StyleColor arrowColor;
        switch (style.Name)
        {
            case "SmallButton":
                // The small button gets the Pressed background while dropped down, or the Hot
                // background when CheckButton is hot; otherwise the background is left unset. Hot
                // state is read from CheckButton throughout this method.
                if (base.IsDroppedDown)
                {
                    style.BackBrushProvider = theme.BrushSet.GetBrushProvider(global::C1.Win.Ribbon.StyleBrush.Pressed);
                }
                else if (CheckButton.IsHot)
                {
                    style.BackBrushProvider = theme.BrushSet.GetBrushProvider(global::C1.Win.Ribbon.StyleBrush.Hot);
                }
                return true;
            case "CenteredText":
                if (!base.IsEnabled)
                {
                    style.ForeColor = colors[global::C1.Win.Ribbon.StyleColor.DisabledText];
                }
                else if (base.IsDroppedDown)
                {
                    style.ForeColor = colors[global::C1.Win.Ribbon.StyleColor.PressedText];
                }
                else if (CheckButton.IsHot)
                {
                    style.ForeColor = colors[global::C1.Win.Ribbon.StyleColor.HotText];
                }
                else
                {
                    style.ForeColor = colors[global::C1.Win.Ribbon.StyleColor.Text];
                }
                return true;
            case "DropDownArrow":
                // Dropped-down and hot are checked before enabled, so only an idle arrow reflects
                // the disabled state.
                if (base.IsDroppedDown)
                {
                    arrowColor = global::C1.Win.Ribbon.StyleColor.DropDownArrowPressed;
                }
                else if (CheckButton.IsHot)
                {
                    arrowColor = global::C1.Win.Ribbon.StyleColor.DropDownArrowHot;
                }
                else if (base.IsEnabled)
                {
                    arrowColor = global::C1.Win.Ribbon.StyleColor.SmallArrow;
                }
                else
                {
                    arrowColor = global::C1.Win.Ribbon.StyleColor.SmallArrowDisabled;
                }
                style.BackImage = theme.GlyphSet.GetColored(global::C1.Win.Ribbon.StyleGlyph.SmallArrowDown, colors[arrowColor], flipRtl: false);
                return true;
        }
        return false;
    }

    internal override void ApplyStyleRecursive(global::C1.Win.Ribbon.XStyleSet styles)
    {
        RibbonThemeStyle theme = styles.RibbonStyle;
        // The arrow image is cleared because the glyph is painted as the "DropDownArrow" style's
        // BackImage in UpdateStyle.
        arrowImage.Image = null;
        Style = styles[global::C1.Win.Ribbon.XCommonStyles.FarHContents];
        CheckButton.Style = styles[global::C1.Win.Ribbon.XElementStyles.SmallButton];
        textLabel.Style = styles[global::C1.Win.Ribbon.XCommonStyles.CenteredText];
        arrowImage.Style = styles[global::C1.Win.Ribbon.XCommonStyles.DropDownArrow];
        contentRow.Style = styles[global::C1.Win.Ribbon.XElementStyles.Text2ArrowCell];
        textLabel.Height = textLabel.Style.InflateHeight(styles.textHeight);
        arrowImage.Width = arrowImage.Style.InflateWidth(theme.GlyphSet.GetSize(global::C1.Win.Ribbon.StyleGlyph.SmallArrowDown).Width);
        // The arrow takes the label's inflated height so both sit at the same height in the row.
        arrowImage.Height = textLabel.Height;
    }

    internal override void ToggleDropDown()
    {
        // Unhooks the old boxes before the list is cleared, so discarded boxes no longer call
        // OnFilterItemClick.
        foreach (FilterCheckBox item in filterPane.ContentItems)
        {
            ((global::C1.Win.Ribbon.XRibbonElement)item).Clicked -= OnFilterItemClick;
        }
        filterPane.ContentItems.Clear();
        RibbonGallery2 gallery = (RibbonGallery2)RibbonItem;
        // The "all" entry comes first; its empty UserData makes OnFilterItemClick clear the
        // filter.
        FilterCheckBox checkBox = new FilterCheckBox(RibbonItem)
        {
            Visible = false,
            Text = global::C1.Win.Ribbon.Localization.Strings.MiscStrings.GalleryFilterAll,
            UserData = string.Empty
        };
        checkBox.Visible = true;
        ((global::C1.Win.Ribbon.XRibbonElement)checkBox).Clicked += OnFilterItemClick;
        filterPane.ContentItems.Add(checkBox);
        // Groups visible items with a nonempty GroupName and adds one box per distinct name, in
        // order of first appearance. For example, items in "Shapes", "Lines", "Shapes" and a
        // hidden "Arrows" produce All, Shapes, Lines.
        foreach (var itemGroup in from x in gallery.Items.Cast<GalleryItemModel>()
                                  where x.Visible && !string.IsNullOrEmpty(x.GroupName)
                                  group x by x.GroupName)
        {
            checkBox = new FilterCheckBox(RibbonItem)
            {
                Visible = false,
                Text = itemGroup.Key,
                UserData = itemGroup.Key
            };
            checkBox.Visible = true;
            ((global::C1.Win.Ribbon.XRibbonElement)checkBox).Clicked += OnFilterItemClick;
            filterPane.ContentItems.Add(checkBox);
        }
        // Sets the caption and check mark before the base toggle opens the pane.
        NotifyOpened();
        base.ToggleDropDown();
    }

    private void OnFilterItemClick(object sender, System.EventArgs e)
    {
        RibbonGallery2 gallery = (RibbonGallery2)RibbonItem;
        // A null or empty UserData leads to an empty SelectedGroupName, which removes the filter.
        string groupName = (sender as global::C1.Win.Ribbon.XRibbonToggleButton).UserData?.ToString();
        if (!string.IsNullOrEmpty(groupName))
        {
            gallery.XRibbonGallery.SelectedGroupName = groupName;
        }
        else
        {
            gallery.XRibbonGallery.SelectedGroupName = string.Empty;
        }
        NotifyOpened();
        // Repositions the gallery popup after SelectedGroupName has changed.
        RepositionPopup();
    }

    private void RepositionPopup()
    {
        // Expects the gallery's drop-down form to be a GalleryPopupBehavior. PositionCaptured is
        // set before PositionToItem is called.
        GalleryPopupBehavior popup = ((DropDownBase)RibbonItem).DropDownElement.DropDownForm as GalleryPopupBehavior;
        popup.PositionCaptured = true;
        popup.PositionToItem();
    }

    internal void NotifyOpened()
    {
        string filter = ((RibbonGallery2)RibbonItem).XRibbonGallery.SelectedGroupName;
        // The caption shows the active group name, or the localized "all" text when no filter is
        // set.
        if (!string.IsNullOrEmpty(filter))
        {
            Text = filter;
        }
        else
        {
            Text = global::C1.Win.Ribbon.Localization.Strings.MiscStrings.GalleryFilterAll;
        }
        // Marks every box whose UserData text equals the filter; an empty filter matches the "all"
        // box. The loop only sets Clicked to true and never clears it.
        foreach (FilterCheckBox item in filterPane.ContentItems)
        {
            if (item.UserData?.ToString() == filter)
            {
                item.Clicked = true;
            }
        }
    }

    private class FilterCheckBox : global::C1.Win.Ribbon.XRibbonCheckBox
    {
        private RibbonGallery2 gallery;

        internal FilterCheckBox(global::C1.Win.Ribbon.IRibbonItem item)
            : base(item)
        {
            gallery = item as RibbonGallery2;
            SetSuppressed(false, false);
        }

        internal override void OnClickInternal()
        {
            // StopsChain on the gallery's drop-down form is true only for the duration of the base
            // click handling.
            gallery.XRibbonGallery.DropDownForm.StopsChain = true;
            base.OnClickInternal();
            gallery.XRibbonGallery.DropDownForm.StopsChain = false;
        }

        protected override bool UpdateStyle(global::C1.Framework.DynamicStyle style, global::C1.Framework.Element element)
        {
            RibbonThemeStyle theme = ((global::C1.Win.Ribbon.XStyleSet)style.Owner).RibbonStyle;
            global::C1.Win.Ribbon.StyleColorSet colors = theme.ColorSet;
            switch (style.Name)
            {
                case "SmallButton":
                    if (base.IsHot)
                    {
                        style.BackBrushProvider = theme.BrushSet.GetBrushProvider(global::C1.Win.Ribbon.StyleBrush.Hot);
                    }
                    return true;
                case "CheckBoxImage":
                    // The check image always has a one-unit border. Its fill, border color and
                    // check mark are drawn only while Clicked; unmatched style names fall through
                    // to the base check box.
                    style.Border = (global::C1.Framework.Thickness)((global::C1.Win.Ribbon.ISupportDpi)base.RibbonItem).LogicalToDeviceUnits(1);
                    if (Clicked)
                    {
                        style.BorderBrush = colors.GetBrush(global::C1.Win.Ribbon.StyleColor.CheckBoxBorder);
                        style.BackBrushProvider = theme.BrushSet.GetBrushProvider(global::C1.Win.Ribbon.StyleBrush.CheckBox);
                        style.BackImage = theme.GlyphSet.GetColored(global::C1.Win.Ribbon.StyleGlyph.CheckMark, colors[global::C1.Win.Ribbon.StyleColor.CheckMark], flipRtl: false);
                    }
                    return true;
            }
            return base.UpdateStyle(style, element);
        }

        internal override void ApplyStyleRecursive(global::C1.Win.Ribbon.XStyleSet styles)
        {
            RibbonThemeStyle theme = styles.RibbonStyle;
            Style = styles[global::C1.Win.Ribbon.XCommonStyles.SpreadContents];
            // Resets the pressed state each time styles are applied.
            _button.IsPressed = false;
            global::C1.Framework.Element imageElement = base.CheckButton.CheckboxImageElement;
            imageElement.Style = styles[global::C1.Win.Ribbon.XElementStyles.CheckBoxImage];
            // The check image is CheckBoxSize in device units plus its style margins on each axis.
            // The icon is hidden and the row height comes from SmallItemHeight.
            imageElement.Width = ((global::C1.Win.Ribbon.ISupportDpi)base.RibbonItem).LogicalToDeviceUnits(theme.ConstSet[global::C1.Win.Ribbon.StyleConst.CheckBoxSize]) + imageElement.Style.Margins.Width;
            imageElement.Height = ((global::C1.Win.Ribbon.ISupportDpi)base.RibbonItem).LogicalToDeviceUnits(theme.ConstSet[global::C1.Win.Ribbon.StyleConst.CheckBoxSize]) + imageElement.Style.Margins.Height;
            _textElement.Style = styles[global::C1.Win.Ribbon.XCommonStyles.NormalText];
            _iconElement.Visible = false;
            Height = ((global::C1.Win.Ribbon.ISupportDpi)base.RibbonItem).LogicalToDeviceUnits(theme.ConstSet[global::C1.Win.Ribbon.StyleConst.SmallItemHeight]);
            _textElement.Height = _textElement.Style.InflateHeight(styles.textHeight);
            Button.Style = styles[global::C1.Win.Ribbon.XElementStyles.SmallButton];
        }
    }
}
