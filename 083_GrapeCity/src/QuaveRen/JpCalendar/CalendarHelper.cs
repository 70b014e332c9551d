/*
 * Builds one shared Japanese calendar from era settings in the application configuration when the
 * type is first used, and uses it to format dates with era specifiers for the ja-JP culture. The
 * configuration reader takes each key of a name-value section as an era start date and its value
 * as name, abbreviation, symbol and shortcuts. It sorts all eras by start date and exposes them as
 * parallel arrays. The static constructor turns consecutive start dates into contiguous,
 * non-overlapping ranges and gives the last era an end date sized to a run of nines. If the
 * section is missing or empty, no calendar is built and formatting uses the culture's own
 * calendar.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Globalization;
using System.Xml.Schema;

namespace GrapeCity.QuaveRen.JpCalendar
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public static class CalendarHelper
	{
		/// <summary>
		/// Stays null when the settings are absent or empty; Format then falls back to the
		/// culture's calendar.
		/// </summary>
		private static readonly JapaneseCalendarEx _japaneseCalendar;
		static CalendarHelper()
		{
			var config = new JapaneseErasConfiguration();
			if (!config.TryReadingCommonEraSettings() || !config.IsValid)
				return;

			var eraCount = config.EraCount;
			// Starting at 99 keeps the last era's span at least two digits wide.
			var tempMax = 99;
			var erasInfo = new EraInfo[eraCount];
			var startTime = config.StartDates;
			// Every era but the last ends one tick before the next begins, so the ranges touch
			// without overlapping. Era numbers are 1-based in date order, and the symbol fills
			// both the English and symbol name slots.
			for (var i = 0; i < eraCount - 1; i++)
			{
				var tempStartDateTime = new System.DateTime(startTime[i].Year, startTime[i].Month, startTime[i].Day);
				var tempEndDateTime = new System.DateTime(startTime[i + 1].Year, startTime[i + 1].Month, startTime[i + 1].Day).AddTicks(-1);
				var tempEra = new EraInfo(i + 1, tempStartDateTime, tempEndDateTime, config.Names[i], config.Abbreviations[i], config.Symbols[i], config.Symbols[i]);
				erasInfo[i] = tempEra;

				// Tracks the longest inclusive Gregorian year span among the closed eras.
				var maxLen = tempEndDateTime.Year - tempStartDateTime.Year + 1;
				if (maxLen > tempMax)
					tempMax = maxLen;
			}

			// Rounds the longest span up to all nines of the same digit count: 64 gives 99, 120
			// gives 999.
			tempMax = Convert.ToInt32(new string('9', tempMax.ToString().Length));
			var minDt = startTime[eraCount - 1].Year;
			var tempMin = tempMax + minDt - 1;
			// The last year of the final era would be tempMin; if that passes 9999, the span
			// shrinks to the years left up to 9999.
			if (tempMin > System.DateTime.MaxValue.Year)
			{
				tempMax = System.DateTime.MaxValue.Year - startTime[eraCount - 1].Year + 1;
			}

			var tempStart = startTime[eraCount - 1];
			var tempEnd = System.DateTime.MaxValue;
			var endYear = tempStart.Year + tempMax - 1;
			// Unless the span reaches 9999, the final era ends one tick before January 1 of the
			// year after its span: a start in 2019 with span 99 ends on the last tick of 2117.
			if (endYear != System.DateTime.MaxValue.Year)
			{
				var newYear = tempStart.Year + tempMax;
				var month = System.DateTime.MinValue.Month;
				var day = System.DateTime.MinValue.Day;
				tempEnd = new System.DateTime(newYear, month, day).AddTicks(-1);
			}

			var tempEra1 = new EraInfo(eraCount, tempStart, tempEnd, config.Names[eraCount - 1], config.Abbreviations[eraCount - 1], config.Symbols[eraCount - 1], config.Symbols[eraCount - 1]);
			erasInfo[eraCount - 1] = tempEra1;
 
			_japaneseCalendar = new JapaneseCalendarEx(erasInfo);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static string Format(string format, DateTime arg, CultureInfo culture)
		{
			// Only multi-character patterns containing the era specifier g qualify, so a lone "g",
			// which is a standard format, is formatted normally. The culture must also be ja-JP
			// and use JapaneseCalendar; everything else goes to DateTime.ToString.
			if (!string.IsNullOrEmpty(format) && format.Length > 1 && format.Contains("g") &&
				culture != null && culture.LCID == CultureInfo.GetCultureInfo("ja-JP").LCID &&
				culture.DateTimeFormat.Calendar is JapaneseCalendar)
			{
				return DateTimeFormat.FormatCustomized(arg, format, culture.DateTimeFormat, _japaneseCalendar ?? culture.DateTimeFormat.Calendar);
			}

			return arg.ToString(format, culture);
		}
	}

	// reads era settings from global application settings config file (e.g. devenv.exe.config, csc.exe.config, vbc.exe.config, QuaveRen.Designer.exe.config or AP.host.exe.config). 
	// these settings can be applied to all the Japanese culture reports (at designer time/viewer time)
	internal sealed class JapaneseErasConfiguration
	{
		private const string JAPANESE_COMMON_ERSA_SECTION_NAME = "GrapeCityEra";
		private const string ABBREVIATION_NAME = "Abbreviation";
		private const string SYMBOL_NAME = "Symbol";
		private const string ERANAME_NAME = "Name";
		private const string SHORTCUTS_NAME = "Shortcuts";
		/// <summary>
		/// The whole value must be four underscore-free fields joined by underscores: name,
		/// abbreviation, symbol and a shortcut list.
		/// </summary>
		private const string COMMON_ERA_VALUE_MATCH_REGEX_STR = @"^(?<" + ERANAME_NAME + ">[^_]+)_(?<" + ABBREVIATION_NAME + ">[^_]+)_(?<" + SYMBOL_NAME + ">[^_]+)_(?<" + SHORTCUTS_NAME + ">[^_]+)$";

		/// <summary>
		/// Indicate whether the settings are valid or not.
		/// </summary>
		public bool IsValid { get; private set; }

		/// <summary>
		/// get the array of eras names.
		/// </summary>
		public string[] Names { get; private set; }

		/// <summary>
		/// get the array of eras abbreviations.
		/// </summary>
		public string[] Abbreviations { get; private set; }

		/// <summary>
		/// get the array of eras symbols.
		/// </summary>
		public string[] Symbols { get; private set; }

		/// <summary>
		/// get the array of the era start dates.
		/// </summary>
		public System.DateTime[] StartDates { get; private set; }

		/// <summary>
		/// get the array of the era shortcut keys.
		/// </summary>
		public string[][] Shortcuts { get; private set; }

		public int EraCount { get; private set; }

		public bool TryReadingCommonEraSettings()
		{
			// Returns false only when the section is absent or is not a name-value collection; bad
			// entries throw instead.
			var handler = ConfigurationManager.GetSection(JAPANESE_COMMON_ERSA_SECTION_NAME) as System.Collections.Specialized.NameValueCollection;
			if (handler == null)
				return false;

			var regex = new System.Text.RegularExpressions.Regex(COMMON_ERA_VALUE_MATCH_REGEX_STR, System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline);
			// Each key either fills its slot or throws, so every slot of these arrays is set on
			// success.
			var count = handler.Keys.Count;
			var eraNo = 0;
			var dates = new System.DateTime[count];
			var indexes = new int[count];
			var names = new string[count];
			var abrs = new string[count];
			var symbols = new string[count];
			var shortcuts = new string[count][];

			foreach (string key in handler.Keys)
			{
				var val = handler[key];
				if (regex.IsMatch(val))
				{
					var match = regex.Match(val);
					names[eraNo] = match.Groups[ERANAME_NAME].Value;
					abrs[eraNo] = match.Groups[ABBREVIATION_NAME].Value;
					symbols[eraNo] = match.Groups[SYMBOL_NAME].Value;

					var shiftKeyStr = match.Groups[SHORTCUTS_NAME].Value;
					// The key is parsed as the era start date; any other layout throws.
					var dateStr = key; // the key holds the era start date in the pattern "yyyy MM dd".
					System.DateTime result;
					if (System.DateTime.TryParseExact(dateStr,
													  "yyyy MM dd",
													  System.Globalization.DateTimeFormatInfo.InvariantInfo,
													  System.Globalization.DateTimeStyles.None,
													  out result))
					{
						dates[eraNo] = result;
					}
					else
					{
						throw new XmlSchemaException("The start date value within the value attribute has an incorrect format. It must be \"yyyy MM dd\"");
					}

					// Shortcuts are comma-separated; an empty entry, as in "a,,b" or a trailing
					// comma, throws.
					var split = shiftKeyStr.Split(',');
					foreach (var str in split)
					{
						if (string.IsNullOrEmpty(str))
							throw new FormatException(string.Format("The shortcut key should not be empty in {0}.", key));
					}

					shortcuts[eraNo] = split;

					// Records each era's original slot so the other arrays can follow the date
					// sort.
					indexes[eraNo] = eraNo;
					eraNo++;
				}
				else
				{
					throw new XmlSchemaException("The value attribute must have the pattern");
				}
			}

			// Sorting the dates reorders indexes with them, so indexes[i] becomes the original
			// slot of the i-th earliest era.
			System.Array.Sort(dates, indexes);

			for (var i = 1; i < count; i++)
			{
				// After sorting, equal dates sit next to each other, so one adjacent pass catches
				// every duplicate.
				if (dates[i - 1] == dates[i])
				{
					throw new System.Exception("Two eras, " + names[indexes[i]] + " and " + names[indexes[i - 1]] + " have the same start date.");
				}
			}

			// now sort the names, abbrs, symbols
			for (var i = 0; i < count; ++i)
			{
				// Applies the sort permutation in place by walking each cycle and marking visited
				// slots with -1. With indexes [2,0,1] and names [A,B,C], two swaps give [C,A,B].
				if (indexes[i] != -1 && indexes[i] != i)
				{
					eraNo = i;
					object temp;
					while (indexes[eraNo] != i)
					{
						temp = names[eraNo];
						names[eraNo] = names[indexes[eraNo]];
						names[indexes[eraNo]] = temp as string;
						temp = abrs[eraNo];
						abrs[eraNo] = abrs[indexes[eraNo]];
						abrs[indexes[eraNo]] = temp as string;
						temp = symbols[eraNo];
						symbols[eraNo] = symbols[indexes[eraNo]];
						symbols[indexes[eraNo]] = temp as string;
						temp = shortcuts[eraNo];
						shortcuts[eraNo] = shortcuts[indexes[eraNo]];
						shortcuts[indexes[eraNo]] = temp as string[];
						var idx = eraNo;
						eraNo = indexes[eraNo];
						indexes[idx] = -1;
					}

					indexes[eraNo] = -1;
				}
			}

			// True whenever the section had at least one key.
			IsValid = names.Length > 0;
			EraCount = names.Length;
			Names = names;
			Abbreviations = abrs;
			Symbols = symbols;
			StartDates = dates;
			Shortcuts = shortcuts;
			return true;
		}
	}
}
