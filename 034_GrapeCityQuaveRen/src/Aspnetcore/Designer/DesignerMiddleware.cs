/*
 * Wires the report designer's HTTP endpoints into an ASP.NET Core pipeline. A first inline
 * middleware checks the license on every request and either passes control on or answers with an
 * embedded HTML page, so no designer route runs without an Ok state. The router then maps report,
 * image and theme endpoints under settings.Prefix to static handler methods that take the shared
 * DesignerConfiguration and return a Response, which each route writes with WriteTo. Request
 * bodies are read once, as JSON, by the two private helpers before the handler is called. The data
 * source endpoints exist only when the data API is enabled.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Newtonsoft.Json;
using GrapeCity.QuaveRen.Aspnetcore.Designer.Services;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Json;
using GrapeCity.QuaveRen.Web.Designer;

namespace GrapeCity.QuaveRen.Aspnetcore.Designer
{
    internal static class DesignerMiddleware
    {
        public static void Configure(IApplicationBuilder app, DesignerSettings settings, DesignerConfiguration config)
        {
            app.Use(async (context, next) =>
            {
                // The check runs per request, before routing; the return after next() keeps the
                // fallback page from being written after a normal response.
                var state = License.CheckLicense();
                if (state == License.LicenseState.Ok)
                {
                    await next();
                    return;
                }

                string lang = context.Request.Headers["Accept-Language"].FirstOrDefault();
                if (string.IsNullOrEmpty(lang)) lang = "en";
                // This is a plain substring test over the whole header, so "en-US,ja;q=0.8" also
                // selects the Japanese page; a missing header falls back to "en" and the
                // unsuffixed page.
                var culture = lang.Contains("ja") ? "Ja" : "";

                // Resource names are built from this class's namespace; the InAppropriate state
                // gets the StandardLicense page and every other non-Ok state gets the NoLicense
                // page.
                var page =
                    state == License.LicenseState.InAppropriate ? 
                        $"{typeof(DesignerMiddleware).Namespace}.Resources.StandardLicense{culture}.html" :
                        $"{typeof(DesignerMiddleware).Namespace}.Resources.NoLicense{culture}.html";

                using (var resourceStream = typeof(DesignerMiddleware).GetTypeInfo().Assembly.GetManifestResourceStream(page))
                {
                    context.Response.ContentType = "text/html";
                    await resourceStream.CopyToAsync(context.Response.Body);
                }
            });

            // Each route pattern starts with settings.Prefix; with Prefix "/api", the list route
            // becomes "/api/reports/list".
            app.UseRouter(routes =>
            {
                routes
                    .MapGet($"{settings.Prefix}/reports/list", async context =>
                    {
                        await ReportHandlers.GetReportsList(config).WriteTo(context.Response);
                    })
                    .MapGet($"{settings.Prefix}/reports/{{reportId}}/content", async context =>
                    {
                        await ReportHandlers.GetReportContent((string)context.GetRouteValue("reportId"), config).WriteTo(context.Response);
                    })
                    .MapPut($"{settings.Prefix}/reports/{{reportId}}/content", async context =>
                    {
                        var reportId = (string)context.GetRouteValue("reportId");
                        // The body is deserialized before the handler runs; the handler answers
                        // BadRequest for a null report or an empty id.
                        await ReportHandlers.UpdateReportContent(await LoadReportFromJsonAsync(context.Request), reportId, config)
                            .WriteTo(context.Response);
                    })
                    .MapPost($"{settings.Prefix}/reports/content", async context =>
                    {
                        bool isTemporary = false;
                        // A missing or unparsable value leaves isTemporary false, since TryParse
                        // writes false on failure; "isTemporary=yes" therefore saves a
                        // non-temporary report.
                        if (context.Request.Query.ContainsKey("isTemporary"))
                        {
                            bool.TryParse((string)context.Request.Query["isTemporary"], out isTemporary);
                        }
                        string reportName = null;
                        // Without a name query value, reportName stays null and
                        // UploadReportContent answers BadRequest.
                        if (context.Request.Query.ContainsKey("name"))
                        {
                            reportName = context.Request.Query["name"].ToString();
                        }
                        await ReportHandlers.UploadReportContent(await LoadReportFromJsonAsync(context.Request), reportName, isTemporary, config)
                            .WriteTo(context.Response);
                    })
                    .MapDelete($"{settings.Prefix}/reports/{{reportId}}/content", async context =>
                    {
                        await ReportHandlers.DeleteReportContent((string)context.GetRouteValue("reportId"), config).WriteTo(context.Response);
                    })
                    .MapGet($"{settings.Prefix}/images/list", async context =>
                    {
                        await ImageHandlers.GetImagesList(config).WriteTo(context.Response);
                    })
                    .MapGet($"{settings.Prefix}/images/{{imageId}}/content", async context =>
                    {
                        await ImageHandlers.GetImage((string)context.GetRouteValue("imageId"), config).WriteTo(context.Response);
                    })
                    .MapGet($"{settings.Prefix}/themes/list", async context =>
                    {
                        await ThemeHandlers.GetThemesList(config).WriteTo(context.Response);
                    })
                    .MapGet($"{settings.Prefix}/themes/{{themeId}}/content", async context =>
                    {
                        await ThemeHandlers.GetThemeContent((string)context.GetRouteValue("themeId"), config).WriteTo(context.Response);
                    });

                // When the data API is off these two paths are never mapped, so requests to them
                // find no matching route.
                if (settings.EnabledDataApi)
                {
                    routes
                        .MapPost($"{settings.Prefix}/datasource/test", async context =>
                        {
                            var options = await DeserializeBodyAsync<TestConnectionOptions>(context.Request);
                            await DataHandlers.TestConnection(config, options).WriteTo(context.Response);
                        })
                        .MapPost($"{settings.Prefix}/dataset/schema", async context =>
                        {
                            var options = await DeserializeBodyAsync<GetSchemaOptions>(context.Request);
                            await DataHandlers.Schema(config, options).WriteTo(context.Response);
                        });
                }
            });
        }

        /// <summary>
        /// Reads the whole body as text and hands it to ReportJsonSerializer; disposing the reader
        /// also disposes the request body stream, so the body is consumed once per request.
        /// </summary>
        private static async Task<Report> LoadReportFromJsonAsync(HttpRequest request)
        {
            using (var reader = new StreamReader(request.Body))
            {
                var reportJson = await reader.ReadToEndAsync();
                return ReportJsonSerializer.Deserialize(reportJson);
            }
        }

        /// <summary>
        /// Generic counterpart used for the data API option objects, deserialized with
        /// Newtonsoft.Json default settings.
        /// </summary>
        private static async Task<T> DeserializeBodyAsync<T>(HttpRequest request)
        {
            using (var reader = new StreamReader(request.Body))
            {
                return JsonConvert.DeserializeObject<T>(await reader.ReadToEndAsync());
            }
        }
    }
}
