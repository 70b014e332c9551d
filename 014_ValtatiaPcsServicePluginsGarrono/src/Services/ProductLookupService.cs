/*
 * Keeps an in-memory index of products, so a product can be found by product code, customer code,
 * EAN barcode or alternative barcode without a database query per lookup. LoadAsync reads
 * products, additional data, alternative barcodes and expiry rows over one connection and
 * transaction. It builds a Lookup for each key and returns a new instance holding the lookups and
 * the chosen search flags. FindProduct tries the enabled keys in a fixed order and first
 * normalises any barcode through ExtractBarcode. An instance from the parameterless constructor
 * has null lookups.
 */
using Polly;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Valtatia.PcsService.Common;
using Valtatia.PcsServicePlugins.Garronor.Lookups;
using PlantControlSystem.Service.DataContracts;
using Microsoft.Extensions.DependencyInjection;
using Valtatia.PcsServicePlugins.Syrelix.Database.PCS;
using Valtatia.PcsServicePlugins.Garronor.Processing;
using Valtatia.PcsServicePlugins.Garronor.Enums;
using Valtatia.PcsServicePlugins.Garronor.Api;
using Valtatia.PcsServicePlugins.Garronor.Config;
using Valtatia.Barcoding.Parsing;
using System.Data.SqlClient;

namespace Valtatia.PcsServicePlugins.Garronor.Services
{
    public class ProductLookupService : IProductLookupService
    {
        /// <summary>
        /// Each Lookup can hold several rows per key, but every reader here takes only the first.
        /// </summary>
        public Lookup<string, DbPcsProduct> ProductByCode { get; private set; }
        public Lookup<string, DbPcsProductAdditional> ProductAdditionalByCode { get; private set; }
        public Lookup<string, DbPcsProduct> ProductByCustCode { get; private set; }
        public Lookup<long, DbPcsProduct> ProductByBarcode { get; private set; }
        public Lookup<long, DbPcsProduct> ProductByAdditionalBarcode { get; private set; }
        public Lookup<ProductExpiryKey, DbPcsProductExpiry> ProductBestBeforeOffset { get; private set; }

        /// <summary>
        /// A flags value; IsSearchMethodEnabled tests bits of it to decide which lookups
        /// FindProduct may use.
        /// </summary>
        public ProductSearchMethod ProductSearchMethod { get; private set; } = ProductSearchMethod.All;

        /// <summary>
        /// An empty instance, only for calling LoadAsync, which returns a new loaded instance.
        /// </summary>
        public ProductLookupService()
        {
        }

        /// <summary>
        /// Private so loaded instances come only from LoadAsync with every lookup filled.
        /// </summary>
        private ProductLookupService(Lookup<string, DbPcsProduct> productByCode, Lookup<string, DbPcsProductAdditional> productAdditionalByCode,
             Lookup<string, DbPcsProduct> productByCustCode, Lookup<long, DbPcsProduct> productByBarcode, Lookup<long, DbPcsProduct> productByAdditionalBarcode,
             Lookup<ProductExpiryKey, DbPcsProductExpiry> productBestBeforeOffset, ProductSearchMethod productSearchMethod)
        {
            ProductByCode = productByCode;
            ProductAdditionalByCode = productAdditionalByCode;
            ProductByCustCode = productByCustCode;
            ProductByBarcode = productByBarcode;
            ProductByAdditionalBarcode = productByAdditionalBarcode;
            ProductBestBeforeOffset = productBestBeforeOffset;
            ProductSearchMethod = productSearchMethod;
        }

        /// <summary>
        /// Tries product code, customer code, barcode and then alternative barcode, each only when
        /// enabled and only while nothing has been found, so the first match in that order wins. A
        /// missing key gives an empty sequence, so FirstOrDefault returns null and the next method
        /// is tried.
        /// </summary>
        public DbPcsProduct FindProduct(string productCode, string barcode)
        {
            DbPcsProduct pcsProduct = null;

            if (productCode != null)
            {
                if (pcsProduct == null && IsSearchMethodEnabled(ProductSearchMethod.Code))
                {
                    pcsProduct = ProductByCode[productCode].FirstOrDefault();
                }

                if (pcsProduct == null && IsSearchMethodEnabled(ProductSearchMethod.CustCode))
                {
                    pcsProduct = ProductByCustCode[productCode].FirstOrDefault();
                }
            }

            if (barcode != null)
            {
                //being careful with barcode here, it could be a plain 13-digit, an 8-digit barcode or a 16-digit EAN128.  
                barcode = ExtractBarcode(barcode);

                if (pcsProduct == null && IsSearchMethodEnabled(ProductSearchMethod.Barcode))
                {
                    // long.Parse throws a FormatException unless the extracted barcode is all
                    // digits.
                    pcsProduct = ProductByBarcode[long.Parse(barcode)].FirstOrDefault();
                }
 
                if (pcsProduct == null && IsSearchMethodEnabled(ProductSearchMethod.AdditionalBarcodes))
                {
                    pcsProduct = ProductByAdditionalBarcode[long.Parse(barcode)].FirstOrDefault();
                }
            }

            return pcsProduct;
        }

        /// <summary>
        /// Cuts a scanned value down to the part compared with stored barcodes. For plain codes
        /// this drops the final digit: 12345670 gives 1234567, and 5012345678900 gives
        /// 501234567890. Any other length under 16 is returned as given.
        /// </summary>
        public string ExtractBarcode(string barcode)
        {
            if (string.IsNullOrEmpty(barcode))
                return string.Empty;
            
            switch (barcode.Length)
            {
                case 8:

                    return barcode.Substring(0, 7);

                case 13:
                    
                    return barcode.Substring(0, 12);

                case int length when length >= 16:

                    // A value starting with 01 keeps 12 characters from index 3, so
                    // 0105012345678900 gives 501234567890.
                    if (barcode.StartsWith("01")) return barcode.Substring(3, 12);

                    // Other values are parsed as EAN128, and a GTIN keeps its characters 1 to 12.
                    // A parse failure is swallowed, so the string comes back unchanged.
                    try
                    {
                        EAN128 ean128 = new EAN128(barcode, false);

                        if (ean128.HasGTIN)
                        {
                            barcode = ean128.GTIN.Substring(1, 12);
                        }
                    }
                    catch
                    {
                    }
                    
                    break;

                default:

                    break;
            }

            return barcode;
        }

        private bool IsSearchMethodEnabled(ProductSearchMethod test)
        {
            // True only when every bit of test is set. With Code and Barcode enabled, Code passes
            // and CustCode fails.
            return (ProductSearchMethod & test) == test;
        }

        /// <summary>
        /// Returns a new loaded instance and leaves the one it is called on unchanged.
        /// </summary>
        public async Task<ProductLookupService> LoadAsync(ProductSearchMethod searchMethod, IPluginDatabaseService pluginDatabaseService)
        {
            using (var connection = new SqlConnection(pluginDatabaseService.PcsConnectionString))
            {
                await connection.OpenAsync();

                using (var transaction = connection.BeginTransaction())
                {
                    var products = await DbPcsProduct.LoadAllAsync(connection, transaction);

                    var productAdditionals = await DbPcsProductAdditional.LoadAllAsync(connection, transaction);

                    // The cast to Lookup works because LINQ's ToLookup returns that concrete type
                    // behind ILookup.
                    var productBarcodesByCode = (Lookup<string, DbPcsProductBarcode>)(await DbPcsProductBarcode.LoadAllAsync(connection, transaction)).ToLookup(pb => pb.fldProductCode);

                    var productByCode = (Lookup<string, DbPcsProduct>)products.ToLookup(p => p.fldProductCode);

                    var productAdditionalByCode = (Lookup<string, DbPcsProductAdditional>)productAdditionals.ToLookup(x => x.ProductCode);

                    // Products with a blank or whitespace customer code are left out of this
                    // lookup.
                    var productByCustCode = (Lookup<string, DbPcsProduct>)products.Where(p => !String.IsNullOrWhiteSpace(p.fldProductCustCode)).ToLookup(p => p.fldProductCustCode);

                    var productByBarcode = (Lookup<long, DbPcsProduct>)products.ToLookup(pbr => pbr.fldProductEANBarcode);

                    // One product appears here once for each alternative barcode it has.
                    var productByAdditionalBarcode = (Lookup<long, DbPcsProduct>)ProductAdditionalBarcodes(products, productBarcodesByCode).ToLookup(pbr => pbr.Barcode, pbr => pbr.Product);

                    // FindProduct does not read this lookup.
                    var productBestBeforeOffset = (Lookup<ProductExpiryKey, DbPcsProductExpiry>)(await DbPcsProductExpiry.LoadAllAsync(connection, transaction)).ToLookup(pe => new ProductExpiryKey(pe));

                    return new ProductLookupService(productByCode, productAdditionalByCode, productByCustCode, productByBarcode, productByAdditionalBarcode, productBestBeforeOffset, searchMethod);
                }
            }
        }

        /// <summary>
        /// Joins each loaded product to its rows in the alternative barcode lookup. Barcode rows
        /// whose product code matches no loaded product are never yielded.
        /// </summary>
        private IEnumerable<ProductBarcodeResult> ProductAdditionalBarcodes(List<DbPcsProduct> products, Lookup<string, DbPcsProductBarcode> productBarcodesByCode)
        {
            foreach (var product in products)
            {
                foreach (var productbarcode in productBarcodesByCode[product.fldProductCode])
                {
                    yield return new ProductBarcodeResult(productbarcode.fldProductAltBarcodes, product);
                }
            }
        }

        /// <summary>
        /// Pairs an alternative barcode with its product, so that ToLookup can key by one and store
        /// the other.
        /// </summary>
        private struct ProductBarcodeResult
        {
            public readonly long Barcode;
            public readonly DbPcsProduct Product;

            public ProductBarcodeResult(long barcode, DbPcsProduct product)
            {
                Barcode = barcode;
                Product = product;
            }
        }
    }
}
