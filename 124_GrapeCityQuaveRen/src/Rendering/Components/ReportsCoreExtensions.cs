/*
 * Reads document-map settings from a report's services, falling back to an empty DocumentMap when
 * the report is null or registers no DocumentMap service.
 */
using System;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Export.Pdf.Section;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.ToC;

namespace GrapeCity.QuaveRen.Rendering.Components {
	internal static class ReportsCoreExtensions {
		public static DocumentMap GetDocumentMap(this Extensibility.Rendering.Components.IReport report) {
			return report?.GetService(typeof(DocumentMap)) as DocumentMap ?? new DocumentMap();
		}

		/// <summary>
		/// Levels are 1-based, and zero or negative means no numbering. A non-None style-sheet
		/// entry wins; otherwise the map's per-level style is used. Levels past the configured list
		/// take the map-wide style: level 4 with three configured levels returns
		/// documentMap.NumberingStyle.
		/// </summary>
		public static NumberingStyle GetLevelNumberingStyle(this Extensibility.Rendering.Components.IReport report, int level) {
			if (level <= 0) return NumberingStyle.None;

			var sheetService = report?.GetService(typeof(IStyleSheetService)) as IStyleSheetService;
			if (sheetService != null) {
				var style = sheetService.GetStyle(level);
				// Converts between the two enum types by member name, ignoring case.
				var sheetNumberingStyle = (NumberingStyle)Enum.Parse(typeof(NumberingStyle), style.NumberingStyle.ToString(), true);
				if (sheetNumberingStyle != NumberingStyle.None) return sheetNumberingStyle;
			}

			var documentMap = report.GetDocumentMap();
			if (level - 1 >= documentMap.Levels.Count) return documentMap.NumberingStyle;
			return documentMap.Levels[level - 1].NumberingStyle;
		}
	}
}
