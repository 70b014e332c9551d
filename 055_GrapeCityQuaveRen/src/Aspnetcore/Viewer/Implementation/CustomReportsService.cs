/*
 * Serves reports by forwarding each id unchanged to a caller-supplied delegate and returning its
 * result; a null delegate is rejected at construction.
 */
using System;
using GrapeCity.QuaveRen.Aspnetcore.Viewer.Services;

namespace GrapeCity.QuaveRen.Aspnetcore.Viewer.Implementation
{
    internal class CustomReportsService : IReportsService
    {
        private readonly Func<string, object> _getReportFn;

        public CustomReportsService(Func<string, object> getReportFn)
        {
            _getReportFn = getReportFn ?? throw new ArgumentNullException(nameof(getReportFn));
        }
        public object GetReport(string reportId) => _getReportFn(reportId);
    }
}
