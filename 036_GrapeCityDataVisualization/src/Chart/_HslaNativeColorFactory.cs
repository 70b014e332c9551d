/*
 * Parses "hsla(h, s%, l%, a)" and "hsl(h, s%, l%)" strings into _HslaNativeColor objects. Each
 * form needs its prefix at the start, its first ")" as the last character and exactly the right
 * count of comma-separated parts. Any other input returns null. Saturation and lightness go
 * through _convert100BasedPercentageToNumber, and the color's constructor then clamps every part.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _HslaNativeColorFactory
	{
        public static IHslaNativeColor _buildHslaNativeColorFromCss(string cssColor) {
            if (GrapeCity.DataVisualization.TypeScript.StringExtension.indexOf(cssColor, "hsla(") == 0 && GrapeCity.DataVisualization.TypeScript.StringExtension.indexOf(cssColor, ")") == cssColor.Length - 1) {
                // Cuts off the five-character "hsla(" and the closing ")". Example: "hsla(120,
                // 50%, 25%, 0.5)" splits into four parts, giving hue 120, 0.5, 0.25 and alpha 0.5.
                var valuesStr = GrapeCity.DataVisualization.TypeScript.StringExtension.split(GrapeCity.DataVisualization.TypeScript.StringExtension.substring(cssColor, 5, cssColor.Length - 1), ",");

                // A matched hsla( prefix with the wrong part count falls through to null without
                // trying the hsl( branch.
                if (valuesStr.Count == 4)
                {
                    return new _HslaNativeColor(GrapeCity.DataVisualization.TypeScript.Functions.parseFloat(GrapeCity.DataVisualization.TypeScript.ArrayExtension.get<string>(valuesStr, 0)), _convert100BasedPercentageToNumber(GrapeCity.DataVisualization.TypeScript.ArrayExtension.get<string>(valuesStr, 1)), _convert100BasedPercentageToNumber(GrapeCity.DataVisualization.TypeScript.ArrayExtension.get<string>(valuesStr, 2)), GrapeCity.DataVisualization.TypeScript.Functions.parseFloat(GrapeCity.DataVisualization.TypeScript.ArrayExtension.get<string>(valuesStr, 3)));
                }
            }
            
            else if (GrapeCity.DataVisualization.TypeScript.StringExtension.indexOf(cssColor, "hsl(") == 0 && GrapeCity.DataVisualization.TypeScript.StringExtension.indexOf(cssColor, ")") == cssColor.Length - 1)
            {
                // "hsl(" is four characters, and an "hsla(" string never reaches here because its
                // fourth character is 'a'.
                var valuesStr = GrapeCity.DataVisualization.TypeScript.StringExtension.split(GrapeCity.DataVisualization.TypeScript.StringExtension.substring(cssColor, 4, cssColor.Length - 1), ",");
                if (valuesStr.Count == 3)
                {
                    return new _HslaNativeColor(GrapeCity.DataVisualization.TypeScript.Functions.parseFloat(GrapeCity.DataVisualization.TypeScript.ArrayExtension.get<string>(valuesStr, 0)), _convert100BasedPercentageToNumber(GrapeCity.DataVisualization.TypeScript.ArrayExtension.get<string>(valuesStr, 1)), _convert100BasedPercentageToNumber(GrapeCity.DataVisualization.TypeScript.ArrayExtension.get<string>(valuesStr, 2)), 1);
                }
            }
            
            return null;
        }
        
        /// <summary>
        /// A value ending in "%" is divided by 100, so "50%" becomes 0.5.
        /// </summary>
        private static double _convert100BasedPercentageToNumber(string a) {
            if (GrapeCity.DataVisualization.TypeScript.StringExtension.lastIndexOf(a, "%") == a.Length - 1) {
                return GrapeCity.DataVisualization.TypeScript.Functions.parseFloat(GrapeCity.DataVisualization.TypeScript.StringExtension.slice(a, 0, a.Length - 1)) / 100;
            }
            
            // Without a trailing "%" the result is 2, which the color constructor clamps to 1, so
            // "50" yields full saturation or lightness.
            return 2;
        }
        
    }
}
