/*
 * Picks the text color for tree map data labels. The background is resolved from the fill (a CSS
 * color or a gradient's first stop), and the text color from textFill or the default style color.
 * The WCAG contrast ratio of that color and of its RGB inverse against the background are then
 * compared. The input style comes back unchanged unless the inverse contrasts better, in which
 * case a clone with the inverted fill is returned.
 */
using System;

namespace GrapeCity.DataVisualization.Chart
{
    public class _BelrovanTreeMapAutoContrastDataLabelTextStylePolicy : IDataLabelTextStylePolicy
    {
        /// <summary>
        /// Example: black text on a black fill gives ratio 1, while inverted white gives 21, so a
        /// clone with white text is returned; a color that cannot be resolved at either end returns
        /// textStyle unchanged.
        /// </summary>
        public IStyle _buildTextStyle(IStyle textStyle, IStyle style)
        {
            var backgroundColor = this._getColor(style.fill);

            if (backgroundColor == null)
            {
                return textStyle;
            }

            var textColor = this._normalizeToRgba((textStyle.textFill != null) ? textStyle.textFill : ((_CssColor._defaultStyleColor() as ICssColor).color));

            if (textColor == null)
            {
                return textStyle;
            }

            // Only red, green and blue are flipped, so (40, 200, 255) becomes (215, 55, 0), and
            // alpha is kept.
            var invertColor = new _RgbaNativeColor(255 - textColor._red, 255 - textColor._green, 255 - textColor._blue, textColor._alpha);

            var deltaOrigin = this._calculateContrast(textColor, backgroundColor);
            var deltaNew = this._calculateContrast(invertColor, backgroundColor);

            if (deltaOrigin >= deltaNew)
            {
                return textStyle;
            }

            var newTextStyle = _StyleCloneMaker._styleCloneMaker._cloneOf(textStyle);
            newTextStyle.textFill = invertColor._toCss();

            return newTextStyle;
        }

        /// <summary>
        /// Gradients are reduced to their first color stop; empty gradients and any other color
        /// kind give null, which leaves the text style alone.
        /// </summary>
        private IRgbaNativeColor _getColor(IColor color)
        {
            if (color is ICssColor)
            {
                return _NativeColorUtility._toRgba(_NativeColorFactory._buildNativeColorFromCss((color as ICssColor).color));
            }


            if (color is ILinearGradientColor)
            {
                var value = color as ILinearGradientColor;
                if (value.colorStops.Count > 0) // has style

                {
                    return _RgbaNativeColorFactory._buildRgbaNativeColorFromCss(value.colorStops[0].color);

                }
            }

            if (color is IRadialGradientColor)
            {
                var value = color as IRadialGradientColor;
                if (value.colorStops.Count > 0) // has style

                {
                    return _RgbaNativeColorFactory._buildRgbaNativeColorFromCss(value.colorStops[0].color);
                }
            }

            return null;
        }

        private IRgbaNativeColor _normalizeToRgba(string colorString)
        {
            var nativeColor = _NativeColorFactory._buildNativeColorFromCss(colorString);

            if (nativeColor == null)
            {
                return null;
            }

            return _NativeColorUtility._toRgba(nativeColor);
        }

        private double _calculateContrast(IRgbaNativeColor textColor, IRgbaNativeColor backgroundColor)
        {
            var textLuminosity = this._calculateLuminosity(textColor._red, textColor._green, textColor._blue);
            var backgroundLuminosity = this._calculateLuminosity(backgroundColor._red, backgroundColor._green, backgroundColor._blue);

            var lighter = global::GrapeCity.DataVisualization.TypeScript.Math.max(textLuminosity, backgroundLuminosity);
            var darker = global::GrapeCity.DataVisualization.TypeScript.Math.min(textLuminosity, backgroundLuminosity);

            // WCAG contrast ratio, ranging from 1 for equal luminance to 21 for white against
            // black; the 0.05 offsets keep a black color from dividing by zero.
            return (lighter + 0.05) / (darker + 0.05);
        }

        private double _calculateLuminosity(double r, double g, double b)
        {
            return 0.2126 * this._processColorValue(r) + 0.7152 * this._processColorValue(g) + 0.0722 * this._processColorValue(b);
        }

        /// <summary>
        /// Linearizes one sRGB channel: 10 becomes about 0.0392, falls under the threshold and
        /// gives about 0.00304, while 255 becomes 1 and stays 1 after the power curve.
        /// </summary>
        private double _processColorValue(double value)
        {
            value /= 255;

            if (value <= 0.03928)
            {
                return value / 12.92;
            }

            return global::GrapeCity.DataVisualization.TypeScript.Math.pow((value + 0.055) / 1.055, 2.4);
        }
    }
}
