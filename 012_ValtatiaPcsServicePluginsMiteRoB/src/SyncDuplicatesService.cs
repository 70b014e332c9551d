/*
 * Reconciles duplicate Business Central retail receiving lines with the database order for the
 * same purchase order, and queues patch and create requests into dictionaries the caller passes
 * in. Each receiving key's lines are grouped by item number and summed. Each group is then
 * compared with the matching order line's outstanding quantity or weight. If the order covers the
 * whole sum, every line is patched at its own quantity and any surplus is queued as an
 * over-receipt line. Otherwise the lines are patched down in turn until the outstanding amount is
 * used up. The caller reads the results from the two request dictionaries and from the orders'
 * changed CurrentMaxLine values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FluentResults;
using Valtatia.SMSOrders;
using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.PcsServicePlugins.MiteRo.BusinessCentral;

public class SyncDuplicatesService : ISyncDuplicatesService
{
    /// <summary>
    /// All three dictionaries are changed in place. The same order object is reached from every
    /// receiving key that shares its purchase order number, so any CurrentMaxLine increments made
    /// for one key carry over to the next.
    /// </summary>
    public Result SyncDuplicates(ReceivingLinesDictionary<ReceivingLineList> dicDuplicateRetailReceivingLines, RequestDictionary<List<PatchRetailReceivingLine>> dicLinesToPatch, RequestDictionary<List<CreateRetailReceivingLineOverReceipt>> dicLinesToCreate, Dictionary<string, DbSmsOrders> dicDbOrdersByPurchaseOrderNumber, TaskData tdTaskData)
    {
        List<Success> successes = new List<Success>();
        foreach (KeyValuePair<ReceivingLinesKey, ReceivingLineList> kvpLine in dicDuplicateRetailReceivingLines)
        {
            // GroupBy never yields an empty group, so every item number maps to at least one line.
            var bcReceivingLinesByItemNumber = dicDuplicateRetailReceivingLines[kvpLine.Key].GroupBy(x => x.ItemNo).ToDictionary(x => x.Key, y => y.ToList());
            // A receiving key whose purchase order number has no database order is skipped, and it
            // queues nothing.
            if (dicDbOrdersByPurchaseOrderNumber.TryGetValue(kvpLine.Key.PurchaseOrderNumber, out var dbOrdersForPO))
            {
                foreach (var kvpBcLines in bcReceivingLinesByItemNumber)
                {
                    RetailReceivingLine firstBcLine = kvpBcLines.Value.FirstOrDefault();
                    // CompareString with false makes a binary comparison, so the item numbers must
                    // match exactly, including case. When several order lines match, only the
                    // first is used.
                    var dbOrderLine = dbOrdersForPO.OrderLines.FirstOrDefault(x => Operators.CompareString(x.Product.IntegrationSystemProductID, firstBcLine.ItemNo, false) == 0);
                    // The duplicates are summed so the order's single outstanding figure is
                    // weighed against everything Business Central holds for this item.
                    decimal totalBcQuantity = kvpBcLines.Value.Sum(x => x.OrderedQty);
                    // Weight-based lines compare by weight and the others by quantity. A null flag
                    // counts as not weight-based.
                    decimal outstandingDbQuantity = dbOrderLine.OrderItemWeightBased == true ? (decimal)dbOrderLine.OrderItemWeight : (decimal)dbOrderLine.OrderItemQuantity;
                    if (outstandingDbQuantity >= totalBcQuantity)
                    {
                        foreach (var bcReceivingLine in kvpBcLines.Value)
                        {
                            // A new wrapper is built for each request. Requests gather under one
                            // key only as far as the wrapper's equality treats wrappers of the
                            // same order as equal.
                            DbSmsOrders.DbSmsOrdersWrapper dbSmsOrdersWrapper = new DbSmsOrders.DbSmsOrdersWrapper(dbOrdersForPO);
                            if (!dicLinesToPatch.ContainsKey(dbSmsOrdersWrapper))
                                dicLinesToPatch.Add(dbSmsOrdersWrapper, new List<PatchRetailReceivingLine> { new PatchRetailReceivingLine() { LineNo = Conversions.ToString(bcReceivingLine.LineNo), OrderID = dbOrdersForPO.OrderID, DocumentNo = kvpLine.Key.RetailReceivingNumber, ItemNumber = dbOrderLine.Product.IntegrationSystemProductID, Quantity = bcReceivingLine.OrderedQty } });
                            else
                                dicLinesToPatch[dbSmsOrdersWrapper].Add(new PatchRetailReceivingLine() { LineNo = Conversions.ToString(bcReceivingLine.LineNo), OrderID = dbOrdersForPO.OrderID, DocumentNo = kvpLine.Key.RetailReceivingNumber, ItemNumber = dbOrderLine.Product.IntegrationSystemProductID, Quantity = bcReceivingLine.OrderedQty });
                            // The message gives the database line ID, not the receiving line
                            // number being patched.
                            successes.Add(new Success($"SUCCESS PLU: {dbOrderLine.Product.ProductPLUCode} Document Number: {kvpLine.Key.RetailReceivingNumber} Line Number: {dbOrderLine.OrdersDetailOnlineLineID} BC ID: {dbOrderLine.Product.IntegrationSystemProductID} added for patch."));
                        }
                        // Example: outstanding 12 with lines of 4 and 5 patches both at their own
                        // quantity and leaves 3 for over-receipt. When the two amounts are equal,
                        // the difference is 0 and nothing is created.
                        var quantityOverreceipt = outstandingDbQuantity - totalBcQuantity;
                        if (quantityOverreceipt > 0)
                        {
                            DbSmsOrders.DbSmsOrdersWrapper dbSmsOrdersWrapper = new DbSmsOrders.DbSmsOrdersWrapper(dbOrdersForPO);
                            (dbOrdersForPO).CurrentMaxLine = checked((dbOrdersForPO).CurrentMaxLine + 10000);
                            if (!dicLinesToCreate.ContainsKey(dbSmsOrdersWrapper))
                                dicLinesToCreate.Add(dbSmsOrdersWrapper, new List<CreateRetailReceivingLineOverReceipt> { new CreateRetailReceivingLineOverReceipt() { OverReceiptCode = tdTaskData.OverreceiptCode, OverReceiptQty = quantityOverreceipt, ItemNumber = dbOrderLine.Product.IntegrationSystemProductID, DocumentNo = kvpLine.Key.RetailReceivingNumber, LineNo = Conversions.ToString(dbOrdersForPO.CurrentMaxLine), OrderID = dbOrdersForPO.OrderID, Uri = new Uri($"{tdTaskData.BaseUri}/{tdTaskData.Environment}/ODataV4/Company('{tdTaskData.CompanyId}')/RetailReceivingLinesValtatia") } });
                            else
                                dicLinesToCreate[dbSmsOrdersWrapper].Add(new CreateRetailReceivingLineOverReceipt() { OverReceiptCode = tdTaskData.OverreceiptCode, OverReceiptQty = quantityOverreceipt, ItemNumber = dbOrderLine.Product.IntegrationSystemProductID, DocumentNo = kvpLine.Key.RetailReceivingNumber, LineNo = Conversions.ToString(dbOrdersForPO.CurrentMaxLine), OrderID = dbOrdersForPO.OrderID, Uri = new Uri($"{tdTaskData.BaseUri}/{tdTaskData.Environment}/ODataV4/Company('{tdTaskData.CompanyId}')/RetailReceivingLinesValtatia") });
                            successes.Add(new Success($"SUCCESS PLU: {dbOrderLine.Product.ProductPLUCode} Document Number: {kvpLine.Key.RetailReceivingNumber} " + $"Line Number: {dbOrderLine.OrdersDetailOnlineLineID} BC ID: {dbOrderLine.Product.IntegrationSystemProductID} added for create."));
                        }
                    }
                    else if (outstandingDbQuantity <= totalBcQuantity)
                    {
                        foreach (var bcReceivingLine in kvpBcLines.Value)
                        {
                            DbSmsOrders.DbSmsOrdersWrapper dbSmsOrdersWrapper = new DbSmsOrders.DbSmsOrdersWrapper(dbOrdersForPO);
                            // Lines are consumed in order. Earlier lines keep their full quantity.
                            // The first line that reaches the remaining outstanding quantity is
                            // patched down to it, and any later lines are patched to zero.
                            // Example: outstanding 10 and lines 4, 4, 5. The first two
                            // lines stay at 4 and 4, leaving 2 outstanding. The third line is
                            // patched to 2, and any further lines are patched to 0.
                            if (outstandingDbQuantity <= bcReceivingLine.OrderedQty)
                            {
                                // This patch sets the line to what is still outstanding, not to
                                // its ordered quantity.
                                if (!dicLinesToPatch.ContainsKey(dbSmsOrdersWrapper))
                                    dicLinesToPatch.Add(dbSmsOrdersWrapper, new List<PatchRetailReceivingLine> { new PatchRetailReceivingLine() { LineNo = Conversions.ToString(bcReceivingLine.LineNo), OrderID = dbOrdersForPO.OrderID, DocumentNo = kvpLine.Key.RetailReceivingNumber, ItemNumber = dbOrderLine.Product.IntegrationSystemProductID, Quantity = outstandingDbQuantity } });
                                else
                                    dicLinesToPatch[dbSmsOrdersWrapper].Add(new PatchRetailReceivingLine() { LineNo = Conversions.ToString(bcReceivingLine.LineNo), OrderID = dbOrdersForPO.OrderID, DocumentNo = kvpLine.Key.RetailReceivingNumber, ItemNumber = dbOrderLine.Product.IntegrationSystemProductID, Quantity = outstandingDbQuantity });
                                successes.Add(new Success($"SUCCESS PLU: {dbOrderLine.Product.ProductPLUCode} Document Number: {kvpLine.Key.RetailReceivingNumber} Line Number: {dbOrderLine.OrdersDetailOnlineLineID} BC ID: {dbOrderLine.Product.IntegrationSystemProductID} added for patch."));
                                // Zeroing the counter makes this branch catch every later line, so
                                // each is patched to 0.
                                outstandingDbQuantity = 0;
                            }
                            else
                            {
                                if (!dicLinesToPatch.ContainsKey(dbSmsOrdersWrapper))
                                    dicLinesToPatch.Add(dbSmsOrdersWrapper, new List<PatchRetailReceivingLine> { new PatchRetailReceivingLine() { LineNo = Conversions.ToString(bcReceivingLine.LineNo), OrderID = dbOrdersForPO.OrderID, DocumentNo = kvpLine.Key.RetailReceivingNumber, ItemNumber = dbOrderLine.Product.IntegrationSystemProductID, Quantity = bcReceivingLine.OrderedQty } });
                                else
                                    dicLinesToPatch[dbSmsOrdersWrapper].Add(new PatchRetailReceivingLine() { LineNo = Conversions.ToString(bcReceivingLine.LineNo), OrderID = dbOrdersForPO.OrderID, DocumentNo = kvpLine.Key.RetailReceivingNumber, ItemNumber = dbOrderLine.Product.IntegrationSystemProductID, Quantity = bcReceivingLine.OrderedQty });
                                successes.Add(new Success($"SUCCESS PLU: {dbOrderLine.Product.ProductPLUCode} Document Number: {kvpLine.Key.RetailReceivingNumber} Line Number: {dbOrderLine.OrdersDetailOnlineLineID} BC ID: {dbOrderLine.Product.IntegrationSystemProductID} added for patch."));
                                // A line that fits within the remainder keeps its quantity, and
                                // the remainder shrinks for the next line.
                                outstandingDbQuantity -= bcReceivingLine.OrderedQty;
                            }
                        }

                    }
                }
            }
        }

        // No path adds a failure, so the result is always Ok and carries one success message per
        // queued request.
        return Result.Ok().WithSuccesses(successes);
    }
}
