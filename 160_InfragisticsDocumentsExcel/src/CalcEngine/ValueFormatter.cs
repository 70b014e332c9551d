using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Infragistics.Documents.Excel.CalcEngine
{
	/// <summary>
	/// Shows numbers as a cell's number format, such as "0.00", "#,##0" or "yyyy-mm-dd", asks.
	/// A format has up to four sections split by ";": for positive numbers, negative numbers,
	/// zero and text.
	/// </summary>
	internal sealed class ValueFormatter
	{
		internal enum SectionType
		{
			General,
			Number,
			Date,
			Text,
		}

		private readonly Workbook _workbook;
		private readonly CultureInfo _culture;
		private readonly List<string> _sections = new List<string>();
		private readonly bool _isValid;

		internal ValueFormatter(Workbook workbook, string format, CultureInfo culture)
		{
			_workbook = workbook;
			_culture = culture ?? CultureInfo.CurrentCulture;

			if (string.IsNullOrEmpty(format))
				format = WorksheetCellFormatData.GeneralFormatString;

			_isValid = SplitSections(format, _sections) && _sections.Count <= 4;
		}

		internal bool IsValid { get { return _isValid; } }

		/// <summary>The kind of the section that shows the number.</summary>
		internal SectionType GetSectionType(double value)
		{
			return GetSectionType(this.GetSection(value));
		}

		/// <summary>The number as the format shows it.</summary>
		internal string FormatValue(double value)
		{
			if (_isValid == false)
				return value.ToString(_culture);

			string section = this.GetSection(value);
			bool usesNegativeSection = value < 0 && _sections.Count > 1;
			if (usesNegativeSection)
				value = -value;

			switch (GetSectionType(section))
			{
				case SectionType.General:
					return FormatGeneral(value, _culture);

				case SectionType.Date:
					DateTime? date = ExcelCalcValue.ExcelDateToDateTime(_workbook, value);
					return date.HasValue ? FormatDate(date.Value, value, section, _culture) : new string('#', 8);

				case SectionType.Text:
					return FormatGeneral(value, _culture);

				default:
					return value.ToString(ToNumberFormat(section), _culture);
			}
		}

		private string GetSection(double value)
		{
			if (_sections.Count == 0)
				return WorksheetCellFormatData.GeneralFormatString;

			if (value < 0 && _sections.Count > 1)
				return _sections[1];

			if (value == 0 && _sections.Count > 2)
				return _sections[2];

			return _sections[0];
		}

		private static SectionType GetSectionType(string section)
		{
			string text = RemoveLiterals(section);
			if (text.Trim().Equals(WorksheetCellFormatData.GeneralFormatString, StringComparison.OrdinalIgnoreCase))
				return SectionType.General;

			if (text.Contains("@"))
				return SectionType.Text;

			foreach (char c in text.ToLowerInvariant())
			{
				if (c == 'y' || c == 'm' || c == 'd' || c == 'h' || c == 's')
					return SectionType.Date;
			}

			return SectionType.Number;
		}

		// The section without quoted text, escaped characters and bracketed parts ([Red], [h]).
		private static string RemoveLiterals(string section)
		{
			StringBuilder text = new StringBuilder();
			for (int i = 0; i < section.Length; i++)
			{
				char c = section[i];
				if (c == '"')
				{
					int end = section.IndexOf('"', i + 1);
					i = end < 0 ? section.Length : end;
				}
				else if (c == '\\' || c == '_' || c == '*')
				{
					i++;
				}
				else if (c == '[')
				{
					int end = section.IndexOf(']', i + 1);
					string bracket = end < 0 ? string.Empty : section.Substring(i + 1, end - i - 1).ToLowerInvariant();
					if (bracket == "h" || bracket == "hh" || bracket == "m" || bracket == "mm" || bracket == "s" || bracket == "ss")
						text.Append(bracket);
					i = end < 0 ? section.Length : end;
				}
				else
				{
					text.Append(c);
				}
			}
			return text.ToString();
		}

		private static bool SplitSections(string format, List<string> sections)
		{
			int start = 0;
			bool inQuotes = false;
			for (int i = 0; i < format.Length; i++)
			{
				char c = format[i];
				if (c == '"')
					inQuotes = !inQuotes;
				else if (c == '\\' && inQuotes == false)
					i++;
				else if (c == ';' && inQuotes == false)
				{
					sections.Add(format.Substring(start, i - start));
					start = i + 1;
				}
			}

			sections.Add(format.Substring(start));
			return inQuotes == false;
		}

		// Up to 10 significant digits, switching to scientific notation for very large or small numbers.
		private static string FormatGeneral(double value, CultureInfo culture)
		{
			if (value == 0)
				return "0";

			double magnitude = Math.Abs(value);
			if (magnitude >= 1e11 || magnitude < 1e-9)
				return value.ToString("0.#####E+00", culture);

			return Math.Round(value, Math.Max(0, 10 - (int)Math.Floor(Math.Log10(magnitude)) - 1)).ToString("0.##########", culture);
		}

		// The .NET custom numeric format of an Excel number section.
		private static string ToNumberFormat(string section)
		{
			StringBuilder format = new StringBuilder();
			for (int i = 0; i < section.Length; i++)
			{
				char c = section[i];
				switch (c)
				{
					case '"':
						int end = section.IndexOf('"', i + 1);
						if (end < 0)
							end = section.Length;
						format.Append('\'').Append(section.Substring(i + 1, end - i - 1).Replace("'", "\\'")).Append('\'');
						i = end;
						break;
					case '\\':
						if (i + 1 < section.Length)
							format.Append('\\').Append(section[++i]);
						break;
					case '_':
						i++;
						format.Append(' ');
						break;
					case '*':
						i++;
						break;
					case '[':
						int close = section.IndexOf(']', i + 1);
						i = close < 0 ? section.Length : close;
						break;
					case '?':
						format.Append('#');
						break;
					default:
						format.Append(c);
						break;
				}
			}

			string result = format.ToString();
			return result.Length == 0 ? "0" : result;
		}

		// Writes the date by the section's tokens: y, m (month, or minutes beside h or s), d, h, s, AM/PM.
		private static string FormatDate(DateTime date, double serial, string section, CultureInfo culture)
		{
			string lower = section.ToLowerInvariant();
			bool twelveHour = lower.Contains("am/pm") || lower.Contains("a/p");
			StringBuilder text = new StringBuilder();
			bool lastWasHour = false;

			for (int i = 0; i < section.Length; )
			{
				char c = section[i];
				char l = char.ToLowerInvariant(c);

				if (c == '"')
				{
					int end = section.IndexOf('"', i + 1);
					if (end < 0)
						end = section.Length;
					text.Append(section, i + 1, Math.Max(0, end - i - 1));
					i = end + 1;
					continue;
				}

				if (c == '\\' && i + 1 < section.Length)
				{
					text.Append(section[i + 1]);
					i += 2;
					continue;
				}

				if (c == '[')
				{
					int end = section.IndexOf(']', i + 1);
					string bracket = end < 0 ? string.Empty : section.Substring(i + 1, end - i - 1).ToLowerInvariant();
					if (bracket.StartsWith("h", StringComparison.Ordinal))
						text.Append(((int)Math.Floor(serial * 24)).ToString(new string('0', bracket.Length), culture));
					else if (bracket.StartsWith("m", StringComparison.Ordinal))
						text.Append(((int)Math.Floor(serial * 1440)).ToString(new string('0', bracket.Length), culture));
					else if (bracket.StartsWith("s", StringComparison.Ordinal))
						text.Append(((int)Math.Floor(serial * 86400)).ToString(new string('0', bracket.Length), culture));
					i = end < 0 ? section.Length : end + 1;
					continue;
				}

				if (lower.Substring(i).StartsWith("am/pm", StringComparison.Ordinal))
				{
					text.Append(date.Hour < 12 ? "AM" : "PM");
					i += 5;
					continue;
				}

				int count = 1;
				while (i + count < section.Length && char.ToLowerInvariant(section[i + count]) == l)
					count++;

				switch (l)
				{
					case 'y':
						text.Append(count <= 2 ? date.ToString("yy", culture) : date.ToString("yyyy", culture));
						break;
					case 'd':
						text.Append(count == 1 ? date.Day.ToString(culture) : count == 2 ? date.ToString("dd", culture) : count == 3 ? date.ToString("ddd", culture) : date.ToString("dddd", culture));
						break;
					case 'h':
						int hour = twelveHour ? (date.Hour % 12 == 0 ? 12 : date.Hour % 12) : date.Hour;
						text.Append(hour.ToString(count >= 2 ? "00" : "0", culture));
						lastWasHour = true;
						i += count;
						continue;
					case 'm':
						bool isMinutes = lastWasHour || NextTokenIsSeconds(lower, i + count);
						if (isMinutes)
							text.Append(date.Minute.ToString(count >= 2 ? "00" : "0", culture));
						else
							text.Append(count == 1 ? date.Month.ToString(culture) : count == 2 ? date.ToString("MM", culture) : count == 3 ? date.ToString("MMM", culture) : date.ToString("MMMM", culture));
						break;
					case 's':
						text.Append(date.Second.ToString(count >= 2 ? "00" : "0", culture));
						break;
					default:
						text.Append(section, i, count);
						break;
				}

				if (l != ' ' && l != ':')
					lastWasHour = false;
				i += count;
			}

			return text.ToString();
		}

		private static bool NextTokenIsSeconds(string lower, int index)
		{
			for (int i = index; i < lower.Length; i++)
			{
				char c = lower[i];
				if (c == 's')
					return true;
				if (char.IsLetter(c))
					return false;
			}
			return false;
		}
	}
}
