using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Autofac;
using Autofac.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Http.Resilience;
using Polly;
using PlantControlSystem.Service.DataContracts;
using Valtatia.PcsService.Common;
using Valtatia.PcsServicePlugins.Syrelix.Api;
using Valtatia.PcsServicePlugins.Syrelix.Config;
using Valtatia.PcsServicePlugins.Syrelix.Services.FunctionServices;
using Valtatia.PcsServicePlugins.Syrelix.Services.FunctionServices.Garronor;
using Valtatia.PcsServicePlugins.Syrelix.Services.FunctionServices.IxmeTo;
using Valtatia.PcsServicePlugins.Syrelix.Services.FunctionServices.Renrafen;

namespace Valtatia.PcsServicePlugins.Syrelix.Services
{
    /// <summary>
    /// The container the SyreLix tasks share: built once from the parameters of the first task
    /// that runs, and again whenever a task brings test registrations (they are added last, so
    /// they win).
    /// </summary>
    internal class AutofacProviderService
    {
        private static readonly Lazy<AutofacProviderService> _instance = new Lazy<AutofacProviderService>(() => new AutofacProviderService());

        private static AutofacServiceProvider _serviceProvider;

        private static bool _isInitialised;

        internal bool IsInitialised => _isInitialised;

        public static AutofacProviderService Instance => _instance.Value;

        private AutofacProviderService() { }

        internal T ResolveRequiredDependency<T>() => _serviceProvider.GetRequiredService<T>();

        internal async Task Initialise(Dictionary<string, string> parameters, IPluginDatabaseService pluginDatabaseService, Action<IServiceCollection> unitTestServices = null)
        {
            if (_isInitialised)
            {
                await _serviceProvider.DisposeAsync();
                _serviceProvider = null;
                _isInitialised = false;
            }

            var services = new ServiceCollection();
            RegisterDependencies(services, parameters);
            unitTestServices?.Invoke(services);

            var containerBuilder = new ContainerBuilder();
            containerBuilder.Populate(services);
            _serviceProvider = new AutofacServiceProvider(containerBuilder.Build());
            _isInitialised = true;
        }

        private static void RegisterDependencies(IServiceCollection services, Dictionary<string, string> parameters)
        {
            var httpClientConfig = new HttpClientConfig(parameters);

            services
                .AddTransient<INotificationService, CommonNotificationService>()
                .AddSingleton<IPcsConfigService, PcsConfigService>()
                .AddSingleton<IJsonService, JsonService>()
                .AddSingleton<IUriBuilderService, UriBuilderService>()
                .AddTransient<IOrderDownloadService, OrderDownloadService>()
                .AddTransient<IOrderImportService, OrderImportService>()
                .AddTransient<IOrderEventualConsistencyService, OrderEventualConsistencyService>()
                .AddTransient<ILockOrderService, LockOrderService>()
                .AddTransient<IDeliveryService, DeliveryService>()
                .AddTransient<ITruckRunService, TruckRunService>()
                .AddTransient<IBinLocationService, BinLocationService>()
                .AddTransient<ICustomerSyncService, CustomerSyncService>()
                .AddTransient<IProductSyncService, ProductSyncService>()
                .AddTransient<IProductMatchService, ProductMatchService>()
                .AddTransient<IPcsProductService, PcsProductService>()
                .AddTransient<ISmsProductService, SmsProductService>()
                .AddTransient<IEmailBuilderService, EmailBuilderService>();

            // What differs per client: the order list query and which orders and customers are taken.
            switch (httpClientConfig.CurrentClient)
            {
                case TaskConfigBase.Client.Garronor:
                    services.AddSingleton<IFunctionsService, GarronorFunctionsService>();
                    break;
                case TaskConfigBase.Client.IxmeTo:
                    services.AddSingleton<IFunctionsService, IxmeToFunctionsService>();
                    break;
                default:
                    services.AddSingleton<IFunctionsService, RenrafenFunctionsService>();
                    break;
            }

            // Every call carries the API key and supplier id; failed calls are tried again with a
            // linear back-off.
            var syrelixClient = services.AddHttpClient<ISyrelixClient, SyrelixClient>(client =>
            {
                client.DefaultRequestHeaders.Add("api-key", httpClientConfig.ApiKey);
                client.DefaultRequestHeaders.Add("supplier-id", httpClientConfig.SupplierId);
                client.Timeout = TimeSpan.FromSeconds(httpClientConfig.TimeoutSeconds);
            });

            if (httpClientConfig.EnablePayloadLogging)
            {
                services.AddTransient<LoggingHandler>();
                syrelixClient.AddHttpMessageHandler<LoggingHandler>();
            }

            syrelixClient.AddResilienceHandler("syrelix-pipe", builder =>
            {
                builder.AddRetry(new HttpRetryStrategyOptions
                {
                    BackoffType = DelayBackoffType.Linear,
                    MaxRetryAttempts = httpClientConfig.MaxRetryAttempts,
                    UseJitter = true,
                    Delay = TimeSpan.FromSeconds(httpClientConfig.ResendDelaySeconds)
                });
            });
        }
    }
}
