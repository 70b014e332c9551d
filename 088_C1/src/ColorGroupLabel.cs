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
    {
    }

    public ColorGroupLabel(string text) : this()
    {
        Text = text;
    }

    internal override void InitializeItem()
    {
        XRibbonElement = new LabelRibbonElement(this);
    }

    internal override void InitializeEvents()
    {
        SharedItem = new SharedLabel(LabelElement);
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
        get { return Shared.MinTextWidth; }
        set { Shared.MinTextWidth = value; }
    }

    /// <summary>
    /// Gets or sets the maximum width of the text, in logical pixels; 0 means no maximum.
    /// </summary>
    [DefaultValue(0)]
    public int MaxTextWidth
    {
        get { return Shared.MaxTextWidth; }
        set { Shared.MaxTextWidth = value; }
    }

    private LabelRibbonElement LabelElement
    {
        get { return (LabelRibbonElement)XRibbonElement; }
    }

    private SharedLabel Shared
    {
        get { return (SharedLabel)SharedItem; }
    }
}

/// <summary>
/// Text and width limits shared by the synchronized copies of one label; every change is pushed to each copy.
/// </summary>
internal class SharedLabel : SharedItem
{
    private string text = string.Empty;
    private int minTextWidth;
    private int maxTextWidth;

    internal SharedLabel(LabelRibbonElement element) : base(element)
    {
    }

    internal override void InitializeElement(XRibbonElement element)
    {
        ((LabelRibbonElement)element).SetText(text, minTextWidth, maxTextWidth);
        base.InitializeElement(element);
    }

    internal string Text
    {
        get { return text; }
        set { text = value; Push(); }
    }

    internal int MinTextWidth
    {
        get { return minTextWidth; }
        set { minTextWidth = value; Push(); }
    }

    internal int MaxTextWidth
    {
        get { return maxTextWidth; }
        set { maxTextWidth = value; Push(); }
    }

    private void Push()
    {
        foreach (XRibbonElement element in SyncElements)
            ((LabelRibbonElement)element).SetText(text, minTextWidth, maxTextWidth);
    }
}

/// <summary>
/// Element of a label item: its icon, then its text; the text is measured and kept between the
/// item's minimum and maximum text widths.
/// </summary>
internal class LabelRibbonElement : IconRibbonElement
{
    private TextElement textElement;
    private int minTextWidth;
    private int maxTextWidth;

    internal LabelRibbonElement(IRibbonItem ribbonItem) : base(ribbonItem)
    {
    }

    protected override void Initialize()
    {
        base.Initialize();
        textElement = new TextElement();
        Children.Add(iconElement);
        Children.Add(textElement);
    }

    internal string Text
    {
        get { return textElement.Text; }
    }

    internal void SetText(string text, int minWidth, int maxWidth)
    {
        textElement.Text = text;
        minTextWidth = minWidth;
        maxTextWidth = maxWidth;
        UpdateTextWidth();
        SetDirty();
    }

    internal override void ApplyStyleRecursive(XStyleSet styleSet)
    {
        textElement.Style = styleSet[(System.Enum)XCommonStyles.NormalText];
        textElement.Height = textElement.Style.InflateHeight(styleSet.textHeight);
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
            textElement.Width = -1;
            return;
        }
        ISupportDpi dpi = (ISupportDpi)RibbonItem;
        int width = textElement.Style == null || textElement.Style.Font == null
            ? 0 : TextRenderer.MeasureText(textElement.Text ?? string.Empty, textElement.Style.Font).Width;
        if (maxTextWidth > 0 && width > dpi.LogicalToDeviceUnits(maxTextWidth))
            width = dpi.LogicalToDeviceUnits(maxTextWidth);
        if (minTextWidth > 0 && width < dpi.LogicalToDeviceUnits(minTextWidth))
            width = dpi.LogicalToDeviceUnits(minTextWidth);
        textElement.Width = width;
    }
}
