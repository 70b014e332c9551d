/*
 * Caps receiving lines that were over-received and queues extra over-receipt lines for the excess.
 * For each order and each pending patch paired with its original receiving line, the matching
 * order line's received amount is checked against twice the ordered quantity. When the received
 * amount is more than that, the patch quantity is reset to the ordered quantity and a create
 * request for the difference is added to the caller's create dictionary under that order. The
 * order's CurrentMaxLine counter, the patches and the create dictionary are all changed in place,
 * and the result carries only messages.
 */
using Valtatia.PcsServicePlugins.MiteRo.BusinessCentral;

using Valtatia.PcsService.Common;
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using FluentResults;

namespace Valtatia.PcsServicePlugins.MiteRo.BusinessCentral
{

    public class OverReceiptService : IOverReceiptService
    {

        public Result<int> CreateOverReceiptLines(RequestDictionary<List<(PatchRetailReceivingLine p, RetailReceivingLine o)>> dicLinesToPatch,
                                                  RequestDictionary<List<CreateRetailReceivingLineOverReceipt>> dicLinesToCreate,
                                                  TaskData tdTaskData)
        {

            var successes = new List<ISuccess>();


            foreach (var orderEntry in dicLinesToPatch)
            {
                foreach (var line in orderEntry.Value)
                {
                    // Twice the ordered quantity, so received amounts up to 100% over the order
                    // are left alone.
                    var ttlQty = decimal.Add(line.o.OrderedQty, line.o.OrderedQty); //can be 0

                    // Finds the order line whose product integration ID equals the receiving
                    // line's item number, using a case-sensitive binary string compare.
                    var orderdetail = orderEntry.Key.SmsOrder.OrderLines.FirstOrDefault(x => Operators.CompareString(x.Product.IntegrationSystemProductID, line.o.ItemNo, false) == 0);

                    // The received amount is the weight for weight-based order lines and the item
                    // quantity otherwise.
                    var intStartQty = (orderdetail.OrderItemWeightBased ? orderdetail.OrderItemWeight : orderdetail.OrderItemQuantity).Value;
                    // Example: ordered 10 gives a limit of 20, so received 25 triggers and
                    // received 20 does not; with ordered 0, any positive received amount triggers.
                    if (decimal.Compare(ttlQty, intStartQty) < 0)
                    {
                        var pr = line.p;

                        pr.Quantity = line.o.OrderedQty;

                        // The excess goes on its own line: for received 25 and ordered 10, this is
                        // 15.
                        var overrecipt = decimal.Subtract(intStartQty, pr.Quantity);

                        successes.Add(new Warning($"WARNING: Product {pr.ItemNumber} Ordered Qty: {line.o.OrderedQty} Qty: {intStartQty} was overrecipt by more than 100%. Reset line quantity to {line.o.OrderedQty}. Adding additonal line for Qty: {overrecipt} Code {tdTaskData.OverreceiptCode}"));

                        var wrapper = new DbSmsOrders.DbSmsOrdersWrapper(orderEntry.Key.SmsOrder);

                        orderEntry.Key.SmsOrder.CurrentMaxLine += 10000;

                        // The first excess line for an order key starts a new one-item list, and
                        // later ones are appended to it.
                        if (!dicLinesToCreate.ContainsKey(wrapper))
                        {
                            dicLinesToCreate.Add(wrapper, new List<PcsServicePlugins.MiteRo.BusinessCentral.CreateRetailReceivingLineOverReceipt>() {

                                                     new PcsServicePlugins.MiteRo.BusinessCentral.CreateRetailReceivingLineOverReceipt()
                                                     {

                                                         OverReceiptCode = tdTaskData.OverreceiptCode,

                                                         OverReceiptQty = overrecipt,

                                                         ItemNumber = orderdetail.Product.IntegrationSystemProductID,

                                                         DocumentNo = line.o.DocumentNo,

                                                         LineNo = Conversions.ToString(orderEntry.Key.SmsOrder.CurrentMaxLine),

                                                         OrderID = orderEntry.Key.SmsOrder.OrderID,

                                                         Uri = new System.Uri($"{tdTaskData.BaseUri}/{tdTaskData.Environment}/ODataV4/Company('{tdTaskData.CompanyId}')/RetailReceivingLinesValtatia"),

                                                     }

                            });

                        }
                        else
                        {
                            dicLinesToCreate[wrapper].Add(new CreateRetailReceivingLineOverReceipt()
                            {
                                OverReceiptCode = tdTaskData.OverreceiptCode,

                                OverReceiptQty = overrecipt,

                                ItemNumber = orderdetail.Product.IntegrationSystemProductID,

                                DocumentNo = line.o.DocumentNo,

                                LineNo = Conversions.ToString(orderEntry.Key.SmsOrder.CurrentMaxLine),

                                OrderID = orderEntry.Key.SmsOrder.OrderID,

                                Uri = new System.Uri($"{tdTaskData.BaseUri}/{tdTaskData.Environment}/ODataV4/Company('{tdTaskData.CompanyId}')/RetailReceivingLinesValtatia"),

                            });
                        }
                        // The line number in this message is the same advanced CurrentMaxLine
                        // value used as LineNo above.
                        successes.Add(new Success($"SUCCESS PLU: {orderdetail.Product.ProductPLUCode} Document Number: {orderEntry.Key.SmsOrder.OrderNo} Line Number: {wrapper.SmsOrder.CurrentMaxLine} BC ID: {orderdetail.Product.IntegrationSystemProductID} added for create."));

                    }
                }
            }

            // The result is always Ok, and the warnings are returned alongside the success
            // messages.
            return Result.Ok().WithSuccesses(successes);
        }

    }
}
