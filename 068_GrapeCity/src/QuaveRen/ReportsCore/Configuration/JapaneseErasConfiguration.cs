/*
 * Reads the Japanese era list from the GrapeCityEra configuration section. Each key is an era's
 * start date as "yyyy MM dd", and each value joins name, abbreviation, symbol and comma-separated
 * shortcuts with underscores. Entries are parsed into parallel arrays in reading order, and the
 * dates are sorted while keeping a record of original positions. The other arrays are then
 * permuted in place to match before all are published together.
 */
using GrapeCity.QuaveRen.Configuration;
using GrapeCity.QuaveRen.Rendering;
using System;

namespace GrapeCity.QuaveRen.ReportsCore.Configuration
{
	sealed class JapaneseErasConfiguration
	{
		private const string JAPANESE_COMMON_ERSA_SECTION_NAME = "GrapeCityEra";

		private const string ABBREVIATION_NAME = "Abbreviation";
		private const string SYMBOL_NAME = "Symbol";
		private const string ERANAME_NAME = "Name";
		private const string SHORTCUTS_NAME = "Shortcuts";
		/// <summary>
		/// Four non-empty parts without underscores: "A_B_C_x,y" gives Name A, Abbreviation B,
		/// Symbol C and Shortcuts "x,y".
		/// </summary>
		private const string COMMON_ERA_VALUE_MATCH_REGEX_STR = "^(?<" + ERANAME_NAME + ">[^_]+)_(?<" + ABBREVIATION_NAME + ">[^_]+)_(?<" + SYMBOL_NAME + ">[^_]+)_(?<" + SHORTCUTS_NAME + ">[^_]+)$";

		public bool IsValid { get; private set; }
		public string[] Names { get; private set; }
		public string[] Abbreviations { get; private set; }
		public string[] Symbols { get; private set; }
		public DateTime[] StartDates { get; private set; }
		public string[][] Shortcuts { get; private set; }
		public int EraCount { get; private set; }

		public bool TryReadingCommonEraSettings(out EraConfigurationException error)
		{
			error = null;
			try
			{
				return ReadingCommonEraSettings();
			}
			catch (EraConfigurationException e)
			{
				error = e;
			}
			catch { }
			return false;
		}

		private bool ReadingCommonEraSettings()
		{
			var erasSection = System.Configuration.ConfigurationManager.GetSection(JAPANESE_COMMON_ERSA_SECTION_NAME) as System.Collections.Specialized.NameValueCollection;
			// A missing section gives false and leaves the properties unset.
			if (erasSection == null)
				return false;
			var regex = new System.Text.RegularExpressions.Regex(COMMON_ERA_VALUE_MATCH_REGEX_STR, System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline);
			var count = erasSection.Keys.Count;
			var index = 0;
			var startDates = new DateTime[count];
			var sortArr = new int[count];
			var names = new string[count];
			var abbreviations = new string[count];
			var symbols = new string[count];
			var shortcuts = new string[count][];
			foreach (string startDate in erasSection.Keys)
			{
				//GrapeCityEra_Name_Abbreviation_Symbol_ShortcutCsv
				var eraInfo = erasSection[startDate];
				if (!regex.IsMatch(eraInfo))
					throw EraConfigurationException.ValueNotMatchPattern(eraInfo);
				var m = regex.Match(eraInfo);
				names[index] = m.Groups[ERANAME_NAME].Value;
				abbreviations[index] = m.Groups[ABBREVIATION_NAME].Value;
				symbols[index] = m.Groups[SYMBOL_NAME].Value;
				var ssShortcuts = m.Groups[SHORTCUTS_NAME].Value;
				//parse DateTime
				DateTime dtTemp;
				if (DateTime.TryParseExact(startDate, "yyyy MM dd", System.Globalization.DateTimeFormatInfo.InvariantInfo, System.Globalization.DateTimeStyles.None, out dtTemp))
					startDates[index] = dtTemp;
				else
					throw EraConfigurationException.InvalidStartDateFormat();

				var arrSrt = ssShortcuts.Split(',');
				foreach (var shortcutKey in arrSrt)
				{
					// A leading, trailing or doubled comma leaves an empty entry and fails here.
					if (string.IsNullOrEmpty(shortcutKey))
						throw EraConfigurationException.EmptyShortcutKey(startDate);
				}
				shortcuts[index] = arrSrt;
				// Stores the entry's own position, then advances index; after the sort this array
				// tells where each date came from.
				sortArr[index] = index++;
			}
			// Sorts the dates and moves sortArr the same way: read order 1989, 1926, 2019 gives
			// dates 1926, 1989, 2019 and sortArr [1, 0, 2].
			Array.Sort(startDates, sortArr);
			for (var i = 1; i < count; i++)
			{
				// The other arrays are still in reading order, so names are looked up through
				// sortArr.
				if (startDates[i - 1] == startDates[i])
					throw EraConfigurationException.DuplicateStartDates(names[sortArr[i]], names[sortArr[i - 1]]);
			}
			for (var i = 0; i < count; i++)
			{
				// Applies the permutation cycle by cycle, marking placed slots with -1; with
				// sortArr [1, 0, 2], slots 0 and 1 swap once and slot 2 stays.
				if (sortArr[i] == -1 || sortArr[i] == i)
					continue;
				index = i;
				while (sortArr[index] != i)
				{
					object temp = names[index];
					names[index] = names[sortArr[index]];
					names[sortArr[index]] = (string)temp;

					temp = abbreviations[index];
					abbreviations[index] = abbreviations[sortArr[index]];
					abbreviations[sortArr[index]] = (string)temp;

					temp = symbols[index];
					symbols[index] = symbols[sortArr[index]];
					symbols[sortArr[index]] = (string)temp;

					temp = shortcuts[index];
					shortcuts[index] = shortcuts[sortArr[index]];
					shortcuts[sortArr[index]] = (string[])temp;

					var t = index;
					index = sortArr[index];
					sortArr[t] = -1;
				}
				sortArr[index] = -1;
			}
			// An empty section still returns true, but with IsValid false and EraCount 0.
			this.IsValid = names.Length != 0;
			this.EraCount = names.Length;
			this.Names = names;
			this.Abbreviations = abbreviations;
			this.Symbols = symbols;
			this.StartDates = startDates;
			this.Shortcuts = shortcuts;
			return true;
		}
	}
}
