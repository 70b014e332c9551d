/*
 * Reads the SMS order ids awaiting acknowledgement for the Lantetia company. For each one it
 * builds a PurchaseOrderAcknowledgement from its SMS rows and uploads it through the OpenText
 * client; on success it records an ORDRSP control message and marks the order as uploaded. All
 * database work shares one SMS connection opened per call, and each order takes a fresh
 * interchange reference from the sequence generator.
 */
using Valtatia.PcsServicePlugins.OpenText.Api;
using Valtatia.PcsServicePlugins.OpenText.Config;
using Valtatia.PcsServicePlugins.OpenText.DataStructures;
using Valtatia.PcsServicePlugins.OpenText.DataStructures.Lantetia;
using Valtatia.PcsServicePlugins.OpenText.Database.SMS;
using Valtatia.PcsServicePlugins.OpenText.Dto;
using Valtatia.PcsServicePlugins.OpenText.Extensions;
using Valtatia.PcsServicePlugins.OpenText.Services.Interfaces;
using FluentResults;
using PlantControlSystem.Service.DataContracts;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading.Tasks;

namespace Valtatia.PcsServicePlugins.OpenText.Services.Lantetia
{
    /// <summary>
    /// Builds and uploads ORDRSP acknowledgements for Lantetia orders that are waiting for one. Each
    /// order succeeds or fails on its own.
    /// </summary>
    public class LantetiaPurchaseOrderAckSender : IResponseSender
    {
        /// <summary>
        /// Constructor-supplied dependencies; pluginDatabaseService provides the SMS connection
        /// string and databaseService the order queries.
        /// </summary>
        IPluginDatabaseService pluginDatabaseService;
        IDatabaseService databaseService;
        OpenTextConfig openTextConfig;
        OrderConfig orderConfig;
        IOpenTextApiClient openTextApiClient;

        EdiMetaData ediMetaData;
        SequenceNumberGenerator sequenceNumberGenerator;

        public LantetiaPurchaseOrderAckSender(IPluginDatabaseService pluginDatabaseService,
            IDatabaseService databaseService,
            OpenTextConfig openTextConfig,
            OrderConfig orderConfig,
            IOpenTextApiClient openTextApiClient,
            EdiMetaData ediMetaData,
            SequenceNumberGenerator sequenceNumberGenerator)
        {
            this.pluginDatabaseService = pluginDatabaseService;
            this.databaseService = databaseService;
            this.openTextConfig = openTextConfig;
            this.orderConfig = orderConfig;
            this.openTextApiClient = openTextApiClient;
            this.ediMetaData = ediMetaData;
            this.sequenceNumberGenerator = sequenceNumberGenerator;
        }

        public async Task<Result> SendResponse(TaskConfigBase config)
        {
            // Any other config type fails the whole call before a connection is opened.
            if (config is not UploadConfig uploadConfig)
                return Result.Fail(new Error("Config is incorrect type expected UploadConfig in LantetiaPurchaseOrderAckSender."));

            var results = new List<Result>();

            using var sqlConnection = new SqlConnection(pluginDatabaseService.SmsConnectionString);
            await sqlConnection.OpenAsync();

            // It can never be the case that we don't find the company except if it is malformed.
            if (!ediMetaData.CompaniesByName.TryGetValue("Lantetia", out var companyDetails))
                return Result.Fail($"LantetiaPurchaseOrderAckSender.SendResponse could not find Lantetia in the dictionary.");

            var rows = databaseService.GetOrderIdsForPurchaseOrderAcknowledgments(sqlConnection, companyDetails.CompanyID);

            foreach (System.Data.DataRow row in rows.Rows)
            {
                // -1 stays in the error message when the OrderID column cannot be parsed.
                var orderId = -1L;
                try
                {
                    orderId = long.Parse(row["OrderID"].ToString());
                    var datatable = databaseService.GetPurchaseOrderAcknowledgement(sqlConnection, orderId);
                    // An order with no acknowledgement rows is recorded as a failure and skipped
                    // before a sequence number is taken.
                    if (datatable.Rows.Count == 0)
                    {
                        results.Add(new Error($"Order: {orderId} returned an empty datable when creating purchase order functional acks."));
                        continue;
                    }


                    var receiverEdiAddress = companyDetails.GroupEdiAddress;
                    // The number is taken before the upload, so a failed upload still uses it up;
                    // the same value goes into both the control message and the acknowledgement.
                    var interchangeControlReference = sequenceNumberGenerator.GetNextNumber();

                    var edi = new EdiControlMessage(interchangeControlReference.ToString(),
                        string.Empty,
                        ediMetaData.EdiAddress,
                        receiverEdiAddress,
                        "ORDRSP",
                        orderId.ToString(),
                        "7",
                        string.Empty
                        );

                    var po = new PurchaseOrderAcknowledgement(datatable, ediMetaData.EdiAddress, receiverEdiAddress, orderId, "", openTextConfig, orderConfig, interchangeControlReference);

                    var uploadResult = await openTextApiClient.SendEdiAsync(po, uploadConfig);

                    // Both SMS writes happen only after a successful upload; if either throws, the
                    // catch records a failure for this order although the upload already went
                    // through.
                    if (uploadResult.IsSuccess)
                    {
                        await DbSMSEDIControlMessages.InsertEdiControlMessage(edi, sqlConnection);

                        await DbSmsOrders.UpdatePurchaseOrderAcknowledgmentUploaded(true, orderId, sqlConnection);
                    }

                    // A failed upload is kept as-is, so its errors reach the merged result and the
                    // order is not marked uploaded.
                    results.Add(uploadResult);

                }
                catch (Exception e)
                {
                    results.Add(Result.Fail(new ExceptionalError($"Exception caught in LantetiaPurchaseOrderAckSender.SendResponse for order Id {orderId}", e)));
                }
            }

            // Merge fails if any order failed and succeeds when there were no orders at all.
            return results.Merge();
        }
    }
}
