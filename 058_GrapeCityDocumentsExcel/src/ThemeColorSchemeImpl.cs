#nullable disable
using System;

namespace GrapeCity.Documents.Excel
{
  internal class ThemeColorSchemeImpl : IThemeColorScheme
  {
    #region private

    /// <summary>
    /// The scheme has a fixed number of slots. Each ThemeColor value other than None is used
    /// directly as an array index, so those values must stay within 0 to 11.
    /// </summary>
    const int ColorCount = 12;
    Theme _theme;
    ThemeColorImpl[] _colors = new ThemeColorImpl[ColorCount];

    #endregion

    public ThemeColorSchemeImpl()
    {
      // Every slot gets its own color object linked back to this scheme, so that edits can reach
      // the owning theme.
      foreach (ThemeColor index in Enum.GetValues(typeof(ThemeColor)))
      {
        if (index != ThemeColor.None)
        {
          var color = new ThemeColorImpl(index);
          color.Scheme = this;
          _colors[(int)index] = color;
        }
      }
    }

    #region public API

    /// <summary>
    /// The color with the specified index.
    /// </summary>
    public IThemeColor this[ThemeColor index]
    {
      get { return GetColor(index); }
    }

    /// <summary>
    /// Number of colors in the color scheme.
    /// </summary>        
    public int Count { get { return ColorCount; } }

    string _name;

    /// <summary>
    /// Name of the theme color scheme.
    /// </summary>    
    
    public string SchemeName
    {
      get { return _name; }
      set { 
        EnsureWritable();
        _name = value;
        if(Owner!=null)
        {
          // A rename passes true here, so the workbooks are rewritten without running
          // ApplyThemeChanges.
          Owner.RefreshWorkbooks(true);
        }
      }
    }

    #endregion

    #region internal functions

    /// <summary>
    /// Clone fills all 12 slots, so it assumes the constructor has left none of them null.
    /// </summary>
    public IThemeColorScheme Clone()
    {
      var colorScheme = new ThemeColorSchemeImpl();
      colorScheme.SchemeName = SchemeName;
      colorScheme._colors = new ThemeColorImpl[ColorCount];
      for (int i = 0; i < ColorCount; i++)
      {
        colorScheme._colors[i] = _colors[i].Clone();
        colorScheme._colors[i].Scheme = colorScheme;
      }

      return colorScheme;
    }

    /// <summary>
    /// The theme that this color scheme belongs to.
    /// </summary>
    internal Theme? Owner { get { return _theme; } set { _theme = value; } }

    /// <summary>
    /// throws not-supported exception, if the theme object is a built-in theme.
    /// </summary>
    internal void EnsureWritable()
    {
      if(Owner!=null)
      {
        Owner.ThrowIfBuiltIn();
      }
    }

    /// <summary>
    /// This is a linear search by index, and it returns null when no slot carries that index.
    /// </summary>
    ThemeColorImpl GetColor(ThemeColor index)
    {
      foreach (ThemeColorImpl color in _colors)
      {
        if (color.ThemeColorSchemeIndex == index)
        {
          return color;
        }
      }
      return null;
    }

    #endregion
  }
}
