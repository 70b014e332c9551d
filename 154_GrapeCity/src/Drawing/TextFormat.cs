using System.Globalization;
using System.Xml;
using GrapeCity.CalcEngine;
using GrapeCity.Drawing.Effects;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Drawing
{
    /// <summary>
    /// The character format of a text run (DrawingML CT_TextCharacterProperties: rPr, defRPr,
    /// endParaRPr). A value counts as given only once it is set; <see cref="IsSet"/> tells which, and
    /// <see cref="Merge"/> fills the ones not given from another format.
    /// </summary>
    public class TextFormat : System.IEquatable<TextFormat>
    {
        /// <summary>
        /// A field run's type (a:fld type: "CELLREF", "VALUE", ...); null for a plain run, so a
        /// run with Text is a field (TextField2 holds it).
        /// </summary>
        internal virtual string Text
        {
            get { return null; }
            set { }
        }

        private static readonly string[] UnderlineNames =
        {
            "none", "words", "sng", "dbl", "heavy", "dotted", "dottedHeavy", "dash", "dashHeavy", "dashLong",
            "dashLongHeavy", "dotDash", "dotDashHeavy", "dotDotDash", "dotDotDashHeavy", "wavy", "wavyHeavy", "wavyDbl",
        };
        private static readonly string[] StrikeNames = { "noStrike", "sngStrike", "dblStrike" };
        private static readonly string[] CapNames = { null, "none", "small", "all" };

        /// <summary>A format that gives nothing.</summary>
        public static readonly TextFormat Empty = new TextFormat();

        private double? _fontSize;
        private bool? _bold;
        private bool? _italic;
        private TextUnderline? _underline;
        private TextStrike? _strike;
        private int? _kernAt;
        private int? _charSpacing;
        private double? _baselineShift;
        private bool? _normalizeHeight;
        private TextCaps _capitalization;
        private string _fontName;
        private Brush _fill;
        private Pen _stroke;
        private DynamicArray<Effect> _runEffects;
        /// <summary>The language of the run's text (lang), a culture name; a style's theme font is looked up by it.</summary>
        internal string _locale;
        /// <summary>The alternative language (altLang), the next culture the theme font is looked up by.</summary>
        internal string _altLocale;

        public TextFormat()
        {
        }

        /// <summary>A format built in code (the built-in chart and shape styles), not read from a file.</summary>
        public TextFormat(bool isBuiltIn)
        {
            IsBuiltIn = isBuiltIn;
        }

        public TextFormat(TextFormat format)
        {
            if (format != null)
                CopyFrom(format);
        }

        internal bool IsBuiltIn { get; }

        /// <summary>Font size in points (sz, in 1/100 pt in the file).</summary>
        public double FontSize { get => _fontSize ?? 0; set => _fontSize = value; }
        public bool Bold { get => _bold ?? false; set => _bold = value; }
        public bool Italic { get => _italic ?? false; set => _italic = value; }
        public TextUnderline Underline { get => _underline ?? TextUnderline.None; set => _underline = value; }
        public TextStrike Strike { get => _strike ?? TextStrike.None; set => _strike = value; }
        /// <summary>Smallest font size to kern at, in 1/100 pt (kern).</summary>
        public int Kerning { get => _kernAt ?? 0; set => _kernAt = value; }
        /// <summary>Character spacing in 1/100 pt (spc).</summary>
        public int Spacing { get => _charSpacing ?? 0; set => _charSpacing = value; }
        /// <summary>Baseline shift in 1/1000 % of the font size (baseline); below 0 is subscript.</summary>
        public double Baseline { get => _baselineShift ?? 0; set => _baselineShift = value; }
        /// <summary>Whether all letters take the same height (normalizeH).</summary>
        public bool NormalizeHeight { get => _normalizeHeight ?? false; set => _normalizeHeight = value; }
        public TextCaps Capitalization { get => _capitalization; set => _capitalization = value; }
        /// <summary>The latin typeface.</summary>
        public string FontName { get => _fontName; set => _fontName = value; }
        public Brush Fill { get => _fill; set => _fill = value; }
        /// <summary>The text outline (ln).</summary>
        public Pen Stroke { get => _stroke; set => _stroke = value; }
        internal ref DynamicArray<Effect> Effects => ref _runEffects;

        /// <summary>Two formats are equal when they give the same values (fill, outline and effects
        /// compared by reference).</summary>
        public bool Equals(TextFormat other) =>
            other != null && _fontSize == other._fontSize && _bold == other._bold && _italic == other._italic
            && _underline == other._underline && _strike == other._strike && _kernAt == other._kernAt
            && _charSpacing == other._charSpacing && _baselineShift == other._baselineShift
            && _normalizeHeight == other._normalizeHeight && _capitalization == other._capitalization
            && _fontName == other._fontName && ReferenceEquals(_fill, other._fill)
            && ReferenceEquals(_stroke, other._stroke) && _runEffects.Equals(other._runEffects);

        public override bool Equals(object obj) => Equals(obj as TextFormat);

        public override int GetHashCode() =>
            (_fontSize ?? 0).GetHashCode() ^ ((_bold ?? false) ? 1 : 0) ^ ((_italic ?? false) ? 2 : 0) ^ (_fontName?.GetHashCode() ?? 0);

        /// <summary>Whether the format gives the attribute (Size, Bold, Italic, Underline,
        /// Strikethrough, VerticalAlign = baseline, Name, Color = fill).</summary>
        public bool IsSet(FontAttributes attribute)
        {
            switch (attribute)
            {
                case FontAttributes.Size: return _fontSize.HasValue;
                case FontAttributes.Bold: return _bold.HasValue;
                case FontAttributes.Italic: return _italic.HasValue;
                case FontAttributes.Underline: return _underline.HasValue;
                case FontAttributes.Strikethrough: return _strike.HasValue;
                case FontAttributes.VerticalAlign: return _baselineShift.HasValue;
                case FontAttributes.Name: return _fontName != null;
                case FontAttributes.Color: return _fill != null;
                default: return false;
            }
        }

        /// <summary>The underline as the API names it: none, double (plain or wavy), else single.</summary>
        internal UnderlineStyle m_i()
        {
            switch (Underline)
            {
                case TextUnderline.None: return UnderlineStyle.None;
                case TextUnderline.Double:
                case TextUnderline.DoubleWavy: return UnderlineStyle.Double;
                default: return UnderlineStyle.Single;
            }
        }

        /// <summary>
        /// The font name drawn. A theme font reference (+mj-.. major, +mn-.. minor, as TextFont
        /// names them) is read through the workbook's theme for its culture, as Theme.GetRenderFont
        /// does, and <paramref name="themeFont"/> tells which; other names are returned as they are.
        /// </summary>
        internal string GetRenderFontName(IWorkbook workbook, out ThemeFont themeFont)
        {
            themeFont = ThemeFont.None;
            string name = _fontName;
            if (name == null)
                return null;
            if (name.StartsWith("+mj-", System.StringComparison.Ordinal))
                themeFont = ThemeFont.Major;
            else if (name.StartsWith("+mn-", System.StringComparison.Ordinal))
                themeFont = ThemeFont.Minor;
            else
                return name;
            var theme = workbook?.Theme;
            if (theme == null)
                return name;
            var culture = workbook.WorkbookSet.Culture;
            string typeface = (themeFont == ThemeFont.Major ? theme.FontScheme.Major : theme.FontScheme.Minor).GetFont(culture).TypefaceName;
            return string.IsNullOrEmpty(typeface) ? name : typeface;
        }

        /// <summary>
        /// Makes the font follow the theme's major or minor latin font; None keeps the name now
        /// drawn as a plain font name.
        /// </summary>
        internal void m_x(IWorkbook workbook, ThemeFont themeFont)
        {
            switch (themeFont)
            {
                case ThemeFont.Major: FontName = "+mj-lt"; break;
                case ThemeFont.Minor: FontName = "+mn-lt"; break;
                default: FontName = GetRenderFontName(workbook, out _); break;
            }
        }

        /// <summary>
        /// The format as a cell font: each value the format gives (the name drawn, with the theme
        /// font it follows when <paramref name="keepThemeFont"/> is set; size; bold; italic;
        /// underline as m_i names it; strike; super/subscript by the baseline's sign; a solid
        /// fill's colour); the others stay unset.
        /// </summary>
        internal Font ToFont(IWorkbook workbook, bool keepThemeFont = false)
        {
            Font font = Font.Empty;
            if (_fontName != null)
            {
                font.Name = GetRenderFontName(workbook, out ThemeFont themeFont);
                if (keepThemeFont && themeFont != ThemeFont.None)
                    font.ThemeFont = themeFont;
            }
            if (_fontSize.HasValue)
                font.Size = _fontSize.Value;
            if (_bold.HasValue)
                font.Bold = _bold.Value;
            if (_italic.HasValue)
                font.Italic = _italic.Value;
            if (_underline.HasValue)
                font.Underline = m_i();
            if (_strike.HasValue)
                font.Strikethrough = _strike.Value != TextStrike.None;
            if (_baselineShift.HasValue)
                font.VerticalAlign = _baselineShift.Value > 0 ? VerticalTextAlignment.Superscript : _baselineShift.Value < 0 ? VerticalTextAlignment.Subscript : VerticalTextAlignment.Baseline;
            if (_fill is SolidColorBrush solid)
                font.Color = Color.FromArgb(solid.Color.GetUintColor(workbook));
            return font;
        }

        /// <summary>
        /// Takes each value the cell font gives: a theme font as its reference (m_x), else the
        /// name; size; bold; italic; underline (single or double); strike; super/subscript
        /// (SetVerticalAlignment); colour as a solid fill.
        /// </summary>
        internal void ApplyFont(IWorkbook workbook, Font font)
        {
            if (font.IsSet(FontAttributes.ThemeFont) && font.ThemeFont != ThemeFont.None)
                m_x(workbook, font.ThemeFont);
            else if (font.IsSet(FontAttributes.Name))
                FontName = font.Name;
            if (font.IsSet(FontAttributes.Size))
                FontSize = font.Size;
            if (font.IsSet(FontAttributes.Bold))
                Bold = font.Bold;
            if (font.IsSet(FontAttributes.Italic))
                Italic = font.Italic;
            if (font.IsSet(FontAttributes.Underline))
            {
                switch (font.Underline)
                {
                    case UnderlineStyle.None: Underline = TextUnderline.None; break;
                    case UnderlineStyle.Double:
                    case UnderlineStyle.DoubleAccounting: Underline = TextUnderline.Double; break;
                    default: Underline = TextUnderline.Single; break;
                }
            }
            if (font.IsSet(FontAttributes.Strikethrough))
                Strike = font.Strikethrough ? TextStrike.Single : TextStrike.None;
            if (font.IsSet(FontAttributes.VerticalAlign))
                SetVerticalAlignment(font.VerticalAlign);
            if (font.IsSet(FontAttributes.Color))
                Fill = new SolidColorBrush(font.Color.ToSchemeColor(workbook));
        }

        /// <summary>A new format that gives what the cell font gives (ApplyFont, colours without a workbook's palette).</summary>
        internal static TextFormat CreateTextFormat(ref Font font)
        {
            var format = new TextFormat();
            format.ApplyFont(null, font);
            return format;
        }

        /// <summary>
        /// Merges the cell font in: each value the format doesn't give comes from the font.
        /// </summary>
        internal void CompositeFont(IWorkbook workbook, Font font)
        {
            var fontFormat = new TextFormat();
            fontFormat.ApplyFont(workbook, font);
            Merge(fontFormat);
        }

        /// <summary>
        /// Super- or subscript as the baseline shift DrawingML files carry for them (30% up,
        /// 25% down, in 1/1000 %); Baseline takes the shift away.
        /// </summary>
        internal void SetVerticalAlignment(VerticalTextAlignment alignment)
        {
            switch (alignment)
            {
                case VerticalTextAlignment.Superscript: _baselineShift = 30000; break;
                case VerticalTextAlignment.Subscript: _baselineShift = -25000; break;
                default: _baselineShift = 0; break;
            }
        }

        /// <summary>
        /// Keeps each value only where <paramref name="format"/> gives the same one (a range's
        /// common format); the others become unset.
        /// </summary>
        internal void Intersect(TextFormat format)
        {
            if (format == null)
                return;
            if (_fontSize != format._fontSize) _fontSize = null;
            if (_bold != format._bold) _bold = null;
            if (_italic != format._italic) _italic = null;
            if (_underline != format._underline) _underline = null;
            if (_strike != format._strike) _strike = null;
            if (_kernAt != format._kernAt) _kernAt = null;
            if (_charSpacing != format._charSpacing) _charSpacing = null;
            if (_baselineShift != format._baselineShift) _baselineShift = null;
            if (_normalizeHeight != format._normalizeHeight) _normalizeHeight = null;
            if (_capitalization != format._capitalization) _capitalization = TextCaps.Unspecified;
            if (_fontName != format._fontName) _fontName = null;
            if (_fill == null || !_fill.Equals(format._fill)) _fill = null;
            if (!ReferenceEquals(_stroke, format._stroke)) _stroke = null;
            if (!_runEffects.Equals(format._runEffects)) _runEffects = default;
            if (_locale != format._locale) _locale = null;
            if (_altLocale != format._altLocale) _altLocale = null;
        }

        /// <summary>
        /// Makes the attributes unset (IsSet's mapping: Size, Bold, Italic, Underline,
        /// Strikethrough, VerticalAlign = baseline, Name, Color = fill); the others it has no
        /// value for.
        /// </summary>
        internal void Unset(FontAttributes attributes)
        {
            if ((attributes & FontAttributes.Size) != 0) _fontSize = null;
            if ((attributes & FontAttributes.Bold) != 0) _bold = null;
            if ((attributes & FontAttributes.Italic) != 0) _italic = null;
            if ((attributes & FontAttributes.Underline) != 0) _underline = null;
            if ((attributes & FontAttributes.Strikethrough) != 0) _strike = null;
            if ((attributes & FontAttributes.VerticalAlign) != 0) _baselineShift = null;
            if ((attributes & FontAttributes.Name) != 0) _fontName = null;
            if ((attributes & FontAttributes.Color) != 0) _fill = null;
        }

        /// <summary>Makes the attributes given with the values they now read (the same mapping as Unset).</summary>
        internal void AddAttrbuteBits(FontAttributes attributes)
        {
            if ((attributes & FontAttributes.Size) != 0) _fontSize = FontSize;
            if ((attributes & FontAttributes.Bold) != 0) _bold = Bold;
            if ((attributes & FontAttributes.Italic) != 0) _italic = Italic;
            if ((attributes & FontAttributes.Underline) != 0) _underline = Underline;
            if ((attributes & FontAttributes.Strikethrough) != 0) _strike = Strike;
            if ((attributes & FontAttributes.VerticalAlign) != 0) _baselineShift = Baseline;
        }

        /// <summary>The workbook's default text format: what its Normal style's font gives.</summary>
        internal static TextFormat CreateDefaultFont(IWorkbook workbook)
        {
            var format = new TextFormat();
            format.ApplyFont(workbook, ((Workbook)workbook)._styles.GetNormalStyleRef()._font);
            return format;
        }

        /// <summary>A copy of an effect list; <paramref name="deep"/> copies each effect too.</summary>
        internal static DynamicArray<Effect> CloneEffects(DynamicArray<Effect> effects, bool deep)
        {
            var copy = effects.Clone();
            if (deep)
            {
                for (int i = 0; i < copy._size; i++)
                    copy._innerArray[i] = copy._innerArray[i]?.Clone();
            }
            return copy;
        }

        public virtual TextFormat Clone(bool deep = false)
        {
            var copy = new TextFormat(IsBuiltIn);
            copy.CopyFrom(this);
            if (deep)
                copy._fill = _fill?.Clone();
            return copy;
        }

        private void CopyFrom(TextFormat format)
        {
            _fontSize = format._fontSize;
            _bold = format._bold;
            _italic = format._italic;
            _underline = format._underline;
            _strike = format._strike;
            _kernAt = format._kernAt;
            _charSpacing = format._charSpacing;
            _baselineShift = format._baselineShift;
            _normalizeHeight = format._normalizeHeight;
            _capitalization = format._capitalization;
            _fontName = format._fontName;
            _fill = format._fill;
            _stroke = format._stroke;
            _runEffects = format._runEffects;
            _locale = format._locale;
            _altLocale = format._altLocale;
        }

        /// <summary>Takes from <paramref name="format"/> each value this format doesn't give.</summary>
        public void Merge(TextFormat format)
        {
            if (format == null)
                return;
            _fontSize = _fontSize ?? format._fontSize;
            _bold = _bold ?? format._bold;
            _italic = _italic ?? format._italic;
            _underline = _underline ?? format._underline;
            _strike = _strike ?? format._strike;
            _kernAt = _kernAt ?? format._kernAt;
            _charSpacing = _charSpacing ?? format._charSpacing;
            _baselineShift = _baselineShift ?? format._baselineShift;
            _normalizeHeight = _normalizeHeight ?? format._normalizeHeight;
            if (_capitalization == TextCaps.Unspecified)
                _capitalization = format._capitalization;
            _fontName = _fontName ?? format._fontName;
            _fill = _fill ?? format._fill;
            _stroke = _stroke ?? format._stroke;
            if (_runEffects._innerArray == null)
                _runEffects = format._runEffects;
            _locale = _locale ?? format._locale;
            _altLocale = _altLocale ?? format._altLocale;
        }

        /// <summary>A new format: <paramref name="format"/>'s values over <paramref name="baseFormat"/>'s.</summary>
        public static TextFormat Merge(TextFormat format, TextFormat baseFormat)
        {
            var result = format != null ? format.Clone() : new TextFormat();
            result.Merge(baseFormat);
            return result;
        }

        /// <summary>Overrides this format with each value <paramref name="format"/> gives.</summary>
        public void Update(TextFormat format)
        {
            if (format == null)
                return;
            var merged = Merge(format, this);
            CopyFrom(merged);
        }

        /// <summary>
        /// Unsets in place each value <paramref name="inherited"/> gives the same (the rule of
        /// TextBodyProperties.RemoveInheritedValues, for a run's format against a chart's default).
        /// </summary>
        internal void Update(Spreadsheet.Charts.ChartObject chartObject, TextFormat inherited)
        {
            UpdateInside(chartObject, inherited, default(GrapeCity.Core.SchemeColor));
        }

        /// <summary>
        /// As Update; the fills are compared with style colours resolved by the chart's colour style
        /// and <paramref name="styleColor"/>. Returns this format, or null when no value is left.
        /// </summary>
        internal TextFormat UpdateInside(Spreadsheet.Charts.ChartObject chartObject, TextFormat inherited, GrapeCity.Core.SchemeColor styleColor)
        {
            if (inherited == null)
                return this;
            if (_fontSize == inherited._fontSize) _fontSize = null;
            if (_bold == inherited._bold) _bold = null;
            if (_italic == inherited._italic) _italic = null;
            if (_underline == inherited._underline) _underline = null;
            if (_strike == inherited._strike) _strike = null;
            if (_kernAt == inherited._kernAt) _kernAt = null;
            if (_charSpacing == inherited._charSpacing) _charSpacing = null;
            if (_baselineShift == inherited._baselineShift) _baselineShift = null;
            if (_normalizeHeight == inherited._normalizeHeight) _normalizeHeight = null;
            if (_capitalization == inherited._capitalization) _capitalization = TextCaps.Unspecified;
            if (_fontName == inherited._fontName) _fontName = null;
            if (_fill != null && inherited._fill != null && _fill.Equals(inherited._fill, chartObject?.ColorStyle, styleColor)) _fill = null;
            if (_stroke != null && _stroke.Equals(inherited._stroke)) _stroke = null;
            if (_runEffects._innerArray != null && _runEffects.Equals(inherited._runEffects)) _runEffects = default;
            if (_locale == inherited._locale) _locale = null;
            if (_altLocale == inherited._altLocale) _altLocale = null;
            return Equals(new TextFormat()) ? null : this;
        }

        /// <summary>Reads the rPr/defRPr/endParaRPr element the reader is on; leaves the reader on its end.</summary>
        internal void Import(XmlReader reader, PackagePart part, ImportContext context)
        {
            string value;
            if ((value = reader.GetAttribute("sz")) != null)
                _fontSize = int.Parse(value, CultureInfo.InvariantCulture) / 100.0;
            if ((value = reader.GetAttribute("b")) != null)
                _bold = value == "1" || value == "true";
            if ((value = reader.GetAttribute("i")) != null)
                _italic = value == "1" || value == "true";
            if ((value = reader.GetAttribute("u")) != null && System.Array.IndexOf(UnderlineNames, value) >= 0)
                _underline = (TextUnderline)System.Array.IndexOf(UnderlineNames, value);
            if ((value = reader.GetAttribute("strike")) != null && System.Array.IndexOf(StrikeNames, value) >= 0)
                _strike = (TextStrike)System.Array.IndexOf(StrikeNames, value);
            if ((value = reader.GetAttribute("kern")) != null)
                _kernAt = int.Parse(value, CultureInfo.InvariantCulture);
            if ((value = reader.GetAttribute("spc")) != null)
                _charSpacing = int.Parse(value, CultureInfo.InvariantCulture);
            if ((value = reader.GetAttribute("baseline")) != null)
                _baselineShift = int.Parse(value.TrimEnd('%'), CultureInfo.InvariantCulture);
            if ((value = reader.GetAttribute("normalizeH")) != null)
                _normalizeHeight = value == "1" || value == "true";
            if ((value = reader.GetAttribute("cap")) != null && System.Array.IndexOf(CapNames, value) > 0)
                _capitalization = (TextCaps)System.Array.IndexOf(CapNames, value);
            _locale = reader.GetAttribute("lang") ?? _locale;
            _altLocale = reader.GetAttribute("altLang") ?? _altLocale;
            if (reader.IsEmptyElement)
                return;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement)
                    return;
                if (reader.NodeType != XmlNodeType.Element)
                    continue;
                switch (reader.LocalName)
                {
                    case "latin":
                        _fontName = reader.GetAttribute("typeface");
                        reader.IgnoreReadingElement();
                        break;
                    case "solidFill":
                        var fill = new SolidColorBrush();
                        fill.ReadFromXml(reader);
                        _fill = fill;
                        break;
                    default:
                        reader.IgnoreReadingElement();
                        break;
                }
            }
        }

        /// <summary>Writes the format as &lt;prefix:localName&gt; with the values it gives.</summary>
        internal void Export(XmlWriter writer, PackagePart part, ExportContext context, bool v8Scope, ref int drawingIdCounter, string localName, string prefix = "a")
        {
            var inv = CultureInfo.InvariantCulture;
            writer.WriteStartElement(prefix, localName, null);
            if (_locale != null)
                writer.WriteAttributeString("lang", _locale);
            if (_altLocale != null)
                writer.WriteAttributeString("altLang", _altLocale);
            if (_kernAt.HasValue)
                writer.WriteAttributeString("kern", _kernAt.Value.ToString(inv));
            if (_fontSize.HasValue)
                writer.WriteAttributeString("sz", ((int)System.Math.Round(_fontSize.Value * 100)).ToString(inv));
            if (_bold.HasValue)
                writer.WriteAttributeString("b", _bold.Value ? "1" : "0");
            if (_italic.HasValue)
                writer.WriteAttributeString("i", _italic.Value ? "1" : "0");
            if (_underline.HasValue)
                writer.WriteAttributeString("u", UnderlineNames[(int)_underline.Value]);
            if (_strike.HasValue)
                writer.WriteAttributeString("strike", StrikeNames[(int)_strike.Value]);
            if (_capitalization != TextCaps.Unspecified)
                writer.WriteAttributeString("cap", CapNames[(int)_capitalization]);
            if (_charSpacing.HasValue)
                writer.WriteAttributeString("spc", _charSpacing.Value.ToString(inv));
            if (_normalizeHeight.HasValue)
                writer.WriteAttributeString("normalizeH", _normalizeHeight.Value ? "1" : "0");
            if (_baselineShift.HasValue)
                writer.WriteAttributeString("baseline", ((int)System.Math.Round(_baselineShift.Value)).ToString(inv));
            _fill?.WriteXml(writer, part, context, v8Scope, ref drawingIdCounter, prefix);
            if (_fontName != null)
            {
                writer.WriteStartElement(prefix, "latin", null);
                writer.WriteAttributeString("typeface", _fontName);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
    }
}
