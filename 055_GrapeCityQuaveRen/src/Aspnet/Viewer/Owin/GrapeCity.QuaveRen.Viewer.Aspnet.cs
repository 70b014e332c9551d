/*
 * Exposes the report viewer's HTTP endpoints through OWIN by adding routes under a configurable
 * prefix to the process-wide System.Web RouteTable. Each route's handler reads its route values
 * with Get or GetInt and, for POST-style calls, deserializes the JSON request body with ParseBody.
 * It then passes these values and the shared ViewerContext to a ReportEndpoints method and writes
 * the returned HttpResult to the OWIN response. Only the toc and page routes let the response be
 * deflate-compressed.
 */
using Microsoft.Owin;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Routing;
using GrapeCity.QuaveRen.Aspnetcore.Viewer;
using GrapeCity.QuaveRen.Aspnetcore.Viewer.Services;
using GrapeCity.QuaveRen.Web.Viewer.Endpoints;
using Owin;
using System.Text.Json;

namespace GrapeCity.QuaveRen.Aspnet.Viewer.Owin
{
    static internal partial class OwinViewerBridge
    {
        /// <summary>
        /// Routes are added to RouteTable.Routes rather than to the given IAppBuilder, and every
        /// handler closes over the same config instance.
        /// </summary>
        public static void Configure(IAppBuilder app, ReportingSettings settings,
            ViewerContext config)
        {
            // Doubled braces keep the route parameter literal inside the interpolated string, so a
            // Prefix of "/api" yields "/api/reports/{reportId}/info", which HandleRoute then trims
            // to "api/reports/{reportId}/info".
            HandleRoute($"{settings.Prefix}/reports/{{reportId}}/info", async context =>
            {
                var response = ReportEndpoints.GetReportInfo((string)context.Get("reportId"), config);
                await response.WriteToOwin(context.Response);
            });

            HandleRoute($"{settings.Prefix}/reports/{{reportId}}/values", async context =>
            {
                // The whole body is read and deserialized before the endpoint runs, so a malformed
                // body fails the request before ReportEndpoints is reached.
                var response = ReportEndpoints.ReportParameterValues((string)context.Get("reportId"), await ParseBody<ReportEndpoints.ParameterValuesQuery>(context.Request), config);
                await response.WriteToOwin(context.Response);
            });

            HandleRoute($"{settings.Prefix}/reports/{{reportId}}/render", async context =>
            {
                var response = ReportEndpoints.Render((string)context.Get("reportId"), await ParseBody<RenderSettings>(context.Request), config);
                await response.WriteToOwin(context.Response);
            });

            HandleRoute($"{settings.Prefix}/reports/{{renderTaskId}}/progress", async context =>
            {
                // The raw string id becomes a TypedId<ExportTask> through an explicit conversion
                // from string.
                var response = ReportEndpoints.Progress((TypedId<ExportTask>)(string)context.Get("renderTaskId"), config);
                await response.WriteToOwin(context.Response);
            });

            HandleRoute($"{settings.Prefix}/reports/{{renderTaskId}}/cancel", async context =>
            {
                var response = ReportEndpoints.Cancel((TypedId<ExportTask>)(string)context.Get("renderTaskId"), config);
                await response.WriteToOwin(context.Response);
            });

            HandleRoute($"{settings.Prefix}/view/{{viewId}}/toc", async context =>
            {
                // This is true only when the header exists and its text contains "deflate" as a
                // substring; a missing header gives null, which falls back to false.
                var acceptDeflate = context.Request.Headers["Accept-Encoding"]?.Contains("deflate") ?? false;
                var response = ReportEndpoints.GetToc((TypedId<ExportTask>)(string)context.Get("viewId"), config);
                await response.WriteToOwin(context.Response, acceptDeflate);
            });

            HandleRoute($"{settings.Prefix}/view/{{viewId}}/page/{{pageIndex:int}}", async context =>
            {
                var acceptDeflate = context.Request.Headers["Accept-Encoding"]?.Contains("deflate") ?? false;
                // A key written as pageIndex:int is stored under that full text, and Get finds it
                // by the part before the colon; a non-numeric index becomes 0 through GetInt.
                var response = ReportEndpoints.GetPage((TypedId<ExportTask>)(string)context.Get("viewId"), context.GetInt("pageIndex"), config);
                await response.WriteToOwin(context.Response, acceptDeflate);
            });

            HandleRoute($"{settings.Prefix}/view/{{viewId}}/page/{{pageIndex:int}}/delayed", async context =>
            {
                var acceptDeflate = context.Request.Headers["Accept-Encoding"]?.Contains("deflate") ?? false;
                var response = ReportEndpoints.RenderedDelayed((TypedId<ExportTask>)(string)context.Get("viewId"), context.GetInt("pageIndex"), config);
                await response.WriteToOwin(context.Response, acceptDeflate);
            });

            HandleRoute($"{settings.Prefix}/view/{{viewId}}/resource/{{resourceId}}", async context =>
            {
                var response = ReportEndpoints.Resource((TypedId<ExportTask>)(string)context.Get("viewId"), (string)context.Get("resourceId"), config);
                await response.WriteToOwin(context.Response);
            });

            HandleRoute($"{settings.Prefix}/reports/{{reportId}}/export/{{exportType}}", async context =>
            {
                var response = ReportEndpoints.ExportReport((string)context.Get("reportId"), (string)context.Get("exportType"), await ParseBody<RenderSettings> (context.Request), config);
                await response.WriteToOwin(context.Response);
            });

            HandleRoute($"{settings.Prefix}/session/{{documentId}}/renderview", async context =>
            {
                var response = ReportEndpoints.RenderView((TypedId<DocumentTask>)(string)context.Get("documentId"), await ParseBody<RenderSettings> (context.Request), config);
                await response.WriteToOwin(context.Response);
            });

            HandleRoute($"{settings.Prefix}/session/{{documentId}}/export/{{exportType}}", async context =>
            {
                var response = ReportEndpoints.ExportDocument((TypedId<DocumentTask>)(string)context.Get("documentId"), (string)context.Get("exportType"), config, await ParseBody<RenderSettings> (context.Request));
                await response.WriteToOwin(context.Response);
            });

            HandleRoute($"{settings.Prefix}/session/{{documentId}}/close", async context =>
            {
                var response = ReportEndpoints.ClearSession((TypedId<DocumentTask>)(string)context.Get("documentId"), config);
                await response.WriteToOwin(context.Response);
            });

            HandleRoute($"{settings.Prefix}/session/{{documentId}}/keepalive", async context =>
            {
                var response = ReportEndpoints.KeepAlive((TypedId<DocumentTask>)(string)context.Get("documentId"), config);
                await response.WriteToOwin(context.Response);
            });

            HandleRoute($"{settings.Prefix}/export/{{exportId}}/{{reportId}}", async context =>
            {
                // Only exportId is read to look up the export result.
                var response = ReportEndpoints.ExportResult((TypedId<ExportTask>)(string)context.Get("exportId"), config);
                await response.WriteToOwin(context.Response);
            });

            HandleRoute($"{settings.Prefix}/language", async context =>
            {
                // The Accept-Language header is echoed back unparsed inside a JSON-style object.
                await HttpResult.Ok(new { Language = context.Request.Headers.Get("Accept-Language") }).WriteToOwin(context.Response);
            });
        }

        /// <summary>
        /// Reads the RequestContext stored in the OWIN environment under its type's full name,
        /// reruns route matching for that HttpContext, and returns the first value whose key, cut
        /// at any ':', equals name ignoring case. For example, the key "pageIndex:int" matches
        /// "pageIndex". With no match, FirstOrDefault yields a default pair, so the result is null.
        /// </summary>
        private static object Get(this IOwinContext context, string name)
        {
            var routes = context.Get<RequestContext>(typeof(RequestContext).FullName);
            var routeValue = RouteTable.Routes.GetRouteData(routes.HttpContext).Values.FirstOrDefault(v => string.Equals(v.Key.Split(':')[0], name, StringComparison.InvariantCultureIgnoreCase));
            return routeValue.Value;
        }

        private static void HandleRoute(string routeUri, Func<IOwinContext, Task> handler)
        {
            // System.Web route URLs may not start with '/', so the leading slash that Prefix may
            // carry is removed.
            RouteTable.Routes.MapOwinRoute(routeUri.TrimStart('/'), builder =>
            {
                // The next middleware is ignored, so the handler ends the pipeline for any request
                // matched by this route.
                builder.Use((context, _) => handler(context));
            });
        }

        /// <summary>
        /// A missing or non-numeric value returns 0, so ".../page/abc" asks for page 0; a negative
        /// text such as "-1" parses and is passed through as -1.
        /// </summary>
        private static int GetInt(this IOwinContext context, string name)
        {
            if (!int.TryParse((string)context.Get(name), out int result))
                return 0;
            return result;
        }

        private static async Task<T> ParseBody<T>(IOwinRequest request) {
            // Disposing the reader also disposes the request body stream, so the body can be read
            // only once.
            using (var rdr = new StreamReader(request.Body))
            {
                var body = await rdr.ReadToEndAsync();
                // An empty body makes the serializer throw a JsonException.
                return JsonSerializer.Deserialize<T>(body, JsonDefaults.JsonSerializerOptions);
            }
        }

        /// <summary>
        /// This overload never compresses the response; it passes false for acceptDeflate.
        /// </summary>
        private static Task WriteToOwin(this HttpResult response, Microsoft.Owin.IOwinResponse httpResponse)
        {
            return response.WriteTo(new OwinResponseWrapper(httpResponse), false);
        }
        private static Task WriteToOwin(this HttpResult response, Microsoft.Owin.IOwinResponse httpResponse, bool acceptDeflate)
        {
            return response.WriteTo(new OwinResponseWrapper(httpResponse), acceptDeflate);
        }
    }
}
