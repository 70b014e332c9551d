/*
 * Computes a date's calendar quarter and a display name for it. The name is localized by the
 * culture's two-letter language code for the mapped languages, and otherwise falls back to the
 * quarter number.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GrapeCity.QuaveRen.Rendering.RenderingTree.Tools
{
	public static class DateTimeExtension
	{
		private static readonly Dictionary<string, string[]> _quarterNamesMap = new Dictionary<string, string[]>
		{
			{"en", new[] {"Q1", "Q2", "Q3", "Q4"}},
			{"ja", new[] {"Q1", "Q2", "Q3", "Q4"}},
			{"zh", new[] {"一季度", "二季度", "三季度", "四季度"}},

		};

		public static string GetQuarterName(this DateTime date, CultureInfo culture = null)
		{
			var quarterNumber = GetQuarter(date);
			// A null culture or an unmapped language yields digits only, for example "2".
			return culture != null && _quarterNamesMap.ContainsKey(culture.TwoLetterISOLanguageName)
				? _quarterNamesMap[culture.TwoLetterISOLanguageName][quarterNumber - 1]
				: quarterNumber.ToString();
		}

		/// <summary>
		/// Integer division groups the months by three: May gives (5+2)/3 = 2, and December gives
		/// 14/3 = 4.
		/// </summary>
		public static int GetQuarter(this DateTime date)
			=> (date.Month + 2) / 3;
	}
}
