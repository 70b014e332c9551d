/*
 * Holds a color as a hue in degrees plus saturation and lightness as fractions. It parses hsl()
 * and hsla() strings and converts to and from _RgbaColor. tint changes only lightness, and
 * _RgbaColor.tint calls fromRgba, tint and toRgba in that order, so both models lighten and darken
 * the same way.
 */
using System;
using System.Collections.Generic;

namespace DataVisualization.core {
    class _HslaColor : _Color {
        public _HslaColor(double hue, double saturation, double lightness, double alpha = 1.0)
            : base(alpha) {
            // C# % keeps the sign: 390 becomes 30, but -30 stays -30 and the clamp then raises it
            // to 0; 360 becomes 0.
            hue = hue % 360.0;
            this.hue = Utils.Clamp(hue, 0, 360);
            this.saturation = Utils.Clamp(saturation, 0, 1);
            this.lightness = Utils.Clamp(lightness, 0, 1);
        }

        public readonly double hue;
        public readonly double saturation;
        public readonly double lightness;

        public static new _HslaColor fromCss(string color) {
            // IndexOf finds the first ")", so the string must start with the prefix and have its
            // only ")" as the last character. For example, "hsla(120,50%,25%,0.5)" yields the
            // inner text "120,50%,25%,0.5".
            if ((color.IndexOf("hsla(") == 0) && (color.IndexOf(")") == color.Length - 1)) {
                string[] parts = StringExtends.Split(color.Substring(5, color.Length - 1 - 5), ",", StringSplitOptions.None);
                if (parts.Length == 4) {
                    // Hue and alpha are plain numbers, while saturation and lightness need a
                    // trailing "%" and are divided by 100. double.Parse uses the current culture
                    // and throws on a malformed number.
                    return new _HslaColor(
                        double.Parse(parts[0]),
                        _parsePercent(parts[1]),
                        _parsePercent(parts[2]),
                        double.Parse(parts[3])
                    );
                } else {
                    return null;
                }
            } else if ((color.IndexOf("hsl(") == 0) && (color.IndexOf(")") == color.Length - 1)) {
                string[] parts = StringExtends.Split(color.Substring(4, color.Length - 1 - 4), ",", StringSplitOptions.None);

                if (parts.Length == 3) {
                    return new _HslaColor(
                        double.Parse(parts[0]),
                        _parsePercent(parts[1]),
                        _parsePercent(parts[2]),
                        1.0
                    );
                } else {
                    return null;
                }
            } else {
                return null;
            }
        }

        public static _HslaColor tint(_HslaColor color, double tint) {
            if (tint == 0) {
                return color;
            }

            double lightness;
            // The 240 scale cancels out, so the result is l + (1 - l) * tint for a positive tint
            // and l + l * tint for a negative one. Lightness 0.5 with tint 0.5 gives 120 + 60 =
            // 180, i.e. 0.75; with tint -0.5 it gives 60, i.e. 0.25.
            lightness = color.lightness * 240.0;
            double delta;
            delta = tint > 0 ? (240.0 - lightness) * tint : lightness * tint;
            lightness = lightness + delta;
            lightness = lightness / 240.0;

            return new _HslaColor(color.hue, color.saturation, lightness, color.alpha);
        }

        private static double _parsePercent(string expression) {
            // The "%" must be the last character, so "50% " with a trailing space gives NaN
            // instead of throwing.
            if (expression.LastIndexOf("%") == expression.Length - 1) {
                return double.Parse(expression.Substring(0, expression.Length - 1)) / 100.0;
            } else {
                return double.NaN;
            }
        }

        public override string toCss() {
            double a;
            a = Math.Round(this.alpha * 100.0);

            // Alpha is rounded to a whole percent, so 0.995 and above prints as hsl() without
            // alpha. Hue prints unrounded, while saturation and lightness print as rounded
            // percentages.
            if (a > 99) {
                return $@"hsl({this.hue},{Math.Round(this.saturation * 100.0)}%,{Math.Round(this.lightness * 100.0)}%)";
            }
            return $@"hsla({this.hue},{Math.Round(this.saturation * 100.0)}%,{Math.Round(this.lightness * 100.0)}%,{a / 100})";
        }

        public static _HslaColor fromRgba(_RgbaColor rgba) {
            double red, green, blue;
            red = rgba.red / 255.0;
            green = rgba.green / 255.0;
            blue = rgba.blue / 255.0;
            double max, min;
            max = Math.Max(Math.Max(red, green), blue);
            min = Math.Min(Math.Min(red, green), blue);

            double h = 0, s;
            double l = (max + min) / 2;

            // Equal channels mean a gray, so hue and saturation are 0.
            if (max == min) {
                h = s = 0;
            } else {
                double d = max - min;
                s = l > 0.5 ? d / (2 - max - min) : d / (max + min);

                // Each branch places the hue in one sixth of the circle. Pure red gives h = 0;
                // pure green gives (0-0)/1 + 2 = 2, i.e. 120 degrees after /6 and *360. Adding 6
                // when green < blue keeps red-dominant hues positive.
                if (max == red) {
                    h = (green - blue) / d + (green < blue ? 6 : 0);
                } else if (max == green) {
                    h = (blue - red) / d + 2;
                } else if (max == blue) {
                    h = (red - green) / d + 4;
                }

                h /= 6;
            }

            return new _HslaColor(h * 360, s, l, rgba.alpha);
        }

        public _RgbaColor toRgba() {
            List<double> rgb;
            // The hue is scaled to 0..1 for _hslToRgb, which returns channels already rounded to
            // 0..255.
            rgb = this._hslToRgb(this.hue / 360, this.saturation, this.lightness);
            return new _RgbaColor((int)rgb[0], (int)rgb[1], (int)rgb[2], this.alpha);
        }

        private List<double> _hslToRgb(double h, double s, double l) {
            double r, g, b;
            if (s == 0) {
                g = b = r = l;
            } else {
                // hsl(0, 1, 0.5) gives q = 1 and p = 0. Red samples t = 1/3, giving q = 1 and so
                // 255; green samples t = 0, giving p = 0; blue samples t = -1/3, which wraps to
                // 2/3 and gives p = 0. The result is (255, 0, 0).
                double q = l < 0.5 ? l * (1 + s) : l + s - l * s;
                double p = 2 * l - q;
                r = this._hue2rgb(p, q, h + 1.0 / 3.0);
                g = this._hue2rgb(p, q, h);
                b = this._hue2rgb(p, q, h - 1.0 / 3.0);
            }

            return new List<double> { Math.Round(r * 255.0), Math.Round(g * 255.0), Math.Round(b * 255.0) };
        }

        private double _hue2rgb(double p, double q, double t) {
            // One wrap is enough because h lies in 0..1 and callers offset it by at most a third,
            // so t stays within -1/3..4/3.
            if (t < 0) { t += 1; }
            if (t > 1) { t -= 1; }
            if (t < 1.0 / 6.0) { return p + (q - p) * 6 * t; }
            if (t < 0.5) { return q; }
            if (t < 2.0 / 3.0) { return p + (q - p) * (2.0 / 3.0 - t) * 6; }
            return p;
        }
    }
}
