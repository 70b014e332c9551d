using System;
using System.Linq;
using System.Threading.Tasks;
using QuaveRen.Server.Documents;
using QuaveRen.Server.Execution;
using QuaveRen.Server.Implementation;
using QuaveRen.Server.RestApi.Extensions;
using QuaveRen.Server.RestApi.Servicing;
using Microsoft.Owin;
using Owin.Routing;
using TeslaDb.Common;

namespace QuaveRen.Server.RestApi.Handlers
{
	/// <summary>
	/// Renders a report to a file format on an agent, as the report server's client starts it
	/// ("api/reports/{id}/jobs/render") and polls it ("api/reports/jobs/render/{requestId}"); a
	/// pending job is answered with 202 and its request id, a finished one with the rendered file.
	/// </summary>
	[RoutePrefix("api/reports")]
	internal class ReportRenderingApi : BaseJobApi
	{
		public ReportRenderingApi(IOwinContext owinContext, IJobFacade jobFacade) : base(owinContext, jobFacade)
		{
		}

		/// <summary>
		/// The request body: the format's rendering extension, the parameter values, whether a
		/// cached result may serve, and how long (ms) to wait before answering 202.
		/// </summary>
		public class RenderingSettings
		{
			public string ExtensionName { get; set; }
			public ReportParameter[] ReportParameters { get; set; }
			public bool UseCache { get; set; }
			public long Timeout { get; set; }
		}

		[Route("{id}/jobs/render")]
		[HttpPost]
		public async Task RenderReport(string id, [MapJson] RenderingSettings settings)
		{
			if (settings == null || string.IsNullOrEmpty(settings.ExtensionName))
				throw new InvalidRequestException("Rendering extension can not be empty.");

			var report = OwinContext.GetDocument<Report>(id);
			if (report == null)
				throw new DocumentNotFoundException(Conventions.GetCollectionName<Report>(), id);

			var userInfo = OwinContext.GetUserInfo();
			var task = new RenderReportTask
			{
				ReportId = id,
				Name = report.Name,
				ReportType = report.Type.ToRendererType(),
				UrlTemplate = ResourceUrlBuilder.GetUrlTemplate(),
				Extension = settings.ExtensionName,
				UserContext = userInfo.UserContext,
				TenantCode = userInfo.TenantCode
			};
			if (settings.ReportParameters != null)
				task.Parameters.AddRange(settings.ReportParameters.Where(p => p != null)
					.Select(p => new ReportParameter(p.Name, p.Domain, p.Values)));

			var handle = JobFacade.StartJob(task, settings.UseCache);
			AuditImpl.OnRendering(OwinContext, handle.AccessionCode);
			await WaitForJob(handle.Id, settings.Timeout > 0 ? (int?)settings.Timeout : null);
		}

		[Route("jobs/render/{requestId}")]
		public async Task GetRenderingResult(Guid requestId, int? timeout)
		{
			await WaitForJob(requestId, timeout);
		}
	}
}
