/*
 * Adds culture-aware String.Format shortcuts taking one to four arguments. Each overload packs its
 * arguments into an array and forwards it to FormatWithArgs, which rejects a null format string
 * before formatting with the given provider.
 */
using System;
using GrapeCity.BI.Data.DataProviders.TextProvidersBase;
using GrapeCity.BI.Data.DataProviders;
using GrapeCity.BI.Data.DataProviders.Common;
using System.Text.Json.Serialization;

namespace GrapeCity.QuaveRen.Core.DataProviders.Json
{
	internal static class StringFormatExtensions
	{
		public static string FormatWith(this string a, IFormatProvider b, object c)
		{
			return a.FormatWithArgs(b, new object[]
			{
				c
			});
		}

		public static string FormatWith(this string a, IFormatProvider b, object c, object d)
		{
			return a.FormatWithArgs(b, new object[]
			{
				c,
				d
			});
		}

		public static string FormatWith(this string a, IFormatProvider b, object c, object d, object e)
		{
			return a.FormatWithArgs(b, new object[]
			{
				c,
				d,
				e
			});
		}

		public static string FormatWith(this string a, IFormatProvider b, object c, object d, object e, object f)
		{
			return a.FormatWithArgs(b, new object[]
			{
				c,
				d,
				e,
				f
			});
		}

		private static string FormatWithArgs(this string a, IFormatProvider b, params object[] c)
		{
			// A null format raises ArgumentNullException here. A placeholder index past the
			// argument count, such as "{1}" with one argument, makes string.Format throw
			// FormatException; "{0}-{1}" with 1 and 2 gives "1-2".
			ArgumentValidation.ArgumentNotNull(a, ResourceStrings.rid(38582));
			return string.Format(b, a, c);
		}
	}
}
