/*
 * Holds a color as integer red, green and blue in 0..255 plus alpha. It parses named,
 * "transparent", hex, rgb() and rgba() strings, and writes hex or rgba() back. Tinting round-trips
 * through _HslaColor.
 */
using System;

namespace DataVisualization.core {
    public class _RgbaColor : _Color {
        /// <summary>
        /// The named-color table is shared by all calls. Every fromCss call runs its input through
        /// it first, so "Red" becomes "rgb(255, 0, 0)" and reaches the rgb( branch.
        /// </summary>
        private static _CssNamedColor _cssNamedColor = new _CssNamedColor();

        public _RgbaColor(int red, int green, int blue, double alpha = 1.0d)
            : base(alpha) {
            this.red = Utils.Clamp(red, 0, 255);
            this.green = Utils.Clamp(green, 0, 255);
            this.blue = Utils.Clamp(blue, 0, 255);
        }

        public readonly int red;
        public readonly int green;
        public readonly int blue;

        public static new _RgbaColor fromCss(string color) {
            string color1;
            color1 = _cssNamedColor.toCssRgbaColor(color);
            if (color1 == null)
                color1 = color;
            if (color1 == "transparent") {
                return new _RgbaColor(0, 0, 0, 0.0);
            } else if (color1.IndexOf("#") == 0) {
                // The short form doubles each digit: "#abc" gives aa, bb, cc, which are 170, 187,
                // 204. A non-hex digit makes Convert.ToInt32 throw FormatException, and nothing
                // here catches it.
                if (color1.Length == 4) {
                    return new _RgbaColor(
                        Convert.ToInt32(color1.Substring(1, 1) + color1.Substring(1, 1), 16),
                        Convert.ToInt32(color1.Substring(2, 1) + color1.Substring(2, 1), 16),
                        Convert.ToInt32(color1.Substring(3, 1) + color1.Substring(3, 1), 16),
                        1
                    );
                } else if (color1.Length == 7) {
                    return new _RgbaColor(
                        Convert.ToInt32(color1.Substring(1, 2), 16),
                        Convert.ToInt32(color1.Substring(3, 2), 16),
                        Convert.ToInt32(color1.Substring(5, 2), 16),
                        1
                    );
                } else {
                    return null;
                }
            } else if (((color1.IndexOf("rgba(") == 0) && (color1.IndexOf(")") == color1.Length - 1))) {
                string[] parts;
                parts = StringExtends.Split(color1.Substring(5, color1.Length - 1 - 5), ",", StringSplitOptions.None);
                if (parts.Length == 4) {
                    // Channels must be integers; int.Parse throws on values such as "50%" or
                    // "12.5".
                    return new _RgbaColor(int.Parse(parts[0]), int.Parse(parts[1]), int.Parse(parts[2]), double.Parse(parts[3]));
                } else {
                    return null;
                }
            } else if (((color1.IndexOf("rgb(") == 0) && (color1.IndexOf(")") == color1.Length - 1))) {
                string[] parts;
                parts = StringExtends.Split(color1.Substring(4, color1.Length - 1 - 4), ",", StringSplitOptions.None);

                if (parts.Length == 3) {
                    return new _RgbaColor(int.Parse(parts[0]), int.Parse(parts[1]), int.Parse(parts[2]), 1.0);
                } else {
                    return null;
                }
            } else {
                return null;
            }
        }

        public static _RgbaColor tint(_RgbaColor color, double tint) {
            if (tint == 0) {
                return color;
            }

            // Converting to HSL lets only lightness change, while hue, saturation and alpha carry
            // through. The channels are then rounded back to integers.
            _HslaColor hsla = _HslaColor.fromRgba(color);

            hsla = _HslaColor.tint(hsla, tint);

            return hsla.toRgba();
        }

        public override string toCss() {
            double a;
            a = Math.Round(this.alpha * 100.0);

            if (a > 99) {
                // A fully opaque color (alpha of at least 0.995) prints as uppercase hex: (255,
                // 128, 0) gives (255<<16) + (128<<8) + 0 = 0xFF8000, i.e. "#FF8000".
                return $"#{((this.red << 16) + (this.green << 8) + this.blue).ToString("X6")}";
            }
            // Otherwise alpha is written to two decimals, e.g. alpha 0.5 gives "rgba(r,g,b,0.5)".
            return $@"rgba({this.red},{this.green},{this.blue},{a / 100})";
        }
    }
}
