/*
 * Loads a table of eras from the application configuration section "GrapeCityEra". In that section
 * each key is a start date and each value packs a name, abbreviation, symbol and comma-separated
 * shortcuts, separated by underscores. TryReadingCommonEraSettings wraps the parser, which checks
 * every entry, sorts entries by start date and rejects repeated dates. It then reorders the
 * parallel string arrays to match before setting the properties, which stay unset until a read
 * succeeds.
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
		#region Const declarations

		private const string JAPANESE_COMMON_ERSA_SECTION_NAME = "GrapeCityEra";
		private const string ABBREVIATION_NAME = "Abbreviation";
		private const string SYMBOL_NAME = "Symbol";
		private const string ERANAME_NAME = "Name";
		private const string SHORTCUTS_NAME = "Shortcuts";
		/// <summary>
		/// Each of the four parts must be non-empty and free of underscores, so a value with more
		/// or fewer than three underscores fails.
		/// </summary>
		private const string COMMON_ERA_VALUE_MATCH_REGEX_STR = @"^(?<Name>[^_]+)_(?<Abbreviation>[^_]+)_(?<Symbol>[^_]+)_(?<Shortcuts>[^_]+)$";
		#endregion

		#region IsValid Property
		/// <summary>
		/// Set only after a read that found at least one entry; an empty section still makes the
		/// read return true while this stays false.
		/// </summary>
		public bool IsValid { get; private set; }
		#endregion

		#region Names
		public string[] Names
		{
			get;
			private set;
		}
		#endregion

		#region Abbreviations
		public string[] Abbreviations
		{
			get;
			private set;
		}
		#endregion

		#region Symbols
		public string[] Symbols
		{
			get;
			private set;
		}
		#endregion

		#region StartDates
		public DateTime[] StartDates
		{
			get;
			private set;
		}
		#endregion

		#region Shortcuts
		public string[][] Shortcuts
		{
			get;
			private set;
		}
		#endregion

		#region EraCount
		public int EraCount { get; private set; }
		#endregion

		#region TryReadingCommonEraSettings
		/// <summary>
		/// Returns false with error set for an EraConfigurationException. Returns false with error
		/// null when the section is missing or any other exception escapes, such as a null value
		/// reaching Regex.IsMatch.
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
			}

			return false;
		}
		bool ReadingCommonEraSettings()
		{
			//  Get setting section
			var japaneseErasSettingSection = ConfigurationManager.GetSection(JAPANESE_COMMON_ERSA_SECTION_NAME) as NameValueCollection;

			if (japaneseErasSettingSection == null)
			{
				return false;
			}

			//  Progress parameters
			var regexObj = new Regex(COMMON_ERA_VALUE_MATCH_REGEX_STR, RegexOptions.Singleline | RegexOptions.IgnoreCase);
			var count = japaneseErasSettingSection.Keys.Count;
			var nIndex = 0;

			var dates = new DateTime[count];
			// Kept in step with dates, so after sorting orders[i] is the original position of the
			// entry now at sorted position i.
			var orders = new int[count];

			var nameList = new string[count];
			var abbreviationList = new string[count];
			var symbolList = new string[count];

			var shortcutsList = new string[count][];

			var dateFormat = "yyyy MM dd";

			foreach (string key in japaneseErasSettingSection.Keys)
			{
				var value = japaneseErasSettingSection[key];
				//  Check era value
				if (!regexObj.IsMatch(value))
				{
					throw EraConfigurationException.ValueNotMatchPattern(value);
				}

				//  Parse era value
				var matches = regexObj.Match(value);
				nameList[nIndex] = matches.Groups[ERANAME_NAME].Value;
				abbreviationList[nIndex] = matches.Groups[ABBREVIATION_NAME].Value;
				symbolList[nIndex] = matches.Groups[SYMBOL_NAME].Value;
				var shortcutKey = matches.Groups[SHORTCUTS_NAME].Value;

				// Keys are parsed with the invariant culture in the form yyyy MM dd; any other
				// form aborts the whole read.
				DateTime startDate;
				// Check start date(key)
				if (DateTime.TryParseExact(key, dateFormat, DateTimeFormatInfo.InvariantInfo, DateTimeStyles.None, out startDate))
				{
					dates[nIndex] = startDate;
				}
				else
				{
					throw EraConfigurationException.InvalidStartDateFormat();
				}

				// Check shortcuts
				//  empty list is not allowed
				var shortcuts = shortcutKey.Split(',');
				// Split keeps empty items, so a trailing comma or two commas in a row is rejected
				// here.
				foreach (var item in shortcuts)
				{
					if (string.IsNullOrEmpty(item))
					{
						throw EraConfigurationException.EmptyShortcutKey(key);
					}
				}

				// add shortcut
				shortcutsList[nIndex] = shortcuts;

				orders[nIndex] = nIndex;
				nIndex++;
			}

			// Config sorting
			Array.Sort(dates, orders);

			// Check for duplicate start dates
			for (var i = 1; i < count; i++)
			{
				// Sorting puts equal dates next to each other, so comparing neighbours finds every
				// duplicate.
				if (dates[i - 1] == dates[i])
				{
					throw EraConfigurationException.DuplicateStartDates(nameList[orders[i]], nameList[orders[i - 1]]);
				}
			}

			// Applies the permutation in orders to the four arrays in place by walking each cycle
			// and marking visited slots -1. For orders [2,0,1] and names a,b,c: swapping 0 and 2
			// gives c,b,a, then swapping 2 and 1 gives c,a,b, matching the sorted dates.
			for (var i = 0; i < count; i++)
			{
				if (orders[i] != -1 && orders[i] != i)
				{
					nIndex = i;

					//  Swap index
					while (orders[nIndex] != i)
					{
						object temp;
						var newIndex = orders[nIndex];

						temp = nameList[nIndex];
						nameList[nIndex] = nameList[newIndex];
						nameList[newIndex] = temp as string;
						temp = abbreviationList[nIndex];
						abbreviationList[nIndex] = abbreviationList[newIndex];
						abbreviationList[newIndex] = temp as string;
						temp = symbolList[nIndex];
						symbolList[nIndex] = symbolList[newIndex];
						symbolList[newIndex] = temp as string;
						temp = shortcutsList[nIndex];
						shortcutsList[nIndex] = shortcutsList[newIndex];
						shortcutsList[newIndex] = temp as string[];

						var preIndex = nIndex;
						nIndex = newIndex;

						orders[preIndex] = -1;
					}

					// The last slot of a cycle is already correct after the final swap, so it is
					// only marked as visited.
					orders[nIndex] = -1;
				}
			}

			//  Set results
			IsValid = nameList.Length != 0;
			EraCount = nameList.Length;
			Names = nameList;
			Abbreviations = abbreviationList;
			Symbols = symbolList;
			StartDates = dates;
			Shortcuts = shortcutsList;

			return true;
		}
		#endregion
	}
}
