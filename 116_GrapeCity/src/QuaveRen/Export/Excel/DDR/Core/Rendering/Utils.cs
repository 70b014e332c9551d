/*
 * Static helpers used while rendering report items into Excel cells. They classify values
 * (numeric, date, NaN or infinity), round point measures, filter a style's borders into Excel
 * Border values and turn them into inner widths in pixels, and resolve a report item's culture.
 * The culture is built from its Language style, with an optional calendar that is swapped in only
 * on a cloned culture. They also build table-of-contents text, indented with non-breaking spaces
 * and followed by a resolved page number, and turn text items into cell values. Characters per
 * inch are derived from font measurements that count trailing spaces.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Export.Excel.DDR.Common;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.BoundaryEngine;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Traversal;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.Rendering
{
	// Inside the namespace, so it wins over the engine's own GrapeCity.QuaveRen.Border.
	using Border = GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers.Border;

	internal static class Utils
	{
		public const float DefaultRowHeight = 12.75f;
		public static readonly float TwipsPerPoint = 20f;
		/// <summary>
		/// 1440 twips make one inch, which is 72 points at 20 twips each.
		/// </summary>
		public static readonly float TwipsPerInch = 1440f;
		public const float DpiX = 96.0f;
		public const float DpiY = 96.0f;
		/// <summary>
		/// U+00A0, the non-breaking space.
		/// </summary>
		private const char UnbreakableSpace = (char)160;

		/// <summary>
		/// Only the signed and unsigned 16-, 32- and 64-bit integers, Decimal, Single and Double
		/// count as numeric; any other type, Byte included, gives false.
		/// </summary>
		public static bool IsNumeric(object value)
		{
			if (value == null)
				return false;

			return value is Int16 || value is Int32 || value is Int64 || value is Decimal
			  || value is UInt16 || value is UInt32 || value is UInt64
			  || value is Single || value is Double;
		}

		/// <summary>
		/// TimeSpan is treated as a date along with DateTime.
		/// </summary>
		public static bool IsDate(object value)
		{
			if (value == null)
				return false;

			return value is DateTime || value is TimeSpan;
		}

		/// <summary>
		/// Math.Round uses round-half-to-even. For example, 100.3 with a multiple of 15 gives
		/// 6.687, which rounds to 7 and returns 105, while a quotient of exactly 6.5 rounds to 6.
		/// </summary>
		public static float RoundPointsToMultiple(this float points, float multiple)
		{
			return (float)Math.Round(points / multiple) * multiple;
		}

		public static void RenderPartialBorders(ILayoutArea area, IStyle style, IExcelRange range,
			bool omitBottomBorder, bool omitRightBorder, bool isRightToLeft = false)
		{
			range.SetBorders(
				GetFilteredBorders(area, style, omitBottomBorder, omitRightBorder, isRightToLeft)
			);
		}

		private static Dictionary<BorderIndex, Border> GetFilteredBorders(ILayoutArea area, IStyle style,
			bool omitBottomBorder, bool omitRightBorder, bool isRightToLeft = false)
		{
			// The predicate returns true when the side's own style, or else the default style, is
			// non-empty and not "None" (compared case-insensitively). Because && binds tighter
			// than ||, a side set to "None" still passes when the default style is, say, "Solid".
			return StyleTransformer.GetFilteredBorders(
				area,
				style,
				(defaultStyle, sideStyle) =>
					!"None".Equals(sideStyle, StringComparison.OrdinalIgnoreCase) &&
					!string.IsNullOrEmpty(sideStyle) ||
					!"None".Equals(defaultStyle, StringComparison.OrdinalIgnoreCase) &&
					!string.IsNullOrEmpty(defaultStyle),
				omitBottomBorder,
				omitRightBorder,
				isRightToLeft
			);
		}

		/// <summary>
		/// The result always has all four sides; a side that is missing from the filtered borders
		/// gets 0. The area's own style is used, and right-to-left is always off here.
		/// </summary>
		public static IDictionary<BorderIndex, int> GetInnerBorderWidthInPixels(
			ILayoutArea area, bool omitBottomBorder, bool omitRightBorder)
		{
			var borders = GetFilteredBorders(
				area, area.GetStyle(), omitBottomBorder, omitRightBorder,
				isRightToLeft: false
			);

			return new Dictionary<BorderIndex, int>
			{
				{
					BorderIndex.Left,
					borders.ContainsKey(BorderIndex.Left)
						? GetInnerBorderWidthInPixels(
							BorderIndex.Left, borders[BorderIndex.Left]
						)
						: 0
				},
				{
					BorderIndex.Top,
					borders.ContainsKey(BorderIndex.Top)
						? GetInnerBorderWidthInPixels(
							BorderIndex.Top, borders[BorderIndex.Top]
						)
						: 0
				},
				{
					BorderIndex.Right,
					borders.ContainsKey(BorderIndex.Right)
						? GetInnerBorderWidthInPixels(
							BorderIndex.Right, borders[BorderIndex.Right]
						)
						: 0
				},
				{
					BorderIndex.Bottom,
					borders.ContainsKey(BorderIndex.Bottom)
						? GetInnerBorderWidthInPixels(
							BorderIndex.Bottom, borders[BorderIndex.Bottom]
						)
						: 0
				}
			};
		}

		/// <summary>
		/// Only line style and weight affect the width; the border color is not passed on.
		/// </summary>
		private static int GetInnerBorderWidthInPixels(BorderIndex borderIndex, Border border)
		{
			return ExcelStyleConverter.GetInnerBorderWidthInPixels(
				borderIndex,
				border.LineStyle,
				border.LineWeight
			);
		}

		public static CultureInfo GetCultureForReportItem(IReportItem reportItem, bool withCalendar)
		{
			if (!withCalendar)
				return GetCultureForReportItem(reportItem);

			return GetCultureWithCalendarForReportItem(reportItem);
		}

		/// <summary>
		/// Without a Calendar style, or with an unmatched or already-current calendar, the language
		/// culture is returned as is.
		/// </summary>
		private static CultureInfo GetCultureWithCalendarForReportItem(IReportItem reportItem)
		{
			CultureInfo culture = GetCultureForReportItem(reportItem);

			var style = reportItem.Style;

			if (!string.IsNullOrEmpty(style.Calendar))
			{
				bool isCurrentCalendar;
				var calendar = GetOptionalCalendar(culture, style, out isCurrentCalendar);
				if (calendar != null && !isCurrentCalendar)
				{
					// Clone gives a writable copy, so the culture from GetCultureForReportItem,
					// which may be CultureInfo.CurrentCulture and read-only, is never changed;
					// setting Calendar on a read-only culture would throw.
					culture = (CultureInfo) culture.Clone();
					culture.DateTimeFormat.Calendar = calendar;
				}
			}

			return culture;
		}

		/// <summary>
		/// The culture's OptionalCalendars are scanned in order and the first one matching the
		/// setting, compared case-insensitively, is returned. isCurrentCalendar reports whether the
		/// culture already uses that kind of calendar. An unknown setting or one with no matching
		/// calendar returns null.
		/// </summary>
		private static Calendar GetOptionalCalendar(CultureInfo culture, IStyle style, out bool isCurrentCalendar)
		{
			isCurrentCalendar = false;

			var calendarSetting = style.Calendar;
			if (string.IsNullOrEmpty(calendarSetting))
				return null;

			foreach (var calendar in culture.OptionalCalendars)
			{
				if (calendarSetting.StartsWith("Gregorian", true, CultureInfo.InvariantCulture) &&
				    calendar is GregorianCalendar gregorianCalendar)
				{
					// Plain "Gregorian" (exact length) selects the Localized type, and the longer
					// names each select one specific GregorianCalendarTypes value. A setting such
					// as "Gregorian X" passes the prefix test but matches none of these and falls
					// through.
					if (calendarSetting.Length == "Gregorian".Length && gregorianCalendar.CalendarType == GregorianCalendarTypes.Localized ||
					    "Gregorian Arabic".Equals(calendarSetting, StringComparison.InvariantCultureIgnoreCase) && gregorianCalendar.CalendarType == GregorianCalendarTypes.Arabic ||
					    "Gregorian Middle East French".Equals(calendarSetting, StringComparison.InvariantCultureIgnoreCase) && gregorianCalendar.CalendarType == GregorianCalendarTypes.MiddleEastFrench ||
					    "Gregorian Transliterated English".Equals(calendarSetting, StringComparison.InvariantCultureIgnoreCase) && gregorianCalendar.CalendarType == GregorianCalendarTypes.TransliteratedEnglish ||
					    "Gregorian Transliterated French".Equals(calendarSetting, StringComparison.InvariantCultureIgnoreCase) && gregorianCalendar.CalendarType == GregorianCalendarTypes.TransliteratedFrench ||
					    "Gregorian US English".Equals(calendarSetting, StringComparison.InvariantCultureIgnoreCase) && gregorianCalendar.CalendarType == GregorianCalendarTypes.USEnglish)
					{
						// For Gregorian the calendar counts as current only when the culture's
						// calendar has the same CalendarType, not merely the same class.
						var cultureCalendar = culture.Calendar as GregorianCalendar;
						if (cultureCalendar != null && cultureCalendar.CalendarType == gregorianCalendar.CalendarType)
							isCurrentCalendar = true;

						return gregorianCalendar;
					}
				}

				if ("Hebrew".Equals(calendarSetting, StringComparison.InvariantCultureIgnoreCase) &&
				    calendar is HebrewCalendar)
				{
					if (culture.Calendar is HebrewCalendar)
						isCurrentCalendar = true;

					return calendar;
				}

				if ("Hijri".Equals(calendarSetting, StringComparison.InvariantCultureIgnoreCase) && calendar is HijriCalendar)
				{
					if (culture.Calendar is HijriCalendar)
						isCurrentCalendar = true;

					return calendar;
				}

				if ("Japanese".Equals(calendarSetting, StringComparison.InvariantCultureIgnoreCase) &&
				    calendar is JapaneseCalendar)
				{
					if (culture.Calendar is JapaneseCalendar)
						isCurrentCalendar = true;

					return calendar;
				}

				if ("Korea".Equals(calendarSetting, StringComparison.InvariantCultureIgnoreCase) && calendar is KoreanCalendar)
				{
					if (culture.Calendar is KoreanCalendar)
						isCurrentCalendar = true;

					return calendar;
				}

				if ("Taiwan".Equals(calendarSetting, StringComparison.InvariantCultureIgnoreCase) && calendar is TaiwanCalendar)
				{
					if (culture.Calendar is TaiwanCalendar)
						isCurrentCalendar = true;

					return calendar;
				}

				if ("Thai Buddhist".Equals(calendarSetting, StringComparison.InvariantCultureIgnoreCase) &&
				    calendar is ThaiBuddhistCalendar)
				{
					if (culture.Calendar is ThaiBuddhistCalendar)
						isCurrentCalendar = true;

					return calendar;
				}
			}

			return null;
		}

		private static CultureInfo GetCultureForReportItem(IReportItem reportItem)
		{
			// When the Language style is missing or invalid, the current thread culture is used.
			return CultureFromLanguage(reportItem.Style.Language) ?? CultureInfo.CurrentCulture;
		}

		private static CultureInfo CultureFromLanguage(string languageName)
		{
			if (string.IsNullOrEmpty(languageName))
				return null;

			CultureInfo culture = null;
			try
			{
				culture = new CultureInfo(languageName);
				// A neutral name becomes a specific culture, for example "en" becomes "en-US",
				// because a neutral culture is not able to provide formatting.
				if (culture.IsNeutralCulture)
					culture = CultureInfo.CreateSpecificCulture(culture.Name);
			}
			catch (ArgumentException)
			{
			}

			return culture;
		}

		public static string ResolveTocItemText(
			ExcelRenderingContext context,
			ILayoutArea layoutArea,
			float fontSize,
			ITocItem tocItem)
		{
			// Items without a TOC level produce empty text.
			if (tocItem.TocLevel == null)
				return "";

			var style = layoutArea.GetStyle();

			// Indentation is left padding × spaces per inch, rounded down. For example, 0.5 in of
			// padding with 20 spaces per inch gives 10 non-breaking spaces.
			int whitespaceCount = (int) Math.Floor(
				style.PaddingLeft.ToInches() *
				CalculateWhitespacesPerInchX(context.MetricsProvider, style.FontFamily, fontSize)
			);

			string itemText = new string(UnbreakableSpace, whitespaceCount) +
			                  PatchTocItemText(tocItem.Text);

			if (tocItem.TocLevel.Style.DisplayPageNumber)
			{
				// "???" remains when there is no bookmark service or when the link's page cannot
				// be resolved.
				string pageNumber = "???";

				if (context.BookmarkService != null)
				{
					int? resolvedPageNumber = context.BookmarkService.ResolvePageNumber(
						(tocItem as IReportItem).Action.BookmarkLink
					);
					if (resolvedPageNumber.HasValue)
						pageNumber = resolvedPageNumber.ToString();
				}

				itemText += " " + pageNumber;
			}

			// Checked last, so for a licence banner the content value replaces the indent, the
			// text and the page number.
			if (tocItem.IsLicenceBanner)
				itemText = tocItem.ContentValue;

			return itemText;
		}

		/// <summary>
		/// Each tab and space becomes U+00A0 while every character keeps its position, so looping
		/// over the original length is valid; "\n" is removed only afterwards, and any "\r" is
		/// kept.
		/// </summary>
		private static string PatchTocItemText(string value)
		{
			var stringBuilder = new System.Text.StringBuilder(value);

			for (int i = 0, length = value.Length; i < length; i++)
			{
				if (stringBuilder[i] == '\t' || stringBuilder[i] == ' ')
					stringBuilder[i] = UnbreakableSpace;
			}

			return stringBuilder.Replace("\n", "").ToString();
		}

		internal static object ResolveTextItemValue(
			ExcelRenderingContext context,
			ITextItem textbox,
			ILayoutArea area)
		{
			// The item is rendered in every case, even when its raw value is what gets returned.
			var stringWriter = new StringWriter();
			context.RenderersFactory
				.GetRenderer<ITextRenderer>(textbox)
				.Render(stringWriter, area, null);

			string result = stringWriter.ToString();

			// Heading text is returned as rendered, with tabs turned into spaces, whatever the
			// value's type.
			if (textbox.Style.HeadingLevel > 0) return result.Replace('\t', ' ');

			if (textbox.Value is string) return result;

			// For a non-string value the raw Value is returned instead of the rendered text.
			return textbox.Value;
		}

		/// <summary>
		/// TimeSpan values always need conversion; numbers need it only when they are NaN or
		/// infinite.
		/// </summary>
		public static bool NeedsConverted(object value)
		{
			if (value == null)
				return false;
			if (value is TimeSpan)
				return true;

			return IsNaNOrInfValue(value);
		}

		private static bool IsNaNOrInfValue(object value)
		{
			if (!IsNumeric(value))
				return false;

			var type = value.GetType();
			var args = new[] { value };

			// The IsNaN and IsInfinity methods are looked up by reflection on the runtime type.
			// When a type has no such public method the lookup gives null, and that check counts
			// as false.
			var methodInfo = type.GetMethod("IsNaN");
			var hasIsNaN = methodInfo != null && (bool) methodInfo.Invoke(null, args);

			methodInfo = type.GetMethod("IsInfinity");
			var hasIsInfinity = methodInfo != null && (bool) methodInfo.Invoke(null, args);

			return hasIsNaN || hasIsInfinity;
		}

		public static float CalculateWhitespacesPerInchX(ITextMetricsProvider metricsProvider, string fontFamily,
			float fontSize)
		{
			int whiteSpaceWidth = (int) Math.Round(metricsProvider
				.MeasureString(new FontInfo(fontFamily, fontSize), " ",
					GetCustomForMeasureString, float.MaxValue, float.MaxValue).Width);
			// Gives 1440 divided by the rounded width of one space; for example, a width of 72
			// gives 20 spaces per inch. A width that rounds to 0 returns 0 instead of dividing by
			// zero.
			return whiteSpaceWidth > 0 ? TwipsPerInch / whiteSpaceWidth : 0;
		}

		public static float CalculateCharactersPerInchX(ITextMetricsProvider metricsProvider, FontInfo fontInfo)
		{
			// Uses the widest of the ten digits; for example, a widest digit of 96 gives 1440 / 96
			// = 15 characters per inch.
			int maxWidth = (int) Math.Round(
				"0123456789".Max(d => metricsProvider.MeasureString(fontInfo, d.ToString(), GetCustomForMeasureString, float.MaxValue, float.MaxValue).Width)
			);
			return maxWidth > 0 ? TwipsPerInch / maxWidth : 0;
		}

		/// <summary>
		/// Measuring a string that is only a space relies on trailing spaces being counted, so the
		/// getter turns MeasureTrailingSpaces on in the generic typographic format before returning
		/// it.
		/// </summary>
		private static StringFormatEx GetCustomForMeasureString
		{
			get
			{
				var custom = StringFormatEx.GetGenericTypographic;
				custom.MeasureTrailingSpaces = true;
				return custom;
			}
		}
	}
}
