using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading.Tasks;
using FluentResults;
using Valtatia.PcsServicePlugins.Syrelix.Config;
using Valtatia.PcsServicePlugins.Syrelix.Contracts.Request;
using Valtatia.PcsServicePlugins.Syrelix.Contracts.Response;
using Valtatia.PcsServicePlugins.Syrelix.Database.SMS;

namespace Valtatia.PcsServicePlugins.Syrelix.Api
{
    /// <summary>
    /// The SyreLix web API calls (SyrelixClient).
    /// </summary>
    public interface ISyrelixClient
    {
        Task<Result> UpdateOrders(List<CreateSalesOrderRequest> salesOrderRequests, UploadOrderConfig orderConfig, SqlConnection sqlConnection);

        Task<(List<OrdersResponse> responses, List<Result> errors)> DownloadOrders(DownloadOrderConfig orderConfig);

        Task<Result> LockOrders(LockOrderConfig orderConfig, List<DbSmsOrders> orders, SqlConnection sqlConnection);

        Task<(List<ProductsResponse> productResponses, List<Result> errors)> DownloadProducts(ProductConfig productConfig);

        Task<(List<CustomersResponse> customersResponse, List<Result> errorResponses)> DownloadCustomers(CustomerConfig customerConfig);

        Task<Result<BinsLocationResponse>> DownloadBinLocations(BinLocationConfig binLocationConfig);

        Task<Result<TruckRunsResponse>> DownloadTruckRuns(TruckRunConfig truckRunConfig);
    }
}
