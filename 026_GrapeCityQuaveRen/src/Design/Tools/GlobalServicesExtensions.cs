using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Configuration;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Design.Tools
{
    /// <summary>
    /// Extension methods that make sure configuration services are present in GlobalServices,
    /// creating and registering them on first use.
    /// </summary>
    public static class GlobalServicesExtensions
    {
        /// <summary>
        /// Ensure that service <see cref="IConfigurationManager"/> is registered in GlobalService.ServicesContainer  
        /// </summary>
        /// <param name="services">Instanse of GlobalService</param>
        /// <param name="configProvider">Object for basic configuration management in host. If null, the one registered in services
        /// with <see cref="IConfigurationProvider"/> service key is used. Not used if <see cref="IConfigurationManager"/> is already registered.</param>
        /// <returns>Instance of <see cref="IConfigurationManager"/> in service container or null if unsuccessfull </returns>
        public static IConfigurationManager EnsureConfigurationManager(this GlobalServices services, GrapeCity.QuaveRen.Configuration.IConfigurationProvider configProvider = null)
        {
            // An already registered manager is returned as is, and configProvider is then ignored.
            var ret = 
                services.GetService(typeof(IConfigurationManager)) as IConfigurationManager;
            if (ret == null)
            {
                // An explicit configProvider takes precedence over the one registered in services.
                var obj = configProvider ??
                    services.GetService(typeof(GrapeCity.QuaveRen.Configuration.IConfigurationProvider))
                    as GrapeCity.QuaveRen.Configuration.IConfigurationProvider;
                // With no provider from either source, nothing is registered and null is returned,
                // so callers must check the result.
                if (obj != null)
                {
                    ReportingConfiguration sysCon = new ReportingConfiguration(obj);
                    ret = new DesignReportingConfiguration(sysCon, obj);
                    // Registering the manager lets later calls find it at the first lookup and
                    // reuse the same instance.
                    services.AddService(typeof(IConfigurationManager), ret);
                }
            }
            return ret;
        }

        /// <summary>
        /// Ensure that service <see cref="DdrDesigner.Designers.IDesignConfiguration"/> is registered in GlobalService.ServicesContainer  
        /// </summary>
        /// <param name="services">Instanse of GlobalService</param>
        /// <param name="configProvider">Object for basic configuration management in host</param>
        /// <returns>Instance of <see cref="DdrDesigner.Designers.IDesignConfiguration"/> in service container or null if unsuccessfull </returns> 
        public static IDesignConfiguration EnsureDesignConfiguration(this GlobalServices services, GrapeCity.QuaveRen.Configuration.IConfigurationProvider configProvider = null)
        {
            var conf =
                EnsureConfigurationManager(services, configProvider);
            if (conf == null)
                return null;
            // A manager that already implements IDesignConfiguration serves both roles, and no
            // second service is added.
            var dc = conf as IDesignConfiguration;
            if(dc != null)
                return dc;
            // Otherwise a design configuration wraps the manager and is registered under its own
            // key; configProvider may still be null here.
            DesignReportingConfiguration newDc = new DesignReportingConfiguration(conf, configProvider);
            services.AddService(typeof(IDesignConfiguration), newDc);
            return newDc;
        }
    }
}
