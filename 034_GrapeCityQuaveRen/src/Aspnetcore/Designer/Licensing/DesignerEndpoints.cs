/*
 * Puts a license gate and a report-designer API into the ASP.NET Core pipeline. A middleware
 * checks the license on each request. Unless the state is Ok, it replies with an embedded HTML
 * page chosen by license state and language, and stops there. Otherwise the request reaches a
 * router that maps report, image and theme endpoints under a configured prefix. Each endpoint
 * hands off to a handler whose result writes itself to the response, and data-source endpoints are
 * added only when the data API setting is on.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Json;
#pragma warning disable CS1591
namespace GrapeCity.QuaveRen.Aspnetcore.Designer.Licensing
{
    internal static class DesignerEndpoints
    {
        /// <summary>
        /// The middleware is registered before UseRouter, so it runs first and the license gate
        /// covers every mapped route.
        /// </summary>
        public static void Configure(
            IApplicationBuilder app,
            DesignerSettings settings, DesignerContext config)
        {
            app.Use(async (context, next) =>
            {
                // The license is checked anew on each request rather than once at startup.
                var state = LicenseChecker.CheckLicense();
                if (state == LicenseChecker.LicenseState.Ok)
                {
                    await next();
                }
                else
                {
                    var lang = context.Request.Headers["Accept-Language"].FirstOrDefault();
                    if (string.IsNullOrEmpty(lang))
                    {
                        lang = "en";
                    }
                    // Contains matches anywhere in the header, so both "ja-JP" and "en,ja;q=0.5"
                    // get the Japanese page, while a missing header falls back to "en" and gets
                    // the default page.
                    var suffix = lang.Contains("ja") ? "Ja" : "";
                    // InAppropriate selects the StandardLicense page, and any other non-Ok state
                    // selects NoLicense, e.g. "NoLicenseJa.html" for a Japanese client.
                    var name = state == LicenseChecker.LicenseState.InAppropriate ?
                        "GrapeCity.QuaveRen.Aspnetcore.Designer.Resources.StandardLicense" + suffix + ".html" :
                        "GrapeCity.QuaveRen.Aspnetcore.Designer.Resources.NoLicense" + suffix + ".html";
                    using var stream = System.Reflection.Assembly.GetExecutingAssembly()
                        .GetManifestResourceStream(name);
                    context.Response.ContentType = "text/html";
                    // next is not called on this path, so the router never sees the request.
                    await stream!.CopyToAsync(context.Response.Body);
                }
            });
            app.UseRouter(routes =>
            {
                routes
                    .MapGet(settings.Prefix + "/reports/list", (context) => ReportHandlers.GetReportsList(config).WriteTo(context.Response))
                    .MapGet(settings.Prefix + "/reports/{reportId}/content", (context) => ReportHandlers.GetReportContent((string)context.GetRouteValue("reportId"), config).WriteTo(context.Response))
                    .MapPut(settings.Prefix + "/reports/{reportId}/content", async (context) =>
                    {
                        // The request body is read and deserialized into a Report before the
                        // update handler runs.
                        await ReportHandlers.UpdateReportContent(
                            await GetReport(context), (string)context.GetRouteValue("reportId"), config).WriteTo(context.Response);
                    })
                    .MapPost(settings.Prefix + "/reports/content", async (context) =>
                    {
                        // isTemporary stays false when the query key is absent, and TryParse also
                        // leaves it false for values like "yes", while "True" or "true" parse to
                        // true.
                        var isTemporary = false;
                        if (context.Request.Query.ContainsKey("isTemporary"))
                        {
                            bool.TryParse(context.Request.Query["isTemporary"], out isTemporary);
                        }
                        // name stays null when absent, and a repeated key such as name=a&name=b
                        // becomes "a,b" through StringValues.ToString.
                        string? name = null;
                        if (context.Request.Query.ContainsKey("name"))
                        {
                            var reportName = context.Request.Query["name"];
                            name = reportName.ToString();
                        }
                        await ReportHandlers.UploadReportContent(
                            await GetReport(context), name, isTemporary, config).WriteTo(context.Response);
                    })
                    .MapDelete(settings.Prefix + "/reports/{reportId}/content", (context) => ReportHandlers.DeleteReportContent((string)context.GetRouteValue("reportId"), config).WriteTo(context.Response))
                    .MapGet(settings.Prefix + "/images/list", (context) => ImageHandlers.GetImagesList(config).WriteTo(context.Response))
                    .MapGet(settings.Prefix + "/images/{imageId}/content", (context) => ImageHandlers.GetImage((string)context.GetRouteValue("imageId"), config).WriteTo(context.Response))
                    .MapGet(settings.Prefix + "/themes/list", (context) => ThemeHandlers.GetThemesList(config).WriteTo(context.Response))
                    .MapGet(settings.Prefix + "/themes/{themeId}/content", (context) => ThemeHandlers.GetThemeContent((string)context.GetRouteValue("themeId"), config).WriteTo(context.Response));

                // When this setting is off, the two data-source routes are not mapped and requests
                // to them find no route.
                if (settings.EnabledDataApi)
                {
                    routes
                        .MapPost(settings.Prefix + "/datasource/test", async (context) =>
                        {
                            // The body is read as JSON straight from the request stream into the
                            // request type.
                            var parameters = await ReportJsonSerializer.DeserializeAsync<ConnectionRequest>(context.Request.Body);
                            await DataSourceService.TestConnection(config, parameters).WriteTo(context.Response);
                        })
                        .MapPost(settings.Prefix + "/dataset/schema", async (context) =>
                        {
                            var parameters = await ReportJsonSerializer.DeserializeAsync<SchemaRequest>(context.Request.Body);
                            await DataSourceService.Schema(config, parameters).WriteTo(context.Response);
                        });
                }
            });
        }

        /// <summary>
        /// Reads the whole body as text and then deserializes it, and disposing the reader also
        /// disposes the request body stream, so this runs at most once per request.
        /// </summary>
        private static async Task<Report> GetReport(HttpContext context)
        {
            using var sr = new StreamReader(context.Request.Body);
            return ReportJsonSerializer.Deserialize(await sr.ReadToEndAsync());
        }
    }
}
