#nullable disable

namespace GrapeCity.Documents.Excel
{
  /// <summary>
  /// Represents a font in the theme font scheme.
  /// </summary>
  internal class ThemeFontImpl : IThemeFont
  {
    #region private
    string _fontName;
    string _panose;
    readonly FontLanguageIndex _fontLanguageIndex;
    ThemeFontsImpl? _themeFonts;
    #endregion

    public ThemeFontImpl(FontLanguageIndex index)
    {
      _fontLanguageIndex = index;
    }

    /// <summary>
    /// A font change reaches the theme through the chain font, font set, scheme, theme. A refresh
    /// happens only when the whole chain is attached.
    /// </summary>
    void FontChanged()
    {
      if (Owner!=null && Owner.Owner!=null && Owner.Owner.Owner!=null)
      {
        Owner.Owner.Owner.RefreshWorkbooks(false);
      }
    }

    internal string Typeface 
    {
      get { return _fontName; }
      set
      {
        EnsureWritable();
        _fontName = value;
        FontChanged();
      }
    }

    internal string Panose 
    {
      get { return _panose; }
      set
      {
        EnsureWritable();
        _panose = value;
        FontChanged();
      }
    }

    internal ThemeFontsImpl? Owner
    {
      get { return _themeFonts; }
      set
      {
        _themeFonts = value;
      }
    }

    internal void EnsureWritable()
    {
      if (Owner != null)
      {
        Owner.EnsureWritable();
      }
    }

    #region Public API

    /// <summary>
    /// Name of the font.
    /// </summary>
    
    public string Name
    {
      get { return Typeface; }
      set
      {
        EnsureWritable();
        _fontName = value;
        if (Owner != null && Owner.Owner != null)
        {
          ((ThemeFontsImpl)Owner.Owner.Major).supplementalFonts?.Clear();
          ((ThemeFontsImpl)Owner.Owner.Minor).supplementalFonts?.Clear();
        }
        // Setting Name clears the panose and the supplemental fonts of both the major and minor
        // sets, so a renamed font keeps no stale data. The supplemental fonts are cleared only when
        // the font is attached to a font set that belongs to a scheme.
        _panose = string.Empty;
        FontChanged();
      }
    }

    /// <summary>
    /// The font language property that this font applies to.
    /// </summary>
    
    public FontLanguageIndex FontLanguageIndex { get { return _fontLanguageIndex; } }

    #endregion

    #region Internal APIs

    public IThemeFont Clone()
    {
      // The clone has no owner, so these property setters neither check for a built-in theme nor
      // refresh workbooks.
      return new ThemeFontImpl(_fontLanguageIndex){ Typeface=Typeface, Panose=Panose };
    }
    #endregion
  }
}
