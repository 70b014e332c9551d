/*
 * Builds and holds one process-wide Autofac dependency container for the OpenText plugin, and
 * hands out resolved services from it. Initialise must run before any Resolve method. It fills a
 * ServiceCollection with the task configuration, the connection strings, EDI metadata read from
 * the SMS database, and a sequence number generator that is already initialised. It then adds
 * either the production services for the current client or a caller-supplied set for tests. The
 * container lives in static fields shared by the single lazy instance.
 */
using Autofac;
using Autofac.Extensions.DependencyInjection;
using Valtatia.Logging;
using Valtatia.PcsServicePlugins.OpenText.Api;
using Valtatia.PcsServicePlugins.OpenText.Config;
using Valtatia.PcsServicePlugins.OpenText.Database.SMS;
using Valtatia.PcsServicePlugins.OpenText.Dto;
using Valtatia.PcsServicePlugins.OpenText.Services.Lantetia;
using Valtatia.PcsServicePlugins.OpenText.Services.Orchestrators;
using Valtatia.PcsService.Common;
using Microsoft.Extensions.DependencyInjection;
using Polly;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using static Valtatia.PcsServicePlugins.OpenText.Config.TaskConfigBase;
using PlantControlSystem.Service.DataContracts;
using System.Text.RegularExpressions;

namespace Valtatia.PcsServicePlugins.OpenText.Services
{
    // Service and Stateful
    internal class AutofacProviderService
    {
        // Lazily created singleton instance
        private static readonly Lazy<AutofacProviderService> _instance =
        new Lazy<AutofacProviderService>(() => new AutofacProviderService());

        // Static field for storing the AutofacServiceProvider
        private static AutofacServiceProvider _serviceProvider;

        /// <summary>
        /// Static, so the flag and the provider are shared through the singleton; IsInitialised
        /// only exposes this flag.
        /// </summary>
        private static bool _isInitialised;
        internal bool IsInitialised => _isInitialised;
        public static AutofacProviderService Instance => _instance.Value;

        // Method to resolve dependencies by type T
        internal T ResolveDependency<T>()
        {
            // Returns null (or default) when T is not registered. If Initialise has not run,
            // _serviceProvider is null and this throws.
            return _serviceProvider.GetService<T>();
        }

        internal T ResolveRequiredDependency<T>()
        {
            // Throws InvalidOperationException instead of returning null when T is not registered.
            return _serviceProvider.GetRequiredService<T>();
        }

        internal T ResolveKeyedDependency<T>(object key)
        {
            return _serviceProvider.GetKeyedService<T>(key);
        }

        internal List<T> ResolveAllDependencies<T>()
        {
            // Every registration of T, in registration order. For example, IResponseSender has
            // three registrations for either configured client, so this returns three senders.
            // ResolveDependency<IResponseSender> returns only the last one registered.
            return _serviceProvider.GetServices<T>().ToList();
        }

        // Private constructor to prevent external instantiation
        private AutofacProviderService() { }

        internal async Task Initialise(Dictionary<string, string> parameters, IPluginDatabaseService pluginDatabaseService, Action<IServiceCollection> unitTestServices = null)
        {
            // A test run that passes replacement services always gets a freshly built container:
            // the previous one is disposed first.
            if (_isInitialised && unitTestServices != null)
            {
                await _serviceProvider.DisposeAsync();
                _serviceProvider = null;
                _isInitialised = false;
            }

            // Without test services, only the first call builds. Later calls return at once and
            // ignore their parameters and database service.
            if (!_isInitialised)
            {
                await Build(parameters, pluginDatabaseService, unitTestServices);
                // The flag is set only after Build completes, so a failed build leaves the service
                // uninitialised and a later call retries.
                _isInitialised = true;
            }
        }

        // Method to initialize and build the ServiceProvider
        private async Task Build(Dictionary<string, string> parameters, IPluginDatabaseService pluginDatabaseService, Action<IServiceCollection> unitTestServices = null)
        {
            var containerBuilder = new ContainerBuilder();
            await RegisterDependencies(containerBuilder, parameters, pluginDatabaseService, unitTestServices);
            _serviceProvider = new AutofacServiceProvider(containerBuilder.Build());
        }

        private async Task RegisterDependencies(ContainerBuilder containerBuilder, Dictionary<string, string> parameters, IPluginDatabaseService pluginDatabaseService, Action<IServiceCollection> unitTestServices = null)
        {
            var services = new ServiceCollection();

            // The config is parsed once here and reused below to choose the client branch, the
            // HTTP credentials and payload logging.
            OpenTextConfig taskConfig = new OpenTextConfig(parameters);

            services.AddSingleton(taskConfig);
            
            // The container gets a ConnectionStrings instance built from the two connection
            // strings, not the IPluginDatabaseService object the caller passed in.
            var pluginDatabaseServiceConnectionStrings = new ConnectionStrings(pluginDatabaseService.PcsConnectionString, pluginDatabaseService.SmsConnectionString);

            services.AddSingleton<IPluginDatabaseService>(pluginDatabaseServiceConnectionStrings);

            // Reads the SMS database while registering, so a database failure here stops the
            // container from being built.
            var ediMetaData = await GetEdiMetaData(pluginDatabaseService);

            services.AddSingleton(ediMetaData);

            var sequenceNumberGenerator = new SequenceNumberGenerator(ediMetaData, pluginDatabaseService, taskConfig);

            // Init is awaited before registration, so every consumer receives a generator that is
            // already initialised.
            await sequenceNumberGenerator.Init();

            services.AddSingleton(sequenceNumberGenerator);
            services.AddTransient<ITypeParserService, TypeParserService>();
            services.AddTransient<INotificationService, CommonNotificationService>();
            services.AddTransient<IPcsConfigService, PcsConfigService>();
            services.AddTransient<IXmlDocumentsService, XmlDocumentsService>();

            // If we are running Unit Tests, provide a set of replacement services
            if(unitTestServices == null)
            {
                services.AddTransient<IAccountingService, AccountingService>();
                services.AddTransient<Services.Interfaces.IDatabaseService, DatabaseService>();
                services.AddTransient<Services.Interfaces.IResponseSender, LantetiaFunctionalAckSender>();
                services.AddTransient<Services.Interfaces.ISharedOrchestratorService, SharedOrchestratorService>();

                // If the client is neither Lantevia nor Fendatix, no OrderConfig, orchestrator,
                // parser or importer is registered.
                if (taskConfig.CurrentClient == Client.Lantevia)
                {
                    var orderConfig = new OrderConfig(parameters, pluginDatabaseService);
                    services.AddSingleton(orderConfig);
                    services.AddTransient<Services.Interfaces.IEdiOrchestrator, LanteviaEdiOrchestrator>();
                    // Keyed registration: resolve it with ResolveKeyedDependency using the key
                    // "Lantetia".
                    services.AddKeyedScoped<Services.Interfaces.IEdiParser, LantetiaEdiParser>("Lantetia");
                    services.AddTransient<Services.Interfaces.IOrderImporter, OrderImporter>();
                    services.AddTransient<Services.Interfaces.IResponseSender, LantetiaPurchaseOrderAckSender>();
                    services.AddTransient<Services.Interfaces.IResponseSender, LantetiaOrderInvoiceSender>();
                }

                if (taskConfig.CurrentClient == Client.Fendatix)
                {
                    var orderConfig = new OrderConfig(parameters, pluginDatabaseService);
                    services.AddSingleton(orderConfig);
                    services.AddTransient<Services.Interfaces.IEdiOrchestrator, FendatixEdiOrchestrator>();
                    services.AddKeyedScoped<Services.Interfaces.IEdiParser, LantetiaEdiParser>("Lantetia");
                    services.AddTransient<Services.Interfaces.IOrderImporter, OrderImporter>();
                    services.AddTransient<Services.Interfaces.IResponseSender, LantetiaPurchaseOrderAckSender>();
                    services.AddTransient<Services.Interfaces.IResponseSender, LantetiaOrderInvoiceSender>();
                }

                // Typed HttpClient for the OpenText API; the user id and password go as default
                // headers on every request.
                var opentextClient = services.AddHttpClient<IOpenTextApiClient, OpenTextApiClient>(opts =>
                {
                    opts.DefaultRequestHeaders.Add("userid", taskConfig.UserId);
                    opts.DefaultRequestHeaders.Add("password", taskConfig.Password);
                });

                if (taskConfig.EnablePayloadLogging)
                {
                    // The handler is registered before it is added to the client pipeline. Because
                    // it is added ahead of the resilience handler, it sits outside the retries.
                    services.AddScoped<LoggingHandler>();
                    opentextClient.AddHttpMessageHandler<LoggingHandler>();
                }

                opentextClient.AddResilienceHandler("open-text-api-pipe", builder =>
                {
                    // Up to three retries after the first attempt, with exponential backoff from a
                    // 2 second base, roughly 2s, 4s and 8s before jitter.
                    builder.AddRetry(new Microsoft.Extensions.Http.Resilience.HttpRetryStrategyOptions
                    {
                        // Customize and configure the retry logic.
                        BackoffType = DelayBackoffType.Exponential,
                        MaxRetryAttempts = 3,
                        UseJitter = true,
                        Delay = TimeSpan.FromSeconds(2)
                    });
                });
            }
            else
            {
                // Tests still get a real OrderConfig for every client. The accounting, database,
                // orchestrator and HTTP registrations above are left to the supplied action.
                var orderConfig = new OrderConfig(parameters, pluginDatabaseService);
                services.AddSingleton(orderConfig);
                unitTestServices(services);
            }            
            
            // build the autofac container
            containerBuilder.Populate(services);
        }

        private async Task<EdiMetaData> GetEdiMetaData(IPluginDatabaseService pluginDatabaseService)
        {
            // The using declaration closes this connection when the method returns, after the
            // company lookups are read.
            using var smsDbConnection = new SqlConnection(pluginDatabaseService.SmsConnectionString);
            await smsDbConnection.OpenAsync();

            // Lookups
            var (companiesByEdiAddress, companiesByName, companiesByVendorNo) = await DbSmsCompany.GetCurrentEdiClients(smsDbConnection);

            var databaseService = new DatabaseService(pluginDatabaseService);
            string ediAddress = await databaseService.GetConfigValueAsync("EdiAddress");
            // Spaces are stripped, so "12 345 678 901" becomes "12345678901". A missing value
            // stays null through the null-conditional call.
            var abn = (await databaseService.GetConfigValueAsync("LicensedCompanyABN"))?.Replace(" ", "");
            // Remove newline characters
            ediAddress = Regex.Replace(ediAddress, "\n|\r", string.Empty);
            return new EdiMetaData(ediAddress, abn, companiesByEdiAddress, companiesByName, companiesByVendorNo);
        }

        ~AutofacProviderService()
        {
            try
            {
                // The instance is held by a static Lazy, so this finalizer runs at most once, late
                // in the process lifetime. Errors are logged, not rethrown, so no exception
                // escapes the finalizer thread.
                _serviceProvider?.Dispose();
            }
            catch (Exception ex)
            {
                Log.LogError($"Failed to finalize AutofacProvider", ex);
            }
        }
    }
}
