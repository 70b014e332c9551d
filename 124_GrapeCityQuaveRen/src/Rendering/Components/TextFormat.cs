/*
 * Formats a value for display with a format string and culture. It tries progressively looser
 * fallbacks so that a bad format string yields some text rather than an exception.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using Date = GrapeCity.DataVisualization.TypeScript.Date;
using DataValueType = GrapeCity.DataVisualization.Options.DataValueType;

namespace GrapeCity.QuaveRen.Rendering.Components {
	internal class TextFormat {
		public static string ApplyFormat(object value, string format, CultureInfo culture) {
			if (value == null) return string.Empty;
			if (string.IsNullOrEmpty(format)) format = null;

			object exceptionSafeValue = value;
			try {
				if (value is IFormattable formattableValue) {
					var result = formattableValue is DateTime d ?
						DateTimeFormat.Format(format, d, culture) : 
						formattableValue.ToString(format, culture);
					return result;
				}
				// DataValueType values wrapping a Date are formatted like a DateTime.
				if (value is DataValueType dvt && dvt.Value is Date date) {
					return DateTimeFormat.Format(format, (DateTime)date, culture);
				}
				else if(format == null) {
					return Convert.ToString(value, culture);
				}
			}
			catch (FormatException) {
				exceptionSafeValue = null;
			}

			try {
				// After a FormatException the value is retried as an Int64; if it cannot be cast
				// at all, the format string itself is returned as the text.
				if (exceptionSafeValue == null) exceptionSafeValue = Convert.ToInt64(value);
			}
			catch(InvalidCastException) {
				return format;
			}

			string formattedValue;
			try { 
				// Reached for non-formattable values that have a format, or for the Int64 retry. A
				// format that still fails gives the plain culture-aware string of the original
				// value.
				formattedValue = string.Format(culture, "{0:" + format + "}", exceptionSafeValue); 
			}
			catch(FormatException) { 
				formattedValue = Convert.ToString(value, culture); 
			}
			return formattedValue;
		}
	}
}
