/*
 * Wraps System.Drawing.Color with helpers that convert colors to and from packed integers (ARGB,
 * RGB and OLE byte orders), eight-digit hex strings and HTML text, and that look colors up by
 * name. The static constructor fills the shortcut fields and builds a case-insensitive name table,
 * which TryGetColorByName then reads; both are ready before any member of the class is used.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Reflection;

namespace C1.Win.Interop
{
    using Color = System.Drawing.Color;

    static class C1Colors
    {
        static C1Colors()
        {
            Transparent = Color.Transparent;
            Black       = Color.Black;
            Magenta     = Color.Magenta;
            Blue        = Color.Blue;
            White       = Color.White;
            Red         = Color.Red;
            Orange      = Color.Orange;
            Green       = Color.Green;

            // Reflection collects every readable public static Color property of Color, such as
            // Red or Transparent, so the table holds the names the framework predefines.
            var props = typeof(Color).GetProperties(BindingFlags.Static | BindingFlags.Public);

            // OrdinalIgnoreCase lets "red" and "Red" find the same entry.
            _colors = new Dictionary<string, Color>(StringComparer.OrdinalIgnoreCase);

            foreach (var prop in props)
            {
                if (prop.CanRead && prop.PropertyType == typeof(Color))
                {
                    _colors.Add(prop.Name, (Color)prop.GetValue(null, null));
                }
            }
        }

        public static readonly Color Transparent;
        public static readonly Color Black;
        public static readonly Color Magenta;
        public static readonly Color Blue;
        public static readonly Color White;
        public static readonly Color Red;
        public static readonly Color Orange;
        public static readonly Color Green;

        private static Dictionary<string, Color> _colors;

        public static bool IsVisible(Color value)
        {
            // An empty color, or any color with zero alpha, counts as invisible.
            return !value.IsEmpty && value.A > 0;
        }

        public static string ColorToString(Color v)
        {
            // Alpha comes first, with two uppercase hex digits per channel: opaque red gives
            // "FFFF0000", the form TryColorFromString reads back.
            return String.Format("{0:X2}{1:X2}{2:X2}{3:X2}", v.A, v.R, v.G, v.B);
        }

        public static bool TryColorFromString(string v, out Color c)
        {
            // c stays Transparent whenever false is returned, whether the string is null, not
            // eight characters long, or not hex.
            c = Transparent;

            if (String.IsNullOrEmpty(v) || v.Length != 8)
            {
                return false;
            }

            byte a, r, g, b;

            if (!byte.TryParse(v.Substring(0, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out a)
                || !byte.TryParse(v.Substring(2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out r)
                || !byte.TryParse(v.Substring(4, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out g)
                || !byte.TryParse(v.Substring(6, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out b))
            {
                return false;
            }

            c = FromArgb(a, r, g, b);
            return true;
        }

        public static bool AreColorsEqual(Color v1, Color v2)
        {
            // Empty equals only Empty; other colors compare by packed ARGB alone, so a named color
            // equals an unnamed one with the same channels.
            if (v1.IsEmpty && v2.IsEmpty)
            {
                return true;
            }

            if (v1.IsEmpty || v2.IsEmpty)
            {
                return false;
            }

            return v1.ToArgb() == v2.ToArgb();
        }

        public static bool IsOpaque(Color value)
        {
            return value.A == 255;
        }

        public static bool IsTransparent(Color value)
        {
            return value.A == 0;
        }

        public static Color FromRgb(int v)
        {
            // The low 24 bits are read as 0xRRGGBB and alpha is forced to 255, so 0x0000FF gives
            // opaque blue and the top byte is ignored.
            return Color.FromArgb(255, (byte)(v >> 16 & 255), (byte)(v >> 8 & 255), (byte)(v & 255));
        }

        public static Color FromRgb(byte r, byte g, byte b)
        {
            return Color.FromArgb(255, r, g, b);
        }

        public static Color FromArgb(int v)
        {
            return Color.FromArgb((byte)(v >> 24 & 255), (byte)(v >> 16 & 255), (byte)(v >> 8 & 255), (byte)(v & 255));
        }

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return Color.FromArgb(a, r, g, b);
        }

        public static bool TryGetColorByName(string name, out Color v)
        {
            // A null name makes the Dictionary throw ArgumentNullException.
            return _colors.TryGetValue(name, out v);
        }

        public static string ColorToHTML(Color v)
        {
            // Color.Empty becomes "none"; any other color gets ColorTranslator's text, which
            // carries no alpha.
            return v == Color.Empty ? "none" : ColorTranslator.ToHtml(v);
        }

        public static void FromArgb(int v, out byte a, out byte r, out byte g, out byte b)
        {
            a = (byte)(v >> 24 & 255);
            r = (byte)(v >> 16 & 255);
            g = (byte)(v >> 8 & 255);
            b = (byte)(v & 255);
        }

        public static int ToArgb(Color c)
        {
            // An alpha of 128 or more lands in the sign bit, so the result is negative.
            return c.A << 24 | c.R << 16 | c.G << 8 | c.B;
        }

        public static int ToArgb(byte a, byte r, byte g, byte b)
        {
            return a << 24 | r << 16 | g << 8 | b;
        }

        public static Color FromOle(int v)
        {
            // OLE colors keep red in the low byte (0x00BBGGRR), so 0x0000FF gives opaque red;
            // alpha is forced to 255.
            return FromRgb((byte)(v & 255), (byte)(v >> 8 & 255), (byte)(v >> 16 & 255));
        }

        public static Color FromOleAlpha(int v)
        {
            // Same byte order as FromOle, but the top byte supplies alpha.
            return FromArgb((byte)(v >> 24 & 255), (byte)(v & 255), (byte)(v >> 8 & 255), (byte)(v >> 16 & 255));
        }

        public static int ToOle(Color v)
        {
            // Reverse of FromOle; alpha is dropped.
            return v.B << 16 | v.G << 8 | v.R;
        }

        public static int ToOle(byte r, byte g, byte b)
        {
            return b << 16 | g << 8 | r;
        }
    }
}
