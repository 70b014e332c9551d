using System;
using System.ComponentModel;
using System.Drawing;
using System.Xml;
using C1.Framework;
using C1.Win.Ribbon;

/// <summary>
/// Defines the underlying color grid item of the ribbon item collections (the palettes of
/// RibbonColorPicker2's drop-down). Written from its callers: RibbonColorPicker2, ColorPickerElement
/// (struct.w.cs) and the item loader's "colorPickerItem".
/// </summary>
internal class ColorPickerItem2 : RibbonItem2
{
    internal override void InitializeItem()
    {
        XRibbonElement = new ColorPickerElement(this);
    }

    internal override void InitializeEvents()
    {
        SharedItem = new SharedColorGrid((ColorPickerElement)XRibbonElement);
    }

    internal override RibbonItemTypeCode GetTypeCode()
    {
        return RibbonItemTypeCode.ColorPickerItem;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public override void Load(XmlNode node, ISupportDeserialization rc)
    {
        ReadXmlAttributes(node);
        OfficeColorPalette = (OfficeColorPalette)Enum.Parse(typeof(OfficeColorPalette),
            XmlUtil.Read(node, "officeColorPalette", "Highlight"));
        LargeButtons = XmlUtil.Read(node, "largeButtons", true);
        ColorsPerRow = XmlUtil.Read(node, "colorsPerRow", 5);
        ExpandColors = XmlUtil.Read(node, "expandColors", false);
        string color = XmlUtil.Read(node, "color0x", string.Empty);
        Color = color.Length > 0
            ? Color.FromArgb(int.Parse(color, System.Globalization.NumberStyles.AllowHexSpecifier))
            : Color.Empty;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public override void Save(XmlWriter writer)
    {
        writer.WriteStartElement("colorPickerItem");
        WriteXmlAttributes(writer);
        XmlUtil.Write(writer, "officeColorPalette", OfficeColorPalette.ToString(), "Highlight");
        XmlUtil.Write(writer, "largeButtons", LargeButtons, true);
        XmlUtil.Write(writer, "colorsPerRow", ColorsPerRow, 5);
        XmlUtil.Write(writer, "expandColors", ExpandColors, false);
        if (!Color.IsEmpty)
            writer.WriteAttributeString("color0x", Color.ToArgb().ToString("X8"));
        writer.WriteEndElement();
    }

    /// <summary>
    /// Gets or sets the palette shown; the grid starts with the Highlight palette.
    /// </summary>
    public OfficeColorPalette OfficeColorPalette
    {
        get { return Grid.OfficeColorPalette; }
        set { Grid.OfficeColorPalette = value; Grid.Push(); }
    }

    /// <summary>
    /// Gets or sets whether the swatches are large and laid out in ColorsPerRow columns.
    /// </summary>
    public bool LargeButtons
    {
        get { return Grid.LargeButtons; }
        set { Grid.LargeButtons = value; Grid.Push(); }
    }

    /// <summary>
    /// Gets or sets the number of columns of large swatches.
    /// </summary>
    public int ColorsPerRow
    {
        get { return Grid.ColorsPerRow; }
        set { Grid.ColorsPerRow = value; Grid.Push(); }
    }

    /// <summary>
    /// Gets or sets whether lighter and darker shades are shown under each small swatch.
    /// </summary>
    public bool ExpandColors
    {
        get { return Grid.ExpandColors; }
        set { Grid.ExpandColors = value; Grid.Push(); }
    }

    /// <summary>
    /// Gets or sets the selected color; Color.Empty when none is selected.
    /// </summary>
    public Color Color
    {
        get { return Grid.Color; }
        set { Grid.Color = value; Grid.Push(); }
    }

    /// <summary>
    /// Occurs when a swatch is clicked.
    /// </summary>
    public event EventHandler Click
    {
        add { Grid.Click += value; }
        remove { if (SharedItem != null) Grid.Click -= value; }
    }

    /// <summary>
    /// Called by a grid after one of its swatches was clicked: the clicked copy's color becomes the
    /// item's color in every copy, then Click is raised.
    /// </summary>
    internal void RaiseDropDown()
    {
        if (IsDisposed)
            return;
        foreach (XRibbonElement element in Grid.SyncElements)
        {
            Color picked = ((ColorPickerElement)element).ColorGrid.SelectedColor;
            if (picked != Grid.Color)
            {
                Color = picked;
                break;
            }
        }
        Grid.RaiseClick(this);
        NotifyRibbonEvent(RibbonEventType.Click);
    }

    private SharedColorGrid Grid
    {
        get { return (SharedColorGrid)SharedItem; }
    }
}

/// <summary>
/// Palette settings and selected color shared by the synchronized copies of one color grid item.
/// </summary>
internal class SharedColorGrid : SharedItem
{
    internal OfficeColorPalette OfficeColorPalette = OfficeColorPalette.Highlight;
    internal bool LargeButtons = true;
    internal int ColorsPerRow = 5;
    internal bool ExpandColors;
    internal Color Color = Color.Empty;
    internal event EventHandler Click;

    internal SharedColorGrid(ColorPickerElement element) : base(element)
    {
    }

    internal override void InitializeElement(XRibbonElement element)
    {
        Apply((ColorPickerElement)element);
        base.InitializeElement(element);
    }

    internal void RaiseClick(object sender)
    {
        Click?.Invoke(sender, EventArgs.Empty);
    }

    internal void Push()
    {
        foreach (XRibbonElement element in SyncElements)
            Apply((ColorPickerElement)element);
    }

    private void Apply(ColorPickerElement element)
    {
        ColorPickerGrid grid = element.ColorGrid;
        grid.Palette = ColorPalette.GetColorPalette(OfficeColorPalette);
        grid.FixedColumnsEnabled = LargeButtons;
        grid.ColumnCount = ColorsPerRow;
        grid.ShadesEnabled = ExpandColors;
        grid.SelectedColor = Color;
    }
}
