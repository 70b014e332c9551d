/*
 * Represents one palette color as four 16-bit channels and converts it to the 32-bit ARGB values
 * used when indexed pixels are expanded. Each conversion keeps only the high byte of each channel,
 * and ToStraightArgb also divides out alpha. Equality compares all four channels, and the ToString
 * overloads place the channels into a localized format string.
 */
using System;
using System.Globalization;
using GrapeCity.Documents.Imaging.Localization;

namespace GrapeCity.Documents.Imaging
{
    public struct PaletteEntry : IEquatable<PaletteEntry>, IFormattable
    {
        private ushort _r, _g, _b, _a;

        #region constructor
        /// <summary>
        /// Alpha defaults to 0xffff, fully opaque, and each int argument keeps only its low 16
        /// bits.
        /// </summary>
        public PaletteEntry(int r, int g, int b)
        {
            _r = (ushort)r;
            _g = (ushort)g;
            _b = (ushort)b;
            _a = 0xffff;
        }

        public PaletteEntry(int r, int g, int b, int a)
        {
            _r = (ushort)r;
            _g = (ushort)g;
            _b = (ushort)b;
            _a = (ushort)a;
        }
        #endregion

        #region Properties
        public ushort R
        {
            get => _r;
            set => _r = value;
        }
        public ushort G
        {
            get => _g;
            set => _g = value;
        }
        public ushort B
        {
            get => _b;
            set => _b = value;
        }
        public ushort A
        {
            get => _a;
            set => _a = value;
        }
        #endregion

        #region Convert
        /// <summary>
        /// Places the high byte of each channel into the red, green and blue bytes and forces alpha
        /// to 0xff; for example, R = 0x12AB gives a red byte of 0x12.
        /// </summary>
        internal uint ToOpaqueArgb()
        {
            uint dst = (uint)(((_r) & 0xff00) << 8);
            dst |= (uint)((_g) & 0xff00);
            dst |= (uint)((_b) & 0xff00) >> 8;
            return dst | 0xff000000;
        }
        internal uint ToArgb()
        {
            uint dst = (uint)(((_r) & 0xff00) << 8);
            dst |= (uint)((_g) & 0xff00);
            dst |= (uint)((_b) & 0xff00) >> 8;
            // The high byte of alpha goes into the top byte, so A = 0x8000 yields an alpha of
            // 0x80.
            return dst | ((uint)((_a) & 0xff00) << 16);
        }
        /// <summary>
        /// Treats the channels as premultiplied, divides them by alpha, clamps at 1 and rounds to
        /// 0..255. With A = 0x8000 and R = 0x4000, 0.5 * 255 + 0.5 gives 128, so red and alpha are
        /// both 0x80. Alpha 0 returns 0x00ffffff, and full alpha skips the division.
        /// </summary>
        internal uint ToStraightArgb()
        {
            int alpha = _a;
            if (alpha == 0)
                return (uint)0x00ffffff;
            if (alpha == 0xffff)
                return ToOpaqueArgb();
            float premul = 1.0f / alpha;
            uint dst = (uint)(alpha >> 8);
            dst <<= 8;
            dst |= (uint)(Math.Min(premul * _r, 1f) * 255 + 0.5f);
            dst <<= 8;
            dst |= (uint)(Math.Min(premul * _g, 1f) * 255 + 0.5f);
            dst <<= 8;
            dst |= (uint)(Math.Min(premul * _b, 1f) * 255 + 0.5f);
            return dst;
        }


        #endregion

        #region Operators
        public static bool operator ==(PaletteEntry left, PaletteEntry right)
        {
            return ((left._g == right._g) && (left._a == right._a) && (left._r == right._r) && (left._b == right._b));
        }

        public static bool operator !=(PaletteEntry left, PaletteEntry right)
        {
            return ((left._g != right._g) || (left._a != right._a) || (left._r != right._r) || (left._b != right._b));
        }
        #endregion

        #region Object.Equals
        public override int GetHashCode()
        {
            uint r = _r;
            r = (r << 24) | (r >> 8);
            r ^= (uint)(_g << 16);
            r ^= (uint)(_b << 8);
            return (int)r ^ _a;
        }

        public bool Equals(PaletteEntry other)
        {
            return ((_g == other._g) && (_a == other._a) && (_r == other._r) && (_b == other._b));
        }

        public override bool Equals(object value)
        {
            return ((value is PaletteEntry) && Equals((PaletteEntry)value));
        }
        #endregion

        #region Object.ToString
        public override string ToString()
        {
            return string.Format(CultureInfo.CurrentCulture, Strings.PaletteEntryToString, R, G, B, A);
        }

        /// <summary>
        /// A null format falls back to the default text; otherwise each channel is formatted with
        /// format in the current culture before being placed in the template.
        /// </summary>
        public string ToString(string? format)
        {
            if (format == null)
                return ToString();
            var ci = CultureInfo.CurrentCulture;
            return string.Format(ci, Strings.PaletteEntryToString, R.ToString(format, ci), G.ToString(format, ci), B.ToString(format, ci), A.ToString(format, ci));
        }

        public string ToString(IFormatProvider? formatProvider)
        {
            return string.Format(formatProvider, Strings.PaletteEntryToString, R, G, B, A);
        }

        public string ToString(string? format, IFormatProvider? formatProvider)
        {
            if (format == null)
                return ToString(formatProvider);
            return string.Format(formatProvider, Strings.PaletteEntryToString, R.ToString(format, formatProvider), G.ToString(format, formatProvider), B.ToString(format, formatProvider), A.ToString(format, formatProvider));
        }
        #endregion

    }
}
