using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// A number in the given .NET format, in the current culture.
    /// </summary>
    public partial class _Globalize
    {
        public static string _format(double number, string format) => number.ToString(format, System.Globalization.CultureInfo.CurrentCulture);
        /// <summary>
        /// A date in the given .NET format.
        /// </summary>
        public static string _format(Date date, string format) => date.ToString(format);
        /// <summary>
        /// A date read in the given .NET format, in the current culture; null when it does not match.
        /// </summary>
        public static Date _parseDate(string value, string format)
        {
            System.DateTime date;
            if (System.DateTime.TryParseExact(value, format, System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.None, out date))
            {
                return new Date(date);
            }
            return null;
        }
    }
}
