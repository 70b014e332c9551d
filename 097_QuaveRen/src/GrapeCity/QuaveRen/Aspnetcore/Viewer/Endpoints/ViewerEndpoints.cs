/*
 * Registers the viewer's HTTP API on an ASP.NET Core router. Each mapped route is the configured
 * prefix plus a fixed path. Most handlers read string route values, cast them to typed ids where
 * needed, read a JSON RenderSettings body for POSTs that need one, and call a ReportEndpoints
 * method with the shared ViewerContext. The returned HttpResult is then written through an
 * HttpResponseAdapter. TOC, page and delayed-page results go through the compressed writer
 * together with the client's deflate support, and the others are written uncompressed.
 */
using GrapeCity.QuaveRen.Aspnetcore.Viewer.Services;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.DependencyInjection;
using GrapeCity.QuaveRen.Aspnetcore.Viewer;
using GrapeCity.QuaveRen.Web.Viewer.Endpoints;
using System;
using System.IO;
using System.Threading.Tasks;

namespace GrapeCity.QuaveRen.Aspnetcore.Viewer.Endpoints
{
	internal static partial class ViewerEndpoints
	{
		public static void Configure(IApplicationBuilder app, ReportingSettings settings, ViewerContext config)
		{
			app.UseRouter(routes =>
			{
				// Runs only when no mapped template matches. It writes plain text with the
				// upper-cased verb, the path and the route values joined by ", ".
				routes.DefaultHandler = new RouteHandler(httpContext => httpContext.Response.WriteAsync(string.Format("Verb =  {0} - Path = {1} - Route values - {2}", httpContext.Request.Method.ToUpperInvariant(), httpContext.Request.Path, string.Join(", ", httpContext.GetRouteData().Values))));
				routes.MapGet(settings.Prefix + "/reports/{reportId}/info", async context =>
				{
					await ReportEndpoints.GetReportInfo((string)context.GetRouteValue("reportId"), config).WriteToResponse(context.Response);
				});
				// The handler object is built once, here at configuration time, so all requests to
				// this route share that one instance and its config.
				routes.MapPost(settings.Prefix + "/reports/{reportId}/values", new ParameterValuesHandler { config = config }.ParameterValues);
				routes.MapPost(settings.Prefix + "/reports/{reportId}/render", async context =>
				{
					var reportId = (string)context.GetRouteValue("reportId");
					var renderSettings = await ReadBodyAsync<RenderSettings>(context.Request);
					await ReportEndpoints.Render(reportId, renderSettings, config).WriteToResponse(context.Response);
				});
				routes.MapGet(settings.Prefix + "/reports/{renderTaskId}/progress", async context =>
				{
					// This route turns its id into a TypedId<ExportTask> through Parse on the
					// value's ToString. The neighbouring routes use an explicit cast from string
					// instead.
					await ReportEndpoints.Progress(TypedId<ExportTask>.Parse(context.GetRouteValue("renderTaskId").ToString()), config).WriteToResponse(context.Response);
				});
				routes.MapPost(settings.Prefix + "/reports/{renderTaskId}/cancel", async context =>
				{
					await ReportEndpoints.Cancel((TypedId<ExportTask>)(string)context.GetRouteValue("renderTaskId"), config).WriteToResponse(context.Response);
				});
				routes.MapGet(settings.Prefix + "/view/{viewId}/toc", async context =>
				{
					await ReportEndpoints.GetToc((TypedId<ExportTask>)(string)context.GetRouteValue("viewId"), config).WriteToResponseCompressed(context.Response, AcceptsDeflate(context));
				});
				// The :int constraint lets only integer segments match. For example,
				// /view/abc/page/3 reaches this handler, while /view/abc/page/x falls to the
				// default handler.
				routes.MapGet(settings.Prefix + "/view/{viewId}/page/{pageIndex:int}", async context =>
				{
					var viewId = (string)context.GetRouteValue("viewId");
					var pageIndex = context.GetIntRouteValue("pageIndex");
					await ReportEndpoints.GetPage((TypedId<ExportTask>)viewId, pageIndex, config).WriteToResponseCompressed(context.Response, AcceptsDeflate(context));
				});
				// Takes the same view id and page index as the plain page route, but returns the
				// delayed rendering result.
				routes.MapGet(settings.Prefix + "/view/{viewId}/page/{pageIndex:int}/delayed", async context =>
				{
					var viewId = (string)context.GetRouteValue("viewId");
					var pageIndex = context.GetIntRouteValue("pageIndex");
					await ReportEndpoints.RenderedDelayed((TypedId<ExportTask>)viewId, pageIndex, config).WriteToResponseCompressed(context.Response, AcceptsDeflate(context));
				});
				routes.MapGet(settings.Prefix + "/view/{viewId}/resource/{resourceId}", async context =>
				{
					var viewId = (string)context.GetRouteValue("viewId");
					var resourceId = (string)context.GetRouteValue("resourceId");
					await ReportEndpoints.Resource((TypedId<ExportTask>)viewId, resourceId, config).WriteToResponse(context.Response);
				});
				routes.MapPost(settings.Prefix + "/reports/{reportId}/export/{exportType}", async context =>
				{
					var reportId = (string)context.GetRouteValue("reportId");
					var exportType = (string)context.GetRouteValue("exportType");
					var renderSettings = await ReadBodyAsync<RenderSettings>(context.Request);
					await ReportEndpoints.ExportReport(reportId, exportType, renderSettings, config).WriteToResponse(context.Response);
				});
				routes.MapPost(settings.Prefix + "/session/{documentId}/renderview", async context =>
				{
					var documentId = (string)context.GetRouteValue("documentId");
					var renderSettings = await ReadBodyAsync<RenderSettings>(context.Request);
					await ReportEndpoints.RenderView((TypedId<DocumentTask>)documentId, renderSettings, config).WriteToResponse(context.Response);
				});
				routes.MapPost(settings.Prefix + "/session/{documentId}/export/{exportType}", async context =>
				{
					var documentId = (string)context.GetRouteValue("documentId");
					var exportType = (string)context.GetRouteValue("exportType");
					var renderSettings = await ReadBodyAsync<RenderSettings>(context.Request);
					await ReportEndpoints.ExportDocument((TypedId<DocumentTask>)documentId, exportType, config, renderSettings).WriteToResponse(context.Response);
				});
				routes.MapPost(settings.Prefix + "/session/{documentId}/close", async context =>
				{
					await ReportEndpoints.ClearSession((TypedId<DocumentTask>)(string)context.GetRouteValue("documentId"), config).WriteToResponse(context.Response);
				});
				routes.MapPost(settings.Prefix + "/session/{documentId}/keepalive", async context =>
				{
					await ReportEndpoints.KeepAlive((TypedId<DocumentTask>)(string)context.GetRouteValue("documentId"), config).WriteToResponse(context.Response);
				});
				// The reportId segment must be present for this route to match, but the handler
				// reads only exportId.
				routes.MapGet(settings.Prefix + "/export/{exportId}/{reportId}", async context =>
				{
					await ReportEndpoints.ExportResult((TypedId<ExportTask>)(string)context.GetRouteValue("exportId"), config).WriteToResponse(context.Response);
				});
				routes.MapGet(settings.Prefix + "/language", async context =>
				{
					// Only the first Accept-Language value is echoed back, as sent, for example
					// "en-US,en;q=0.9". An empty string is returned when the header is absent.
					var language = context.Request.Headers["Accept-Language"].Count > 0 ? context.Request.Headers["Accept-Language"][0] : "";
					await HttpResult.Ok(new global::ValueResult<string>(language)).WriteToResponse(context.Response);
				});
			});
		}

		/// <summary>
		/// Looks only at the first Accept-Encoding value, using a case-sensitive Contains. For
		/// example, "gzip, deflate" gives true, "DEFLATE" gives false, and a missing header gives
		/// false.
		/// </summary>
		private static bool AcceptsDeflate(HttpContext context)
		{
			if (context.Request.Headers["Accept-Encoding"].Count > 0)
			{
				return context.Request.Headers["Accept-Encoding"][0].Contains("deflate");
			}

			return false;
		}

		private static int GetIntRouteValue(this HttpContext context, string name)
		{
			// Yields 0 when the value is missing or not a valid int. Because the route constraint
			// already admits only integers, parsing normally succeeds here.
			return int.TryParse((string)context.GetRouteValue(name), out var result) ? result : 0;
		}

		private async static Task<T> ReadBodyAsync<T>(HttpRequest request)
		{
			// Reads the whole body into a string before deserializing it with the shared JSON
			// options. Disposing the reader also disposes the request body stream, so the body can
			// be read once per request. An empty body makes the deserializer throw rather than
			// return a default value.
			using (var reader = new StreamReader(request.Body))
				return System.Text.Json.JsonSerializer.Deserialize<T>(await reader.ReadToEndAsync(), JsonDefaults.JsonSerializerOptions);
		}

		private static Task WriteToResponse(this HttpResult response, HttpResponse httpResponse)
		{
			// Passes false, so results sent this way are never compressed, whatever the client
			// accepts.
			return response.WriteTo(new HttpResponseAdapter(httpResponse), false);
		}

		private static Task WriteToResponseCompressed(this HttpResult response, HttpResponse httpResponse, bool acceptDeflate)
		{
			// Forwards the client's deflate support and leaves the decision to compress to
			// HttpResult.WriteTo.
			return response.WriteTo(new HttpResponseAdapter(httpResponse), acceptDeflate);
		}
	}
}
