/*
 * Builds invoice EDI documents for Lantetia orders that the database reports as ready for
 * invoicing, uploads them, and records each successful upload. SendResponse checks the config
 * type, opens one SMS connection, finds the company by name and reads the order IDs. For each
 * order it loads the invoice table and draws a number from the shared SequenceNumberGenerator.
 * That same number goes into both the OrderInvoice and an EdiControlMessage. Only when the upload
 * succeeds are the control message inserted and the order flagged as uploaded, so a failed upload
 * leaves no database trace.
 */
using Valtatia.PcsServicePlugins.OpenText.Api;
using Valtatia.PcsServicePlugins.OpenText.Config;
using Valtatia.PcsServicePlugins.OpenText.Database.SMS;
using Valtatia.PcsServicePlugins.OpenText.DataStructures.Lantetia;
using Valtatia.PcsServicePlugins.OpenText.Dto;
using Valtatia.PcsServicePlugins.OpenText.Services.Interfaces;
using FluentResults;
using PlantControlSystem.Service.DataContracts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Threading.Tasks;

namespace Valtatia.PcsServicePlugins.OpenText.Services.Lantetia;

/// <summary>
/// Sends the order invoices for orders that have been sent back to the vendor
/// indicating that they have been accepted.
/// </summary>
public class LantetiaOrderInvoiceSender : Interfaces.IResponseSender
{
    private readonly IPluginDatabaseService _pluginDatabaseService;
    private readonly IDatabaseService _databaseService;
    private readonly IOpenTextApiClient _openTextApi;
    private readonly OpenTextConfig _openTextConfig;
    private readonly EdiMetaData _ediMetaData;
    /// <summary>
    /// This generator is shared across senders. Its counter is seeded by its Init method, and
    /// without Init the first number handed out is 1.
    /// </summary>
    private readonly SequenceNumberGenerator _sequenceNumberGenerator;

    public LantetiaOrderInvoiceSender(
        IPluginDatabaseService pluginDatabaseService, 
        IDatabaseService databaseService,
        IOpenTextApiClient openTextApiClient, 
        OpenTextConfig openTextConfig, 
        EdiMetaData ediMetaData,
        SequenceNumberGenerator sequenceNumberGenerator)
    {
        _pluginDatabaseService = pluginDatabaseService;
        _databaseService = databaseService;
        _openTextApi = openTextApiClient;
        _openTextConfig = openTextConfig;
        _ediMetaData = ediMetaData;
        _sequenceNumberGenerator = sequenceNumberGenerator;
    }

    public async Task<Result> SendResponse(TaskConfigBase config)
    {
        if (config is not UploadConfig uploadConfig)
        {
            return Result.Fail(new Error("Config is incorrect type expected UploadConfig in LantetiaOrderInvoiceSender."));
        }

        var results = new List<Result>();

        // The reads, the control message inserts and the order updates all use this one
        // connection, which is disposed at the end of the method.
        using var sqlConnection = new SqlConnection(_pluginDatabaseService.SmsConnectionString);
        await sqlConnection.OpenAsync();
        
        if (!_ediMetaData.CompaniesByName.TryGetValue("Lantetia", out var companyDetails))
        {
            return Result.Fail("LantetiaOrderInvoiceSender.SendResponse could not find Lantetia in the dictionary.");
        }

        var ordersReadyForInvoicing = _databaseService.GetOrderIdsForInvoicing(sqlConnection, companyDetails.CompanyID);

        foreach (DataRow row in ordersReadyForInvoicing.Rows)
        {
            
            // The value starts at -1 so that the catch block still has an ID to report when
            // parsing OrderID itself throws.
            long orderId = -1;
            try
            {
                // The cell is read through ToString and long.Parse, so a DBNull or non-numeric
                // OrderID throws and is recorded by the catch below.
                orderId = long.Parse(row["OrderID"].ToString());
                var invoice = _databaseService.GetInvoiceAsync(sqlConnection, orderId);
                // An order with no invoice rows counts as a success with a note and is skipped
                // before a sequence number is drawn.
                if (invoice.Rows.Count == 0)
                {
                    results.Add(Result.Ok().WithSuccess($"Order: {orderId} returned an empty datable when creating purchase order functional acks."));
                    continue;
                }
                // A number is drawn only for orders that have invoice rows. It is used up even if
                // the upload later fails, so the numbers stored in the database can have gaps.
                var incNumber = _sequenceNumberGenerator.GetNextNumber();
                // The control message is built before the upload but is written only after a
                // successful upload.
                var ediControlMessage = new EdiControlMessage(
                    incNumber.ToString(),
                    string.Empty,
                    _ediMetaData.EdiAddress,
                    companyDetails.GroupEdiAddress,
                    "Invoice",
                    orderId.ToString(),
                    7.ToString(),
                    string.Empty
                );

                var invoiceEdi = new OrderInvoice(
                    invoice, 
                    _ediMetaData.EdiAddress,
                    companyDetails.GroupEdiAddress,
                    orderId, 
                    _ediMetaData.SenderAbn,
                    _openTextConfig, 
                    incNumber);
                
                var uploadResult = await _openTextApi.SendEdiAsync(invoiceEdi, uploadConfig);

                if (uploadResult.IsSuccess)
                {
                    // The control message is inserted first and the order is flagged afterwards;
                    // both writes happen only on success.
                    await DbSMSEDIControlMessages.InsertEdiControlMessage(ediControlMessage, sqlConnection );

                    await DbSmsOrders.UpdateOrderUploaded(
                        true,
                        orderId, 
                        sqlConnection);
                }

                results.Add(uploadResult);
            }
            catch (Exception ex)
            {
                // An exception for one order is recorded with its ID, and the loop moves on to the
                // next order.
                results.Add(Result.Fail(new ExceptionalError($"Exception caught in LantetiaOrderInvoiceSender.SendResponse for order Id {orderId}", ex)));
            }
        }
        // The merged Result fails if any order failed.
        return results.Merge();
    }
}
