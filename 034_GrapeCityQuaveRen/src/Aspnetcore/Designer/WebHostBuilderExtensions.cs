using GrapeCity.QuaveRen.Aspnetcore.Designer.Licensing;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.IO;

namespace GrapeCity.QuaveRen.Aspnetcore.Designer
{
    /// <summary>
    /// Extension methods for API configuration.
    /// </summary>
    public static class WebHostBuilderExtensions
    {
        /// <summary>
        /// Adds response middleware to resolve actual API requests.
        /// Uses the current directory as the file store unless the configuration delegate sets another store.
        /// </summary>
        /// <param name="builder">The <see cref="IApplicationBuilder"/>.</param>
        /// <param name="configure">The <see cref="DesignerSettings"/> delegate. Optional; if not set, default settings are used.</param>
        /// <returns>The <see cref="IApplicationBuilder"/>.</returns>
        public static IApplicationBuilder UseDesigner(this IApplicationBuilder builder, Action<DesignerSettings> configure = null)
        {
            // Defaults are set before the delegate runs, so the delegate can override both the
            // prefix and the store.
            var settings = new DesignerSettings { Prefix = "/api" };
            settings.UseFileStore(new DirectoryInfo(Directory.GetCurrentDirectory()));
            if (configure != null)
            {
                configure(settings);
            }
            // Runs after the delegate so that its settings are captured; it throws if the delegate
            // cleared the store.
            var config = settings.CreateConfiguration();
            // Registered before the endpoints so that their exceptions reach the error middleware.
            builder.UseMiddleware<ErrorHandlingMiddleware>();
            DesignerEndpoints.Configure(builder, settings, config);
            return builder;
        }

        /// <summary>
        /// Endpoint configuration relies on routing services, so this is expected to be called when
        /// services are registered.
        /// </summary>
        public static IServiceCollection AddDesigner(this IServiceCollection services)
        {
            return services.AddRouting();
        }
    }
}
