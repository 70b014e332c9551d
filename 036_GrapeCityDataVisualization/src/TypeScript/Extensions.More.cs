using System.Collections.Generic;

namespace GrapeCity.DataVisualization.TypeScript
{
    /// <summary>
    /// A number read from text: NaN when the text holds none.
    /// </summary>
    public static partial class Extensions
    {
        public static double getNumber(string text)
        {
            double value;
            return Functions.TryParse(text, out value) ? value : Functions.NaN;
        }
        public static bool toBool(double value) => value != 0 && !double.IsNaN(value);
        /// <summary>
        /// Identity texts under the short names the converted views call.
        /// </summary>
        public static string TM(this string text) => GrapeCity.DataVisualization.Chart._Shared.GetStringFingerPrint(text);
        public static string m4(this string text) => GrapeCity.DataVisualization.Chart._Shared.GetStringFingerPrint(text);
    }
}
