/*
 * Converts colors between RGBA and HSLA forms, derives lighter or darker tints, and recognises
 * strings that mean a transparent color. _toRgba and _toHsla return a color unchanged when it
 * already has the requested form, otherwise convert it through _toHslaFromRgba or _toRgbaFromHsla,
 * and throw for any other INativeColor. _tint always works in HSLA space, so an RGBA input is
 * converted, shifted and converted back, while an HSLA input stays HSLA. RGB channels run 0..255,
 * hue 0..360 degrees, and saturation and lightness 0..1.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _NativeColorUtility
    {
        /// <summary>
        /// True for null, the empty string and "transparent", and, ignoring case, for "none" or
        /// "rgba(0, 0, 0, 0)" with exactly that spacing; "transparent" is compared
        /// case-sensitively, which is why the factory lowercases the string first.
        /// </summary>
        public static bool _isStringColorTransparent(string color)
        {
            if (color == null)
            {
                return true;
            }

            string colorCss = _Utility._toNonNullString(color, "");
            return colorCss == "" ||
                colorCss == "transparent" ||
                StringExtension.toLowerCase(colorCss) == "none" ||
                StringExtension.toLowerCase(colorCss) == "rgba(0, 0, 0, 0)";
        }

        /// <summary>
        /// Null and any color that is neither RGBA nor HSLA fail both casts and raise the
        /// invalid-argument error.
        /// </summary>
        public static IRgbaNativeColor _toRgba(INativeColor color)
        {
            IRgbaNativeColor rgbaColor = color as IRgbaNativeColor;
            if (rgbaColor != null)
            {
                return rgbaColor;
            }
            IHslaNativeColor hslaColor = color as IHslaNativeColor;
            if (hslaColor != null)
            {
                return _toRgbaFromHsla(hslaColor);
            }
            throw new RuntimeError(ErrorCode._INVALID_ARGUMENT, color);
        }

        public static IHslaNativeColor _toHsla(INativeColor color)
        {
            IHslaNativeColor hslaColor = color as IHslaNativeColor;
            if (hslaColor != null)
            {
                return hslaColor;
            }
            IRgbaNativeColor rgbaColor = color as IRgbaNativeColor;
            if (rgbaColor != null)
            {
                return _toHslaFromRgba(rgbaColor);
            }
            throw new RuntimeError(ErrorCode._INVALID_ARGUMENT, color);
        }

        /// <summary>
        /// Channels are scaled to 0..1, lightness is the midpoint of the largest and smallest
        /// channel, and the largest channel picks the hue sector. Example: (0, 255, 0) gives l =
        /// 0.5, s = 1 and h = (0 - 0) / 1 + 2 = 2, which becomes 2 / 6 * 360 = 120 degrees.
        /// </summary>
        public static IHslaNativeColor _toHslaFromRgba(IRgbaNativeColor rgba)
        {
            double r = rgba._red / 255;
            double g = rgba._green / 255;
            double b = rgba._blue / 255;
            double max = Math.max(r, g, b);
            double min = Math.min(r, g, b);
            double sum = max + min;
            double h = 0;
            double s = 0;
            double l = sum / 2;

            if (max == min)
            {
                h = s = 0;
                // achromatic
            }
            else
            {
                double d = max - min;
                // Grays took the branch above, so neither divisor can be zero here.
                s = l > 0.5 ? d / (2 - max - min) : d / (max + min);
                if (max == r)
                {
                    h = ((g - b) / d + (g < b ? 6 : 0));
                }
                else if (max == g)
                {
                    h = (b - r) / d + 2;
                }
                else if (max == b)
                {
                    h = (r - g) / d + 4;
                }
                h /= 6;
            }
            return new _HslaNativeColor(h * 360, s, l, rgba._alpha);
        }

        public static IRgbaNativeColor _toRgbaFromHsla(IHslaNativeColor hsla)
        {
            // hslaToRgb asserts that every input is within 0..1, so hue must lie within 0..360
            // degrees.
            List<double> rgb = hslaToRgb(hsla._hue / 360, hsla._saturation, hsla._lightness);
            return new _RgbaNativeColor(
                ArrayExtension.get<double>(rgb, 0),
                ArrayExtension.get<double>(rgb, 1),
                ArrayExtension.get<double>(rgb, 2),
                hsla._alpha
            );
        }

        public static INativeColor _tint(INativeColor nativeColor, double tint)
        {
            if (nativeColor is IRgbaNativeColor)
            {
                return _toRgbaFromHsla(_tintHslaNativeColor(_toHslaFromRgba(nativeColor as IRgbaNativeColor), tint));
            }
            if (nativeColor is IHslaNativeColor)
            {
                return _tintHslaNativeColor(nativeColor as IHslaNativeColor, tint);
            }
            throw new RuntimeError(ErrorCode._INVALID_ARGUMENT, nativeColor);
        }

        public static IHslaNativeColor _tintHslaNativeColor(IHslaNativeColor color, double tint)
        {
            // Positive tint moves lightness toward 1 by that fraction of the remaining gap, and
            // negative tint scales it toward 0: lightness 0.4 with tint 0.5 gives 0.7, and with
            // tint -0.5 gives 0.2. Only tints within -1..1 keep lightness within 0..1 as hslaToRgb
            // requires.
            double lightness = tint >= 0 ? color._lightness + (1 - color._lightness) * tint : color._lightness * (1 + tint);
            return new _HslaNativeColor(
                color._hue,
                color._saturation,
                lightness,
                color._alpha
            );
        }

        private static List<double> hslaToRgb(double hue, double saturation, double lightness)
        {
            if (hue < 0 || hue > 1 || saturation < 0 || saturation > 1 || lightness < 0 || lightness > 1)
            {
                throw new AssertError(ErrorCode._ASSERT_FAILED, hue, saturation, lightness);
            }

            double red;
            double green;
            double blue;

            if (saturation == 0)
            {
                red = green = blue = lightness;
            }
            else
            {
                // q and p are the high and low channel levels; each channel samples hueToRgb at
                // the hue shifted by a third of a turn.
                double q = lightness < 0.5 ? lightness * (1 + saturation) : lightness + saturation - lightness * saturation;
                double p = 2 * lightness - q;
                red = hueToRgb(p, q, hue + 1.0 / 3);
                green = hueToRgb(p, q, hue);
                blue = hueToRgb(p, q, hue - 1.0 / 3);
            }

            return new List<double> { Math.round(red * 255), Math.round(green * 255), Math.round(blue * 255) };
        }

        /// <summary>
        /// Wraps t into 0..1 because callers shift hue by one third, then evaluates a profile that
        /// rises from p to q over the first sixth, holds q to one half, falls back to p by two
        /// thirds and stays at p.
        /// </summary>
        private static double hueToRgb(double p, double q, double t)
        {
            if (t < 0)
            {
                t += 1;
            }
            if (t > 1)
            {
                t -= 1;
            }
            if (t < 1.0 / 6)
            {
                return p + (q - p) * 6 * t;
            }
            if (t < 0.5)
            {
                return q;
            }
            if (t < 2.0 / 3)
            {
                return p + (q - p) * (2.0 / 3 - t) * 6;
            }
            return p;
        }
    }
}
