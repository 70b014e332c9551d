/*
 * Report handlers that check their arguments, call the resources service held by
 * DataProviderSetup, and wrap the result in an ApiResult. Missing ids or bodies return 400 before
 * the service is touched. Service exceptions are not caught here. Write operations return a
 * DataResponse holding the string from the service, or the id for delete.
 */
using GrapeCity.QuaveRen.Aspnet.Designer.Services;
using GrapeCity.QuaveRen.Aspnet.Designer.Utilities;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Aspnet.Designer.Internal
{
	internal static class ReportEndpoints
	{
		public static ApiResult GetReportsList(DataProviderSetup config)
		{
			return ApiResult.Json(config.ResourcesService.GetReportsList());
		}

		public static ApiResult GetReportContent(string reportId, DataProviderSetup config)
		{
			if (string.IsNullOrEmpty(reportId))
				return ApiResult.BadRequest;

			var report = config.ResourcesService.GetReport(reportId);
			// The report is turned into JSON by ReportConverter.ToJson and sent as a file with a
			// JSON content type, not through ApiResult.Json.
			return ApiResult.File(ReportConverter.ToJson(report), "application/json");
		}

		public static ApiResult UpdateReportContent(Report report, string reportId, DataProviderSetup config)
		{
			if (string.IsNullOrEmpty(reportId) || report == null)
				return ApiResult.BadRequest;

			// The string that UpdateReport returns is wrapped as the response data.
			return ApiResult.Json(new DataResponse<string>(config.ResourcesService.UpdateReport(reportId, report)));
		}

		public static ApiResult UploadReportContent(Report report, string reportName, bool isTemporary, DataProviderSetup config)
		{
			if (string.IsNullOrEmpty(reportName) || report == null)
				return ApiResult.BadRequest;

			// isTemporary is passed straight to SaveReport, and the string it returns is sent
			// back.
			return ApiResult.Json(new DataResponse<string>(config.ResourcesService.SaveReport(reportName, report, isTemporary)));
		}

		public static ApiResult DeleteReportContent(string reportId, DataProviderSetup config)
		{
			if (string.IsNullOrEmpty(reportId))
				return ApiResult.BadRequest;

			config.ResourcesService.DeleteReport(reportId);

			// After a successful delete, the same id is echoed back.
			return ApiResult.Json(new DataResponse<string>(reportId));
		}
	}
}
