/*
 * Pairs a color from a ColorPalette with a display name and a settable description. The palette is
 * fixed at construction, and the color and name change only through SetColor. When no name is
 * given, it comes from the color itself: Color.Red gives "Red", while Color.FromArgb(255, 0, 0) is
 * not a named color and gives an empty name.
 */
using System.Drawing;

class PaletteColorEntry
{
    private ColorPalette _palette;
    private Color _color;
    private string _colorName;
    private string _description;

    internal PaletteColorEntry(ColorPalette palette, Color color)
    {
        _palette = palette;
        _color = color;
        if (color.IsNamedColor)
            _colorName = color.Name;
        else
            _colorName = string.Empty;
        _description = string.Empty;
    }
    internal PaletteColorEntry(ColorPalette palette, Color color, string colorName)
        : this(palette, color, colorName, string.Empty)
    {
    }
    internal PaletteColorEntry(ColorPalette palette, Color color, string colorName, string description)
    {
        _palette = palette;
        _color = color;
        _colorName = colorName;
        _description = description;
    }

    public ColorPalette Palette
    {
        get { return _palette; }
    }

    public Color Color
    {
        get { return _color; }
    }

    public string ColorName
    {
        get { return _colorName; }
    }

    public string Description
    {
        get { return _description; }
        set { _description = value; }
    }

    public void SetColor(Color color)
    {
        _color = color;
        if (color.IsNamedColor)
            _colorName = color.Name;
        else
            _colorName = string.Empty;
    }
    /// <summary>
    /// The name is stored as given, even if it differs from the color's own name.
    /// </summary>
    public void SetColor(Color color, string colorName)
    {
        _color = color;
        _colorName = colorName;
    }
}
