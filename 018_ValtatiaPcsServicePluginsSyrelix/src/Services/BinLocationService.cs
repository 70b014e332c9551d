/*
 * Mirrors the bin locations downloaded through the Syrelix client into two databases: product
 * locations in PCS and product locations in SMS. SyncBinLocations downloads once, opens both
 * connections and loads the existing rows from each. It then hands the same downloaded list to
 * SyncProductLocations and then SyncProductAreas, which match rows by Id, create missing ones and
 * update the rest. Afterwards, local rows whose integration id is absent from the download are
 * flagged inactive, not deleted. Exceptions from the database calls are not caught here and reach
 * the caller.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using Valtatia.PcsService.Common;
using Valtatia.PcsServicePlugins.Syrelix.Api;
using Valtatia.PcsServicePlugins.Syrelix.Config;
using Valtatia.PcsServicePlugins.Syrelix.Database.PCS;
using Valtatia.PcsServicePlugins.Syrelix.Database.SMS;
using FluentResults;

using PlantControlSystem.Service.DataContracts;

namespace Valtatia.PcsServicePlugins.Syrelix.Services;

public class BinLocationService : IBinLocationService
{
    private readonly ISyrelixClient _syrelixClient;

    public BinLocationService(ISyrelixClient syrelixClient)
    {
        _syrelixClient = syrelixClient;
    }

    public async Task<Result> SyncBinLocations(BinLocationConfig binLocationConfig, IPluginDatabaseService pluginDatabaseService)
    {
        var binLocationsResult = await _syrelixClient.DownloadBinLocations(binLocationConfig);

        if (binLocationsResult.IsFailed)
        {
            // A failed download stops before any connection is opened; copying its errors makes
            // the returned Result failed too.
            return new Result().WithErrors(binLocationsResult.Errors);
        }

        if (binLocationsResult.Value.BinLocations == null || binLocationsResult.Value.BinLocations.Count == 0)
        {
            // A missing or empty list counts as a success carrying a warning and nothing is
            // deactivated, so an empty download cannot switch every local location off.
            return Result.Ok().WithSuccess(new Warning("No bin locations could be downloaded."));
        }

        using var smsSqlConnection = new SqlConnection(pluginDatabaseService.SmsConnectionString);
        using var pcsSqlConnection = new SqlConnection(pluginDatabaseService.PcsConnectionString);

        await smsSqlConnection.OpenAsync();
        await pcsSqlConnection.OpenAsync();

        // Both collections are loaded before syncing, so the clean-up loops below only see rows
        // that existed before this run.
        var productAreas = await DbSmsProductLocation.LoadProductLocationsAsync(smsSqlConnection);
        var productLocations = await DbPcsProductLocation.LoadProductLocationAsync(pcsSqlConnection);

        await SyncProductLocations(productLocations, binLocationsResult.Value.BinLocations, pcsSqlConnection);
        await SyncProductAreas(productAreas, binLocationsResult.Value.BinLocations, smsSqlConnection);

        //Clean up deleted entries.
        var locations = binLocationsResult.Value.BinLocations.ToDictionary(x => x.Id.ToString());
        // Downloaded ids are keyed as strings and compared exactly with the stored integration id,
        // e.g. Id 42 becomes "42". ToDictionary throws on a repeated Id, and by then the sync
        // saves have already run.
        foreach (var productLocation in productLocations.LocationsByInt)
        {
            if (!locations.ContainsKey(productLocation.Value.IntegrationSystemProductLocationID))
            {
                // Only the active flag changes and the row is saved back; nothing is deleted.
                productLocation.Value.fldProductLocationActive = false; 
                await productLocation.Value.SaveAsync(pcsSqlConnection);
            }
        }
        
        // The SMS rows get the same treatment, matched on their own integration id field.
        foreach (var productLocation in productAreas.LocationsByInt)
        {
            if (!locations.ContainsKey(productLocation.Value.ProductLocationIntegrationID))
            {
                productLocation.Value.ProductLocationActive = false; 
                await productLocation.Value.SaveAsync(smsSqlConnection);
            }
        }
        
        return Result.Ok();
    }

    /// <summary>
    /// Creates or updates one PCS row per downloaded bin location, matched by Id in LocationsByInt.
    /// A location is active only when Status is non-blank and equals "Active" ignoring case, so
    /// "ACTIVE" counts but null, "" or "Inactive" give false.
    /// </summary>
    private async Task SyncProductLocations(DbPcsProductLocation.ProductLocations productLocations, List<Contracts.Response.BinLocation> binLocations,
        SqlConnection pcsSqlConnection)
    {
        foreach (var productLocation in binLocations)
        {
            if (!productLocations.LocationsByInt.TryGetValue(productLocation.Id, out var dbPcsProductLocation))
            {
                //Create
                var newProductLocation = new DbPcsProductLocation
                {
                    fldProductLocationDescription = productLocation.Name,
                    IntegrationSystemProductLocationID = productLocation.Id.ToString(),
                    fldProductLocationActive = !string.IsNullOrWhiteSpace(productLocation.Status) && productLocation.Status.Equals("Active", StringComparison.OrdinalIgnoreCase),
                };

                await newProductLocation.SaveAsync(pcsSqlConnection);

                continue;
            }

            // Existing rows have their name and active flag overwritten; their stored integration
            // id is left as it is.
            dbPcsProductLocation.fldProductLocationDescription = productLocation.Name;
            dbPcsProductLocation.fldProductLocationActive = !string.IsNullOrWhiteSpace(productLocation.Status) && productLocation.Status.Equals("Active", StringComparison.OrdinalIgnoreCase);
            await dbPcsProductLocation.SaveAsync(pcsSqlConnection);
        }
    }

    /// <summary>
    /// Runs the same create-or-update pass for the SMS rows, which also take SortOrder from the
    /// download.
    /// </summary>
    private async Task SyncProductAreas(SmsProductLocations productAreas, List<Contracts.Response.BinLocation> binLocations,
        SqlConnection smsSqlConnection)
    {
        foreach (var productLocation in binLocations)
        {
            if (!productAreas.LocationsByInt.TryGetValue(productLocation.Id, out var dbSmsProductLocation))
            {
                //Create
                var newProductLocation = new DbSmsProductLocation()
                {
                    ProductLocationDescription = productLocation.Name,
                    ProductLocationIntegrationID = productLocation.Id.ToString(),
                    ProductLocationActive = !string.IsNullOrWhiteSpace(productLocation.Status) && productLocation.Status.Equals("Active", StringComparison.OrdinalIgnoreCase),
                    SortOrder = productLocation.SortOrder,
                };

                await newProductLocation.SaveAsync(smsSqlConnection);

                continue;
            }

            dbSmsProductLocation.ProductLocationDescription = productLocation.Name;
            dbSmsProductLocation.ProductLocationActive = !string.IsNullOrWhiteSpace(productLocation.Status) && productLocation.Status.Equals("Active", StringComparison.OrdinalIgnoreCase);
            // Unlike the PCS pass, this one also rewrites the integration id, from Id.ToString().
            dbSmsProductLocation.ProductLocationIntegrationID = productLocation.Id.ToString();
            dbSmsProductLocation.SortOrder = productLocation.SortOrder;

            await dbSmsProductLocation.SaveAsync(smsSqlConnection);
        }
    }
}
