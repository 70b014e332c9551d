/*
 * Pulls Garronor product data through the Syrelix client and brings the PCS and SMS product tables
 * into line with it. SyncProducts flattens the downloaded batches and hands them to
 * SyncProductsAsync. That method calls InitialiseData to load every existing PCS and SMS record,
 * build the templates and split the matches into ones to update and ones to create.
 * HandleDuplicates then drops every create match whose item code repeats, before new records are
 * built from the templates and existing ones are updated and saved. Download errors, duplicate
 * warnings, per-product exceptions and successes come back merged into one FluentResults result.
 */
using Valtatia.Logging;
using Valtatia.PcsService.Common;
using Valtatia.PcsServicePlugins.Garronor.Api;
using Valtatia.PcsServicePlugins.Garronor.Config;
using Valtatia.PcsServicePlugins.Garronor.Contracts.Response;
using Valtatia.PcsServicePlugins.Syrelix.Database.PCS;
using Valtatia.PcsServicePlugins.Syrelix.Database.SMS;
using Valtatia.PcsServicePlugins.Garronor.Lookups;
using Valtatia.PcsServicePlugins.Syrelix.ProductTemplates;
using FluentResults;
using PlantControlSystem.Service.DataContracts;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace Valtatia.PcsServicePlugins.Garronor.Services
{
    public class ProductSyncService : IProductSyncService
    {
        private readonly SyrelixClient _syrelixClient;
        private readonly IModelHandlingService _modelHandlingService;
        private readonly ISmsProductService _smsProductService;
        private readonly IPcsProductService _pcsProductService;
        private readonly IProductMatchService _productMatchService;
        private readonly IPcsConfigService _pcsConfigService;


        /// <summary>
        /// The collaborators are stored as given, with no null checks, so a null one only shows up
        /// as a NullReferenceException when a sync first reaches it.
        /// </summary>
        public ProductSyncService(

            SyrelixClient syrelixClient,
            IModelHandlingService modelHandlingService,
            ISmsProductService smsProductService,
            IPcsProductService pcsProductService,
            IProductMatchService productMatchService,
            IPcsConfigService pcsConfigService)
        {
            _syrelixClient = syrelixClient;
            _modelHandlingService = modelHandlingService;
            _smsProductService = smsProductService;
            _pcsProductService = pcsProductService;
            _productMatchService = productMatchService;
            _pcsConfigService = pcsConfigService;
        }

        /// <summary>
        /// Download errors do not stop the run, so a partial download still syncs the products that
        /// did arrive. The returned result fails if any download error or sync failure is present,
        /// because Merge fails when any merged result fails.
        /// </summary>
        public async Task<Result> SyncProducts(ProductConfig productConfig, IPluginDatabaseService pluginDatabaseService)
        {
            var syncProductResults = new List<Result>();
            var (products, downloadErrors) = await _syrelixClient.DownloadProducts(productConfig);

            if (downloadErrors.Count > 0)
                syncProductResults.AddRange(downloadErrors);

            // With nothing downloaded, the result holds just the download errors, or is a plain
            // success when there were none.
            if (products == null || products.Count == 0)
            {
                return syncProductResults.Merge();
            }
            else
            {
                // Each downloaded response carries its own Products list, and these are flattened
                // so matching and duplicate checks run across all responses at once. For example,
                // two responses of 3 and 2 items give one list of 5.
                var aggregatedProducts = products.SelectMany(x => x.Products).ToList();
                Result result = await SyncProductsAsync(aggregatedProducts, productConfig, pluginDatabaseService);
                syncProductResults.Add(result);
                return syncProductResults.Merge();
            }
        }

        private async Task<Result> SyncProductsAsync(List<ProductResponseProduct> products, ProductConfig productConfig, IPluginDatabaseService pluginDatabaseService)
        {
            // A new list holding the same product objects, so removals made downstream do not
            // change the caller's list.
            var productsCopy = products.ToList();
            var successes = new List<ISuccess>();
            var errors = new List<IError>();

            // InitialiseData opens and disposes its own connections; the two opened below serve
            // the create and update steps and stay open until this method returns.
            var (pcsTemplate, smsTemplate, productMatchesToUpdate, productMatchesToCreate) = await InitialiseData(productsCopy, pluginDatabaseService, productConfig);

            // This has to run before the create loop, because it removes repeated item codes from
            // productMatchesToCreate in place, so they are never built or saved. Matches in the
            // update list are not checked.
            var duplicateResult = HandleDuplicates(productMatchesToCreate);

            using var pcsSqlConnection = new SqlConnection(pluginDatabaseService.PcsConnectionString);
            await pcsSqlConnection.OpenAsync();

            using var smsSqlConnection = new SqlConnection(pluginDatabaseService.SmsConnectionString);
            await smsSqlConnection.OpenAsync();

            var processed = new List<ProductMatch>();
            if (productMatchesToCreate.Count > 0)
            {
                Log.LogInfo($"Importing {productMatchesToCreate.Count} new Garronor products...");
                // Read once before the loop, with the EAN13StartNo config value passed in. Each
                // newly created PCS product takes the next number, so if this returns 5000, three
                // new products get 5001, 5002 and 5003.
                var maxEanBarcode = await DbPcsProduct.GetMaxEanBarcode(await _pcsConfigService.GetValue("EAN13StartNo", pluginDatabaseService.PcsConnectionString), pcsSqlConnection);
             
                foreach (var match in productMatchesToCreate)
                {
                    // Each match has its own try block, so a failure is recorded as an error and
                    // the loop goes on. A failed match never reaches processed and so is not
                    // saved.
                    try
                    {
                        // Only the missing records are built, so a match keeps whatever records it
                        // already has. The PCS product comes first because the later success
                        // messages read its product code.
                        if (match.PcsProduct == null)
                        {
                            match.PcsProduct = _pcsProductService.CreatePcsProduct(match, pcsTemplate, pcsSqlConnection);
                            match.PcsProduct.fldProductEANBarcode = ++maxEanBarcode;
                            // Override keys are prefixed per record type: PP. for the PCS product,
                            // PPA. for the additional record and SP. for the SMS product.
                            _modelHandlingService.ApplyOverrides("PP.", match.PcsProduct, productConfig.OverrideParameters);
                            successes.Add(new Success("Missing PCS product created PLU: " + match.PcsProduct.fldProductCode));
                        }

                        if (match.PcsProductAdditional == null)
                        {
                            match.PcsProductAdditional = _pcsProductService.CreatePcsProductAdditional(match, pcsTemplate);
                            _modelHandlingService.ApplyOverrides("PPA.", match.PcsProductAdditional, productConfig.OverrideParameters);
                            successes.Add(new Success("Missing PCS product additional created PLU: " + match.PcsProduct.fldProductCode));
                        }

                        // An empty expiry list counts as missing, the same as null.
                        if (match.PcsExpiries == null || match.PcsExpiries.Count == 0)
                        {
                            match.PcsExpiries = _pcsProductService.CreatePcsExpiries(match, pcsTemplate);
                            successes.Add(new Success("Missing PCS product expiries created PLU: " + match.PcsProduct.fldProductCode));
                        }

                        if (match.SmsProduct == null)
                        {
                            match.SmsProduct = _smsProductService.CreateSmsProduct(match, smsTemplate);
                            _modelHandlingService.ApplyOverrides("SP.", match.SmsProduct, productConfig.OverrideParameters);
                            successes.Add(new Success("Missing SMS product created PLU: " + match.SmsProduct.ProductPLUCode));
                        }

                        // Created records are not written here; processed is saved in one batch
                        // after the update loop.
                        processed.Add(match);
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

            // InitialiseData guarantees that update matches have a PCS product, a PCS additional
            // and an SMS product; their expiries may be empty.
            if (productMatchesToUpdate.Count > 0)
            {
                Log.LogInfo($"Updating {productMatchesToUpdate.Count} Garronor products...");
                foreach (var productMatch in productMatchesToUpdate)
                {
                    try
                    {
                        // Overrides are applied after each update, so configured values take
                        // precedence over whatever the update set.
                        _smsProductService.UpdateSmsProduct(productMatch, smsTemplate, productMatch.SmsProduct);
                        _modelHandlingService.ApplyOverrides("SP.", productMatch.SmsProduct, productConfig.OverrideParameters);

                        _pcsProductService.UpdatePcsProduct(productMatch, pcsTemplate, productMatch.PcsProduct);
                        _pcsProductService.UpdatePcsProductAdditional(productMatch, pcsTemplate, productMatch.PcsProductAdditional);
                        _pcsProductService.UpdatePcsExpiries(productMatch, pcsTemplate, productMatch.PcsExpiries);
                        _modelHandlingService.ApplyOverrides("PP.", productMatch.PcsProduct, productConfig.OverrideParameters);

                        // Only the SMS and PCS product rows are saved here, each on its own
                        // connection and SMS first. If the PCS save throws after the SMS save, the
                        // SMS change stays and the exception is recorded as an error.
                        await productMatch.SmsProduct.SaveAsync(smsSqlConnection);
                        await productMatch.PcsProduct.SaveAsync(pcsSqlConnection);
                    }
                    catch (Exception ex)
                    {
                        errors.Add(new ExceptionalError("Exception caught in ProductSyncService.SyncProductsAsync while updating products. Message: " + ex.Message, ex));
                    }
                }
            }

            if (processed.Count > 0)
            {
                // A failed batch save returns its result on its own, so the caller does not see
                // the duplicate warnings, per-product errors or success messages.
                var saveResult = await ProductMatch.SavePcsSmsProductsAsync(processed, pluginDatabaseService);
                if (saveResult.IsFailed) return saveResult;
            }

            // The per-product outcome is a failure carrying every error if any match failed, and
            // Ok otherwise; successes are attached either way. Merging it with the duplicate
            // result means any duplicate warning fails the whole result.
            return new List<Result>
            {
                duplicateResult,
                errors.Count > 0 ? Result.Fail(errors).WithSuccesses(successes) : Result.Ok().WithSuccesses(successes)
            }.Merge();
        }

        /// <summary>
        /// Loads every PCS product, additional record, expiry and SMS product into lookups, builds
        /// the templates and matches from them, and then splits the matches. Its connections are
        /// disposed on return.
        /// </summary>
        private async Task<(PcsProductTemplate pcsTemplate, SmsProductTemplate smsTemplate,
            List<ProductMatch> productMatchesToUpdate, List<ProductMatch> productMatchesToCreate)> InitialiseData(
            List<ProductResponseProduct> productsCopy, IPluginDatabaseService pluginDatabaseService,
            ProductConfig productConfig)
        {
            using var pcsSqlConnection = new SqlConnection(pluginDatabaseService.PcsConnectionString);
            using var smsSqlConnection = new SqlConnection(pluginDatabaseService.SmsConnectionString);

            await pcsSqlConnection.OpenAsync();
            await smsSqlConnection.OpenAsync();

            // Load lookups required by the import
            var dbPcsProducts = await DbPcsProduct.LoadAllAsync(pcsSqlConnection);
            // Both PCS product lookups are keyed on fldProductCode, so matching and template
            // loading use the same key. A lookup returns an empty sequence for a missing key
            // rather than throwing.
            var pcsProductsLookupByPlu = dbPcsProducts.ToLookup(x => x.fldProductCode, x => x);
            var pcsProductsLookupByProductCode = dbPcsProducts.ToLookup(x => x.fldProductCode, x => x);
            var pcsProductAdditionalsLookupByProductCode =
                (await DbPcsProductAdditional.LoadAllAsync(pcsSqlConnection)).ToLookup(x => x.ProductCode, x => x);
            var pcsProductExpiriesLookupByProductCode =
                (await DbPcsProductExpiry.LoadAllAsync(pcsSqlConnection)).ToLookup(x => x.fldProductCode, x => x);
            var smsProductsLookupByPlu =
                (await DbSmsProduct.LoadAllAsync(smsSqlConnection)).ToLookup(x => x.ProductPLUCode, x => x);

            // Templates are resolved from the configured template product codes against the
            // lookups already loaded, so no further queries are made.
            var pcsTemplate = PcsProductTemplate.LoadFromTemplateProduct(productConfig.PcsTemplateProduct,
                pcsProductsLookupByProductCode, pcsProductAdditionalsLookupByProductCode,
                pcsProductExpiriesLookupByProductCode, smsProductsLookupByPlu);
            var smsTemplate = SmsProductTemplate.LoadFromTemplateProduct(productConfig.SmsTemplateProduct,
                pcsProductsLookupByProductCode, pcsProductAdditionalsLookupByProductCode,
                pcsProductExpiriesLookupByProductCode, smsProductsLookupByPlu);

            // Create product matches
            var productMatches = _productMatchService.CreateProductMatches(productsCopy, pcsProductsLookupByPlu,
                pcsProductAdditionalsLookupByProductCode, pcsProductExpiriesLookupByProductCode, smsProductsLookupByPlu);

            // A match goes to update only when the downloaded product, PCS product, PCS additional
            // and SMS product are all present; expiries are not required. Anything else, such as a
            // PCS product with no SMS product, goes to create, which fills in only the missing
            // records.
            var productMatchesToUpdate = productMatches
                .Where(x => x.GarronorProduct != null && x.PcsProduct != null && x.PcsProductAdditional != null && x.SmsProduct != null)
                .ToList();

            // After the update matches are removed, productMatches holds just the create
            // candidates and is returned as the fourth element.
            foreach (var productMatchToUpdate in productMatchesToUpdate)
            {
                productMatches.Remove(productMatchToUpdate);
            }

            return (pcsTemplate, smsTemplate, productMatchesToUpdate, productMatches);
        }
        /// <summary>
        /// Every match in a repeated group is removed, not just the extra ones. For item codes A, A
        /// and B, both A matches are dropped with one failed result each, and only B remains.
        /// </summary>
        private Result HandleDuplicates(List<ProductMatch> productsToCreate)
        {
            var warnings = new List<Result>();
            // Every create match must have a non-null GarronorProduct here, or the grouping
            // throws.
            var duplicates = productsToCreate.GroupBy(x => x.GarronorProduct.ItemCode)
                .Where(g => g.Count() > 1)
                .Select(y => y)
                .ToList();

            if (duplicates.Count > 0)
            {
                foreach (var duplicate in duplicates)
                {
                    // Removing from productsToCreate while looping works because ToList
                    // materialised the groups first, so the loop runs over the groups and not over
                    // the list being changed.
                    foreach (var productToRemove in duplicate)
                    {
                        warnings.Add(Result.Fail(new Error(
                            $"Duplicate product found with ItemCode: {productToRemove.GarronorProduct.ItemCode} and Name {productToRemove.GarronorProduct.ItemName}. This product will be skipped.")));
                        productsToCreate.Remove(productToRemove);
                    }
                }
            }

            if (warnings.Count > 0)
                return warnings.Merge();

            return Result.Ok();
        }
    }
}
