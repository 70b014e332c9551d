#nullable disable

namespace GrapeCity.Documents.Excel
{
  /// <summary>
  /// Represents the font scheme object for a document theme.
  /// </summary>
  internal class ThemeFontSchemeImpl : IThemeFontScheme
  {
    #region public API

    IThemeFonts _major = new ThemeFontsImpl();
    IThemeFonts _minor = new ThemeFontsImpl();
    string _name;
    Theme _theme;

    public ThemeFontSchemeImpl()
    {
    }

    /// <summary>
    /// Name of the theme font scheme.
    /// </summary>

    
    public string SchemeName 
    {
      get { return _name; }
      set
      {
        EnsureWritable();
        _name = value;
        if(Owner!=null)
        {
          Owner.RefreshWorkbooks(false);
        }
      }
    }

    /// <summary>
    /// Major font of the theme font scheme.
    /// </summary>
    
    public IThemeFonts Major
    {
      get
      {
        return _major;
      }

      // The new set is adopted by this scheme, so its font edits can reach the theme.
      internal set
      {
        EnsureWritable();
        _major = value;
        ((ThemeFontsImpl)_major).Owner = this;
        if(Owner!=null)
        {
          Owner.RefreshWorkbooks(false);
        }
      }
    }

    /// <summary>
    /// Minor font of the theme font scheme.
    /// </summary>
    public IThemeFonts Minor
    {
      get
      {
        return _minor;
      }
      internal set
      {
        EnsureWritable();
        _minor = value;
        ((ThemeFontsImpl)_minor).Owner = this;
        if(Owner!=null)
        {
          Owner.RefreshWorkbooks(false);
        }
      }
    }

    #endregion

    #region internal members

    public IThemeFontScheme Clone()
    {
      // The major and minor sets are cloned, and each clone is then adopted by the new scheme
      // through the setters.
      return new ThemeFontSchemeImpl() { SchemeName=SchemeName, Major = ((ThemeFontsImpl)Major).Clone(), Minor = ((ThemeFontsImpl)Minor).Clone() };
    }

    internal Theme? Owner { get { return _theme; } set { _theme = value; } }

    internal void EnsureWritable()
    {
      if (Owner!=null)
      {
        Owner.ThrowIfBuiltIn();
      }
    }

    #endregion
  }
}
