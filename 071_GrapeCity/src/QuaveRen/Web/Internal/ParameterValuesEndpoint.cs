/*
 * Exposes the report viewer's HTTP API by registering System.Web routes, all under the configured
 * prefix. Configure adds one route per endpoint to the global route table. For a matching request,
 * RouteHandler builds an AsyncRouteHttpHandler that carries the matched RouteData into the
 * endpoint delegate. Each delegate reads its route values, and some also read a JSON
 * RenderSettings body. It then calls the matching ViewerApi method and writes the returned
 * ViewerResponse through a ResponseWrapper. Configure must run before requests arrive, since
 * routes exist only once added.
 */
using System;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;
using System.Web;
using System.Web.Routing;
using GrapeCity.QuaveRen.Aspnetcore.Viewer;
using GrapeCity.QuaveRen.Aspnetcore.Viewer.Services;
using GrapeCity.QuaveRen.Web.Viewer.I;

namespace GrapeCity.QuaveRen.Web.Internal
{
	internal static partial class ParameterValuesEndpoint
	{
		/// <summary>
		/// Routing calls GetHttpHandler once per matched request, so each request gets a fresh
		/// handler bound to its own RouteData while sharing the one endpoint delegate.
		/// </summary>
		private class RouteHandler : IRouteHandler
		{
			private readonly Func<HttpContext, RouteData, Task> handler;

			public RouteHandler(Func<HttpContext, RouteData, Task> context)
			{
				handler = context;
			}

			public IHttpHandler GetHttpHandler(RequestContext requestContext)
			{
				return new AsyncRouteHttpHandler(handler, requestContext.RouteData);
			}
		}

		private class AsyncRouteHttpHandler : HttpTaskAsyncHandler
		{
			private readonly Func<HttpContext, Task> handler;

			public AsyncRouteHttpHandler(Func<HttpContext, RouteData, Task> context, RouteData requestContextRouteData)
			{
				// The closure captures the route data so that HttpTaskAsyncHandler's one-argument
				// ProcessRequestAsync can call the two-argument endpoint delegate.
				handler = (HttpContext ctx) => context(ctx, requestContextRouteData);
			}

			public override Task ProcessRequestAsync(HttpContext context)
			{
				return handler(context);
			}
		}

		public static void Configure(HttpApplication app, ReportingSettings settings, ReportingConfiguration config)
		{
			// System.Web route URLs may not begin with '/', so a prefix such as "/api" becomes
			// "api", giving routes like "api/reports/{reportId}/info".
			string text = settings.Prefix.TrimStart('/');
			AddRoute(text + "/reports/{reportId}/info", async delegate(HttpContext ctx, RouteData data)
			{
				await WriteResponse(ViewerApi.GetReportInfo(data.Values["reportId"].ToString(), config), ctx.Response);
			});
			AddRoute(text + "/reports/{reportId}/values", async delegate(HttpContext ctx, RouteData data)
			{
				await WriteResponse(ViewerApi.GetParameterValues((string)data.Values["reportId"], config), ctx.Response);
			});
			AddRoute(text + "/reports/{reportId}/render", async delegate(HttpContext ctx, RouteData data)
			{
				string reportId = (string)data.Values["reportId"];
				RenderSettings renderSettings = await ReadJsonBody<RenderSettings>(ctx.Request);
				await WriteResponse(ViewerApi.Render(reportId, renderSettings, config), ctx.Response);
			});
			AddRoute(text + "/reports/{viewId}/progress", async delegate(HttpContext ctx, RouteData data)
			{
				await WriteResponse(ViewerApi.Progress((IViewKey<ViewId>)(string)data.Values["viewId"], config), ctx.Response);
			});
			AddRoute(text + "/reports/{viewId}/cancel", async delegate(HttpContext ctx, RouteData data)
			{
				await WriteResponse(ViewerApi.Cancel((IViewKey<ViewId>)(string)data.Values["viewId"], config), ctx.Response);
			});
			AddRoute(text + "/view/{viewId}/toc", async delegate(HttpContext ctx, RouteData data)
			{
				// A missing header gives null and so false. The check is a plain substring match,
				// so "gzip, deflate" yields true.
				bool acceptDeflate = ctx.Request.Headers["Accept-Encoding"]?.Contains("deflate") ?? false;
				await WriteResponseWithDeflate(ViewerApi.GetToc((IViewKey<ViewId>)(string)data.Values["viewId"], config), ctx.Response, acceptDeflate);
			});
			AddRoute(text + "/view/{viewId}/page/{pageIndex}", async delegate(HttpContext ctx, RouteData data)
			{
				bool acceptDeflate = ctx.Request.Headers["Accept-Encoding"]?.Contains("deflate") ?? false;
				string viewId = (string)data.Values["viewId"];
				// int.Parse throws on a segment that is not an integer, e.g. "abc", before any
				// viewer call. "3" becomes page 3.
				int pageIndex = int.Parse((string)data.Values["pageIndex"]);
				await WriteResponseWithDeflate(ViewerApi.GetPage((IViewKey<ViewId>)viewId, pageIndex, config), ctx.Response, acceptDeflate);
			});
			// This URL has one more segment than the plain page route, so a request matches only
			// one of the two.
			AddRoute(text + "/view/{viewId}/page/{pageIndex}/delayed", async delegate(HttpContext ctx, RouteData data)
			{
				bool acceptDeflate = ctx.Request.Headers["Accept-Encoding"]?.Contains("deflate") ?? false;
				string viewId = (string)data.Values["viewId"];
				int pageIndex = int.Parse((string)data.Values["pageIndex"]);
				await WriteResponseWithDeflate(ViewerApi.RenderedDelayed((IViewKey<ViewId>)viewId, pageIndex, config), ctx.Response, acceptDeflate);
			});
			// The catch-all parameter takes the rest of the path, slashes included, so
			// ".../resource/img/a.png" yields resourceId "img/a.png".
			AddRoute(text + "/view/{viewId}/resource/{*resourceId}", async delegate(HttpContext ctx, RouteData data)
			{
				string viewId = (string)data.Values["viewId"];
				string resourceId = (string)data.Values["resourceId"];
				await WriteResponse(ViewerApi.Resource((IViewKey<ViewId>)viewId, resourceId, config), ctx.Response);
			});
			AddRoute(text + "/reports/{reportId}/export/{exportType}", async delegate(HttpContext ctx, RouteData data)
			{
				string reportId = (string)data.Values["reportId"];
				string ex = (string)data.Values["exportType"];
				// The request body must be JSON for RenderSettings. It is read fully before the
				// export starts.
				RenderSettings renderSettings = await ReadJsonBody<RenderSettings>(ctx.Request);
				await WriteResponse(ViewerApi.ExportReport(reportId, ex, renderSettings, config), ctx.Response);
			});
			AddRoute(text + "/session/{documentId}/renderview", async delegate(HttpContext ctx, RouteData data)
			{
				string documentId = (string)data.Values["documentId"];
				RenderSettings renderSettings = await ReadJsonBody<RenderSettings>(ctx.Request);
				await WriteResponse(ViewerApi.RenderView((IViewKey<DocumentId>)documentId, renderSettings, config), ctx.Response);
			});
			AddRoute(text + "/session/{documentId}/export/{exportType}", async delegate(HttpContext ctx, RouteData data)
			{
				string documentId = (string)data.Values["documentId"];
				string ex = (string)data.Values["exportType"];
				RenderSettings renderSettings = await ReadJsonBody<RenderSettings>(ctx.Request);
				await WriteResponse(ViewerApi.ExportDocument((IViewKey<DocumentId>)documentId, ex, config, renderSettings), ctx.Response);
			});
			AddRoute(text + "/session/{documentId}/close", async delegate(HttpContext ctx, RouteData data)
			{
				await WriteResponse(ViewerApi.ClearSession((IViewKey<DocumentId>)(string)data.Values["documentId"], config), ctx.Response);
			});
			AddRoute(text + "/session/{documentId}/keepalive", async delegate(HttpContext ctx, RouteData data)
			{
				await WriteResponse(ViewerApi.KeepAlive((IViewKey<DocumentId>)(string)data.Values["documentId"], config), ctx.Response);
			});
			AddRoute(text + "/export/{exportId}/{reportId}", async delegate(HttpContext ctx, RouteData data)
			{
				await WriteResponse(ViewerApi.ExportResult((IViewKey<ViewId>)(string)data.Values["exportId"], config), ctx.Response);
			});
			AddRoute(text + "/language", async delegate(HttpContext ctx, RouteData data)
			{
				// The raw Accept-Language header is echoed back unparsed, or null when the request
				// has none.
				await WriteResponse(ViewerResponse.Ok(new global::LanguageValue<string>(ctx.Request.Headers.Get("Accept-Language"))), ctx.Response);
			});
		}

		private static void AddRoute(string routeUri, Func<HttpContext, RouteData, Task> handler)
		{
			// Routes are unnamed and are tried in the order they were added. A second Configure
			// call would add a duplicate set behind the first.
			RouteTable.Routes.Add(new Route(routeUri, new RouteHandler(handler)));
		}

		private static Task WriteResponse(this ViewerResponse response, HttpResponse httpResponse)
		{
			// Same as WriteResponseWithDeflate with compression off. It is used for responses
			// whose clients were not checked for deflate support.
			return response.WriteTo(new ResponseWrapper(httpResponse), false);
		}

		private static Task WriteResponseWithDeflate(this ViewerResponse response, HttpResponse httpResponse, bool acceptDeflate)
		{
			return response.WriteTo(new ResponseWrapper(httpResponse), acceptDeflate);
		}

		private static async Task<T0> ReadJsonBody<T0>(HttpRequest request)
		{
			T0 obj;
			// Disposing the reader also disposes the request input stream, so the body can be read
			// only once per request.
			using (StreamReader streamReader = new StreamReader(request.InputStream))
			{
				// The whole body is buffered into a string first. An empty or malformed body makes
				// JsonSerializer throw JsonException, which propagates out of the endpoint
				// delegate.
				obj = JsonSerializer.Deserialize<T0>(await streamReader.ReadToEndAsync(), JsonOptionsProvider.JsonSerializerOptions);
			}
			return obj;
		}
	}
}
