/*
 * Contract for an asynchronous product-creation call driven by a SyncProductResult and
 * SyncProductsConfig.
 */
using FluentResults;
using System.Threading.Tasks;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public interface ICreateProductsApi
    {
        Task<Result> CreateRemoteProducts(SyncProductResult sprSyncProductResult, SyncProductsConfig taskData);
    }
}
