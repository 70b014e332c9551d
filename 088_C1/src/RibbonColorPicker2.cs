/*
 * Builds a ribbon split button for choosing a color, with a dropdown that holds a hidden
 * "Automatic" toggle, a theme palette, a standard palette and a "More Colors" dialog button. Every
 * color and palette property reads and writes fields on the ColorPickerSharedItem made in
 * InitializeEvents, so that shared item must exist before any of them is touched. Palette,
 * Automatic and dialog picks all funnel through SelectColor, which sets DefaultColor and then
 * Color. A change to Color raises SelectedColorChanged and a ribbon notification. Load and Save
 * keep these values in XML attributes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Xml;
using C1.Framework;
using C1.Win;
using C1.Win.Ribbon;
using C1.Win.Ribbon.Localization;
using ColorDialog = System.Windows.Forms.ColorDialog;
using DialogResult = System.Windows.Forms.DialogResult;
using ColorPickerStrings = C1.Win.Ribbon.Localization.Strings.ColorPickerStrings;

/// <summary>
/// Split button whose main part applies DefaultColor and whose dropdown picks a new color; the
/// dropdown contents are fixed and cannot be edited in the designer.
/// </summary>
internal class RibbonColorPicker2 : SplitButton2
{
    /// <summary>
    /// Custom colors from the last accepted ColorDialog, handed back to the next dialog so they
    /// persist between openings; null until a dialog first returns OK.
    /// </summary>
    private int[] customColors;
    private RibbonToggleButton2 automaticButton;
    private ColorPickerItem2 themePalette;
    private ColorPickerItem2 standardPalette;

    public RibbonColorPicker2()
    {
    }

    public RibbonColorPicker2(string text)
        : base(text, null, null)
    {
    }

    public RibbonColorPicker2(string text, System.Drawing.Image smallImage)
        : base(text, smallImage, null)
    {
    }

    /// <summary>
    /// Fills the dropdown in display order: Automatic toggle, theme label, theme palette, standard
    /// label, standard palette, separator, More Colors button. AddWithoutSync is used for each
    /// item.
    /// </summary>
    internal override void InitializeItem()
    {
        base.XRibbonElement = new SplitButtonIconAdjuster(this);
        this.itemList = new RibbonItemCollection2(this, ItemListType.Items);
        AutomaticButton = new RibbonToggleButton2(ImageExtensions2.CloneImage(ImageUtil.AutomaticColorImage));
        AutomaticButton.CanDepress = false;
        AutomaticButton.Text = ColorPickerStrings.AutomaticWithHotkey;
        // Starts pressed; OnAutomaticClick only selects the automatic color while Pressed is true.
        AutomaticButton.Pressed = true;
        AutomaticButton.ToolTip = ColorPickerStrings.Automatic;
        AutomaticButton.Visible = false;
        AutomaticButton.Click += OnAutomaticClick;
        this.itemList.AddWithoutSync(AutomaticButton);
        this.itemList.AddWithoutSync(new ColorGroupLabel(ColorPickerStrings.ThemeColors));
        ThemePalette = new ColorPickerItem2();
        ThemePalette.LargeButtons = false;
        ThemePalette.ExpandColors = true;
        ThemePalette.Click += OnThemePaletteClick;
        this.itemList.AddWithoutSync(ThemePalette);
        this.itemList.AddWithoutSync(new ColorGroupLabel(ColorPickerStrings.StandardColors));
        StandardPalette = new ColorPickerItem2();
        StandardPalette.LargeButtons = false;
        // Ten colors per row for the standard palette.
        StandardPalette.ColorsPerRow = 10;
        StandardPalette.OfficeColorPalette = OfficeColorPalette.Standard;
        StandardPalette.Click += OnStandardPaletteClick;
        this.itemList.AddWithoutSync(StandardPalette);
        this.itemList.AddWithoutSync(new Separator2());
        ButtonControl moreColorsButton = new ButtonControl(ColorPickerStrings.MoreColorsWithHotkey, ImageUtil.MoreColorsImage);
        moreColorsButton.ToolTip = ColorPickerStrings.MoreColors;
        moreColorsButton.Click += OnMoreColorsClick;
        this.itemList.AddWithoutSync(moreColorsButton);
    }

    internal override void InitializeEvents()
    {
        // Every color property, ShowAutomaticColor and SelectedColorChanged cast SharedItem to
        // ColorPickerSharedItem, so they depend on this assignment.
        SharedItem = new ColorPickerSharedItem(base.XRibbonSplitButton);
    }

    internal override void InitializeDefaults()
    {
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public override void ClearCollectionsOnDesignSurface(IRibbonClientDesigner cd)
    {
    }

    internal override void CopyStateFrom(RibbonItem2 source)
    {
    }

    /// <summary>
    /// Clears the text and gives a newly added picker one small composite icon: a preset bitmap
    /// with a path shape layered on it, in the order they are added.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public override void InitializeNew(RibbonItemCollection2 collection)
    {
        Text = "";
        C1CompositeIcon c1CompositeIcon = new C1CompositeIcon
        {
            Size = RibbonConst.Ribbon_SmallImageSize
        };
        C1BitmapIcon c1BitmapIcon = new C1BitmapIcon
        {
            ImageList = "Preset_SmallImages",
            ImageKey = "FontColor",
            Size = RibbonConst.Ribbon_SmallImageSize
        };
        C1PathIcon c1PathIcon = new C1PathIcon
        {
            AllowSmoothing = false,
            Data = "M-2.7755575615628892e-17,18.89795939167988 h24 v5.142857098579968 h-24 z",
            Size = RibbonConst.Ribbon_SmallImageSize,
            ViewBox = new Rectangle(0, 0, 24, 24)
        };
        c1CompositeIcon.Icons.Add(c1BitmapIcon);
        c1CompositeIcon.Icons.Add(c1PathIcon);
        IconSet.Add(c1CompositeIcon);
    }

    internal override RibbonItemTypeCode GetTypeCode()
    {
        return RibbonItemTypeCode.ColorPicker;
    }

    /// <summary>
    /// Returning null offers the editor no item types to add, matching IsValidItem rejecting every
    /// item.
    /// </summary>
    internal override Type[] GetEditorNewItemTypes(ItemListType listType)
    {
        return null;
    }

    internal override bool IsValidItem(IRibbonItem item, ItemListType listType)
    {
        return false;
    }

    /// <summary>
    /// Reads the base attributes, custom data and palette, then Color, DefaultColor and
    /// AutomaticColor, then ShowAutomaticColor, and finally the image attributes.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public override void Load(XmlNode node, ISupportDeserialization rc)
    {
        ((RibbonItem2)this).ReadXmlAttributes(node);
        LoadCustomData(node);
        // Palette name comes from officeColorPalette, else from themes, else "Office"; Enum.Parse
        // throws on a name that is not an OfficeColorPalette member.
        string text = "Office";
        XmlAttribute xmlAttribute = node.Attributes["officeColorPalette"];
        if (xmlAttribute != null)
        {
            text = xmlAttribute.Value;
        }
        else
        {
            xmlAttribute = node.Attributes["themes"];
            if (xmlAttribute != null)
            {
                text = xmlAttribute.Value;
            }
        }
        OfficeColorPalette = (OfficeColorPalette)Enum.Parse(typeof(OfficeColorPalette), text);
        // The hex form wins over the decimal one; "FFFF0000" parsed with AllowHexSpecifier gives
        // the int -65536, the same ARGB value Save writes for that color. With neither attribute
        // the color is reset to Empty.
        text = XmlUtil.Read(node, "color0x", string.Empty);
        if (text.Length > 0)
        {
            // Assigning Color raises SelectedColorChanged when the value differs, so handlers can
            // run during Load.
            Color = ColorPalette.ColorFromArgb(int.Parse(text, NumberStyles.AllowHexSpecifier));
        }
        else
        {
            text = XmlUtil.Read(node, "color", string.Empty);
            if (text.Length > 0)
            {
                Color = ColorPalette.ColorFromArgb(int.Parse(text));
            }
            else
            {
                ResetColor();
            }
        }

        // Same hex-then-decimal-then-reset order as Color; resetting gives RibbonConst.ErrorColor.
        text = XmlUtil.Read(node, "defaultColor0x", string.Empty);
        if (text.Length > 0)
        {
            DefaultColor = ColorPalette.ColorFromArgb(int.Parse(text, NumberStyles.AllowHexSpecifier));
        }
        else
        {
            text = XmlUtil.Read(node, "defaultColor", string.Empty);
            if (text.Length > 0)
            {
                DefaultColor = ColorPalette.ColorFromArgb(int.Parse(text));
            }
            else
            {
                ResetDefaultColor();
            }
        }

        // ShowAutomaticColor is cleared while AutomaticColor is read, then set from the
        // showAutomaticColor attribute, which defaults to false.
        ShowAutomaticColor = false;
        text = XmlUtil.Read(node, "automaticColor0x", string.Empty);
        if (text.Length > 0)
        {
            AutomaticColor = ColorPalette.ColorFromArgb(int.Parse(text, NumberStyles.AllowHexSpecifier));
        }
        else
        {
            text = XmlUtil.Read(node, "automaticColor", string.Empty);
            if (text.Length > 0)
            {
                AutomaticColor = ColorPalette.ColorFromArgb(int.Parse(text));
            }
            else
            {
                ResetAutomaticColor();
            }
        }

        ShowAutomaticColor = XmlUtil.Read(node, "showAutomaticColor", false);
        ((ImageRibbonItem)this).ReadXmlAttributes(node);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public override void Save(XmlWriter writer)
    {
        // Writes a colorPicker element; each color is written only when it differs from its reset
        // value, and always in the hex form that Load checks first.
        writer.WriteStartElement("colorPicker");
        ((RibbonItem2)this).WriteXmlAttributes(writer);
        SaveCustomData(writer);
        XmlUtil.Write(writer, "officeColorPalette", OfficeColorPalette.ToString(), "Office");
        if (ShouldSerializeColor())
        {
            // X8 writes the ARGB int as eight hex digits; red's -65536 becomes "FFFF0000".
            writer.WriteAttributeString("color0x", Color.ToArgb().ToString("X8"));
        }

        if (ShouldSerializeDefaultColor())
        {
            writer.WriteAttributeString("defaultColor0x", DefaultColor.ToArgb().ToString("X8"));
        }

        // false is passed as the default value for showAutomaticColor.
        XmlUtil.Write(writer, "showAutomaticColor", ShowAutomaticColor, false);
        if (ShouldSerializeAutomaticColor())
        {
            writer.WriteAttributeString("automaticColor0x", AutomaticColor.ToArgb().ToString("X8"));
        }

        WriteXmlAttributes(writer);
        writer.WriteEndElement();
    }

    [C1Category("Appearance")]
    [C1Description("RibbonColorPicker.ShowAutomaticColor", "Indicates whether the 'Automatic' item appears in the dropdown.")]
    [DefaultValue(false)]
    public bool ShowAutomaticColor
    {
        get
        {
            // Stored in SharedColorItem.MouseLeft.
            return SharedColorItem.MouseLeft;
        }
        set
        {
            SharedColorItem.MouseLeft = value;
        }
    }

    [C1Category("Behavior")]
    [C1Description("RibbonColorPicker.AutomaticColor", "The color that appears on the 'Automatic' item in the dropdown.")]
    public Color AutomaticColor
    {
        get
        {
            return SharedColorItem.UpperCaseText;
        }
        // An empty color is replaced by RibbonConst.DefaultForeColor, so this property never holds
        // Empty after a set; the value lives in SharedColorItem.UpperCaseText.
        set
        {
            if (value.IsEmpty)
            {
                value = RibbonConst.DefaultForeColor;
            }

            SharedColorItem.UpperCaseText = value;
        }
    }

    /// <summary>
    /// Matches the setter's fallback, so only a color other than RibbonConst.DefaultForeColor is
    /// saved.
    /// </summary>
    protected bool ShouldSerializeAutomaticColor()
    {
        return AutomaticColor != RibbonConst.DefaultForeColor;
    }

    protected void ResetAutomaticColor()
    {
        AutomaticColor = RibbonConst.DefaultForeColor;
    }

    [C1Category("Appearance")]
    [C1Description("RibbonColorPicker.OfficeColorPalette", "Specifies the predefined color palette.")]
    [DefaultValue(OfficeColorPalette.Office)]
    public OfficeColorPalette OfficeColorPalette
    {
        get
        {
            return SharedColorItem.ColorPalette;
        }
        set
        {
            SharedColorItem.ColorPalette = value;
        }
    }

    [C1Category("Behavior")]
    [C1Description("RibbonColorPicker.DefaultColor", "The color that appears on this RibbonColorPicker.")]
    public Color DefaultColor
    {
        get
        {
            return SharedColorItem.ToolTipText;
        }
        // Empty becomes RibbonConst.ErrorColor. The value lives in SharedColorItem.ToolTipText,
        // and the ribbon control is redrawn only when the value actually changes and the item is
        // attached to one.
        set
        {
            if (value.IsEmpty)
            {
                value = RibbonConst.ErrorColor;
            }

            if (SharedColorItem.ToolTipText != value)
            {
                SharedColorItem.ToolTipText = value;
                IRibbonControl ribbonControl = ((IRibbonItem)this).RibbonControl;
                if (ribbonControl != null)
                {
                    ribbonControl.Update(true);
                }
            }
        }
    }

    /// <summary>
    /// RibbonConst.ErrorColor is the reset value, so only another color is saved.
    /// </summary>
    protected virtual bool ShouldSerializeDefaultColor()
    {
        return DefaultColor != RibbonConst.ErrorColor;
    }

    protected virtual void ResetDefaultColor()
    {
        DefaultColor = RibbonConst.ErrorColor;
    }

    [C1Category("Behavior")]
    [C1Description("RibbonColorPicker.Color", "The color that is currently selected in this RibbonColorPicker.")]
    public Color Color
    {
        get
        {
            return SharedColorItem.IsActive;
        }
        // Empty is a valid selection here and is what choosing Automatic stores. The change event
        // fires only on a real change, so setting the same color twice raises it once.
        set
        {
            if (Color != value)
            {
                SharedColorItem.IsActive = value;
                RaiseDropDown();
            }
        }
    }

    /// <summary>
    /// Any non-empty selection is saved, as color0x.
    /// </summary>
    protected virtual bool ShouldSerializeColor()
    {
        return !Color.IsEmpty;
    }

    protected virtual void ResetColor()
    {
        Color = Color.Empty;
    }

    /// <summary>
    /// LargeImage, TextImageRelation, MaxDropDownItems and GripHandleVisible are hidden and return
    /// fixed values; their setters discard the value.
    /// </summary>
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override Image LargeImage
    {
        get
        {
            return null;
        }
        set
        {
        }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public new RibbonItemCollection2 Items
    {
        get
        {
            return base.Items;
        }
    }

    /// <summary>
    /// Items are never serialized because InitializeItem rebuilds the dropdown contents.
    /// </summary>
    protected override bool ShouldSerializeItems()
    {
        return false;
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override TextImageRelation TextImageRelation
    {
        get
        {
            return TextImageRelation.Automatic;
        }
        set
        {
        }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override int MaxDropDownItems
    {
        get
        {
            return 0;
        }
        set
        {
        }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override bool GripHandleVisible
    {
        get
        {
            return false;
        }
        set
        {
        }
    }

    /// <summary>
    /// Applies DefaultColor before base click handling, so click handlers already see the new
    /// Color; no change event fires if Color already equals DefaultColor.
    /// </summary>
    protected override void OnClick(EventArgs e)
    {
        Color = SharedColorItem.ToolTipText;
        base.OnClick(e);
    }

    [C1Category("Behavior")]
    [C1Description("RibbonColorPicker.SelectedColorChanged", "Occurs when the Color property has changed.")]
    public event EventHandler SelectedColorChanged
    {
        add
        {
            SharedColorItem.MouseEntered += value;
        }
        remove
        {
            if (SharedColorItem != null)
            {
                SharedColorItem.MouseEntered -= value;
            }
        }
    }

    protected virtual void OnSelectedColorChanged(EventArgs e)
    {
        // Invokes whatever handler GetColorChangedHandler returns, with this picker as sender;
        // nothing happens when it returns null.
        SharedColorItem.GetColorChangedHandler()?.Invoke(this, e);
    }

    /// <summary>
    /// Raises SelectedColorChanged and the SelectedColorChanged ribbon event, skipping both once
    /// the item is disposed.
    /// </summary>
    internal new void RaiseDropDown()
    {
        if (!IsDisposed)
        {
            OnSelectedColorChanged(EventArgs.Empty);
            NotifyRibbonEvent(RibbonEventType.SelectedColorChanged);
        }
    }

    internal ColorPickerSharedItem SharedColorItem
    {
        get
        {
            return (ColorPickerSharedItem)SharedItem;
        }
    }

    internal RibbonToggleButton2 AutomaticButton
    {
        get
        {
            return automaticButton;
        }
        private set
        {
            automaticButton = value;
        }
    }

    internal ColorPickerItem2 ThemePalette
    {
        get
        {
            return themePalette;
        }
        private set
        {
            themePalette = value;
        }
    }

    internal ColorPickerItem2 StandardPalette
    {
        get
        {
            return standardPalette;
        }
        private set
        {
            standardPalette = value;
        }
    }

    /// <summary>
    /// DefaultColor is set first so the main button already shows the pick when
    /// SelectedColorChanged runs. An empty pick (Automatic) sets DefaultColor to the automatic
    /// color, e.g. black, while Color becomes Empty.
    /// </summary>
    private void SelectColor(Color color)
    {
        DefaultColor = ((!color.IsEmpty) ? color : SharedColorItem.UpperCaseText);
        Color = color;
    }

    private void OnAutomaticClick(object sender, EventArgs e)
    {
        // The pick only happens while the toggle reports Pressed.
        if (AutomaticButton.Pressed)
        {
            SelectColor(Color.Empty);
        }
    }

    /// <summary>
    /// The dialog opens on the current color, or on the automatic color when none is selected;
    /// custom colors and the selection change only when the dialog returns OK.
    /// </summary>
    private void OnMoreColorsClick(object sender, EventArgs e)
    {
        using ColorDialog colorDialog = new ColorDialog();
        Color color = Color;
        if (color.IsEmpty)
        {
            color = SharedColorItem.UpperCaseText;
        }

        colorDialog.Color = color;
        colorDialog.FullOpen = true;
        colorDialog.CustomColors = customColors;
        if (CommonDialogExt.ShowLocalizedDialog(colorDialog) == DialogResult.OK)
        {
            customColors = colorDialog.CustomColors;
            SelectColor(colorDialog.Color);
        }
    }

    private void OnThemePaletteClick(object sender, EventArgs e)
    {
        SelectColor(ThemePalette.Color);
    }

    private void OnStandardPaletteClick(object sender, EventArgs e)
    {
        SelectColor(StandardPalette.Color);
    }

    /// <summary>
    /// Repaints the Automatic button's small bitmap in place and returns early when there is no
    /// bitmap icon at the small size or it has no source image.
    /// </summary>
    internal void UpdateAutomaticIcon()
    {
        C1BitmapIcon c1BitmapIcon = AutomaticButton.IconSet[RibbonConst.Ribbon_SmallImageSize] as C1BitmapIcon;
        if (c1BitmapIcon == null || c1BitmapIcon.Source == null)
        {
            return;
        }

        using Graphics graphics = Graphics.FromImage(c1BitmapIcon.Source);
        // Redraws the base image first so earlier swatches are covered before the new one is
        // filled.
        graphics.DrawImage(ImageUtil.AutomaticColorImage, 0, 0);
        Color color = SharedColorItem.UpperCaseText;
        // A Transparent automatic color leaves just the base image; otherwise a 14 by 14 swatch
        // starting at (1, 1) covers pixels 1 through 14 on each axis.
        if (color != Color.Transparent)
        {
            using SolidBrush brush = new SolidBrush(color);
            graphics.FillRectangle(brush, new Rectangle(1, 1, 14, 14));
        }
    }
}
