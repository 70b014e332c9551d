/*
 * Makes one service provider reachable from every OWIN request and resolves services from it.
 * UseServices registers middleware that stores the provider in the request environment under a
 * private key. The same middleware also stores an adapter under DependencyInjection.ServicesKey,
 * so code expecting System.IServiceProvider reaches the same services. GetService and
 * LookupService read the provider back from the context, using NullServiceProvider.Instance when
 * none was stored. GetService throws when the lookup returns null, while LookupService passes the
 * null on. UseServices must be registered before any middleware that resolves services.
 */
using System;
using System.Reflection;
using QuaveRen.Server.Servicing;
using Microsoft.Owin;
using Owin;
using Owin.Routing;
using IServiceProvider = QuaveRen.Server.Servicing.IServiceProvider;

namespace QuaveRen.Server.RestApi.Handlers
{
    internal static class RestServices
    {
        private const string KeyServices = "app.ars.services";

        internal static IAppBuilder UseServices(this IAppBuilder app,
            IServiceProvider serviceProvider)
        {
            if (app == null)
                throw new ArgumentNullException(nameof(app));
            if (serviceProvider == null )
                throw new ArgumentNullException(nameof(serviceProvider));

            return app.Use(async (ctx, next) =>
                           {
                               // set our serviceProvider in this request context
                               ctx.Set(KeyServices, serviceProvider);

                               // Each request gets a new adapter wrapping the same provider
                               // instance.
                               ctx.Set(DependencyInjection.ServicesKey, new ServiceProviderAdapter(serviceProvider));

                               // Continue on now...
                               await next();
                           });
        }

        public static T GetService<T>(this IOwinContext context) where T : class
        {
            var serviceProvider = context.Get<IServiceProvider>(KeyServices) ?? NullServiceProvider.Instance;
            var service = serviceProvider.Get<T>();
            if (service == null)
            {
                // The message names the requested type by its short name only, for example
                // "ReportStore" rather than its namespace-qualified name.
                throw new InvalidOperationException(string.Format(Resources.SR.NoServiceAvailable, typeof(T).Name));
            }

            return service;
        }

        public static T LookupService<T>(this IOwinContext context) where T : class
        {
            var serviceProvider = context.Get<IServiceProvider>(KeyServices) ?? NullServiceProvider.Instance;
            return serviceProvider.Get<T>();
        }

        /// <summary>Simple adapter to shim our service provider to MS API.</summary>
        private class ServiceProviderAdapter : System.IServiceProvider
        {
            /// <summary>
            /// Looked up once per process and kept as an open generic method; each GetService call
            /// closes it over the requested type.
            /// </summary>
            private static readonly MethodInfo _getMethodInfo = typeof (IServiceProvider).GetMethod("Get");

            private readonly IServiceProvider _provider;

            public ServiceProviderAdapter(IServiceProvider provider)
            {
                _provider = provider;
            }

            public object GetService(Type serviceType)
            {
                // For serviceType ReportStore this invokes _provider.Get<ReportStore>() with no
                // arguments and returns its result as object.
                return _getMethodInfo.MakeGenericMethod(serviceType).Invoke(_provider, null);
            }
        }
    }
}
