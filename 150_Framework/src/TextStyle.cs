/*
 * Mutable value type holding text drawing settings: bold, italic, visibility, effect,
 * hotkey-prefix mode, wrapping, a TextPainter format, and selectable, shadowed and rotated flags,
 * each behind a plain get/set property. Being a struct, it is copied on assignment, so setting a
 * property on a copy leaves the original unchanged.
 */
using GrapeCity.Framework.Drawing.Renders;

internal struct TextStyle
{
    private bool bold;

    private bool visible;

    private TextEffect effect;

    private bool italic;

    private bool notWrapped;

    private System.Drawing.Text.HotkeyPrefix hotkeyPrefix;

    private TextPainter format;

    private bool selectable;

    private bool shadowed;

    private bool rotated;

    /// <summary>
    /// The zero-initialized struct: Visible, Bold and the other flags are false and HotkeyPrefix is
    /// None, while Wrapped still reads true.
    /// </summary>
    public static TextStyle Default => default(TextStyle);

    public bool Visible
    {
        get
        {
            return visible;
        }

        set
        {
            visible = value;
        }
    }

    public bool Bold
    {
        get
        {
            return bold;
        }

        set
        {
            bold = value;
        }
    }

    public System.Drawing.Text.HotkeyPrefix HotkeyPrefix
    {
        get
        {
            return hotkeyPrefix;
        }

        set
        {
            hotkeyPrefix = value;
        }
    }

    public bool Italic
    {
        get
        {
            return italic;
        }

        set
        {
            italic = value;
        }
    }

    public TextEffect Effect
    {
        get
        {
            return effect;
        }

        set
        {
            effect = value;
        }
    }

    /// <summary>
    /// Kept inverted in notWrapped so that a zeroed struct, including Default, reports wrapping on
    /// while every other bool property starts false.
    /// </summary>
    public bool Wrapped
    {
        get
        {
            return !notWrapped;
        }

        set
        {
            notWrapped = !value;
        }
    }

    public TextPainter Format
    {
        get
        {
            return format;
        }

        set
        {
            format = value;
        }
    }

    public bool Selectable
    {
        get
        {
            return selectable;
        }

        set
        {
            selectable = value;
        }
    }

    public bool Shadowed
    {
        get
        {
            return shadowed;
        }

        set
        {
            shadowed = value;
        }
    }

    public bool Rotated
    {
        get
        {
            return rotated;
        }

        set
        {
            rotated = value;
        }
    }
}
