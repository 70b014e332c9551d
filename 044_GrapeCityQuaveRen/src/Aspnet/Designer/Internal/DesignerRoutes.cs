/*
 * Wires the report designer's HTTP API into an OWIN application. Configure first adds middleware
 * that checks the license on every request reaching the OWIN pipeline. When the license is not Ok,
 * that middleware writes an embedded HTML page instead of passing the request on. It then
 * registers routes in the global System.Web RouteTable, each bound to one HTTP method by Map and
 * forwarding to an endpoint helper whose result is written to the response. Handlers read path
 * segments back through GetRouteValue and JSON bodies through ParseReport or ReportJsonSerializer;
 * the two data-source routes exist only when the data API setting is enabled.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Web.Routing;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Json;
using Microsoft.Owin;
using Owin;

namespace GrapeCity.QuaveRen.Aspnet.Designer.Internal
{
  internal static class DesignerRoutes
  {
    public static void Configure(IAppBuilder app, DesignerSettings settings, DataProviderSetup config)
    {
      app.Use(async (context, next) =>
      {
        // When the state is anything other than Ok, next is never called, so the request ends here
        // with the HTML page.
        var licenseState = LicenseChecker.CheckLicense();
        if (licenseState != LicenseChecker.LicenseState.Ok)
        {
          string acceptLanguage = context.Request.Headers["Accept-Language"];
          if (string.IsNullOrEmpty(acceptLanguage))
          {
            acceptLanguage = "en";
          }
          // Only the first Accept-Language entry counts: "ja-JP,en;q=0.8" yields "ja-JP", which
          // contains "ja", so the Japanese page is chosen. A missing header falls back to "en" and
          // an empty suffix.
          var cultureDefault = acceptLanguage.Split(new string[] {","}, StringSplitOptions.None).First().Trim();
          var localeSuffix = cultureDefault.Contains("ja")
            ? "Ja"
            : "";
          // InAppropriate selects the StandardLicense page; every other non-Ok state selects the
          // NoLicense page.
          string resourceName = licenseState == LicenseChecker.LicenseState.InAppropriate
            ? "GrapeCity.QuaveRen.Aspnet.Designer.Resources.StandardLicense" + localeSuffix + ".html"
            : "GrapeCity.QuaveRen.Aspnet.Designer.Resources.NoLicense" + localeSuffix + ".html";
          using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
          {
            context.Response.ContentType = "text/html";
            await stream.CopyToAsync(context.Response.Body);
          }
        }
        else
        {
          await next();
        }
      });

      // Every path starts with settings.Prefix; Map trims any leading slash because RouteTable
      // URLs must not begin with one.
      app.Get(settings.Prefix + "/reports/list", async context =>
      {
        await ReportEndpoints.GetReportsList(config).WriteTo(context.Response);
      })
      .Get(settings.Prefix + "/reports/{reportId}/content", async context =>
      {
        await ReportEndpoints.GetReportContent((string) context.GetRouteValue("reportId"), config).WriteTo(context.Response);
      })
      .Put(settings.Prefix + "/reports/{reportId}/content", async context =>
      {
        // The report id comes from the {reportId} segment, and the body is parsed as a report
        // before the update runs.
        var reportId = (string) context.GetRouteValue("reportId");
        await ReportEndpoints
          .UpdateReportContent(await context.Request.ParseReport(), reportId, config)
          .WriteTo(context.Response);
      })
      .Post(settings.Prefix + "/reports/content", async context =>
      {
        // isTemporary stays false when the query key is absent or its value does not parse: "True"
        // gives true, while "yes" or "1" give false.
        var isTemporary = false;
        if (context.Request.Query.Get("isTemporary") != null)
        {
          bool.TryParse(context.Request.Query["isTemporary"], out isTemporary);
        }
        // filename stays null when no name is given, leaving the choice to UploadReportContent.
        string filename = null;
        if (context.Request.Query.Get("name") != null)
        {
          filename = context.Request.Query["name"].ToString();
        }
        await ReportEndpoints.UploadReportContent(await context.Request.ParseReport(), filename, isTemporary, config).WriteTo(context.Response);
      })
      .Delete(settings.Prefix + "/reports/{reportId}/content", async context =>
      {
        await ReportEndpoints.DeleteReportContent((string) context.GetRouteValue("reportId"), config)
          .WriteTo(context.Response);
      })
      .Get(settings.Prefix + "/images/list", async context =>
      {
        await ImageEndpoints.GetImagesList(config).WriteTo(context.Response);
      })
      .Get(settings.Prefix + "/images/{imageId}/content", async context =>
      {
        await ImageEndpoints.GetImage((string) context.GetRouteValue("imageId"), config).WriteTo(context.Response);
      })
      .Get(settings.Prefix + "/themes/list", async context =>
      {
        await ThemeEndpoints.GetThemesList(config).WriteTo(context.Response);
      })
      .Get(settings.Prefix + "/themes/{themeId}/content", async context =>
      {
        await ThemeEndpoints.GetThemeContent((string) context.GetRouteValue("themeId"), config).WriteTo(context.Response);
      });

      if (settings.EnabledDataApi)
      {
        app.Post(settings.Prefix + "/datasource/test", async context =>
        {
          var dataSource = await ReportJsonSerializer.DeserializeAsync<DataSourceRequest>(context.Request.Body);
          await DataSourceService.TestConnection(config, dataSource).WriteTo(context.Response);
        })
        .Post(settings.Prefix + "/dataset/schema", async context =>
        {
          var dataset = await ReportJsonSerializer.DeserializeAsync<DataSetRequest>(context.Request.Body);
          await DataSourceService.Schema(config, dataset).WriteTo(context.Response);
        });
      }
    }


    /// <summary>
    /// Map adds the route to the global RouteTable rather than to app, and returns app unchanged
    /// only so that registrations can be chained. The HttpMethodConstraint limits the route to one
    /// verb, and the branch pipeline ends in the handler without calling next.
    /// </summary>
    private static IAppBuilder Map(this IAppBuilder app, string method, string routeUri,
      Func<IOwinContext, Task> handler)
    {
      RouteTable.Routes.MapOwinRoute(routeUri.TrimStart('/'), builder =>
        {
          builder.Use((context, next) => handler(context));
        })
        .Constraints = new RouteValueDictionary {
        {"httpMethod", new HttpMethodConstraint(method)}
      };


      return app;
    }

    private static IAppBuilder Get(this IAppBuilder app, string routeUri, Func<IOwinContext, Task> handler) =>
      Map(app, "GET", routeUri, handler);

    private static IAppBuilder Put(this IAppBuilder app, string routeUri, Func<IOwinContext, Task> handler) =>
      Map(app, "PUT", routeUri, handler);

    private static IAppBuilder Post(this IAppBuilder app, string routeUri, Func<IOwinContext, Task> handler) =>
      Map(app, "POST", routeUri, handler);

    private static IAppBuilder Delete(this IAppBuilder app, string routeUri, Func<IOwinContext, Task> handler) =>
      Map(app, "DELETE", routeUri, handler);

    /// <summary>
    /// Finds the RequestContext stored in the OWIN environment under its full type name and matches
    /// route data again from its HttpContext. Keys compare case-insensitively on the part before
    /// any colon, so "reportId" matches "reportid". When no key matches, FirstOrDefault yields a
    /// default pair and the result is null.
    /// </summary>
    private static object GetRouteValue(this IOwinContext context, string name) =>
      RouteTable.Routes.GetRouteData(context.Get<RequestContext>(typeof(RequestContext).FullName).HttpContext).Values
        .FirstOrDefault(v => string.Equals(v.Key.Split(':')[0], name, StringComparison.InvariantCultureIgnoreCase))
        .Value;

    /// <summary>
    /// Reads the entire body into a string before deserializing; disposing the reader also disposes
    /// the request body stream.
    /// </summary>
    private static async Task<Report> ParseReport(this IOwinRequest request)
    {
      using (var reader = new StreamReader(request.Body))
      {
        var reportString = await reader.ReadToEndAsync();
        return ReportJsonSerializer.Deserialize(reportString);
      }
    }
  }
}
