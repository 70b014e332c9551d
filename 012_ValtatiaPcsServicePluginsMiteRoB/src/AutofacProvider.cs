/*
 * Keeps one process-wide Autofac container behind a static AutofacServiceProvider and resolves
 * services from it. Initialise must run before either resolve method, since both read the static
 * provider directly. A second Initialise call disposes the current container and builds a new one.
 * Building fills a ServiceCollection, either with the fixed default registrations or only through
 * a caller-supplied action, then copies it into an Autofac ContainerBuilder with Populate.
 */
using System;
using Autofac;
using Autofac.Extensions.DependencyInjection;
using Valtatia.BusinessCentral.Api.Extensions;
using Valtatia.PcsService.Common;
using Microsoft.Extensions.DependencyInjection;

namespace Valtatia.PcsServicePlugins.MiteRo.BusinessCentral
{
    internal class AutofacProvider
    {
        /// <summary>
        /// Shared by every caller in the process; only Build sets it and only Initialise clears it.
        /// </summary>
        private static AutofacServiceProvider _serviceProvider;
        private static bool _isInitialised = false;

        internal static bool IsInitialised
        {
            get
            {
                return _isInitialised;
            }
        }

        /// <summary>
        /// GetRequiredService throws when T has no registration, rather than returning null.
        /// </summary>
        internal static T ResolveDependency<T>()
        {
            return _serviceProvider.GetRequiredService<T>();
        }

        /// <summary>
        /// Uses the non-required keyed lookup, so an unregistered key gives default(T) rather than
        /// an exception.
        /// </summary>
        internal static T ResolveKeyedDependency<T>(object key)
        {
            return _serviceProvider.GetKeyedService<T>(key);
        }

        internal static void Initialise(Action<IServiceCollection> spAction = null, bool blnAddPayloadLogging = false)
        {
            // Re-initialising disposes the old container before the replacement is built.
            if (_isInitialised)
            {
                _serviceProvider.Dispose();
                _serviceProvider = null;
                _isInitialised = false;
            }

            if (!_isInitialised)
            {
                var autofacPovider = new AutofacProvider();
                autofacPovider.Build(spAction, blnAddPayloadLogging);
                _isInitialised = true;
            }
        }

        private void Build(Action<IServiceCollection> spAction = null, bool blnAddPayloadLogging = false)
        {
            var containerBuilder = new ContainerBuilder();
            RegisterDependencies(containerBuilder, spAction, blnAddPayloadLogging);
            var container = containerBuilder.Build();
            _serviceProvider = new AutofacServiceProvider(container);
        }

        private void RegisterDependencies(ContainerBuilder containerBuilder, Action<IServiceCollection> spAction = null, bool blnAddPayloadLogging = false)
        {
            var services = new ServiceCollection();
            if (spAction == null)
            {
                services.AddTransient<ISyncService, SyncService>();
                services.AddTransient<ISyncDuplicatesService, SyncDuplicatesService>();
                services.AddTransient<IOverReceiptService, OverReceiptService>();
                services.AddTransient<IProductService, ProductService>();
                services.AddSingleton<INotificationService, CommonNotificationService>();
                services.AddSingleton<IPcsConfigService, PcsConfigService>();
                services.AddBusinessCentralApi(new Valtatia.BusinessCentral.Api.Extensions.BusinessCentralApiOptions { LogPayload = blnAddPayloadLogging, HttpClientMaxRetries = 5, HttpClientRetryDelay = TimeSpan.FromSeconds(10) });
                services.AddBusinessCentralAuthorisation();
            }
            else
            {
                // A non-null action replaces all the default registrations, and
                // blnAddPayloadLogging then has no effect.
                spAction.Invoke(services);
            }

            containerBuilder.Populate(services);
        }
    }
}
