/*
 * Maps designer report requests onto the configured resources service. Each handler checks its
 * required arguments and returns the shared BadRequest response when one is null or empty.
 * Otherwise it wraps the service result as JSON or as a file body.
 */
using GrapeCity.QuaveRen.Aspnet.Designer.Services;
using GrapeCity.QuaveRen.Aspnet.Designer.Utilities;
using GrapeCity.QuaveRen.PageReportModel;
using System.Xml.XPath;

namespace GrapeCity.QuaveRen.Aspnet.Designer
{
	static class ReportHandlers
	{
		public static Response GetReportsList(DesignerConfiguration config)
		{
			var result = config.ResourcesService.GetReportsList();
			return Response.Json(result);
		}

		public static Response GetReportContent(string reportId, DesignerConfiguration config)
		{
			if (string.IsNullOrEmpty(reportId))
				return Response.BadRequest;

			var report = config.ResourcesService.GetReport(reportId);
			// ReportConverter serializes the report into JSON bytes, which go out as a file
			// response rather than through the Json.NET path of Response.Json.
			return Response.File(ReportConverter.ToJson(report), "application/json");
		}

		public static Response UpdateReportContent(Report report, string reportId, DesignerConfiguration config)
		{
			if (string.IsNullOrEmpty(reportId) || report == null)
				return Response.BadRequest;

			var affectedReportId = config.ResourcesService.UpdateReport(reportId, report);
			// Echoes the id returned by UpdateReport, not the reportId that was passed in.
			return Response.Json(new { reportId = affectedReportId });
		}

		public static Response UploadReportContent(Report report, string reportName, bool isTemporary, DesignerConfiguration config)
		{
			// Validate input arguments
			if (string.IsNullOrEmpty(reportName) || report == null)
				return Response.BadRequest;

			var reportId = config.ResourcesService.SaveReport(reportName, report, isTemporary);
			return Response.Json(new { reportId = reportId });
		}

		public static Response DeleteReportContent(string reportId, DesignerConfiguration config)
		{
			if (string.IsNullOrEmpty(reportId))
				return Response.BadRequest;

			config.ResourcesService.DeleteReport(reportId);
			return Response.Json(new { reportId = reportId });
		}
	}
}
