using System;
using System.Drawing;

namespace GrapeCity.Documents.Svg
{
    /// <summary>
    /// A colour as hue (degrees), saturation and lightness (0 to 1) and opacity (0 to 1), as the
    /// CSS hsl() and hsla() functions give it.
    /// </summary>
    public struct HslColor : IEquatable<HslColor>
    {
        public HslColor(float hue, float saturation, float lightness, float opacity)
        {
            Hue = hue;
            Saturation = saturation;
            Lightness = lightness;
            Opacity = opacity;
        }

        /// <summary>
        /// Converts an ARGB value to hue, saturation and lightness.
        /// </summary>
        public HslColor(int argb)
        {
            var c = Color.FromArgb(argb);
            float r = c.R / 255f, g = c.G / 255f, b = c.B / 255f;
            float max = Math.Max(r, Math.Max(g, b));
            float min = Math.Min(r, Math.Min(g, b));
            float l = (max + min) / 2f;
            float h = 0f, s = 0f;
            float d = max - min;
            if (d > 0f)
            {
                s = l > 0.5f ? d / (2f - max - min) : d / (max + min);
                if (max == r)
                    h = (g - b) / d + (g < b ? 6f : 0f);
                else if (max == g)
                    h = (b - r) / d + 2f;
                else
                    h = (r - g) / d + 4f;
                h *= 60f;
            }
            Hue = h;
            Saturation = s;
            Lightness = l;
            Opacity = c.A / 255f;
        }

        public float Hue { get; }

        public float Saturation { get; }

        public float Lightness { get; }

        public float Opacity { get; }

        /// <summary>
        /// Converts back to ARGB; the hue wraps around 360 degrees.
        /// </summary>
        public int ToArgb()
        {
            float h = Hue % 360f;
            if (h < 0f)
                h += 360f;
            h /= 360f;
            float r, g, b;
            if (Saturation <= 0f)
            {
                r = g = b = Lightness;
            }
            else
            {
                float q = Lightness < 0.5f ? Lightness * (1f + Saturation) : Lightness + Saturation - Lightness * Saturation;
                float p = 2f * Lightness - q;
                r = HueToRgb(p, q, h + 1f / 3f);
                g = HueToRgb(p, q, h);
                b = HueToRgb(p, q, h - 1f / 3f);
            }
            return Color.FromArgb(ToByte(Opacity), ToByte(r), ToByte(g), ToByte(b)).ToArgb();
        }

        private static float HueToRgb(float p, float q, float t)
        {
            if (t < 0f) t += 1f;
            if (t > 1f) t -= 1f;
            if (t < 1f / 6f) return p + (q - p) * 6f * t;
            if (t < 0.5f) return q;
            if (t < 2f / 3f) return p + (q - p) * (2f / 3f - t) * 6f;
            return p;
        }

        private static int ToByte(float v)
        {
            return (int)Math.Round(Math.Max(0f, Math.Min(1f, v)) * 255f);
        }

        public bool Equals(HslColor other)
        {
            return Hue == other.Hue && Saturation == other.Saturation && Lightness == other.Lightness && Opacity == other.Opacity;
        }

        public override bool Equals(object obj)
        {
            return obj is HslColor other && Equals(other);
        }

        public override int GetHashCode()
        {
            return Hue.GetHashCode() ^ (Saturation.GetHashCode() << 3) ^ (Lightness.GetHashCode() << 7) ^ (Opacity.GetHashCode() << 11);
        }
    }
}
