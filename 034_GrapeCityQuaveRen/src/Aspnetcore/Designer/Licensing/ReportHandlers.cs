/*
 * Maps report requests onto the configured resources service and wraps the outcomes in HttpResult
 * values. Each handler rejects a missing id or name, or a null report, with BadRequest before
 * touching the service; exceptions from the service propagate to the error middleware. Reads
 * return report content converted by ReportConverter, while writes return a { reportId } object
 * holding the id the service returns.
 */
using GrapeCity.QuaveRen.PageReportModel;

using GrapeCity.QuaveRen.Aspnetcore.Designer.Utilities;

namespace GrapeCity.QuaveRen.Aspnetcore.Designer.Licensing
{
    internal static class ReportHandlers
    {
        public static HttpResult GetReportsList(DesignerContext config)
        {
            return HttpResult.Json(config.resourcesService.GetReportsList());
        }
        public static HttpResult GetReportContent(string reportId, DesignerContext config)
        {
            if (string.IsNullOrEmpty(reportId))
                return HttpResult.BadRequest;
            return HttpResult.File(ReportConverter.ToJson(config.resourcesService.GetReport(reportId)), "application/json");
        }

        public static HttpResult UpdateReportContent(Report report, string reportId, DesignerContext config)
        {
            if (string.IsNullOrEmpty(reportId) || report is null)
                return HttpResult.BadRequest;
            return HttpResult.Json(new
            {
                reportId = config.resourcesService.UpdateReport(reportId, report)
            });
        }
        /// <summary>
        /// isTemporary is passed to SaveReport unchanged; this handler puts no further meaning on
        /// it.
        /// </summary>
        public static HttpResult UploadReportContent(Report report, string reportName, bool isTemporary, DesignerContext config)
        {
            if (string.IsNullOrEmpty(reportName) || report is null)
                return HttpResult.BadRequest;
            return HttpResult.Json(new
            {
                reportId = config.resourcesService.SaveReport(reportName, report, isTemporary)
            });
        }
        public static HttpResult DeleteReportContent(string reportId, DesignerContext config)
        {
            if (string.IsNullOrEmpty(reportId))
                return HttpResult.BadRequest;
            config.resourcesService.DeleteReport(reportId);
            // The service call yields no value here, so the request's own id is echoed back.
            return HttpResult.Json(new
            {
                reportId = reportId,
            });
        }
    }
}
