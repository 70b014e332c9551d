/*
 * Holds one font set of a theme font scheme: a Latin, an East Asian and a complex-script font,
 * plus an optional list of supplemental script fonts. Each font's Owner points back here and this
 * object's Owner points to the scheme, so built-in checks and workbook refreshes pass from font to
 * set to scheme to theme.
 */
#nullable disable
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
  internal class ThemeFontsImpl : IThemeFonts
  {
    #region private

    /// <summary>
    /// Null means no supplemental fonts; renaming a font through ThemeFontImpl.Name clears this
    /// list in both the major and the minor set.
    /// </summary>
    internal List<ScriptFont> supplementalFonts;
    ThemeFontSchemeImpl _fontScheme;

    internal ThemeFontSchemeImpl Owner { get { return _fontScheme; } set { _fontScheme = value; } }

    internal void EnsureWritable()
    {
      if(Owner!=null)
      {
        Owner.EnsureWritable();
      }
    }

    #endregion

    #region Change Event API
    
    ThemeFontImpl _latinFont = new ThemeFontImpl(FontLanguageIndex.Latin);
    ThemeFontImpl _eastAsianFont = new ThemeFontImpl(FontLanguageIndex.EastAsian);
    ThemeFontImpl _complexScriptFont = new ThemeFontImpl(FontLanguageIndex.ComplexScript);

    public ThemeFontsImpl()
    {
      _latinFont.Owner = this;
      _eastAsianFont.Owner = this;
      _complexScriptFont.Owner = this;
    }
    #endregion

    #region public API

    /// <summary>
    /// The font object corresponding to the fontLanguage index
    /// </summary>
    
    public IThemeFont this[FontLanguageIndex index]
    {
      get
      {
        switch (index)
        {
          case FontLanguageIndex.Latin:
            return _latinFont;

          case FontLanguageIndex.EastAsian:
            return _eastAsianFont;

          case FontLanguageIndex.ComplexScript:
            return _complexScriptFont;

          default:
            // Only the three language indexes are valid; any other value throws
            // IndexOutOfRangeException, in the setter too.
            throw (new IndexOutOfRangeException());
        }
      }
      set
      {
        EnsureWritable();
        switch (index)
        {
          case FontLanguageIndex.Latin:
            // The cast requires a ThemeFontImpl, and the replacement is re-parented here so that
            // its later edits reach this set's scheme and theme.
            _latinFont = (ThemeFontImpl)value;
            _latinFont.Owner = this;
            ThemeFontSchemeChanged();
            return;

          case FontLanguageIndex.EastAsian:
            _eastAsianFont = (ThemeFontImpl)value;
            _eastAsianFont.Owner = this;
            ThemeFontSchemeChanged();
            return;

          case FontLanguageIndex.ComplexScript:
            _complexScriptFont = (ThemeFontImpl)value;
            _complexScriptFont.Owner = this;
            ThemeFontSchemeChanged();
            return;

          default:
            throw (new IndexOutOfRangeException());
        }
      }
    }

    /// <summary>
    /// The count of the supported fonts.
    /// </summary>
    
    public int Count
    {
      get { return 3; }
    }
    #endregion

    #region internal APIs

    void ThemeFontSchemeChanged()
    {
      if(Owner!=null && Owner.Owner!=null)
      {
        Owner.Owner.RefreshWorkbooks(false);
      }
    }

    public IThemeFonts Clone()
    {
      // The copy has no Owner, so the indexer setter below neither checks for a built-in theme nor
      // refreshes any workbook.
      var newThemeFonts = new ThemeFontsImpl();

      newThemeFonts[FontLanguageIndex.Latin] = _latinFont.Clone();
      newThemeFonts[FontLanguageIndex.EastAsian] = _eastAsianFont.Clone();
      newThemeFonts[FontLanguageIndex.ComplexScript] = _complexScriptFont.Clone();

      // A null list stays null and an empty list stays empty, and each entry is cloned rather than
      // shared.
      if (supplementalFonts!=null)
      {
        newThemeFonts.supplementalFonts = new List<ScriptFont>();
        foreach (var item in supplementalFonts)
        {
          newThemeFonts.supplementalFonts.Add(item.Clone());
        }
      }

      return newThemeFonts;
    }
    #endregion
  }
}
