/*
 * Base for the two color models, holding only alpha. fromCss tries the RGB parser first, which
 * also resolves named colors, then the HSL one. tint dispatches on the runtime subclass.
 */
namespace DataVisualization.core {
    public class _Color {
        public double alpha;

        public _Color(double alpha) {
            // Keeps alpha between 0 and 1 for both subclasses.
            this.alpha = Utils.Clamp(alpha, 0.0, 1.0);
        }

        public static _Color fromCss(string color) {
            _RgbaColor objRGBAColor;
            _HslaColor objHSLAColor;

            objRGBAColor = _RgbaColor.fromCss(color);
            if (objRGBAColor != null) {
                return objRGBAColor;
            }
            objHSLAColor = _HslaColor.fromCss(color);
            if (objHSLAColor != null) {
                return objHSLAColor;
            }

            // An unrecognized string gives null instead of an exception.
            return null;
        }

        public static _Color tint(_Color color, double tint) {
            if (color is _RgbaColor) {
                return _RgbaColor.tint(color as _RgbaColor, tint);
            } else if (color is _HslaColor) {
                return _HslaColor.tint(color as _HslaColor, tint);
            } else {
                // A plain _Color has no channels and comes back unchanged.
                return color;
            }
        }

        public virtual string toCss() {
            return null;
        }
    }
}
