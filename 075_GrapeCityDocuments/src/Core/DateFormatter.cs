/*
 * Formats an optional date as text in a given culture, rejecting undefined storage formats and
 * returning an empty string when no date is given.
 */
using GrapeCity.Documents.Word;
using System;
using System.Globalization;
using System.Resources;

namespace GrapeCity.Documents.Core
{
	internal class DateFormatter : IDateFormatter
	{
		public string FormatDate(DateTime? date, string formatting, DateStorageFormat storageFormat, string locale)
		{
			if (!System.Enum.IsDefined(typeof(DateStorageFormat), storageFormat))
			{
				throw new InvalidOperationException();
			}
			if (!date.HasValue)
			{
				return "";
			}
			DateTime dateTime = date.Value;
			// Date drops the time of day, so any time-of-day parts in the format print as
			// midnight.
			return dateTime.Date.ToString(formatting, new CultureInfo(locale));
		}
	}
}
