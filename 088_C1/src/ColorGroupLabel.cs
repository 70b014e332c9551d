using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using C1.Framework;
using C1.Win.Ribbon;

/// <summary>
/// Defines the underlying label item (text with an optional image) of the ribbon item collections;
/// the color picker uses it for its "Theme Colors" and "Standard Colors" headings.
/// Written from its callers (RibbonLabel, RibbonColorPicker2, the item loader's "labelControl").
/// </summary>
internal class ColorGroupLabel : ImageRibbonItem
{
    public ColorGroupLabel()
        : base(null, null)
    {
    }

    public ColorGroupLabel(string text) : this()
    {
        Text = text;
    }

    internal override void InitializeItem()
    {
        XRibbonElement = new CollapsibleElement(this);
    }

    internal override void InitializeEvents()
    {
        SharedItem = new RangedSharedItem(LabelElement);
    }

    internal override RibbonItemTypeCode GetTypeCode()
    {
        return RibbonItemTypeCode.Label;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public override void Load(XmlNode node, ISupportDeserialization rc)
    {
        ReadXmlAttributes(node);
        Text = XmlUtil.Read(node, "text", string.Empty);
        MinTextWidth = XmlUtil.Read(node, "minTextWidth", 0);
        MaxTextWidth = XmlUtil.Read(node, "maxTextWidth", 0);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public override void Save(XmlWriter writer)
    {
        // "labelControl" is the element name the item loader maps back to this class.
        writer.WriteStartElement("labelControl");
        WriteXmlAttributes(writer);
        XmlUtil.Write(writer, "text", Text, string.Empty);
        XmlUtil.Write(writer, "minTextWidth", MinTextWidth, 0);
        XmlUtil.Write(writer, "maxTextWidth", MaxTextWidth, 0);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Gets or sets the text of the label.
    /// </summary>
    [DefaultValue("")]
    [Localizable(true)]
    public string Text
    {
        get { return Shared.Text; }
        set { Shared.Text = value ?? string.Empty; }
    }

    /// <summary>
    /// Gets or sets the minimum width of the text, in logical pixels; 0 means no minimum.
    /// </summary>
    [DefaultValue(0)]
    public int MinTextWidth
    {
        get { return Shared.MouseEntered; }
        set { Shared.MouseEntered = value; }
    }

    /// <summary>
    /// Gets or sets the maximum width of the text, in logical pixels; 0 means no maximum.
    /// </summary>
    [DefaultValue(0)]
    public int MaxTextWidth
    {
        get { return Shared.MouseLeft; }
        set { Shared.MouseLeft = value; }
    }

    private CollapsibleElement LabelElement
    {
        get { return (CollapsibleElement)XRibbonElement; }
    }

    private RangedSharedItem Shared
    {
        get { return (RangedSharedItem)SharedItem; }
    }
}

/// <summary>
/// Element of a label item: its icon, then its text; the text is measured and kept between the
/// item's minimum and maximum text widths.
/// </summary>
internal class CollapsibleElement : IconRibbonElement
{
    internal TextElement a;
    private int minTextWidth;
    private int maxTextWidth;

    internal CollapsibleElement(IRibbonItem ribbonItem) : base(ribbonItem)
    {
    }

    protected override void Initialize()
    {
        base.Initialize();
        a = new TextElement();
        Children.Add(iconElement);
        Children.Add(a);
    }

    internal string Text
    {
        get { return a.Text; }
        set { a.Text = value; UpdateTextWidth(); SetDirty(); }
    }

    /// <summary>Minimum width of the text, in logical pixels (0 = none).</summary>
    internal int c
    {
        get { return minTextWidth; }
        set { minTextWidth = value; UpdateTextWidth(); SetDirty(); }
    }

    /// <summary>Maximum width of the text, in logical pixels (0 = none).</summary>
    internal int d
    {
        get { return maxTextWidth; }
        set { maxTextWidth = value; UpdateTextWidth(); SetDirty(); }
    }

    internal override void ApplyStyleRecursive(XStyleSet styleSet)
    {
        a.Style = styleSet[XCommonStyles.NormalText];
        a.Height = a.Style.InflateHeight(styleSet.textHeight);
        base.ApplyStyleRecursive(styleSet);
        UpdateTextWidth();
    }

    /// <summary>
    /// With no limits the text sizes itself; otherwise its measured width is clamped to the limits (0 = none).
    /// </summary>
    private void UpdateTextWidth()
    {
        if (minTextWidth <= 0 && maxTextWidth <= 0)
        {
            a.Width = -1;
            return;
        }
        ISupportDpi dpi = (ISupportDpi)RibbonItem;
        int width = a.Style == null || a.Style.Font == null
            ? 0 : TextRenderer.MeasureText(a.Text ?? string.Empty, a.Style.Font).Width;
        if (maxTextWidth > 0 && width > dpi.LogicalToDeviceUnits(maxTextWidth))
            width = dpi.LogicalToDeviceUnits(maxTextWidth);
        if (minTextWidth > 0 && width < dpi.LogicalToDeviceUnits(minTextWidth))
            width = dpi.LogicalToDeviceUnits(minTextWidth);
        a.Width = width;
    }
}
