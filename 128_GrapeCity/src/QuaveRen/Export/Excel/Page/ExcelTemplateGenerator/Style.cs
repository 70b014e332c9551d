/*
 * A snapshot of cell formatting used to move styles between the export model and SharpCells
 * ranges. Font, colors, borders, number format and wrap mode are read-only. Changing one goes
 * through a Set method that returns a new Style with a cloned or newly built Borders, so the copy
 * does not share the source's Borders. HAlign, VAlign, IndentLevel and Angle are plain mutable
 * properties instead.
 */
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.SharpCells;

namespace GrapeCity.QuaveRen.Export.Excel.Page.ExcelTemplateGenerator
{
  internal sealed class Style
  {
    public const string GeneralNumberFormat = "General";
    private readonly System.Drawing.Font _font;
    private readonly System.Drawing.Color _fontColor;
    private readonly System.Drawing.Color _backgroundColor;
    private readonly Borders _borders;
    private readonly string _numberFormat;
    private WrapMode _wrapMode = WrapMode.WordWrap;
    private HAlign _hAlign;
    private VAlign _vAlign;
    private int? _indentLevel;
    private int? _angle;

    public Style(System.Drawing.Font font, System.Drawing.Color fontColor, System.Drawing.Color backgroundColor, Borders borders, string numberFormat, WrapMode wrapMode)
    {
      _font = font;
      _fontColor = fontColor;
      _backgroundColor = backgroundColor;
      _borders = borders;
      _numberFormat = numberFormat;
      _wrapMode = wrapMode;
    }

    /// <summary>
    /// The Set methods pass on only the six constructor values. The returned Style therefore has
    /// default alignment and null indent and angle; only Clone carries those four over.
    /// </summary>
    public Style SetFont(System.Drawing.Font font)
    {
      return new Style(font, _fontColor, _backgroundColor, (Borders)_borders.Clone(), _numberFormat, _wrapMode);
    }

    public Style SetFontColor(System.Drawing.Color fontColor)
    {
      return new Style(_font, fontColor, _backgroundColor, (Borders)_borders.Clone(), _numberFormat, _wrapMode);
    }

    public Style SetBackgroundColor(System.Drawing.Color backgroundColor)
    {
      return new Style(_font, _fontColor, backgroundColor, (Borders)_borders.Clone(), _numberFormat, _wrapMode);
    }

    /// <summary>
    /// Borders.SetBorder already returns a new, cloned collection, so no extra Clone is needed
    /// here.
    /// </summary>
    public Style SetBorder(BorderIndex index, Border border)
    {
      var borders = _borders.SetBorder(index, border);
      return new Style(_font, _fontColor, _backgroundColor, borders, _numberFormat, _wrapMode);
    }

    public Style SetNumberFormat(string numberFormat)
    {
      return new Style(_font, _fontColor, _backgroundColor, (Borders)_borders.Clone(), numberFormat, _wrapMode);
    }

    public Border GetBorder(BorderIndex index)
    {
      return _borders[index];
    }

    /// <summary>
    /// A new instance is built on each access, so a caller may set alignment on the result without
    /// affecting anyone else. It holds 10-point generic sans serif, black on white, transparent
    /// borders, General format and word wrap.
    /// </summary>
    public static Style DefaultStyle
    {
      get { return new Style(new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 10), System.Drawing.Color.Black, System.Drawing.Color.White, new Borders(), GeneralNumberFormat, WrapMode.WordWrap); }
    }

    public WrapMode WrapMode
    {
      get { return _wrapMode; }
    }

    public System.Drawing.Font Font
    {
      get { return _font; }
    }

    public System.Drawing.Color FontColor
    {
      get { return _fontColor; }
    }

    public System.Drawing.Color BackgroundColor
    {
      get { return _backgroundColor; }
    }

    public Borders Borders
    {
      get { return _borders; }
    }

    public string NumberFormat
    {
      get { return _numberFormat; }
    }

    public HAlign HAlign
    {
      get { return _hAlign; }
      set { _hAlign = value; }
    }

    public VAlign VAlign
    {
      get { return _vAlign; }
      set { _vAlign = value; }
    }
    public int? IndentLevel
    {
      get { return _indentLevel; }
      set { _indentLevel = value; }
    }
    public int? Angle
    {
      get { return _angle; }
      set { _angle = value; }
    }
    /// <summary>
    /// This is the only copy that keeps all ten values. The Borders collection is deep-cloned,
    /// while the Font object is shared by reference.
    /// </summary>
    public object Clone()
    {
      return new Style(_font, _fontColor, _backgroundColor, (Borders)_borders.Clone(), _numberFormat, _wrapMode)
        {
          HAlign = HAlign,
          VAlign = VAlign,
          IndentLevel = IndentLevel,
          Angle = Angle
        };
    }
  }
}
