/*
 * Contract for fetching suppliers for a download config, wrapped in a FluentResults result.
 */
using FluentResults;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General;

public interface IGetSuppliersApi
{
    Task<Result<List<DbPcsSupplier>>> GetSuppliers(SupplierDownloadConfig taskData);
}
