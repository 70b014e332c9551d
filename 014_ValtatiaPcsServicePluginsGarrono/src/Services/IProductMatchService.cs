/*
 * Contract for pairing API products with local data. CreateProductMatches takes the response
 * products and four prebuilt lookups: PCS products by barcode, additionals and expiries by product
 * code, and SMS products by product code. It returns a list of ProductMatch.
 */
using System.Collections.Generic;
using System.Linq;
using Valtatia.PcsServicePlugins.Garronor.Contracts.Response;
using Valtatia.PcsServicePlugins.Syrelix.Database.PCS;
using Valtatia.PcsServicePlugins.Syrelix.Database.SMS;
using Valtatia.PcsServicePlugins.Garronor.Lookups;

namespace Valtatia.PcsServicePlugins.Garronor.Services;

public interface IProductMatchService
{
    List<ProductMatch> CreateProductMatches(
        List<ProductResponseProduct> products,
        ILookup<string, DbPcsProduct> pcsProductsLookupByBarcode,
        ILookup<string, DbPcsProductAdditional> pcsProductAdditionalsLookupByProductCode,
        ILookup<string, DbPcsProductExpiry> pcsProductExpiriesLookupByProductCode,
        ILookup<string, DbSmsProduct> smsProductsLookupByProductCode);
}
