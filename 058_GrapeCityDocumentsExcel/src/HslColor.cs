using System;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// A colour in the HLS model of Windows and Office (each part 0..240), which theme tints work in;
    /// written from its caller ColorScheme2.ApplyTint. l is the hue, k the luminance, m the saturation.
    /// </summary>
    internal struct HslColor
    {
        private const int Range = 240;

        public int l;
        public int k;
        public int m;

        public HslColor(Color2 color)
        {
            double r = color.R / 255.0, g = color.G / 255.0, b = color.B / 255.0;
            double max = Math.Max(r, Math.Max(g, b)), min = Math.Min(r, Math.Min(g, b));
            double lum = (max + min) / 2, hue = 0, sat = 0;
            if (max != min)
            {
                double d = max - min;
                sat = lum <= 0.5 ? d / (max + min) : d / (2 - max - min);
                if (max == r) hue = (g - b) / d + (g < b ? 6 : 0);
                else if (max == g) hue = (b - r) / d + 2;
                else hue = (r - g) / d + 4;
                hue /= 6;
            }
            this.l = (int)Math.Round(hue * Range) % Range;
            this.k = (int)Math.Round(lum * Range);
            this.m = (int)Math.Round(sat * Range);
        }

        /// <summary>The colour with the given hue, luminance and saturation (0..240, clamped) and alpha.</summary>
        public static Color2 e(int hue, int luminance, int saturation, byte alpha)
        {
            double h = Clamp(hue) / (double)Range, lum = Clamp(luminance) / (double)Range, s = Clamp(saturation) / (double)Range;
            double r, g, b;
            if (s == 0)
            {
                r = g = b = lum;
            }
            else
            {
                double q = lum < 0.5 ? lum * (1 + s) : lum + s - lum * s;
                double p = 2 * lum - q;
                r = HueToRgb(p, q, h + 1.0 / 3);
                g = HueToRgb(p, q, h);
                b = HueToRgb(p, q, h - 1.0 / 3);
            }
            return Color2.FromArgb(alpha, (int)Math.Round(r * 255), (int)Math.Round(g * 255), (int)Math.Round(b * 255));
        }

        /// <summary>The colour with the luminance multiplied by factor (clamped to 240), opaque; SparklineRenderer's lighter bars.</summary>
        public Color2 Lighten(float factor)
        {
            return e(this.l, (int)Math.Round(this.k * factor), this.m, 255);
        }

        private static int Clamp(int v) => v < 0 ? 0 : v > Range ? Range : v;

        private static double HueToRgb(double p, double q, double t)
        {
            if (t < 0) t += 1;
            if (t > 1) t -= 1;
            if (t < 1.0 / 6) return p + (q - p) * 6 * t;
            if (t < 0.5) return q;
            if (t < 2.0 / 3) return p + (q - p) * (2.0 / 3 - t) * 6;
            return p;
        }
    }
}
