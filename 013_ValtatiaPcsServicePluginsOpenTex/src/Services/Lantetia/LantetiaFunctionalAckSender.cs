/*
 * Sends the functional acknowledgements stored in the SMS database for the Lantetia group EDI
 * address to the OpenText API, and records each one that succeeds. SendResponse checks the config
 * type and looks up the company in EdiMetaData. It then loads control messages of type "FA" in a
 * window around now and posts a FunctionalAcknowledgement for each row. After a successful send it
 * rewrites the row's control numbers and saves the row over the same open connection. The outcome
 * of each row, including any caught exception, is merged into one Result.
 */
using Valtatia.PcsServicePlugins.OpenText.Api;
using Valtatia.PcsServicePlugins.OpenText.Config;
using Valtatia.PcsServicePlugins.OpenText.Database.SMS;
using Valtatia.PcsServicePlugins.OpenText.DataStructures.Lantetia;
using Valtatia.PcsServicePlugins.OpenText.Dto;
using FluentResults;
using PlantControlSystem.Service.DataContracts;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading.Tasks;

namespace Valtatia.PcsServicePlugins.OpenText.Services.Lantetia;

public class LantetiaFunctionalAckSender : Interfaces.IResponseSender
{
    private readonly IPluginDatabaseService _pluginDatabaseService;
    private readonly IOpenTextApiClient _openTextApi;
    private readonly EdiMetaData _ediMetaData;

    public LantetiaFunctionalAckSender(
        IPluginDatabaseService pluginDatabaseService,
        IOpenTextApiClient openTextApi,
        EdiMetaData ediMetaData)
    {
        _pluginDatabaseService = pluginDatabaseService;
        _openTextApi = openTextApi;
        _ediMetaData = ediMetaData;
    }

    public async Task<Result> SendResponse(TaskConfigBase  config)
    {
        // Only an UploadConfig is accepted, because SendEdiAsync needs it; any other config fails
        // before a database connection is opened.
        if (config is not UploadConfig uploadConfig)
        {
            return Result.Fail(new Error("Config is incorrect type expected UploadConfig in LantetiaFunctionalAckSender."));
        }

        var sendResults = new List<Result>();
        if (!_ediMetaData.CompaniesByName.TryGetValue("Lantetia", out var companyDetails))
        {
            return Result.Fail("LantetiaFunctionalAckSender.SendResponse could not find Lantetia in the dictionary.");
        }
        // This one connection serves both the load and every SaveAsync in the loop, and it is
        // disposed when the method returns.
        using var sqlConnection = new SqlConnection(_pluginDatabaseService.SmsConnectionString);
        await sqlConnection.OpenAsync();

        // The window runs from five days before DateTime.Now to five days after it; at noon on day
        // 10, for example, rows from noon on day 5 to noon on day 15 are loaded.
        var acknowledgements = await DbSMSEDIControlMessages.LoadByMessageTypeAsync(
            "FA",
            companyDetails.GroupEdiAddress,
            DateTime.Now.AddDays(-5),
            DateTime.Now.AddDays(5),
            sqlConnection);

        foreach (var acknowledgement in acknowledgements)
        {
            try
            {
                var ack = new FunctionalAcknowledgement(
                    acknowledgement.EDIAddressSender,
                    acknowledgement.EDIAddressReceiver,
                    acknowledgement.InterchangeControlNoFrom,
                    acknowledgement.ID,
                    acknowledgement.MessageNo);
                var result = await _openTextApi.SendEdiAsync(ack, uploadConfig);
                if (result.IsSuccess)
                {
                    
                    // The order of these lines matters: the old InterchangeControlNoFrom must be
                    // copied into InterchangeControlNoTo before From is overwritten with the row
                    // ID, or the original number would be lost.
                    acknowledgement.InterchangeControlNoTo = acknowledgement.InterchangeControlNoFrom;
                    acknowledgement.InterchangeControlNoFrom = acknowledgement.ID.ToString();
                    acknowledgement.Sent = true;
                    await acknowledgement.SaveAsync(sqlConnection);
                }
                // A failed send is still recorded, but its row is not saved, so its Sent flag
                // keeps the value it was loaded with.
                sendResults.Add(result);
            }
            catch(Exception ex)
            {
                // An exception on one acknowledgement is recorded and the loop goes on with the
                // next row.
                sendResults.Add(new ExceptionalError($"Exception caught in LantetiaFunctionalAckSender.SendResponse while sending functional ack ID {acknowledgement.ID}.", ex));
            }
        }
        // Merge gives one Result that fails if any row failed; with no rows loaded it is a
        // success.
        return sendResults.Merge();
    }
}
