/*
 * Extension methods on IReport that read report services: the document map, which falls back to a
 * new empty map, and the numbering style for an outline level.
 */
using System;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal static class ReportMapExtensions
	{
		public static DocumentMap GetDocumentMap(this IReport report)
		{
			if (report == null) return new DocumentMap();
			return report.GetService(typeof(DocumentMap)) as DocumentMap ?? new DocumentMap();
		}
		public static NumberingStyle GetLevelNumberingStyle(this IReport report, int level)
		{
			if (level > 0)
			{
				var info = report == null ? null : report.GetService(typeof(IStyleSheetService)) as IStyleSheetService;
				if (info != null)
				{
					var style = info.GetStyle(level);
					// The stylesheet value is mapped to NumberingStyle by its name, ignoring case.
					var ret = (NumberingStyle)Enum.Parse(typeof(NumberingStyle), style.NumberingStyle.ToString(), true);
					// A result whose underlying value is zero falls through to the document map.
					if ((int)ret != 0) return ret;
				}
				var map = report.GetDocumentMap();
				// Levels are 1-based: level 2 reads Levels[1], and a level beyond the list uses
				// the map-wide style.
				if (level - 1 < map.Levels.Count)
				{
					return map.Levels[level - 1].NumberingStyle;
				}
				return map.NumberingStyle;
			}
			return NumberingStyle.None;
		}
	}
}
