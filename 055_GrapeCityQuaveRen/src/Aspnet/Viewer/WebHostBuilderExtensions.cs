using System;
using Microsoft.Owin;
using Owin;
using GrapeCity.QuaveRen.Aspnetcore.Viewer;
using GrapeCity.QuaveRen.Web.Viewer.Endpoints;
using GrapeCity.QuaveRen.Aspnet.Viewer.Owin;

namespace GrapeCity.QuaveRen.Aspnet.Viewer
{
	/// <summary>
	/// Extension methods to integrate QuaveRen API middleware into pipeline of <see cref="IAppBuilder">OWIN builder</see>.
	/// </summary>
	public static class WebHostBuilderExtensions
	{
		/// <summary>
		/// Adds the Actieve Reports API middleware layer to the <see cref="IAppBuilder">OWIN application</see> .
		/// </summary>
		/// <param name="builder">Instance of OWIN <see cref="IAppBuilder" />.</param>
		/// <param name="configure">Used to configure reporting middleware. </param>
		/// <returns>A reference to the <paramref name="builder">The <see cref="IAppBuilder" />.</paramref>.</returns>
		public static IAppBuilder UseReporting(this IAppBuilder builder, Action<ReportingSettings> configure = null)
		{
			var settings = ReportingSettings.CreateDefault();
			// Caller settings are applied to the defaults before the configuration is built, so
			// overrides reach the middleware; a null delegate keeps the defaults unchanged.
			configure?.Invoke(settings);
			// Configuration is derived from the settings only after the caller's changes, so this
			// must stay after the delegate call.
			ViewerContext configuration = settings.CreateConfiguration(new RenderTaskManager(), false);
			OwinViewerBridge.Configure(builder, settings, configuration);
			// Returns the same builder so further calls can be chained.
			return builder;
		}
	}
}
