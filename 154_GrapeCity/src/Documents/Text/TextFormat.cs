using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.OpenType;
using C = System.Drawing;
using System;
using System.ComponentModel;
namespace GrapeCity.Documents.Text
{

  /// <summary>
  /// Contains information that is used to render text.
  /// </summary>
  public class TextFormat
  {

    #region *** fields ****************************************************************************

    private Font _font;
    private string _fontName;
    private FontTables _fontTables;
    private FontFeature[] _fontFeatures;
    private Brush _fillBrush;
    private Pen _strokePen;
    private float? _lineGap;
    /// <summary>
    /// The default size is 12 logical units. The other factors default to 1, so a fresh format
    /// applies no scaling.
    /// </summary>
    private float _fontSize = 12f;
    private float _displayFontSize;
    private float _charWidthFactor = 1f;
    private float _glyphAdvanceFactor = 1f;
    private float _glyphAdvanceOffset;
    private float _transverseOffset;
    private float _displayTransverseOffset;
    private C.Color _foreColor = C.Color.Black;
    private C.Color _backColor = C.Color.Transparent;
    private CpalPalette _palette;
    private ScriptTag _script;
    private Language _language;
    /// <summary>
    /// One bit field holds style, decorations and the boolean options. Zero means every option is
    /// at its default, which is why some options are stored inverted.
    /// </summary>
    private PermissionFlags _flags;
    private IGcTag _gcTag;
    private object _tag;
    internal float baseFontSize;
    internal float layoutScale;

    #endregion fields

    #region *** ctor ******************************************************************************

    /// <summary>
    /// Initializes a new instance of this class.
    /// </summary>
    public TextFormat()
    {
    }

    /// <summary>
    /// Initializes a new instance of this class as copy of the specified object.
    /// </summary>
    /// <param name="source">The object to copy from.</param>
    public TextFormat(TextFormat source)
    {
      // _fontTables is not copied, so a copy starts with null font tables until MatchesFormat
      // assigns them. Reference members such as the brush, pen, features array and palette are
      // shared, not cloned.
      _font = source._font;
      _fontName = source._fontName;
      _fontFeatures = source._fontFeatures;
      _fillBrush = source._fillBrush;
      _strokePen = source._strokePen;
      _lineGap = source._lineGap;
      _fontSize = source._fontSize;
      _displayFontSize = source._displayFontSize;
      _charWidthFactor = source._charWidthFactor;
      _glyphAdvanceFactor = source._glyphAdvanceFactor;
      _glyphAdvanceOffset = source._glyphAdvanceOffset;
      _transverseOffset = source._transverseOffset;
      _displayTransverseOffset = source._displayTransverseOffset;
      _foreColor = source._foreColor;
      _backColor = source._backColor;
      _palette = source._palette;
      _script = source._script;
      _language = source._language;
      _flags = source._flags;
      _gcTag = source._gcTag;
      _tag = source._tag;
    }

    #endregion ctor

    #region *** props ********************************************************

    /// <summary>
    /// Gets or sets the <see cref="Font" /> object that represents the font.
    /// Assigning null to this property will cause the default font of current
    /// <see cref="IFontCollection" /> object to be used.
    /// </summary>
    /// <remarks>
    /// <para>If the <see cref="Font" /> property is null (default), the rendering
    /// operation will use the default font from the current <see cref="IFontCollection" /> object.
    /// Alternatively, you can assign the <see cref="FontName" /> property, in which
    /// case the rendering operation will attempt to find a font family using this name,
    /// and if that fails, use default font from the current <see cref="IFontCollection" /> object.</para>
    /// <para>Another alternative is to directly assign a <see cref="Font" /> object to this property.
    /// This is the fastest method, since in this case the rendering operation does not have to
    /// do any font lookups.</para>
    /// </remarks>
    public Font Font
    {
      get { return _font; }
      set { _font = value; }
    }

    /// <summary>
    /// Gets or sets the font name.
    /// </summary>
    /// <remarks>
    /// <para>If the <see cref="Font" /> property is null (default), the rendering
    /// operation will use the font name contained in this property,
    /// to find a matching font family within the current <see cref="IFontCollection" />
    /// object. If that fails, the operation will use the <see cref="IFontCollection.DefaultFont" />.</para>
    /// <para>Another way to supply the font information is to directly assign a <see cref="Font" />
    /// object to the <see cref="Font" /> property. This is the fastest method, since in this case
    /// the rendering operation does not have to do any font lookups.</para>
    /// </remarks>
    public string FontName
    {
      get { return _fontName; }
      set { _fontName = value; }
    }

    internal FontTables TextFontTables
    {
      get { return _fontTables; }
      set { _fontTables = value; }
    }

    /// <summary>
    /// Gets or sets the array of <see cref="FontFeature" /> structures.
    /// Default value is null.
    /// </summary>
    /// <remarks>
    /// <para>Each font feature is represented as a four-character tag and its value.</para>
    /// </remarks>
    public FontFeature[] FontFeatures
    {
      get { return _fontFeatures; }
      set { _fontFeatures = value; }
    }

    /// <summary>
    /// Returns the <see cref="Language" /> that corresponds to the specified culture.
    /// </summary>
    /// <param name="culture">The culture to convert.</param>
    /// <returns>The language of the culture.</returns>
    public static Language CultureToLanguage(System.Globalization.CultureInfo culture)
    {
      return UnicodeTables.GetLanguage(culture);
    }

    /// <summary>
    /// Returns the <see cref="ScriptTag" /> that corresponds to the specified script code.
    /// </summary>
    /// <param name="scriptCode">The script code to convert.</param>
    /// <param name="useOldTags">Whether to return the old script tags.</param>
    /// <returns>The script tag.</returns>
    public static ScriptTag ScriptCodeToTag(ScriptCode scriptCode, bool useOldTags = false)
    {
      return UnicodeTables.GetScriptTag(scriptCode, useOldTags);
    }

    internal PermissionFlags FormatFlags
    {
      get { return _flags; }
      set { _flags = value; }
    }

    /// <summary>
    /// Gets or sets the <see cref="AllowFallbackToEudcFonts" /> property.
    /// Set this to false for faster rendering operations when there are no characters from
    /// the EUDC ranges in the specified text, or when you don't intend to render such characters.
    /// </summary>
    public bool AllowFallbackToEudcFonts
    {
      // The bit is stored inverted: a cleared bit means fallback is allowed. This keeps the
      // default, with all flags zero, as true.
      get { return (_flags & PermissionFlags.aa) == 0; }
      set
      {
        if (value)
          _flags &= ~PermissionFlags.aa;
        else
          _flags |= PermissionFlags.aa;
      }
    }

    /// <summary>
    /// Gets or sets the <see cref="UseTypoMetrics" /> property.
    /// </summary>
    public bool UseTypoMetrics
    {
      get { return ((_flags & PermissionFlags.s) != 0); }
      set
      {
        if (value)
          _flags |= PermissionFlags.s;
        else
          _flags &= (~PermissionFlags.s);
      }
    }

    /// <summary>
    /// Gets or sets the <see cref="GlyphWidths" /> property.
    /// </summary>
    public GlyphWidths GlyphWidths
    {
      // The GlyphWidths value lives in the bits of mask h, shifted left by 5. A value too wide for
      // the mask would spill into the neighbouring flag bits on set.
      get { return (GlyphWidths)((int)(_flags & PermissionFlags.h) >> 5); }
      set { _flags = (_flags & ~PermissionFlags.h) | (PermissionFlags)((int)value << 5); }
    }

    /// <summary>
    /// Gets or sets the <see cref="Language" /> property.
    /// </summary>
    public Language Language
    {
      get { return _language; }
      set { _language = value; }
    }

    /// <summary>
    /// Gets or sets the <see cref="ScriptTag" /> property.
    /// </summary>
    public ScriptTag Script
    {
      get { return _script; }
      set { _script = value; }
    }

    /// <summary>
    /// Gets or sets the <see cref="TextRunAsCluster" /> property.
    /// </summary>
    public bool TextRunAsCluster
    {
      get { return (_flags & PermissionFlags.n) != 0; }
      set
      {
        if (value)
          _flags |= PermissionFlags.n;
        else
          _flags &= ~PermissionFlags.n;
      }
    }

    /// <summary>
    /// Gets or sets the <see cref="UprightInVerticalText" /> property.
    /// </summary>
    public bool UprightInVerticalText
    {
      get { return (_flags & PermissionFlags.j) != 0; }
      set
      {
        if (value)
          _flags |= PermissionFlags.j;
        else
          _flags &= ~PermissionFlags.j;
      }
    }

    /// <summary>
    /// Gets or sets the <see cref="SidewaysInVerticalText" /> property.
    /// </summary>
    public bool SidewaysInVerticalText
    {
      get { return (_flags & PermissionFlags.k) != 0; }
      set
      {
        if (value)
          _flags |= PermissionFlags.k;
        else
          _flags &= ~PermissionFlags.k;
      }
    }

    /// <summary>
    /// Gets or sets the <see cref="TransformToFullWidth" /> property.
    /// </summary>
    public bool TransformToFullWidth
    {
      get { return (_flags & PermissionFlags.i) != 0; }
      set
      {
        if (value)
          _flags |= PermissionFlags.i;
        else
          _flags &= ~PermissionFlags.i;
      }
    }

    /// <summary>
    /// Gets or sets the <see cref="TreatHyphenMinusAsHyphen" /> property.
    /// </summary>
    public bool TreatHyphenMinusAsHyphen
    {
      get { return (_flags & PermissionFlags.ab) != 0; }
      set
      {
        if (value)
          _flags |= PermissionFlags.ab;
        else
          _flags &= ~PermissionFlags.ab;
      }
    }

    /// <summary>
    /// Gets or sets the <see cref="Subscript" /> property.
    /// </summary>
    public bool Subscript
    {
      get { return (_flags & PermissionFlags.o) != 0; }
      set
      {
        if (value)
        {
          // Subscript and superscript exclude each other: setting one clears the other. Clearing
          // one leaves the other as it is.
          _flags &= ~PermissionFlags.p;
          _flags |= PermissionFlags.o;
        }
        else
          _flags &= ~PermissionFlags.o;
      }
    }

    /// <summary>
    /// Gets or sets the <see cref="Superscript" /> property.
    /// </summary>
    public bool Superscript
    {
      get { return (_flags & PermissionFlags.p) != 0; }
      set
      {
        if (value)
        {
          _flags &= ~PermissionFlags.o;
          _flags |= PermissionFlags.p;
        }
        else
          _flags &= ~PermissionFlags.p;
      }
    }

    /// <summary>
    /// Returns the line decorations.
    /// </summary>
    public TextDecorations TextDecorations
    {
      // The three decoration bits d, e and f map to TextDecorations shifted left by 2. This
      // assumes the TextDecorations values line up with those bits.
      get { return (TextDecorations)((int)(_flags & (PermissionFlags.d | PermissionFlags.e | PermissionFlags.f)) >> 2); }
      set
      {
        // Underline and double underline together are reduced to plain underline, so at most one
        // of e and f is ever stored through this setter.
        if ((value & (TextDecorations.Underline | TextDecorations.DoubleUnderline)) == (TextDecorations.Underline | TextDecorations.DoubleUnderline))
          value &= ~TextDecorations.DoubleUnderline;

        _flags = (_flags & ~(PermissionFlags.d | PermissionFlags.e | PermissionFlags.f)) | (PermissionFlags)((int)value << 2);
      }
    }

    /// <summary>
    /// Returns true if the text should be rendered using underline or double underline.
    /// </summary>
    public bool UnderlineOrDoubleUnderline
    {
      get { return (_flags & (PermissionFlags.e | PermissionFlags.f)) != 0; }
    }

    /// <summary>
    /// Whether the text should be rendered with underline.
    /// </summary>
    public bool Underline
    {
      get { return (_flags & PermissionFlags.e) != 0; }
      set
      {
        // Both underline bits are cleared first, so turning one kind on turns the other off.
        // Nothing is written if the value is already as requested.
        if (this.Underline != value)
        {
          var emptyDeco = _flags & ~(PermissionFlags.e | PermissionFlags.f);
          if (value)
            emptyDeco |= PermissionFlags.e;
          _flags = emptyDeco;
        }
      }
    }

    /// <summary>
    /// Whether the text should be rendered with double underline.
    /// </summary>
    public bool DoubleUnderline
    {
      get { return (_flags & PermissionFlags.f) != 0; }
      set
      {
        if (this.DoubleUnderline != value)
        {
          var emptyDeco = _flags & ~(PermissionFlags.e | PermissionFlags.f);
          if (value)
            emptyDeco |= PermissionFlags.f;
          _flags = emptyDeco;
        }
      }
    }

    /// <summary>
    /// Whether the text should be rendered with strikethrough.
    /// </summary>
    public bool Strikethrough
    {
      get { return (_flags & PermissionFlags.d) != 0; }
      set
      {
        if (value)
          _flags |= PermissionFlags.d;
        else
          _flags &= ~PermissionFlags.d;
      }
    }

    /// <summary>
    /// Font size expressed in text logical units.
    /// </summary>
    public float FontSize
    {
      get { return _fontSize; }
      set { _fontSize = value; }
    }

    internal float SizeBase
    {
      get { return _displayFontSize; }
      
      set { _displayFontSize = value; }
    }



    /// <summary>
    /// Gets or sets the <see cref="FontSizeInGraphicUnits" /> property.
    /// </summary>
    public bool FontSizeInGraphicUnits
    {
      get { return (_flags & PermissionFlags.l) != 0; }
      set
      {
        if (value)
          _flags |= PermissionFlags.l;
        else
          _flags &= ~PermissionFlags.l;
      }
    }

    /// <summary>
    /// Gets or sets the <see cref="RecalcFontSizeForFallbackFonts" /> property.
    /// </summary>
    public bool RecalcFontSizeForFallbackFonts
    {
      // This is stored inverted, so the default of zero means fonts are recalculated.
      // UseBitmapCache, EnableFontHinting and AllowFontSbits follow the same rule.
      get { return (_flags & PermissionFlags.m) == 0; }
      set
      {
        if (value)
          _flags &= ~PermissionFlags.m;
        else
          _flags |= PermissionFlags.m;
      }
    }

    /// <summary>
    /// Gets or sets the character width multiplier,
    /// which can be used to change character widths.
    /// </summary>
    public float CharWidthFactor
    {
      get { return _charWidthFactor; }
      // The value is clamped to the range 0.1 to 10. For example, 0 becomes 0.1 and 25 becomes 10.
      // NaN passes through Math.Max and Math.Min unclamped.
      set { _charWidthFactor = Math.Max( 0.1f, Math.Min( 10f, value ) ); }
    }

    internal float ScaledBaseSize
    {
      // This is baseFontSize scaled by the width factor. For example, a base of 12 with a factor
      // of 1.5 gives 18.
      get { return baseFontSize * _charWidthFactor; }
    }

    internal bool HasCharWidthScaling
    {
      // A tolerance of 0.001 absorbs float noise. A factor of 1.0005 counts as unscaled, while
      // 1.001 counts as scaled.
      get { return Math.Abs(_charWidthFactor - 1.0f) >= 0.001f; }
    }

    /// <summary>
    /// Gets or sets the font style.
    /// </summary>
    public FontStyle FontStyle
    {
      get { return (FontStyle)(_flags & (PermissionFlags.b | PermissionFlags.c)); }
      set
      {
        // FontStyle values are cast straight onto the b and c bits. Any other bits in value would
        // overwrite unrelated flags.
        _flags = (_flags & ~(PermissionFlags.b | PermissionFlags.c)) | ((PermissionFlags)value);
      }
    }

    /// <summary>
    /// Gets or sets the <see cref="FontBold" /> property.
    /// </summary>
    public bool FontBold
    {
      get { return (_flags & PermissionFlags.b) != 0; }
      set
      {
        if (value)
          _flags |= PermissionFlags.b;
        else
          _flags &= ~PermissionFlags.b;
      }
    }

    /// <summary>
    /// Gets or sets the <see cref="FontItalic" /> property.
    /// </summary>
    public bool FontItalic
    {
      get { return (_flags & PermissionFlags.c) != 0; }
      set
      {
        if (value)
          _flags |= PermissionFlags.c;
        else
          _flags &= ~PermissionFlags.c;
      }
    }

    /// <summary>
    /// Gets or sets the <see cref="GlyphAdvanceFactor" /> property.
    /// </summary>
    public float GlyphAdvanceFactor
    {
      get { return _glyphAdvanceFactor; }
      set
      {
        // Only a lower bound of 0.5 is applied, so 0.2 becomes 0.5. There is no upper bound.
        _glyphAdvanceFactor = Math.Max(value, 0.5f);
      }
    }

    /// <summary>
    /// Gets or sets the <see cref="GlyphAdvanceOffset" /> property.
    /// </summary>
    public float GlyphAdvanceOffset
    {
      get { return _glyphAdvanceOffset; }
      set
      {
        _glyphAdvanceOffset = value;
      }
    }

    /// <summary>
    /// Gets or sets the vertical offset applied to the glyph.
    /// </summary>
    public float TransverseOffset
    {
      get { return _transverseOffset; }
      set
      {
        _transverseOffset = value;
      }
    }

    internal float Tracking
    {
      get { return _displayTransverseOffset; }
      set
      {
        _displayTransverseOffset = value;
      }
    }


    /// <summary>
    /// Gets or sets the <see cref="LineGap" /> property.
    /// </summary>
    public float? LineGap
    {
      get { return _lineGap; }
      set { _lineGap = value; }
    }

    /// <summary>
    /// Gets or sets the <see cref="UseVerticalLineGapForSideways" /> property.
    /// </summary>
    public bool UseVerticalLineGapForSideways
    {
      get { return (_flags & PermissionFlags.t) != 0; }
      set
      {
        if (value)
          _flags |= PermissionFlags.t;
        else
          _flags &= ~PermissionFlags.t;
      }
    }

    /// <summary>
    /// Gets or sets the <see cref="UseHorizontalMetricsForVerticalText" /> property.
    /// </summary>
    public bool UseHorizontalMetricsForVerticalText
    {
      get { return (_flags & PermissionFlags.u) != 0; }
      set
      {
        if (value)
          _flags |= PermissionFlags.u;
        else
          _flags &= ~PermissionFlags.u;
      }
    }

    /// <summary>
    /// Gets or sets the <see cref="SkipNormalization" /> property.
    /// </summary>
    public bool SkipNormalization
    {
      get { return ((_flags & PermissionFlags.v) != 0); }
      set
      {
        if (value)
          _flags |= PermissionFlags.v;
        else
          _flags &= ~PermissionFlags.v;
      }
    }

    /// <summary>
    /// Gets or sets the <see cref="StrictCanonicalDecomposition" /> property.
    /// </summary>
    public bool StrictCanonicalDecomposition
    {
      get { return ((_flags & PermissionFlags.w) != 0); }
      set
      {
        if (value)
          _flags |= PermissionFlags.w;
        else
          _flags &= ~PermissionFlags.w;
      }
    }

    /// <summary>
    /// Gets or sets the <see cref="UseBitmapCache" /> property.
    /// </summary>
    public bool UseBitmapCache
    {
      get { return ((_flags & PermissionFlags.x) == 0); }
      set
      {
        if (value)
          _flags &= ~PermissionFlags.x;
        else
          _flags |= PermissionFlags.x;
      }
    }

    /// <summary>
    /// Gets or sets the <see cref="EnableFontHinting" /> property.
    /// </summary>
    public bool EnableFontHinting
    {
      get { return ((_flags & PermissionFlags.y) == 0); }
      set
      {
        if (value)
          _flags &= ~PermissionFlags.y;
        else
          _flags |= PermissionFlags.y;
      }
    }

    /// <summary>
    /// Gets or sets the <see cref="AllowFontSbits" /> property.
    /// </summary>
    public bool AllowFontSbits
    {
      get { return ((_flags & PermissionFlags.z) == 0); }
      set
      {
        if (value)
          _flags &= ~PermissionFlags.z;
        else
          _flags |= PermissionFlags.z;
      }
    }

    /// <summary>
    /// Gets or sets the <see cref="Hollow" /> property.
    /// </summary>
    public bool Hollow
    {
      get { return (_flags & PermissionFlags.r) != 0; }
      set
      {
        if (value)
          _flags |= PermissionFlags.r;
        else
          _flags &= ~PermissionFlags.r;
      }
    }

    /// <summary>
    /// Gets or sets the <see cref="StrokePen" /> property.
    /// </summary>
    public Pen StrokePen
    {
      get { return _strokePen; }
      set { _strokePen = value; }
    }

    /// <summary>
    /// Gets or sets the <see cref="FillBrush" /> property.
    /// </summary>
    public Brush FillBrush
    {
      get { return _fillBrush; }
      set { _fillBrush = value; }
    }

    /// <summary>
    /// Gets or sets the <see cref="ForeColor" /> property.
    /// </summary>
    public C.Color ForeColor
    {
      get { return _foreColor; }
      set { _foreColor = value; }
    }

    /// <summary>
    /// Gets or sets the <see cref="BackColor" /> property.
    /// </summary>
    public C.Color BackColor
    {
      get { return _backColor; }
      set { _backColor = value; }
    }

    /// <summary>
    /// Gets or sets the <see cref="Palette" /> property.
    /// </summary>
    public CpalPalette Palette
    {
      get { return _palette; }
      set { _palette = value; }
    }

    /// <summary>
    /// Gets or sets the rendering tag.
    /// </summary>
    /// <remarks>This is an internal property.</remarks>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public IGcTag GcTag
    {
      get { return _gcTag; }
      set { _gcTag = value; }
    }


    /// <summary>
    /// Gets or sets an arbitrary object.
    /// </summary>
    public object Tag
    {
      get { return _tag; }
      set { _tag = value; }
    }

    #endregion props

    #region *** methods ***************************************************

    /// <summary>
    /// Copies the properties of this object to the specified destination object.
    /// </summary>
    /// <param name="destination">The object to copy properties to.</param>
    public void CopyTo(TextFormat destination)
    {
      // This mirrors the copy constructor and also leaves _fontTables unchanged in the
      // destination. Keep the two field lists in step when adding fields.
      destination._font = _font;
      destination._fontName = _fontName;
      destination._fontFeatures = _fontFeatures;
      destination._fillBrush = _fillBrush;
      destination._strokePen = _strokePen;
      destination._lineGap = _lineGap;
      destination._fontSize = _fontSize;
      destination._displayFontSize = _displayFontSize;
      destination._charWidthFactor = _charWidthFactor;
      destination._glyphAdvanceFactor = _glyphAdvanceFactor;
      destination._glyphAdvanceOffset = _glyphAdvanceOffset;
      destination._transverseOffset = _transverseOffset;
      destination._displayTransverseOffset = _displayTransverseOffset;
      destination._foreColor = _foreColor;
      destination._backColor = _backColor;
      destination._palette = _palette;
      destination._script = _script;
      destination._language = _language;
      destination._flags = _flags;
      destination._gcTag = _gcTag;
      destination._tag = _tag;
    }

    /// <summary>
    /// Attempts to find the font specified by the <see cref="FontName" />
    /// property within the specified <see cref="IFontCollection" />.
    /// If that fails, returns the <see cref="IFontCollection.DefaultFont"/>. If the specified
    /// <see cref="IFontCollection" /> is null, the <see cref="IFontCollection.DefaultFont"/>
    /// from the <see cref="FontCollection.SystemFonts" /> default collection will be returned.
    /// </summary>
    /// <param name="fontCollection">The collection of fonts to search for the name.</param>
    /// <param name="restrictedFontLookup">Whether to skip looking up the name in the system fonts.</param>
    /// <param name="defaultFont">Default font to return if the <see cref="FontName" /> cannot be resolved.</param>
    /// <returns>The <see cref="Font" /> object found by the <see cref="FontName" />
    /// or the default font.</returns>
    public Font ResolveFontName(IFontCollection fontCollection = null, bool restrictedFontLookup = false, Font defaultFont = null)
    {
      // If the name is null or empty, no lookup is done. The order of preference is defaultFont,
      // then the given collection's default, then the system default.
      var fontName = _fontName;

      if (string.IsNullOrEmpty(fontName))
        return defaultFont ?? (fontCollection != null ? fontCollection.DefaultFont : FontCollection.SystemFonts.DefaultFont);

      Font font;
      if (fontCollection != null)
      {
        font = fontCollection.FindFamilyName(fontName, FontBold, FontItalic);
        if (font == null)
        {
          // With restrictedFontLookup set, the system fonts are skipped. A name missing from
          // fontCollection then goes straight to the default font.
          font = restrictedFontLookup?null: FontCollection.SystemFonts.FindFamilyName(fontName, FontBold, FontItalic);
          if (font == null)
          {
            font = defaultFont ?? fontCollection.DefaultFont;
          }
        }
      }
      else
      {
        // When no collection is given, only the system fonts are searched. Bold and italic come
        // from the flags, so the style must be set before this call.
        font = FontCollection.SystemFonts.FindFamilyName(fontName, FontBold, FontItalic);
        if (font == null)
        {
          font = defaultFont ?? FontCollection.SystemFonts.DefaultFont;
        }
      }
      return font;
    }

#endregion methods

#region *** *** *** comparison methods **********************************

    /// <summary>
    /// Returns true only when this format and tf can be drawn as one run: the same Font instance
    /// (compared by reference, so two Font objects that are equal in value still fail), and equal
    /// size, flags under the mask, colours, brushes, pens, offsets, features, palette, tags, script
    /// and language.
    /// </summary>
    internal bool MatchesFormat(TextFormat tf, Font descriptor, bool hollowAsIs)
    {
      if (!ReferenceEquals(_font, descriptor))
        return false;

      // Side effect: tf is given this format's font tables once the font check has passed, even if
      // a later comparison makes the method return false. Callers must not expect tf to be left
      // untouched.
      tf.TextFontTables = _fontTables;

      // Flags left out of both masks are never compared: TextRunAsCluster (n),
      // TreatHyphenMinusAsHyphen (ab), the normalization options (v, w) and the inverted m bit.
      // When hollowAsIs is false, the vertical-text bits j, k, t and u are left out as well.
      PermissionFlags compareMask = hollowAsIs ? (PermissionFlags.b | PermissionFlags.c | PermissionFlags.d | PermissionFlags.e | PermissionFlags.f
            | PermissionFlags.h | PermissionFlags.i | PermissionFlags.j | PermissionFlags.k | PermissionFlags.l | PermissionFlags.o
            | PermissionFlags.p | PermissionFlags.r | PermissionFlags.s | PermissionFlags.t | PermissionFlags.u | PermissionFlags.x
            | PermissionFlags.y | PermissionFlags.z | PermissionFlags.aa
            ) : (PermissionFlags.b | PermissionFlags.c | PermissionFlags.d | PermissionFlags.e | PermissionFlags.f
            | PermissionFlags.h | PermissionFlags.i | PermissionFlags.l | PermissionFlags.o | PermissionFlags.p | PermissionFlags.r
            | PermissionFlags.s | PermissionFlags.x | PermissionFlags.y | PermissionFlags.z | PermissionFlags.aa
            );

      // Exact float equality is used on purpose, so 12f and 12.0001f count as different sizes and
      // the runs stay apart.
      return _fontSize == tf._fontSize
        && (_flags & compareMask) == (tf._flags & compareMask)
        && _foreColor == tf._foreColor
        && (Brush.AreEquivalent( this._fillBrush, tf._fillBrush ) || this.Hollow)
        && Pen.AreEquivalent( this._strokePen, tf._strokePen )
        && _transverseOffset == tf._transverseOffset
        && _displayTransverseOffset == tf._displayTransverseOffset
        && _charWidthFactor == tf._charWidthFactor
        && this._backColor == tf._backColor
        && this._fontFeatures == tf._fontFeatures
        && ReferenceEquals( this._palette, tf._palette )
        && this.LineGapEquals( tf._lineGap )
        && this._glyphAdvanceFactor == tf._glyphAdvanceFactor
        && this._glyphAdvanceOffset == tf._glyphAdvanceOffset
        && this.GcTagEquals( tf._gcTag )
        && this.TagEquals( tf._tag )
        && this._script == tf._script
        && this._language == tf._language
      ;
    }

    /// <summary>
    /// Treats two nulls as equal and null versus a value as unequal. The value is read only when
    /// both sides have one, so Value is never read on an empty nullable.
    /// </summary>
    internal bool LineGapEquals( float? value ) { return ( _lineGap.HasValue == value.HasValue ) && ( !_lineGap.HasValue || _lineGap.Value == value.Value ); }

    /// <summary>
    /// Returns true if equals value.
    /// Fast comparison based on reference or Equals.
    /// </summary>
    /// <param name="value">The value to compare with.</param>
    /// <returns>True if equals.</returns>
    internal bool GcTagEquals( IGcTag value ) { return ( _gcTag == value ) || ( value != null && _gcTag != null && value.Equals( _gcTag ) ); }

    /// <summary>
    /// Returns true if equals value.
    /// Fast comparison based on reference or Equals.
    /// </summary>
    /// <param name="value">The value to compare with.</param>
    /// <returns>True if equals.</returns>
    internal bool TagEquals( object value ) { return ( _tag == value ) || ( value != null && _tag != null && value.Equals( _tag ) ); }

#endregion *** *** *** comparison methods

  }
}
