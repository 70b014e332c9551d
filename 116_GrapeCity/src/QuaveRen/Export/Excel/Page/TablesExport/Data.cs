/*
 * Immutable value types that describe a cell's font, borders, number format, fill and alignment;
 * CellStyle combines a CellFormat with a CellStyleFormat. Each type overrides Equals and
 * GetHashCode field by field. Two separately built instances with the same settings therefore
 * compare equal and hash alike, so they work as dictionary or set keys. Equals unboxes obj
 * directly, so passing null or another type throws instead of returning false.
 */
using System;
using System.Drawing;
using System.Linq;

namespace GrapeCity.QuaveRen.Export.Excel.Page.TablesExport
{
    internal struct FontData
    {
        public FontData(string fontFamily, float fontSize, bool bold, bool italic, bool underline, bool doubleUnderline, bool strikethrough, Color color)
        {
            FontFamily = fontFamily;
            FontSize = fontSize;
            Bold = bold;
            Italic = italic;
            Underline = underline;
            DoubleUnderline = doubleUnderline;
            Strikethrough = strikethrough;
            Color = color;
        }

        public readonly string FontFamily;
        public readonly float FontSize;
        public readonly bool Bold;
        public readonly bool Italic;
        public readonly bool Underline;
        public readonly bool DoubleUnderline;
        public readonly bool Strikethrough;
        public readonly Color Color;

        /// <summary>
        /// Arial at 10 pt, with no bold, italic, underline or strikethrough, in black.
        /// </summary>
        public static FontData Default => new FontData("Arial", 10f, false, false, false, false, false, Color.Black);

        public override int GetHashCode()
        {
            // Each flag maps to 1 or 2 rather than 0 or 1, so false also changes the hash. Each
            // flag sits in its own 4-bit slot: Bold true adds 0x10 and false adds 0x20. Shifts
            // bind tighter than ^.
            return
                (FontFamily ?? string.Empty).GetHashCode() ^
                FontSize.GetHashCode() ^
                (Bold ? 0x01 : 0x02) << 4 ^
                (Italic ? 0x01 : 0x02) << 8 ^
                (Underline ? 0x01 : 0x02) << 12 ^
                (Strikethrough ? 0x01 : 0x02) << 16 ^
                (DoubleUnderline ? 0x01 : 0x02) << 20 ^
                Color.ToArgb();
        }

        public override bool Equals(object obj)
        {
            var other = (FontData)obj;

            // Colours are compared by ARGB value, so a named colour equals an unnamed one with the
            // same components; the hash also uses ToArgb to match.
            return other.FontFamily == FontFamily &&
                   other.FontSize == FontSize &&
                   other.Bold == Bold &&
                   other.Italic == Italic &&
                   other.Underline == Underline &&
                   other.DoubleUnderline == DoubleUnderline &&
                   other.Strikethrough == Strikethrough &&
                   other.Color.ToArgb() == Color.ToArgb();
        }
    }

    /// <summary>
    /// Per-side border colours, styles and widths. Each array must hold four entries, because
    /// GetHashCode and Equals read indexes 0..3 without checking the length.
    /// </summary>
    internal struct Borders
    {
        public Borders(Color[] ltrbColors, string[] ltrbStyles, float[] ltrbWidths)
        {
            LtrbColors = ltrbColors;
            LtrbStyles = ltrbStyles;
            LtrbWidths = ltrbWidths;
        }

        public readonly Color[] LtrbColors; // left top right bottom
        public readonly string[] LtrbStyles; // left top right bottom
        public readonly float[] LtrbWidths; // left top right bottom
        /// <summary>
        /// Every side is transparent, styled "None" and 0 wide.
        /// </summary>
        public static Borders Empty => new Borders(new[] { Color.Transparent, Color.Transparent, Color.Transparent, Color.Transparent }, new[] { "None", "None", "None", "None" }, new float[4]);
        /// <summary>
        /// True when any one aspect turns off all four sides: all colours fully transparent, all
        /// styles empty or "None" in any case, or all widths zero or negative. Solid black sides
        /// with width 0 therefore still count as none.
        /// </summary>
        public bool IsNone =>
            LtrbColors.All(c => c.A == 0) ||
            LtrbStyles.All(s => string.IsNullOrEmpty(s) || s.Equals("None", StringComparison.InvariantCultureIgnoreCase)) ||
            LtrbWidths.All(w => w <= 0);

        public override int GetHashCode()
        {
            int result = 0x01;
            for (int i = 0; i < 4; i++)
            {
                result ^= LtrbColors[i].ToArgb();
                // Lower-cased so the hash agrees with the case-insensitive style comparison in
                // Equals; a null style hashes like an empty one.
                result ^= (LtrbStyles[i] ?? string.Empty).ToLowerInvariant().GetHashCode();
                result ^= LtrbWidths[i].GetHashCode();
            }

            return result;
        }

        public override bool Equals(object obj)
        {
            var other = (Borders)obj;
            for (int i = 0; i < 4; i++)
            {
                // Sides are compared pairwise by index, so borders with sides swapped are unequal
                // even though XOR gives them the same hash.
                if (other.LtrbColors[i].ToArgb() != LtrbColors[i].ToArgb() ||
                    !(other.LtrbStyles[i] ?? string.Empty).Equals(LtrbStyles[i] ?? string.Empty, StringComparison.InvariantCultureIgnoreCase) ||
                    other.LtrbWidths[i] != LtrbWidths[i])
                {
                    return false;
                }
            }

            return true;
        }
    }

    internal struct CellFormat
    {
        public CellFormat(FontData fontData, Color fill, string format, Borders borders)
        {
            FontData = fontData;
            Fill = fill;
            // A null format is stored as empty, so Equals and GetHashCode need no null check on
            // it.
            Format = format ?? string.Empty;
            Borders = borders;
        }

        public readonly FontData FontData;
        public readonly Color Fill;
        public readonly string Format;
        public readonly Borders Borders;

        public override bool Equals(object obj)
        {
            var other = (CellFormat)obj;
            return other.FontData.Equals(FontData)
                   && other.Fill == Fill
                   && other.Format == Format
                   && other.Borders.Equals(Borders);
        }

        public override int GetHashCode()
        {
            return FontData.GetHashCode() ^ Fill.ToArgb() ^ Format.GetHashCode() ^ Borders.GetHashCode();
        }
    }

    /// <summary>
    /// Alignment, wrapping, right-to-left and text orientation for a cell.
    /// </summary>
    internal struct CellStyleFormat
    {
        public CellStyleFormat(HAlign hAlign, VAlign vAlign, bool wrapText, bool rtl, short orientation)
        {
            HAlign = hAlign;
            VAlign = vAlign;
            WrapText = wrapText;
            Rtl = rtl;
            Orientation = orientation;
        }

        public readonly HAlign HAlign;
        public readonly VAlign VAlign;
        public readonly bool WrapText;
        public readonly bool Rtl;
        public readonly short Orientation;

        public override bool Equals(object obj)
        {
            var other = (CellStyleFormat)obj;
            return other.HAlign == HAlign &&
                   other.VAlign == VAlign &&
                   other.WrapText == WrapText &&
                   other.Rtl == Rtl &&
                   other.Orientation == Orientation;
        }

        public override int GetHashCode()
        {
            // HAlign fills the low bits, then VAlign, the two flags as 1 or 2, and Orientation
            // shifted into the upper half. For example, HAlign 1 and VAlign 2 give 0x01 ^ 0x20
            // before the flags are added.
            return (int)HAlign ^ (int)VAlign << 4 ^ (WrapText ? 0x01 : 0x02) << 8 ^ (Rtl ? 0x01 : 0x02) << 12 ^ Orientation << 16;
        }
    }

    internal struct CellStyle
    {
        public CellStyle(CellFormat format, CellStyleFormat styleFormat)
        {
            Format = format;
            StyleFormat = styleFormat;
        }

        public readonly CellFormat Format;
        public readonly CellStyleFormat StyleFormat;

        public override bool Equals(object obj)
        {
            var other = (CellStyle)obj;

            return other.Format.Equals(Format) && other.StyleFormat.Equals(StyleFormat);
        }

        public override int GetHashCode()
        {
            // Combines the hashes of both parts, matching Equals, which compares both.
            return Format.GetHashCode() ^ StyleFormat.GetHashCode();
        }
    }
}
