using System;
using GrapeCity.Core;
using GrapeCity.Spreadsheet.IO.Biff12;
using KnownColor = System.Drawing.KnownColor;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// A cell colour as the workbook stores it: automatic, a palette index, an ARGB value (a known colour keeps its
    /// name) or a theme colour, each with a tint (-1..1, kept as the file's signed 16-bit n/32767).
    /// </summary>
    public struct Color : IEquatable<Color>
    {
        internal ColorType _colorType;
        /// <summary>Palette index (Index colours; public colour indexes are stored 8 higher).</summary>
        internal int _index;
        /// <summary>ARGB (ARGB colours) or the theme colour number (Theme colours).</summary>
        internal int _value;
        /// <summary>Tint and shade in 32767ths.</summary>
        internal short _tint;
        /// <summary>The known colour an ARGB colour was made from; 0 for a plain ARGB value.</summary>
        internal KnownColor _knownColor;

        private const double TintScale = 32767.0;

        internal static readonly Color AutoInternal = default(Color);
        internal static readonly Color EmptyInternal = new Color { _colorType = ColorType.None };

        /// <summary>The automatic colour.</summary>
        public static Color Auto => AutoInternal;
        /// <summary>No colour.</summary>
        public static Color Empty => EmptyInternal;
        public static Color Window => FromKnownColor(KnownColor.Window);
        public static Color WindowText => FromKnownColor(KnownColor.WindowText);

        internal ThemeColors _themeColor => (ThemeColors)_value;
        internal uint _valueUInt => unchecked((uint)_value);

        public ColorType Type => _colorType;

        public double Tint
        {
            get => _tint / TintScale;
            set => _tint = (short)Math.Round(Math.Max(-1.0, Math.Min(1.0, value)) * TintScale);
        }

        public byte A => (byte)(_value >> 24);
        public byte R => (byte)(_value >> 16);
        public byte G => (byte)(_value >> 8);
        public byte B => (byte)_value;

        public static Color FromArgb(int argb) => new Color { _colorType = ColorType.ARGB, _value = argb };

        public static Color FromArgb(uint argb) => FromArgb(unchecked((int)argb));

        public static Color FromArgb(int red, int green, int blue) => FromArgb(255, red, green, blue);

        public static Color FromArgb(int alpha, int red, int green, int blue) =>
            FromArgb((alpha & 0xFF) << 24 | (red & 0xFF) << 16 | (green & 0xFF) << 8 | (blue & 0xFF));

        public static Color FromKnownColor(KnownColor knownColor, double tint = 0.0)
        {
            var color = FromArgb(System.Drawing.Color.FromKnownColor(knownColor).ToArgb());
            color._knownColor = knownColor;
            color.Tint = tint;
            return color;
        }

        public static Color FromThemeColor(ThemeColors themeColor, double tint = 0.0)
        {
            var color = new Color { _colorType = ColorType.Theme, _value = (int)themeColor };
            color.Tint = tint;
            return color;
        }

        /// <summary>A public colour index (0..55): stored 8 higher, as IFont.ColorIndex reads it back.</summary>
        public static Color FromIndexedColor(int index, double tint = 0.0) => FromIndexedColorInternal(index + 8L, tint);

        /// <summary>A palette index as the file stores it (64/65 are the window text/window colours).</summary>
        internal static Color FromIndexedColorInternal(long index, double tint = 0.0)
        {
            var color = new Color { _colorType = ColorType.Index, _index = (int)index };
            color.Tint = tint;
            return color;
        }

        public bool IsEmpty() => _colorType == ColorType.None;

        /// <summary>The public colour index (0..55) of a palette colour, as FromIndexedColor takes it.</summary>
        public int ToIndexedColor() => _index - 8;

        /// <summary>The theme colour a Theme colour stands for; NotThemeColor for the other kinds.</summary>
        public SchemeThemeColors ToThemeColors() => _colorType == ColorType.Theme ? (SchemeThemeColors)_value : SchemeThemeColors.NotThemeColor;

        public bool IsAutoColor() => _colorType == ColorType.Auto;

        /// <summary>Automatic or not set.</summary>
        internal bool IsNoDefinedColor() => _colorType == ColorType.Auto || _colorType == ColorType.None;

        /// <summary>The "no colour" palette index (-4142) an import leaves in colours it did not read.</summary>
        internal bool IsIndexedColorNone => _colorType == ColorType.Index && _index == -4142;

        public bool IsKnownColor() => _colorType == ColorType.ARGB && _knownColor != 0;

        /// <summary>A plain ARGB value with no tint: comparable by <see cref="_valueUInt"/> without the workbook.</summary>
        internal bool IsArgbComparable() => _colorType == ColorType.ARGB && _tint == 0;

        /// <summary>The ARGB value with the tint applied; palette colours through the default palette.</summary>
        public int ToArgb()
        {
            int argb;
            switch (_colorType)
            {
                case ColorType.ARGB:
                    argb = _value;
                    break;
                case ColorType.Index:
                    argb = _index == 64 ? System.Drawing.SystemColors.WindowText.ToArgb()
                        : _index == 65 ? System.Drawing.SystemColors.Window.ToArgb()
                        : (uint)_index < 64 ? WorkbookStyleStorage.DefaultColorPalette[_index] : _value;
                    break;
                default:
                    return _value;
            }
            return ApplyTint(argb, Tint);
        }

        /// <summary>Excel's tint: luminance scaled toward black (tint &lt; 0) or white (tint &gt; 0).</summary>
        internal static int ApplyTint(int argb, double tint)
        {
            if (tint == 0.0)
                return argb;
            var hsl = Imaging.HslColor.FromRGB(argb);
            hsl.Luminosity = tint < 0 ? (float)(hsl.Luminosity * (1.0 + tint)) : (float)(hsl.Luminosity * (1.0 - tint) + tint);
            return (argb & unchecked((int)0xFF000000)) | (hsl.ToArgb() & 0xFFFFFF);
        }

        /// <summary>The grey of the same brightness (0.299 R + 0.587 G + 0.114 B).</summary>
        public Color ToGrayscale(IWorkbook workbook = null)
        {
            if (_colorType == ColorType.Auto || _colorType == ColorType.None)
                return this;
            var argb = (workbook is Workbook book ? book.WorkbookSet.ColorManager.ToArgbColor(book, this) : this).ToArgb();
            int gray = (int)Math.Round(((argb >> 16) & 0xFF) * 0.299 + ((argb >> 8) & 0xFF) * 0.587 + (argb & 0xFF) * 0.114);
            return FromArgb((argb >> 24) & 0xFF, gray, gray, gray);
        }

        /// <summary>
        /// The DrawingML colour: a theme colour stays a scheme colour (its tint as lumMod/lumOff), a palette index an
        /// indexed colour; the automatic colour stays automatic when <paramref name="keepAuto"/> is set, else it is the
        /// window text colour.
        /// </summary>
        public SchemeColor ToSchemeColor(IWorkbook workbook, bool keepAuto = false)
        {
            SchemeColor result;
            switch (_colorType)
            {
                case ColorType.Auto:
                    return keepAuto ? SchemeColor.Default : SchemeColor.CreateSystemColor((int)KnownColor.WindowText);
                case ColorType.None:
                    return SchemeColor.Empty;
                case ColorType.Theme:
                    double tint = Tint;
                    if (tint == 0.0)
                        return SchemeColor.CreateThemeColor((SchemeThemeColors)_value);
                    if (tint < 0)
                        return SchemeColor.CreateThemeColor((SchemeThemeColors)_value, new ColorTransform(ColorTransformType.LuminanceModulation, 1.0 + tint));
                    return SchemeColor.CreateThemeColor((SchemeThemeColors)_value,
                        new ColorTransform(ColorTransformType.LuminanceModulation, 1.0 - tint), new ColorTransform(ColorTransformType.LuminanceOffset, tint));
                case ColorType.Index:
                    if (_tint == 0)
                        return SchemeColor.CreateIndexedColor(_index);
                    result = SchemeColor.CreateArgbColor(workbook is Workbook book ? book.WorkbookSet.ColorManager.ToArgbColor(book, this)._value : ToArgb());
                    return result;
                default:
                    return SchemeColor.CreateArgbColor(ToArgb());
            }
        }

        /// <summary>BIFF12 Color: xColorType in bits 1-7 of the first byte, index, nTintAndShade, then R, G, B, A.</summary>
        internal void ImportBiff12(Biff12RecordVisitor record)
        {
            int type = record.ReadByte() >> 1;
            int index = record.ReadByte();
            short tint = unchecked((short)(record.ReadByte() | record.ReadByte() << 8));
            int r = record.ReadByte(), g = record.ReadByte(), b = record.ReadByte(), a = record.ReadByte();
            switch (type)
            {
                case 0: this = AutoInternal; break;
                case 1: this = FromIndexedColorInternal(index); break;
                case 2: this = FromArgb(a, r, g, b); break;
                case 3: this = FromThemeColor((ThemeColors)index); break;
                default: this = EmptyInternal; return;
            }
            _tint = tint;
        }

        /// <summary>The colour of a BrtColor14 record (the x14 data bar and colour scale colours): the same layout.</summary>
        internal void ImportBiff12_14(Biff12RecordVisitor record) => ImportBiff12(record);

        public bool Equals(Color other) => Equals(ref other);

        internal bool Equals(ref Color other) =>
            _colorType == other._colorType && _tint == other._tint && _knownColor == other._knownColor &&
            (_colorType == ColorType.Index ? _index == other._index : _value == other._value);

        public override bool Equals(object obj) => obj is Color other && Equals(ref other);

        public override int GetHashCode() => ((int)_colorType << 24) ^ _tint ^ (_colorType == ColorType.Index ? _index : _value);

        public override string ToString()
        {
            switch (_colorType)
            {
                case ColorType.Auto: return "Auto";
                case ColorType.None: return "Empty";
                case ColorType.Index: return "Index " + _index;
                case ColorType.Theme: return _themeColor + (_tint != 0 ? " " + Tint : "");
                default: return IsKnownColor() ? _knownColor.ToString() : "#" + _value.ToString("X8");
            }
        }
    }
}
