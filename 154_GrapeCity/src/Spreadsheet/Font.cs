/*
 * Holds a spreadsheet font as a value type. Its fields carry the font settings, and its
 * _attributes bit mask records which of those settings are explicitly present, so that layers of
 * formatting can be combined. Constructors and setters keep each field in step with its flag. They
 * use 255 sentinels to mean "not set", and most of them clear the system-font marking when a
 * setting changes. Composite lays a higher layer over this one, Merge fills gaps from a lower
 * layer, and the Remove methods strip flags that agree with a reference font. Equality and hashing
 * both start from the flag mask, and drawing goes through ToGdiFont or CreateGdi32Font.
 */
using System;
using GrapeCity.Core;

namespace GrapeCity.Spreadsheet
{ 
    /// <summary>
    /// Font is a struct, so every assignment copies all fields, including the cached _gdiFont
    /// handle. The prototype constructors, Merge and CompositeData depend on this: they start from
    /// a copy and edit it without touching the source.
    /// </summary>
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public struct Font : IEquatable<Font>
    {
        /// <summary>
        /// These 255 sentinels mark an argument or setting as not given. Constructors and setters
        /// test for them, usually store a concrete default such as None or Baseline, and leave the
        /// matching flag off.
        /// </summary>
        internal const ThemeFont ThemeFont_NotSet = (ThemeFont)255;
        internal const UnderlineStyle FontUnderline_NotSet = (UnderlineStyle)255;
        internal const VerticalTextAlignment VerticalTextAlignment_NotSet = (VerticalTextAlignment)255;
        /// <summary>
        /// A color whose type equals this sentinel counts as absent, so the Color flag stays off
        /// for it.
        /// </summary>
        private const ColorType ColorType_NotSet = (ColorType)255;

        /// <summary>
        /// The top bits of _attributes hold internal markers rather than settings. Bit 31 is
        /// NORMAL_FONT, bit 30 marks a vertical GDI font, bit 29 marks a system font, and bits 26
        /// to 28 store a system-font index (0x1C000000 &gt;&gt; 26 = 7, so 0 to 7).
        /// </summary>
        internal const FontAttributes NORMAL_FONT = (FontAttributes)unchecked((int)0x80000000);
        internal const FontAttributes GDI_VERTICAL_FONT = (FontAttributes)0x40000000;
        internal const FontAttributes SYSTEM_FONT = (FontAttributes)0x20000000;
        internal const FontAttributes SYSTEM_FONT_INDEX_MASK = (FontAttributes)0x1C000000;

        /// <summary>
        /// The main constructor always sets these flags. Style bits, family and underline therefore
        /// count as given even when the caller passed plain defaults.
        /// </summary>
        private const FontAttributes FontData = FontAttributes.Bold | FontAttributes.Italic | FontAttributes.Extend | FontAttributes.Condense | FontAttributes.Outline | FontAttributes.Shadow | FontAttributes.Strikethrough | FontAttributes.Family | FontAttributes.Underline;

        internal const FontAttributes INCREASE_SIZE_ATTRIBUTE = (FontAttributes)0x10000000;
        /// <summary>
        /// EmptyInternal carries no flags. Empty is its public copy, and ImportEmptyInternal is a
        /// copy with the style, underline and vertical-alignment flags switched on. The static
        /// constructor fills in all three.
        /// </summary>
        internal static Font EmptyInternal;
        internal static Font ImportEmptyInternal;
        public static readonly Font Empty;
        
        /// <summary>
        /// GetFontSizeInPixels uses this factor to turn points into pixels as size × dpi / 72.
        /// </summary>
        const double _ushortmask = 0.013888888888888888; // 1 / 72
        const double _Excel2008Width = 0.35277777777777775;
        const double _Excel2003Width = 4.166666666666667;

        /// <summary>
        /// A value field below is meaningful only while its flag in _attributes is set. An
        /// unflagged field still holds some value, such as a default or the sentinel, and Merge or
        /// Composite may overwrite it.
        /// </summary>
        internal FontStyle _fontStyle;
        internal FontFamily _fontFamily;
        internal ThemeFont _themeFont;
        internal UnderlineStyle _fontUnderline;
        internal Color _color;
        internal double _fontSize;
        internal VerticalTextAlignment _fontVerticalAlign;
        internal CharacterSet _fontCharSet;
        internal string _fontName;
        /// <summary>
        /// The low seven bits are the same bits as FontStyle: Reset masks the style with them and
        /// Composite casts them straight to FontStyle. Higher bits flag the value fields, and the
        /// top bits carry the markers above.
        /// </summary>
        internal FontAttributes _attributes;
        /// <summary>
        /// Holds the handle cached by ToGdiFont. Setters that change how glyphs are drawn set it to
        /// null, so the next ToGdiFont call hands the creator null instead of a stale handle.
        /// </summary>
        internal IDisposable _gdiFont;
        /// <summary>
        /// Equality and RemoveDifferentData compare this field together with the size. Every path
        /// shown sets it to 3.
        /// </summary>
        internal int _unit;
        /// <summary>
        /// Builds the templates in order: EmptyInternal first, then Empty and ImportEmptyInternal
        /// as struct copies of it. Because they are copies, the later flag change on
        /// ImportEmptyInternal does not reach Empty.
        /// </summary>
        static Font()
        {
            EmptyInternal._color = Color.EmptyInternal;
            EmptyInternal._fontCharSet = GrapeCity.Spreadsheet.CharacterSet.Default;

            EmptyInternal._unit = 3;

            Empty = EmptyInternal;

            ImportEmptyInternal = EmptyInternal;
            ImportEmptyInternal._attributes = FontAttributes.Bold | FontAttributes.Italic | FontAttributes.Extend | FontAttributes.Condense | FontAttributes.Outline | FontAttributes.Shadow | FontAttributes.Strikethrough | FontAttributes.Underline | FontAttributes.VerticalAlign;
        }

        /// <summary>
        /// Delegates with a default family; the main constructor turns each argument into a field
        /// and a flag.
        /// </summary>
        public Font(string name, double size, FontStyle fontStyle, Color color, UnderlineStyle underline = FontUnderline_NotSet, VerticalTextAlignment verTextAlign = VerticalTextAlignment_NotSet, ThemeFont themeFont = ThemeFont_NotSet)
            : this(default(FontFamily), name, size, fontStyle, color, underline, verTextAlign, themeFont)
        {
        }

        /// <summary>
        /// An optional argument left at its sentinel stores a default value and leaves its flag
        /// off, while a given argument sets the flag. Example: a non-empty name, size 11, no theme
        /// font and a set color give FontData | Color | Name | Size, with _themeFont None and
        /// _fontVerticalAlign Baseline.
        /// </summary>
        public Font(FontFamily fontFamily, string name, double size, FontStyle fontStyle, Color color, UnderlineStyle underline = FontUnderline_NotSet, VerticalTextAlignment verTextAlign = VerticalTextAlignment_NotSet, ThemeFont themeFont = ThemeFont_NotSet)
        {
            _fontStyle = fontStyle;
            _fontFamily = fontFamily;
            _fontName = name;
            _fontCharSet = CharacterSet.Default;

            // Starting from FontData means style bits, family and underline are always flagged
            // here.
            FontAttributes fontAttributes = FontData;


            _color = color;
            if (color._colorType != ColorType_NotSet)
            {
                fontAttributes |= FontAttributes.Color;
            }

            // A null or empty name leaves the Name flag off.
            if (!string.IsNullOrEmpty(name))
            {
                fontAttributes |= FontAttributes.Name;
            }

            if (themeFont != ThemeFont_NotSet)
            {
                fontAttributes |= FontAttributes.ThemeFont;
                _themeFont = themeFont;
            }
            else
            {
                _themeFont = ThemeFont.None;
            }

            if (verTextAlign != VerticalTextAlignment_NotSet)
            {
                fontAttributes |= FontAttributes.VerticalAlign;
                _fontVerticalAlign = verTextAlign;
            }
            else
            {
                // With no alignment given, the field still holds Baseline, so reading
                // VerticalAlign never returns the sentinel.
                _fontVerticalAlign = VerticalTextAlignment.Baseline;
            }

            // Underline is already part of FontData, so its flag is set either way; this branch
            // only chooses the stored style.
            if (underline != FontUnderline_NotSet)
            {
                fontAttributes |= FontAttributes.Underline;
                _fontUnderline = underline;
            }
            else
            {
                _fontUnderline = UnderlineStyle.None;
            }

            // Assigns and tests in one expression. Zero or negative sizes are stored as given but
            // stay unflagged.
            if ((_fontSize = size) > 0.0)
            {
                fontAttributes |= FontAttributes.Size;
            }

            _unit = 3;

            _attributes = fontAttributes;
            // A newly built font has no cached handle.
            _gdiFont = null;
        }

        /// <summary>
        /// Starting from EmptyInternal gives every other field the empty defaults. Only the color
        /// is then flagged, and only when its type is set.
        /// </summary>
        public Font(Color color)
        {
            this = Font.EmptyInternal;
            _color = color;
            _attributes = color._colorType != ColorType_NotSet ? FontAttributes.Color : FontAttributes.None;
        }

        /// <summary>
        /// Flags every style bit plus the color when its type is set. Underline, family, name and
        /// size stay unflagged at the empty defaults.
        /// </summary>
        public Font(Color color, FontStyle fontStyle)
        {
            this = Font.EmptyInternal;
            _color = color;
            _fontStyle = fontStyle;
            _attributes = FontAttributes.Bold | FontAttributes.Italic | FontAttributes.Extend | FontAttributes.Strikethrough | FontAttributes.Outline | FontAttributes.Shadow | FontAttributes.Condense | (color._colorType != ColorType_NotSet ? FontAttributes.Color : FontAttributes.None);
        }

        /// <summary>
        /// The prototype constructors copy the prototype, change one setting together with its
        /// flag, and drop the system-font marker and index. The result is then compared field by
        /// field in EqualsFontSettings rather than by index.
        /// </summary>
        public Font(Font prototype, FontStyle fontStyle)
        {
            this = prototype;
            _attributes |= FontAttributes.Style;
            _fontStyle = fontStyle;
            _attributes &= (FontAttributes)~(SYSTEM_FONT | SYSTEM_FONT_INDEX_MASK);
        }

        /// <summary>
        /// A color with the sentinel type clears the Color flag but is still stored in the field.
        /// </summary>
        public Font(Font prototype, Color color)
        {
            this = prototype;
            _color = color;
            if (color._colorType == ColorType_NotSet)
            {
                _attributes &= (FontAttributes)~FontAttributes.Color;
            }
            else
            {
                _attributes |= FontAttributes.Color;
            }
            _attributes &= (FontAttributes)~(SYSTEM_FONT | SYSTEM_FONT_INDEX_MASK);
        }

        /// <summary>
        /// A null or empty name clears the Name flag. The Name setter differs: it flags an empty
        /// string.
        /// </summary>
        public Font(Font prototype, string name)
        {
            this = prototype;
            _fontName = name;
            if (string.IsNullOrEmpty(_fontName))
            {
                _attributes &= (FontAttributes)~FontAttributes.Name;
            }
            else
            {
                _attributes |= FontAttributes.Name;
            }
            _attributes &= (FontAttributes)~(SYSTEM_FONT | SYSTEM_FONT_INDEX_MASK);
        }

        /// <summary>
        /// Unlike the Size setter, a non-positive size is stored as given rather than reset to 0;
        /// only the flag is cleared.
        /// </summary>
        public Font(Font prototype, double size)
        {
            this = prototype;
            _fontSize = size;
            if (size <= 0.0)
            {
                _attributes &= (FontAttributes)~FontAttributes.Size;
            }
            else
            {
                _attributes |= FontAttributes.Size;
            }
            // Clears the marker and index only when the prototype is a system font; otherwise the
            // index bits are carried over untouched.
            if (prototype.IsSystemFont)
            {
                _attributes &= (FontAttributes)~(SYSTEM_FONT | SYSTEM_FONT_INDEX_MASK);
            }
        }

        /// <summary>
        /// The sentinel resets the field to Baseline and removes the flag; any other value is
        /// stored and flagged.
        /// </summary>
        public Font(Font prototype, VerticalTextAlignment verTextAlign)
        {
            this = prototype;
            if (verTextAlign == VerticalTextAlignment_NotSet)
            {
                _fontVerticalAlign = VerticalTextAlignment.Baseline;
                _attributes &= (FontAttributes)~FontAttributes.VerticalAlign;
            }
            else
            {
                _fontVerticalAlign = verTextAlign;
                _attributes |= FontAttributes.VerticalAlign;
            }
            if (prototype.IsSystemFont)
            {
                _attributes &= (FontAttributes)~(SYSTEM_FONT | SYSTEM_FONT_INDEX_MASK);
            }
        }

        /// <summary>
        /// Stores the argument as given, so passing the sentinel leaves 255 in the field with the
        /// flag off. The Underline setter stores None in that case instead.
        /// </summary>
        public Font(Font prototype, UnderlineStyle underline)
        {
            this = prototype;
            _fontUnderline = underline;
            if (underline != FontUnderline_NotSet)
            {
                _attributes |= FontAttributes.Underline;
            }
            else
            {
                _attributes &= (FontAttributes)~FontAttributes.Underline;
            }
            if (prototype.IsSystemFont)
            {
                _attributes &= (FontAttributes)~(SYSTEM_FONT | SYSTEM_FONT_INDEX_MASK);
            }
        }

        /// <summary>
        /// As with underline, the sentinel itself is stored here, while the ThemeFont setter stores
        /// None for it.
        /// </summary>
        public Font(Font prototype, ThemeFont themeFont)
        {
            this = prototype;
            _themeFont = themeFont;
            if (themeFont != ThemeFont_NotSet)
            {
                _attributes |= FontAttributes.ThemeFont;
            }
            else
            {
                _attributes &= (FontAttributes)~FontAttributes.ThemeFont;
            }
            if (prototype.IsSystemFont)
            {
                _attributes &= (FontAttributes)~(SYSTEM_FONT | SYSTEM_FONT_INDEX_MASK);
            }
        }

        /// <summary>
        /// Style setters set the flag even when turning the bit off, so false becomes an explicit
        /// setting that wins in Composite and Merge. Bold, Italic, Strikethrough and Style drop the
        /// cached handle; Condense, Extend, Outline and Shadow keep it.
        /// </summary>
        public bool Bold
        {
            get
            {
                return (_fontStyle & FontStyle.Bold) != 0;
            }
            set
            {
                if (value)
                {
                    _fontStyle |= FontStyle.Bold;
                }
                else
                {
                    _fontStyle &= ~FontStyle.Bold;
                }
                _attributes |= FontAttributes.Bold;
                // A system font that has been edited is no longer matched by index, so the marker
                // and index are cleared together.
                if (IsSystemFont)
                {
                    _attributes &= (FontAttributes)~(SYSTEM_FONT | SYSTEM_FONT_INDEX_MASK);
                }
                _gdiFont = null;
            }
        }

        public bool Condense
        {
            get
            {
                return (_fontStyle & FontStyle.Condense) != 0;
            }
            set
            {
                if (value)
                {
                    _fontStyle |= FontStyle.Condense;
                }
                else
                {
                    _fontStyle &= ~FontStyle.Condense;
                }
                _attributes |= FontAttributes.Condense;
                if (IsSystemFont)
                {
                    _attributes &= (FontAttributes)~(SYSTEM_FONT | SYSTEM_FONT_INDEX_MASK);
                }
            }
        }

        public bool Extend
        {
            get
            {
                return (_fontStyle & FontStyle.Extend) != 0;
            }
            set
            {
                if (value)
                {
                    _fontStyle |= FontStyle.Extend;
                }
                else
                {
                    _fontStyle &= ~FontStyle.Extend;
                }
                _attributes |= FontAttributes.Extend;
                if (IsSystemFont)
                {
                    _attributes &= (FontAttributes)~(SYSTEM_FONT | SYSTEM_FONT_INDEX_MASK);
                }
            }
        }

        public bool Italic
        {
            get
            {
                return (_fontStyle & FontStyle.Italic) != 0;
            }
            set
            {
                if (value)
                {
                    _fontStyle |= FontStyle.Italic;
                }
                else
                {
                    _fontStyle &= ~FontStyle.Italic;
                }
                _attributes |= FontAttributes.Italic;
                if (IsSystemFont)
                {
                    _attributes &= (FontAttributes)~(SYSTEM_FONT | SYSTEM_FONT_INDEX_MASK);
                }
                _gdiFont = null;
            }
        }

        public bool Outline
        {
            get
            {
                return (_fontStyle & FontStyle.Outline) != 0;
            }
            set
            {
                if (value)
                {
                    _fontStyle |= FontStyle.Outline;
                }
                else
                {
                    _fontStyle &= ~FontStyle.Outline;
                }
                _attributes |= FontAttributes.Outline;
                if (IsSystemFont)
                {
                    _attributes &= (FontAttributes)~(SYSTEM_FONT | SYSTEM_FONT_INDEX_MASK);
                }
            }
        }

        public bool Shadow
        {
            get
            {
                return (_fontStyle & FontStyle.Shadow) != 0;
            }
            set
            {
                if (value)
                {
                    _fontStyle |= FontStyle.Shadow;
                }
                else
                {
                    _fontStyle &= ~FontStyle.Shadow;
                }
                _attributes |= FontAttributes.Shadow;
                if (IsSystemFont)
                {
                    _attributes &= (FontAttributes)~(SYSTEM_FONT | SYSTEM_FONT_INDEX_MASK);
                }
            }
        }

        public bool Strikethrough
        {
            get
            {
                return (_fontStyle & FontStyle.Strikethrough) != 0;
            }
            set
            {
                if (value)
                {
                    _fontStyle |= FontStyle.Strikethrough;
                }
                else
                {
                    _fontStyle &= ~FontStyle.Strikethrough;
                }
                _attributes |= FontAttributes.Strikethrough;
                if (IsSystemFont)
                {
                    _attributes &= (FontAttributes)~(SYSTEM_FONT | SYSTEM_FONT_INDEX_MASK);
                }
                _gdiFont = null;
            }
        }

        /// <summary>
        /// Replaces all style bits at once and sets the Style flag, whatever the individual bits
        /// were.
        /// </summary>
        public FontStyle Style
        {
            get
            {
                return _fontStyle;
            }
            set
            {
                _fontStyle = value;
                _attributes |= FontAttributes.Style;
                if (IsSystemFont)
                {
                    _attributes &= (FontAttributes)~(SYSTEM_FONT | SYSTEM_FONT_INDEX_MASK);
                }
                _gdiFont = null;
            }
        }

        /// <summary>
        /// A copy to draw or measure with: a theme font (major or minor) resolved to the theme's
        /// typeface for the current culture by Theme.GetRenderFont; other fonts come back as they are.
        /// </summary>
        internal Font ConvertToWindowsFont(Theme theme)
        {
            // Works on a copy because GetRenderFont takes the font by ref; this instance is never
            // changed.
            Font font = this;
            theme.GetRenderFont(null, ref font);
            return font;
        }

        public string Name
        {
            get
            {
                return _fontName;
            }
            // Only null counts as no name here, so an empty string still sets the Name flag. In
            // both branches SYSTEM_FONT is cleared but the index bits are kept, whereas the other
            // setters clear both.
            set
            {
                _fontName = value;
                if (_fontName == null)
                {
                    _attributes &= (FontAttributes)~(FontAttributes.Name | SYSTEM_FONT);
                }
                else
                {
                    _attributes = (_attributes & (FontAttributes)~SYSTEM_FONT) | FontAttributes.Name;
                }
                _gdiFont = null;
            }
        }

        public double Size
        {
            get
            {
                return _fontSize;
            }
            // Non-positive values are stored as 0 with the flag off. Example: setting -2 leaves
            // Size at 0 and IsSet(FontAttributes.Size) false.
            set
            {
                if ((_fontSize = value) <= 0.0)
                {
                    _fontSize = 0.0;
                    _attributes &= (FontAttributes)~FontAttributes.Size;
                }
                else
                {
                    _attributes |= FontAttributes.Size;
                }

                if (IsSystemFont)
                {
                    _attributes &= (FontAttributes)~(SYSTEM_FONT | SYSTEM_FONT_INDEX_MASK);
                }
                _gdiFont = null;
            }
        }

        public CharacterSet CharSet
        {
            get
            {
                return _fontCharSet;
            }
            // Any character set is flagged, because this type has no not-set value.
            set
            {
                _fontCharSet = value;
                _attributes |= FontAttributes.CharSet;

                if (IsSystemFont)
                {
                    _attributes &= (FontAttributes)~(SYSTEM_FONT | SYSTEM_FONT_INDEX_MASK);
                }
                _gdiFont = null;
            }
        }

        public UnderlineStyle Underline
        {
            get
            {
                return _fontUnderline;
            }
            // The sentinel stores None and clears the flag, so the field never holds 255 after
            // this setter.
            set
            {
                if (value != FontUnderline_NotSet)
                {
                    _fontUnderline = value;
                    _attributes |= FontAttributes.Underline;
                }
                else
                {
                    _fontUnderline = UnderlineStyle.None;
                    _attributes &= (FontAttributes)~FontAttributes.Underline;
                }

                if (IsSystemFont)
                {
                    _attributes &= (FontAttributes)~(SYSTEM_FONT | SYSTEM_FONT_INDEX_MASK);
                }
                _gdiFont = null;
            }
        }

        public ThemeFont ThemeFont
        {
            get
            {
                return _themeFont;
            }
            // The sentinel stores None and clears the flag. This setter keeps the cached handle.
            set
            {
                if (value != ThemeFont_NotSet)
                {
                    _themeFont = value;
                    _attributes |= FontAttributes.ThemeFont;
                }
                else
                {
                    _themeFont = ThemeFont.None;
                    _attributes &= (FontAttributes)~FontAttributes.ThemeFont;
                }

                if (IsSystemFont)
                {
                    _attributes &= (FontAttributes)~(SYSTEM_FONT | SYSTEM_FONT_INDEX_MASK);
                }
            }
        }

        public VerticalTextAlignment VerticalAlign
        {
            get
            {
                return _fontVerticalAlign;
            }
            set
            {
                if (value != VerticalTextAlignment_NotSet)
                {
                    _fontVerticalAlign = value;
                    _attributes |= FontAttributes.VerticalAlign;
                }
                else
                {
                    _fontVerticalAlign = VerticalTextAlignment.Baseline;
                    _attributes &= (FontAttributes)~FontAttributes.VerticalAlign;
                }

                if (IsSystemFont)
                {
                    _attributes &= (FontAttributes)~(SYSTEM_FONT | SYSTEM_FONT_INDEX_MASK);
                }
            }
        }

        public FontFamily Family
        {
            get
            {
                return _fontFamily;
            }
            // Always flags the family, including for the value the empty font already held.
            set
            {
                _fontFamily = value;
                _attributes |= FontAttributes.Family;
                if (IsSystemFont)
                {
                    _attributes &= (FontAttributes)~(SYSTEM_FONT | SYSTEM_FONT_INDEX_MASK);
                }
            }
        }

        public Color Color
        {
            get
            {
                return _color;
            }
            // Changes only the Color flag. System-font marking and the cached handle are kept, so
            // a colored system font still matches by index.
            set
            {
                _color = value;
                if (_color._colorType == ColorType_NotSet)
                {
                    _attributes &= (FontAttributes)~FontAttributes.Color;
                }
                else
                {
                    _attributes |= FontAttributes.Color;
                }
            }
        }

        /// <summary>
        /// Reads and writes marker bit 30. Setting it also stops the font from being treated as a
        /// system font.
        /// </summary>
        internal bool GDIVerticalFont
        {
            get
            {
                return (_attributes & GDI_VERTICAL_FONT) != 0;
            }
            set
            {
                if (value)
                {
                    _attributes |= GDI_VERTICAL_FONT;
                }
                else
                {
                    _attributes &= ~GDI_VERTICAL_FONT;
                }
                if (IsSystemFont)
                {
                    _attributes &= (FontAttributes)~(SYSTEM_FONT | SYSTEM_FONT_INDEX_MASK);
                }
            }
        }

        /// <summary>
        /// Turning this off also clears the index bits, so a later SystemFontIndex read returns 0.
        /// </summary>
        internal bool IsSystemFont
        {
            get
            {
                return (_attributes & SYSTEM_FONT) != 0;
            }
            set
            {
                if (value)
                {
                    _attributes |= SYSTEM_FONT;
                }
                else
                {
                    _attributes &= (FontAttributes)~(SYSTEM_FONT | SYSTEM_FONT_INDEX_MASK);
                }
            }
        }

        /// <summary>
        /// Both operators pass a copy by ref to the non-rendering comparison.
        /// </summary>
        public static bool operator ==(Font left, Font right) => left.Equals(ref right);

        public static bool operator !=(Font left, Font right) => !left.Equals(ref right);

        public bool Equals(Font other)
        {
            return Equals(ref other, false);
        }

        [CLSCompliant(false)]
        public bool Equals(ref Font other)
        {
            return Equals(ref other, false);
        }

        /// <summary>
        /// Fonts with different flag sets are never equal, even if their values match. A font with
        /// an explicit default therefore differs from one that left the setting unset.
        /// </summary>
        internal bool Equals(ref Font other, bool rendering = false)
        {
            if (_attributes != other._attributes)
            {
                return false;
            }

            return EqualsFontSettings(ref other, rendering);
        }

        /// <summary>
        /// Compares values only; Equals has already matched the flags. Theme fonts compare
        /// everything except name and unit, and the other side must use the same theme font. System
        /// fonts compare the index, plus the color when flagged. Other fonts compare every field,
        /// the name case-insensitively, and require the other side to have no theme font.
        /// </summary>
        internal bool EqualsFontSettings(ref Font other, bool rendering = false)
        {
            switch (_themeFont)
            {
                case ThemeFont.Major:
                    if (other._themeFont == ThemeFont.Major)
                    {
                        return _fontStyle == other._fontStyle
                            && _fontFamily == other._fontFamily
                            && _fontSize == other._fontSize
                            && _fontCharSet == other._fontCharSet
                            && _fontUnderline == other._fontUnderline
                            && _fontVerticalAlign == other._fontVerticalAlign
                            && _color.Equals(ref other._color);
                    }
                    return false;
                case ThemeFont.Minor:
                    if (other._themeFont == ThemeFont.Minor)
                    {
                        return _fontStyle == other._fontStyle
                            && _fontFamily == other._fontFamily
                            && _fontSize == other._fontSize
                            && _fontCharSet == other._fontCharSet
                            && _fontUnderline == other._fontUnderline
                            && _fontVerticalAlign == other._fontVerticalAlign
                            && _color.Equals(ref other._color);
                    }
                    return false;
                default:
                    // doesn't check font name and use nearest font index.
                    if (IsSystemFont)
                    {
                        return SystemFontIndex == other.SystemFontIndex
                            && (((_attributes & FontAttributes.Color) == 0) || _color.Equals(ref other._color));
                    }
                    else
                    {
                        // With rendering true, vertical alignment and color are skipped, so fonts
                        // that differ only in those two compare equal.
                        return _fontStyle == other._fontStyle
                            && _fontFamily == other._fontFamily
                            && _fontSize == other._fontSize
                            && _unit == other._unit
                            && _fontCharSet == other._fontCharSet
                            && _fontUnderline == other._fontUnderline
                            && (rendering || (_fontVerticalAlign == other._fontVerticalAlign
                                && _color.Equals(ref other._color)))
                            && other._themeFont == ThemeFont.None
                            && string.Equals(_fontName, other._fontName, StringComparison.OrdinalIgnoreCase);
                    }
            }
        }

        /// <summary>
        /// Only a boxed Font can match; it is unboxed into a copy and compared like the operators.
        /// </summary>
        public override bool Equals(object other) => other is Font font && Equals(ref font);

        /// <summary>
        /// Empty means no flags at all, whatever the fields hold; Font.Empty qualifies.
        /// </summary>
        public bool IsEmpty() => _attributes == FontAttributes.None;

        /// <summary>
        /// Clears the given flags, then restores the matching value fields to defaults. The low
        /// seven bits of ~attr also mask _fontStyle because those bits coincide with FontStyle; for
        /// example, Reset(Bold) removes both the Bold flag and the bold style bit.
        /// </summary>
        public void Reset(FontAttributes attr)
        {
            FontAttributes ret = (FontAttributes)~(int)attr;
            _attributes &= ret;
            _fontStyle &= (FontStyle)((int)ret & 127);
            // Keeps only the value flags from bit 7 up. A single flag takes its own case, a
            // combination falls to default and is tested flag by flag, and style-only input lands
            // on None.
            FontAttributes fontAttributes = attr & (FontAttributes)(-128);
            switch (fontAttributes)
            {
                case FontAttributes.Family:
                    _fontFamily = FontFamily.NotApplicable;
                    break;
                case FontAttributes.ThemeFont:
                    _themeFont = ThemeFont.None;
                    break;
                case FontAttributes.Underline:
                    _fontUnderline = UnderlineStyle.None;
                    break;
                case FontAttributes.Color:
                    _color = Color.EmptyInternal;
                    break;
                case FontAttributes.Size:
                    _fontSize = 0;
                    break;
                case FontAttributes.VerticalAlign:
                    _fontVerticalAlign = VerticalTextAlignment.Baseline;
                    break;
                case FontAttributes.CharSet:
                    _fontCharSet = CharacterSet.Default;
                    break;
                case FontAttributes.Name:
                    _fontName = null;
                    break;
                case FontAttributes.None:
                    break;
                default:
                    if ((fontAttributes & FontAttributes.Family) != 0)
                    {
                        _fontFamily = FontFamily.NotApplicable;
                    }
                    if ((fontAttributes & FontAttributes.ThemeFont) != 0)
                    {
                        _themeFont = ThemeFont.None;
                    }
                    if ((fontAttributes & FontAttributes.Underline) != 0)
                    {
                        _fontUnderline = UnderlineStyle.None;
                    }
                    if ((fontAttributes & FontAttributes.Color) != 0)
                    {
                        _color = Color.EmptyInternal;
                    }
                    if ((fontAttributes & FontAttributes.Size) != 0)
                    {
                        _fontSize = 0;
                    }
                    if ((fontAttributes & FontAttributes.VerticalAlign) != 0)
                    {
                        _fontVerticalAlign = VerticalTextAlignment.Baseline;
                    }
                    if ((fontAttributes & FontAttributes.CharSet) != 0)
                    {
                        _fontCharSet = CharacterSet.Default;
                    }
                    if ((fontAttributes & FontAttributes.Name) != 0)
                    {
                        _fontName = null;
                    }
                    break;
            }
            // The cached handle is dropped in every case, even when only style or marker bits were
            // cleared.
            _gdiFont = null;
        }

        /// <summary>
        /// True only when every bit in attr is set, so IsSet(FontAttributes.None) is always true.
        /// </summary>
        public bool IsSet(FontAttributes attr) => (_attributes & attr) == attr;

        /// <summary>
        /// Adds flags without touching values, so a newly flagged field keeps whatever it already
        /// held.
        /// </summary>
        public void Set(FontAttributes attr) => _attributes |= attr;

        /// <summary>
        /// Equal fonts always have equal flags, so hashing on flags alone agrees with Equals. Fonts
        /// that differ only in values share a hash.
        /// </summary>
        public override int GetHashCode() => (int)_attributes;

        /// <summary>
        /// Returns aboveFont with this font merged beneath it, styles included, and leaves both
        /// operands unchanged. Anything aboveFont flags wins.
        /// </summary>
        internal Font CompositeData(ref Font aboveFont)
        {
            Font ret = aboveFont;
            ret.Merge(ref this, true);
            return ret;
        }

        /// <summary>
        /// Lays aboveFont over this one in place. Each setting flagged above overwrites the value
        /// here, and the result carries the union of both flag sets with bit 31 cleared. An above
        /// font with no flags changes nothing; one with every flag replaces this font whole.
        /// </summary>
        internal void Composite(ref Font aboveFont, bool isCompositeTableFormat = false, bool markCfColor = false)
        {
            FontAttributes retAttributes = _attributes;
            FontAttributes aboveAttributes = aboveFont._attributes;
            switch (aboveAttributes)
            {
                case FontAttributes.None:
                    return;
                case FontAttributes.All:
                    this = aboveFont;
                    return;
                default:
                    {
                        // A flagged name or theme font above always brings its theme font. The
                        // name itself is copied only when Name is flagged, so a layer with only a
                        // theme font keeps the lower name.
                        FontAttributes names = aboveAttributes & (FontAttributes.ThemeFont | FontAttributes.Name);
                        if (names != 0)
                        {
                            if ((names & FontAttributes.Name) != 0)
                            {
                                _fontName = aboveFont._fontName;
                            }

                            _themeFont = aboveFont._themeFont;
                        }

                        if ((aboveAttributes & FontAttributes.Family) != 0)
                        {
                            _fontFamily = aboveFont._fontFamily;
                        }

                        // Bold and italic travel together: if either is flagged above, both bits
                        // come from above. Example: above flags Bold with bold on and italic off,
                        // and this font is italic; the result is bold and not italic.
                        FontAttributes style = aboveAttributes & (FontAttributes.Bold | FontAttributes.Italic);
                        FontStyle retFontStyle = _fontStyle;
                        if (style != 0)
                        {
                            retFontStyle = retFontStyle & ~(FontStyle.Bold | FontStyle.Italic) | aboveFont._fontStyle & (FontStyle.Bold | FontStyle.Italic);
                            retAttributes &= ~(FontAttributes.Bold | FontAttributes.Italic);
                        }

                        // The remaining style flags coincide with FontStyle bits, so the masked
                        // flags act directly as a per-bit style mask: each flagged bit comes from
                        // above and the rest stay.
                        FontStyle fontStyle = (FontStyle)(aboveAttributes & (FontAttributes.Extend | FontAttributes.Condense | FontAttributes.Outline | FontAttributes.Shadow | FontAttributes.Strikethrough));
                        _fontStyle = retFontStyle & ~fontStyle | aboveFont._fontStyle & fontStyle;
                        retAttributes &= (FontAttributes)~(int)((int)fontStyle);

                        if ((aboveAttributes & FontAttributes.Underline) != 0)
                        {
                            _fontUnderline = aboveFont._fontUnderline;
                        }

                        if ((aboveAttributes & FontAttributes.VerticalAlign) != 0)
                        {
                            _fontVerticalAlign = aboveFont._fontVerticalAlign;
                        }

                        // In table-format composition an automatic color above does not override
                        // the color here. markCfColor adds CfColor to record that the color came
                        // from the above layer.
                        if ((aboveAttributes & FontAttributes.Color) != 0 && (!isCompositeTableFormat || !aboveFont._color.IsAutoColor()))
                        {
                            _color = aboveFont._color;
                            if (markCfColor)
                            {
                                retAttributes |= FontAttributes.CfColor;
                            }
                        }

                        if ((aboveAttributes & FontAttributes.Size) != 0)
                        {
                            _fontSize = aboveFont._fontSize;
                        }

                        // Masking with 0x7fffffff drops NORMAL_FONT from the combined flags.
                        _attributes = (retAttributes | aboveAttributes) & (FontAttributes)0x7fffffff;
                        _gdiFont = null;
                        return;
                    }
            }
        }

        /// <summary>
        /// Fills unset value fields from normalFont, without styles, unless the high flag bits
        /// equal exactly the set from Family through Name.
        /// </summary>
        internal void Normalize(ref Font normalFont)
        {
            if ((_attributes & (FontAttributes)(-128)) != (FontAttributes.Family | FontAttributes.ThemeFont | FontAttributes.Underline | FontAttributes.Color | FontAttributes.Size | FontAttributes.VerticalAlign | FontAttributes.CharSet | FontAttributes.Name))
            {
                Merge(ref normalFont, false);
            }
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public void Merge(Font belowFont, bool mergeStyle)
        {
            Merge(ref belowFont, mergeStyle);
        }

        /// <summary>
        /// Treats this font as the upper layer and fills each unflagged value from belowFont. With
        /// no flags it becomes a copy of belowFont; with every flag it stays unchanged. Afterward
        /// the flags are the union, minus belowFont's system marker and index and bit 31.
        /// </summary>
        internal void Merge(ref Font belowFont, bool mergeStyle)
        {
            FontAttributes retAttributes = _attributes;
            if (retAttributes == 0)
            {
                this = belowFont;
                return;
            }
            else if (retAttributes == FontAttributes.All)
            {
                return;
            }

            FontAttributes belowAttributes = belowFont._attributes;
            // With neither Name nor ThemeFont flagged, both are inherited. Otherwise only a null
            // or empty name is filled, so a font flagged only for its theme takes the lower name.
            if ((retAttributes & (FontAttributes.ThemeFont | FontAttributes.Name)) == 0)
            {
                _fontName = belowFont._fontName;
                _themeFont = belowFont._themeFont;
            }
            else if (string.IsNullOrEmpty(_fontName))
            {
                _fontName = belowFont._fontName;
            }

            if ((retAttributes & FontAttributes.Family) == 0)
            {
                _fontFamily = belowFont._fontFamily;
            }

            if ((retAttributes & FontAttributes.Size) == 0)
            {
                _fontSize = belowFont._fontSize;
            }

            if ((retAttributes & FontAttributes.Underline) == 0)
            {
                _fontUnderline = belowFont._fontUnderline;
            }

            if ((retAttributes & FontAttributes.Color) == 0)
            {
                _color = belowFont._color;
            }

            if ((retAttributes & FontAttributes.VerticalAlign) == 0)
            {
                _fontVerticalAlign = belowFont._fontVerticalAlign;
            }

            // Only style bits flagged below and unflagged here are inherited. Example: this font
            // flags Bold, and below flags Bold and Italic with italic on; italic comes from below
            // and bold stays.
            if (mergeStyle)
            {
                FontAttributes inherited = ~(retAttributes & FontAttributes.Style) & belowAttributes;
                _fontStyle = _fontStyle & ~(FontStyle)inherited | belowFont._fontStyle & (FontStyle)inherited;
            }

            _attributes = (retAttributes | belowAttributes & (FontAttributes)~(SYSTEM_FONT | SYSTEM_FONT_INDEX_MASK)) & (FontAttributes)0x7fffffff;
            _gdiFont = null;
        }

        /// <summary>
        /// Writes the workbook culture's theme typeface and character set through the Name and
        /// CharSet setters. Both flags get set, SYSTEM_FONT is cleared and the cached handle is
        /// dropped. A font with no theme font and no name takes the minor theme font; a named font
        /// without a theme font is left alone.
        /// </summary>
        internal void SynchronizeThemeFont(Workbook workbook)
        {
            TextFont font;
            switch (_themeFont)
            {
                case ThemeFont.Major:
                    font = workbook.Theme.FontScheme.Major.GetFont(workbook.WorkbookSet.Culture);
                    Name = font.TypefaceName;
                    CharSet = font.CharSetCode;
                    break;
                case ThemeFont.Minor:
                    font = workbook.Theme.FontScheme.Minor.GetFont(workbook.WorkbookSet.Culture);
                    Name = font.TypefaceName;
                    CharSet = font.CharSetCode;
                    break;
                default:
                    if (string.IsNullOrEmpty(_fontName))
                    {
                        font = workbook.Theme.FontScheme.Minor.GetFont(workbook.WorkbookSet.Culture);
                        Name = font.TypefaceName;
                        CharSet = font.CharSetCode;
                    }
                    break;
            }
        }

        /// <summary>
        /// Keeps a flag only where both fonts agree on the value. Bold and italic are compared
        /// together: this bold and italic against other bold gives 3 versus 1, which drops both
        /// flags.
        /// </summary>
        internal void RemoveDifferentData(ref Font otherFont)
        {
            FontAttributes retAttributes = _attributes;

            if ((retAttributes & (FontAttributes.Bold | FontAttributes.Italic)) != 0 && ((int)_fontStyle & 3) != ((int)otherFont._fontStyle & 3))
            {
                retAttributes &= ~(FontAttributes.Bold | FontAttributes.Italic);
            }

            RemoveDifferentData(retAttributes, ref otherFont);
        }

        /// <summary>
        /// Like RemoveDifferentData, but bold and italic are tested separately. This bold and
        /// italic against other bold removes only the Italic flag.
        /// </summary>
        internal void GetCommonSetting(ref Font otherFont) 
        {
            FontAttributes retAttributes = _attributes;
            if ((retAttributes & FontAttributes.Bold) != 0 && ((int)_fontStyle & 1) != ((int)otherFont._fontStyle & 1))
            {
                retAttributes &= (FontAttributes)~FontAttributes.Bold;
            }
            if ((retAttributes & FontAttributes.Italic) != 0 && ((int)_fontStyle & 2) != ((int)otherFont._fontStyle & 2))
            {
                retAttributes &= (FontAttributes)~FontAttributes.Italic;
            }
            RemoveDifferentData(retAttributes, ref otherFont);
        }

        /// <summary>
        /// Clears the flags of name (compared case-insensitively), size (with unit), underline,
        /// color, strikethrough and vertical alignment whose values differ from otherFont. The
        /// values themselves stay, and flags such as Family, ThemeFont and CharSet are kept as
        /// passed in.
        /// </summary>
        private void RemoveDifferentData(FontAttributes retAttributes, ref Font otherFont)
        {
            if ((retAttributes & FontAttributes.Name) != 0 && !string.Equals(_fontName, otherFont._fontName, StringComparison.OrdinalIgnoreCase))
            {
                retAttributes &= (FontAttributes)~FontAttributes.Name;
            }

            if ((retAttributes & FontAttributes.Size) != 0 && (_fontSize != otherFont._fontSize || _unit != otherFont._unit))
            {
                retAttributes &= (FontAttributes)~FontAttributes.Size;
            }

            if ((retAttributes & FontAttributes.Underline) != 0 && _fontUnderline != otherFont._fontUnderline)
            {
                retAttributes &= (FontAttributes)~FontAttributes.Underline;
            }

            if ((retAttributes & FontAttributes.Color) != 0 && !_color.Equals(ref otherFont._color))
            {
                retAttributes &= (FontAttributes)~FontAttributes.Color;
            }

            if ((retAttributes & FontAttributes.Strikethrough) != 0 && Strikethrough != otherFont.Strikethrough)
            {
                retAttributes &= (FontAttributes)~FontAttributes.Strikethrough;
            }

            if ((retAttributes & FontAttributes.VerticalAlign) != 0 && VerticalAlign != otherFont.VerticalAlign)
            {
                retAttributes &= (FontAttributes)~FontAttributes.VerticalAlign;
            }

            _attributes = retAttributes;
        }

        /// <summary>
        /// Reduces this font to what differs from the normal style. A setting equal to the normal
        /// one loses its flag. Where the normal style sets something this font leaves unset, a
        /// neutral value is flagged here so the normal value does not show through when layers
        /// combine.
        /// </summary>
        internal void RemoveSimilarData(ref Font normalStyleFormat)
        {
            FontAttributes iAttributes = this._attributes;
            FontAttributes aAttributes = normalStyleFormat._attributes;
            FontAttributes commonAttributes = iAttributes & aAttributes;
            // Has a bit set wherever the two style masks differ.
            FontStyle diffStyle = (this._fontStyle ^ normalStyleFormat._fontStyle);
            bool fontChanged = false;
            if ((aAttributes & (FontAttributes.Bold | FontAttributes.Italic | FontAttributes.Strikethrough)) != 0)
            {
                if ((aAttributes & FontAttributes.Bold) != 0)
                {
                    // Same bold as the normal style: drop the flag and the bit. Different and the
                    // normal style is bold: flag this font's not-bold explicitly; for example,
                    // normal bold and this font plain gives the Bold flag with the bit off.
                    // Different with the normal style not bold leaves the flag as it was.
                    if ((diffStyle & FontStyle.Bold) == 0)
                    {
                        _attributes &= ~FontAttributes.Bold;
                        _fontStyle &= ~FontStyle.Bold;
                        fontChanged = true;
                    }
                    else if ((normalStyleFormat._fontStyle & FontStyle.Bold) != 0)
                    {
                        _attributes |= FontAttributes.Bold;
                        fontChanged = true;
                    }
                }
                if ((aAttributes & FontAttributes.Italic) != 0)
                {
                    if ((diffStyle & FontStyle.Italic) == 0)
                    {
                        _attributes &= ~FontAttributes.Italic;
                        _fontStyle &= ~FontStyle.Italic;
                        fontChanged = true;
                    }
                    else if ((normalStyleFormat._fontStyle & FontStyle.Italic) != 0)
                    {
                        _attributes |= FontAttributes.Italic;
                        fontChanged = true;
                    }
                }
                if ((aAttributes & FontAttributes.Strikethrough) != 0)
                {
                    if ((diffStyle & FontStyle.Strikethrough) == 0)
                    {
                        _attributes &= ~FontAttributes.Strikethrough;
                        _fontStyle &= ~FontStyle.Strikethrough;
                        fontChanged = true;
                    }
                    else if ((normalStyleFormat._fontStyle & FontStyle.Strikethrough) != 0)
                    {
                        _attributes |= FontAttributes.Strikethrough;
                        fontChanged = true;
                    }
                }
            }

            // When both flag underline and the values match, the flag is dropped and the sentinel
            // stored. When only the normal style flags it, None is stored and flagged.
            if ((commonAttributes & FontAttributes.Underline) != 0)
            {
                if (_fontUnderline == normalStyleFormat._fontUnderline)
                {
                    _attributes &= ~FontAttributes.Underline;
                    _fontUnderline = FontUnderline_NotSet;
                    fontChanged = true;
                }
            }
            else if ((aAttributes & FontAttributes.Underline) != 0)
            {
                _fontUnderline = UnderlineStyle.None;
                _attributes |= FontAttributes.Underline;
                fontChanged = true;
            }

            // Same pattern with Baseline as the neutral value. These changes do not set
            // fontChanged.
            if ((commonAttributes & FontAttributes.VerticalAlign) != 0)
            {
                if (_fontVerticalAlign == normalStyleFormat._fontVerticalAlign)
                {
                    _attributes &= ~FontAttributes.VerticalAlign;
                    _fontVerticalAlign = VerticalTextAlignment.Baseline;
                }
            }
            else if ((aAttributes & FontAttributes.VerticalAlign) != 0)
            {
                _fontVerticalAlign = VerticalTextAlignment.Baseline;
                _attributes |= FontAttributes.VerticalAlign;
            }

            // Equal sizes drop the flag but keep the value in the field.
            if ((commonAttributes & FontAttributes.Size) != 0 && _fontSize == normalStyleFormat._fontSize)
            {
                _attributes &= ~FontAttributes.Size;
                fontChanged = true;
            }

            // A matching color becomes an unflagged empty color. When only the normal style has a
            // color, this font gets an explicit automatic color. Neither path sets fontChanged.
            if ((commonAttributes & FontAttributes.Color) != 0)
            {
                if (_color.Equals(ref normalStyleFormat._color))
                {
                    _attributes &= ~FontAttributes.Color;
                    _color = Color.EmptyInternal;
                }
            }
            else if ((aAttributes & FontAttributes.Color) != 0)
            {
                _color = Color.AutoInternal;
                _attributes |= FontAttributes.Color;
            }

            if (fontChanged)
            {
                _gdiFont = null;
            }
        }

        /// <summary>
        /// Applies the same style rule as RemoveSimilarData against parentFont. The color flag is
        /// dropped only when the color matches both parentFont and normalNamedFont, tested on this
        /// font's own Color flag rather than on common flags.
        /// </summary>
        internal void RemoveSimilarFontStyle(ref Font parentFont, ref Font normalNamedFont)
        {
            FontAttributes pAttributes = parentFont._attributes;
            FontStyle diffStyle = (this._fontStyle ^ parentFont._fontStyle);
            bool fontChanged = false;
            if ((pAttributes & (FontAttributes.Bold | FontAttributes.Italic | FontAttributes.Strikethrough)) != 0)
            {
                if ((pAttributes & FontAttributes.Bold) != 0)
                {
                    if ((diffStyle & FontStyle.Bold) == 0)
                    {
                        _attributes &= ~FontAttributes.Bold;
                        _fontStyle &= ~FontStyle.Bold;
                        fontChanged = true;
                    }
                    else if ((parentFont._fontStyle & FontStyle.Bold) != 0)
                    {
                        _attributes |= FontAttributes.Bold;
                        fontChanged = true;
                    }
                }
                if ((pAttributes & FontAttributes.Italic) != 0)
                {
                    if ((diffStyle & FontStyle.Italic) == 0)
                    {
                        _attributes &= ~FontAttributes.Italic;
                        _fontStyle &= ~FontStyle.Italic;
                        fontChanged = true;
                    }
                    else if ((parentFont._fontStyle & FontStyle.Italic) != 0)
                    {
                        _attributes |= FontAttributes.Italic;
                        fontChanged = true;
                    }
                }
                if ((pAttributes & FontAttributes.Strikethrough) != 0)
                {
                    if ((diffStyle & FontStyle.Strikethrough) == 0)
                    {
                        _attributes &= ~FontAttributes.Strikethrough;
                        _fontStyle &= ~FontStyle.Strikethrough;
                        fontChanged = true;
                    }
                    else if ((parentFont._fontStyle & FontStyle.Strikethrough) != 0)
                    {
                        _attributes |= FontAttributes.Strikethrough;
                        fontChanged = true;
                    }
                }
            }

            if ((_attributes & FontAttributes.Color) != 0)
            {
                if (_color.Equals(ref parentFont._color) && _color.Equals(ref normalNamedFont._color))
                {
                    _attributes &= ~FontAttributes.Color;
                }
            }
            else if ((pAttributes & FontAttributes.Color) != 0)
            {
                _color = Color.AutoInternal;
                _attributes |= FontAttributes.Color;
            }

            if (fontChanged)
            {
                _gdiFont = null;
            }
        }

        /// <summary>
        /// Passes the cached handle to fontCreater, which may reuse it, and caches whatever comes
        /// back. Because Font is a struct, the cache lives only in the instance called on; earlier
        /// copies keep their own handle.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public object ToGdiFont(Workbook workbook, Func<Font, Workbook, float, IDisposable, int, IDisposable> fontCreater, float zoom = 1.0f, int angle = 0)
        {
            _gdiFont = fontCreater(this, workbook, zoom, _gdiFont, angle);
            return _gdiFont;
        }

        /// <summary>
        /// Converts points to pixels as size × dpi / 72. Example: 11 pt at 96 dpi is 14.67, which
        /// gives 15 when rounded and 14 when floored. Results below 1, including size 0, become 1.
        /// </summary>
        internal int GetFontSizeInPixels(double deviceDpi, bool rounding)
        {
            int cpix = rounding ? (int)Math.Round(_fontSize * deviceDpi * _ushortmask, MidpointRounding.AwayFromZero)
                                : (int)Math.Floor(_fontSize * deviceDpi * _ushortmask);
            return cpix > 0 ? cpix : 1;
        }

        /// <summary>
        /// GDI takes angles in tenths of a degree, hence the multiplication by 10 for both
        /// escapement and orientation. The negative height asks for a character height of fontSize.
        /// Weight 700 means bold and 0 leaves the default. Theme fonts use the culture's typeface
        /// and character set instead of the stored ones.
        /// </summary>
        internal IntPtr CreateGdi32Font(int angle, Workbook workbook, int fontSize)
        {
            angle *= 10;
            CharacterSet cs;
            string Name;

            switch (_themeFont)
            {
                case ThemeFont.Major:
                    var mtf = workbook.Theme.FontScheme.Major.GetFont(workbook._workbookSet.Culture);
                    Name = mtf.TypefaceName;
                    cs = mtf.CharSetCode;
                    break;
                case ThemeFont.Minor:
                    var nmtf = workbook.Theme.FontScheme.Minor.GetFont(workbook._workbookSet.Culture);
                    Name = nmtf.TypefaceName;
                    cs = nmtf.CharSetCode;
                    break;
                default:
                    Name = _fontName;
                    cs = _fontCharSet;
                    break;
            }

            // Only single underline turns on GDI underline; other underline styles are created
            // without it.
            var handle = GrapeCity.Native.GdiNative.CreateFont(-fontSize, 0, angle, angle, (Bold ? 700 : 0)
                , (uint)(Italic ? 1 : 0), (uint)(_fontUnderline == UnderlineStyle.Single ? 1 : 0), (uint)(Strikethrough ? 1 : 0), (byte)(cs), 0, 0, 0
                , (byte)_fontFamily, Name);

            // When GDI returns no handle, a second call uses the default character set and a fixed
            // fallback typeface, and its result is returned as is.
            if (handle == IntPtr.Zero)
            {
                return GrapeCity.Native.GdiNative.CreateFont(-fontSize, 0, angle, angle, (Bold ? 700 : 0)
                , (uint)(Italic ? 1 : 0), (uint)(_fontUnderline == UnderlineStyle.Single ? 1 : 0), (uint)(Strikethrough ? 1 : 0), (byte)(CharacterSet.Default), 7, 0, 0
                , (byte)_fontFamily, "Microsoft Sans Serif");
            }
            return handle;
        }

        /// <summary>
        /// Same as the other overload, but it always uses the stored name and character set without
        /// resolving theme fonts.
        /// </summary>
        internal IntPtr CreateGdi32Font(int angle, int fontSize)
        {
            angle *= 10;

            var handle = GrapeCity.Native.GdiNative.CreateFont(-fontSize, 0, angle, angle, (Bold ? 700 : 0)
                , (uint)(Italic ? 1 : 0), (uint)(_fontUnderline == UnderlineStyle.Single ? 1 : 0), (uint)(Strikethrough ? 1 : 0), (byte)_fontCharSet, 0, 0, 0
                , (byte)_fontFamily, _fontName);

            if (handle == IntPtr.Zero)
            {
                return GrapeCity.Native.GdiNative.CreateFont(-fontSize, 0, angle, angle, (Bold ? 700 : 0)
                , (uint)(Italic ? 1 : 0), (uint)(_fontUnderline == UnderlineStyle.Single ? 1 : 0), (uint)(Strikethrough ? 1 : 0), (byte)(CharacterSet.Default), 7, 0, 0
                , (byte)_fontFamily, "Microsoft Sans Serif");
            }
            return handle;
        }

        /// <summary>
        /// Bits 26 to 28 hold the index; with bits 26 and 27 set, the getter returns 3. The setter
        /// ORs the shifted value in without clearing bits already there, and it does not set
        /// SYSTEM_FONT.
        /// </summary>
        internal int SystemFontIndex
        {
            get
            {
                return (int)(_attributes & SYSTEM_FONT_INDEX_MASK) >> 26;
            }

            set
            {
                _attributes = (FontAttributes)((int)_attributes | (value << 26));
            }
        }

        /// <summary>
        /// Reads one font record in a fixed order: size, style, weight, vertical alignment,
        /// underline, family, character set, one skipped byte, color, theme font and name. Each
        /// read advances the record, so this order must match the record layout. Every flag is then
        /// set, making an imported font fully explicit.
        /// </summary>
        internal void ImportBiff12(GrapeCity.Spreadsheet.IO.Biff12.Biff12RecordVisitor record)
        {
            // The size arrives in twips, twentieths of a point, so 220 twips becomes 11 pt.
            _fontSize = IO.OpenXml.UnitConverter.TwipsToPoints(record.ReadUInt16());
            _unit = 3;
            _fontStyle = (FontStyle)record.ReadInt16();
            var weight = record.ReadUInt16();
            // A weight of 700 or more adds bold to whatever style bits the record carried.
            if (weight >= 700)
            {
                _fontStyle |= FontStyle.Bold;
            }
            _fontVerticalAlign = (VerticalTextAlignment)record.ReadUInt16();
            _fontUnderline = (UnderlineStyle)record.ReadByte();
            _fontFamily = (FontFamily)record.ReadByte();
            _fontCharSet = (CharacterSet)record.ReadByte();
            record.Skip(1);
            _color.ImportBiff12(record);
            _themeFont = (ThemeFont)record.ReadByte();
            _fontName = record.ReadXLWideString();
            _attributes = FontAttributes.All;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public Font Fallback()
        {
            var font = this;
            font._fontName = _fontName == "Aptos Display" ? "Calibri Light" : "Calibri";
            return font;
        }
    }
}
