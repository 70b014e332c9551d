/*
 * Resolves the formatting culture for a report item, and optionally swaps in the calendar its
 * style names. It also flags values that must be converted before being written as cell values,
 * copies an `IStyle` into a new page-report `Style`, and moves or grows rendering areas on the
 * row/column grid when one area expands. Culture lookup runs from the language name, through a
 * fallback to the current culture, to an optional-calendar match; the culture is cloned only when
 * its calendar must change. The rendering-area helpers change the areas they are given in place
 * through `Shift`, `ReSize` and `Merge`/`UnMerge`. The sibling and child collectors build the
 * lists that the shift and grow helpers consume.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using GrapeCity.QuaveRen.Export.Excel.Page.Core.RenderingAreas;
using GrapeCity.QuaveRen.Export.Excel.Page.ExcelTemplateGenerator.TemplateGenerators;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using ExpressionInfo = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo;

namespace GrapeCity.QuaveRen.Export.Excel.Page.Core
{
	internal static class Utils
	{
		/// <summary>
		/// With `withCalendar` false, the culture from the style's language is returned unchanged,
		/// which may be the shared `CultureInfo.CurrentCulture`. With true, the result may instead
		/// be a private copy carrying the style's calendar.
		/// </summary>
		public static CultureInfo GetCultureForReportItem(IReportItem reportItem, bool withCalendar)
		{
			if (!withCalendar)
				return GetCultureForReportItem(reportItem);

			return GetCultureWithCalendarForReportItem(reportItem);
		}

		/// <summary>
		/// Returns the language culture itself unless the style names one of that culture's
		/// optional calendars and that calendar is not already the culture's current one.
		/// </summary>
		private static CultureInfo GetCultureWithCalendarForReportItem(IReportItem reportItem)
		{
			var currentCulture = GetCultureForReportItem(reportItem);
			if (string.IsNullOrEmpty(reportItem.Style.Calendar))
				return currentCulture;

			// A null result means the name matched none of this culture's optional calendars, for
			// example "Hijri" on a culture that does not offer it; the culture is then used with
			// its own calendar.
			var calendar = GetOptionalCalendar(currentCulture, reportItem.Style, out var isCurrentCalendar);
			if (calendar == null || isCurrentCalendar)
				return currentCulture;

			// Setting `DateTimeFormat.Calendar` needs a writable culture, and `CultureInfo.Clone`
			// yields one, so the shared or read-only culture is never altered.
			currentCulture = currentCulture.Clone() as CultureInfo;
			if (currentCulture != null)
				currentCulture.DateTimeFormat.Calendar = calendar;

			return currentCulture;
		}

		/// <summary>
		/// Gets the optional calendar to use for formatting.
		/// </summary>
		/// <param name="culture">The culture.</param>
		/// <param name="style">The style holding the calendar name.</param>
		/// <param name="isCurrentCalendar"><c>true</c> if the calendar is the culture's current calendar; otherwise, <c>false</c>.</param>
		/// <returns>A <see cref="Calendar"/> if the calendar name matches one of the culture's optional calendars, otherwise <c>null</c>.</returns>
		private static Calendar GetOptionalCalendar(CultureInfo culture, IStyle style, out bool isCurrentCalendar)
		{
			// The out flag is cleared first so that every return path, including the early null
			// returns, leaves it defined.
			isCurrentCalendar = false;
			string calendarName = style.Calendar;
			if (string.IsNullOrEmpty(calendarName))
				return null;

			// Only calendars the culture itself offers are candidates, and the first match in
			// array order is returned.
			var calendars = culture.OptionalCalendars;
			for (int i = 0; i < calendars.Length; ++i)
			{
				Calendar calendarCandidate = calendars[i];
				// All names are compared case-insensitively under the invariant culture. Gregorian
				// names use a prefix test followed by an exact variant check: "gregorian arabic"
				// matches only a `GregorianCalendar` whose `CalendarType` is `Arabic`, and plain
				// "Gregorian" (9 characters) matches only `Localized`.
				if (calendarName.StartsWith("Gregorian", true, CultureInfo.InvariantCulture) &&
					calendarCandidate is GregorianCalendar)
				{
					GregorianCalendar calendarCast = calendarCandidate as GregorianCalendar;
					// If this is an exact match (gregorian alone), return the Localized calendar
					if ((calendarName.Length == "Gregorian".Length && calendarCast.CalendarType == GregorianCalendarTypes.Localized) ||
						(string.Compare(calendarName, "Gregorian Arabic", true, CultureInfo.InvariantCulture) == 0 &&
						 calendarCast.CalendarType == GregorianCalendarTypes.Arabic) ||
						(string.Compare(calendarName, "Gregorian Middle East French",
							true, CultureInfo.InvariantCulture) == 0 &&
						 calendarCast.CalendarType == GregorianCalendarTypes.MiddleEastFrench) ||
						(string.Compare(calendarName, "Gregorian Transliterated English",
							true, CultureInfo.InvariantCulture) == 0 &&
						 calendarCast.CalendarType == GregorianCalendarTypes.TransliteratedEnglish) ||
						(string.Compare(calendarName, "Gregorian Transliterated French",
							true, CultureInfo.InvariantCulture) == 0 &&
						 calendarCast.CalendarType == GregorianCalendarTypes.TransliteratedFrench) ||
						(string.Compare(calendarName, "Gregorian US English",
							true, CultureInfo.InvariantCulture) == 0 &&
						 calendarCast.CalendarType == GregorianCalendarTypes.USEnglish))
					{
						// For Gregorian, the calendar counts as current only if the culture's
						// calendar has the same `GregorianCalendarTypes` subtype, not merely the
						// same class.
						if (culture.Calendar is GregorianCalendar gregorianCalendar &&
							gregorianCalendar.CalendarType == calendarCast.CalendarType)
							isCurrentCalendar = true;
						return calendarCast;
					}
				}
				else if (string.Compare(calendarName, "Hebrew", true, CultureInfo.InvariantCulture) == 0 &&
						 calendarCandidate is HebrewCalendar)
				{
					// For non-Gregorian calendars, matching the class alone is enough to treat the
					// calendar as current.
					if (culture.Calendar is HebrewCalendar)
						isCurrentCalendar = true;
					return calendarCandidate;
				}
				else if (string.Compare(calendarName, "Hijri", true, CultureInfo.InvariantCulture) == 0 &&
						 calendarCandidate is HijriCalendar)
				{
					if (culture.Calendar is HijriCalendar)
						isCurrentCalendar = true;
					return calendarCandidate;
				}
				else if (string.Compare(calendarName, "Japanese", true, CultureInfo.InvariantCulture) == 0 &&
						 calendarCandidate is JapaneseCalendar)
				{
					if (culture.Calendar is JapaneseCalendar)
						isCurrentCalendar = true;
					return calendarCandidate;
				}
				else if (string.Compare(calendarName, "Korea", true, CultureInfo.InvariantCulture) == 0 &&
						 calendarCandidate is KoreanCalendar)
				{
					if (culture.Calendar is KoreanCalendar)
						isCurrentCalendar = true;
					return calendarCandidate;
				}
				else if (string.Compare(calendarName, "Taiwan", true, CultureInfo.InvariantCulture) == 0 &&
						 calendarCandidate is TaiwanCalendar)
				{
					if (culture.Calendar is TaiwanCalendar)
						isCurrentCalendar = true;
					return calendarCandidate;
				}
				else if (string.Compare(calendarName, "Thai Buddhist", true, CultureInfo.InvariantCulture) == 0 &&
						 calendarCandidate is ThaiBuddhistCalendar)
				{
					if (culture.Calendar is ThaiBuddhistCalendar)
						isCurrentCalendar = true;
					return calendarCandidate;
				}
			}

			// Reached when the name is unknown or the culture offers no calendar of that kind.
			return null;
		}

		/// <summary>
		/// Determines if the value needs to be converted to the canonical type to use as a cell value.
		/// </summary>
		/// <param name="value">A value that we want to use in a cell.</param>
		/// <returns><c>true</c> if the value is a timespan, NaN or infinite value, which Excel doesn't support.</returns>
		public static bool NeedsConverted(object value)
		{
			if (value == null)
				return false;
			// Any `TimeSpan` needs conversion, whatever its value.
			if (value is TimeSpan)
				return true;
			return IsNaNOrInfValue(value);
		}

		/// <summary>
		/// Uses reflection to look up static `IsNaN` and `IsInfinity` methods on the value's own
		/// type and invoke them with the value. If the type lacks either public method, that check
		/// counts as false, so only types that expose them can report true.
		/// </summary>
		private static bool IsNaNOrInfValue(object value)
		{
			if (value == null)
				return false;

			var valueType = value.GetType();
			// The body returns on its first pass, so this loop behaves as a single `if`.
			while (IsNumericType(valueType))
			{
				var methodIsNaN = valueType.GetMethod("IsNaN");
				bool boolIsNaN = methodIsNaN != null && (bool)methodIsNaN.Invoke(null, new[] { value });

				var methodIsInfinity = valueType.GetMethod("IsInfinity");
				bool boolInfinity = methodIsInfinity != null && (bool)methodIsInfinity.Invoke(null, new[] { value });
				return boolIsNaN || boolInfinity;
			}
			return false;
		}

		public static bool IsNumericValue(object value)
		{
			if (value == null)
				return false;
			return IsNumericType(value.GetType());
		}

		/// <summary>
		/// The nine listed type codes count as numeric, while `Byte`, `SByte`, `Boolean`, `Char`
		/// and others do not. `Type.GetTypeCode` reports an enum by its underlying type, so an
		/// int-based enum counts as numeric.
		/// </summary>
		private static bool IsNumericType(Type type)
		{
			if (type.IsArray)
				return false;

			var result = Type.GetTypeCode(type);
			switch (result)
			{
				case TypeCode.Decimal:
				case TypeCode.Double:
				case TypeCode.Int16:
				case TypeCode.Int32:
				case TypeCode.Int64:
				case TypeCode.Single:
				case TypeCode.UInt16:
				case TypeCode.UInt32:
				case TypeCode.UInt64:
					return true;
			}
			return false;
		}

		private static CultureInfo GetCultureForReportItem(IReportItem reportItem)
		{
			// An empty or unrecognized language falls back to the thread's current culture.
			return CultureFromLanguage(reportItem.Style.Language) ?? CultureInfo.CurrentCulture;
		}

		/// <summary>
		/// Returns null for an empty name or a name that cannot be resolved. A neutral name such as
		/// "fr" is widened to a specific culture (for example "fr-FR") through
		/// `CreateSpecificCulture`.
		/// </summary>
		private static CultureInfo CultureFromLanguage(string languageName)
		{
			if (string.IsNullOrEmpty(languageName))
				return null;

			CultureInfo culture = null;
			try
			{
				culture = new CultureInfo(languageName);
				if (culture.IsNeutralCulture)
				{
					culture = CultureInfo.CreateSpecificCulture(culture.Name);
				}
			}
			catch (ArgumentException)
			{
				// `CultureNotFoundException` derives from `ArgumentException`, so unknown names
				// land here. If the constructor threw, null is returned; if only
				// `CreateSpecificCulture` threw, the neutral culture already assigned is returned.
				Trace.TraceError("Invalid language specified ({0}).", languageName);
			}
			return culture;
		}

		public static bool StringsAreEqual(string first, string second)
		{
			// Ignores case under the invariant culture; two nulls compare equal, while null
			// against any non-null string does not.
			return (string.Compare(first, second, true, CultureInfo.InvariantCulture) == 0);
		}

		/// <summary>
		/// Builds a fresh page-report `Style` from the rendered style. The five border widths are
		/// copied only when `IsValid` holds, so the new style keeps its own defaults for invalid
		/// widths. Font size, line height, numeral variant and paddings are always written as their
		/// `ToString` text.
		/// </summary>
		internal static GrapeCity.QuaveRen.PageReportModel.Style DeriveRomStyle(IStyle baseStyle)
		{
			var style = new GrapeCity.QuaveRen.PageReportModel.Style();
			style.BackgroundColor = baseStyle.BackgroundColor;
			style.BackgroundGradientEndColor = baseStyle.BackgroundGradientEndColor;
			style.BackgroundGradientType = baseStyle.BackgroundGradientType;
			style.BackgroundImage.BackgroundRepeat = baseStyle.BackgroundRepeat;
			style.BorderColor.Bottom = baseStyle.BottomBorderColor;
			style.BorderColor.Default = baseStyle.DefaultBorderColor;
			style.BorderColor.Left = baseStyle.LeftBorderColor;
			style.BorderColor.Right = baseStyle.RightBorderColor;
			style.BorderColor.Top = baseStyle.TopBorderColor;
			style.BorderStyle.Default = baseStyle.DefaultBorderStyle;
			style.BorderStyle.Bottom = baseStyle.BottomBorderStyle;
			style.BorderStyle.Left = baseStyle.LeftBorderStyle;
			style.BorderStyle.Right = baseStyle.RightBorderStyle;
			style.BorderStyle.Top = baseStyle.TopBorderStyle;
			if (baseStyle.BottomBorderWidth.IsValid)
				style.BorderWidth.Bottom = baseStyle.BottomBorderWidth.ToString();

			if (baseStyle.DefaultBorderWidth.IsValid)
				style.BorderWidth.Default = baseStyle.DefaultBorderWidth.ToString();

			if (baseStyle.LeftBorderWidth.IsValid)
				style.BorderWidth.Left = baseStyle.LeftBorderWidth.ToString();

			if (baseStyle.RightBorderWidth.IsValid)
				style.BorderWidth.Right = baseStyle.RightBorderWidth.ToString();

			if (baseStyle.TopBorderWidth.IsValid)
				style.BorderWidth.Top = baseStyle.TopBorderWidth.ToString();
			style.Calendar = baseStyle.Calendar;
			style.Color = baseStyle.Color;
			style.Direction = baseStyle.Direction;
			style.FontFamily = baseStyle.FontFamily;
			style.FontSize = baseStyle.FontSize.ToString();
			style.FontStyle = baseStyle.FontStyle;
			style.FontWeight = baseStyle.FontWeight;
			style.Format = baseStyle.Format;
			style.Language = baseStyle.Language;
			style.LineHeight = baseStyle.LineHeight.ToString();
			style.NumeralLanguage = baseStyle.NumeralLanguage;
			style.NumeralVariant = baseStyle.NumeralVariant.ToString();
			style.PaddingBottom = baseStyle.PaddingBottom.ToString();
			style.PaddingLeft = baseStyle.PaddingLeft.ToString();
			style.PaddingRight = baseStyle.PaddingRight.ToString();
			style.PaddingTop = baseStyle.PaddingTop.ToString();
			style.TextAlign = baseStyle.TextAlign;
			style.TextDecoration = baseStyle.TextDecoration;
			style.VerticalAlign = baseStyle.VerticalAlign;
			style.WritingMode = baseStyle.WritingMode;
			return style;
		}

		internal static bool SameRenderingArea(ComponentRenderingArea x, ComponentRenderingArea y)
		{
			return x == y;
		}

		internal static void ShiftRenderingAreasDown(ComponentRenderingArea renderingAreaOrigin,
			IList<ComponentRenderingArea> componentRenderingAreas, int distance)
		{
			// Last row that the origin occupies. For example, an origin at row 5 with height 3
			// ends at row 7.
			var originEndRowNumber = renderingAreaOrigin.RowNumber + renderingAreaOrigin.RowHeight - 1;

			for (int i = componentRenderingAreas.Count - 1; i >= 0; i--)
			{
				var renderingArea = componentRenderingAreas[i];

				if (renderingArea == null || SameRenderingArea(renderingArea, renderingAreaOrigin))
				{
					continue;
				}
				// If the renderingArea starts below the origin then shift it by distance rows
				if (renderingArea.RowNumber > originEndRowNumber)
				{
					// The first argument is the row offset; `ShiftRenderingAreasRight` passes the
					// column offset second.
					renderingArea.Shift(distance, 0, true, true);
				}
			}
		}

		/// <summary>
		/// Collects every following sibling along the `NextSibling` chain, then shifts each one
		/// `distance` rows. Because the stack reverses the order, the last sibling is moved first
		/// and the nearest one last.
		/// </summary>
		internal static void PushDownSiblings(ContainerRenderingArea containerRenderingArea, int distance)
		{
			Stack<ContainerRenderingArea> stack = new Stack<ContainerRenderingArea>();
			for (ContainerRenderingArea siblingRenderingArea = containerRenderingArea.NextSibling;
				siblingRenderingArea != null;
				siblingRenderingArea = siblingRenderingArea.NextSibling)
			{
				stack.Push(siblingRenderingArea);
			}

			while (stack.Count > 0)
			{
				ContainerRenderingArea renderingArea = stack.Pop();
				renderingArea.Shift(distance, 0, true, true);
			}
		}

		/// <summary>
		/// Walks every ancestor up to the root and gathers the `ChildrenWithSiblings` of each
		/// container ancestor. The result therefore spans all nesting levels above the origin, and
		/// non-container ancestors contribute nothing.
		/// </summary>
		internal static List<ComponentRenderingArea> GetRenderingAreaSiblings(
			ComponentRenderingArea renderingAreaOrigin)
		{
			List<ComponentRenderingArea> accumulator = new List<ComponentRenderingArea>();

			for (var parentArea = renderingAreaOrigin.Parent; parentArea != null; parentArea = parentArea.Parent)
			{
				if (parentArea is ContainerRenderingArea containerRenderingArea)
					foreach (var childArea in containerRenderingArea.ChildrenWithSiblings)
					{
						accumulator.Add(childArea);
					}
			}
			return accumulator;
		}

		/// <summary>
		/// Same walk as the other overload, but it stops after adding the children of
		/// `parentRenderingArea`, so that level is included. If `parentRenderingArea` is not an
		/// ancestor, the walk continues to the root.
		/// </summary>
		internal static List<ComponentRenderingArea> GetRenderingAreaSiblings(ComponentRenderingArea parentRenderingArea,
			ComponentRenderingArea renderingAreaOrigin)
		{
			List<ComponentRenderingArea> accumulator = new List<ComponentRenderingArea>();
			for (var parentArea = renderingAreaOrigin.Parent; parentArea != null; parentArea = parentArea.Parent)
			{
				if (parentArea is ContainerRenderingArea containerRenderingArea)
				{
					accumulator.AddRange(containerRenderingArea.ChildrenWithSiblings);
				}

				if (SameRenderingArea(parentRenderingArea, parentArea)) break;
			}
			return accumulator;
		}

		/// <summary>
		/// Flattens one level only: a container child is replaced by its own `ChildrenWithSiblings`
		/// (the container itself is not added), while other children are kept as they are. Deeper
		/// containers are not expanded.
		/// </summary>
		internal static List<ComponentRenderingArea> GetTableChildren(TableRenderingArea tableRenderingArea)
		{
			var tableChildren = tableRenderingArea.ChildrenWithSiblings;
			var tableChildrenWithContainersAndChildren = new List<ComponentRenderingArea>();
			foreach (var child in tableChildren)
			{
				if (child is ContainerRenderingArea crArea)
				{
					tableChildrenWithContainersAndChildren.AddRange(crArea.ChildrenWithSiblings);
				}
				else
				{
					tableChildrenWithContainersAndChildren.Add(child);
				}
			}
			return tableChildrenWithContainersAndChildren;
		}

		/// <summary>
		/// Depth-first search with an explicit stack, comparing names case-insensitively under the
		/// current culture. The starting area itself can match, and the first match popped is
		/// returned. Children are pushed in order, so the last child is searched first. A null
		/// start gives null.
		/// </summary>
		internal static ComponentRenderingArea FindChildRenderingArea(string name,
			ComponentRenderingArea startingComponentRenderingArea)
		{
			Stack<ComponentRenderingArea> stack = new Stack<ComponentRenderingArea>();
			stack.Push(startingComponentRenderingArea);
			while (stack.Count > 0)
			{
				ComponentRenderingArea renderingArea = stack.Pop();
				if (renderingArea == null)
				{
					continue;
				}
				if (String.Compare(name, renderingArea.Name, true) == 0)
				{
					return renderingArea;
				}
				if (renderingArea is ContainerRenderingArea container)
				{
					foreach (var child in container.Children)
					{
						stack.Push(child);
					}
				}
			}
			return null;
		}

		internal static void ShiftRenderingAreasRight(ComponentRenderingArea renderingAreaOrigin,
			IList<ComponentRenderingArea> componentRenderingAreas, int distance)
		{
			// Last column the origin occupies. For example, column 2 with width 4 ends at column
			// 5, so only areas starting at column 6 or later move right.
			var originEndColumnNumber = renderingAreaOrigin.ColumnNumber + renderingAreaOrigin.ColumnWidth - 1;
			for (int i = componentRenderingAreas.Count - 1; i >= 0; i--)
			{
				var renderingArea = componentRenderingAreas[i];

				if (renderingArea == null || SameRenderingArea(renderingArea, renderingAreaOrigin))
				{
					continue;
				}

				if (renderingArea.ColumnNumber > originEndColumnNumber)
				{
					renderingArea.Shift(0, distance, true, true);
				}
			}
		}

		/// <summary>
		/// Walks up the `Parent` chain from `childArea`. It is true when `parentArea` is reached,
		/// including when `childArea` is `parentArea` itself, and false for a null `parentArea`.
		/// </summary>
		private static bool IsAreaChildOf(ComponentRenderingArea childArea, ComponentRenderingArea parentArea)
		{
			while (childArea != null && childArea != parentArea)
			{
				childArea = childArea.Parent;
			}
			return childArea != null;
		}

		/// <summary>
		/// Returns the first area on the path upward from the origin whose grandparent is a
		/// `TableRenderingArea`. For a chain origin → P → table, it returns the origin. It returns
		/// null as soon as an area lacks a parent or grandparent.
		/// </summary>
		internal static ComponentRenderingArea GetNearestTableDetailChild(ComponentRenderingArea renderingAreaOrigin)
		{
			for (var current = renderingAreaOrigin; current != null; current = current.Parent)
			{
				var parent = current.Parent;
				if (parent == null) return null;

				var grandparent = parent.Parent;
				if (grandparent == null) return null;

				if (grandparent is TableRenderingArea) return current;
			}
			return null;
		}

		internal static void ExtendAdjacentRenderingAreasDown(ComponentRenderingArea renderingAreaOrigin,
			IList<ComponentRenderingArea> componentRenderingAreas, int distance)
		{
			// Exclusive end row the origin will have after growing by `distance`. For example, row
			// 5 with height 2 and distance 3 gives 10.
			var originNextRowNumber = renderingAreaOrigin.RowNumber + renderingAreaOrigin.RowHeight + distance;

			for (int i = componentRenderingAreas.Count - 1; i >= 0; i--)
			{
				var iRenderingArea = componentRenderingAreas[i];
				// Containers are never stretched here. The origin and its descendants are skipped
				// too, because `IsAreaChildOf` is true for the origin itself.
				if (iRenderingArea == null ||
					iRenderingArea is ContainerRenderingArea ||
					IsAreaChildOf(iRenderingArea, renderingAreaOrigin))
				{
					continue;
				}
				var rightAdjacentRenderingAreaEndRow =
					iRenderingArea.RowNumber + iRenderingArea.RowHeight;
				var heightDifference = originNextRowNumber - rightAdjacentRenderingAreaEndRow;
				// Only areas that end above the target but reach past the origin's first row are
				// stretched, regardless of column. With a target of 10, an area at row 4 with
				// height 3 (exclusive end 7 > 5) grows by 3 to height 6. An area ending at row 4
				// (exclusive end 5) is left alone.
				if (heightDifference > 0 && rightAdjacentRenderingAreaEndRow > renderingAreaOrigin.RowNumber)
				{
					iRenderingArea.ReSize(iRenderingArea.RowHeight + heightDifference,
						iRenderingArea.ColumnWidth);
					// Re-merges the area's cell range after the resize.
					iRenderingArea.Range.ReMerge();
				}
			}
		}

		internal static void ShiftAdjacentRenderingAreasRight(ComponentRenderingArea renderingAreaOrigin,
			IList<ComponentRenderingArea> componentRenderingAreas, int distance)
		{
			var originNextColumnNumber = renderingAreaOrigin.ColumnNumber + renderingAreaOrigin.ColumnWidth;

			for (int i = componentRenderingAreas.Count - 1; i >= 0; i--)
			{
				var iRenderingArea = componentRenderingAreas[i];
				if (iRenderingArea == null || SameRenderingArea(iRenderingArea, renderingAreaOrigin))
				{
					continue;
				}

				// The shift equals how far the area's start lies at or before the origin's next
				// column, plus one. For an origin at column 3 with width 2 (next column 5): an
				// area at column 5 gives 1, one at column 4 gives 2, and one at column 6 gives 0.
				var signedDifference =
					originNextColumnNumber - iRenderingArea.ColumnNumber + 1;

				if (signedDifference <= 0)
					continue;

				// Only shifts between 1 and `distance` are applied, so with `distance` 3 only
				// areas starting at columns 3 to 5 move.
				if (signedDifference > distance)
					continue;

				iRenderingArea.Shift(0, signedDifference, true, true);
			}
		}

		/// <summary>
		/// Widens every area whose column span covers `startColumn` by `newColumnCount`, skipping
		/// the origin and its descendants. It then recurses into each container's children with the
		/// same origin, so both a container and its children can be widened. For example, an area
		/// at column 2 with width 3 covers columns 2 to 4, so it grows for a `startColumn` of 4 but
		/// not 5.
		/// </summary>
		internal static void GrowAffectedRenderingAreasHorizontally(ComponentRenderingArea renderingAreaOrigin,
			IList<ComponentRenderingArea> componentRenderingAreas, int startColumn, int newColumnCount)
		{
			for (int i = componentRenderingAreas.Count - 1; i >= 0; i--)
			{
				var rendArea = componentRenderingAreas[i];
				if (rendArea == null || SameRenderingArea(rendArea, renderingAreaOrigin))
				{
					continue;
				}
				if (IsAreaChildOf(rendArea, renderingAreaOrigin))
				{
					continue;
				}
				if (rendArea.ColumnNumber <= startColumn &&
					(rendArea.ColumnNumber + rendArea.ColumnWidth - 1) >= startColumn)
				{
					// A merged area is unmerged before the resize and merged again afterwards, so
					// the merge spans the new width.
					var isMerged = rendArea.Merged;
					if (isMerged)
					{
						rendArea.UnMerge();
					}

					rendArea.ReSize(rendArea.RowHeight,
						rendArea.ColumnWidth + newColumnCount);

					if (isMerged)
					{
						rendArea.Merge();
					}
				}
				if (rendArea is ContainerRenderingArea containerRenderingArea && containerRenderingArea.Children.Count > 0)
				{
					GrowAffectedRenderingAreasHorizontally(
						renderingAreaOrigin, containerRenderingArea.Children, startColumn, newColumnCount);
				}
			}
		}

		/// <summary>
		/// Row counterpart of the horizontal growth: areas whose rows cover `startRow` gain
		/// `newRowCount` rows, merged areas are unmerged and re-merged around the resize, and
		/// container children are visited recursively.
		/// </summary>
		internal static void GrowAffectedRenderingAreasVertically(ComponentRenderingArea renderingAreaOrigin,
			IList<ComponentRenderingArea> componentRenderingAreas, int startRow, int newRowCount)
		{
			for (int i = componentRenderingAreas.Count - 1; i >= 0; i--)
			{
				var renderingArea = componentRenderingAreas[i];
				if (renderingArea == null || SameRenderingArea(renderingArea, renderingAreaOrigin))
				{
					continue;
				}
				if (IsAreaChildOf(renderingArea, renderingAreaOrigin))
				{
					continue;
				}
				if (renderingArea.RowNumber <= startRow &&
					(renderingArea.RowNumber + renderingArea.RowHeight - 1) >= startRow)
				{
					var isMerged = renderingArea.Merged;
					if (isMerged)
					{
						renderingArea.UnMerge();
					}

					renderingArea.ReSize(renderingArea.RowHeight + newRowCount,
						renderingArea.ColumnWidth);

					if (isMerged)
					{
						renderingArea.Merge();
					}
				}
				if (renderingArea is ContainerRenderingArea containerRenderingArea && containerRenderingArea.Children.Count > 0)
				{
					GrowAffectedRenderingAreasVertically(
						renderingAreaOrigin, containerRenderingArea.Children, startRow, newRowCount);
				}
			}
		}

		/// <summary>
		/// Pixels divided by DPI gives inches, which are scaled by `SingleUnitWidth` per inch. For
		/// example, 96 px at 96 DPI yields exactly one `SingleUnitWidth`. A zero DPI gives an
		/// infinite or NaN double rather than an exception.
		/// </summary>
		internal static double PixelsToHorizontal(double pixels, double dpi)
		{
			var standardWidth = ReportItemTemplateGenerator.SingleUnitWidth;
			return ((pixels / dpi) * standardWidth);
		}

		/// <summary>
		/// Converts to points at 72 per inch: 48 px at 96 DPI is 0.5 inch, which gives 36.
		/// </summary>
		internal static double PixelsToVertical(double pixels, double dpi)
		{
			var standardHeight = 72d;
			return ((pixels / dpi) * standardHeight);
		}
	}
}
