/*
 * Serves a request for a report's parameter values by taking the reportId route value and a JSON
 * query from the body, passing both with the scope's config to ReportParameterValues, and writing
 * the result.
 */
using System.Threading.Tasks;
using System.Web;
using System.Web.Routing;
using ParameterValuesApi = GrapeCity.QuaveRen.Web.Viewer.I.__nbc07fdc0d074166add6118ab;

namespace GrapeCity.QuaveRen.Web.Internal
{
	internal static partial class ParameterValuesEndpoint
	{
		private sealed partial class ParameterValuesScope
		{
			internal async Task GetReportValues(RouteData data, HttpContext ctx)
			{
				var reportId = (string)data.Values["reportId"];
				var query = await ReadJsonBody<ParameterValuesApi.ParameterValuesQuery>(ctx.Request);
				await WriteResponse(ParameterValuesApi.ReportParameterValues(reportId, query, this.config), ctx.Response);
			}
		}
	}
}
