/*
 * Applies a tint to a color by converting it to hue, saturation and lightness, scaling only the
 * lightness, and converting back. Tint chooses darkening for a negative amount and lightening
 * otherwise, and both paths go through RgbToHsl and HSL.HslToRgb, which keep all three components
 * on a 0–1 scale.
 */
using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Imports.Excel.Utils
{
    static class ColorExtension
    {
        public static Color Tint(this Color color, double amount)
        {
            if (amount < 0)
                return Darken(color, (float)-amount);
            else 
                return Lighten(color, (float)amount);
        }

        /// <summary>
        /// Raises lightness by a fraction of itself and caps it at 1, so lightness 0.6 with percent
        /// 0.8 becomes 1.08 and then 1. Black has lightness 0 and can't be scaled, so it is set to
        /// percent instead, which turns black tinted by 0.4 into a gray of lightness 0.4.
        /// </summary>
        private static Color Lighten(Color color, float percent)
        {
            var hsl = RgbToHsl(color);
            hsl.Lightness = hsl.Lightness + hsl.Lightness * percent;

            if (hsl.Lightness > 1)
                hsl.Lightness = 1;
            else if (hsl.Lightness <= 0)
                hsl.Lightness = percent;

            return hsl.HslToRgb();
        }

        /// <summary>
        /// Lowers lightness by a fraction of itself, so lightness 0.5 darkened by 0.2 becomes 0.4;
        /// a percent above 1 floors at black.
        /// </summary>
        private static Color Darken(Color color, float percent)
        {
            var hsl = RgbToHsl(color);
            hsl.Lightness = hsl.Lightness - hsl.Lightness * percent;
            if (hsl.Lightness > 1)
                hsl.Lightness = 1;
            else if (hsl.Lightness <= 0)
                hsl.Lightness = 0;
            return hsl.HslToRgb();
        }

        internal static HSL RgbToHsl(this Color color)
        {
            double dR = color.R / 255f;
            double dG = color.G / 255f;
            double dB = color.B / 255f;

            double max = Math.Max(dR, Math.Max(dG, dB));
            double min = Math.Min(dR, Math.Min(dG, dB));
            double delta = max - min;

            var l = (max + min) / 2;

            // Saturation is delta over 2*min(l, 1-l); grays have zero delta, and pure black or
            // white skip the division, so both keep 0.
            var s = 0d;
            if (0 < l && l < 1)
            {
                var d = l <= .5 ? l : 1 - l;
                s = 0.5 * delta / d;
            }

            var h = 0d;
            if (max > 0 && delta > 0)
            {
                var deltaR = (max - dR) / delta;
                var deltaG = (max - dG) / delta;
                var deltaB = (max - dB) / delta;

                // The dominant channel fixes a sextant position from 0 to 6, which is then scaled
                // to 0–1: pure green has deltaR and deltaB of 1, giving 2 and a hue of 2/6.
                if (dR == max)
                    h = deltaB - deltaG;
                else if (dG == max)
                    h = deltaR - deltaB + 2;
                else
                    h = deltaG - deltaR + 4;

                if (h < 0)
                    h += 6;
                h /= 6;
            }
            return new HSL(h, s, l);
        }
    }

    /// <summary>
    /// Holds hue, saturation and lightness, each on the 0–1 scale that RgbToHsl produces.
    /// </summary>
    class HSL
    {
        public HSL(double hue, double saturation, double lightness)
        {
            Hue = hue;
            Saturation = saturation;
            Lightness = lightness;
        }

        public double Hue { get; set; }
        public double Saturation { get; set; }
        public double Lightness { get; set; }

        /// <summary>
        /// Returns black or white outright at the lightness limits; otherwise w1 and w2 are the
        /// highest and lowest channel values around the lightness, the sextant i from the hue
        /// decides which channel takes each, and q and t interpolate between them by the fraction
        /// f. Pure red (hue 0, saturation 1, lightness 0.5) gives w1 = 1, w2 = 0, i = 0 and f = 0,
        /// hence 255,0,0.
        /// </summary>
        public Color HslToRgb()
        {
            double r = 0.0;
            double g = 0.0;
            double b = 0.0;

            if (Lightness <= 0)
            {
                r = g = b = 0.0;
            }
            else if (Lightness >= 1)
            {
                r = g = b = 1.0;
            }
            else
            {
                double dH = 6.0 * Hue % 6d;
                int i = (int)dH;
                double f = dH - i;
                double dS = Lightness <= .5
                    ? Saturation * Lightness
                    : Saturation * (1 - Lightness);
                double w1 = Lightness + dS;
                double w2 = Lightness - dS;
                double q = w1 - (w1 - w2) * f;
                double t = w2 + (w1 - w2) * f;
                switch (i)
                {
                    case 0:
                        r = w1;
                        g = t;
                        b = w2;
                        break;
                    case 1:
                        r = q;
                        g = w1;
                        b = w2;
                        break;
                    case 2:
                        r = w2;
                        g = w1;
                        b = t;
                        break;
                    case 3:
                        r = w2;
                        g = q;
                        b = w1;
                        break;
                    case 4:
                        r = t;
                        g = w2;
                        b = w1;
                        break;
                    case 5:
                        r = w1;
                        g = w2;
                        b = q;
                        break;
                }
            }

            double dCh1 = Math.Round(r * 255);
            double dCh2 = Math.Round(g * 255);
            double dCh3 = Math.Round(b * 255);

            // The three-channel FromArgb makes the result opaque, so the input color's alpha is
            // not carried through Tint.
            return Color.FromArgb((int)dCh1, (int)dCh2, (int)dCh3);
        }
    }
}
