#region Using Directives

using System;
using System.Globalization;
using System.Reflection;
using QuaveRen.Server.RestApi.Resources;
using QuaveRen.Server.Servicing;
using Microsoft.Owin;
using Owin;
using Owin.Routing;
using IServiceProvider = QuaveRen.Server.Servicing.IServiceProvider;

#endregion

namespace QuaveRen.Server.RestApi.Handlers
{
    /// <summary>
    /// Provides methods for registering an abstract service in rest service.
    /// </summary>
    internal static class RestServices
    {
        #region Constants

        private const string KeyServices = "app.ars.services";

        #endregion

        #region Extension Methods

        /// <summary>
        /// Registers an abstract service in rest echo application.
        /// </summary>
        /// <param name="app">The object of rest echo application.</param>
        /// <param name="serviceProvider">The abstract service which will be registered in application.</param>
        /// <returns>The object of rest echo application.</returns>
        internal static IAppBuilder UseServices(this IAppBuilder app, IServiceProvider serviceProvider)
        {
            // Both arguments are checked once, when the pipeline is built, rather than on each
            // request.
            if (app == null)
            {
                throw new ArgumentNullException("app");
            }

            if (serviceProvider == null)
            {
                throw new ArgumentNullException("serviceProvider");
            }

            // The middleware runs on every request and puts the one provider instance into each
            // context. Any component that reads services must come after it in the pipeline.
            return app.Use((ctx, next) =>
                           {
                               ctx.Set(KeyServices, serviceProvider);
                               // The same provider is also exposed as System.IServiceProvider
                               // under DependencyInjection.ServicesKey, so code that resolves by
                               // runtime Type sees the same services.
                               ctx.Set(DependencyInjection.ServicesKey, new ServiceProviderAdapter(serviceProvider));

                               return next();
                           });
        }

        /// <summary>
        /// Returns the service of the specified type. If the service is not available, it throws <see cref="InvalidOperationException"/>.
        /// </summary>
        /// <typeparam name="T">The type of service.</typeparam>
        /// <param name="context">The context of <see cref="IOwinContext"/>.</param>
        /// <returns>The object of specified type.</returns>
        public static T GetService<T>(this IOwinContext context) where T : class
        {
            // If UseServices never ran for this request, this falls back to NullServiceProvider
            // instead of calling Get on null.
            var serviceProvider = context.Get<IServiceProvider>(KeyServices) ??
                                  NullServiceProvider.Instance;

            T service = serviceProvider.Get<T>();

            if (service == null)
            {
                throw new InvalidOperationException(
                    string.Format(CultureInfo.InvariantCulture,
                                  SR.NoServiceAvailable,
                                  typeof(T).Name));
            }

            return service;
        }

        /// <summary>
        /// Returns the service of the specified type.If the service is not available, it returns <c>null</c>.
        /// </summary>
        /// <typeparam name="T">The type of service.</typeparam>
        /// <param name="context">The context of <see cref="IOwinContext"/>.</param>
        /// <returns>The object of specified type.</returns>
        public static T LookupService<T>(this IOwinContext context) where T : class
        {
            var serviceProvider = context.Get<IServiceProvider>(KeyServices) ??
                                  NullServiceProvider.Instance;

            return serviceProvider.Get<T>();
        }

        #endregion

        #region Nested Types

        private class ServiceProviderAdapter : System.IServiceProvider
        {
            /// <summary>
            /// The generic Get&lt;T&gt; is looked up once. A generic instance is then built on
            /// every call, because the System interface only passes a runtime Type.
            /// </summary>
            private static readonly MethodInfo _getMethodInfo = typeof(IServiceProvider).GetMethod("Get");

            private readonly IServiceProvider _provider;

            public ServiceProviderAdapter(IServiceProvider provider)
            {
                _provider = provider;
            }

            public object GetService(Type serviceType)
            {
                var getGenericMethod = _getMethodInfo.MakeGenericMethod(serviceType);

                // Exceptions thrown inside Get arrive wrapped in TargetInvocationException.
                return getGenericMethod.Invoke(_provider, null);
            }
        }

        #endregion
    }
}
