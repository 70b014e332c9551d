/*
 * Reads Japanese era definitions from the GrapeCityEra configuration section into parallel arrays
 * ordered by start date. Each key is a start date and each value holds a name, abbreviation,
 * symbol and shortcuts. ReadingCommonEraSettings validates the entries, sorts them, rejects
 * duplicate dates, reorders the text arrays to match, and only then sets the properties.
 */
using GrapeCity.QuaveRen.Rendering;
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Globalization;
using System.Text.RegularExpressions;

namespace GrapeCity.QuaveRen.ReportsCore.Configuration
{
	internal sealed class JapaneseErasConfiguration
	{
		private const string JAPANESE_COMMON_ERSA_SECTION_NAME = "GrapeCityEra";

		private const string ABBREVIATION_NAME = "Abbreviation";
		private const string SYMBOL_NAME = "Symbol";
		private const string ERANAME_NAME = "Name";
		private const string SHORTCUTS_NAME = "Shortcuts";

		/// <summary>
		/// The value must have exactly four underscore-separated parts, none of them empty, so
		/// N_A_S_x,y matches while a value with five parts or an empty part does not.
		/// </summary>
		private const string COMMON_ERA_VALUE_MATCH_REGEX_STR = "^" +
																"(?<" + ERANAME_NAME + ">[^_]+)" + "_" +
																"(?<" + ABBREVIATION_NAME + ">[^_]+)" + "_" +
																"(?<" + SYMBOL_NAME + ">[^_]+)" + "_" +
																"(?<" + SHORTCUTS_NAME + ">[^_]+)" + "$";

		public bool IsValid { get; private set; } = false;

		public string[] Names { get; private set; }

		public string[] Abbreviations { get; private set; }

		public string[] Symbols { get; private set; }

		public DateTime[] StartDates { get; private set; }

		public string[][] Shortcuts { get; private set; }

		public int EraCount { get; private set; }

		/// <summary>
		/// Returns false when the section is missing or any exception is thrown. Only an
		/// EraConfigurationException is passed out through error; any other exception leaves error
		/// null.
		/// </summary>
		public bool TryReadingCommonEraSettings(out EraConfigurationException error)
		{
			error = null;

			try
			{
				return ReadingCommonEraSettings();
			}
			catch (EraConfigurationException ex)
			{
				error = ex;
			}
			catch
			{
				// ignored
			}

			return false;
		}

		private bool ReadingCommonEraSettings()
		{
			var commonEraSettings = ConfigurationManager.GetSection(JAPANESE_COMMON_ERSA_SECTION_NAME) as NameValueCollection;

			if (commonEraSettings == null)
			{
				return false;
			}

			var commonEraConfigRegex = new Regex(COMMON_ERA_VALUE_MATCH_REGEX_STR, RegexOptions.IgnoreCase | RegexOptions.Singleline);

			int eraCount = commonEraSettings.Keys.Count;
			int eraIndex = 0;

			var startDates = new DateTime[eraCount];
			var sortIndecies = new int[eraCount];

			var erasNames = new string[eraCount];
			var erasAbbreviations = new string[eraCount];
			var erasSymbols = new string[eraCount];
			var erasShortcuts = new string[eraCount][];

			foreach (string eraStartDateStr in commonEraSettings.Keys)
			{
				string eraValue = commonEraSettings[eraStartDateStr];

				if (!commonEraConfigRegex.IsMatch(eraValue))
				{
					throw EraConfigurationException.ValueNotMatchPattern(eraValue);
				}

				var valueMatch = commonEraConfigRegex.Match(eraValue);

				//Getting value from valueMatch in Regex
				erasNames[eraIndex] = valueMatch.Groups[ERANAME_NAME].Value;
				erasAbbreviations[eraIndex] = valueMatch.Groups[ABBREVIATION_NAME].Value;
				erasSymbols[eraIndex] = valueMatch.Groups[SYMBOL_NAME].Value;

				var shortcutsStr = valueMatch.Groups[SHORTCUTS_NAME].Value;

				DateTime startDateTime;

				// A key must be a four-digit year, month and day separated by spaces, such as 2019
				// 05 01, parsed with the invariant culture.
				if (DateTime.TryParseExact(eraStartDateStr, "yyyy MM dd", DateTimeFormatInfo.InvariantInfo, DateTimeStyles.None, out startDateTime))
				{
					startDates[eraIndex] = startDateTime;
				}
				else
				{
					throw EraConfigurationException.InvalidStartDateFormat();
				}

				// Split keeps empty entries, so a doubled or trailing comma is rejected below.
				var shortcuts = shortcutsStr.Split(',');

				foreach (var shortcut in shortcuts)
				{
					if (string.IsNullOrEmpty(shortcut))
					{
						throw EraConfigurationException.EmptyShortcutKey(eraStartDateStr);
					}
				}

				erasShortcuts[eraIndex] = shortcuts;

				sortIndecies[eraIndex] = eraIndex++;
			}

			// Sorts the dates and carries each era's original position along with it. Afterwards
			// sortIndecies[k] names the read-order slot of the k-th earliest era, while the text
			// arrays are still in read order.
			Array.Sort(startDates, sortIndecies);

			// Equal dates end up next to each other after the sort, so one pass over neighbours
			// finds every duplicate. Names are looked up through sortIndecies because the name
			// array has not been reordered yet.
			for (int i = 1; i < eraCount; i++)
			{
				//dupicate era day check
				if (startDates[i - 1] == startDates[i])
				{
					throw EraConfigurationException.DuplicateStartDates(erasNames[sortIndecies[i]], erasNames[sortIndecies[i - 1]]);
				}
			}

			// Applies the permutation in place by following cycles and marking visited slots with
			// -1. For example, eras read as C, A, B, with A earliest, give sortIndecies [1, 2, 0].
			// At k = 0 the swaps turn the names into A, C, B and then A, B, C, and the cycle stops
			// when sortIndecies[2] equals 0.
			for (int k = 0; k < eraCount; k++)
			{
				if (sortIndecies[k] != -1 && sortIndecies[k] != k)
				{
					eraIndex = k;

					while (sortIndecies[eraIndex] != k)
					{
						object temp = erasNames[eraIndex];
						erasNames[eraIndex] = erasNames[sortIndecies[eraIndex]];
						erasNames[sortIndecies[eraIndex]] = temp as string;

						temp = erasAbbreviations[eraIndex];
						erasAbbreviations[eraIndex] = erasAbbreviations[sortIndecies[eraIndex]];
						erasAbbreviations[sortIndecies[eraIndex]] = temp as string;

						temp = erasSymbols[eraIndex];
						erasSymbols[eraIndex] = erasSymbols[sortIndecies[eraIndex]];
						erasSymbols[sortIndecies[eraIndex]] = temp as string;

						temp = erasShortcuts[eraIndex];
						erasShortcuts[eraIndex] = erasShortcuts[sortIndecies[eraIndex]];
						erasShortcuts[sortIndecies[eraIndex]] = temp as string[];

						int tempIndex = eraIndex;
						eraIndex = sortIndecies[eraIndex];
						sortIndecies[tempIndex] = -1;
					}

					sortIndecies[eraIndex] = -1;
				}
			}

			// A section with no keys reaches this point and returns true, with IsValid false and
			// EraCount 0.
			IsValid = erasNames.Length != 0;
			EraCount = erasNames.Length;
			Names = erasNames;
			Abbreviations = erasAbbreviations;
			Symbols = erasSymbols;
			StartDates = startDates;
			Shortcuts = erasShortcuts;

			return true;
		}
	}
}
