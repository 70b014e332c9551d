/*
 * Extension methods that look up services on a report, after casting it to IServiceProvider, to
 * find its document map and to choose the numbering style for a heading level.
 * GetLevelNumberingStyle tries the style sheet first, then the map's per-level entry, then the
 * map-wide style.
 */
using System;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportsCore.Rendering;

namespace GrapeCity.QuaveRen.Rendering.Components
{
	internal static class ReportsCoreExtensions
	{
		public static DocumentMap GetDocumentMap(this IReport report)
		{
			// A null report yields an empty map rather than throwing, and any lookup that finds no
			// map does the same.
			if (report == null)
			{
				return new DocumentMap();
			}
			DocumentMap documentMap = ((IServiceProvider)report).GetService(typeof(DocumentMap)) as DocumentMap;
			if (documentMap != null)
			{
				return documentMap;
			}
			return new DocumentMap();
		}

		public static NumberingStyle GetLevelNumberingStyle(this IReport report, int level)
		{
			// Levels are 1-based, so zero or negative returns None without querying any service.
			if (level <= 0)
			{
				return NumberingStyle.None;
			}

			IStyleSheetService styleSheetService = report == null ? null : ((IServiceProvider)report).GetService(typeof(IStyleSheetService)) as IStyleSheetService;

			if (styleSheetService != null)
			{
				Style style = styleSheetService.GetStyle(level);
				// Converts between the two enums by name, ignoring case, so Enum.Parse throws if
				// NumberingStyle has no member with that name.
				NumberingStyle numberingStyle = (NumberingStyle)Enum.Parse(typeof(NumberingStyle), style.NumberingStyle.ToString(), true);
				if (numberingStyle != NumberingStyle.None)
				{
					return numberingStyle;
				}
			}

			// A style-sheet result of None, or no service at all, falls through to the document
			// map.
			DocumentMap documentMap = report.GetDocumentMap();
			// For example, level 3 with two map levels gives index 2, which is at least 2, so the
			// map-wide style is used.
			if (level - 1 >= documentMap.Levels.Count)
			{
				return documentMap.NumberingStyle;
			}

			return documentMap.Levels[level - 1].NumberingStyle;
		}
	}
}
