/*
 * Wires the designer's HTTP API into an OWIN app. A first middleware checks the license on each
 * request it sees. It either passes the request on or writes an embedded HTML notice page, chosen
 * by license state and browser language. Routes are then registered in the global ASP.NET
 * RouteTable under settings.Prefix, each limited to one HTTP method. Their handlers return a
 * Response whose WriteTo fills the OWIN response, and template values such as {reportId} are read
 * back through GetRouteValue.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Web.Routing;
using GrapeCity.QuaveRen.Rdl.Json;
using GrapeCity.QuaveRen.Web.Designer;
using Microsoft.Owin;
using Newtonsoft.Json;
using Owin;

namespace GrapeCity.QuaveRen.Aspnet.Designer
{
	static class DesignerMiddleware
	{
		public static void Configure(IAppBuilder app, DesignerSettings settings, Services.DesignerConfiguration config)
		{
			app.Use(async (context, next) =>
			{
				// Only LicenseState.Ok continues down the pipeline; every other state ends the
				// request here with an HTML page.
				var licenseState = Services.License.CheckLicense();

				if (licenseState == Services.License.LicenseState.Ok)
				{
					await next();
				}
				else
				{
					// Only the first language tag is inspected: "ja-JP,en;q=0.8" becomes "ja-JP",
					// which contains "ja" and selects the Ja page variant. A missing header falls
					// back to "en" and the unsuffixed page.
					string acceptLanguage = context.Request.Headers["Accept-Language"];
					if (string.IsNullOrEmpty(acceptLanguage))
					{
						acceptLanguage = "en";
					}
					acceptLanguage = acceptLanguage.Split(',').First().Trim();
					var isJapanese = acceptLanguage.Contains("ja");

					var messageLanguageSuffix = isJapanese ? "Ja" : "" ;

					// InAppropriate picks the StandardLicense page; any other non-Ok state picks
					// NoLicense. The page is read from resources embedded in the executing
					// assembly.
					var resourceFileName =
						(licenseState == Services.License.LicenseState.InAppropriate) ?
						$"GrapeCity.QuaveRen.Aspnet.Designer.Resources.StandardLicense{messageLanguageSuffix}.html" :
						$"GrapeCity.QuaveRen.Aspnet.Designer.Resources.NoLicense{messageLanguageSuffix}.html";
					using (var resourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceFileName))
					{
						context.Response.ContentType = "text/html";
						await resourceStream.CopyToAsync(context.Response.Body);
					}
				}
			});

			// Each template is registered with its own method constraint, so GET, PUT and DELETE
			// on .../reports/{reportId}/content exist side by side as separate routes.
			app.MapGet(settings.Prefix + "/reports/list", async context => await ReportHandlers.GetReportsList(config).WriteTo(context.Response));
			app.MapGet(settings.Prefix + "/reports/{reportId}/content", async context => await ReportHandlers.GetReportContent((string)context.GetRouteValue("reportId"), config).WriteTo(context.Response));
			app.MapPut(settings.Prefix + "/reports/{reportId}/content", async context =>
			{
				var reportId = (string)context.GetRouteValue("reportId");
				var report = await LoadReportFromJsonAsync(context.Request);
				await ReportHandlers.UpdateReportContent(report, reportId, config).WriteTo(context.Response);
			});
			app.MapPost(settings.Prefix + "/reports/content", async context =>
			{
				var isTemporary = false;
				// Both query values are optional. bool.TryParse leaves isTemporary false for any
				// value it cannot parse, such as "yes", and a missing name is passed on as null.
				if (context.Request.Query.Get("isTemporary") != null)
				{
					bool.TryParse(context.Request.Query["isTemporary"], out isTemporary);
				}
				string reportName = null;
				if (context.Request.Query.Get("name") != null)
				{
					reportName = context.Request.Query["name"];
				}
				var report = await LoadReportFromJsonAsync(context.Request);
				var response = ReportHandlers.UploadReportContent(report, reportName, isTemporary, config);
				await response.WriteTo(context.Response);
			});
			app.MapDelete(settings.Prefix + "/reports/{reportId}/content", async context => await ReportHandlers.DeleteReportContent((string)context.GetRouteValue("reportId"), config).WriteTo(context.Response));

			app.MapGet(settings.Prefix + "/images/list", async context => await ImageHandlers.GetImagesList(config).WriteTo(context.Response));
			app.MapGet(settings.Prefix + "/images/{imageId}/content", async context => await ImageHandlers.GetImage((string)context.GetRouteValue("imageId"), config).WriteTo(context.Response));

			app.MapGet(settings.Prefix + "/themes/list", async context => await ThemeHandlers.GetThemesList(config).WriteTo(context.Response));
			app.MapGet(settings.Prefix + "/themes/{themeId}/content", async context => await ThemeHandlers.GetThemeContent((string)context.GetRouteValue("themeId"), config).WriteTo(context.Response));

			// The data-source test and dataset schema endpoints exist only when EnabledDataApi is
			// set; otherwise requests to them match no route registered here.
			if (settings.EnabledDataApi)
			{
				app.MapPost(settings.Prefix + "/datasource/test", async context =>
				{
					using (var textReader = new StreamReader(context.Request.Body))
					{
						using (var jsonReader = new JsonTextReader(textReader))
						{
							// The body is deserialized with Newtonsoft's default serializer, and
							// the readers are disposed only after the response has been written.
							var data = JsonSerializer.CreateDefault().Deserialize<TestConnectionOptions>(jsonReader);
							var response = DataHandlers.TestConnection(config, data);
							await response.WriteTo(context.Response);
						}
					}
				});
				app.MapPost(settings.Prefix + "/dataset/schema", async context =>
				{
					using (var textReader = new StreamReader(context.Request.Body))
					{
						using (var jsonReader = new JsonTextReader(textReader))
						{
							var data = JsonSerializer.CreateDefault().Deserialize<GetSchemaOptions>(jsonReader);
							var response = DataHandlers.Schema(config, data);
							await response.WriteTo(context.Response);
						}
					}
				});
			}
		}

		/// <summary>
		/// Adds the route to the global RouteTable.Routes rather than to app, and returns app
		/// unchanged so calls can chain. The leading '/' is trimmed because ASP.NET route URLs may
		/// not start with it. The route's own pipeline runs the handler and never calls next, so
		/// the handler alone produces the response.
		/// </summary>
		private static IAppBuilder MapHttpMethod(this IAppBuilder app, string method, string routeUri, Func<IOwinContext, Task> handler)
		{
			var route = RouteTable.Routes.MapOwinRoute(routeUri.TrimStart('/'), builder => builder.Use((context, next) => handler(context)));
			route.Constraints = new RouteValueDictionary
			{
				{ "httpMethod", new HttpMethodConstraint(method) }
			};
			return app;
		}

		private static IAppBuilder MapGet(this IAppBuilder app, string routeUri, Func<IOwinContext, Task> handler)
		{
			return app.MapHttpMethod("GET", routeUri, handler);
		}

		private static IAppBuilder MapPut(this IAppBuilder app, string routeUri, Func<IOwinContext, Task> handler)
		{
			return app.MapHttpMethod("PUT", routeUri, handler);
		}

		private static IAppBuilder MapPost(this IAppBuilder app, string routeUri, Func<IOwinContext, Task> handler)
		{
			return app.MapHttpMethod("POST", routeUri, handler);
		}

		private static IAppBuilder MapDelete(this IAppBuilder app, string routeUri, Func<IOwinContext, Task> handler)
		{
			return app.MapHttpMethod("DELETE", routeUri, handler);
		}

		/// <summary>
		/// Takes the RequestContext stored in the OWIN environment under its type's full name and
		/// matches the routes again against its HttpContext. It returns the first value whose key,
		/// up to any ':', equals name ignoring case; with no such key the default pair yields null.
		/// </summary>
		private static object GetRouteValue(this IOwinContext context, string name)
		{
			var request = context.Get<RequestContext>(typeof(RequestContext).FullName);
			return RouteTable.Routes.GetRouteData(request.HttpContext).Values.FirstOrDefault(v => string.Equals(v.Key.Split(':')[0], name, StringComparison.InvariantCultureIgnoreCase)).Value;
		}

		/// <summary>
		/// Reads the whole request body as text and hands it to ReportJsonSerializer.
		/// </summary>
		private static async Task<PageReportModel.Report> LoadReportFromJsonAsync(IOwinRequest request)
		{
			using (var textReader = new StreamReader(request.Body))
			{
				return ReportJsonSerializer.Deserialize(await textReader.ReadToEndAsync());
			}
		}
	}
}
