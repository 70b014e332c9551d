/*
 * Per-report summary for a schedule template: report id, report name and schedule count.
 */
namespace QuaveRen.Server.RestApi.DataContracts
{
    internal class ScheduleTemplateReportContract
    {
        #region Public Properties

        public string ReportId { get; set; }

        public string ReportName { get; set; }

        public int SchedulesCount { get; set; }

        #endregion
    }
}
