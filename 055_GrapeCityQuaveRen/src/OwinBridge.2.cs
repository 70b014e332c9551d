/*
 * Serves one report request over OWIN by passing the route's reportId, the parameter values read
 * from the request, and Settings to ReportService.GetReport, then writing its result to the
 * response.
 */
using System.Threading.Tasks;
using Microsoft.Owin;
using Newtonsoft.Json;
internal static partial class OwinBridge {
    private sealed class ReportEndpoints {
        public ReportServiceSettings Settings;

        internal async System.Threading.Tasks.Task HandleReportRequestAsync(Microsoft.Owin.IOwinContext context) {
            // The cast throws InvalidCastException if the route value is not a string or null.
            string reportId = (string)GetRouteValue(context, "reportId");
            var parameterValues = await ReadRequestAsync<ReportService.ParameterValuesQuery>(context.Request);
            await WriteResultAsync(ReportService.GetReport(reportId, parameterValues, Settings), context.Response);
        }
    }
}
