/*
 * Converts between ThemeDefinition data and live Theme objects. FromDefinition builds a new theme
 * and ApplyDefinition fills a given one with the same steps, while ToDefinition converts back
 * through three private helpers for colors and fonts. Format scheme, extension list and
 * supplemental fonts are stored as Clone() results, not as the definition's own objects. Both
 * builders assign IsBuiltIn last, because every scheme setter refuses a built-in theme.
 */
using System;
using System.Collections.Generic;

#nullable disable
namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Themes helper class for discovering and manipulating document themes.
    /// </summary>
    public partial class Themes
    {

    internal static ITheme FromDefinition(ThemeDefinition themeSupplement)
    {
      // The internal constructor is used so that built-in names pass without the public name
      // check.
      var themeObj = new Theme(themeSupplement.Name);
       
      //Create ThemeColorScheme
      ThemeColorSchemeImpl colorScheme = new ThemeColorSchemeImpl();
      // The color scheme has no Owner yet, so this rename and the color writes below neither check
      // for a built-in theme nor refresh workbooks. Attaching the scheme once at the end triggers
      // a single refresh.
      colorScheme.SchemeName = themeSupplement.ColorScheme.Name;

      // Entry i of the definition's colors is written to the scheme color whose ThemeColor value
      // is i, so the array order must follow the ThemeColor enum.
      for (int i = 0; i < themeSupplement.ColorScheme.colors.Length; i++)
      {
        var color = themeSupplement.ColorScheme.colors[i];

        if (color.fj)
        {
          colorScheme[(ThemeColor)i].RGB = (System.Drawing.Color)Color2.b(color.ToArgb());
        }
        else
        {
          colorScheme[(ThemeColor)i].RGB = (System.Drawing.Color)Color2.b(color.fl);
        }

      }

      // Assigning the scheme sets its Owner to this theme, so later color edits reach the theme's
      // workbooks.
      themeObj.ThemeColorScheme = colorScheme;

      //Create ThemeFontScheme
      themeObj.ThemeFontScheme = new ThemeFontSchemeImpl();
      ((ThemeFontSchemeImpl)themeObj.ThemeFontScheme).SchemeName = themeSupplement.FontScheme.Name;

      // minorFonts is filled from the definition's MajorFont and installed as Major; majorFonts
      // below is filled from MinorFont and installed as Minor.
      ThemeFontsImpl minorFonts = new ThemeFontsImpl();

      // Latin is replaced with a fresh font, while East Asian and complex-script reuse the fonts
      // created by the ThemeFontsImpl constructor.
      minorFonts[FontLanguageIndex.Latin] = new ThemeFontImpl(FontLanguageIndex.Latin);
      ((ThemeFontImpl)minorFonts[FontLanguageIndex.Latin]).Typeface = themeSupplement.FontScheme.MajorFont.Latin.Typeface;
      ((ThemeFontImpl)minorFonts[FontLanguageIndex.Latin]).Panose = themeSupplement.FontScheme.MajorFont.Latin.Panose;

      ((ThemeFontImpl)minorFonts[FontLanguageIndex.EastAsian]).Typeface = themeSupplement.FontScheme.MajorFont.EastAsian.Typeface;
      ((ThemeFontImpl)minorFonts[FontLanguageIndex.EastAsian]).Panose = themeSupplement.FontScheme.MajorFont.EastAsian.Panose;

      ((ThemeFontImpl)minorFonts[FontLanguageIndex.ComplexScript]).Typeface = themeSupplement.FontScheme.MajorFont.ComplexScript.Typeface;
      ((ThemeFontImpl)minorFonts[FontLanguageIndex.ComplexScript]).Panose = themeSupplement.FontScheme.MajorFont.ComplexScript.Panose;

      ((ThemeFontSchemeImpl)themeObj.ThemeFontScheme).Major = minorFonts;

      // Supplements are added after the set is installed as Major, which still works because the
      // scheme holds this same object; a null Supplements leaves the list null.
      if (themeSupplement.FontScheme.MajorFont.Supplements!=null)
      {
        minorFonts.supplementalFonts = new List<ScriptFont>();
        for (int i = 0; i < themeSupplement.FontScheme.MajorFont.Supplements.Count; i++)
        {
          minorFonts.supplementalFonts.Add(themeSupplement.FontScheme.MajorFont.Supplements[i].Clone());
        }
      }

      ThemeFontsImpl majorFonts = new ThemeFontsImpl();
      majorFonts[FontLanguageIndex.Latin] = new ThemeFontImpl(FontLanguageIndex.Latin);
      ((ThemeFontImpl)majorFonts[FontLanguageIndex.Latin]).Typeface = themeSupplement.FontScheme.MinorFont.Latin.Typeface;
      ((ThemeFontImpl)majorFonts[FontLanguageIndex.Latin]).Panose = themeSupplement.FontScheme.MinorFont.Latin.Panose;

      ((ThemeFontImpl)majorFonts[FontLanguageIndex.EastAsian]).Typeface = themeSupplement.FontScheme.MinorFont.EastAsian.Typeface;
      ((ThemeFontImpl)majorFonts[FontLanguageIndex.EastAsian]).Panose = themeSupplement.FontScheme.MinorFont.EastAsian.Panose;

      ((ThemeFontImpl)majorFonts[FontLanguageIndex.ComplexScript]).Typeface = themeSupplement.FontScheme.MinorFont.ComplexScript.Typeface;
      ((ThemeFontImpl)majorFonts[FontLanguageIndex.ComplexScript]).Panose = themeSupplement.FontScheme.MinorFont.ComplexScript.Panose;

      if (themeSupplement.FontScheme.MinorFont.Supplements!=null)
      {
        majorFonts.supplementalFonts = new List<ScriptFont>();
        for (int i = 0; i < themeSupplement.FontScheme.MinorFont.Supplements.Count; i++)
        {
          majorFonts.supplementalFonts.Add(themeSupplement.FontScheme.MinorFont.Supplements[i].Clone());
        }
      }
      ((ThemeFontSchemeImpl)themeObj.ThemeFontScheme).Minor = majorFonts;

      // Extension and usages are assigned directly, with no built-in check and no refresh.
      themeObj.Extension = themeSupplement.FormatScheme.Clone();

      themeObj.usages = themeSupplement.Extensions.Clone();

      // Set last: if the definition is built-in and this ran earlier, the scheme setters above
      // would throw NotSupportedException.
      themeObj.IsBuiltIn = themeSupplement.IsBuiltIn;
      return themeObj;
    }

      /// <summary>
      /// Applies the same steps as FromDefinition to an existing theme. In the shown code, the
      /// public Theme constructor calls it on itself and then clears IsBuiltIn and renames.
      /// </summary>
      internal static void ApplyDefinition(Theme themeObj, ThemeDefinition themeSupplement)
      {
          // The Name setter runs first, while the theme is still writable, and it also renames any
          // schemes already attached.
          themeObj.Name = themeSupplement.Name;

          //Create ThemeColorScheme
          ThemeColorSchemeImpl colorScheme = new ThemeColorSchemeImpl();
          colorScheme.SchemeName = themeSupplement.ColorScheme.Name;

          for (int i = 0; i < themeSupplement.ColorScheme.colors.Length; i++)
          {
              var color = themeSupplement.ColorScheme.colors[i];

              if (color.fj)
              {
                  colorScheme[(ThemeColor)i].RGB = (System.Drawing.Color)Color2.b(color.ToArgb());
              }
              else
              {
                  colorScheme[(ThemeColor)i].RGB = (System.Drawing.Color)Color2.b(color.fl);
              }

          }

          // Each scheme assignment here calls RefreshWorkbooks on this theme, which writes the
          // theme into every registered workbook that is still alive.
          themeObj.ThemeColorScheme = colorScheme;

          //Create ThemeFontScheme
          themeObj.ThemeFontScheme = new ThemeFontSchemeImpl();
          ((ThemeFontSchemeImpl)themeObj.ThemeFontScheme).SchemeName = themeSupplement.FontScheme.Name;

          ThemeFontsImpl minorFonts = new ThemeFontsImpl();

          minorFonts[FontLanguageIndex.Latin] = new ThemeFontImpl(FontLanguageIndex.Latin);
          ((ThemeFontImpl)minorFonts[FontLanguageIndex.Latin]).Typeface = themeSupplement.FontScheme.MajorFont.Latin.Typeface;
          ((ThemeFontImpl)minorFonts[FontLanguageIndex.Latin]).Panose = themeSupplement.FontScheme.MajorFont.Latin.Panose;

          ((ThemeFontImpl)minorFonts[FontLanguageIndex.EastAsian]).Typeface = themeSupplement.FontScheme.MajorFont.EastAsian.Typeface;
          ((ThemeFontImpl)minorFonts[FontLanguageIndex.EastAsian]).Panose = themeSupplement.FontScheme.MajorFont.EastAsian.Panose;

          ((ThemeFontImpl)minorFonts[FontLanguageIndex.ComplexScript]).Typeface = themeSupplement.FontScheme.MajorFont.ComplexScript.Typeface;
          ((ThemeFontImpl)minorFonts[FontLanguageIndex.ComplexScript]).Panose = themeSupplement.FontScheme.MajorFont.ComplexScript.Panose;

          ((ThemeFontSchemeImpl)themeObj.ThemeFontScheme).Major = minorFonts;

          if (themeSupplement.FontScheme.MajorFont.Supplements != null)
          {
              minorFonts.supplementalFonts = new List<ScriptFont>();
              for (int i = 0; i < themeSupplement.FontScheme.MajorFont.Supplements.Count; i++)
              {
                  minorFonts.supplementalFonts.Add(themeSupplement.FontScheme.MajorFont.Supplements[i].Clone());
              }
          }

          // As in FromDefinition, the definition's MinorFont fills majorFonts, which is installed
          // as Minor.
          ThemeFontsImpl majorFonts = new ThemeFontsImpl();
          majorFonts[FontLanguageIndex.Latin] = new ThemeFontImpl(FontLanguageIndex.Latin);
          ((ThemeFontImpl)majorFonts[FontLanguageIndex.Latin]).Typeface = themeSupplement.FontScheme.MinorFont.Latin.Typeface;
          ((ThemeFontImpl)majorFonts[FontLanguageIndex.Latin]).Panose = themeSupplement.FontScheme.MinorFont.Latin.Panose;

          ((ThemeFontImpl)majorFonts[FontLanguageIndex.EastAsian]).Typeface = themeSupplement.FontScheme.MinorFont.EastAsian.Typeface;
          ((ThemeFontImpl)majorFonts[FontLanguageIndex.EastAsian]).Panose = themeSupplement.FontScheme.MinorFont.EastAsian.Panose;

          ((ThemeFontImpl)majorFonts[FontLanguageIndex.ComplexScript]).Typeface = themeSupplement.FontScheme.MinorFont.ComplexScript.Typeface;
          ((ThemeFontImpl)majorFonts[FontLanguageIndex.ComplexScript]).Panose = themeSupplement.FontScheme.MinorFont.ComplexScript.Panose;

          if (themeSupplement.FontScheme.MinorFont.Supplements != null)
          {
              majorFonts.supplementalFonts = new List<ScriptFont>();
              for (int i = 0; i < themeSupplement.FontScheme.MinorFont.Supplements.Count; i++)
              {
                  majorFonts.supplementalFonts.Add(themeSupplement.FontScheme.MinorFont.Supplements[i].Clone());
              }
          }
          ((ThemeFontSchemeImpl)themeObj.ThemeFontScheme).Minor = majorFonts;

          themeObj.Extension = themeSupplement.FormatScheme.Clone();

          themeObj.usages = themeSupplement.Extensions.Clone();

          themeObj.IsBuiltIn = themeSupplement.IsBuiltIn;
      }


      /// <summary>
      /// Requires a Theme instance with a non-null Extension, since both are used through casts and
      /// Clone calls. IsBuiltIn is not carried into the definition.
      /// </summary>
      internal static ThemeDefinition ToDefinition(ITheme theme)
        {
          var themeSupplement = new ThemeDefinition { Name = theme.Name };

          //Create ColorScheme2 Object
          var colorScheme = new ColorScheme2();
          PopulateThemeColorScheme(colorScheme, theme.ThemeColorScheme);
          themeSupplement.ColorScheme = colorScheme;

          //Create FontScheme Object
          var fontScheme = new FontScheme();
          PopulateThemeFontScheme(fontScheme, theme.ThemeFontScheme);
          themeSupplement.FontScheme = fontScheme;

          themeSupplement.FormatScheme = ((Theme)theme).Extension.Clone();
          themeSupplement.Extensions = ((Theme)theme).usages.Clone();
          return themeSupplement;
        }

        /// <summary>
        /// The loop runs to the definition's own Count and reads each scheme color by the same
        /// ThemeColor value, the reverse of the color loop in FromDefinition.
        /// </summary>
        private static void PopulateThemeColorScheme(ColorScheme2 themeSupplement, IThemeColorScheme colorScheme)
        {
          themeSupplement.Name = ((ThemeColorSchemeImpl)colorScheme).SchemeName;

          for (int i = 0; i < themeSupplement.Count; i++)
          {
             themeSupplement[(ThemeColor)i] = (Color2)colorScheme[(ThemeColor)i].RGB;
          }
        }

    
        /// <summary>
        /// Major and minor each get a new FontSet, so the returned definition holds its own font
        /// entries rather than the theme's objects.
        /// </summary>
        private static void PopulateThemeFontScheme(FontScheme themeSupplement, IThemeFontScheme fontScheme)
        {
          themeSupplement.Name = ((ThemeFontSchemeImpl)fontScheme).SchemeName;

          themeSupplement.MajorFont = new FontSet();
          InitializeThemeFonts(themeSupplement.MajorFont, fontScheme.Major);
          
          themeSupplement.MinorFont = new FontSet();
          InitializeThemeFonts(themeSupplement.MinorFont, fontScheme.Minor);
        }

        
        /// <summary>
        /// Each language gets a new FontEntry with the font's Typeface and Panose, using the only
        /// three indexes ThemeFontsImpl accepts.
        /// </summary>
        private static void InitializeThemeFonts(FontSet themeSupplement, IThemeFonts themeFonts)
        {
          themeSupplement.Latin = new FontEntry { Typeface = ((ThemeFontImpl)themeFonts[FontLanguageIndex.Latin]).Typeface, Panose = ((ThemeFontImpl)themeFonts[FontLanguageIndex.Latin]).Panose };

          themeSupplement.EastAsian = new FontEntry { Typeface = ((ThemeFontImpl)themeFonts[FontLanguageIndex.EastAsian]).Typeface, Panose = ((ThemeFontImpl)themeFonts[FontLanguageIndex.EastAsian]).Panose };

          themeSupplement.ComplexScript = new FontEntry { Typeface = ((ThemeFontImpl)themeFonts[FontLanguageIndex.ComplexScript]).Typeface, Panose = ((ThemeFontImpl)themeFonts[FontLanguageIndex.ComplexScript]).Panose };

          // Supplements stay null when the set has none, and otherwise the entries are cloned one
          // by one.
          if(((ThemeFontsImpl)themeFonts).supplementalFonts!=null)
          {
            themeSupplement.Supplements = new List<ScriptFont>();
            foreach (var item in ((ThemeFontsImpl)themeFonts).supplementalFonts)
            {
              themeSupplement.Supplements.Add(item.Clone());
            }
          }
        }
      }
}
