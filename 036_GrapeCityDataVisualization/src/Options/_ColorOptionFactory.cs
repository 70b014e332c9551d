/*
 * Builds a CSS color option holding the given string, or returns null when that string is null.
 */
namespace GrapeCity.DataVisualization.Options
{
    public class _ColorOptionFactory
    {
        public static ICssColorOption _buildCssColorOptionFromCss(string color)
        {
            if (color == null)
            {
                return default;
            }
            return new _CssColorOption(default, default(bool?)) { color = color };
        }
    }
}
