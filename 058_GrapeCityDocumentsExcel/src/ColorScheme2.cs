/*
 * Holds a named theme color scheme as a fixed array of twelve colors indexed by the ThemeColor
 * enumeration, and derives lighter or darker variants of those colors. The indexer reads and
 * writes slots, Clone copies every slot into a new scheme, and GetTintedColor reads a slot and
 * passes it to the static ApplyTint. ApplyTint converts the color to HslColor, shifts its k
 * component, and rebuilds it with the other components unchanged.
 */
using GrapeCity.Documents.Excel.Resources;
using System;
namespace GrapeCity.Documents.Excel
{
    internal class ColorScheme2
    {
        private string name;
        internal Color2[] colors;

        private const int ColorCount = 12;

        public string Name {
            get {
                return name;
            }
            set {
                name = value;
            }
        }

        public int Count { 
            get {
                return ColorCount;
            }
        }

        public ColorScheme2()
        {
            // Every scheme gets exactly ColorCount slots, which is why Count can return the
            // constant instead of the array length.
            this.colors = new Color2[ColorCount];
        }

        public ColorScheme2 Clone()
        {
            ColorScheme2 newPalette = new ColorScheme2();
            newPalette.Name = this.Name;
            for (int n = 0; n < ColorCount; n++)
            {
                // Each slot is rebuilt through Color2.b from its fl value, so the clone gets its
                // own Color2 values rather than references to this scheme's slots.
                newPalette.colors[n] = Color2.b(this.colors[n].fl);
            }
            return newPalette;
        }

        [System.Runtime.CompilerServices.IndexerName("Color")]
        public Color2 this[ThemeColor index]
        {
            get
            {
                int num = (int)index;

                // A negative enum value yields Color2.lop instead of reading the array.
                if (num < 0)
                {
                    return Color2.lop;
                }

                return this.colors[num];
            }
            set
            {
                // Writes outside 0 to 11 are silently dropped, so assigning an unsupported
                // ThemeColor leaves the scheme unchanged.
                if (((int)index) >= 0 && ((int)index) < ColorCount)
                {
                    this.colors[(int)index] = value;
                }
            }
        }

        public Color2 GetTintedColor(ThemeColor themeColor, double tint)
        {
            Color2 color = this[themeColor];

            if (tint == 0)
            {
                return color;
            }

            return ApplyTint(color, tint);
        }

        public static Color2 ApplyTint(Color2 color, double tint)
        {
            if (tint == 0)
            {
                return color;
            }

            HslColor hls = new HslColor(color);

            double result;

            // A positive tint moves k toward 240 and rounds up. For example, k = 120 and tint =
            // 0.5 give (240 - 120) * 0.5 = 60, so k becomes 180.
            if (tint > 0)
            {
                result = (240 - hls.k) * tint;
                return HslColor.e(hls.l, hls.k + (int)System.Math.Ceiling(result), hls.m, color.ff);
            }
            else
            {
                // A negative tint scales k down toward 0, and the cast truncates. For example, k =
                // 100 and tint = -0.25 give 25, so k becomes 75.
                double result2 = hls.k * -tint;
                return HslColor.e(hls.l, hls.k - (int)result2, hls.m, color.ff);
            }
        }
    }
}
