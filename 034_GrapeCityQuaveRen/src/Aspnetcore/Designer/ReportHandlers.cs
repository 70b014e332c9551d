/*
 * Report endpoints: each method validates its inputs, calls config.ResourcesService and wraps the
 * result as a Response for DesignerMiddleware to write. Missing ids, names or reports become
 * BadRequest before the service is touched.
 */
using GrapeCity.QuaveRen.Aspnetcore.Designer.Services;
using GrapeCity.QuaveRen.Aspnetcore.Designer.Utilities;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Aspnetcore.Designer
{
    internal static class ReportHandlers
    {
        public static Response GetReportsList(DesignerConfiguration config)
        {
            return Response.Json(config.ResourcesService.GetReportsList());
        }

        public static Response GetReportContent(string reportId, DesignerConfiguration config)
        {
            if (string.IsNullOrEmpty(reportId)) return Response.BadRequest;
            var report = config.ResourcesService.GetReport(reportId);
            // The stored report is converted to JSON and sent as a file body typed
            // application/json.
            return Response.File(ReportConverter.ToJson(report), "application/json");
        }

        public static Response UpdateReportContent(Report report, string reportId, DesignerConfiguration config)
        {
            if (string.IsNullOrEmpty(reportId) || report == null) return Response.BadRequest;
            // The service may return an id other than the one given; the client receives the
            // returned id, not the request's.
            var newReportId = config.ResourcesService.UpdateReport(reportId, report);
            return Response.Json(new { Id = newReportId });
        }

        public static Response UploadReportContent(Report report, string reportName, bool isTemporary, DesignerConfiguration config)
        {
            if (string.IsNullOrEmpty(reportName) || report == null) return Response.BadRequest;
            // The temporary flag is passed through to the service, which chooses the id returned
            // to the client.
            var reportId = config.ResourcesService.SaveReport(reportName, report, isTemporary);
            return Response.Json(new { Id = reportId });
        }

        public static Response DeleteReportContent(string reportId, DesignerConfiguration config)
        {
            if (string.IsNullOrEmpty(reportId)) return Response.BadRequest;
            config.ResourcesService.DeleteReport(reportId);
            // The deleted id is echoed back as {Id} once the service call returns.
            return Response.Json(new { Id = reportId });
        }
    }
}
