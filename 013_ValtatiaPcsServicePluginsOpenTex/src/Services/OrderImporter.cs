using Valtatia.PcsService.Common;
using Valtatia.PcsServicePlugins.OpenText.Config;
using Valtatia.PcsServicePlugins.OpenText.Database.SMS;
using Valtatia.PcsServicePlugins.OpenText.Dto;
using Valtatia.PcsServicePlugins.OpenText.Services.Interfaces;
using FluentResults;
using PlantControlSystem.Service.DataContracts;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using Ok = FluentResults.Result;

namespace Valtatia.PcsServicePlugins.OpenText.Services;

/// <summary>
/// Imports EDI purchase orders into the SMS, dropping any whose OpenText document ID is already
/// stored as an ExternalOrderID and mapping order lines to products by GTIN.
/// </summary>
public class OrderImporter : IOrderImporter
{
    private readonly IPluginDatabaseService _pluginDatabaseService;
    private readonly OrderConfig _orderConfig;
    private readonly EdiMetaData _ediMetaData;
    private string? _orderSource;

    public OrderImporter(IPluginDatabaseService pluginDatabaseService, OrderConfig orderConfig, EdiMetaData ediMetaData )
    {
        _pluginDatabaseService = pluginDatabaseService;
        _orderConfig = orderConfig;
        _ediMetaData = ediMetaData;
    }


    /// <summary>
    /// Removes duplicates from the caller's list in place, so after this call ediInterchanges holds
    /// only the orders that were attempted.
    /// </summary>
    public async Task<Result> ImportOrdersAsync(List<EdiInterchange> ediInterchanges, bool isAutoApproved = false)
    {
        if (ediInterchanges == null || ediInterchanges.Count == 0)
        {
            return Ok.Ok().WithSuccess("No orders to import.");
        }

        // Kept in a field so every order written by this call carries the same source;
        // isAutoApproved only changes this text.
        _orderSource = isAutoApproved ? "EDIB2B Order_Approved" : "EDIB2B Order";

        using var smsConnection = new SqlConnection(_pluginDatabaseService.SmsConnectionString);
        await smsConnection.OpenAsync();

        // Must run before CommitOrders, which imports every interchange still left in the list.
        var duplicatesResult = await CheckForDuplicates(ediInterchanges, smsConnection);

        var communicationResult = await CommitOrders(ediInterchanges, smsConnection);

        return new List<Result>
        {
            duplicatesResult,
            communicationResult
        }.Merge();
    }

    /// <summary>
    /// Only SMS orders inside the configured date window are compared, so an older import with the
    /// same document ID is not detected here.
    /// </summary>
    private async Task<Result> CheckForDuplicates(List<EdiInterchange> ediInterchanges, SqlConnection smsConnection)
    {
        var warnings = new List<Warning>();
        var ordersByCompany =  await DbSmsOrders.GetOrdersByCompany(
            smsConnection,
            DateTime.Now.AddDays(-_orderConfig.DuplicateOrderCheckStartCutOff),
            DateTime.Now.AddDays(_orderConfig.DuplicateOrderCheckEndCutOff) );
        // ToDictionary throws if two interchanges share an OpenTextDocumentID, so a batch with a
        // repeated document fails before anything is imported.
        var ediDictionary = ediInterchanges.ToDictionary(x => x.OpenTextDocumentID, x => x);
        foreach (var order in ordersByCompany)
        {
            if (ediDictionary.TryGetValue(order.ExternalOrderID, out var iFoundOrder))
            {
                ediInterchanges.Remove(iFoundOrder);
                // Duplicates come back as Success entries, not errors, so skipping them does not
                // fail the import.
                warnings.Add(new Warning($"Order with OpenText Document ID (ExternalOrderID) {order.ExternalOrderID} already exists in the SMS."));
            }
        }

        return Ok.Ok().WithSuccesses(warnings);
    }

    private async Task<Result> CommitOrders( List<EdiInterchange> ediInterchanges, SqlConnection smsConnection)
    {
        if (ediInterchanges.Count == 0)
        {
            return Ok.Ok().WithSuccess("No orders to process.");
        }

        var lstSuccesses = new List<Success>();
        var lstErrors = new List<Error>();

        // Products are loaded once per batch; a line whose GTIN is not in this lookup is left out
        // of the order with no error reported.
        var productsByGtin = await DbSmsProduct.GetByEanAsync(smsConnection);

        using var pcsConnection = new SqlConnection(_pluginDatabaseService.PcsConnectionString);
        await pcsConnection.OpenAsync();
        foreach (var ediInterchange in ediInterchanges)
        {
            // Each interchange gets its own pair of transactions, so one order failing does not
            // undo orders already committed.
            using var pcsTransaction = pcsConnection.BeginTransaction();
            using var smsTransaction = smsConnection.BeginTransaction();
            try
            {
                if(!_ediMetaData.CompaniesByVendorNo.TryGetValue(ediInterchange.VendorNo, out var companyDetails))
                {
                    // Returning here ends the whole batch and drops the successes and errors
                    // gathered for earlier interchanges.
                    return Ok.Fail(new Error($"Order No {ediInterchange.OrderNumber} was not saved could not map the company/customer."));
                }
                var soOrder = new Valtatia.SMSOrders.Data.SMSOrder()
                {
                    EmployeeID = _orderConfig.SmsEmployee.EmployeeID,
                    CustomerID = companyDetails.CompanyID,
                    SalesRepID = _orderConfig.SmsSalesRep.EmployeeID,
                    OrderDate = DateTime.Now,
                    DespatchDate = ediInterchange.DeliveryDate,
                    OrderNumber = ediInterchange.OrderNumber,
                    OrderSource = _orderSource,
                    Active = true,
                    OrderLocationID = await DbSmsOrdersLocation.GetMinLocation(smsConnection, smsTransaction),
                    IsPickup = false,
                    OrderPOReceiveConfirmed = true,
                    ExternalOrderID = ediInterchange.OpenTextDocumentID
                };
                {
                    // Line numbers count only the lines that matched a product, so with lines A,
                    // B, C and B unmatched, A gets 1 and C gets 2.
                    var orderDetailId = 1;
                    foreach (var orderLine in ediInterchange.OrderDetails)
                    {
                        if (productsByGtin.TryGetValue(orderLine.Gtin, out var smsProduct))
                        {
                            var item = new Valtatia.SMSOrders.Data.SMSOrderItem
                            {
                                Qty = orderLine.Quantity,
                                ItemType = orderLine.Uom,
                                HasBeenPicked = false,
                                ItemNotes = "",
                                OrderDetailsID = orderDetailId,
                                ProductCode = smsProduct.ProductPLUCode,
                                WeightBased = orderLine.Uom == "KG",
                                Taxable = smsProduct.ProductTax,
                                PriceExTax = orderLine.UnitPriceGst,
                                ExternalOrderLineID = orderLine.LineNo.ToString()
                            };
                            orderDetailId++;
                            soOrder.OrderItems.Add(item);
                        }
                    }
                }

                var importResult =
                    SMSOrders.SMSImport.ImportIgnoreInactive(smsConnection, smsTransaction, pcsConnection, pcsTransaction,
                        soOrder);

                // The PO control message is written inside smsTransaction, so it is rolled back
                // along with the order when no item is saved.
                await Database.SMS.DbSMSEDIControlMessages.InsertEdiControlMessage(new EdiControlMessage(
                    ediInterchange.InterchangeControlRefFrom,
                    string.Empty, // placeholder for response source interchange control reference
                    ediInterchange.EdiAddressReceiver, // reversed as we are sending back to the vendor who sent the orders
                    ediInterchange.EdiAddressSender,
                    "PO", // this represents the source document being acknowledged...
                    $"{ediInterchange.SmsOrderID}-{ediInterchange.OrderNumber}",
                    "7",
                    string.Empty
                ), smsConnection, smsTransaction);


                // The order is kept when at least one item was saved; with 3 items and 3 failures
                // both transactions roll back. An order with no matched lines gives 0 == 0 and is
                // rolled back.
                if (soOrder.OrderItems.Count != importResult.FailedItems.Count)
                {
                    smsTransaction.Commit();
                    pcsTransaction.Commit();
                    lstSuccesses.Add(new Success($"Order ID {importResult.OrderID} For {ediInterchange.BuyerName} Successfully imported!"));
                    // The FA row is written after commit, with no transaction, and is what
                    // LantetiaFunctionalAckSender later picks up and sends.
                    // Like the PO row, the received interchange reference goes in "from"; the sender
                    // reads it from there for the UCI segment.
                    await Database.SMS.DbSMSEDIControlMessages.InsertEdiControlMessage(new EdiControlMessage(
                        ediInterchange.InterchangeControlRefFrom,
                        string.Empty,
                        ediInterchange.EdiAddressReceiver, // reversed as we are sending back to the vendor who sent the orders
                        ediInterchange.EdiAddressSender,
                        "FA",
                        importResult.OrderID.ToString(),
                        "7",
                        string.Empty
                    ), smsConnection);

                }
                else
                {
                    smsTransaction.Rollback();
                    pcsTransaction.Rollback();
                }


                // Failed items are reported even when the order was committed, so a partly
                // imported order still turns the batch result into a failure.
                foreach (var failedItem in importResult.FailedItems)
                {
                    lstErrors.Add(new Error(
                        $"Product {failedItem.OrderLine.ProductCode} was not saved {failedItem.FailureReason}"));
                }
            }
            catch (Exception ex)
            {
                try { smsTransaction.Rollback(); } catch (Exception) { }
                try { pcsTransaction.Rollback(); } catch (Exception) { }
                lstErrors.Add(new ExceptionalError($"Failed to import Order {ediInterchange.OrderNumber} For {ediInterchange.BuyerName}", ex));
            }
        }
        // Any error discards the success messages and returns only the errors.
        return lstErrors.Count > 0 ? Ok.Fail(lstErrors) : Ok.Ok().WithSuccesses(lstSuccesses);
    }
}
