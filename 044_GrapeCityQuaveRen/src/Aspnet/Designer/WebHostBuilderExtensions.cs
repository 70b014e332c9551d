using GrapeCity.QuaveRen.Aspnet.Designer.Utilities;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography;
using Microsoft.Owin;
using Microsoft.Owin.Builder;
using Owin;
using OwinAppBuilder = Owin.IAppBuilder;
using MsAppBuilder = Microsoft.Owin.Builder.AppBuilder;

namespace GrapeCity.QuaveRen.Aspnet.Designer
{
	/// <summary>
	///  Extensions for adding the designer to an OWIN application with DesignerSettings
	/// </summary>
	public static class WebHostBuilderExtensions
	{
		/// <summary>
		///  Applies <see cref="DesignerSettings"/> to <see cref="OwinAppBuilder"/> instance
		/// </summary>
		/// <param name="builder"> The application builder. </param>
		/// <param name="configure"> Optional action that adjusts the settings. </param>
		/// <returns> The same application builder. </returns>
		public static OwinAppBuilder UseDesigner(this OwinAppBuilder builder, Action<DesignerSettings> configure = null)
		{
			// Defaults are set before the callback runs, so the callback can override the prefix
			// and the store.
			var settings = new DesignerSettings() { Prefix = "/api" };

			// The default store is a file store rooted at the process's current directory, top
			// directory only.
			settings.UseFileStore(new System.IO.DirectoryInfo(System.IO.Directory.GetCurrentDirectory()), true);

			configure?.Invoke(settings);

			var config = settings.CreateConfiguration();

			// Registered before the routes so that exceptions from every route reach it.
			builder.Use<Internal.ErrorHandlingMiddleware>();

			Internal.DesignerRoutes.Configure(builder, settings, config);

			return builder;
		}
	}
}
