/*
 * Turns a legend caption template into text by replacing each #FROMVALUE, #TOVALUE or #VALUE
 * token, with an optional {format} suffix, by the start, end or middle of a value range. An empty
 * template becomes a from–to range formatted with N0, and a non-scalar range using that default
 * shows #VALUE instead. The private overload handles each regex match. It picks the range value,
 * prints "(null)" for null, and turns geo shapes into well-known text. It then applies the format,
 * falling back to plain ToString when the format is rejected.
 */
using System.Text.RegularExpressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData;
using GrapeCity.QuaveRen.Rendering.Components.Map;
using GrapeCity.QuaveRen.Rendering.Components.Map.Data.WellKnown;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Map
{
    /// <summary>
    /// Formats the caption of a color rule legend item: "#FROMVALUE{N0} - #TOVALUE{N0}" or simply "#VALUE". Only #FROMVALUE, #TOVALUE and #VALUE can be used.
    /// </summary>
    internal static class MapRangeFormatter
    {
        /// <summary>
        /// The keyword group takes one of the three tokens, and the optional braces take everything
        /// up to the first closing brace as the format. "#TOVALUE{N2}" therefore gives keyword
        /// "#TOVALUE" and format "N2". The keywords are compile-time constants, so declaring them
        /// after this field is fine.
        /// </summary>
        private static readonly Regex Regex = new Regex($@"(?<keyword>({FromValueKeyword}|{ToValueKeyword}|{ValueKeyword}))(\{{(?<format>([^\}}]*))\}})?", RegexOptions.Compiled);
        private const string FromValueKeyword = "#FROMVALUE";
        private const string ToValueKeyword = "#TOVALUE";
        private const string ValueKeyword = "#VALUE";
        private const string DefaultFormat = FromValueKeyword + "{N0} - " + ToValueKeyword + "{N0}";
        private const string NullValue = "(null)";

        public static string Format<T>(string format, MapValueRange<T> mapValueRange)
        {
            if (string.IsNullOrEmpty(format))
            {
                format = DefaultFormat;
            }
            // Only a template equal to the default is swapped, whether it was passed in or filled
            // in above; a custom template is kept even for a non-scalar range.
            if (!mapValueRange.IsScalar && format == DefaultFormat)
            {
                format = ValueKeyword;
            }
            return Regex.Replace(format, (match) => Format(match, mapValueRange));
        }

        static string Format<T>(Match match, MapValueRange<T> mapValueRange)
        {
            var formatPart = match.Groups["format"].Value;
            var valueString = match.Groups["keyword"].Value;

            object value;
            switch (valueString)
            {
                case FromValueKeyword:
                    value = mapValueRange.Start;
                    break;
                case ToValueKeyword:
                    value = mapValueRange.End;
                    break;
                default:
                    // Reached only for #VALUE, since the regex matches no other keyword.
                    value = mapValueRange.Middle;
                    break;
            }
            if (value == null)
            {
                return NullValue;
            }

            if (value is GeoShape geoShape)
            {
                value = WkCoder.ToString(geoShape);
            }

            if (string.IsNullOrEmpty(formatPart))
            {
                return value.ToString();
            }

            try
            {
                // The suffix becomes a composite format such as "{0:N0}"; the regex leaves closing
                // braces out of it.
                valueString = string.Format("{0:" + formatPart + "}", value);
            }
            catch (global::System.FormatException)
            {
                // A format the value's type rejects falls back to the unformatted value rather
                // than failing the caption.
                valueString = value.ToString();
            }
            return valueString;
        }
    }
}
