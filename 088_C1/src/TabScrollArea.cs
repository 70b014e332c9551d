/// <summary>
/// Horizontal scrolling wrapper around the FrameHelper tab area, with text-free scroll buttons that
/// show arrow glyphs. ApplyStyles sizes the buttons and arrows from theme constants converted to
/// device units, and UpdateStyle draws them in hot or normal colours. RequestScroll and
/// ScrollIntoViewIfPending work as a one-shot pair: the request sets a flag that the next call
/// consumes.
/// </summary>
internal class TabScrollArea : C1.Framework.ScrollableStackPanel
{
    private C1.Framework.ImageElement nextArrow;
    private C1.Framework.ImageElement previousArrow;

    // indicates whether scroll into view should happen on next layout
    private bool scrollPending;

    private C1.Win.Ribbon.IRibbonControl ribbon;

    public TabScrollArea(FrameHelper content, C1.Win.Ribbon.IRibbonControl ribbon)
    {
        this.ribbon = ribbon;
        Orientation = System.Windows.Forms.Orientation.Horizontal;
        ForceScrollButtons = false;
        ContentElement = content;
        // Button text is cleared so that only the image elements fetched below are shown.
        ButtonNext.Text = string.Empty;
        ButtonPrevious.Text = string.Empty;
        nextArrow = ButtonNext.GetImageElement(true);
        previousArrow = ButtonPrevious.GetImageElement(true);
    }

    protected override bool UpdateStyle(C1.Framework.DynamicStyle style, C1.Framework.Element element)
    {
        RibbonThemeStyle theme = ((C1.Win.Ribbon.XStyleSet)style.Owner).RibbonStyle;
        C1.Win.Ribbon.StyleColorSet colors = theme.ColorSet;
        switch (style.Name)
        {
            case "StackScrollButton":
                // The one-unit border is converted to device units for the current DPI.
                style.Border = (C1.Framework.Thickness)((C1.Win.Ribbon.ISupportDpi)ribbon).LogicalToDeviceUnits(1);
                // A hot button gets the hot border and hot background; otherwise only the normal
                // border colour is set.
                if (element.IsHot)
                {
                    style.BorderBrush = colors.GetBrush(C1.Win.Ribbon.StyleColor.ButtonBoxHotBorder);
                    style.BackBrushProvider = theme.BrushSet.GetBrushProvider(C1.Win.Ribbon.StyleBrush.Hot);
                }
                else
                {
                    style.BorderBrush = colors.GetBrush(C1.Win.Ribbon.StyleColor.ButtonBoxBorder);
                }

                return true;
            case "StackScrollArrowHPrev":
                // Each arrow takes the hot glyph colour only when its own button is hot.
                style.BackImage = theme.GlyphSet.GetColored(C1.Win.Ribbon.StyleGlyph.SmallArrowLeft, colors[ButtonPrevious.IsHot ? C1.Win.Ribbon.StyleColor.GlyphHot : C1.Win.Ribbon.StyleColor.Glyph], false);
                return true;
            case "StackScrollArrowHNext":
                style.BackImage = theme.GlyphSet.GetColored(C1.Win.Ribbon.StyleGlyph.SmallArrowRight, colors[ButtonNext.IsHot ? C1.Win.Ribbon.StyleColor.GlyphHot : C1.Win.Ribbon.StyleColor.Glyph], false);
                return true;
        }

        return false;
    }

    internal void ApplyStyles(C1.Win.Ribbon.XStyleSet styleSet)
    {
        RibbonThemeStyle theme = styleSet.RibbonStyle;
        C1.Framework.Style buttonStyle = styleSet[C1.Win.Ribbon.XMenuStyles.StackScrollButton];
        ButtonPrevious.Style = buttonStyle;
        ButtonNext.Style = buttonStyle;
        // ButtonSize comes from StackScrollButtonHeight, while both buttons take the full
        // converted tab area height.
        ButtonSize = ((C1.Win.Ribbon.ISupportDpi)ribbon).LogicalToDeviceUnits(theme.ConstSet[C1.Win.Ribbon.StyleConst.StackScrollButtonHeight]);
        ButtonPrevious.Height = ButtonNext.Height = ((C1.Win.Ribbon.ISupportDpi)ribbon).LogicalToDeviceUnits(theme.ConstSet[C1.Win.Ribbon.StyleConst.TabAreaHeight]);
        previousArrow.Style = styleSet[C1.Win.Ribbon.XMenuStyles.StackScrollArrowHPrev];
        // Each arrow's size is the glyph size enlarged by its style through Inflate.
        previousArrow.Size = previousArrow.Style.Inflate(theme.GlyphSet.GetSize(C1.Win.Ribbon.StyleGlyph.SmallArrowLeft));
        nextArrow.Style = styleSet[C1.Win.Ribbon.XMenuStyles.StackScrollArrowHNext];
        nextArrow.Size = nextArrow.Style.Inflate(theme.GlyphSet.GetSize(C1.Win.Ribbon.StyleGlyph.SmallArrowRight));
    }

    internal void RequestScroll()
    {
        scrollPending = true;
    }

    /// <summary>
    /// Without a prior RequestScroll this does nothing; after one scroll the flag is reset, so a
    /// later call needs a new request.
    /// </summary>
    internal void ScrollIntoViewIfPending(C1.Framework.Element element)
    {
        if (scrollPending)
        {
            scrollPending = false;
            ScrollablePanel.ScrollIntoView(element);
        }
    }
}
