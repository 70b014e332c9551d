/*
 * Turns a CSS color string into a color by trying the RGBA parser first and then the HSLA parser.
 * It returns the first non-null result, or null when neither parser accepts the string.
 */
#pragma warning disable CA1720 // Type name 'double' contains a predefined type name
namespace GrapeCity.DataVisualization.Chart
{
    public class _NativeColorFactory
	{
        public static INativeColor _buildNativeColorFromCss(string cssColor) {
            var rgbaColor = _RgbaNativeColorFactory._buildRgbaNativeColorFromCss(cssColor);
            if (rgbaColor != null)
            {
                return rgbaColor;
            }
            
            var hslaColor = _HslaNativeColorFactory._buildHslaNativeColorFromCss(cssColor);
            if (hslaColor != null)
            {
                return hslaColor;
            }
            
            return null;
        }
    }
}
#pragma warning restore CA1720 // Type name 'double' contains a predefined type name
