/*
 * Registers the viewer's endpoints as OWIN routes in the global ASP.NET RouteTable, each under the
 * configured prefix. Every handler pulls its ids from route values, reads a JSON body where the
 * endpoint takes one, and calls the matching ReportHandlers method. The returned Response is then
 * written to the OWIN response. Only the TOC, page and delayed-page routes pass a deflate flag,
 * which is taken from Accept-Encoding; all other routes pass false.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using GrapeCity.QuaveRen.Aspnetcore.Viewer.Implementation;
using GrapeCity.QuaveRen.Aspnetcore.Viewer.Services;
using Microsoft.Owin;
using Newtonsoft.Json;
using Owin;
using System.Linq;
using System.Web;
using System.Web.Routing;

namespace GrapeCity.QuaveRen.Aspnetcore.Viewer
{
    internal static class ReportingMiddleware
    {
        /// <summary>
        /// The report and view routes under "/reports/{x}/" have the same shape and differ only in
        /// their last literal segment. The page route and the ".../delayed" route differ in segment
        /// count, so they never match the same URL.
        /// </summary>
        public static void Configure(IAppBuilder app, ReportingSettings settings, ReportingConfiguration config)
        {
            MapRoute(settings.Prefix + "/reports/{reportId}/info", async context =>
            {
                await ReportHandlers.GetReportInfo((string)context.GetRouteValue("reportId"), config).WriteTo(context.Response, false);
            });
            MapRoute(settings.Prefix + "/reports/{reportId}/values", async context =>
            {
                var reportId = (string)context.GetRouteValue("reportId");
                var payload = await ReadRequestBody<ReportHandlers.ParameterValuesQuery>(context.Request);
                await ReportHandlers.ReportParameterValues(reportId, payload, config).WriteTo(context.Response, false);
            });
            MapRoute(settings.Prefix + "/reports/{reportId}/render", async context =>
            {
                var reportId = (string)context.GetRouteValue("reportId");
                var payload = await ReadRequestBody<RenderSettings>(context.Request);
                await ReportHandlers.Render(reportId, payload, config).WriteTo(context.Response, false);
            });

            MapRoute(settings.Prefix + "/reports/{viewId}/progress", async context =>
            {
                await ReportHandlers.Progress((ViewId)(string)context.GetRouteValue("viewId"), config).WriteTo(context.Response, false);
            });
            MapRoute(settings.Prefix + "/reports/{viewId}/cancel", async context =>
            {
                await ReportHandlers.Cancel((ViewId)(string)context.GetRouteValue("viewId"), config).WriteTo(context.Response, false);
            });

            MapRoute(settings.Prefix + "/view/{viewId}/toc", async context =>
            {
                // The check is a case-sensitive substring test on the raw header. A missing header
                // gives null and then false.
                var deflate = context.Request.Headers["Accept-Encoding"]?.Contains("deflate") ?? false;
                await ReportHandlers.GetToc((ViewId)(string)context.GetRouteValue("viewId"), config).WriteTo(context.Response, deflate);
            });
            MapRoute(settings.Prefix + "/view/{viewId}/page/{pageIndex:int}", async context =>
            {
                var deflate = context.Request.Headers["Accept-Encoding"]?.Contains("deflate") ?? false;
                var viewId = (string)context.GetRouteValue("viewId");
                // GetRouteValue compares only the part of each key before ':', so the key
                // registered as "pageIndex:int" answers to "pageIndex".
                var pageIndex = GetRouteValueInt(context, "pageIndex");
                await ReportHandlers.GetPage((ViewId)viewId, pageIndex, config).WriteTo(context.Response, deflate);
            });
            MapRoute(settings.Prefix + "/view/{viewId}/page/{pageIndex:int}/delayed", async context =>
            {
                var deflate = context.Request.Headers["Accept-Encoding"]?.Contains("deflate") ?? false;
                var viewId = (string)context.GetRouteValue("viewId");
                var pageIndex = GetRouteValueInt(context, "pageIndex");
                await ReportHandlers.RenderedDelayed((ViewId)viewId, pageIndex, config).WriteTo(context.Response, deflate);
            });
            MapRoute(settings.Prefix + "/view/{viewId}/resource/{resourceId}", async context =>
            {
                var viewId = (string)context.GetRouteValue("viewId");
                var resourceId = (string)context.GetRouteValue("resourceId");
                await ReportHandlers.Resource((ViewId)viewId, resourceId, config).WriteTo(context.Response, false);
            });

            MapRoute(settings.Prefix + "/session/{viewId}/renderview", async context =>
            {
                var viewId = (string)context.GetRouteValue("viewId");
                var payload = await ReadRequestBody<RenderSettings>(context.Request);
                await ReportHandlers.RenderView((ViewId)viewId, payload, config).WriteTo(context.Response, false);
            });
            MapRoute(settings.Prefix + "/session/{documentId}/export/{exportType}", async context =>
            {
                var documentId = (string)context.GetRouteValue("documentId");
                var exportType = (string)context.GetRouteValue("exportType");
                var payload = await ReadRequestBody<RenderSettings>(context.Request);
                await ReportHandlers.Export((Id<DocumentTask>)documentId, exportType, config, payload).WriteTo(context.Response, false);
            });
            MapRoute(settings.Prefix + "/session/{documentId}/close", async context =>
            {
                await ReportHandlers.ClearSession((Id<DocumentTask>)(string)context.GetRouteValue("documentId"), config).WriteTo(context.Response, false);
            });
            MapRoute(settings.Prefix + "/session/{documentId}/keepalive", async context =>
            {
                await ReportHandlers.KeepAlive((Id<DocumentTask>)(string)context.GetRouteValue("documentId"), config).WriteTo(context.Response, false);
            });

            // The {reportId} segment is matched but never read; only the exportId is used.
            MapRoute(settings.Prefix + "/export/{exportId}/{reportId}", async context =>
            {
                await ReportHandlers.ExportResult((Id<ExportSettings>)(string)context.GetRouteValue("exportId"), config).WriteTo(context.Response, false);
            });
        }

        /// <summary>
        /// Fetches the RequestContext from the OWIN environment by its type's full name and matches
        /// RouteTable again against its HttpContext. It then returns the first value whose key, cut
        /// at ':', equals the name, ignoring case. With no such key, the default pair's null Value
        /// is returned.
        /// </summary>
        private static object GetRouteValue(this IOwinContext context, string name)
        {
            var requestContext = context.Get<RequestContext>(typeof(RequestContext).FullName);
            return RouteTable.Routes.GetRouteData(requestContext.HttpContext).Values
                .FirstOrDefault(v => string.Equals(v.Key.Split(':')[0], name, StringComparison.InvariantCultureIgnoreCase)).Value;
        }

        public delegate Task RequestDelegate(HttpContext context);

        /// <summary>
        /// The leading '/' is trimmed because ASP.NET route URLs cannot start with one. The
        /// middleware never calls next, so a matched route ends the pipeline.
        /// </summary>
        private static void MapRoute(string routeUri, Func<IOwinContext, Task> handler)
        {
            RouteTable.Routes.MapOwinRoute(routeUri.TrimStart('/'), builder => builder.Use((context, next) => handler(context)));
        }

        /// <summary>
        /// A missing or non-numeric value becomes 0, so "abc" serves the first page.
        /// </summary>
        private static int GetRouteValueInt(this IOwinContext context, string name)
        {
            return int.TryParse((string)context.GetRouteValue(name), out int result) ? result : 0;
        }

        /// <summary>
        /// The whole body is read into a string before Json.NET deserializes it. Disposing the
        /// StreamReader also disposes the request body stream.
        /// </summary>
        private static async Task<TR> ReadRequestBody<TR>(IOwinRequest request)
        {
            using (var reader = new StreamReader(request.Body))
            {
                return JsonConvert.DeserializeObject<TR>(await reader.ReadToEndAsync());
            }
        }
    }
}
