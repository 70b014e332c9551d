/*
 * Holds one process-wide Autofac container behind static members, so plugin code can resolve
 * services without passing a provider around. Initialise fills a ServiceCollection and hands it to
 * Autofac. The collection holds either the plugin's own services plus a configured SyrelixClient
 * HTTP client, or whatever a test callback registers instead. Every Resolve helper reads the
 * shared _serviceProvider, so Initialise must run before any of them. Calling Initialise again
 * disposes the current container and builds a new one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using Autofac.Core;
using Autofac.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Http.Resilience;
using Valtatia.PcsServicePlugins.Garronor.Config;
using PlantControlSystem.Service.DataContracts;
using Valtatia.PcsServicePlugins.Garronor.Api;
using Polly;
using Valtatia.PcsService.Common;

namespace Valtatia.PcsServicePlugins.Garronor.Services
{
    public class AutofacProvider
    {
        /// <summary>
        /// Null until the first Initialise. Each later call disposes it and replaces it.
        /// </summary>
        private static AutofacServiceProvider _serviceProvider;
        private static bool _isInitialised = false;

        internal static bool IsInitialised { get => _isInitialised; }

        /// <summary>
        /// Returns default, which is null for reference types, when T has no registration.
        /// ResolveRequiredDependency throws instead.
        /// </summary>
        internal static T ResolveDependency<T>()
        {
            return _serviceProvider.GetService<T>();
        }

        internal static T ResolveRequiredDependency<T>()
        {
            return _serviceProvider.GetRequiredService<T>();
        }

        /// <summary>
        /// A key and type pair with no registration yields default rather than an exception.
        /// </summary>
        internal static T ResolveKeyedDependency<T>(object key)
        {
            return _serviceProvider.GetKeyedService<T>(key);
        }
              
        /// <summary>
        /// Returns an empty list when T has no registrations.
        /// </summary>
        internal static List<T> ResolveAllDependencies<T>()
        {
            return _serviceProvider.GetServices<T>().ToList();
        }

        internal static void Initialise(Dictionary<string, string> parameters, IPluginDatabaseService pluginDatabaseService, Action<IServiceCollection> unitTestServices = null)
        {
            // Disposing the old provider also disposes the disposable instances it created, so
            // services resolved from it earlier may already be disposed.
            if (_isInitialised)
            {
                _serviceProvider.Dispose();
                _serviceProvider = null;
                _isInitialised = false;
            }

            // After the reset above this test always passes, so every call rebuilds the container.
            if (!_isInitialised)
            {
                Build(parameters, pluginDatabaseService, unitTestServices);

                _isInitialised = true;
            }
        }

        private static void Build(Dictionary<string, string> parameters, IPluginDatabaseService pluginDatabaseService, Action<IServiceCollection> unitTestServices = null)
        {
            var containerBuilder = new ContainerBuilder(); //Autofac containerBuilder

            RegisterDependencies(containerBuilder, parameters, pluginDatabaseService, unitTestServices);

            var container = containerBuilder.Build(Autofac.Builder.ContainerBuildOptions.None);

            _serviceProvider = new AutofacServiceProvider(container);
        }

        private static void RegisterDependencies(ContainerBuilder containerBuilder, Dictionary<string, string> parameters, IPluginDatabaseService pluginDatabaseService, Action<IServiceCollection> unitTestServices = null)
        {
            var serviceCollection = new ServiceCollection();           //.Net collection

            // A test callback replaces every production registration, so HttpClientConfig is never
            // built in tests and the callback must register everything it needs.
            if (unitTestServices == null)
            {
                var httpClientConfig = new HttpClientConfig(parameters, pluginDatabaseService);

                // A transient service is built anew on each resolve. The three singletons live as
                // long as this container.
                serviceCollection
                .AddTransient<ICustomerSyncService, CustomerSyncService>()
                .AddTransient<IOrderDownloadService, OrderDownloadService>()
                .AddTransient<IOrderUploadService, OrderUploadService>()
                .AddTransient<IModelHandlingService, ModelHandlingService>()
                .AddTransient<IProductSyncService, ProductSyncService>()
                .AddTransient<IPcsProductService, PcsProductService>()
                .AddTransient<ISmsProductService, SmsProductService>()
                .AddTransient<IProductMatchService, ProductMatchService>()
                .AddTransient<ISerialisationService, SerialisationService>()
                .AddTransient<INotificationService, CommonNotificationService>()
                .AddTransient<IOrderImportService, OrderImportService>()
                .AddTransient<ILockOrderService, LockOrderService>()
                .AddSingleton<IJsonService, JsonService>()
                .AddSingleton<IUriBuilderService, UriBuilderService>()
                .AddSingleton<IPcsConfigService, PcsConfigService>();
                
                serviceCollection
                .AddHttpClient<SyrelixClient>(opts =>
                {
                    opts.DefaultRequestHeaders.Add("api-key", httpClientConfig.ApiKey);
                    opts.DefaultRequestHeaders.Add("supplier-id", httpClientConfig.SupplierId);
                    // HttpClient.Timeout bounds the whole send, including any retries made by the
                    // resilience handler, because that handler runs inside the client's pipeline.
                    opts.Timeout = TimeSpan.FromSeconds(httpClientConfig.TimeoutSeconds);
                })
                .AddResilienceHandler("syrelix-pipe", builder =>
                {
                    // Linear backoff lengthens the wait by Delay on each attempt, varied by
                    // jitter. With ResendDelaySeconds = 2 and MaxRetryAttempts = 3, retries come
                    // after about 2, 4 and 6 seconds, so a request is sent at most four times.
                    builder.AddRetry(new HttpRetryStrategyOptions
                    {
                        BackoffType = DelayBackoffType.Linear,
                        MaxRetryAttempts = httpClientConfig.MaxRetryAttempts,
                        UseJitter = true,
                        Delay = TimeSpan.FromSeconds(httpClientConfig.ResendDelaySeconds)
                    });
                });
            }
            else 
            {
                unitTestServices(serviceCollection);
            }
            //Populate the service registry with a mix of .NET services from the .NET serviceCollection, along with your IOC context registrations
            containerBuilder.Populate(serviceCollection);
        }
    }
}
