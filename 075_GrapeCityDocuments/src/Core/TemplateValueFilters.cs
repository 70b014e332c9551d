/*
 * Implements the named value filters that a template applies to a bound value. Each class derives
 * from TemplateValueFilter or DateTimeFilterBase, parses its argument text in the constructor
 * where it needs to, keeps the result in fields, and overrides Transform to turn one incoming
 * value into another. The date filters first run the base transform and then extract a component
 * or format the result when it is a DateTime (and, for most of them, a DateTimeOffset); any other
 * value passes through unchanged. The comparison filters mostly return either the value or
 * SourceKind.Shape, and the "Not" variants swap the two outcomes. ConvertingFilterBase converts
 * the argument to the value's runtime type and caches it. BlockBehaviorRegistry keeps static state
 * of which conflict groups have been used since the last Reset, and reports an error when two
 * filters from one group are used.
 */
using GrapeCity.Documents.Drawing;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.Json;
using Newtonsoft.Json.Linq;

namespace GrapeCity.Documents.Core
{
	/// <summary>
	/// After the base DateTimeFilterBase transform, a DateTime or DateTimeOffset becomes its Hour
	/// as an int, so 14:05:09.250 yields 14. Any other result is returned unchanged, so the filter
	/// does not fail on non-date values in a chain.
	/// </summary>
	internal class DateHourValue : DateTimeFilterBase
	{
		public DateHourValue(string name, string arguments, System.Globalization.CultureInfo culture, string source)
			: base(name, arguments, culture, source)
		{
		}

		protected override object Transform(object value)
		{
			value = base.Transform(value);
			if (value is DateTime)
			{
				return ((DateTime)value).Hour;
			}
			if (value is DateTimeOffset)
			{
				return ((DateTimeOffset)value).Hour;
			}
			return value;
		}
	}
	/// <summary>
	/// Same pattern as DateHourValue, but it yields the millisecond component, 0 to 999;
	/// 14:05:09.250 yields 250.
	/// </summary>
	internal class DateMillisecondValue : DateTimeFilterBase
	{
		public DateMillisecondValue(string name, string arguments, System.Globalization.CultureInfo culture, string source)
			: base(name, arguments, culture, source)
		{
		}

		protected override object Transform(object value)
		{
			value = base.Transform(value);
			if (value is DateTime)
			{
				return ((DateTime)value).Millisecond;
			}
			if (value is DateTimeOffset)
			{
				return ((DateTimeOffset)value).Millisecond;
			}
			return value;
		}
	}
	/// <summary>
	/// Yields the minute component; 14:05:09.250 yields 5.
	/// </summary>
	internal class DateMinuteValue : DateTimeFilterBase
	{
		public DateMinuteValue(string name, string arguments, System.Globalization.CultureInfo culture, string source)
			: base(name, arguments, culture, source)
		{
		}

		protected override object Transform(object value)
		{
			value = base.Transform(value);
			if (value is DateTime)
			{
				return ((DateTime)value).Minute;
			}
			if (value is DateTimeOffset)
			{
				return ((DateTimeOffset)value).Minute;
			}
			return value;
		}
	}
	/// <summary>
	/// Yields the month as a number from 1 to 12, not as a month name.
	/// </summary>
	internal class DateMonthValue : DateTimeFilterBase
	{
		public DateMonthValue(string name, string arguments, System.Globalization.CultureInfo culture, string source)
			: base(name, arguments, culture, source)
		{
		}

		protected override object Transform(object value)
		{
			value = base.Transform(value);
			if (value is DateTime)
			{
				return ((DateTime)value).Month;
			}
			if (value is DateTimeOffset)
			{
				return ((DateTimeOffset)value).Month;
			}
			return value;
		}
	}
	/// <summary>
	/// Yields the second component; 14:05:09.250 yields 9.
	/// </summary>
	internal class DateSecondValue : DateTimeFilterBase
	{
		public DateSecondValue(string name, string arguments, System.Globalization.CultureInfo culture, string source)
			: base(name, arguments, culture, source)
		{
		}

		protected override object Transform(object value)
		{
			value = base.Transform(value);
			if (value is DateTime)
			{
				return ((DateTime)value).Second;
			}
			if (value is DateTimeOffset)
			{
				return ((DateTimeOffset)value).Second;
			}
			return value;
		}
	}
	/// <summary>
	/// Yields Ticks as a long, counted in 100-nanosecond intervals from DateTime.MinValue. For a
	/// DateTimeOffset this is the tick count of its clock time, not of its UTC instant.
	/// </summary>
	internal class DateTicksValue : DateTimeFilterBase
	{
		public DateTicksValue(string name, string arguments, System.Globalization.CultureInfo culture, string source)
			: base(name, arguments, culture, source)
		{
		}

		protected override object Transform(object value)
		{
			value = base.Transform(value);
			if (value is DateTime)
			{
				return ((DateTime)value).Ticks;
			}
			if (value is DateTimeOffset)
			{
				return ((DateTimeOffset)value).Ticks;
			}
			return value;
		}
	}
	/// <summary>
	/// Yields a TimeSpan measured from midnight and drops the date part; 14:05:09.250 yields
	/// 14:05:09.2500000.
	/// </summary>
	internal class DateTimeOfDayValue : DateTimeFilterBase
	{
		public DateTimeOfDayValue(string name, string arguments, System.Globalization.CultureInfo culture, string source)
			: base(name, arguments, culture, source)
		{
		}

		protected override object Transform(object value)
		{
			value = base.Transform(value);
			if (value is DateTime)
			{
				return ((DateTime)value).TimeOfDay;
			}
			if (value is DateTimeOffset)
			{
				return ((DateTimeOffset)value).TimeOfDay;
			}
			return value;
		}
	}
	/// <summary>
	/// Yields the year as an int.
	/// </summary>
	internal class DateYearValue : DateTimeFilterBase
	{
		public DateYearValue(string name, string arguments, System.Globalization.CultureInfo culture, string source)
			: base(name, arguments, culture, source)
		{
		}

		protected override object Transform(object value)
		{
			value = base.Transform(value);
			if (value is DateTime)
			{
				return ((DateTime)value).Year;
			}
			if (value is DateTimeOffset)
			{
				return ((DateTimeOffset)value).Year;
			}
			return value;
		}
	}
	/// <summary>
	/// Formats a DateTime with the Culture's long date pattern. A DateTimeOffset is not handled
	/// here, so it passes through unchanged.
	/// </summary>
	internal class LongDatePatternFormat : DateTimeFilterBase
	{
		public LongDatePatternFormat(string name, string arguments, System.Globalization.CultureInfo culture, string source)
			: base(name, arguments, culture, source)
		{
		}

		protected override object Transform(object value)
		{
			value = base.Transform(value);
			if (value is DateTime)
			{
				return ((DateTime)value).ToString(this.Culture.DateTimeFormat.LongDatePattern, this.Culture);
			}
			return value;
		}
	}
	/// <summary>
	/// Formats a DateTime with the Culture's long time pattern; a DateTimeOffset passes through
	/// unchanged.
	/// </summary>
	internal class LongTimePatternFormat : DateTimeFilterBase
	{
		public LongTimePatternFormat(string name, string arguments, System.Globalization.CultureInfo culture, string source)
			: base(name, arguments, culture, source)
		{
		}

		protected override object Transform(object value)
		{
			value = base.Transform(value);
			if (value is DateTime)
			{
				return ((DateTime)value).ToString(this.Culture.DateTimeFormat.LongTimePattern, this.Culture);
			}
			return value;
		}
	}
	/// <summary>
	/// Converts a DateTime to an OLE Automation date: a double whose integer part counts days and
	/// whose fraction is the time of day, so noon adds 0.5. A DateTimeOffset passes through
	/// unchanged.
	/// </summary>
	internal class DateOADateValue : DateTimeFilterBase
	{
		public DateOADateValue(string name, string arguments, System.Globalization.CultureInfo culture, string source)
			: base(name, arguments, culture, source)
		{
		}

		protected override object Transform(object value)
		{
			value = base.Transform(value);
			if (value is DateTime)
			{
				return ((DateTime)value).ToOADate();
			}
			return value;
		}
	}
	/// <summary>
	/// Formats a DateTime with the Culture's short date pattern; a DateTimeOffset passes through
	/// unchanged.
	/// </summary>
	internal class ShortDatePatternFormat : DateTimeFilterBase
	{
		public ShortDatePatternFormat(string name, string arguments, System.Globalization.CultureInfo culture, string source)
			: base(name, arguments, culture, source)
		{
		}

		protected override object Transform(object value)
		{
			value = base.Transform(value);
			if (value is DateTime)
			{
				return ((DateTime)value).ToString(this.Culture.DateTimeFormat.ShortDatePattern, this.Culture);
			}
			return value;
		}
	}
	/// <summary>
	/// Formats a DateTime with the Culture's short time pattern; a DateTimeOffset passes through
	/// unchanged.
	/// </summary>
	internal class ShortTimePatternFormat : DateTimeFilterBase
	{
		public ShortTimePatternFormat(string name, string arguments, System.Globalization.CultureInfo culture, string source)
			: base(name, arguments, culture, source)
		{
		}

		protected override object Transform(object value)
		{
			value = base.Transform(value);
			if (value is DateTime)
			{
				return ((DateTime)value).ToString(this.Culture.DateTimeFormat.ShortTimePattern, this.Culture);
			}
			return value;
		}
	}
	/// <summary>
	/// Converts the value to a Windows file time, a long count of 100-nanosecond intervals.
	/// DateTime.ToFileTime treats a non-UTC DateTime as local time and converts it to UTC first.
	/// Both DateTime and DateTimeOffset are handled.
	/// </summary>
	internal class DateFileTimeValue : DateTimeFilterBase
	{
		public DateFileTimeValue(string name, string arguments, System.Globalization.CultureInfo culture, string source)
			: base(name, arguments, culture, source)
		{
		}

		protected override object Transform(object value)
		{
			value = base.Transform(value);
			if (value is DateTime)
			{
				return ((DateTime)value).ToFileTime();
			}
			if (value is DateTimeOffset)
			{
				return ((DateTimeOffset)value).ToFileTime();
			}
			return value;
		}
	}
	/// <summary>
	/// Like DateFileTimeValue, but it uses ToFileTimeUtc, which takes the DateTime as already UTC
	/// unless its Kind is Local. DateTimeOffset values are not converted here.
	/// </summary>
	internal class DateFileTimeUtcValue : DateTimeFilterBase
	{
		public DateFileTimeUtcValue(string name, string arguments, System.Globalization.CultureInfo culture, string source)
			: base(name, arguments, culture, source)
		{
		}

		protected override object Transform(object value)
		{
			value = base.Transform(value);
			if (value is DateTime)
			{
				return ((DateTime)value).ToFileTimeUtc();
			}
			return value;
		}
	}
	/// <summary>
	/// Moves a DateTime or DateTimeOffset by the TimeSpan given as the argument; a negative span
	/// such as "-01:00" moves it backward.
	/// </summary>
	internal class DateAddSpan : DateTimeFilterBase
	{
		public DateAddSpan(string name, string arguments, System.Globalization.CultureInfo culture, string source)
			: base(name, arguments, culture, source)
		{
			// Without an argument, span stays TimeSpan.Zero, so Transform returns the date value
			// unchanged.
			if (!string.IsNullOrEmpty(arguments))
			{
				// Parsed with the filter's culture, so "1.02:30:00" means one day, two hours and
				// thirty minutes. Text that TimeSpan.Parse rejects throws here, when the filter is
				// built, not when it runs.
				this.span = TimeSpan.Parse(arguments, culture);
			}
		}

		protected override object Transform(object value)
		{
			value = base.Transform(value);
			if (value is DateTime)
			{
				return ((DateTime)value).Add(this.span);
			}
			if (value is DateTimeOffset)
			{
				return ((DateTimeOffset)value).Add(this.span);
			}
			return value;
		}

		private TimeSpan span;
	}
	/// <summary>
	/// Mirror of DateAddSpan that subtracts the parsed span; an argument of "02:00" turns 14:05
	/// into 12:05.
	/// </summary>
	internal class DateSubtractSpan : DateTimeFilterBase
	{
		public DateSubtractSpan(string name, string arguments, System.Globalization.CultureInfo culture, string source)
			: base(name, arguments, culture, source)
		{
			// Same empty-argument rule as DateAddSpan: span stays zero and dates come back
			// unchanged.
			if (string.IsNullOrEmpty(arguments))
			{
				return;
			}
			this.span = TimeSpan.Parse(arguments, culture);
		}

		protected override object Transform(object value)
		{
			value = base.Transform(value);
			if (value is DateTime)
			{
				return ((DateTime)value).Subtract(this.span);
			}
			if (value is DateTimeOffset)
			{
				return ((DateTimeOffset)value).Subtract(this.span);
			}
			return value;
		}

		private TimeSpan span;
	}
	/// <summary>
	/// Formats dates and the built-in numeric types using the argument as a .NET format string and
	/// the filter's Culture. Strings, booleans and all other types are returned as they are.
	/// </summary>
	internal class ValueToStringFormat : TemplateValueFilter
	{
		public ValueToStringFormat(string name, string arguments, System.Globalization.CultureInfo culture, string source)
			: base(name, arguments, culture, source)
		{
		}

		protected override object Transform(object value)
		{
			if (value is DateTime)
			{
				// Without an argument, dates use the standard "d" format, the culture's short
				// date.
				return ((DateTime)value).ToString(this.Arguments ?? "d", this.Culture);
			}
			if (value is DateTimeOffset)
			{
				return ((DateTimeOffset)value).ToString(this.Arguments ?? "d", this.Culture);
			}
			if (value is sbyte)
			{
				return ((sbyte)value).ToString(this.Arguments ?? "g", this.Culture);
			}
			if (value is byte)
			{
				return ((byte)value).ToString(this.Arguments ?? "g", this.Culture);
			}
			if (value is short)
			{
				return ((short)value).ToString(this.Arguments ?? "g", this.Culture);
			}
			if (value is ushort)
			{
				return ((ushort)value).ToString(this.Arguments ?? "g", this.Culture);
			}
			if (value is int)
			{
				// Numbers default to the general format "g". An argument of "N2" with an en-US
				// culture turns 1234 into "1,234.00", and an invalid format string makes ToString
				// throw a FormatException.
				return ((int)value).ToString(this.Arguments ?? "g", this.Culture);
			}
			if (value is uint)
			{
				return ((uint)value).ToString(this.Arguments ?? "g", this.Culture);
			}
			if (value is long)
			{
				return ((long)value).ToString(this.Arguments ?? "g", this.Culture);
			}
			if (value is ulong)
			{
				return ((ulong)value).ToString(this.Arguments ?? "g", this.Culture);
			}
			if (value is float)
			{
				return ((float)value).ToString(this.Arguments ?? "g", this.Culture);
			}
			if (value is double)
			{
				return ((double)value).ToString(this.Arguments ?? "g", this.Culture);
			}
			if (value is decimal num)
			{
				return num.ToString(this.Arguments ?? "g", this.Culture);
			}
			return value;
		}
	}
	/// <summary>
	/// Cuts a substring out of the value's string form. The argument has the form "start" or
	/// "start,length", and both parts are optional.
	/// </summary>
	internal class SubstringConverter : TemplateValueFilter
	{
		public SubstringConverter(string name, string arguments, System.Globalization.CultureInfo culture, string source)
			: base(name, arguments, culture, source)
		{
			// With no argument, startIndex is 0 and length is null, so the whole string is
			// returned.
			if (string.IsNullOrEmpty(arguments))
			{
				return;
			}
			string[] array = arguments.Split(',');
			// More than two parts, such as "1,2,3", are rejected with an ArgumentException built
			// from LocalizedMessages.Label015 and the filter's Source.
			if (array.Length > 2)
			{
				throw new ArgumentException(ErrorMessages.WithSource(base.Source, LocalizedMessages.Label015));
			}
			// A blank start, as in ",3", means the substring starts at 0.
			if (string.IsNullOrWhiteSpace(array[0].Trim()))
			{
				this.startIndex = 0;
			}
			else if (!int.TryParse(array[0].Trim(), out this.startIndex) || this.startIndex < 0)
			{
				// A start that is not an int, or is negative, throws an ArgumentException with
				// Label016 that quotes the raw part.
				throw new ArgumentException(ErrorMessages.WithSource(base.Source, string.Format(LocalizedMessages.Label016, array[0])));
			}
			// A missing or blank second part leaves length null, which means "to the end of the
			// string".
			if (array.Length == 1 || string.IsNullOrWhiteSpace(array[1].Trim()))
			{
				return;
			}
			int value;
			// The length must be a positive int; "0" or "x" throws an ArgumentException with
			// Label017.
			if (!int.TryParse(array[1].Trim(), out value) || value <= 0)
			{
				throw new ArgumentException(ErrorMessages.WithSource(base.Source, string.Format(LocalizedMessages.Label017, array[1])));
			}
			this.length = new int?(value);
		}

		protected override object Transform(object value)
		{
			// A null value stays null instead of becoming an empty string.
			if (value == null)
			{
				return null;
			}
			string text = TemplateValueFilter.ConvertToString(value, this.Culture);
			// A start at or past the end returns an empty string instead of letting Substring
			// throw; start 3 on "abc" gives "".
			if (text.Length < this.startIndex + 1)
			{
				return "";
			}
			// The length is applied only if the whole slice fits; otherwise the rest of the string
			// is returned. With "2,3", "abcdef" gives "cde" and "abcd" gives "cd".
			if (this.length.HasValue && text.Length >= this.startIndex + this.length)
			{
				return text.Substring(this.startIndex, this.length.Value);
			}
			return text.Substring(this.startIndex);
		}

		/// <summary>
		/// Index of the first character kept; zero or more.
		/// </summary>
		private readonly int startIndex;

		/// <summary>
		/// Positive count of characters to keep, or null for the rest of the string.
		/// </summary>
		private readonly int? length;
	}
	/// <summary>
	/// Returns the argument text in place of values that count as empty: null, an empty JSON array
	/// in System.Text.Json or Json.NET form, an empty array or ICollection, or an empty string.
	/// Anything else is returned unchanged, including whitespace-only strings and zero.
	/// </summary>
	internal class EmptyStringFallback : TemplateValueFilter
	{
		public EmptyStringFallback(string name, string arguments, System.Globalization.CultureInfo culture, string source)
			: base(name, arguments, culture, source)
		{
			// A null argument is stored as "", so a missing argument turns empty values into an
			// empty string rather than null.
			this.Arguments = arguments ?? string.Empty;
		}

		protected override object Transform(object value)
		{
			if (value == null)
			{
				return this.Arguments;
			}
			// Only array-kind JsonElements are tested; an empty JSON string or object element is
			// not treated as empty here.
			if (value is JsonElement jsonElement && jsonElement.ValueKind == JsonValueKind.Array && jsonElement.GetArrayLength() == 0)
			{
				return this.Arguments;
			}
			if (value is JArray jArray && jArray.Count == 0)
			{
				return this.Arguments;
			}
			if (value is Array array && array.Length == 0)
			{
				return this.Arguments;
			}
			if (value is ICollection collection && collection.Count == 0)
			{
				return this.Arguments;
			}
			if (value is string text && text.Length == 0)
			{
				return this.Arguments;
			}
			return value;
		}
	}
	/// <summary>
	/// Maps a value to one of three texts, for true, false and null, given as "true,false,null" in
	/// the argument; each part is trimmed.
	/// </summary>
	internal class TruthyChoice : TemplateValueFilter
	{
		public TruthyChoice(string name, string arguments, System.Globalization.CultureInfo culture, string source)
			: base(name, arguments, culture, source)
		{
			bool trueString;
			// The defaults are bool's own texts, "True" and "False", plus an empty string for
			// null.
			trueString = true;
			this.trueText = trueString.ToString();
			trueString = false;
			this.falseText = trueString.ToString();
			this.nullText = string.Empty;
			if (string.IsNullOrEmpty(arguments))
			{
				return;
			}
			// Missing parts keep their defaults, so "Yes" alone changes only the true text; parts
			// after the third are ignored.
			string[] array = arguments.Split(',');
			this.trueText = array[0].Trim();
			if (array.Length > 1)
			{
				this.falseText = array[1].Trim();
			}
			if (array.Length > 2)
			{
				this.nullText = array[2].Trim();
			}
		}

		protected override object Transform(object valueToFilter)
		{
			if (valueToFilter == null)
			{
				return this.nullText;
			}
			// Collections are judged by count before any boolean conversion is tried: a non-empty
			// collection gives the true text and an empty one gives the false text.
			if (valueToFilter is JsonElement jsonElement && jsonElement.ValueKind == JsonValueKind.Array)
			{
				if (jsonElement.GetArrayLength() <= 0)
				{
					return this.falseText;
				}
				return this.trueText;
			}
			if (valueToFilter is JArray arr)
			{
				if (arr.Count <= 0)
				{
					return this.falseText;
				}
				return this.trueText;
			}
			if (valueToFilter is Array arr2)
			{
				if (arr2.Length <= 0)
				{
					return this.falseText;
				}
				return this.trueText;
			}
			if (valueToFilter is ICollection collection)
			{
				if (collection.Count <= 0)
				{
					return this.falseText;
				}
				return this.trueText;
			}
			// Convert.ToBoolean accepts bools, numbers (non-zero is true) and the strings "True"
			// and "False" in any letter case; other strings throw.
			try
			{
				if (System.Convert.ToBoolean(valueToFilter, this.Culture))
				{
					return this.trueText;
				}
				return this.falseText;
			}
			catch
			{
				// A string that fails conversion is judged by its length, so "0" and "abc" both
				// give the true text, and "" gives the false text.
				if (valueToFilter is string str)
				{
					if (str.Length <= 0)
					{
						return this.falseText;
					}
					return this.trueText;
				}
			}
			// A non-string value that cannot become a bool, such as a DateTime or a non-array
			// JsonElement, gets the null text.
			return this.nullText;
		}

		private string trueText;

		private string falseText;

		private string nullText;
	}
	/// <summary>
	/// Joins the items of a collection into one string, using the argument as the separator. Each
	/// item is turned into text by ConvertToString with the filter's Culture.
	/// </summary>
	internal class JoinCollection : TemplateValueFilter
	{
		public JoinCollection(string name, string arguments, System.Globalization.CultureInfo culture, string source)
			: base(name, arguments, culture, source)
		{
			// Without an argument the separator is "", so the items are concatenated directly.
			this.Arguments = arguments ?? string.Empty;
		}

		protected override object Transform(object value)
		{
			// Only a JSON array element, a JArray or an ICollection (which covers arrays and
			// lists) is joined. Strings, other JsonElements and scalar values pass through
			// unchanged.
			switch (value)
			{
			case JsonElement jsonElement when jsonElement.ValueKind == JsonValueKind.Array:
				return this.Join(jsonElement.EnumerateArray());
			case JArray arr:
				return this.Join(arr);
			case ICollection arr2:
				return this.Join(arr2);
			default:
				return value;
			}
		}

		private string Join(IEnumerable items)
		{
			// flag marks the first item, so the separator goes only between items: three items
			// whose text forms are a, b and c, with "-" as separator, give "a-b-c".
			bool flag = true;
			StringBuilder stringBuilder = new StringBuilder();
			foreach (object item in items)
			{
				if (flag)
				{
					stringBuilder.Append(TemplateValueFilter.ConvertToString(item, this.Culture));
					flag = false;
				}
				else
				{
					stringBuilder.Append(this.Arguments + TemplateValueFilter.ConvertToString(item, this.Culture));
				}
			}
			return stringBuilder.ToString();
		}
	}
	/// <summary>
	/// Base for the filters that compare the value with the argument after converting the argument
	/// to the value's runtime type.
	/// </summary>
	internal abstract class ConvertingFilterBase : TemplateValueFilter
	{
		public ConvertingFilterBase(string name, string arguments, System.Globalization.CultureInfo culture, string source)
			: base(name, arguments, culture, source)
		{
		}

		/// <summary>
		/// The converted argument is computed on the first call and reused on later calls, whatever
		/// type is passed then. If Convert.ChangeType throws, Arguments is set to null, and the
		/// subclasses treat that as a failed conversion on this call and on every later one.
		/// </summary>
		protected object ConvertValue(Type type)
		{
			if (this.cachedValue == null)
			{
				try
				{
					this.cachedValue = System.Convert.ChangeType(this.Arguments, type, this.Culture);
				}
				catch
				{
					this.Arguments = null;
				}
			}
			return this.cachedValue;
		}

		/// <summary>
		/// Holds the converted argument; it stays null until a conversion succeeds.
		/// </summary>
		private object cachedValue;
	}
	/// <summary>
	/// Returns SourceKind.Shape when the value equals the argument, and returns the value itself
	/// otherwise.
	/// </summary>
	internal class EqualityFilter : ConvertingFilterBase
	{
		public EqualityFilter(string name, string arguments, System.Globalization.CultureInfo culture, string source)
			: base(name, arguments, culture, source)
		{
			// A null argument is stored as "", so that a null Arguments later means only that
			// conversion failed.
			this.Arguments = arguments ?? string.Empty;
		}

		protected override object Transform(object value)
		{
			// After a failed conversion, every value is returned unchanged.
			if (this.Arguments == null)
			{
				return value;
			}
			// An empty argument matches a null value.
			if (this.Arguments.Length == 0 && value == null)
			{
				return SourceKind.Shape;
			}
			// A null value with a non-empty argument yields null.
			if (this.Arguments.Length != 0 && value == null)
			{
				return null;
			}
			// Argument "5" with the int 5 converts to 5 and matches, giving SourceKind.Shape; the
			// int 6 is returned as it is. An empty argument with an int value fails conversion, so
			// the value is returned.
			if (!object.Equals(this.ConvertValue(value.GetType()), value))
			{
				return value;
			}
			return SourceKind.Shape;
		}
	}
	/// <summary>
	/// Inverse of EqualityFilter: a value that differs from the argument gives SourceKind.Shape,
	/// and an equal value is returned unchanged.
	/// </summary>
	internal class InequalityFilter : ConvertingFilterBase
	{
		public InequalityFilter(string name, string arguments, System.Globalization.CultureInfo culture, string source)
			: base(name, arguments, culture, source)
		{
			this.Arguments = arguments ?? string.Empty;
		}

		protected override object Transform(object value)
		{
			// After a failed conversion, every value gets SourceKind.Shape.
			if (this.Arguments == null)
			{
				return SourceKind.Shape;
			}
			// A null value gives null when the argument is empty, and SourceKind.Shape when the
			// argument is not empty.
			if (this.Arguments.Length == 0 && value == null)
			{
				return null;
			}
			if (this.Arguments.Length != 0 && value == null)
			{
				return SourceKind.Shape;
			}
			if (!object.Equals(this.ConvertValue(value.GetType()), value))
			{
				return SourceKind.Shape;
			}
			return value;
		}
	}
	/// <summary>
	/// Keeps the value when the converted argument is greater than or equal to it, and returns
	/// SourceKind.Shape when the value is larger. With argument "10", the values 5 and 10 are
	/// returned and 11 becomes SourceKind.Shape.
	/// </summary>
	internal class MinValueFilter : ConvertingFilterBase
	{
		public MinValueFilter(string name, string arguments, System.Globalization.CultureInfo culture, string source)
			: base(name, arguments, culture, source)
		{
			this.Arguments = arguments ?? string.Empty;
		}

		protected override object Transform(object value)
		{
			// Failed conversions and null values are returned unchanged.
			if (this.Arguments == null)
			{
				return value;
			}
			if (this.Arguments.Length == 0 && value == null)
			{
				return value;
			}
			if (this.Arguments.Length != 0 && value == null)
			{
				return value;
			}
			// If the converted argument is not IComparable, the value is returned unchanged.
			if (this.ConvertValue(value.GetType()) is IComparable comparable)
			{
				if (comparable.CompareTo(value) >= 0)
				{
					return value;
				}
				return SourceKind.Shape;
			}
			return value;
		}
	}
	/// <summary>
	/// Opposite direction to MinValueFilter: keeps a value that is greater than or equal to the
	/// argument. With argument "10", the values 10 and 11 are returned and 5 becomes
	/// SourceKind.Shape.
	/// </summary>
	internal class MinValueCheckFilter : ConvertingFilterBase
	{
		public MinValueCheckFilter(string name, string arguments, System.Globalization.CultureInfo culture, string source)
			: base(name, arguments, culture, source)
		{
			this.Arguments = arguments ?? string.Empty;
		}

		protected override object Transform(object value)
		{
			if (this.Arguments == null)
			{
				return value;
			}
			if (this.Arguments.Length == 0 && value == null)
			{
				return value;
			}
			// Unlike MinValueFilter, a null value with a non-empty argument gives
			// SourceKind.Shape.
			if (this.Arguments.Length != 0 && value == null)
			{
				return SourceKind.Shape;
			}
			if (this.ConvertValue(value.GetType()) is IComparable comparable)
			{
				// The comparison uses the value's own CompareTo, so the value is cast to
				// IComparable here.
				if (((IComparable)value).CompareTo(comparable) >= 0)
				{
					return value;
				}
				return SourceKind.Shape;
			}
			return value;
		}
	}
	/// <summary>
	/// Returns SourceKind.Shape when the value's string form contains the argument, and the value
	/// otherwise. string.Contains compares ordinally and is case-sensitive. With no argument, every
	/// value is kept.
	/// </summary>
	internal class ContainsFilter : TemplateValueFilter
	{
		public ContainsFilter(string name, string arguments, System.Globalization.CultureInfo culture, string source)
			: base(name, arguments, culture, source)
		{
		}

		protected override object Transform(object value)
		{
			if (string.IsNullOrEmpty(this.Arguments))
			{
				return value;
			}
			if (!TemplateValueFilter.ConvertToString(value, this.Culture).Contains(this.Arguments))
			{
				return value;
			}
			return SourceKind.Shape;
		}
	}
	/// <summary>
	/// Inverse of ContainsFilter: no argument or no match gives SourceKind.Shape, and a match keeps
	/// the value.
	/// </summary>
	internal class NotContainsFilter : TemplateValueFilter
	{
		public NotContainsFilter(string name, string arguments, System.Globalization.CultureInfo culture, string source)
			: base(name, arguments, culture, source)
		{
		}

		protected override object Transform(object value)
		{
			if (string.IsNullOrEmpty(this.Arguments))
			{
				return SourceKind.Shape;
			}
			if (!TemplateValueFilter.ConvertToString(value, this.Culture).Contains(this.Arguments))
			{
				return SourceKind.Shape;
			}
			return value;
		}
	}
	/// <summary>
	/// StartsWith with ignoreCase set to false and the filter's Culture is a case-sensitive,
	/// culture-aware prefix test; a match gives SourceKind.Shape, and with no argument every value
	/// is kept.
	/// </summary>
	internal class StartsWithFilter : TemplateValueFilter
	{
		public StartsWithFilter(string name, string arguments, System.Globalization.CultureInfo culture, string source)
			: base(name, arguments, culture, source)
		{
		}

		protected override object Transform(object value)
		{
			if (string.IsNullOrEmpty(this.Arguments))
			{
				return value;
			}
			if (!TemplateValueFilter.ConvertToString(value, this.Culture).StartsWith(this.Arguments, false, this.Culture))
			{
				return value;
			}
			return SourceKind.Shape;
		}
	}
	/// <summary>
	/// Inverse of StartsWithFilter; an empty argument gives SourceKind.Shape for every value.
	/// </summary>
	internal class NotStartsWithFilter : TemplateValueFilter
	{
		public NotStartsWithFilter(string name, string arguments, System.Globalization.CultureInfo culture, string source)
			: base(name, arguments, culture, source)
		{
		}

		protected override object Transform(object value)
		{
			if (string.IsNullOrEmpty(this.Arguments))
			{
				return SourceKind.Shape;
			}
			if (!TemplateValueFilter.ConvertToString(value, this.Culture).StartsWith(this.Arguments, false, this.Culture))
			{
				return SourceKind.Shape;
			}
			return value;
		}
	}
	/// <summary>
	/// Ignores its arguments and returns null from Transform for every value.
	/// </summary>
	internal class NullifyConverter : TemplateValueFilter
	{
		public NullifyConverter(string name, string arguments, System.Globalization.CultureInfo culture, string source)
			: base(name, arguments, culture, source)
		{
		}

		protected override object Transform(object value)
		{
			return null;
		}
	}
	/// <summary>
	/// Behaves the same as NullifyConverter: Transform returns null for every input.
	/// </summary>
	internal class DiscardConverter : TemplateValueFilter
	{
		public DiscardConverter(string name, string arguments, System.Globalization.CultureInfo culture, string source)
			: base(name, arguments, culture, source)
		{
		}

		protected override object Transform(object value)
		{
			return null;
		}
	}
	/// <summary>
	/// Marker filter exposed through INamedItem with the name and description "phantom"; Transform
	/// returns null.
	/// </summary>
	internal class PhantomBlockBehavior : TemplateValueFilter, INamedItem
	{
		public PhantomBlockBehavior(string name, string arguments, System.Globalization.CultureInfo culture, string source)
			: base(name, arguments, culture, source)
		{
		}

		string INamedItem.Name
		{
			get
			{
				return "phantom";
			}
		}

		string INamedItem.Description
		{
			get
			{
				return "phantom";
			}
		}

		protected override object Transform(object value)
		{
			return null;
		}
	}
	/// <summary>
	/// Its INamedItem name "pbb" and description "paragraph-block-behavior" are both in the same
	/// BlockBehaviorRegistry conflict group as the run-block behavior names. Transform returns
	/// null.
	/// </summary>
	internal class ParagraphBlockBehavior : TemplateValueFilter, INamedItem
	{
		public ParagraphBlockBehavior(string name, string arguments, System.Globalization.CultureInfo culture, string source)
			: base(name, arguments, culture, source)
		{
		}

		string INamedItem.Name
		{
			get
			{
				return "pbb";
			}
		}

		string INamedItem.Description
		{
			get
			{
				return "paragraph-block-behavior";
			}
		}

		protected override object Transform(object value)
		{
			return null;
		}
	}
	/// <summary>
	/// Belongs to the same conflict group as ParagraphBlockBehavior under the name "rbb"; Transform
	/// returns null.
	/// </summary>
	internal class RunBlockBehavior : TemplateValueFilter, INamedItem
	{
		public RunBlockBehavior(string name, string arguments, System.Globalization.CultureInfo culture, string source)
			: base(name, arguments, culture, source)
		{
		}

		string INamedItem.Name
		{
			get
			{
				return "rbb";
			}
		}

		string INamedItem.Description
		{
			get
			{
				return "run-block-behavior";
			}
		}

		protected override object Transform(object value)
		{
			return null;
		}
	}
	/// <summary>
	/// Records whether the argument is the keyword "all"; Transform returns null.
	/// </summary>
	internal class AllKeywordConverter : TemplateValueFilter
	{
		public bool IsAll
		{
			get
			{
				return this.isAll;
			}
			private set
			{
				this.isAll = value;
			}
		}

		public AllKeywordConverter(string name, string arguments, System.Globalization.CultureInfo culture, string source)
			: base(name, arguments, culture, source)
		{
			if (string.IsNullOrEmpty(arguments))
			{
				return;
			}
			// The argument is lower-cased first, so "ALL" and "All" also set IsAll; any other text
			// leaves IsAll false.
			arguments = arguments.ToLower();
			if (arguments == "all")
			{
				this.IsAll = true;
			}
		}

		protected override object Transform(object value)
		{
			return null;
		}

		private bool isAll;
	}
	/// <summary>
	/// Case-sensitive, culture-aware suffix test on the value's string form: a match gives
	/// SourceKind.Shape, and with no argument every value is kept.
	/// </summary>
	internal class EndsWithFilter : TemplateValueFilter
	{
		public EndsWithFilter(string name, string arguments, System.Globalization.CultureInfo culture, string source)
			: base(name, arguments, culture, source)
		{
		}

		protected override object Transform(object value)
		{
			if (string.IsNullOrEmpty(this.Arguments))
			{
				return value;
			}
			if (!TemplateValueFilter.ConvertToString(value, this.Culture).EndsWith(this.Arguments, false, this.Culture))
			{
				return value;
			}
			return SourceKind.Shape;
		}
	}
	/// <summary>
	/// Inverse of EndsWithFilter; an empty argument gives SourceKind.Shape for every value.
	/// </summary>
	internal class NotEndsWithFilter : TemplateValueFilter
	{
		public NotEndsWithFilter(string name, string arguments, System.Globalization.CultureInfo culture, string source)
			: base(name, arguments, culture, source)
		{
		}

		protected override object Transform(object value)
		{
			if (string.IsNullOrEmpty(this.Arguments))
			{
				return SourceKind.Shape;
			}
			if (!TemplateValueFilter.ConvertToString(value, this.Culture).EndsWith(this.Arguments, false, this.Culture))
			{
				return SourceKind.Shape;
			}
			return value;
		}
	}
	/// <summary>
	/// Declares no Transform override, so values are handled by TemplateValueFilter's own
	/// Transform.
	/// </summary>
	internal class NotImplementedConverter : TemplateValueFilter
	{
		public NotImplementedConverter(string name, string arguments, System.Globalization.CultureInfo culture, string source)
			: base(name, arguments, culture, source)
		{
		}
	}
	/// <summary>
	/// Uses the same emptiness tests as EmptyStringFallback, but empty values become
	/// SourceKind.Shape instead of the argument text; other values are returned unchanged.
	/// </summary>
	internal class EmptyRejectFilter : TemplateValueFilter
	{
		public EmptyRejectFilter(string name, string arguments, System.Globalization.CultureInfo culture, string source)
			: base(name, arguments, culture, source)
		{
		}

		protected override object Transform(object value)
		{
			if (value == null)
			{
				return SourceKind.Shape;
			}
			if (value is JsonElement jsonElement && jsonElement.ValueKind == JsonValueKind.Array && jsonElement.GetArrayLength() == 0)
			{
				return SourceKind.Shape;
			}
			if (value is JArray jArray && jArray.Count == 0)
			{
				return SourceKind.Shape;
			}
			if (value is Array array && array.Length == 0)
			{
				return SourceKind.Shape;
			}
			if (value is ICollection collection && collection.Count == 0)
			{
				return SourceKind.Shape;
			}
			if (value is string text && text.Length == 0)
			{
				return SourceKind.Shape;
			}
			return value;
		}
	}
	/// <summary>
	/// Turns an image source into an ImageFillApplier that carries the requested size and fit mode.
	/// The source can be a string holding a URI, path or base64 data, a byte array, or another
	/// object.
	/// </summary>
	internal class ImageConverter : TemplateValueFilter
	{
		public ImageConverter(string name, string arguments, System.Globalization.CultureInfo culture, string source)
			: base(name, arguments, culture, source)
		{
			if (string.IsNullOrEmpty(arguments))
			{
				return;
			}
			// Keywords are matched case-insensitively, and each one selects a ContentKind2 member.
			arguments = arguments.ToLower();
			switch (arguments)
			{
			case "keepratio":
				this.fitMode = ContentKind2.Paragraph;
				return;
			case "fitheight":
				this.fitMode = ContentKind2.Table;
				return;
			case "fitwidth":
				this.fitMode = ContentKind2.Image;
				return;
			case "fitsize":
				this.fitMode = ContentKind2.Field;
				return;
			case "fitsizelim":
				this.fitMode = ContentKind2.Section;
				return;
			}
			// Any other argument is read as "width,height", and a part that does not parse leaves
			// 0. "200,100" sets width 200 and height 100; "200" sets only the width.
			string[] array = arguments.Split(',');
			int.TryParse(array[0].Trim(), out this.width);
			if (array.Length > 1)
			{
				int.TryParse(array[1].Trim(), out this.height);
			}
			// Any non-zero dimension selects ContentKind2.Field, the same mode as "fitsize". An
			// argument like "abc" leaves fitMode at its default.
			if (this.width != 0 || this.height != 0)
			{
				this.fitMode = ContentKind2.Field;
			}
		}

		protected override object Transform(object value)
		{
			if (value == null)
			{
				return null;
			}
			// Strings go through LoadFromString and byte arrays through LoadImage; any other
			// object is handed to CreateFill as it is.
			string text = value as string;
			if (text != null)
			{
				value = this.LoadFromString(text);
			}
			else if (value.GetType() == typeof(byte[]))
			{
				value = this.LoadImage(value as byte[]);
			}
			return this.CreateFill(value);
		}

		/// <summary>
		/// Null content, for example from a failed load, gives null instead of an applier.
		/// </summary>
		private object CreateFill(object content)
		{
			if (content == null)
			{
				return null;
			}
			// A zero dimension falls back to the image's own size when the content is an Image:
			// width 0 and height 100 on a 640×480 Image request 640×100. For other content, a zero
			// stays 0.
			return new ImageFillApplier
			{
				source = content,
				requestedWidth = ((this.width == 0) ? (content as Image)?.Width ?? this.width : this.width),
				requestedHeight = ((this.height == 0) ? (content as Image)?.Height ?? this.height : this.height),
				fitMode = this.fitMode
			};
		}

		/// <summary>
		/// Tries raster decoding with Image.FromBytes first, then SVG through SvgImageData; if both
		/// throw, the result is null.
		/// </summary>
		private object LoadImage(byte[] bytes)
		{
			if (bytes == null || bytes.Length == 0)
			{
				return null;
			}
			try
			{
				return Image.FromBytes(bytes);
			}
			catch
			{
				try
				{
					return new SvgImageData(bytes, null);
				}
				catch
				{
					return null;
				}
			}
		}

		private object LoadFromString(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return null;
			}
			// An absolute URI is used only if it is not a file URI or if its file exists. Any
			// other text, including a path to a missing file, is tried as base64.
			if (Uri.TryCreate(text, UriKind.Absolute, out var uri) && (!uri.IsFile || System.IO.File.Exists(uri.LocalPath)))
			{
				return this.LoadFromUri(uri);
			}
			return this.LoadFromBase64(text);
		}

		private object LoadFromBase64(string text)
		{
			try
			{
				// Text that is not valid base64 makes FromBase64String throw; the catch turns that
				// into null.
				byte[] bytes = System.Convert.FromBase64String(text);
				return this.LoadImage(bytes);
			}
			catch
			{
				return null;
			}
		}

		private object LoadFromUri(Uri uri)
		{
			// Only file URIs are read; other schemes, such as http, give null, and nothing is
			// downloaded.
			if (!uri.IsFile)
			{
				return null;
			}
			byte[] bytes = System.IO.File.ReadAllBytes(uri.LocalPath);
			return this.LoadImage(bytes);
		}

		private int width;

		private int height;

		private ContentKind2 fitMode;
	}
	/// <summary>
	/// Wraps the value's text and the index taken from the argument into a LabelInfo.
	/// </summary>
	internal class LinkConverter : TemplateValueFilter
	{
		/// <summary>
		/// With index 3, this format gives ":link(3)"; LinkPrefix is its opening part.
		/// </summary>
		public static string LinkFormat => ":link({0})";

		public static string LinkPrefix => ":link(";

		public LinkConverter(string name, string arguments, System.Globalization.CultureInfo culture, string source)
			: base(name, arguments, culture, source)
		{
			// The argument must be an integer; int.Parse throws on null or non-numeric text when
			// the filter is built.
			this.index = int.Parse(arguments);
		}

		protected override object Transform(object value)
		{
			return new LabelInfo
			{
				Label = TemplateValueFilter.ConvertToString(value, this.Culture),
				Index = this.index
			};
		}

		private int index;
	}
	/// <summary>
	/// Static state shared by all callers that records which block-behavior conflict groups have
	/// been used.
	/// </summary>
	internal static class BlockBehaviorRegistry
	{
		/// <summary>
		/// Must run before the first CheckConflicts call, because usedGroups is null until then;
		/// later calls empty the set.
		/// </summary>
		public static void Reset()
		{
			if (BlockBehaviorRegistry.usedGroups == null)
			{
				BlockBehaviorRegistry.usedGroups = new HashSet<HashSet<string>>();
				return;
			}
			BlockBehaviorRegistry.usedGroups.Clear();
		}

		/// <summary>
		/// Each group that contains filter.Name2 is reported if it was already used and is marked
		/// as used otherwise. After "seq", a later "follow" or a second "seq" is an error, while
		/// "pbb" is still allowed.
		/// </summary>
		public static void CheckConflicts(TemplateValueFilter filter, Action<string> onError = null)
		{
			foreach (HashSet<string> hashSet in BlockBehaviorRegistry.conflictGroups)
			{
				if (!hashSet.Contains(filter.Name2))
				{
					continue;
				}
				if (BlockBehaviorRegistry.usedGroups.Contains(hashSet))
				{
					string text = ErrorMessages.WithSource(filter.Source, string.Format(LocalizedMessages.Label066, filter.Name2));
					// With onError, the message is passed to it and the loop stops; without it, an
					// ArgumentException built from Label066 is thrown.
					if (onError != null)
					{
						onError(text);
						break;
					}
					throw new ArgumentException(text);
				}
				// usedGroups compares HashSet<string> instances by reference, so the same
				// instances from conflictGroups must be added and looked up.
				BlockBehaviorRegistry.usedGroups.Add(hashSet);
			}
		}

		/// <summary>
		/// Names that exclude each other between two Reset calls: the sequence names form one
		/// group, and the paragraph and run block-behavior names form the other.
		/// </summary>
		private static readonly List<HashSet<string>> conflictGroups = new List<HashSet<string>>
		{
			new HashSet<string> { "seq", "sequence", "follow" },
			new HashSet<string> { "paragraph-block-behavior", "pbb", "run-block-behavior", "rbb" }
		};

		private static HashSet<HashSet<string>> usedGroups;
	}
}
