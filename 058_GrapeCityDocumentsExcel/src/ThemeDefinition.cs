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
    /// The format scheme markup of a theme that names none (the code base holds no built-in style
    /// lists): the plainest the schema takes, three entries a list of solid fills and lines in the
    /// placeholder colour and of empty effect styles.
    /// </summary>
    public static string CreateDefaultIdentifier()
    {
      const string fill = "<a:solidFill><a:schemeClr val=\"phClr\"/></a:solidFill>";
      string Three(string entry) => entry + entry + entry;
      return "<a:fillStyleLst>" + Three(fill) + "</a:fillStyleLst><a:lnStyleLst>" + Three("<a:ln>" + fill + "</a:ln>")
        + "</a:lnStyleLst><a:effectStyleLst>" + Three("<a:effectStyle><a:effectLst/></a:effectStyle>")
        + "</a:effectStyleLst><a:bgFillStyleLst>" + Three(fill) + "</a:bgFillStyleLst>";
    }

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
