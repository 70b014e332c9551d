/*
 * Adds the reporting viewer to an ASP.NET Core app: AddReporting registers routing services, and
 * UseReporting builds settings and a configuration, then hands both to ViewerEndpoints.Configure.
 * The private adapters wrap ASP.NET Core's HttpResponse and header dictionary as IHttpResponse and
 * IHeaderCollection. ParameterValuesHandler takes reportId from the route and a
 * ParameterValuesQuery from the body, then writes the result of
 * ReportEndpoints.ReportParameterValues using its config field.
 */
using GrapeCity.QuaveRen.Aspnetcore.Viewer.Endpoints;
using GrapeCity.QuaveRen.Web.Viewer;
using GrapeCity.QuaveRen.Web.Viewer.Endpoints;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Threading.Tasks;

namespace GrapeCity.QuaveRen.Aspnetcore.Viewer
{
	/// <summary>
	/// Contains set of methods for <see cref="IApplicationBuilder"/> and <see cref="IServiceCollection"/>.
	/// </summary>
	public static class WebHostBuilderExtensions
	{
		/// <summary>
		/// Adds necessary services to <see cref="IServiceCollection"/>.
		/// </summary>
		public static IServiceCollection AddReporting(this IServiceCollection services)
		{
			// Only routing is registered here; the handlers later read route values such as
			// reportId through it.
			return services.AddRouting();
		}

		/// <summary>
		/// Binds services to appropriate routes.
		/// </summary>
		/// <param name="builder">Application to configure.</param>
		/// <param name="configure">Deployment chosen properties.</param>
		/// <returns>The configured application.</returns>
		public static IApplicationBuilder UseReporting(this IApplicationBuilder builder, Action<ReportingSettings> configure = null)
		{
			// Defaults are created first so that a null configure still yields complete settings.
			var settings = ReportingSettings.CreateDefault();
			configure?.Invoke(settings);
			// The configuration is built after the callback so that it reflects the caller's
			// changes, and each call gets its own RenderTaskManager.
			var configuration = settings.CreateConfiguration(new RenderTaskManager(), false);
			ViewerEndpoints.Configure(builder, settings, configuration);
			return builder;
		}
	}
}

namespace GrapeCity.QuaveRen.Aspnetcore.Viewer.Endpoints
{
	internal static partial class ViewerEndpoints
	{
		private class HttpResponseAdapter : IHttpResponse
		{
			private readonly HttpResponse httpResponse;

			private IHeaderCollection responseHeaders;

			public HttpResponseAdapter(HttpResponse httpResponse)
			{
				this.httpResponse = httpResponse;
			}

			public int StatusCode
			{
				get { return httpResponse.StatusCode; }
				set { httpResponse.StatusCode = value; }
			}

			public string ContentType
			{
				get { return httpResponse.ContentType; }
				set { httpResponse.ContentType = value; }
			}

			public System.IO.Stream Body => httpResponse.Body;

			public Task WriteAsync(string serializeObject)
			{
				return httpResponse.WriteAsync(serializeObject);
			}

			public IHeaderCollection Headers
			{
				get
				{
					// The header adapter is created on first access and cached, so later reads
					// return the same wrapper.
					if (responseHeaders == null)
					{
						responseHeaders = new HeaderDictionaryAdapter(httpResponse.Headers);
					}

					return responseHeaders;
				}
			}
		}

		private class HeaderDictionaryAdapter : IHeaderCollection
		{
			private readonly IHeaderDictionary httpResponseHeaders;

			public HeaderDictionaryAdapter(IHeaderDictionary httpResponseHeaders)
			{
				this.httpResponseHeaders = httpResponseHeaders;
			}

			public string this[string key]
			{
				get { return httpResponseHeaders[key]; }
				set { httpResponseHeaders[key] = value; }
			}

			/// <summary>
			/// The values go through IHeaderDictionary.Add, which throws if the header name is
			/// already present.
			/// </summary>
			public void Add(string contentDisposition, string[] strings)
			{
				httpResponseHeaders.Add(contentDisposition, strings);
			}
		}

		private sealed partial class ParameterValuesHandler
		{
			/// <summary>
			/// This must be assigned before ParameterValues runs, because it is passed on unchanged
			/// to ReportParameterValues.
			/// </summary>
			internal ViewerContext config;

			internal async Task ParameterValues(HttpContext context)
			{
				// The cast gives null if the route has no reportId value.
				var reportId = (string)context.GetRouteValue("reportId");
				var query = await ReadBodyAsync<ReportEndpoints.ParameterValuesQuery>(context.Request);
				await WriteToResponse(ReportEndpoints.ReportParameterValues(reportId, query, config), context.Response);
			}
		}
	}
}
