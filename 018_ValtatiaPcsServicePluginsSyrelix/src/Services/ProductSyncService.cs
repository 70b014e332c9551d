/*
 * Brings product records in the PCS and SMS SQL databases in line with the products downloaded
 * from SyreLix. SyncProducts downloads the catalogue and flattens it. SyncProductsAsync then gets
 * matches from InitialiseData, which loads every existing PCS product, additional record, expiry
 * and SMS product and pairs them with the download, split into updates and creations.
 * HandleDuplicates removes creations whose ItemCode repeats. Missing records are then built from
 * template products and saved, updates are applied and saved, and active PCS/SMS pairs absent from
 * the download are marked inactive. Each stage reports through FluentResults.
 */
using Valtatia.Logging;
using Valtatia.PcsServicePlugins.Syrelix.Api;
using Valtatia.PcsServicePlugins.Syrelix.Config;
using Valtatia.PcsServicePlugins.Syrelix.Contracts.Response;
using Valtatia.PcsServicePlugins.Syrelix.Database.PCS;
using Valtatia.PcsServicePlugins.Syrelix.Database.SMS;
using Valtatia.PcsServicePlugins.Syrelix.Lookups;
using Valtatia.PcsServicePlugins.Syrelix.ProductTemplates;
using Valtatia.PcsService.Common;
using FluentResults;
using PlantControlSystem.Service.DataContracts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace Valtatia.PcsServicePlugins.Syrelix.Services
{
    /// <summary>
    /// Brings the PCS and SMS product tables in line with the SyreLix catalogue: creates products
    /// that are new, updates those found in both databases, deactivates ones no longer listed, and
    /// skips duplicates.
    /// </summary>
    public class ProductSyncService : IProductSyncService
    {
        /// <summary>
        /// The constructor sets these collaborators, and they are the only state the class holds
        /// between calls.
        /// </summary>
        private ISyrelixClient _syrelixClient;
        private ISmsProductService _smsProductService;
        private IPcsProductService _pcsProductService;
        private IProductMatchService _productMatchService;
        private IPcsConfigService _pcsConfigService;

        public ProductSyncService(ISyrelixClient syrelixClient, ISmsProductService smsProductService, IPcsProductService pcsProductService, 
            IProductMatchService productMatchService, IPcsConfigService pcsConfigService)
        {
            _syrelixClient = syrelixClient;
            _smsProductService = smsProductService;
            _pcsProductService = pcsProductService;
            _productMatchService = productMatchService;
            _pcsConfigService = pcsConfigService;
        }


        /// <summary>
        /// Download errors are kept rather than ending the run, so a download that returns both
        /// products and errors still syncs the products it got, and the errors appear in the final
        /// merged result.
        /// </summary>
        public async Task<Result> SyncProducts(ProductConfig productConfig, IPluginDatabaseService pluginDatabaseService)
        {
            var syncProductResults = new List<Result>();

            //Download products from syrelix
            (List<ProductsResponse> products, List<Result> productErrors) = await _syrelixClient.DownloadProducts(productConfig);
            if (productErrors.Count > 0)
            {
                syncProductResults.AddRange(productErrors);
            }
            
            // With no response objects at all, only the download errors, if any, are returned.
            if (products == null || products.Count == 0)
                return syncProductResults.Merge();

            // Each response carries its own Products list, and flattening joins them into one
            // list. If that list is empty, any download errors are still returned as a failure,
            // with the "No products to process." success attached.
            var productList = products.SelectMany(x => x.Products).ToList();
            if(productList.Count == 0)
            {
                return syncProductResults.Count > 0
                    ? Result.Fail(syncProductResults.SelectMany(x => x.Errors)).WithSuccess("No products to process.")
                    : Result.Ok().WithSuccess("No products to process.");
            }

            var syncResult = await SyncProductsAsync(productList, productConfig, pluginDatabaseService);
            syncProductResults.Add(syncResult);
            return syncProductResults.Merge();
        }

        /// <summary>
        /// Order matters: matching, then duplicate removal, then creation building, then updates
        /// and their save, then the creation save, then deactivation. A failed creation save
        /// returns early and skips deactivation.
        /// </summary>
        private async Task<Result> SyncProductsAsync(List<ProductResponse> products, ProductConfig productConfig, IPluginDatabaseService pluginDatabaseService)
        {
            List<ISuccess> successes = new();
            List<IError> errors = new();

            ( PcsProductTemplate pcsTemplate, SmsProductTemplate smsTemplate, List<ProductMatch> productMatchesToUpdate,
                List<ProductMatch> productMatchesToCreate, List <DbPcsProduct> pcsProducts, List<DbSmsProduct> smsProducts) = await InitialiseData(products.ToList(), pluginDatabaseService, productConfig);

            // Duplicates are removed from the creation list in place, before any record is built.
            // Update matches are not checked for duplicates.
            Result duplicateResult = HandleDuplicates(productMatchesToCreate);

            // These connections are new because the ones in InitialiseData are disposed when it
            // returns. They serve the location lookups, barcode query, record building and
            // deactivation saves.
            using var pcsSqlConnection = new SqlConnection(pluginDatabaseService.PcsConnectionString);
            await pcsSqlConnection.OpenAsync();
            using var smsSqlConnection = new SqlConnection(pluginDatabaseService.SmsConnectionString);
            await smsSqlConnection.OpenAsync();

            var pcsProductLocations = await DbPcsProductLocation.LoadProductLocationAsync(pcsSqlConnection);
            var smsProductLocations = await DbSmsProductLocation.LoadProductLocationsAsync(smsSqlConnection);

            var productsToCreate = new List<ProductMatch>();

            if (productMatchesToCreate.Count > 0)
            {
                Log.LogInfo($"Importing {productMatchesToCreate.Count} new SyreLix products...");

                // The returned value is treated as the last barcode used, because each new PCS
                // product pre-increments it. For example, 1000 gives 1001 to the first new product
                // and 1002 to the next. Only matches that lacked a PCS product take a number, and
                // a number taken by an iteration that later throws is not handed to another
                // product.
                long nextProductBarcode = await DbPcsProduct.GetMaxEanBarcode(await _pcsConfigService.GetValue("EAN13StartNo", pluginDatabaseService.PcsConnectionString), pcsSqlConnection);

                foreach (var p in productMatchesToCreate)
                {
                    try
                    {
                        // Each piece is built only when it is missing. A match that already has
                        // some records keeps them and gets only the gaps, and the later messages
                        // read fldProductCode from whichever PCS product is on the match.
                        if (p.PcsProduct == null)
                        {
                            p.PcsProduct = _pcsProductService.CreatePcsProduct(p, pcsProductLocations.LocationsByString, productConfig, pcsTemplate, pcsSqlConnection);
                            p.PcsProduct.fldProductEANBarcode = ++nextProductBarcode;
                            successes.Add(new ProductCreated("Missing PCS product created PLU: " + p.PcsProduct.fldProductCode));
                        }

                        if (p.PcsProductAdditional == null)
                        {
                            p.PcsProductAdditional = _pcsProductService.CreatePcsProductAdditional(p, pcsTemplate);
                            successes.Add(new ProductCreated("Missing PCS product additional created PLU: " + p.PcsProduct.fldProductCode));
                        }

                        if (p.PcsExpiries == null || p.PcsExpiries.Count == 0)
                        {
                            p.PcsExpiries = _pcsProductService.CreatePcsExpiries(p, pcsTemplate);
                            successes.Add(new ProductCreated("Missing PCS product expiries created PLU: " + p.PcsProduct.fldProductCode));
                        }

                        if (p.SmsProduct == null)
                        {
                            p.SmsProduct = _smsProductService.CreateSmsProduct(p, smsProductLocations.LocationsByString, productConfig, smsTemplate);
                            successes.Add(new ProductCreated("Missing SMS product created PLU: " + p.SmsProduct.ProductPLUCode));
                        }

                        // Only matches that complete every step are queued for saving. A match
                        // that throws is left out, though pieces already assigned to it stay on
                        // the object in memory.
                        productsToCreate.Add(p);
                    }
                    catch (Exception ex)
                    {
                        errors.Add(new ExceptionalError("Exception caught in ProductSyncService.SyncProductsAsync. Message: " + ex.Message, ex));
                    }
                }
            }
            else
            {
                Log.LogDebug("No products to import");
            }

            if (productMatchesToUpdate.Count > 0)
            {
                Log.LogInfo($"Updating {productMatchesToUpdate.Count} SyreLix products...");

                var productsToUpdate = new List<ProductMatch>();

                foreach (var p in productMatchesToUpdate)
                {
                    try
                    {
                        // SMS is updated first, then the PCS product, additional record and
                        // expiries. If any call throws, the match is not saved, and the changes
                        // already made exist only in memory.
                        _smsProductService.UpdateSmsProduct(p, smsProductLocations.LocationsByString, productConfig, smsTemplate, p.SmsProduct);
                        _pcsProductService.UpdatePcsProduct(p, pcsProductLocations.LocationsByString, productConfig, pcsTemplate, p.PcsProduct);
                        _pcsProductService.UpdatePcsProductAdditional(p, pcsTemplate, p.PcsProductAdditional);
                        _pcsProductService.UpdatePcsExpiries(p, pcsTemplate, p.PcsExpiries);
                        productsToUpdate.Add(p);
                    }
                    catch (Exception ex)
                    {
                        errors.Add(new ExceptionalError("Exception caught in ProductSyncService.SyncProductsAsync while updating products. Message: " + ex.Message, ex));
                    }
                }

                // Update save failures are reported as errors but do not stop
                // creation or deactivation.
                Result updateSaveResult = await ProductMatch.SavePcsSmsProductsAsync(productsToUpdate, pluginDatabaseService);
                if (updateSaveResult.IsFailed)
                    errors.AddRange(updateSaveResult.Errors);
            }

            if (productsToCreate.Count > 0)
            {
                // On failure this returns the save result alone. The duplicate errors, the
                // per-item errors and successes, and the deactivation pass are all skipped.
                Result saveResult = await ProductMatch.SavePcsSmsProductsAsync(productsToCreate, pluginDatabaseService);
                if (saveResult.IsFailed)
                    return saveResult;
            }

            // Per-item errors turn the combined entry into a failure, but the creation successes
            // stay attached to it.
            var results = new List<Result>()
            {
                duplicateResult,
                errors.Count > 0 ? Result.Fail(errors).WithSuccesses(successes) : Result.Ok().WithSuccesses(successes)
            };

            // Find the SMS / PCS products which are active in our DB, but not present in SyreLix, and then set them to inactive.

            var productCodeToProduct = products.GroupBy(x => x.ItemCode).ToDictionary(x => x.Key, x => x.First());
            // ToDictionary throws if two SMS products share a PLU code.
            var productCodeToSmsProduct = smsProducts.ToDictionary(x => x.ProductPLUCode);
            var pcsSmsProducts = new List<(DbPcsProduct pcsProduct, DbSmsProduct smsProduct)>();

            foreach (var pcsProduct in pcsProducts)
            {
                // All four conditions must hold. A PCS product with no SMS record of the same
                // code, or one already inactive on either side, is left alone.
                if (!productCodeToProduct.ContainsKey(pcsProduct.fldProductCode) && productCodeToSmsProduct.TryGetValue(pcsProduct.fldProductCode, out var smsProduct) && pcsProduct.fldProductActive && !smsProduct.ProductInactive)
                {
                    pcsSmsProducts.Add((pcsProduct, smsProduct));
                }
            }

            // Products listed in ProductsToIgnore are never deactivated, even when they are absent
            // from SyreLix.
            foreach (var productTuple in pcsSmsProducts.Where(x => !productConfig.ProductsToIgnore.Contains(x.pcsProduct.fldProductCode)))
            {
                Log.LogDebug("Product " + productTuple.pcsProduct.fldProductCode + " not found in SyreLix. Setting to Inactive.");
                productTuple.pcsProduct.fldProductActive = false;
                productTuple.smsProduct.ProductInactive = true;
                // The PCS record is saved before the SMS record for each product. These saves are
                // outside any try block, so an exception ends the method instead of becoming an
                // error entry.
                await productTuple.pcsProduct.SaveAsync(pcsSqlConnection);
                await productTuple.smsProduct.SaveAsync(smsSqlConnection);
            }

            return results.Merge();
        }

        private async Task<(PcsProductTemplate pcsTemplate, SmsProductTemplate smsTemplate, List<ProductMatch> productMatchesToUpdate, List<ProductMatch> productMatchesToCreate, List<DbPcsProduct> pcsProducts, List<DbSmsProduct> smsProducts)>
            InitialiseData(List<ProductResponse> productsCopy, IPluginDatabaseService pluginDatabaseService, ProductConfig productConfig)
        {
            // The connections are local and disposed on return. Every row of the four tables is
            // loaded once here, so matching and template loading work from in-memory lookups.
            using var pcsSqlConnection = new SqlConnection(pluginDatabaseService.PcsConnectionString);
            using var smsSqlConnection = new SqlConnection(pluginDatabaseService.SmsConnectionString);

            await pcsSqlConnection.OpenAsync();
            await smsSqlConnection.OpenAsync();

            var pcsProducts = await DbPcsProduct.LoadAllAsync(pcsSqlConnection);
            var pcsProductsLookupByPlu = pcsProducts.ToLookup(x => x.fldProductCode, x => x);
            // Both PCS lookups key on fldProductCode, so they give the same groups.
            var pcsProductsLookupByProductCode = pcsProducts.ToLookup(x => x.fldProductCode, x => x);

            var pcsProductAdditionals = await DbPcsProductAdditional.LoadAllAsync(pcsSqlConnection);
            var pcsProductAdditionalsLookupByProductCode = pcsProductAdditionals.ToLookup(x => x.ProductCode, x => x);

            var pcsProductExpiries = await DbPcsProductExpiry.LoadAllAsync(pcsSqlConnection);
            var pcsProductExpiriesLookupByProductCode = pcsProductExpiries.ToLookup(x => x.fldProductCode, x => x);

            var smsProducts = await DbSmsProduct.LoadAllAsync(smsSqlConnection);
            var smsProductsLookupByProductCode = smsProducts.ToLookup(x => x.ProductPLUCode, x => x);


            // Each template is found through the configured template product code, using the same
            // lookups built from the loaded rows.
            var pcsTemplate = PcsProductTemplate.LoadFromTemplateProduct(productConfig.PcsTemplateProduct,
                            pcsProductsLookupByProductCode, pcsProductAdditionalsLookupByProductCode, pcsProductExpiriesLookupByProductCode, smsProductsLookupByProductCode);

            var smsTemplate = SmsProductTemplate.LoadFromTemplateProduct(productConfig.SmsTemplateProduct, pcsProductsLookupByProductCode,
                pcsProductAdditionalsLookupByProductCode, pcsProductExpiriesLookupByProductCode, smsProductsLookupByProductCode);

            var productMatches = _productMatchService.CreateProductMatches(productsCopy, pcsProductsLookupByPlu, pcsProductAdditionalsLookupByProductCode,
                pcsProductExpiriesLookupByProductCode, smsProductsLookupByProductCode);

            // A match counts as an update only when the SyreLix product, the PCS product, the PCS
            // additional record and the SMS product all exist. Expiries are not required here and
            // are rebuilt later if missing.
            var productMatchesToUpdate = productMatches.Where(x => x.SyrelixProduct != null && x.PcsProduct != null && x.PcsProductAdditional != null && x.SmsProduct != null).ToList();
            // Removing the update matches leaves every match that lacks a SyreLix product, PCS
            // product, PCS additional record or SMS product. That remainder is returned as the
            // creation list.
            foreach(var p in productMatchesToUpdate)
            {
                productMatches.Remove(p);
            }

            return (pcsTemplate, smsTemplate, productMatchesToUpdate, productMatches, pcsProducts, smsProducts);
        }

        private Result HandleDuplicates(List<ProductMatch> productsToCreate)
        {
            var duplicateResults = new List<Result>();

            // ToList buffers the groups before any removal, so removing items from the list inside
            // the loop does not change what is enumerated. Every member of a repeated group is
            // removed and none is kept. For example, three matches with the same ItemCode give
            // three errors and three removals.
            foreach (var group in productsToCreate.GroupBy(x => x.SyrelixProduct.ItemCode).Where(g => g.Count() > 1).Select(y => y).ToList())
            {
                foreach (var product in group)
                {
                    duplicateResults.Add(Result.Fail(new Error("Duplicate product found with ItemCode: " + product.SyrelixProduct.ItemCode + " and Name " + product.SyrelixProduct.ItemName + ". This product will be skipped.")));
                    productsToCreate.Remove(product);
                }
            }

            // The merged failure carries one error per skipped match, and the caller adds it to
            // the final results.
            if (duplicateResults.Count > 0)
                return duplicateResults.Merge();
            else
                return Result.Ok();
        }
    }
}
