using System;
using System.Globalization;
using System.Text;

namespace GrapeCity.QuaveRen.JpCalendar
{
	/// <summary>
	/// Formats dates, using the Japanese eras of the configuration (<see cref="CustomJpCalendar"/>,
	/// set by <see cref="CultureInfoExtension"/>) when the culture's calendar is the Japanese one.
	/// Without configured eras, or for other calendars, a date formats as <see cref="DateTime.ToString(string, IFormatProvider)"/> does.
	/// </summary>
	public static class DateTimeFormat
	{
		/// <summary>The calendar built from the configured eras, or null.</summary>
		public static Calendar CustomJpCalendar { get; set; }

		public static string Format(string format, DateTime date, CultureInfo culture)
		{
			culture = culture ?? CultureInfo.CurrentCulture;
			var calendar = CustomJpCalendar as JapaneseCalendarEx;
			if (calendar == null || calendar.Error != null || !(culture.DateTimeFormat.Calendar is JapaneseCalendar))
				return date.ToString(format, culture);
			int era = calendar.GetEra(date);
			EraInfo eraInfo = era < 0 ? null : calendar.GetEraInfo(era);
			if (eraInfo == null)
				return date.ToString(format, culture);

			// A standard format (one letter) stands for the culture's pattern.
			if (string.IsNullOrEmpty(format))
				format = "G";
			if (format.Length == 1)
			{
				string[] patterns = culture.DateTimeFormat.GetAllDateTimePatterns(format[0]);
				if (patterns.Length > 0)
					format = patterns[0];
			}

			// Era names and era years come from the configured eras; every other field is formatted
			// by the culture.
			var result = new StringBuilder();
			for (int i = 0; i < format.Length;)
			{
				char c = format[i];
				int run = 1;
				while (i + run < format.Length && format[i + run] == c && c != '\'' && c != '"' && c != '\\')
					run++;
				if (c == 'g')
				{
					result.Append(run == 1 ? eraInfo.AbbreviatedEraName : eraInfo.EraName);
				}
				else if (c == 'y')
				{
					int year = calendar.GetYear(date);
					result.Append(run == 1 ? year.ToString(culture) : year.ToString("D" + Math.Min(run, 2), culture));
				}
				else if (c == '\'' || c == '"')
				{
					int end = format.IndexOf(c, i + 1);
					if (end < 0)
						end = format.Length;
					result.Append(format, i + 1, end - i - 1);
					run = end - i + 1;
				}
				else if (c == '\\')
				{
					if (i + 1 < format.Length)
						result.Append(format[i + 1]);
					run = 2;
				}
				else if (char.IsLetter(c) || c == '/' || c == ':' || c == '%')
				{
					if (c != '%')
						result.Append(date.ToString(run == 1 ? "%" + c : new string(c, run), culture));
				}
				else
				{
					result.Append(c, run);
				}
				i += run;
			}
			return result.ToString();
		}
	}
}
