using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using FluentResults;
using PlantControlSystem.Service.DataContracts;
using Valtatia.PcsService.Common;
using Valtatia.PcsServicePlugins.Syrelix.Config;
using Valtatia.PcsServicePlugins.Syrelix.Contracts.Response;
using Valtatia.PcsServicePlugins.Syrelix.Database.PCS;
using Valtatia.PcsServicePlugins.Syrelix.Database.SMS;
using Valtatia.PcsServicePlugins.Syrelix.Lookups;
using Valtatia.PcsServicePlugins.Syrelix.ProductTemplates;
using Valtatia.SMSOrders.Data;

namespace Valtatia.PcsServicePlugins.Syrelix.Services
{
    // The services the tasks resolve from the container, one interface per implementation.

    public interface IOrderDownloadService
    {
        Task<(Result result, List<(int orderId, SMSOrder smsOrder)> importActions)> DownloadAndProcessOrders(DownloadOrderConfig orderConfig, IPluginDatabaseService pluginDatabaseService);
    }

    public interface IOrderImportService
    {
        Task<(Result, List<(int RouteId, SMSOrder smsOrderImport)>)> ImportOrders(List<OrderResponse> orderResponses, IPluginDatabaseService pluginDatabaseService, DownloadOrderConfig orderConfig);
    }

    public interface IOrderEventualConsistencyService
    {
        Task RemoveWaitingOrders(IPluginDatabaseService pluginDatabaseService, List<OrderResponse> orderResponses, DownloadOrderConfig downloadOrderConfig);

        List<OrderResponse> RemoveInvalidOrders(List<OrderResponse> orderResponses);

        List<OrdersResponseOrderDetail> RemoveInvalidOrderLines(List<OrderResponse> orderResponses);
    }

    public interface IDeliveryService
    {
        Task<Result> CreateDeliveries(DeliveryConfig deliveryConfig, IPluginDatabaseService pluginDatabaseService, List<(int orderId, SMSOrder order)> smsOrders);
    }

    public interface ITruckRunService
    {
        Task<Result> SyncTruckRuns(TruckRunConfig truckRunConfig, IPluginDatabaseService pluginDatabaseService);
    }

    public interface IBinLocationService
    {
        Task<Result> SyncBinLocations(BinLocationConfig binLocationConfig, IPluginDatabaseService pluginDatabaseService);
    }

    public interface ICustomerSyncService
    {
        Task<Result> SyncCustomers(CustomerConfig customerConfig, IPluginDatabaseService pluginDatabaseService);
    }

    public interface IProductSyncService
    {
        Task<Result> SyncProducts(ProductConfig productConfig, IPluginDatabaseService pluginDatabaseService);
    }

    public interface IProductMatchService
    {
        List<ProductMatch> CreateProductMatches(List<ProductResponse> products, ILookup<string, DbPcsProduct> pcsProductsLookupByPlu, ILookup<string, DbPcsProductAdditional> pcsProductAdditionalsLookupByProductCode,
            ILookup<string, DbPcsProductExpiry> pcsProductExpiriesLookupByProductCode, ILookup<string, DbSmsProduct> smsProductsLookupByProductCode);
    }

    public interface IPcsProductService
    {
        DbPcsProduct CreatePcsProduct(ProductMatch match, LowerCaseKeyDictionary<DbPcsProductLocation> locations, ProductConfig productConfig, PcsProductTemplate template, SqlConnection sqlConnection);

        DbPcsProductAdditional CreatePcsProductAdditional(ProductMatch match, PcsProductTemplate template);

        List<DbPcsProductExpiry> CreatePcsExpiries(ProductMatch match, PcsProductTemplate template);

        void UpdatePcsProduct(ProductMatch match, LowerCaseKeyDictionary<DbPcsProductLocation> locations, ProductConfig productConfig, PcsProductTemplate template, DbPcsProduct pcsProduct);

        void UpdatePcsProductAdditional(ProductMatch match, PcsProductTemplate template, DbPcsProductAdditional pcsProductAdditional);

        void UpdatePcsExpiries(ProductMatch match, PcsProductTemplate template, List<DbPcsProductExpiry> expiries);
    }

    public interface ISmsProductService
    {
        DbSmsProduct CreateSmsProduct(ProductMatch match, LowerCaseKeyDictionary<DbSmsProductLocation> locations, ProductConfig productConfig, SmsProductTemplate template);

        void UpdateSmsProduct(ProductMatch match, LowerCaseKeyDictionary<DbSmsProductLocation> locations, ProductConfig productConfig, SmsProductTemplate template, DbSmsProduct smsProduct);
    }

    public interface IUriBuilderService
    {
        Uri GetCustomersUri(CustomerConfig customerConfig);

        Uri GetProductsUri(ProductConfig productsConfig);

        Uri GetOrdersUri(DownloadOrderConfig orderConfig);

        Uri GetPackedOrdersUri(UploadOrderConfig orderConfig);

        Uri GetLockOrderUri(LockOrderConfig orderConfig, int orderId);

        Uri GetBinLocationUri(BinLocationConfig binLocationConfig);

        Uri GetTruckRunUri(TruckRunConfig truckRunConfig);
    }

    public interface IEmailBuilderService
    {
        Task BuildAndSend(string fromAddress, string toAddress, IPluginEmailQueueService emailService, List<string> errorsList, List<string> successList);
    }
}
