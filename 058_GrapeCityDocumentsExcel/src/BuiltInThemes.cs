using System;
using System.Collections.Generic;
using System.Text;

namespace GrapeCity.Documents.Excel
{
  /// <summary>
  /// The workbook's theme colour provider (WorkbookStyleManager.ThemeStyles) and the catalogue of
  /// built-in themes. Written from its callers: the code base holds the data of no built-in theme,
  /// so only the default Office theme (the colour and font schemes of a new xlsx package's
  /// theme1.xml) is defined; the other names are listed, and asking for their definition throws.
  /// </summary>
  internal class BuiltInThemes : IThemeColorProvider
  {
    /// <summary>The display names of the built-in themes, by theme.</summary>
    internal static readonly Dictionary<ThemeName, string> cj_ = CreateNames();

    private InvariantFormats culture;

    public BuiltInThemes(InvariantFormats culture)
    {
      this.culture = culture;
    }

    /// <summary>Gets or sets the workbook's theme.</summary>
    public ThemeDefinition ThemeSettings { get; set; }

    /// <summary>Gets the culture the theme fonts are picked for.</summary>
    public InvariantFormats Culture => culture;

    public Color2 GetThemeColor(ThemeColor color, double tint)
    {
      return ThemeSettings.ColorScheme.GetTintedColor(color, tint);
    }

    public void ApplyCulture(InvariantFormats culture)
    {
      this.culture = culture;
    }

    /// <summary>Returns a new copy of a built-in theme's definition.</summary>
    internal static ThemeDefinition f(ThemeName name)
    {
      if (name != ThemeName.OfficeTheme)
        throw new NotSupportedException("The data of the built-in theme '" + cj_[name] + "' is not in this build.");
      return CreateOfficeTheme();
    }

    internal static ThemeDefinition GetBuiltInTheme(ThemeName name) => f(name);

    /// <summary>
    /// Finds a built-in theme by its display name (case-insensitive); null when no built-in theme
    /// has that name.
    /// </summary>
    internal static ThemeDefinition e(string name)
    {
      if (name == null) return null;
      foreach (var pair in cj_)
      {
        if (pair.Value.Equals(name.Trim(), StringComparison.OrdinalIgnoreCase))
          return f(pair.Key);
      }
      return null;
    }

    private static Dictionary<ThemeName, string> CreateNames()
    {
      var names = new Dictionary<ThemeName, string>();
      foreach (ThemeName value in Enum.GetValues(typeof(ThemeName)))
      {
        // "IonBoardroom" is shown as "Ion Boardroom", "OfficeTheme" as "Office Theme".
        string id = value.ToString();
        var text = new StringBuilder();
        for (int i = 0; i < id.Length; i++)
        {
          if (i > 0 && char.IsUpper(id[i]) && char.IsLower(id[i - 1]))
            text.Append(' ');
          text.Append(id[i]);
        }
        names[value] = text.ToString();
      }
      return names;
    }

    private static ThemeDefinition CreateOfficeTheme()
    {
      var theme = new ThemeDefinition { Name = "Office Theme", IsBuiltIn = true };
      theme.ColorScheme.Name = "Office";
      int[] rgb = { 0xFFFFFF, 0x000000, 0xE7E6E6, 0x44546A, 0x4472C4, 0xED7D31, 0xA5A5A5, 0xFFC000, 0x5B9BD5, 0x70AD47, 0x0563C1, 0x954F72 };
      for (int i = 0; i < rgb.Length; i++)
        theme.ColorScheme[(ThemeColor)i] = Color2.b(unchecked((int)0xFF000000) | rgb[i]);
      theme.FontScheme.Name = "Office";
      theme.FontScheme.MajorFont = new FontSet();
      theme.FontScheme.MajorFont.Latin.Typeface = "Calibri Light";
      theme.FontScheme.MinorFont = new FontSet();
      theme.FontScheme.MinorFont.Latin.Typeface = "Calibri";
      theme.Extensions = new ThemeExtensionList();
      var family = new ThemeExtension();
      family.Relation.RelationId = theme.Name;
      family.Relation.ThemeName = "{62F939B6-93AF-4DB8-9C6B-D6C7DFDC589F}";
      family.Relation.Version = "{4A3C46E8-61CC-4603-A589-7422A47A8E4A}";
      theme.Extensions.Extensions.Add(family);
      return theme;
    }
  }
}
