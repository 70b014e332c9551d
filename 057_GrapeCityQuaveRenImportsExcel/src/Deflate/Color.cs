/*
 * Converts between RGB and HSL so a color's lightness can be shifted by a tint amount, then
 * converted back. Tint picks Lighten or Darken by the sign of the amount. Both go through
 * ToHslColor, scale Lightness, clamp it, and return through HslColor.HslToRgb. RemoveAlpha trims a
 * leading pair of characters from long color strings.
 */
namespace GrapeCity.QuaveRen.Imports.Excel.Deflate
{
    using System;
    using System.Drawing;

    internal static class Color
    {
        public static System.Drawing.Color Tint(this System.Drawing.Color color, double amount)
        {
            // A negative amount darkens by its absolute value and a positive one lightens, so
            // -0.25 calls Darken(0.25).
            return amount < 0 ? color.Darken((float)-amount) : color.Lighten((float)amount);
        }

        private static System.Drawing.Color Lighten(this System.Drawing.Color c, float a)
        {
            var hslColor = c.ToHslColor();
            // Lightness grows in proportion to itself, L*(1+a). For example, L 0.4 with a 0.5
            // gives 0.6.
            hslColor.Lightness = hslColor.Lightness + hslColor.Lightness * a;
            if (hslColor.Lightness > 1)
                hslColor.Lightness = 1.0;
            else if (hslColor.Lightness <= 0)
                hslColor.Lightness = a;
            return hslColor.HslToRgb();
        }

        private static System.Drawing.Color Darken(this System.Drawing.Color c, float a)
        {
            var hslColor = c.ToHslColor();
            // Lightness shrinks in proportion to itself, L*(1-a). For example, L 0.6 with a 0.25
            // gives 0.45; amounts above 1 would go negative and are clamped to 0.
            hslColor.Lightness = hslColor.Lightness - hslColor.Lightness * a;
            if (hslColor.Lightness > 1)
                hslColor.Lightness = 1.0;
            else if (hslColor.Lightness <= 0)
                hslColor.Lightness = 0.0;
            return hslColor.HslToRgb();
        }

        internal static HslColor ToHslColor(this System.Drawing.Color c)
        {
            double r = c.R / 255f;
            double g = c.G / 255f;
            double b = c.B / 255f;
            var max = Math.Max(r, Math.Max(g, b));
            var min = Math.Min(r, Math.Min(g, b));
            var chroma = max - min;
            // Channels are scaled to 0..1, and lightness is the midpoint of the largest and
            // smallest channel.
            var l = (max + min) / 2f;
            double h, s;
            if (0 < l && l < 1)
            {
                double l1;
                if (l <= 0.5)
                    l1 = l;
                else
                    l1 = 1 - l;
                // Saturation is chroma / (2*min(L, 1-L)). It stays 0 at L 0 or 1, where that
                // divisor would be zero.
                s = 0.5 * chroma / l1;
            }
            else
                s = 0;
            double h1;
            // Hue comes from which channel is largest plus the others' offsets, and is scaled to
            // 0..1. Pure red (255,0,0) traces to chroma 1, L 0.5, S 1, h2 = 1 - 1 = 0, so hue 0.
            if (max > 0 && chroma > 0)
            {
                var hDelta = (max - r) / chroma;
                var sDelta = (max - g) / chroma;
                var lDelta = (max - b) / chroma;
                double h2;
                if (r == max)
                    h2 = lDelta - sDelta;
                else if (g == max)
                    h2 = hDelta - lDelta + 2;
                else
                    h2 = sDelta - hDelta + 4;
                if (h2 < 0)
                    h2 += 6;
                h1 = h2 / 6;
            }
            else
                h1 = 0;

            h = h1;

            return new HslColor(h, s, l);
        }

        /// <summary>
        /// Strings longer than seven characters lose their first two, so "FF336699" becomes
        /// "336699", while a seven-character string is returned unchanged.
        /// </summary>
        internal static string RemoveAlpha(this string c)
        {
            if (c.Length > 7) return c.Remove(0, 2);
            return c;
        }
    }

    /// <summary>
    /// Mutable HSL triple with every component expected in 0..1, as ToHslColor produces it.
    /// </summary>
    internal class HslColor
    {
        private double h;
        private double s;
        private double l;

        public double Hue
        {
            get { return h; }
            set { h = value; }
        }

        public double Saturation
        {
            get { return s; }
            set { s = value; }
        }

        public double Lightness
        {
            get { return l; }
            set { l = value; }
        }

        public HslColor(double hue, double saturation, double lightness)
            : base()
        {
            Hue = hue;
            Saturation = saturation;
            Lightness = lightness;
        }

        public System.Drawing.Color HslToRgb()
        {
            double r, g, b;
            if (Lightness <= 0)
                r = g = b = 0;
            else if (Lightness >= 1)
                r = g = b = 1;
            else
            {
                // 6*Hue picks one of six hue sectors (i) and the position inside it (f). A
                // negative Hue keeps its sign through %, gives a negative sector, and lands in the
                // default black case.
                var k = 6* Hue % 6;
                var i = (int)k;
                var f = k - i;
                // v is S*min(L, 1-L), so max and min are the brightest and darkest channels,
                // centered on L.
                var v = Lightness <= 0.5 ? Saturation * Lightness : Saturation * (1 - Lightness);
                var max = Lightness + v;
                var min = Lightness - v;
                var mid1 = max - (max - min) * f;
                var mid2 = min + (max - min) * f;
                // Each sector fixes which channel is max and which is min, while the third ramps
                // between them by f. Hue 0, S 1, L 0.5 gives max 1, min 0, case 0, and therefore
                // (255,0,0).
                switch (i)
                {
                    case 0:
                        r = max;
                        g = mid2;
                        b = min;
                        break;
                    case 1:
                        r = mid1;
                        g = max;
                        b = min;
                        break;
                    case 2:
                        r = min;
                        g = max;
                        b = mid2;
                        break;
                    case 3:
                        r = min;
                        g = mid1;
                        b = max;
                        break;
                    case 4:
                        r = mid2;
                        g = min;
                        b = max;
                        break;
                    case 5:
                        r = max;
                        g = min;
                        b = mid1;
                        break;
                    default:
                        r = g = b = 0;
                        break;
                }
            }

            return System.Drawing.Color.FromArgb((int)Math.Round(r * 255), (int)Math.Round(g * 255), (int)Math.Round(b * 255));
        }
    }
}
