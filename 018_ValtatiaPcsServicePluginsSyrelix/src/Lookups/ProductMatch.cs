/*
 * Holds the PCS and SMS records matched to Syrelix products and writes them to two databases in
 * one pass. SavePcsSmsProductsAsync collects the non-null records from every match into four
 * lists, then opens one connection and one transaction per database. It saves the PCS product,
 * additional and expiry lists before the SMS list. Any exception rolls back both transactions and
 * is returned as a failed Result instead of being thrown.
 */
using Valtatia.Logging;

using Valtatia.PcsServicePlugins.Syrelix.Contracts.Response;
using Valtatia.PcsServicePlugins.Syrelix.Database.PCS;
using Valtatia.PcsServicePlugins.Syrelix.Database.SMS;
using FluentResults;

using PlantControlSystem.Service.DataContracts;

using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading.Tasks;
using System.Linq;
using System;

namespace Valtatia.PcsServicePlugins.Syrelix.Lookups;

/// <summary>
/// Pairs one Syrelix product with whatever PCS and SMS records were matched to it; any of those
/// may be null when no match exists.
/// </summary>
public class ProductMatch
{
    public ProductMatch(ProductResponse syreLixProductValue, DbPcsProduct? pcsProductValue, DbPcsProductAdditional? pcsProductAdditionalValue, List<DbPcsProductExpiry>? pcsExpiriesValue, DbSmsProduct? smsProductValue)
    {
        SyrelixProduct = syreLixProductValue;
        PcsProduct = pcsProductValue;
        PcsProductAdditional = pcsProductAdditionalValue;
        SmsProduct = smsProductValue;
        PcsExpiries = pcsExpiriesValue;
    }

    public ProductResponse SyrelixProduct { get; private set; }
    public DbPcsProduct? PcsProduct { get; set; }
    public DbPcsProductAdditional? PcsProductAdditional { get; set; }
    public DbSmsProduct? SmsProduct { get; set; }
    public List<DbPcsProductExpiry>? PcsExpiries { get; set; }

    public static async Task<Result> SavePcsSmsProductsAsync(List<ProductMatch> productMatches, IPluginDatabaseService pluginDatabaseService)
    {
        List<DbPcsProduct> pcsProductsToSave = [];
        List<DbPcsProductAdditional> pcsProductAdditionalsToSave = [];
        List<DbPcsProductExpiry> pcsExpiriesToSave = [];
        List<DbSmsProduct> smsProductsToSave = [];

        // Add PCS Products
        pcsProductsToSave.AddRange(productMatches.Where(match => match.PcsProduct != null).Select(match => match.PcsProduct));
        pcsProductAdditionalsToSave.AddRange(productMatches.Where(match => match.PcsProductAdditional != null).Select(match => match.PcsProductAdditional));
        // Matches with a null or empty expiry list are skipped and the rest are flattened, so two
        // matches with three expiries each give six rows.
        pcsExpiriesToSave.AddRange(productMatches.Where(x => x.PcsExpiries != null && x.PcsExpiries.Count > 0).SelectMany(x => x.PcsExpiries));

        smsProductsToSave.AddRange(productMatches.Where(match => match.SmsProduct != null).Select(match => match.SmsProduct));

        // Both connection strings come from the plugin database service, and both connections and
        // transactions are disposed when the method returns.
        using var smsSqlConnection = new SqlConnection(pluginDatabaseService.SmsConnectionString);
        using var pscSqlConnection = new SqlConnection(pluginDatabaseService.PcsConnectionString);

        await smsSqlConnection.OpenAsync();
        await pscSqlConnection.OpenAsync();

        using var smsTransaction = smsSqlConnection.BeginTransaction();
        using var pcsTransaction = pscSqlConnection.BeginTransaction();

        try
        {
            await DbPcsProduct.SaveAsync(pcsProductsToSave, pscSqlConnection, pcsTransaction);
            await DbPcsProductAdditional.SaveAsync(pcsProductAdditionalsToSave, pscSqlConnection, pcsTransaction);
            await DbPcsProductExpiry.SaveAsync(pcsExpiriesToSave, pscSqlConnection, pcsTransaction);
            await DbSmsProduct.SaveAsync(smsProductsToSave, smsSqlConnection, smsTransaction);

            // Commits happen only after all four saves have succeeded, so a failure in any save
            // leaves both transactions uncommitted.
            smsTransaction.Commit();
            pcsTransaction.Commit();

            return Result.Ok();
        }
        catch (Exception exception)
        {
            // Each rollback is wrapped on its own, so a failure rolling back SMS still lets the
            // PCS rollback run, and neither hides the original exception.
            try { smsTransaction.Rollback(); } catch (Exception) { }
            try { pcsTransaction.Rollback(); } catch (Exception) { }

            Log.LogError("Error saving SMS/PCS products", exception);

            // The error keeps the exception as its cause, so callers can inspect it through the
            // Result.
            return Result.Fail(new ExceptionalError($"Exception caught in ProductMatch.SavePcsSmsProductsAsync. Message: {exception.Message}", exception));
        }
    }
}
