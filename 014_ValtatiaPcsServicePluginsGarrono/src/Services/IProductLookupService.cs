/*
 * Contract for a product lookup, built by LoadAsync for a ProductSearchMethod, which returns the
 * concrete ProductLookupService. Its Lookup properties key products by code and customer code as
 * strings, by barcode and additional barcode as longs, and key expiries by ProductExpiryKey.
 * FindProduct and ExtractBarcode may return null.
 */
using System.Linq;
using System.Threading.Tasks;
using Valtatia.PcsServicePlugins.Syrelix.Database.PCS;
using Valtatia.PcsServicePlugins.Garronor.Enums;
using Valtatia.PcsServicePlugins.Garronor.Lookups;
using PlantControlSystem.Service.DataContracts;

namespace Valtatia.PcsServicePlugins.Garronor.Services;

public interface IProductLookupService
{
    Task<ProductLookupService> LoadAsync(ProductSearchMethod searchMethod, IPluginDatabaseService pluginDatabaseService);
    DbPcsProduct? FindProduct(string productCode, string barcode);
    string? ExtractBarcode(string barcode);
    Lookup<string, DbPcsProduct> ProductByCode { get; }
    Lookup<string, DbPcsProductAdditional> ProductAdditionalByCode { get; }
    Lookup<string, DbPcsProduct> ProductByCustCode { get; }
    Lookup<long, DbPcsProduct> ProductByBarcode { get; }
    Lookup<long, DbPcsProduct> ProductByAdditionalBarcode { get; }
    Lookup<ProductExpiryKey, DbPcsProductExpiry> ProductBestBeforeOffset { get; }
    ProductSearchMethod ProductSearchMethod { get; }
}
