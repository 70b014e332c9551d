/*
 * Turns purchase orders from the order database into Business Central request batches for retail
 * receiving lines. SyncOrders matches each order line to a receiving line by item number. A match
 * becomes a patch of that line's quantity, an unmatched item becomes a new over-receipt line
 * numbered past the document's highest line, and an item with no Business Central code becomes an
 * error. GetWhereFilter keeps items found in the duplicate receiving lines out of that pass, and
 * the optional over-receipt and duplicate services then adjust the batches. Last, every patch line
 * gets its entity URI, and errors and successes come back beside the two batches.
 */
using Valtatia.BusinessCentral.Api;
using Valtatia.SMSOrders;
using FluentResults;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using PlantControlSystem.Service.DataContracts;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Valtatia.PcsServicePlugins.MiteRo.BusinessCentral
{
    /// <summary>
    /// Holds no state of its own; SyncOrders works on the dictionaries it is given and writes only
    /// to the order objects inside them (their CurrentMaxLine).
    /// </summary>
    public class SyncService : ISyncService
    {
        /// <summary>
        /// Placeholders are the company, the document number and the line number. The line number
        /// is left unquoted, so document "R1" line 20000 gives RetailReceivingLinesValtatia('R1',
        /// 20000).
        /// </summary>
        private const string m_strPurchaseOrderLinesTemplate = @"ODataV4/Company('{0}')/RetailReceivingLinesValtatia('{1}', {2})";

        /// <summary>
        /// Returns two results: the first carries the errors collected along the way, the second
        /// carries the patch batch and the create batch, both keyed by order wrapper, with the
        /// successes attached. Both batches are built in one pass over dicRetailReceivingLines,
        /// then passed in turn to the over-receipt and duplicate services when their TaskData
        /// switches are on.
        /// </summary>
        public (Result, Result<(RequestDictionary<List<PatchRetailReceivingLine>>, RequestDictionary<List<CreateRetailReceivingLineOverReceipt>>)>) SyncOrders(Dictionary<string, DbSmsOrders> dicDbOrdersByPurchaseOrderNumber, ReceivingLinesDictionary<ReceivingLineList> dicRetailReceivingLines, ReceivingLinesDictionary<ReceivingLineList> dicDuplicateRetailReceivingLines, TaskData tdTaskData, IPluginLoggerService plLoggerService)
        {
            // list gathers errors and list2 successes, including the messages returned by the two
            // services.
            List<Error> list = new List<Error>();
            List<Success> list2 = new List<Success>();
            // Each patch is kept paired with the receiving line it patches, so the over-receipt
            // service can see that line; the pairing is dropped before returning.
            RequestDictionary<List<(PatchRetailReceivingLine, RetailReceivingLine)>> dictionary = new RequestDictionary<List<(PatchRetailReceivingLine, RetailReceivingLine)>>();
            RequestDictionary<List<CreateRetailReceivingLineOverReceipt>> dictionary2 = new RequestDictionary<List<CreateRetailReceivingLineOverReceipt>>();
            // Each key pairs a purchase order number with a retail receiving number, so the loop
            // handles one receiving document at a time.
            foreach (KeyValuePair<ReceivingLinesKey, ReceivingLineList> keyValuePair in dicRetailReceivingLines)
            {
                // Same list as keyValuePair.Value.
                var list3 = dicRetailReceivingLines[keyValuePair.Key];
                DbSmsOrders dbSmsOrders;
                // A key whose purchase order is not in the database skips all matching and falls
                // through to the not-found error below.
                if (dicDbOrdersByPurchaseOrderNumber.TryGetValue(keyValuePair.Key.PurchaseOrderNumber, out dbSmsOrders))
                {
                    plLoggerService.LogInfo(string.Format("Got {0} Lines For RC {1} Got {2} Lines For PO {3}",
                        list3.Count,
                        keyValuePair.Key.RetailReceivingNumber,
                        dbSmsOrders.OrderLines.Count,
                        keyValuePair.Key.PurchaseOrderNumber));
                    // ToDictionary throws ArgumentException if two receiving lines in one list
                    // share an ItemNo, so each item must appear only once per document here.
                    Dictionary<string, RetailReceivingLine> dictionary3 = list3.ToDictionary(x => x.ItemNo);
                    // Seeds the order's line counter from the document's highest line number; it
                    // is reset for each receiving document, even when several documents share one
                    // purchase order.
                    dbSmsOrders.CurrentMaxLine = list3.MaxLineNumber;
                    // Order lines whose item also appears in this document's duplicate receiving
                    // lines are left out here and handled by the duplicates step.
                    using (IEnumerator<DbSmsOrdersDetails> enumerator2 = dbSmsOrders.OrderLines
                                                                          .Where(this.GetWhereFilter(dicDuplicateRetailReceivingLines, keyValuePair.Key.PurchaseOrderNumber, keyValuePair.Key.RetailReceivingNumber))
                                                                          .GetEnumerator())
                    {
                        while (enumerator2.MoveNext())
                        {
                            var dbSmsOrdersDetails = enumerator2.Current;
                            RetailReceivingLine retailReceivingLine;
                            // Matching is an exact dictionary lookup of the product's integration
                            // ID against the receiving lines' ItemNo.
                            if (dictionary3.TryGetValue(dbSmsOrdersDetails.Product.IntegrationSystemProductID, out retailReceivingLine))
                            {
                                // A new wrapper is built for every line, so lines join one group
                                // only through the wrapper's Equals and GetHashCode, as dictionary
                                // keys do.
                                var dbSmsOrdersWrapper = new DbSmsOrders.DbSmsOrdersWrapper(dbSmsOrders);
                                if (dictionary.ContainsKey(dbSmsOrdersWrapper))
                                {
                                    // Quantity is the weight for weight-based lines, with a
                                    // missing weight counted as zero, and otherwise the ordered
                                    // quantity; .Value throws if a non-weight line has no
                                    // quantity.
                                    dictionary[dbSmsOrdersWrapper].Add((new PatchRetailReceivingLine
                                    {
                                        LineNo = Conversions.ToString(retailReceivingLine.LineNo),
                                        OrderID = dbSmsOrders.OrderID,
                                        DocumentNo = keyValuePair.Key.RetailReceivingNumber,
                                        ItemNumber = dbSmsOrdersDetails.Product.IntegrationSystemProductID,
                                        Quantity = (dbSmsOrdersDetails.OrderItemWeightBased ? dbSmsOrdersDetails.OrderItemWeight ?? 0m : dbSmsOrdersDetails.OrderItemQuantity).Value
                                    }, retailReceivingLine));
                                }
                                else
                                {
                                    dictionary.Add(dbSmsOrdersWrapper, new List<(PatchRetailReceivingLine, RetailReceivingLine)>
                                    {
                                        (new PatchRetailReceivingLine
                                        {
                                            LineNo = Conversions.ToString(retailReceivingLine.LineNo),
                                            OrderID = dbSmsOrders.OrderID,
                                            DocumentNo = keyValuePair.Key.RetailReceivingNumber,
                                            ItemNumber = dbSmsOrdersDetails.Product.IntegrationSystemProductID,
                                            Quantity = (dbSmsOrdersDetails.OrderItemWeightBased ? dbSmsOrdersDetails.OrderItemWeight ?? 0m : dbSmsOrdersDetails.OrderItemQuantity).Value
                                        }, retailReceivingLine)
                                    });
                                }
                                list2.Add(new Success(string.Format("SUCCESS PLU: {0} Document Number: {1} Line Number: {2} BC ID: {3} added for patch.",
                                    dbSmsOrdersDetails.Product.ProductPLUCode,
                                    keyValuePair.Key.RetailReceivingNumber,
                                    retailReceivingLine.LineNo,
                                    dbSmsOrdersDetails.Product.IntegrationSystemProductID)));
                            }
                            else if (string.IsNullOrWhiteSpace(dbSmsOrdersDetails.Product.IntegrationSystemProductID))
                            {
                                list.Add(new Error(string.Format("The Product PLU: {0} for Order: {1} does not have a BC Ixxxx code", dbSmsOrdersDetails.Product.ProductPLUCode, keyValuePair.Key.PurchaseOrderNumber)));
                            }
                            else
                            {
                                // Each unmatched item takes a line number 10000 past the current
                                // maximum: with a document maximum of 30000, the first new line
                                // gets 40000 and the second 50000.
                                DbSmsOrders dbSmsOrders2 = dbSmsOrders;
                                // checked makes the addition throw OverflowException instead of
                                // wrapping if the counter passes its type's maximum.
                                checked
                                {
                                    dbSmsOrders2.CurrentMaxLine += 10000;
                                }
                                var dbSmsOrdersWrapper = new DbSmsOrders.DbSmsOrdersWrapper(dbSmsOrders);
                                if (dictionary2.ContainsKey(dbSmsOrdersWrapper))
                                {
                                    // Create lines get their collection URI here, while patch
                                    // lines get theirs only at the end; the over-receipt code
                                    // comes from TaskData.
                                    dictionary2[dbSmsOrdersWrapper].Add(new CreateRetailReceivingLineOverReceipt
                                    {
                                        OverReceiptCode = tdTaskData.OverreceiptCode,
                                        OverReceiptQty = (dbSmsOrdersDetails.OrderItemWeightBased ? dbSmsOrdersDetails.OrderItemWeight ?? 0m : dbSmsOrdersDetails.OrderItemQuantity).Value,
                                        ItemNumber = dbSmsOrdersDetails.Product.IntegrationSystemProductID,
                                        DocumentNo = keyValuePair.Key.RetailReceivingNumber,
                                        LineNo = Conversions.ToString(dbSmsOrders.CurrentMaxLine),
                                        OrderID = dbSmsOrders.OrderID,
                                        Uri = new Uri(string.Format("{0}/{1}/ODataV4/Company('{2}')/RetailReceivingLinesValtatia", tdTaskData.BaseUri, tdTaskData.Environment, tdTaskData.CompanyId))
                                    });
                                }
                                else
                                {
                                    dictionary2.Add(dbSmsOrdersWrapper, new List<CreateRetailReceivingLineOverReceipt>
                                    {
                                        new CreateRetailReceivingLineOverReceipt
                                        {
                                            OverReceiptCode = tdTaskData.OverreceiptCode,
                                            OverReceiptQty = (dbSmsOrdersDetails.OrderItemWeightBased ? dbSmsOrdersDetails.OrderItemWeight ?? 0m : dbSmsOrdersDetails.OrderItemQuantity).Value,
                                            ItemNumber = dbSmsOrdersDetails.Product.IntegrationSystemProductID,
                                            DocumentNo = keyValuePair.Key.RetailReceivingNumber,
                                            LineNo = Conversions.ToString(dbSmsOrders.CurrentMaxLine),
                                            OrderID = dbSmsOrders.OrderID,
                                            Uri = new Uri(string.Format("{0}/{1}/ODataV4/Company('{2}')/RetailReceivingLinesValtatia", tdTaskData.BaseUri, tdTaskData.Environment, tdTaskData.CompanyId))
                                        }
                                    });
                                }
                                list2.Add(new Success(string.Format("SUCCESS PLU: {0} Document Number: {1} Line Number: {2} BC ID: {3} added for create.",
                                    dbSmsOrdersDetails.Product.ProductPLUCode,
                                    keyValuePair.Key.RetailReceivingNumber,
                                    dbSmsOrders.CurrentMaxLine,
                                    dbSmsOrdersDetails.Product.IntegrationSystemProductID)));
                            }
                        }
                        // continue skips the not-found error, so that error is reached only when
                        // the purchase order lookup fails.
                        continue;
                    }
                }
                // The key itself is formatted into the message, so the text depends on the key's
                // ToString.
                list.Add(new Error(string.Format("The Purchase Order: {0} was not found for the Retail Receiving Lines", keyValuePair.Key)));
            }
            // The over-receipt step runs only when there are patch lines, and before the patches
            // are stripped of their receiving lines; it gets both batches.
            if (tdTaskData.SplitOverreceiptLines && dictionary.Count > 0)
            {
                Result<int> result = AutofacProvider.ResolveDependency<IOverReceiptService>().CreateOverReceiptLines(dictionary, dictionary2, tdTaskData);
                list2.AddRange(result.Successes.Cast<Success>());
                list.AddRange(result.Errors.Cast<Error>());
            }
            RequestDictionary<List<PatchRetailReceivingLine>> requestDictionary = new RequestDictionary<List<PatchRetailReceivingLine>>();
            using (Dictionary<DbSmsOrders.DbSmsOrdersWrapper, List<(PatchRetailReceivingLine, RetailReceivingLine)>>.Enumerator enumerator = dictionary.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    var keyValuePair2 = enumerator.Current;
                    // Keeps only the patch from each pair, giving the shape that is returned.
                    requestDictionary.Add(keyValuePair2.Key, keyValuePair2.Value.Select(x => x.Item1).ToList<PatchRetailReceivingLine>());
                }
            }
            // The duplicates step runs after the over-receipt step and gets the stripped patch
            // batch, the create batch and the orders.
            if (tdTaskData.SplitDuplicateReceivalLines && dicDuplicateRetailReceivingLines.Count > 0)
            {
                Result result2 = AutofacProvider.ResolveDependency<ISyncDuplicatesService>().SyncDuplicates(dicDuplicateRetailReceivingLines, requestDictionary, dictionary2, dicDbOrdersByPurchaseOrderNumber, tdTaskData);
                list2.AddRange(result2.Successes.Cast<Success>());
                list.AddRange(result2.Errors.Cast<Error>());
            }
            // URIs are set last so that every patch in requestDictionary at that point, including
            // any the duplicates step leaves there, gets one.
            SetReceivingLinesPayloadAndUris(requestDictionary, tdTaskData);
            // Errors travel in the first result and successes on the second, so callers must read
            // both to see the full outcome.
            return (Result.Fail(list), Result.Ok((requestDictionary, dictionary2)).WithSuccesses(list2));
        }

        /// <summary>
        /// Builds the predicate SyncOrders uses to leave out order lines whose items already appear
        /// among the duplicate receiving lines for one purchase order and receiving document.
        /// </summary>
        public Func<DbSmsOrdersDetails, bool> GetWhereFilter(ReceivingLinesDictionary<ReceivingLineList> dicDuplicateRetailReceivingLines, string strPurchaseOrderNumber, string strRetailReceivingNumber)
        {
            var receivingLinesKey = new ReceivingLinesKey(strPurchaseOrderNumber, strRetailReceivingNumber);
            ReceivingLineList receivingLineList;
            Func<DbSmsOrdersDetails, bool> result;
            if (dicDuplicateRetailReceivingLines.TryGetValue(receivingLinesKey, out receivingLineList))
            {
                // Distinct item numbers of the duplicate lines for this key; the lambda captures
                // this list, so it is built once per call, not once per order line.
                List<string> ignoreItems = (from x in receivingLineList
                                            select x.ItemNo).Distinct<string>().ToList();
                // CompareString with textCompare false does a binary, case-sensitive comparison
                // and treats null and an empty string as equal.
                result = ((DbSmsOrdersDetails x) => !(from y in ignoreItems
                                                      where Operators.CompareString(x.Product.IntegrationSystemProductID, y, false) == 0
                                                      select y).Any<string>());
            }
            else
            {
                // No duplicates are recorded for this key, so every order line passes.
                result = ((DbSmsOrdersDetails x) => true);
            }
            return result;
        }

        /// <summary>
        /// Sets the URI of every patch line across all order groups and changes nothing else on
        /// them.
        /// </summary>
        private static void SetReceivingLinesPayloadAndUris(RequestDictionary<List<PatchRetailReceivingLine>> dicRetailLines, TaskData tdTaskData)
        {
            using (var enumerator = dicRetailLines.Values.SelectMany((List<PatchRetailReceivingLine> x) => x).GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    PatchRetailReceivingLine patchRetailReceivingLine = enumerator.Current;
                    // Setting Path replaces any path BaseUri had. Example: Environment "Prod",
                    // CompanyId "C1", document "R1" and line "20000" give the path
                    // Prod/ODataV4/Company('C1')/RetailReceivingLinesValtatia('R1', 20000).
                    var uriBuilder = new UriBuilder(tdTaskData.BaseUri)
                    {
                        Path = string.Format("{0}/{1}", tdTaskData.Environment, string.Format(m_strPurchaseOrderLinesTemplate, tdTaskData.CompanyId, patchRetailReceivingLine.DocumentNo, patchRetailReceivingLine.LineNo))
                    };
                    patchRetailReceivingLine.Uri = uriBuilder.Uri;
                }
            }
        }
    }
}
