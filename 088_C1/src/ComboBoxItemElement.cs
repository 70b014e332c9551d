using System;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Input;
using C1.Win.Input.Pickers.FontPicker.Styles;
using C1.Win.Input.Styles;
using C1.Win.Themes;
using C1.Win.C1Themes;

/// <summary>
/// Item of the combobox's drop down
/// </summary>
internal class ComboBoxItemElement : PressableButton<ComboBoxItemStyle>, INamedItem
{
    private static readonly Size DefaultChildSpacing = new Size(2, 2);
    private static readonly Thickness DefaultItemPadding = new Thickness(3);

    private string mFontFamily;
    private Font mLabelFont;
    private bool mHasPreview;
    private Font mSampleFont;
    private int mMarginLeft;
    private bool mOutlineSelectionFlag;

    private int mItemIndex;
    private int mIconSize;

    /// <summary>
    /// Creates a drop down item for the given font entry.
    /// </summary>
    /// <param name="item">The font entry.</param>
    /// <param name="itemIndex">The index of the item.</param>
    /// <param name="mediaBackground">The style of the icon and the label.</param>
    /// <param name="mediaPreview">The style of the sample text.</param>
    /// <param name="mediaType">The font type icon.</param>
    /// <param name="iconSize">The icon size.</param>
    public ComboBoxItemElement(FontCatalog.FontEntry item, int itemIndex, Style mediaBackground, Style mediaPreview, C1Icon mediaType, int iconSize)
    : base(true, new object[] { IconElement.CreateElement(mediaType, mediaBackground), new ItemTextElement(mediaBackground, item.Name) })
    {
        ItemIndex = itemIndex;
        mLabelFont = item.Font;
        mFontFamily = item.Name;
        IconSize = iconSize;

        if (item.IsSymbol)
        {
            Children.Add(new ItemTextElement(mediaPreview.Clone(), PickerDefaults.OpaqueValue));
            mHasPreview = true;
            mSampleFont = item.BaseFont;
            // The symbol sample's measured width is kept as the margin used when splitting label
            // and sample.
            mMarginLeft = item.SymbolWidth;
        }
    }

    public int ItemIndex
    {
        get { return mItemIndex; }
        private set { mItemIndex = value; }
    }

    public int IconSize
    {
        get { return mIconSize; }
        private set { mIconSize = value; }
    }

    /// <summary>
    /// The font family name.
    /// </summary>
    public string Label
    {
        get { return mFontFamily; }
        set { mFontFamily = value; }
    }

    public override void Layout(Graphics g)
    {
        // Row height follows the icon size plus vertical padding, not the label font.
        Height = IconSize + Style.Padding.Height;

        if (HasChildren)
        {
            // The icon is square, so both sides take the icon size.
            Children[0].Height = Children[0].Width = IconSize;
            Children[1].Height = IconSize;

            if (mHasPreview)
            {
                Children[2].Height = IconSize;
                // The label keeps at least three icon widths; the sample gets what is left, e.g.
                // width 200, icon 16, sample width 60 gives label 124 and sample 60.
                Children[1].Width = Math.Max(Width - Children[0].Width - mMarginLeft, 3 * IconSize);
                // If the label minimum wins, this can go to zero or below and the sample is then
                // drawn with no room.
                Children[2].Width = Width - Children[0].Width - Children[1].Width;
            }
            else
            {
                // Without a sample the label takes all width after the icon.
                Children[1].Width = Width - IconSize;
            }
        }

        // Base layout runs only when the element is marked dirty; the sizes above are set on every
        // call.
        if (IsDirty)
        {
            base.Layout(g);
        }
    }

    /// <summary>
    /// Left empty so hovering does not change the item's hot state through the base handler.
    /// </summary>
    public override void OnMouseEnter(EventArgs e)
    {
    }

    /// <summary>
    /// Updates style of the Item by the given combobox item style.
    /// </summary>
    /// <param name="style">The combobox item style.</param>
    /// <param name="dpi">The device dpi.</param>
    protected override void ApplyStyle(ComboBoxItemStyle style, int dpi)
    {
        base.ApplyStyle(style, dpi);

        // The left border marker is drawn only for this selection view; other views rely on state
        // colours alone.
        mOutlineSelectionFlag = style.SelectionView == SelectionView.LeftBorderLine;
        Style.ChildSpacing = ScaleToDeviceDPI(DefaultChildSpacing);
        Style.Padding = ScaleToDeviceDPI(DefaultItemPadding);
        // Every state copies the same spacing and padding so the row does not shift when hot or
        // pressed.
        Style.Hot.ChildSpacing = Style.ChildSpacing;
        Style.Hot.Padding = ScaleToDeviceDPI(DefaultItemPadding);
        Style.Pressed.ChildSpacing = Style.ChildSpacing;
        Style.Pressed.Padding = ScaleToDeviceDPI(DefaultItemPadding);
        Style.HotPressed.ChildSpacing = Style.ChildSpacing;
        Style.HotPressed.Padding = ScaleToDeviceDPI(DefaultItemPadding);
        Style.Disabled.ChildSpacing = Style.ChildSpacing;
        Style.Disabled.Padding = ScaleToDeviceDPI(DefaultItemPadding);
        // The label is shown in its own face; Disabled keeps the theme font.
        Style.Font = mLabelFont;
        Style.Hot.Font = mLabelFont;
        Style.Pressed.Font = mLabelFont;
        Style.HotPressed.Font = mLabelFont;
        Style.ImageScaling = ImageScaling.Scale;
        Style.ImageAlignment = ImageAlignment.CenterCenter;
        Style.VerticalAlignment = Alignment.Center;

        if (mHasPreview)
        {
            // Index 2 exists only when the entry is a symbol font, as added in the constructor.
            Children[2].Style.Font = mSampleFont;
        }
    }

    /// <summary>
    /// Updates the fonts and the icon size from the given font entry.
    /// </summary>
    /// <param name="newIconSize">The new icon size.</param>
    /// <param name="item">The font entry.</param>
    public void Reconfigure(int newIconSize, FontCatalog.FontEntry item)
    {
        // Only fields change here; the new fonts and size reach the style and layout on the next
        // style apply and layout.
        mLabelFont = item.Font;
        mSampleFont = item.BaseFont;
        mMarginLeft = item.SymbolWidth;
        IconSize = newIconSize;
    }

    protected override ComboBoxItemStyle GetStyle(BaseStyle theme)
    {
        // Falls back to the base style when the theme is not a font picker theme.
        return (theme as FontPickerStyles)?.DropDown.Item ?? base.GetStyle(theme);
    }

    public override void Render(Graphics graphics, Rectangle rectangle)
    {
        base.Render(graphics, rectangle);
        DrawSelectionMarker(graphics, rectangle);
    }

    private void DrawSelectionMarker(Graphics graphics, Rectangle rectangle)
    {
        if (!mOutlineSelectionFlag)
        {
            return;
        }

        // The marker marks only the pressed item, and only when enabled.
        if (IsEnabled && IsPressed)
        {
            rectangle = Style.Margins.Deflate(rectangle);
            // The brush is picked crosswise: the pressed brush when hot, the hot pressed brush
            // otherwise.
            DrawUtil.DrawHighlightSelector(rectangle, graphics, IsHot ? Style.Pressed.BorderBrush : Style.HotPressed.BorderBrush, RightToLeft, false);
        }
    }

    /// <summary>Gets the accessible role.</summary>
    protected override AccessibleRole Role2 => AccessibleRole.MenuItem;

    protected override string AccessibleName => Label;
}
