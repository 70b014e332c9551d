/*
 * Provides FormatWith overloads taking one to four arguments. All of them route to a single helper
 * that rejects a null format string and then calls string.Format with the given provider.
 */
using System;

namespace GrapeCity.QuaveRen.Core.DataProviders.Compression
{
	internal static class StringFormatExtensions
	{
		public static string FormatWith(this string source, IFormatProvider provider, object value)
		{
			return FormatString(source, provider, value);
		}

		public static string FormatWith(this string source, IFormatProvider provider, object value1, object value2)
		{
			return FormatString(source, provider, value1, value2);
		}

		public static string FormatWith(this string source, IFormatProvider provider, object value1, object value2, object value3)
		{
			return FormatString(source, provider, value1, value2, value3);
		}

		public static string FormatWith(this string source, IFormatProvider provider, object value1, object value2, object value3, object value4)
		{
			return FormatString(source, provider, value1, value2, value3, value4);
		}

		/// <summary>
		/// A null provider makes string.Format use the current culture. For example,
		/// "{0:N1}".FormatWith(CultureInfo.InvariantCulture, 1234.5) returns "1,234.5".
		/// </summary>
		private static string FormatString(this string source, IFormatProvider provider, params object[] values)
		{
			// The parameter name reported for a null source comes from the resource table, not
			// from a literal.
			ArgumentGuard.ThrowIfNull(source, ResourceStrings.GetString(24558));
			return string.Format(provider, source, values);
		}
	}
}
