/*
 * Builds one process-wide Autofac-backed service provider for the Business Central integration
 * plugin and exposes static helpers that resolve services from it. Initialise stores the plugin
 * database service and disposes any provider left from an earlier run. It then creates a throwaway
 * instance whose Build collects registrations in a ServiceCollection, copies them into an Autofac
 * container and stores the resulting provider in the static field. The default registrations
 * depend on the client chosen by the task parameters; a caller-supplied action replaces them. The
 * resolve helpers need Initialise to have run first, because the provider field starts as null.
 */
using Autofac;
using Autofac.Extensions.DependencyInjection;
using AutoMapper;
using Valtatia.BusinessCentral;
using Valtatia.BusinessCentral.Api.Extensions;
using Valtatia.PcsService.Common;
using Microsoft.Extensions.DependencyInjection;
using PlantControlSystem.Service.DataContracts;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    internal class AutofacProvider
    {
        #region Statics

        /// <summary>
        /// Shared by every resolve helper; null until the first Initialise and again if a rebuild
        /// fails after disposal.
        /// </summary>
        static AutofacServiceProvider _serviceProvider = null;

        static IPluginDatabaseService _dbPluginService = null;

        static bool _isInitialised = false;

        internal static bool IsInitialised => _isInitialised;

        /// <summary>
        /// Returns null (default) when T is not registered, while the required variant below throws
        /// InvalidOperationException instead.
        /// </summary>
        internal static T ResolveDependency<T>() => _serviceProvider.GetService<T>();

        internal static T ResolveRequiredDependency<T>() => _serviceProvider.GetRequiredService<T>();

        internal static T ResolveKeyedDependency<T>(object key) => _serviceProvider.GetKeyedService<T>(key);

        internal static void Initialise(Dictionary<string, string> parameters, IPluginDatabaseService dbPluginService, Action<IServiceCollection> spAction = null)
        {
            _dbPluginService = dbPluginService; //We need this for the dependency registrations which follow.

            // Disposing the old provider also disposes its Autofac container and the singletons it
            // created, so instances resolved in a previous run should not be used afterwards.
            if (_isInitialised) //In case it got initialised by a previous run
            {
                _serviceProvider.Dispose();
                _serviceProvider = null;
                _isInitialised = false;
            }
            // Always true here because the block above resets the flag, so every Initialise call
            // builds a fresh container.
            if (!_isInitialised)
            {
                // Build is an instance method but only writes the static provider field; the
                // instance itself is discarded.
                AutofacProvider x = new AutofacProvider();
                x.Build(parameters, spAction);
                // Set only after Build returns, so if registration or container building throws,
                // the flag stays false.
                _isInitialised = true;
            }
        }

        #endregion

        #region Constructors

        public AutofacProvider()
        {
        }

        #endregion

        #region Methods

        void Build(Dictionary<string, string> parameters, Action<IServiceCollection> spAction = null)
        {
            // All registrations are added before Build, because an Autofac container cannot take
            // new registrations once built.
            ContainerBuilder containerBuilder = new ContainerBuilder();

            RegisterDependencies(containerBuilder, parameters, spAction);

            IContainer container = containerBuilder.Build();

            _serviceProvider = new AutofacServiceProvider(container);
        }

        void RegisterDependencies(ContainerBuilder containerBuilder, Dictionary<string, string> parameters, Action<IServiceCollection> spAction = null)
        {
            // Registrations go into a Microsoft ServiceCollection first so its extension methods
            // can be used, then Populate copies them into Autofac.
            ServiceCollection sc = new ServiceCollection();

            // Added even when spAction is supplied; Assembly.Load throws if the named assembly
            // cannot be found.
            sc.AddAutoMapper(a => { a.AddMaps(Assembly.Load("Valtatia.PcsServicePlugins.BusinessCentralIntegration.General")); });

            // Parsed even when spAction is supplied, although its values are only read on the
            // default path.
            var taskConfig = new TaskConfigBase(parameters);

            // With a caller action, none of the defaults below are added, so that action must
            // register everything the plugin later resolves.
            if (spAction == null)
            {
                // DraraTo gets only customer, supplier, product, purchase and sales invoice APIs;
                // if the client is neither DraraTo nor Renvaria, only the shared services after
                // both branches are registered.
                if (taskConfig.CurrentClient == TaskConfigBase.Client.DraraTo)
                {
                    sc.AddTransient<ICustomersApi, GetCustomersApi<DraraToCustomersResponse, ICustomersResponse<DraraToCustomerResponse>>>();
                    sc.AddTransient<IGetSuppliersApi, GetSuppliersApi<DraraToSuppliersResponse, ISuppliersResponse<DraraToSupplierResponse>>>();
                    sc.AddTransient<IGetProductsApi, GetProductsApi<DraraToProductsResponse, IProductResponse<DraraToProductResponse>>>();
                    sc.AddTransient<IPatchProductsApi, PatchProductsApi<DraraToPatchProductRequest>>();
                    sc.AddTransient<ICreateProductsApi, CreateProductsApi<DraraToCreateProductRequest>>();
                    sc.AddTransient<ICreatePurchaseOrdersApi, CreatePurchaseOrdersApi<DraraToPurchaseInvoiceResponse, DraraToCreatePurchaseInvoiceRequest>>();
                    sc.AddTransient<ICreatePurchaseOrderLinesApi, CreatePurchaseOrderLinesApi<DraraToPurchaseInvoiceLineResponse, DraraToCreatePurchaseInvoiceLineRequest>>();
                    sc.AddTransient<ISalesInvoicesApi, CreateSalesInvoicesApi<DraraToSalesInvoiceResponse, DraraToCreateSalesInvoiceRequest>>();
                    sc.AddTransient<ISalesInvoiceLinesApi, CreateSalesInvoiceLinesApi<DraraToSalesInvoiceLineResponse, DraraToCreateSalesInvoiceLineRequest>>();
                    sc.AddTransient<ISyncService, SyncService>();
                }
                else if (taskConfig.CurrentClient == TaskConfigBase.Client.Renvaria)
                {
                    // Renvaria binds the same generic API classes to its own types and adds sales
                    // order and sales credit APIs plus their sync services.
                    sc.AddTransient<ICustomersApi, GetCustomersApi<RenvariaCustomersResponse, ICustomersResponse<RenvariaCustomerResponse>>>();
                    sc.AddTransient<IGetSuppliersApi, GetSuppliersApi<RenvariaSuppliersResponse, ISuppliersResponse<RenvariaSupplierResponse>>>();
                    sc.AddTransient<IGetProductsApi, GetProductsApi<RenvariaProductsResponse, IProductResponse<RenvariaProductResponse>>>();
                    sc.AddTransient<IPatchProductsApi, PatchProductsApi<RenvariaPatchProductRequest>>();
                    sc.AddTransient<ICreateProductsApi, CreateProductsApi<RenvariaCreateProductRequest>>();
                    sc.AddTransient<ICreatePurchaseOrdersApi, CreatePurchaseOrdersApi<RenvariaPurchaseInvoiceResponse, RenvariaCreatePurchaseInvoiceRequest>>();
                    sc.AddTransient<ICreatePurchaseOrderLinesApi, CreatePurchaseOrderLinesApi<RenvariaPurchaseInvoiceLineResponse, RenvariaCreatePurchaseInvoiceLineRequest>>();
                    sc.AddTransient<ISalesInvoicesApi, CreateSalesInvoicesApi<RenvariaSalesInvoiceResponse, RenvariaCreateSalesInvoiceRequest>>();
                    sc.AddTransient<ISalesInvoiceLinesApi, CreateSalesInvoiceLinesApi<RenvariaSalesInvoiceLineResponse, RenvariaCreateSalesInvoiceLineRequest>>();
                    sc.AddTransient<IGetSalesOrdersApi, GetSalesOrdersApi<RenvariaSalesOrdersResponse, ISalesOrdersResponse<RenvariaSalesOrderResponse>>>();
                    sc.AddTransient<IGetSalesOrderLinesApi, GetSalesOrderLinesApi<RenvariaSalesOrderLinesResponse, ISalesOrderLinesResponse<RenvariaSalesOrderLineResponse>>>();
                    sc.AddTransient<ICreateSalesCreditsApi, CreateSalesCreditsApi<RenvariaSalesCreditResponse, RenvariaCreateSalesCreditRequest>>();
                    sc.AddTransient<ICreateSalesCreditLinesApi, CreateSalesCreditLinesApi<RenvariaSalesCreditLineResponse, RenvariaCreateSalesCreditLineRequest>>();
                    // These registrations are transient, so each interface resolves to its own
                    // RenvariaSyncService instance around the shared SyncService.
                    sc.AddTransient<ISyncService, SyncService>();
                    sc.AddTransient<ISalesOrdersSyncService, RenvariaSyncService>();
                    sc.AddTransient<ISalesCreditSyncService, RenvariaSyncService>();
                }

                // Shared by both clients and also registered for any other client value.
                sc.AddTransient<Valtatia.PcsService.Common.INotificationService, BusinessCentralNotificationService>();
                sc.AddTransient<IJsonService, JsonService>();
                // Singletons live as long as the container, so they are recreated on each
                // Initialise.
                sc.AddSingleton<Valtatia.BusinessCentral.IPcsConfigService, Valtatia.BusinessCentral.PcsConfigService>();
                sc.AddSingleton<IUriBuilderService, UriBuilderService>();
                sc.AddBusinessCentralAuthorisation();
                // Retry count and delay are fixed here; with 5 retries 10 seconds apart, a failing
                // call can wait about 50 seconds before giving up.
                sc.AddBusinessCentralApi(new BusinessCentralApiOptions()
                {
                    LogPayload = taskConfig.EnablePayloadLogging,
                    HttpClientMaxRetries = 5,
                    HttpClientRetryDelay = TimeSpan.FromSeconds(10)
                });
            }
            else
            {
                // The caller fills the same collection, so its registrations replace every default
                // except AutoMapper.
                spAction(sc);
            }

            // Populate must run before containerBuilder.Build in Build, or none of these
            // registrations reach the container.
            containerBuilder.Populate(sc);
        }

        #endregion
    }
}
