#nullable disable
namespace GrapeCity.Documents.Excel
{
  /// <summary>
  /// Represents a color in a theme color scheme.
  /// </summary>
  internal class ThemeColorImpl : IThemeColor
  {
    #region private
    /// <summary>
    /// ColorValue defaults to the zero Color2 until one is assigned.
    /// </summary>
    Color2 _color;
    readonly ThemeColor _colorIndex;
    ThemeColorSchemeImpl? _scheme;
    #endregion

    #region New Api

    /// <summary>
    /// Creates a new ThemeColorImpl object with the specified color index.
    /// </summary>
    /// <param name="colorIndex">Index of the color</param>
    public ThemeColorImpl(ThemeColor colorIndex)
    {
      _colorIndex = colorIndex;
    }

    /// <summary>
    /// Creates a new ThemeColorImpl object with the specified color and color index.
    /// </summary>
    /// <param name="color">The color value</param>
    /// <param name="colorIndex">Index of the color</param>
    public ThemeColorImpl(Color2 color, ThemeColor colorIndex)
    {
      _color = color;
      _colorIndex = colorIndex;
    }

    /// <summary>
    /// Specifies the color associated with the ThemeColorSchemeIndex property.
    /// </summary>  
    
    public Color2 ColorValue
    {
      get { return _color; }
      set
      {
        EnsureWritable();
        _color = value;
        // A color that is not attached to a scheme, or whose scheme has no owning theme, changes
        // without refreshing any workbook.
        if (_scheme!=null && _scheme.Owner!=null)
        {
          _scheme.Owner.RefreshWorkbooks(false);
        }
      }
    }

    /// <summary>
    /// RGB converts between System.Drawing.Color and Color2 in both directions, and the setter goes
    /// through ColorValue, so the built-in check and the refresh still apply.
    /// </summary>
    System.Drawing.Color IThemeColor.RGB
    {
      get { return (System.Drawing.Color)ColorValue; }
      set { ColorValue = (Color2)value; }
    }

    /// <summary>
    /// The index of this ThemeColorImpl object in the color scheme that contains it.
    /// </summary>  
    public ThemeColor ThemeColorSchemeIndex
    {
      get { return _colorIndex; }
    }

    #endregion

    #region internal members

    internal ThemeColorSchemeImpl? Scheme
    {
      get { return _scheme; }
      set
      {
        _scheme = value;
      }
    }

    #endregion

    #region Internal APIs

    public override bool Equals(object obj)
    {
      ThemeColorImpl? themeColor = obj as ThemeColorImpl;
      if (themeColor == null)
        return false;
      // Two colors are equal only when both the slot and the fl component of the color match. The
      // scheme reference is ignored.
      if (themeColor._colorIndex == this._colorIndex)
      {
        return themeColor.ColorValue.fl == this._color.fl;
      }
      return false;
    }

    public override int GetHashCode()
    {
      return _color.GetHashCode() ^ _colorIndex.GetHashCode();
    }

    public ThemeColorImpl Clone()
    {
      // The clone has no scheme at this point, so setting ColorValue neither checks for a built-in
      // theme nor refreshes workbooks. The caller then attaches the clone to a scheme.
      return new ThemeColorImpl(_colorIndex) { ColorValue = _color };
    }

    /// <summary>
    /// Writes are blocked only when the color belongs to a scheme whose owning theme is built-in.
    /// </summary>
    internal void EnsureWritable()
    {
      if (Scheme!=null && Scheme.Owner != null)
      {
        Scheme.Owner.ThrowIfBuiltIn();
      }
    }

    #endregion
  }
}
