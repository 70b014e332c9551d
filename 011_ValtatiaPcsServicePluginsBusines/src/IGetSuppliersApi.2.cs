/*
 * Contract for an asynchronous supplier fetch that returns a list of DbPcsSupplier inside a
 * Result.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using FluentResults;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public interface IGetSuppliersApi
    {
        Task<Result<List<DbPcsSupplier>>> GetSuppliers(SupplierDownloadConfig taskData);
    }
}
