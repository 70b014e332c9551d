/*
 * Pairs each product from a product response with its PCS product, PCS additional data, PCS expiry
 * rows and SMS product, giving one match per input product in input order. The response item code
 * is looked up against PCS by PLU. The PCS product code found there is the key for the other three
 * lookups.
 */
using Valtatia.PcsServicePlugins.Garronor.Api;
using Valtatia.PcsServicePlugins.Garronor.Config;
using Valtatia.PcsServicePlugins.Garronor.Contracts;
using Valtatia.PcsServicePlugins.Garronor.Contracts.Request;
using Valtatia.PcsServicePlugins.Garronor.Contracts.Response;
using Valtatia.PcsServicePlugins.Syrelix.Database.PCS;
using Valtatia.PcsServicePlugins.Syrelix.Database.SMS;
using Valtatia.PcsServicePlugins.Garronor.Lookups;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace Valtatia.PcsServicePlugins.Garronor.Services
{
    public class ProductMatchService : IProductMatchService
    {
        /// <summary>
        /// A missing key in an ILookup yields an empty sequence, so absent data becomes null or an
        /// empty list rather than an exception. When several rows share a key, only the first is
        /// used.
        /// </summary>
        public List<ProductMatch> CreateProductMatches(List<ProductResponseProduct> products, ILookup<string, DbPcsProduct> pcsProductsLookupByPlu, ILookup<string, DbPcsProductAdditional> pcsProductAdditionalsLookupByProductCode, ILookup<string, DbPcsProductExpiry> pcsProductExpiriesLookupByProductCode, ILookup<string, DbSmsProduct> smsProductsLookupByProductCode)
        {
            List<ProductMatch> productMatches = new List<ProductMatch>();

            foreach (var product in products)
            {
                var pcsProduct = pcsProductsLookupByPlu[product.ItemCode].FirstOrDefault();
                // Without a PCS product the other lookups have no key, so all four related slots
                // are null.
                if (pcsProduct == null)
                {
                    productMatches.Add(new ProductMatch(product, null, null, null, null));
                }
                else
                {
                    var pcsProductAdditional = pcsProductAdditionalsLookupByProductCode[pcsProduct.fldProductCode].FirstOrDefault();
                    // Expiries keep every row for the code, unlike the other lookups.
                    var pcsProductExpiries = pcsProductExpiriesLookupByProductCode[pcsProduct.fldProductCode].ToList();
                    var smsProduct = smsProductsLookupByProductCode[pcsProduct.fldProductCode].FirstOrDefault();
                    // A product found in PCS but not in SMS still gets a match, with its SMS slot
                    // set to null.
                    if (smsProduct == null)
                    {
                        productMatches.Add(new ProductMatch(product, pcsProduct, pcsProductAdditional, pcsProductExpiries, null));
                    }
                    else
                    {
                        productMatches.Add(new ProductMatch(product, pcsProduct, pcsProductAdditional, pcsProductExpiries, smsProduct));
                    }
                }
            }

            return productMatches;
        }
    }
}
