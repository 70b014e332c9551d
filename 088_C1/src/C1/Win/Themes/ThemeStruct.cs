#pragma warning restore 1591
#region ** Factory
namespace C1.Win.Themes
{
  using System;
  using System.Drawing;
  using System.Globalization;
  using System.ComponentModel;

  using C1.Win.Themes;
  using C1.Win.Themes.Serialization;

  /// <summary>
  /// Value type for a font description. Empty (the default value) has a null Name, Size 0 and Style
  /// Regular.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  internal struct ThemeFont
  {
    public ThemeFont(string name, float size, FontStyle style)
    {
      _name = name; _size = size; _style = style;
    }

    public ThemeFont(Font font)
    {
      _name = font.Name; _size = font.Size; _style = font.Style;
    }

    public ThemeFont(string name, float size, bool bold, bool italic, bool underline, bool strikeout)
    {
      _name = name; _size = size;
      _style = FontStyle.Regular;
      if (bold) _style |= FontStyle.Bold;
      if (italic) _style |= FontStyle.Italic;
      if (underline) _style |= FontStyle.Underline;
      if (strikeout) _style |= FontStyle.Strikeout;
    }

    /// <summary>
    /// Never assigned, so Empty is always default(ThemeFont).
    /// </summary>
    private static ThemeFont _empty;
    private string _name;
    private float _size;
    private FontStyle _style;

    public string Name { get { return _name; } set { _name = value; } }

    public float Size { get { return _size; } set { _size = value; } }

    public FontStyle Style { get { return _style; } set { _style = value; } }

    /// <summary>
    /// Convert an object to a string: "Name; Size; Style"
    /// Size is converted to string using neutral number format.
    /// </summary>
    /// <returns>The string</returns>
    public override string ToString()
    {
      // Style is appended only when it is not Regular. A regular font therefore gives two fields,
      // which TryParse accepts.
      string s = string.Format("{0}; {1}", _name, Utils.Utils.DoubleToString(_size, 2, true, true, CultureInfo.InvariantCulture));
      if (Style != FontStyle.Regular)
        s += "; " + Style.ToString();
      return s;
    }

    /// <summary>
    /// Uses the same case-insensitive, current-culture rule as Equals, so equal fonts hash alike.
    /// Size is truncated to int for hashing only: 10.25 and 10.75 give the same hash but are not
    /// equal.
    /// </summary>
    public override int GetHashCode() { return (Name == null ? 0 : StringComparer.CurrentCultureIgnoreCase.GetHashCode(Name)) ^ (int)Size ^ (int)Style; }

    /// <summary>
    /// Compares the specified object to this instance.
    /// </summary>
    /// <param name="obj">The object to be compared.</param>
    /// <returns><see langword="true"/> if the object is equal to this font;
    /// otherwise, <see langword="false"/>.</returns>
    public override bool Equals(object obj)
    {
      if (obj is ThemeFont)
      {
        ThemeFont tf = (ThemeFont)obj;
        // Name compares case-insensitively in the current culture. Size compares exactly as a
        // float.
        return string.Compare(tf.Name, Name, true) == 0 && tf.Size == Size && tf.Style == Style;
      }
      return false;
    }

    /// <summary>
    /// Equality operator. Compares the specified objects.
    /// </summary>
    /// <param name="t1">The object on the left of the equal sign.</param>
    /// <param name="t2">The object on the right of the equal sign.</param>
    /// <returns><para><see langword="true"/> if the values are equal;
    /// otherwise, <see langword="false"/>.</para></returns>
    public static bool operator == (ThemeFont t1, ThemeFont t2)
    {
      return t1.Equals(t2);
    }

    /// <summary>
    /// Inequality operator. Compares the specified objects.
    /// </summary>
    /// <param name="t1">The object on the left of the equal sign.</param>
    /// <param name="t2">The object on the right of the equal sign.</param>
    /// <returns><para><see langword="false"/> if the values are equal;
    /// otherwise, <see langword="true"/>.</para></returns>
    public static bool operator !=(ThemeFont t1, ThemeFont t2)
    {
      return !t1.Equals(t2);
    }

    /// <summary>
    /// Convert ThemeFont to Font object.
    /// </summary>
    /// <returns>Font object</returns>
    public Font ToFont()
    {
      return new Font(_name, _size, _style);
    }

    
    /// <summary>
    /// Try to get a themeFont object from a text string.
    /// </summary>
    /// <param name="s">String containing the ThemeFont</param>
    /// <param name="value">ThemeFont object to fill</param>
    /// <returns>true if the conversion was done</returns>
    static public bool TryParse(string s, out ThemeFont value)
    {
      // Assigned before any return, so a failed parse always leaves value as Empty.
      value = Empty;
      if (string.IsNullOrEmpty(s))
        return false;
      string[] sp = s.Split(';');
      // Needs at least "Name; Size". Fields after the third are ignored.
      if (sp.Length < 2)
        return false;
      double size;
      if (!Utils.Utils.TryStringToDouble(sp[1].Trim(), out size))
        return false;
      FontStyle fs = FontStyle.Regular;
      if (sp.Length > 2)
      {
        try
        {
          // Enum.Parse accepts the comma-separated flag form that ToString produces, such as
          // "Bold, Italic". It is case-sensitive, and any parse error makes TryParse return false.
          fs = (FontStyle)Enum.Parse(typeof(FontStyle), sp[2].Trim());
        }
        catch
        {
          return false;
        }
      }
      value.Name = sp[0].Trim();
      // The parsed double is narrowed to float.
      value.Size = (float)size;
      value.Style = fs;
      return true;
    }

    /// <summary>
    /// Convert a ThemeFont object to a Font object.
    /// </summary>
    public static implicit operator Font(ThemeFont value)
    {
      // Each conversion creates a new Font. The caller owns it and should dispose it.
      return value.ToFont();
    }

    /// <summary>
    /// Convert a Font object to a ThemeFont object.
    /// </summary>
    static public implicit operator ThemeFont(Font value)
    {
      // A null Font fails in the constructor when it reads font.Name.
      return new ThemeFont(value);
    }


    /// <summary>
    /// Return an empty font.
    /// </summary>
    public static ThemeFont Empty { get {return _empty; } }
  }

  /// <summary>
  /// Tells "no default" apart from a default whose value is null. NoValue equals
  /// default(DefaultValue).
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  internal struct DefaultValue
  {
    private static readonly DefaultValue _noValue = new DefaultValue();

    private bool _hasValue;
    private object _value;

    public DefaultValue(object value)
    {
      _hasValue = true;
      _value = value;
    }

    public bool HasValue { get { return _hasValue; } }
 
    public object Value
    {
      get
      { 
        // Value must only be read after HasValue is checked. Otherwise it throws
        // ArgumentException.
        if (!_hasValue)
          throw new ArgumentException();
        return _value; 
      }
    }

    public static DefaultValue NoValue { get { return _noValue; } }
  }
}
#endregion
#pragma warning restore 1591
