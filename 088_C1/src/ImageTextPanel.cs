/*
 * Lays out an optional icon and one text element side by side, stacked or overlaid, following a
 * WinForms TextImageRelation and a separate content alignment for each. Setters forward to the
 * text element's style or to the image panel's children and mark the panel dirty. Layout runs
 * LayoutChildren only while dirty. LayoutChildren first gets an outer rectangle, either by growing
 * the panel to fit both children or by fitting the text into the current bounds. It then splits
 * that rectangle into image and text areas.
 */
using System.Drawing;
using System.Drawing.Text;
using C1.Framework;

internal class ImageTextPanel : BasePanel, ITextPresentation
{
    private readonly StackPanel m_pnlImage;

    private readonly TextElement m_tbxText;

    /// <summary>
    /// Defaults to Overlay, the enum's zero value, which matches no case in LayoutChildren, so both
    /// children then receive the whole rectangle.
    /// </summary>
    private System.Windows.Forms.TextImageRelation m_TextImageRelation;

    private C1Icon m_Icon;

    private System.Drawing.ContentAlignment m_TextAlign;

    private System.Drawing.ContentAlignment m_ImageAlign;

    /// <summary>
    /// Chooses the sizing strategy in LayoutChildren: true grows the panel to fit its content,
    /// false fits the content into the present size. It is changed only through UpdateLayout.
    /// </summary>
    private bool m_ShouldRender;

    /// <summary>
    /// The text element defaults to no word wrap with font padding, and the panel itself is neither
    /// focusable nor hit-testable.
    /// </summary>
    public ImageTextPanel()
    {
        m_pnlImage = new StackPanel();
        Children.Add(m_pnlImage);
        m_tbxText = new TextElement();
        Children.Add(m_tbxText);
        m_tbxText.Style = new Style
        {
            WordWrap = false,
            FontPadding = true
        };
        m_pnlImage.Style = new Style();
        Focusable = false;
        HitTestable = false;
    }

    public System.Drawing.StringTrimming Trimming
    {
        get
        {
            return m_tbxText.Style.Trimming;
        }
        set
        {
            m_tbxText.Style.Trimming = value;
        }
    }

    public HotkeyPrefix Prefix
    {
        get
        {
            return m_tbxText.Style.HotkeyPrefix;
        }
        set
        {
            m_tbxText.Style.HotkeyPrefix = value;
        }
    }

    public string Text
    {
        get
        {
            return m_tbxText.Text;
        }
        set
        {
            m_tbxText.Text = value;
        }
    }

    public bool WordWrap
    {
        get
        {
            return m_tbxText.Style.WordWrap;
        }
        set
        {
            m_tbxText.Style.WordWrap = value;
        }
    }

    public C1Icon Icon
    {
        get
        {
            return m_Icon;
        }
        // Compares by reference, so reassigning the same icon instance keeps the existing element.
        // Any other value, including null, clears the image panel first. An icon for which
        // CreateElement returns null leaves the panel empty.
        set
        {
            if ((object)m_Icon != value)
            {
                m_Icon = value;
                m_pnlImage.Children.Clear();
                if (m_Icon != null)
                {
                    IconElement iconElement = IconElement.CreateElement(m_Icon);
                    if (iconElement != null)
                    {
                        m_pnlImage.Children.Add(iconElement);
                    }
                }
            }
        }
    }

    public System.Windows.Forms.TextImageRelation ImageRelation
    {
        get
        {
            return m_TextImageRelation;
        }
        // ImageRelation only marks the layout dirty, while the two alignment setters also push the
        // alignment into the text or image style that LayoutChildren reads back.
        set
        {
            if (m_TextImageRelation != value)
            {
                m_TextImageRelation = value;
                SetDirty(true, true);
            }
        }
    }

    public System.Drawing.ContentAlignment TextAlign
    {
        get
        {
            return m_TextAlign;
        }
        set
        {
            if (m_TextAlign != value)
            {
                m_TextAlign = value;
                StyleExtensions.SetContentAlignment(m_tbxText.Style, value);
                SetDirty(true, true);
            }
        }
    }

    public System.Drawing.ContentAlignment ImageAlign
    {
        get
        {
            return m_ImageAlign;
        }
        set
        {
            if (m_ImageAlign != value)
            {
                m_ImageAlign = value;
                StyleExtensions.SetContentAlignment(m_pnlImage.Style, value);
                SetDirty(true, true);
            }
        }
    }

    /// <summary>
    /// Stores the sizing flag read by LayoutChildren and marks the panel dirty only when the flag
    /// changes; nothing is laid out until the next Layout call.
    /// </summary>
    public void UpdateLayout(bool value)
    {
        if (m_ShouldRender != value)
        {
            m_ShouldRender = value;
            SetDirty(true, true);
        }
    }

    /// <summary>
    /// Skips all work when not dirty, so children keep their last bounds until a setter or
    /// UpdateLayout calls SetDirty.
    /// </summary>
    public override void Layout(Graphics graphics)
    {
        if (IsDirty)
        {
            LayoutChildren(graphics);
            SetDirty(false);
        }
    }

    /// <summary>
    /// Spacing is 2 scaled pixels only when both text and icon are present. The rest values give
    /// the text its natural size plus half the free space (never less), and the image takes what
    /// remains. For example, with a height of 50, an image of 16, text of 14 and spacing of 2,
    /// restHeight is (50 - 32) / 2 = 9, adjustedTextHeight is 23 and restImageHeight is 50 - 23 - 2
    /// = 25.
    /// </summary>
    protected override void LayoutChildren(Graphics graphics)
    {
        int spacing = ScaleToDeviceDPI(2);
        if (string.IsNullOrEmpty(Text) || Icon == null)
        {
            spacing = 0;
        }

        Rectangle imageRectangle;
        if (m_ShouldRender)
        {
            imageRectangle = CalculateFlexibleImageRectangle(graphics, spacing);
        }
        else
        {
            imageRectangle = CalculateFixedImageRectangle(graphics, spacing);
        }

        Rectangle imageArea = imageRectangle;
        Rectangle textArea = imageRectangle;
        // A child with zero width counts as zero height, so an empty image panel or empty text
        // takes no vertical space.
        int desiredImageHeight = ((m_pnlImage.Width == 0) ? 0 : m_pnlImage.Height);
        int desiredTextHeight = ((m_tbxText.Width == 0) ? 0 : m_tbxText.Height);
        double restHeight = ((double)imageRectangle.Height - (double)(desiredImageHeight + desiredTextHeight + spacing)) / 2.0;
        int adjustedTextHeight = (int)System.Math.Max((double)desiredTextHeight + restHeight, desiredTextHeight);
        int restImageHeight = imageRectangle.Height - adjustedTextHeight - spacing;
        double restWidth = ((double)imageRectangle.Width - (double)(m_pnlImage.Width + m_tbxText.Width + spacing)) / 2.0;
        int adjustedTextWidth = (int)System.Math.Max((double)m_tbxText.Width + restWidth, m_tbxText.Width);
        int restImageWidth = imageRectangle.Width - adjustedTextWidth - spacing;
        // The variables named with Vert hold the horizontal alignment and those named with Hor
        // hold the vertical alignment; the stacked cases test the Hor pair and the side-by-side
        // cases the Vert pair.
        Alignment cenTextVertAlignment = m_tbxText.RenderStyle.HorizontalAlignment;
        Alignment cenImageVertAlignment = m_pnlImage.RenderStyle.HorizontalAlignment;
        Alignment cenTextHorAlignment = m_tbxText.RenderStyle.VerticalAlignment;
        Alignment cenImageHorAlignment = m_pnlImage.RenderStyle.VerticalAlignment;
        // When both children align Far along the stacking direction, the second child keeps its
        // natural size and the first takes the rest. When both align Near, the first keeps its
        // natural size. Any other mix splits the free space using the rest values.
        switch (m_TextImageRelation)
        {
            case System.Windows.Forms.TextImageRelation.ImageAboveText:
                if (cenTextHorAlignment == Alignment.Far && cenImageHorAlignment == Alignment.Far)
                {
                    textArea.Height = m_tbxText.Height;
                    imageArea.Height = imageRectangle.Height - textArea.Height - spacing;
                    textArea.Y = imageArea.Bottom + spacing;
                }
                else if (cenTextHorAlignment == Alignment.Near && cenImageHorAlignment == Alignment.Near)
                {
                    imageArea.Height = m_pnlImage.Height;
                    textArea.Height = imageRectangle.Height - imageArea.Height;
                    textArea.Y = imageArea.Bottom + spacing;
                }
                else
                {
                    imageArea.Height = restImageHeight;
                    textArea.Height = adjustedTextHeight;
                    textArea.Y = imageArea.Bottom + spacing;
                }

                break;
            case System.Windows.Forms.TextImageRelation.TextAboveImage:
                if (cenTextHorAlignment == Alignment.Far && cenImageHorAlignment == Alignment.Far)
                {
                    imageArea.Height = m_pnlImage.Height;
                    textArea.Height = imageRectangle.Height - imageArea.Height - spacing;
                    imageArea.Y = textArea.Bottom + spacing;
                }
                else if (cenTextHorAlignment == Alignment.Near && cenImageHorAlignment == Alignment.Near)
                {
                    textArea.Height = m_tbxText.Height;
                    imageArea.Height = imageRectangle.Height - textArea.Height;
                    imageArea.Y = textArea.Bottom - spacing;
                }
                else
                {
                    imageArea.Height = restImageHeight;
                    textArea.Height = adjustedTextHeight;
                    imageArea.Y = textArea.Bottom + spacing;
                }

                break;
            case System.Windows.Forms.TextImageRelation.ImageBeforeText:
                if (cenTextVertAlignment == Alignment.Far && cenImageVertAlignment == Alignment.Far)
                {
                    textArea.Width = m_tbxText.Width;
                    imageArea.Width = imageRectangle.Width - textArea.Width - spacing;
                    textArea.X = imageArea.Right + spacing;
                }
                else if (cenTextVertAlignment == Alignment.Near && cenImageVertAlignment == Alignment.Near)
                {
                    imageArea.Width = m_pnlImage.Width;
                    textArea.Width = imageRectangle.Width - imageArea.Width;
                    textArea.X = imageArea.Right + spacing;
                }
                else
                {
                    imageArea.Width = restImageWidth;
                    textArea.Width = adjustedTextWidth;
                    textArea.X = imageArea.Right + spacing;
                }

                break;
            case System.Windows.Forms.TextImageRelation.TextBeforeImage:
                if (cenTextVertAlignment == Alignment.Far && cenImageVertAlignment == Alignment.Far)
                {
                    imageArea.Width = m_pnlImage.Width;
                    textArea.Width = imageRectangle.Width - imageArea.Width - spacing;
                    imageArea.X = textArea.Right + spacing;
                }
                else if (cenTextVertAlignment == Alignment.Near && cenImageVertAlignment == Alignment.Near)
                {
                    textArea.Width = m_tbxText.Width;
                    imageArea.Width = imageRectangle.Width - textArea.Width;
                    imageArea.X = textArea.Right + spacing;
                }
                else
                {
                    imageArea.Width = restImageWidth;
                    textArea.Width = adjustedTextWidth;
                    imageArea.X = textArea.Right + spacing;
                }

                break;
        }

        m_pnlImage.SetBounds(graphics, imageArea);
        m_tbxText.SetBounds(graphics, textArea);
    }

    /// <summary>
    /// Lays out both children at natural size (text with AutoWidth), sums them along the stacking
    /// axis and takes the larger across it, then inflates by the render style. It enlarges Width or
    /// Height only when they are smaller and never shrinks the panel. For example, ImageBeforeText
    /// with a 16-wide image, 40-wide text and spacing 2 needs 58 content width before inflation.
    /// ContentBounds after the resize is returned, not the computed size.
    /// </summary>
    private Rectangle CalculateFlexibleImageRectangle(Graphics graphics, int spacing)
    {
        Rectangle imageRectangle = ContentBounds;
        Style imageRenderStyle = RenderStyle;
        m_pnlImage.Layout(graphics);
        m_tbxText.SetDirty();
        m_tbxText.AutoWidth = true;
        m_tbxText.Layout(graphics);
        int imageHeight = ((m_pnlImage.Width == 0) ? 0 : m_pnlImage.Height);
        int textHeight = ((m_tbxText.Width == 0) ? 0 : m_tbxText.Height);
        switch (m_TextImageRelation)
        {
            case System.Windows.Forms.TextImageRelation.ImageAboveText:
            case System.Windows.Forms.TextImageRelation.TextAboveImage:
                imageRectangle.Width = System.Math.Max(m_pnlImage.Width, m_tbxText.Width);
                imageRectangle.Height = imageHeight + textHeight + spacing;
                break;
            case System.Windows.Forms.TextImageRelation.ImageBeforeText:
            case System.Windows.Forms.TextImageRelation.TextBeforeImage:
                imageRectangle.Width = m_pnlImage.Width + m_tbxText.Width + spacing;
                imageRectangle.Height = System.Math.Max(imageHeight, textHeight);
                break;
            case System.Windows.Forms.TextImageRelation.Overlay:
                imageRectangle.Width = System.Math.Max(m_pnlImage.Width, m_tbxText.Width);
                imageRectangle.Height = System.Math.Max(imageHeight, textHeight);
                break;
        }

        imageRectangle = imageRenderStyle.Inflate(new Rectangle(Point.Empty, imageRectangle.Size));
        if (Width < imageRectangle.Width)
        {
            Width = imageRectangle.Width;
        }

        if (Height < imageRectangle.Height)
        {
            Height = imageRectangle.Height;
        }

        return ContentBounds;
    }

    /// <summary>
    /// Keeps the current ContentBounds. Stacked relations take the gap off the height and set the
    /// text width to the full width. Side-by-side relations take the gap off the width and measure
    /// the text in the width left beside the image (at least 1), narrowing the text element only
    /// when the inflated measured width does not exceed its current width. For example, a width of
    /// 100, spacing of 2 and an image of 16 measure the text in 82. Overlay changes no size.
    /// </summary>
    private Rectangle CalculateFixedImageRectangle(Graphics graphics, int spacing)
    {
        Rectangle imageRectangle = ContentBounds;
        m_pnlImage.Layout(graphics);
        m_tbxText.SetDirty();
        m_tbxText.AutoWidth = true;
        switch (m_TextImageRelation)
        {
            case System.Windows.Forms.TextImageRelation.ImageAboveText:
            case System.Windows.Forms.TextImageRelation.TextAboveImage:
                imageRectangle.Height -= spacing;
                m_tbxText.Width = imageRectangle.Width;
                break;
            case System.Windows.Forms.TextImageRelation.ImageBeforeText:
            case System.Windows.Forms.TextImageRelation.TextBeforeImage:
                {
                    imageRectangle.Width -= spacing;
                    int restTextWidth = imageRectangle.Width - m_pnlImage.Width;
                    Rectangle nominalTextArea = m_tbxText.ContentBounds;
                    Style textStyle = m_tbxText.RenderStyle;
                    nominalTextArea.Size = Measure(textStyle, graphics, m_tbxText.Text, (restTextWidth >= 0) ? restTextWidth : 1);
                    nominalTextArea = textStyle.Inflate(nominalTextArea);
                    if (nominalTextArea.Width <= m_tbxText.Width)
                    {
                        m_tbxText.Width = nominalTextArea.Width;
                    }

                    break;
                }
        }

        m_tbxText.Layout(graphics);
        return imageRectangle;
    }

    /// <summary>
    /// After the base finalization, clears this panel's children and the image panel's children and
    /// disposes the panel's own Style.
    /// </summary>
    protected override void FinalizeUI()
    {
        base.FinalizeUI();
        ElementExtensions.ClearChildren(this);
        m_pnlImage.Children?.Clear();
        Style?.Dispose();
    }
}
