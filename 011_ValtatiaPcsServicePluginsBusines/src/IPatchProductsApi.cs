/*
 * Contract for an asynchronous product-update call driven by a SyncProductResult and
 * SyncProductsConfig.
 */
using FluentResults;
using System.Threading.Tasks;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public interface IPatchProductsApi
    {
        Task<Result> PatchRemoteProducts(SyncProductResult sprSyncProductResult, SyncProductsConfig taskData);
    }
}
