namespace GrapeCity.Documents.Excel
{
  /// <summary>
  /// The workbook's theme part as it is read and written (xl/theme/theme1.xml or the JSON theme):
  /// its colour, font and format schemes, the raw object defaults, the extension list and the
  /// parts the theme links to.
  /// </summary>
  internal class ThemeDefinition
  {
    public string Name;

    /// <summary>The objectDefaults element's inner markup, kept as read.</summary>
    public string ObjectDefaults;

    public ThemeExtensionList Extensions;

    public ColorScheme2 ColorScheme = new ColorScheme2();

    public FontScheme FontScheme = new FontScheme();

    public ThemeElementSet FormatScheme;

    public bool IsBuiltIn;

    /// <summary>Set when both font sets carry script fonts.</summary>
    public bool HasScriptFonts;

    /// <summary>The parts the theme links to (images), by relationship; null when it has none.</summary>
    public PartBlobMap Parts;

    /// <summary>
    /// The format scheme markup of a theme that names none: empty, as the code base holds no
    /// built-in style lists.
    /// </summary>
    public static string CreateDefaultIdentifier() => string.Empty;

    /// <summary>
    /// Returns a copy of this theme whose colour scheme is its own, so the copy's colours can be
    /// rearranged without touching this theme.
    /// </summary>
    public ThemeDefinition MakeThemeColorPattern()
    {
      var copy = (ThemeDefinition)MemberwiseClone();
      copy.ColorScheme = ColorScheme?.Clone();
      return copy;
    }
  }
}
