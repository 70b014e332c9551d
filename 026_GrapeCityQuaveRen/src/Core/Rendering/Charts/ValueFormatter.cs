/*
 * Turns a value into display text using an optional format string and culture. A formattable value
 * is formatted directly, with DateTime going through JpCalendar, and a non-formattable value with
 * no format goes through Convert.ToString. When formatting throws FormatException, the value is
 * converted to Int64 and formatted through a composite format. If that conversion fails, the
 * format string itself is returned.
 */
using System;
using System.Globalization;
using System.Runtime.Versioning;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System.Diagnostics.CodeAnalysis;
using GrapeCity.QuaveRen.Extensibility;
using GrapeCity.Documents.Text;
using System.Linq.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class ValueFormatter
	{
		public static string ApplyFormat(object value, string format, CultureInfo culture)
		{
			if (value == null) return string.Empty;

			if (string.IsNullOrEmpty(format))
				format = null;

			object intValue = value;
			try
			{
				var formattable = value as IFormattable;
				if (formattable != null)
				{
					if (formattable is DateTime)
						return JpCalendar.DateTimeFormat.Format(format, (DateTime)formattable, culture);
					return formattable.ToString(format, culture);
				}
				else
				{
					if (format == null)
						return Convert.ToString(value, culture);
				}
			}
			catch (FormatException)
			{
				intValue = null;
			}
			// This point is reached after a FormatException, which clears intValue, or for a
			// non-formattable value with a format, which keeps intValue set so the value is
			// composite-formatted as is.
			try
			{
				if (intValue == null)
					intValue = Convert.ToInt64(value);
			}
			catch (InvalidCastException)
			{
				return format;
			}
			return string.Format(culture, "{0:" + format + "}", intValue);
		}
	}
}
