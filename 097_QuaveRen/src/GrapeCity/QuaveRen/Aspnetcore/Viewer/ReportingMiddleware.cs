/*
 * Registers the report viewer's HTTP API on the ASP.NET Core router. Each route sits under
 * settings.Prefix, pulls identifiers from the URL and, for POST routes, a JSON body. It passes
 * them with config to a ReportHandlers method and writes that method's result to the response. The
 * routes cover report info, parameter values and rendering; per-view progress, cancel, TOC, page
 * and resource retrieval; and session export, close and keepalive, plus download of an export
 * result. Requests that match no template fall to a default handler that echoes the verb, path and
 * route values as text.
 */
using System.IO;
using System.Threading.Tasks;
using GrapeCity.QuaveRen.Aspnetcore.Viewer.Implementation;
using GrapeCity.QuaveRen.Aspnetcore.Viewer.Services;
using GrapeCity.QuaveRen.Aspnet.Viewer.Implementation.Extensions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Newtonsoft.Json;
using GrapeCity.QuaveRen.Document;

namespace GrapeCity.QuaveRen.Aspnetcore.Viewer
{
    static class ReportingMiddleware
    {
        public static void Configure(IApplicationBuilder app, ReportingSettings settings, ReportingConfiguration config)
        {
            // UseRouter needs the routing services registered through AddRouting and throws at
            // startup without them.
            app.UseRouter(routes =>
            {
                routes.DefaultHandler = new RouteHandler(context =>
                {
                    var request = context.Request;

                    return context.Response.WriteAsync(
                        $"Verb =  {request.Method.ToUpperInvariant()} - Path = {request.Path} - Route values - {string.Join(", ", context.GetRouteData().Values)}");
                });

                // Info
                routes.MapGet(settings.Prefix + "/reports/{reportId}/info",
                    async context => await ReportHandlers.GetReportInfo((string)context.GetRouteValue("reportId"), config).WriteTo(context.Response));

                // Parameters
                routes.MapPost(settings.Prefix + "/reports/{reportId}/values",
                    async context =>
                    {
                        var reportId = (string)context.GetRouteValue("reportId");
                        // The body is fully read and deserialized before the handler runs, so it
                        // cannot be read a second time later in this request.
                        var query = await ReadRequestBody<ReportHandlers.ParameterValuesQuery>(context.Request);
                        await ReportHandlers.ReportParameterValues(reportId, query, config).WriteTo(context.Response);
                    });

                // View
                routes.MapPost(settings.Prefix + "/reports/{reportId}/render",
                    async context =>
                    {
                        var reportId = (string)context.GetRouteValue("reportId");
                        var renderSettings = await ReadRequestBody<RenderSettings>(context.Request);
                        await ReportHandlers.Render(reportId, renderSettings, config).WriteTo(context.Response);
                    });
                // This route builds its ViewId with ViewId.Parse on the segment text. The other
                // view routes use the explicit string-to-ViewId conversion.
                routes.MapGet(settings.Prefix + "/reports/{viewId}/progress",
                    async context => await ReportHandlers
                        .Progress(ViewId.Parse(context.GetRouteValue("viewId").ToString()), config).WriteTo(context.Response));
                routes.MapGet(settings.Prefix + "/reports/{viewId}/cancel",
                    async context => await ReportHandlers
                        .Cancel((ViewId)(string)context.GetRouteValue("viewId"), config).WriteTo(context.Response));
                // TOC, page and delayed-page results pass AcceptDeflate to WriteTo. The remaining
                // routes use the single-argument WriteTo.
                routes.MapGet(settings.Prefix + "/view/{viewId}/toc",
                    async context => await ReportHandlers.GetToc((ViewId)(string)context.GetRouteValue("viewId"), config).WriteTo(context.Response, AcceptDeflate(context)));
                routes.MapGet(settings.Prefix + "/view/{viewId}/page/{pageIndex:int}",
                    async context =>
                    {
                        var viewId = (string)context.GetRouteValue("viewId");
                        // The {pageIndex:int} constraint means only integer-looking segments reach
                        // here, and the value is parsed again from its string form.
                        var pageIndex = context.GetRouteValueInt("pageIndex");
                        await ReportHandlers.GetPage((ViewId)viewId, pageIndex, config).WriteTo(context.Response, AcceptDeflate(context));
                    });
                // The "/delayed" suffix makes this a separate template, so it does not match the
                // plain page route.
                routes.MapGet(settings.Prefix + "/view/{viewId}/page/{pageIndex:int}/delayed",
                    async context =>
                    {
                        var viewId = (string)context.GetRouteValue("viewId");
                        var pageIndex = context.GetRouteValueInt("pageIndex");
                        await ReportHandlers.RenderedDelayed((ViewId)viewId, pageIndex, config).WriteTo(context.Response, AcceptDeflate(context));
                    });
                routes.MapGet(settings.Prefix + "/view/{viewId}/resource/{resourceId}",
                    async context =>
                    {
                        var viewId = (string)context.GetRouteValue("viewId");
                        var resourceId = (string)context.GetRouteValue("resourceId");
                        await ReportHandlers.Resource((ViewId)viewId, resourceId, config).WriteTo(context.Response);
                    });

                routes.MapPost(settings.Prefix + "/session/{viewId}/renderview",
                    async context =>
                    {
                        var viewId = (string)context.GetRouteValue("viewId");
                        var renderSettings = await ReadRequestBody<RenderSettings>(context.Request);
                        await ReportHandlers.RenderView((ViewId)viewId, renderSettings, config).WriteTo(context.Response);
                    });

                // for export functions
                routes.MapPost(settings.Prefix + "/session/{documentId}/export/{exportType}",
                    async context =>
                    {
                        string documentId = (string)context.GetRouteValue("documentId");
                        string exportType = (string)context.GetRouteValue("exportType");
                        var renderSettings = await ReadRequestBody<RenderSettings>(context.Request);

                        // The document id is converted to Id<DocumentTask>, and the posted render
                        // settings are passed last.
                        await ReportHandlers.Export((Id<DocumentTask>)documentId, exportType, config, renderSettings).WriteTo(context.Response);
                    });
                routes.MapPost(settings.Prefix + "/session/{documentId}/close",
                    async context => await ReportHandlers
                        .ClearSession((Id<DocumentTask>)(string)context.GetRouteValue("documentId"), config).WriteTo(context.Response));
                routes.MapPost(settings.Prefix + "/session/{documentId}/keepalive",
                    async context => await ReportHandlers
                        .KeepAlive((Id<DocumentTask>)(string)context.GetRouteValue("documentId"), config).WriteTo(context.Response));

                // Only exportId is read, converted to Id<ExportSettings>. The reportId segment
                // just has to be present for the route to match.
                routes.MapGet(settings.Prefix + "/export/{exportId}/{reportId}",
                    async context => await ReportHandlers.ExportResult((Id<ExportSettings>)(string)context.GetRouteValue("exportId"), config).WriteTo(context.Response));
            });
        }

        /// <summary>
        /// Only the first Accept-Encoding value is checked, by case-sensitive substring. "gzip,
        /// deflate" yields true, "Deflate" yields false, and a missing header yields false.
        /// </summary>
        static bool AcceptDeflate(HttpContext context)
        {
            if (context.Request.Headers["Accept-Encoding"].Count > 0)
                return context.Request.Headers["Accept-Encoding"][0].Contains("deflate");
            else
                return false;
        }

        /// <summary>
        /// Falls back to 0 when the route value is missing or not parseable. "12" yields 12, and
        /// null or "x" yields 0.
        /// </summary>
        static int GetRouteValueInt(this HttpContext context, string name)
        {
            if (int.TryParse((string)context.GetRouteValue(name), out int i))
                return i;
            else
                return 0;
        }
        
        /// <summary>
        /// Reads the whole body as a string and deserializes it with Newtonsoft.Json. Disposing the
        /// StreamReader also disposes request.Body, because the reader does not leave the stream
        /// open.
        /// </summary>
        static async Task<TR> ReadRequestBody<TR>(HttpRequest request)
        {
            using (var reader = new StreamReader(request.Body))
            {
                return JsonConvert.DeserializeObject<TR>(await reader.ReadToEndAsync());
            }
        }
    }
}
