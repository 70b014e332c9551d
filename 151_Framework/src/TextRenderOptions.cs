using System.Drawing.Text;
using GrapeCity.Framework.Drawing.Renders;

/// <summary>
/// Defines options used when drawing a string, such as <see cref="Effect"/>, <see cref="TextArt"/> and more.
/// </summary>
internal struct TextRenderOptions
{
    private bool m_WordWrap;
    private bool m_Multiline;
    private TextEffect m_Effect;
    private bool m_AutoEllipsis;
    /// <summary>
    /// Stored inverted, so the zeroed default means compatible rendering is on.
    /// </summary>
    private bool m_Compatible;

    private HotkeyPrefix m_HotkeyPrefix;

    private TextArtStyle m_TextArt;
    private bool m_Padding;
    private bool m_LineLimit;

    private bool m_MeasureTrailingSpace;

    /// <summary>
    /// Gets the default value.
    /// </summary>
    /// <value>The default value.</value>
    public static TextRenderOptions Default
    {
        // Every field is zero, so HotkeyPrefix is None and every flag is false except
        // CompatibleRendering, which reads as true.
        get
        {
            // return default! Do not initialize
            return default(TextRenderOptions);
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the text is in single line.
    /// </summary>
    /// <value><c>true</c> if multiline; otherwise, <c>false</c>.</value>
    public bool Multiline
    {
        get
        {
            return m_Multiline;
        }

        set
        {
            m_Multiline = value;
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the text is wrapped if it overflows.
    /// </summary>
    /// <value><c>true</c> if [word wrap]; otherwise, <c>false</c>.</value>
    public bool WordWrap
    {
        get
        {
            return m_WordWrap;
        }

        set
        {
            m_WordWrap = value;
        }
    }

    /// <summary>
    /// Gets or sets the hotkey prefix used in text.
    /// </summary>
    /// <value>The hotkey prefix.</value>
    public HotkeyPrefix HotkeyPrefix
    {
        get
        {
            return m_HotkeyPrefix;
        }

        set
        {
            m_HotkeyPrefix = value;
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the string is wrapped to fit the specified rectangle area.
    /// </summary>
    /// <value><c>true</c> if [automatic ellipsis]; otherwise, <c>false</c>.</value>
    public bool AutoEllipsis
    {
        get
        {
            return m_AutoEllipsis;
        }

        set
        {
            m_AutoEllipsis = value;
        }
    }

    /// <summary>
    /// Gets or sets the visual effect used when rendering text.
    /// </summary>
    /// <value>The effect.</value>
    public TextEffect Effect
    {
        get
        {
            return m_Effect;
        }

        set
        {
            m_Effect = value;
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether to make text rendering compatible with GDI+ TextRenderer.
    /// </summary>
    /// <value><c>true</c> if [compatible rendering]; otherwise, <c>false</c>.</value>
    public bool CompatibleRendering
    {
        get
        {
            // Returns the negation of the stored field. Keep the getter and setter inverted
            // together, or existing defaults will flip.
            return !m_Compatible;
        }

        set
        {
            m_Compatible = !value;
        }
    }

    /// <summary>
    /// Gets or sets the text art that rendered with data.
    /// </summary>
    /// <value>The text art.</value>
    public TextArtStyle TextArt
    {
        get
        {
            return m_TextArt;
        }

        set
        {
            m_TextArt = value;
        }
    }

    /// <summary>
    /// Gets or sets a value that indicates whether the drawn text has 1-pixel padding.
    /// </summary>
    /// <value><c>true</c> if [text padding]; otherwise, <c>false</c>.</value>
    public bool TextPadding
    {
        get
        {
            return m_Padding;
        }

        set
        {
            m_Padding = value;
        }
    }

    /// <summary>
    /// Gets or sets a value that line height is limit to font size
    /// </summary>
    /// <value><c>true</c> if LineLimit; otherwise, <c>false</c>.</value>
    public bool LineLimit
    {
        get
        {
            return m_LineLimit;
        }

        set
        {
            m_LineLimit = value;
        }
    }

    /// <summary>
    /// Gets or sets a value that trailing space is measured.
    /// </summary>
    /// <value><c>true</c> if trailing space is measured; otherwise, <c>false</c>.</value>
    public bool MeasureTrailingSpace
    {
        get
        {
            return m_MeasureTrailingSpace;
        }

        set
        {
            m_MeasureTrailingSpace = value;
        }
    }
}
