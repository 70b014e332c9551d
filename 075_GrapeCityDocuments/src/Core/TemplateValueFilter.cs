/*
 * Formats template values through chains of filters linked by Next. Format runs this filter's
 * Transform and passes the result to the next filter, stopping early when a result is
 * SourceKind.Shape. The base and text filters reduce the value to a string with ConvertToString.
 * The length, hash and date filters return numbers or dates, or pass the value on unchanged. The
 * type flowing along a chain therefore depends on which filters come earlier.
 */
namespace GrapeCity.Documents.Core
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Linq;
	using System.Text;
	
	using GrapeCity.Documents.Word;

	internal abstract class TemplateValueFilter
	{
		CultureInfo culture;

		private string name;
		private string source;
		private string arguments;

		private TemplateValueFilter next;

		DataTemplateOptions options;
		
		public TemplateValueFilter(string name, string arguments, CultureInfo culture, string source)
		{
			// Names are stored lower-cased, and a null or empty name becomes empty.
			this.Name2 = string.IsNullOrEmpty(name) ? string.Empty : name.ToLower();
			this.Arguments = arguments;
			this.Culture = culture;
			this.Source = source;
		}

		public string Name2
		{
			get => name;
			protected set => name = value;
		}

		public string Source
		{
			get => this.source;
			protected set => this.source = value;
		}

		public string Arguments
		{
			get => this.arguments;
			protected set => this.arguments = value;
		}

		public TemplateValueFilter Next
		{
			get => this.next;
			set => this.next = value;
		}
		
		public CultureInfo Culture
		{
			// A null culture falls back to the current culture on every read.
			get => culture ?? CultureInfo.CurrentCulture;
			set => culture = value;
		}

		/// <summary>
		/// Unwraps a ValueNode to its Raw value, and JSON elements or tokens from either JSON
		/// library to plain CLR values, before converting. Null, including a value that unwraps to
		/// null, becomes an empty string.
		/// </summary>
		public static string ConvertToString(object value, CultureInfo culture)
		{
			var node = value as ValueNode;
			if (node != null)
			{
				value = node.Raw;
			}

			else if (value is System.Text.Json.JsonElement jsonElement)
			{
				value = JsonDocumentSource.ToClrValue(jsonElement);
			}

			else
			{
				var jToken = value as Newtonsoft.Json.Linq.JToken;
				if (jToken != null)
				{
					value = NewtonsoftJsonSource.ToClrValue(jToken);
				}
			}

			if (value == null)
			{
				return string.Empty;
			}

			return Convert.ToString(value, culture);
		}

		public object Format(object value)
		{
			var obj = this.Transform(value);
			// Returning here skips every later filter in the chain.
			if (obj is SourceKind kind && kind == SourceKind.Shape)
			{
				return obj;
			}

			if (this.Next != null)
			{
				obj = this.Next.Format(obj);
			}

			return obj;
		}

		/// <summary>
		/// Renders the chain as name(arguments) segments joined by colons. For example, "upper"
		/// with arguments " x ", followed by "trim" with none, prints "upper(x):trim()".
		/// </summary>
		public override string ToString()
		{
			var stringBuilder = new StringBuilder(this.Name2);
			stringBuilder.Append("(");
			if (!string.IsNullOrWhiteSpace(this.Arguments))
			{
				stringBuilder.Append(this.Arguments.Trim());
			}

			stringBuilder.Append(")");
			if (this.Next != null)
			{
				stringBuilder.Append($":{this.Next}");
			}

			return stringBuilder.ToString();
		}

		internal DataTemplateOptions Options
		{
			get => options;
			set => options = value;
		}

		protected virtual object Transform(object value)
		{
			return TemplateValueFilter.ConvertToString(value, this.Culture);
		}
	}

	internal class UpperCaseFilter : TemplateValueFilter
	{
		public UpperCaseFilter(string name, string arguments, CultureInfo culture, string source) : base(name, arguments, culture, source)
		{
		}

		protected override object Transform(object value)
		{
			return TemplateValueFilter.ConvertToString(value, this.Culture).ToUpper(this.Culture);
		}
	}
	
	internal class IgnoreFilter : TemplateValueFilter
	{
		public IgnoreFilter(string name, string arguments, CultureInfo culture, string source) : base(name, arguments, culture, source)
		{
		}

		public static string IgnoreSyntax => ":ignore()";

		protected override object Transform(object value)
		{
			// Every input, including null, becomes an empty string.
			return "";
		}
	}
	
	internal class LowerCaseFilter : TemplateValueFilter
	{
		public LowerCaseFilter(string name, string arguments, CultureInfo culture, string source) : base(name, arguments, culture, source)
		{
		}

		protected override object Transform(object value)
		{
			return TemplateValueFilter.ConvertToString(value, this.Culture).ToLower(this.Culture);
		}
	}

	internal class TrimFilter : TemplateValueFilter
	{
		public TrimFilter(string name, string arguments, CultureInfo culture, string source) : base(name, arguments, culture, source)
		{
		}

		protected override object Transform(object value)
		{
			return TemplateValueFilter.ConvertToString(value, this.Culture).Trim();
		}
	}

	internal class HashCodeFilter : TemplateValueFilter
	{
		public HashCodeFilter(string name, string arguments, CultureInfo culture, string source) : base(name, arguments, culture, source)
		{
		}

		protected override object Transform(object value)
		{
			// Null stays null; any other value gives its own hash code, boxed as an int.
			return value?.GetHashCode();
		}
	}

	internal class LengthFilter : TemplateValueFilter
	{
		public LengthFilter(string name, string arguments, CultureInfo culture, string source) : base(name, arguments, culture, source)
		{
		}

		/// <summary>
		/// Returns a string's length, a JSON array's length, or a JArray or ICollection count. A
		/// JSON element that is not an array, and any other value, pass through unchanged.
		/// </summary>
		protected override object Transform(object value)
		{
			if (value is string s)
			{
				return s.Length;
			}

			if (value is System.Text.Json.JsonElement jsonElement)
			{
				if (jsonElement.ValueKind == System.Text.Json.JsonValueKind.Array)
				{
					return jsonElement.GetArrayLength();
				}
			}

			else if (value is Newtonsoft.Json.Linq.JArray jArray)
			{
				return jArray.Count;
			}

			else if (value is ICollection collection)
			{
				return collection.Count;
			}

			return value;
		}
	}

	internal abstract class DateTimeFilterBase : TemplateValueFilter
	{
		public DateTimeFilterBase(string name, string arguments, CultureInfo culture, string source) : base(name, arguments, culture, source)
		{
		}

		/// <summary>
		/// Strings are parsed with the filter culture, and a boxed long is read as ticks.
		/// Unparsable strings, ints and other values pass through unchanged, so derived filters
		/// return them as they are.
		/// </summary>
		protected override object Transform(object value)
		{
			if (value is string s && DateTime.TryParse(s, this.Culture, DateTimeStyles.None, out DateTime dt))
			{
				return dt;
			}
			else if (value is long ticks)
			{
				return new DateTime(ticks);
			}
			return value;
		}
	}

	internal class DateOnlyFilter : DateTimeFilterBase
	{
		public DateOnlyFilter(string name, string arguments, CultureInfo culture, string source) : base(name, arguments, culture, source)
		{
		}

		protected override object Transform(object value)
		{
			value = base.Transform(value);

			if (value is DateTime dt)
			{
				// Drops the time of day; for a DateTimeOffset, Date gives a DateTime, so the
				// offset is lost.
				return dt.Date;
			}
			else if (value is DateTimeOffset dto)
			{
				return dto.Date;
			}

			return value;
		}
	}

	internal class DayOfMonthFilter : DateTimeFilterBase
	{
		public DayOfMonthFilter(string name, string arguments, CultureInfo culture, string source) : base(name, arguments, culture, source)
		{
		}

		protected override object Transform(object value)
		{
			value = base.Transform(value);


			if (value is DateTime dt)
			{
				return dt.Day;
			}
			else if (value is DateTimeOffset dto)
			{
				return dto.Day;
			}

			return value;
		}
	}

	internal class DayOfWeekFilter : DateTimeFilterBase
	{
		public DayOfWeekFilter(string name, string arguments, CultureInfo culture, string source) : base(name, arguments, culture, source)
		{
		}
		

		protected override object Transform(object value)
		{
			value = base.Transform(value);


			if (value is DateTime dt)
			{
				// Returns the DayOfWeek enum value itself.
				return dt.DayOfWeek;
			}
			else if (value is DateTimeOffset dto)
			{
				return dto.DayOfWeek;
			}

			return value;
		}
	}

	internal class DayOfYearFilter : DateTimeFilterBase
	{
		public DayOfYearFilter(string name, string arguments, CultureInfo culture, string source) : base(name, arguments, culture, source)
		{
		}

		protected override object Transform(object value)
		{
			value = base.Transform(value);


			if (value is DateTime dt)
			{
				// Counts from 1 for the first day of the year.
				return dt.DayOfYear;
			}
			else if (value is DateTimeOffset dto)
			{
				return dto.DayOfYear;
			}

			return value;
		}
	}
}
