/*
 * Replaces #FROMVALUE, #TOVALUE and #VALUE in a legend format string with a value range's Start,
 * End and Middle. Each keyword may carry a {format} spec, which is applied through string.Format.
 * Null values print as "(null)", and GeoShapes are turned into text first.
 */
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	using System;
	using System.Diagnostics;
	using System.Text.RegularExpressions;
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData;
	using GrapeCity.QuaveRen.Rendering.Components.Map.Data.WellKnown;

	internal static class MapValueFormatter
	{
		private const string KeyFromValue = "#FROMVALUE";
		private const string KeyToValue = "#TOVALUE";
		private const string KeyValue = "#VALUE";
		private const string DefaultRangeLegendFormat = KeyFromValue + "{N0} - " + KeyToValue + "{N0}";

		/// <summary>
		/// Matches a keyword optionally followed by braces holding any text without a closing
		/// brace; for example, "#FROMVALUE{N0}" yields the keyword #FROMVALUE and the format N0.
		/// </summary>
		private static readonly Regex KeywordRegex = new Regex(string.Format(
			@"(?<keyword>({0}|{1}|{2}))(\{{(?<format>([^\}}]*))\}})?",
			KeyFromValue,
			KeyToValue,
			KeyValue
			),
			RegexOptions.Compiled
			);

		private const string NullReplacement = "(null)";

		public static string Format<T>(string format, ValueRange<T> mapValueRange)
		{
			if (string.IsNullOrEmpty(format))
			{
				format = DefaultRangeLegendFormat;
			}

			// A non-scalar range shown with the default format, including a null or empty input
			// format, collapses to a bare #VALUE, so only Middle is printed.
			if (!mapValueRange.IsScalar && format == DefaultRangeLegendFormat)
			{
				format = KeyValue;
			}

			return KeywordRegex.Replace(format, match => {
				string valueFormat = match.Groups[@"format"].Value;
				object value;
				switch (match.Groups[@"keyword"].Value)
				{
				case KeyFromValue:
					value = mapValueRange.Start;
					break;
				case KeyToValue:
					value = mapValueRange.End;
					break;
				default:
					value = mapValueRange.Middle;
					break;
				}

				// in case of null, replace pattern with 'null' literal
				if (value == null)
				{
					return NullReplacement;
				}

				// for GeoShapes format has special case
				if (value is GeoShape)
				{
					value = WkCoder.ToString((GeoShape)value);
				}

				if (string.IsNullOrEmpty(valueFormat))
				{
					return value.ToString();
				}

				try
				{
					// A format spec the value rejects is traced, and the plain ToString result is
					// used instead.
					return string.Format(@"{0:" + valueFormat + "}", value);
				}
				catch (FormatException fe)
				{
					Trace.TraceError(fe.ToString());
					return value.ToString();
				}
			});
		}
	}
}
