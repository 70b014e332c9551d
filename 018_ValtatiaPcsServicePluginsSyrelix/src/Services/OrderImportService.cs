/*
 * Turns downloaded order responses into SMS orders and imports each one inside its own pair of
 * transactions, one on the SMS database and one on the PCS database. Companies are loaded once by
 * company code and matched to each response's customer code. Orders that cannot be matched, or
 * whose dates fail to parse, are skipped with an error. An order is committed when at least one of
 * its lines imports, and every committed order is returned with its delivery route id, alongside a
 * Result that fails if any error was collected.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.Threading.Tasks;
using Valtatia.PcsServicePlugins.Syrelix.Config;
using Valtatia.PcsServicePlugins.Syrelix.Contracts.Response;
using Valtatia.PcsServicePlugins.Syrelix.Database.SMS;
using Valtatia.SMSOrders;
using Valtatia.SMSOrders.Data;
using FluentResults;
using PlantControlSystem.Service.DataContracts;

namespace Valtatia.PcsServicePlugins.Syrelix.Services
{
    /// <summary>
    /// Handles merchant order imports into SMS Orders
    /// </summary>
    public class OrderImportService : IOrderImportService
    {

        /// <summary>
        /// Import orders responses to SMS Orders
        /// </summary>
        /// <param name="orderResponses"></param>
        /// <param name="pluginDatabaseService"></param>
        /// <param name="orderConfig"></param>
        /// <returns></returns>
        public async Task<(Result, List<(int RouteId, SMSOrder smsOrderImport)>)> ImportOrders(List<OrderResponse> orderResponses, IPluginDatabaseService pluginDatabaseService, DownloadOrderConfig orderConfig)
        {
            var lstSuccesses = new List<Success>();
            var lstErrors = new List<Error>();
            var orders = new List<(int RouteId, SMSOrder smsOrderImport)>();

            using var smsConnection = new SqlConnection(pluginDatabaseService.SmsConnectionString);
            using var pcsConnection = new SqlConnection(pluginDatabaseService.PcsConnectionString);
            // Both connections stay open for the whole batch, and each order opens fresh
            // transactions on them.
            await pcsConnection.OpenAsync();
            await smsConnection.OpenAsync();

            var smsCompanyByCode = await DbSmsCompany.GetByCompanyCode(smsConnection, null, false);

            foreach (var orderResponse in orderResponses)
            {
                // The transactions are scoped to one loop pass. An order skipped by continue
                // disposes its uncommitted transactions, which rolls them back.
                using var pcsTransaction = pcsConnection.BeginTransaction();
                using var smsTransaction = smsConnection.BeginTransaction();

                // An unknown customer code leaves dbCompany null, which is checked inside the try.
                smsCompanyByCode.TryGetValue(orderResponse.CustomerCode, out DbSmsCompany dbCompany);

                try
                {
                    if (dbCompany == null)
                    {
                        lstErrors.Add(new Error($"Order No {orderResponse.OrderId} was not saved could not map the company/customer code {orderResponse.CustomerCode}. Please ensure that the company/customer is ACTIVE in SyreLix."));
                        continue;
                    }

                    // The ordered date is adjusted to UTC, while the delivery date below is parsed
                    // with no adjustment.
                    if (!DateTime.TryParse(orderResponse.OrderedDate, null, DateTimeStyles.AdjustToUniversal, out DateTime orderDate))
                    {
                        lstErrors.Add(new Error($"Order No {orderResponse.OrderId} was not saved could not parse the ordered date."));
                        continue;
                    }

                    if (!DateTime.TryParse(orderResponse.DeliveryDate, null, DateTimeStyles.None, out DateTime deliveryDate))
                    {
                        lstErrors.Add(new Error($"Order No {orderResponse.OrderId} was not saved could not parse the delivery date."));
                        continue;
                    }

                    // OrderNumber falls back to the response OrderId when the purchase order
                    // number is blank. The approve flag changes only OrderSource, and
                    // ExternalOrderID stores the response OrderId as text.
                    var smsOrderImport = new SMSOrder()
                    {
                        EmployeeID = orderConfig.SmsEmployee.EmployeeID,
                        CustomerID = dbCompany.CompanyID,
                        SalesRepID = orderConfig.SmsSalesRep.EmployeeID,
                        OrderDate = orderDate,
                        OrderNumber = (string.IsNullOrWhiteSpace(orderResponse.PurchaseOrderNumber)) ? orderResponse.OrderId.ToString() : orderResponse.PurchaseOrderNumber,
                        DespatchDate = deliveryDate,
                        OrderSource = (orderConfig.ApproveOrders) ? "SyreLix_Approve" : "SyreLix",
                        OrderCreationSource = "SyreLix",
                        DeliveryInstructions = GetOrderNote(orderResponse.OrderComment, dbCompany.CompanyNote),
                        Active = true,
                        IsPickup = false,
                        ExternalOrderID = orderResponse.OrderId.ToString()
                    };

                    // Line ids start at 1 and rise by one per detail, so three details get
                    // OrderDetailsID 1, 2 and 3.
                    var orderDetailsID = 1;
                    foreach (var orderDetail in orderResponse.OrderDetails)
                    {
                        // WeightBased comes from the product's flag for one configured client and
                        // from the line's own flag for all others. Taxable is always false, and
                        // the item price goes in as the price excluding tax.
                        var smsOrderItem = new SMSOrderItem()
                        {
                            Qty = orderDetail.QuantityOrdered,
                            ItemType = orderDetail.UnitOfMeasure,
                            HasBeenPicked = false,
                            ItemNotes = orderDetail.LineItemComment,
                            OrderDetailsID = orderDetailsID,
                            ProductCode = orderDetail.ItemCode,
                            WeightBased = (orderConfig.CurrentClient == TaskConfigBase.Client.IxmeTo) ? orderDetail.Product.ProductWeightBased : orderDetail.IsWeightBased,
                            Taxable = false,
                            PriceExTax = orderDetail.ItemPrice,
                            ExternalOrderLineID = orderDetail.OrderItemId.ToString()
                        };

                        orderDetailsID += 1;
                        smsOrderImport.OrderItems.Add(smsOrderItem);
                    }

                    // Both connections and both transactions are passed, so the import runs inside
                    // this order's transaction pair.
                    var result = SMSImport.ImportIgnoreInactive(smsConnection, smsTransaction, pcsConnection, pcsTransaction, smsOrderImport);

                    // The order is committed only when fewer lines failed than were sent. With 3
                    // lines and 1 failure it is kept with 2; with all 3 failed, both transactions
                    // roll back. An order with no lines also rolls back, since 0 equals 0.
                    if (orderResponse.OrderDetails.Count != result.FailedItems.Count)
                    {
                        // SMS is committed before PCS.
                        smsTransaction.Commit();
                        pcsTransaction.Commit();
                        orders.Add((orderResponse.DeliveryRouteId, smsOrderImport));
                    }
                    else
                    {
                        smsTransaction.Rollback();
                        pcsTransaction.Rollback();
                    }

                    // Failed lines are reported whether the order was committed or rolled back.
                    foreach (var failedItem in result.FailedItems)
                    {
                        lstErrors.Add(new Error("Product " + failedItem.OrderLine.ProductCode + " was not saved " + failedItem.FailureReason));
                    }
                }
                catch (Exception ex)
                {
                    // Rollback exceptions are swallowed so that the original exception is the one
                    // recorded.
                    try { smsTransaction.Rollback(); } catch (Exception) { }
                    try { pcsTransaction.Rollback(); } catch (Exception) { }

                    // dbCompany may still be null here, hence the null-conditional access.
                    lstErrors.Add(new Error("Failed to import Order " + orderResponse.PurchaseOrderNumber + " For " + dbCompany?.CompanyName + " Message: " + ex.Message + " \\n StackTrace: " + ex.StackTrace));
                }
            }

            // The list of committed orders is returned even when the Result fails.
            return (lstErrors.Count > 0) ? (Result.Fail(lstErrors).WithSuccesses(lstSuccesses), orders) : (Result.Ok().WithSuccesses(lstSuccesses), orders);
        }

        private string GetOrderNote(string orderComment, string companyNote)
        {
            // Joins both notes with " | " when both have text, so "Leave at door" and "Rear gate"
            // give "Leave at door | Rear gate". Whitespace-only notes count as absent, and two
            // absent notes give an empty string.
            if (!string.IsNullOrWhiteSpace(orderComment) && !string.IsNullOrWhiteSpace(companyNote))
            {
                return orderComment + " | " + companyNote;
            }
            else if (!string.IsNullOrWhiteSpace(orderComment))
            {
                return orderComment;
            }
            else if (!string.IsNullOrWhiteSpace(companyNote))
            {
                return companyNote;
            }
            return string.Empty;
        }
    }
}
